/*
 * Shows a timed starter-pack offer and handles buying it. On enable, Check waits for the pack
 * list, takes the available pack, fills in the visuals, slides the panel in and starts a
 * countdown. The offer slides out when it expires or is bought. The pack, the remaining time and
 * the purchase item name are static, so every instance and the CurrentPack property share them.
 * TryBuying subscribes to the Unibill purchase events; whichever of PackBought or PackBuyingFailed
 * fires first removes both handlers. PackBought then grants the car, bonuses, flags and cash
 * before hiding the offer.
 */
using System;
using System.Collections;
using Unibill;
using UnityEngine;

public class StarterPack : MonoBehaviour
{
    [SerializeField]
    private TextMesh _Timer;
    [SerializeField]
    private SpriteRenderer _CarImage;
    [SerializeField]
    private GameObject _SpeedingBonus;
    [SerializeField]
    private GameObject _NearMissBonus;
    [SerializeField]
    private GameObject _WrongWayBonus;
    [SerializeField]
    private GameObject _ExtraLife;
    [SerializeField]
    private TextMesh _LivesAmount;
    [SerializeField]
    private GameObject _NoAds;
    [SerializeField]
    private GameObject _DoubleCash;
    [SerializeField]
    private GameObject _ExtraCash;
    [SerializeField]
    private TextMesh _CashAmount;
    [SerializeField]
    private TextMesh _Price;

    /// <summary>
    /// This is shared across instances. A null value means no offer is active, which also ends the
    /// CountDown loop.
    /// </summary>
    private static TSVManager.StarterPack _Pack = null;
    private static TimeSpan _OfferLeftTime = default( TimeSpan );
    private Vector3 _StartPos = Vector3.zero;
    static string _ItemName = String.Empty;

    void Awake() {
        // The panel's resting position is recorded so that Show and Check can return the panel to
        // it before or instead of sliding.
        _StartPos = transform.localPosition;
    }

    void Start()
    {
    }

    void OnEnable()
    {
        StartCoroutine( Check() );
    }

    private IEnumerator Check()
    {
        // The pack list is polled once per frame until TSVManager reports it is ready.
        while( !TSVManager.instance.IsPackListReady ) {
            yield return null;
        }

        _Pack = TSVManager.instance.GetAvailablePack();
       
        if( _Pack != null ) {
            UpdateData( _Pack );
            Show();
            StartCoroutine( CountDown() );
        }
        else {
            // When no pack is available, the panel stays at its resting position and no countdown
            // starts.
            transform.localPosition = _StartPos;
        }
    }

    private void UpdateData( TSVManager.StarterPack pack ) 
    {
        // CarOrder indexes the car list, both for the sprite here and for the car unlocked on
        // purchase.
        _CarImage.sprite = CarsData.instance.cars[pack.CarOrder].carSprite;
        // Each bonus icon is shown only when the pack grants a positive amount of it.
        _NearMissBonus.SetActive( pack.NearMissBonus > 0 );
        _SpeedingBonus.SetActive( pack.SpeedingBonus > 0 );
        _WrongWayBonus.SetActive( pack.WrongWayBonus > 0 );
        _ExtraLife.SetActive( pack.ExtraLife > 0 );
        _LivesAmount.text = pack.ExtraLife.ToString();
        _NoAds.SetActive( pack.NoAds > 0 );
        _DoubleCash.SetActive( pack.DoubleCash > 0 );
        _ExtraCash.SetActive( pack.CashAmount > 0 );
        _CashAmount.text = pack.CashAmount.ToString();
        // The price is looked up under the same "StarterPack_" + ID key that TryBuying uses as the
        // purchasable item id.
        _Price.text = ShopManager.instance.GetPrice( "StarterPack_" + pack.ID );
    }

    public void Show()
    {
        transform.localPosition = _StartPos;
        // The panel slides 400 local units left over a nominal 0.5 seconds.
        StartCoroutine( Move( transform, -400, 0.5f ) ) ;
    }
    
    public void Hide()
    {
        // The slide-out runs only while the object is active, since coroutines cannot start on an
        // inactive object. The bookkeeping below runs either way.
        if( gameObject.activeInHierarchy ) {
            StartCoroutine( Move( transform, 400, 0.5f ) ) ;
        }
        // This records which pack was last offered and resets the shown-pack marker before the
        // pack is cleared.
        PlayerPrefs.SetInt( "lastPackId", _Pack.ID );
        PlayerPrefs.SetInt( "shownPackId", 0 );
        _Pack = null;
        Notifications.RemoveNotification( 0 ); // 0 - StarterPack notification ID
    }

    /// <summary>
    /// This overload lets a caller choose the pack to buy, replacing the shared current pack.
    /// </summary>
    public void TryBuying( TSVManager.StarterPack pack )
    {
        _Pack = pack;
        TryBuying();
    }
    
    public static TSVManager.StarterPack CurrentPack {
        get {
            return _Pack;
        }
    }

    public void TryBuying()
    {
        if( CurrentPack == null ) {
            return;
        }

        // This id must match the key used for the price lookup in UpdateData.
        String packid = string.Format( "StarterPack_{0}", CurrentPack.ID );

        // The item name is made from the pack ID, the car path name and the car's one-based
        // number. It is kept static so that both purchase callbacks can report it.
        _ItemName = String.Format( "Starter.Pack{0}_{1}_{2}", CurrentPack.ID, CurrentPack.CarPathName, ( CurrentPack.CarOrder + 1 ) );
        
        ShopManager.instance.InitSwrveReportData( _ItemName, 0 );

        PurchasableItem item = Unibiller.GetPurchasableItemById( packid );
        // The handlers are attached just before the purchase starts, and each handler detaches
        // both of them.
        Unibiller.onPurchaseCompleteEvent += PackBought;
        Unibiller.onPurchaseFailed += PackBuyingFailed;
        Unibiller.initiatePurchase( item, string.Empty );
    }
    
