using UnityEngine;

/// <summary>
/// Confirm popup for an in-game cash purchase.
/// </summary>
public class BuyPopupController : MonoBehaviour
{
	public TextMesh nameText;
	public TextMesh priceText;

	public void SetTexts(string name, string price)
	{
		nameText.text = name.ToUpper();
		priceText.text = price;
	}
}
