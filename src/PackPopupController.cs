/*
 * Shows the starter pack offer: on activation it fills the price, car icon and bonus badges from
 * StarterPack.CurrentPack, and while it is open it takes over the menu's back action, so back
 * closes it. Buy hands off to StarterPack.TryBuying and closes the popup whatever the purchase
 * result.
 */
using UnityEngine;

public class PackPopupController : MonoBehaviour {

	[SerializeField] private StarterPack _StarterPack;
	[SerializeField] private SpriteRenderer _CarIcon;
	[SerializeField] private TextMesh _LifeAmount;
	[SerializeField] private TextMesh _CashAmount;
	[SerializeField] private TextMesh _Price;
	[SerializeField] private GameObject _ExtraLife;
	[SerializeField] private GameObject _NoAds;
	[SerializeField] private GameObject _DoubleCash;
	[SerializeField] private GameObject _WrongWay;
	[SerializeField] private GameObject _NearMiss;
	[SerializeField] private GameObject _Speeding;

	private MenuController.EmptyDelegate previousBackAction;

	private void OnEnable(){
		if(StarterPack.CurrentPack != null){
			// The price is looked up under the product key StarterPack_ plus the pack ID, for
			// example StarterPack_2 for ID 2.
			_Price.text = "BUY " + ShopManager.instance.GetPrice("StarterPack_" + StarterPack.CurrentPack.ID);
			_CarIcon.sprite = CarsData.instance.cars[StarterPack.CurrentPack.CarOrder].carSprite;
			_LifeAmount.text = StarterPack.CurrentPack.ExtraLife.ToString();
			_ExtraLife.SetActive(StarterPack.CurrentPack.ExtraLife > 0);
			_CashAmount.text = StarterPack.CurrentPack.CashAmount.ToString();
			_NoAds.SetActive(StarterPack.CurrentPack.NoAds != 0);
			_DoubleCash.SetActive(StarterPack.CurrentPack.DoubleCash != 0);
			_Speeding.SetActive(StarterPack.CurrentPack.SpeedingBonus > 0);
			_NearMiss.SetActive(StarterPack.CurrentPack.NearMissBonus > 0);
			_WrongWay.SetActive(StarterPack.CurrentPack.WrongWayBonus > 0);
		}
	}

	void Update(){
	}

	public void Show(){
		gameObject.SetActive(true);
		// The old back action is saved here and put back by Hide.
		previousBackAction = MenuController.instance.backAction;
		MenuController.instance.backAction = Hide;
	}

	/// <summary>
	/// Because OnEnable rewrites these badges whenever a pack is set, values given here only stay
	/// if the popup is already active or no pack is current.
	/// </summary>
	public void SetBonuses(int livesAmount, bool noAds, bool doubleCash, bool wrongWay, bool nearMiss, bool speeding){
		_LifeAmount.text = livesAmount.ToString();
		_ExtraLife.SetActive(livesAmount > 0);
		_NoAds.SetActive(noAds);
		_DoubleCash.SetActive(doubleCash);
		_WrongWay.SetActive(wrongWay);
		_NearMiss.SetActive(nearMiss);
		_Speeding.SetActive(speeding);
	}

	public void Hide(){
		gameObject.SetActive(false);
		MenuController.instance.backAction = previousBackAction;
	}

	public void Buy(){
		_StarterPack.TryBuying();
		Hide();
	}
}
