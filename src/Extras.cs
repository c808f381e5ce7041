using UnityEngine;

/// <summary>
/// The chosen car's extras in the garage: lives and pack bonuses.
/// </summary>
public class Extras : MonoBehaviour
{
	public TextMesh lives;
	public TextMesh nearMiss;
	public TextMesh wrongWay;
	public TextMesh speeding;

	public void UpdateFields()
	{
		CarInfo info = GarageController.CurrentCarInfo;
		lives.text = info.totalLives.ToString();
		nearMiss.text = "x" + info.nearMissBonus;
		wrongWay.text = "x" + info.wrongWayBonus;
		speeding.text = "x" + info.speedingBonus;
	}
}
