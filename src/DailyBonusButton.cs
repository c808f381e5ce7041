using UnityEngine;

/// <summary>
/// One day of the daily bonus: today's day is highlighted, claimed days are ticked.
/// </summary>
public class DailyBonusButton : MonoBehaviour
{
	public TextMesh dayText;
	public TextMesh rewardText;
	public GameObject activeObject;
	public GameObject usedObject;

	public void SetActive(bool active)
	{
		activeObject.SetActive(active);
	}

	public void SetUsed(bool used)
	{
		usedObject.SetActive(used);
	}
}
