using UnityEngine;

/// <summary>
/// The daily race's result window: the cash the floating texts collected, credited once shown.
/// </summary>
public class ResultBonusWindow : MonoBehaviour
{
	public TextMesh cashText;
	public TextMesh moneyText;

	public void Show()
	{
		gameObject.SetActive(true);
		int cash = GameInterface.instance.dailyCash;
		ShopManager.instance.CreditBalance(cash, SwrveEventsHelper.Currency, 0d);
		cashText.text = "+$" + cash;
		moneyText.text = ShopManager.instance.GetMoney().ToString();
	}
}
