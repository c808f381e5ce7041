/*
 * Fills a two-offer "not enough money" popup and buys the offer the player picks. SetMoney must
 * run before either buy method: it reads each slot's offer index from TSVManager and stores it as
 * that slot's purchase type. The same index picks the slot's button texture, reward, price and
 * flag label. Buy1st and Buy2nd send an analytics event, buy the stored type, tell MenuController
 * to go back, and hide the popup.
 */
using UnityEngine;

public class BuyMoneyPopupController : MonoBehaviour
{

    ShopManager.PurchaseType purchaseType1;
    ShopManager.PurchaseType purchaseType2;

    public TextMesh price1;
    public TextMesh price2;
    public TextMesh money;

    public TextMesh reward1;
    public TextMesh reward2;

    public Renderer buttonRenderer1;
    public Renderer buttonRenderer2;

    [SerializeField]
    private FlagToggle _Flag1 = null;

    [SerializeField]
    private FlagToggle _Flag2 = null;

    public Texture[] texture;

    public void SetMoney(int moneyCount)
    {
        money.text = "You need " + moneyCount.ToString();
        int offerType1 = TSVManager.instance.PopupPurchaseType(1);
        int offerType2 = TSVManager.instance.PopupPurchaseType(2);
        purchaseType1 = (ShopManager.PurchaseType)offerType1;
        purchaseType2 = (ShopManager.PurchaseType)offerType2;

        // The raw offer index picks the texture directly, so it must be below texture.Length or
        // this line throws.
        buttonRenderer1.material.mainTexture = texture[offerType1];
        reward1.text = ShopManager.instance.GetReward(purchaseType1).ToString();
        price1.text = ShopManager.instance.GetPrice(purchaseType1);
        _Flag1.SetFlag((FlagToggle.FlagType)TSVManager.instance.PopupLabelID(1));

        buttonRenderer2.material.mainTexture = texture[offerType2];
        reward2.text = ShopManager.instance.GetReward(purchaseType2).ToString();
        price2.text = ShopManager.instance.GetPrice(purchaseType2);
        _Flag2.SetFlag((FlagToggle.FlagType)TSVManager.instance.PopupLabelID(2));

    }

    void Buy1st()
    {
		SwrveEventsHelper.Instance.SendNotEnoughCashEvent(SwrveEventsHelper.PopupName.cash_buy);
        // The event name is the PurchaseName member with the same numeric value as the purchase
        // type, so slot 1 holding type 2 is sent as "shop." plus PurchaseName member 2.
        ShopManager.instance.Buy(purchaseType1, string.Format("shop.{0}", (SwrveEventsHelper.PurchaseName)purchaseType1), "Iap.Popup1");
        MenuController.instance.BuyMoneyPopupBack(false);
		gameObject.SetActive(false);
    }

    void Buy2nd()
    {		
		SwrveEventsHelper.Instance.SendNotEnoughCashEvent(SwrveEventsHelper.PopupName.cash_buy);
		ShopManager.instance.Buy(purchaseType2, string.Format("shop.{0}", (SwrveEventsHelper.PurchaseName)purchaseType2), "Iap.Popup2");
        MenuController.instance.BuyMoneyPopupBack(false);
		gameObject.SetActive(false);
    }

}