    private void PackBought( PurchaseEvent purchaseEvent )
    {
        Unibiller.onPurchaseCompleteEvent -= PackBought;
        Unibiller.onPurchaseFailed -= PackBuyingFailed;
        CarInfo info = CarInfo.Load( CarsData.instance.cars[ CurrentPack.CarOrder ] );

        // A car already owned gets the pack amounts added. A locked car is unlocked with a base of
        // 1 per stat plus the pack amount, so ExtraLife 2 gives totalLives 3.
        if( info.available ) {
            info.totalLives += CurrentPack.ExtraLife;
            info.nearMissBonus += CurrentPack.NearMissBonus;
            info.wrongWayBonus += CurrentPack.WrongWayBonus;
            info.speedingBonus += CurrentPack.SpeedingBonus;
        }
        else {
            info.available = true;
            info.totalLives =  1 + CurrentPack.ExtraLife;
            info.nearMissBonus =  1 + CurrentPack.NearMissBonus;
            info.wrongWayBonus =  1 + CurrentPack.WrongWayBonus;
            info.speedingBonus =  1 + CurrentPack.SpeedingBonus;
        }
        info.Save();

        bool isDoubleMoneyInPlace = ( PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 );
        // The no-ads and double-money flags are written only when neither the combined
        // doubleMoneyNoAds flag nor the individual flag is already set.
        bool insertNoAds = ( !isDoubleMoneyInPlace && PlayerPrefs.GetInt("noAds", 0 ) == 0 );
        bool insertDoubleMoney = ( !isDoubleMoneyInPlace && PlayerPrefs.GetInt("doubleMoney", 0 ) == 0 );

        if( insertNoAds ){
            PlayerPrefs.SetInt( "noAds", CurrentPack.NoAds );
        }
        
        if( insertDoubleMoney ){
            PlayerPrefs.SetInt( "doubleMoney", CurrentPack.DoubleCash );
        }

        // The bought car is stored as the selected car.
        PlayerPrefs.SetInt( "car", CurrentPack.CarOrder );
        PlayerPrefs.Save();

        ShopManager.instance.CreditBalance( CurrentPack.CashAmount, String.Empty, 0 );

        MenuController.instance.UpdateMoney();

        // The cached car info is updated, and when the garage is open the offer is hidden and the
        // new car selected, so the garage shows the bought car.
        if( CarsData.carsInfo != null && CarsData.carsInfo.Length >= CurrentPack.CarOrder ) {
            CarsData.carsInfo[ CurrentPack.CarOrder ] = info;

            if( MenuController.instance.paneGarage.activeInHierarchy ) {
                MenuController.instance.specialOffer.SetActive( false );
                MenuController.instance.paneGarage.GetComponent< GarageController >().SelectCar( CurrentPack.CarOrder );
            }
        }

        SwrveEventsHelper.Instance.UpdatePurchasePayload( String.Format("starter_pack{0}", CurrentPack.ID ), _ItemName );
        ShopManager.instance.ReportPurchaseCompleteEvent( purchaseEvent );

        // Hiding clears the shared pack, which also ends the countdown loop.
        Hide();
    }
    
    /// <summary>
    /// A failed purchase removes the handlers and reports the failure but keeps the offer shown.
    /// </summary>
    private void PackBuyingFailed( PurchaseFailedEvent purchaseFailedEvent )
    {
        Unibiller.onPurchaseFailed -= PackBuyingFailed;
        Unibiller.onPurchaseCompleteEvent -= PackBought;
        SwrveEventsHelper.Instance.UpdatePurchasePayload( String.Format("starter_pack{0}", CurrentPack.ID ), _ItemName );
        ShopManager.instance.ReportPurchaseFailed( purchaseFailedEvent );
    }

    /// <summary>
    /// This eases x toward currPos.x + delta. Each frame it covers deltaTime/time of the remaining
    /// distance, so with time 0.5 and a 0.02 second frame it moves 4 percent. It stops once within
    /// 1 unit.
    /// </summary>
    private IEnumerator Move( Transform trans, float delta, float time = 1.0f )
    {
        Vector3 currPos = trans.localPosition;
        float to = currPos.x + delta;

        while( Mathf.Abs( currPos.x - to ) > 1  ) {
            currPos.x += ( to - currPos.x ) / time * Time.deltaTime;
            trans.localPosition = currPos;

            yield return null;
        }
    }

    private IEnumerator CountDown()
    {
        // The loop runs while an offer is active and refreshes roughly every 0.3 seconds.
        while( _Pack != null ) {
            yield return new WaitForEndOfFrame();
            
            _OfferLeftTime = ( TSVManager.StarterPack.HideDate - DateTime.Now );
            
            // When the offer expires it is hidden and Check runs again, which may bring up the
            // next pack.
            if( _OfferLeftTime <= TimeSpan.Zero ) {
                Hide();
                StartCoroutine( Check() );
            }

            // Hours use TotalHours, so an offer with 26 hours, 5 minutes and 9 seconds left shows
            // "26:05:09".
            _Timer.text = string.Format("{0:0}:{1:00}:{2:00}", ( int ) _OfferLeftTime.TotalHours, _OfferLeftTime.Minutes, _OfferLeftTime.Seconds );
            yield return new WaitForSeconds( 0.3f );
        }
    }
}
