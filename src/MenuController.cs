/*
 * Drives the menu scene as a set of panes toggled with SetActive. paneCurrent names the pane
 * underneath any popup or the shop, and backAction holds what Escape runs. Each Open method shows
 * its pane, hides the previous one and sets backAction to the matching Back method, which reverses
 * those steps. SetBackAction rebuilds backAction from paneCurrent after a popup closes. Popups
 * keep their button callbacks in delegate fields and replace backAction while shown. Start chooses
 * between the daily bonus, an interstitial and the main menu, and StartGame stores the chosen
 * scene in Global before loading the loader scene asynchronously.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class MenuController : MonoBehaviour 
{

	/// <summary>
	/// Parameterless callback used for popup buttons and for backAction.
	/// </summary>
	public delegate void EmptyDelegate();
	/// <summary>
	/// Assigned in Awake, so other scripts reach the menu through this field; each Awake overwrites
	/// it with its own instance.
	/// </summary>
	public static MenuController instance;
	
	public GameObject paneMainMenu;
	public GameObject paneGarage;
	public GameObject paneModeSelect;
	public GameObject paneSceneSelect;
	public GameObject paneOptions;
	public GameObject paneExtraMoney;
	public GameObject paneShop;
	public GameObject paneFreeRide;
	public GameObject purchaseObjects;
	public GameObject textMoney;
	public GameObject buttonBack;
	public GameObject paneLoader;
	public GameObject blend;
	public GameObject buttonShop;
	public GameObject money;
	public GameObject paneDaily;
	public GameObject colliderGO;
	public GameObject loadingNew;
	public GameObject upperBar;
	public GameObject specialOffer;
	
	public BuyPopupController popupBuy;
	public TwoButtonsPopupController popupTwoButtons;
	public OneButtonPopupController popupOneButton;
	public BuyMoneyPopupController buyMoneyPopupController;
	
	public TextMesh resetTime;
	public TextMesh dailyQuestTime;	
	public TextMesh starterPackTime;
	
	/// <summary>
	/// Pane that OpenShop and OpenExtraMoney hide and that their Back methods show again.
	/// SetBackAction also reads it to choose the Escape handler, so every Open method that changes
	/// the visible base pane sets it.
	/// </summary>
	private GameObject paneCurrent;


	/// <summary>
	/// Escape runs this through Back. Each pane and popup replaces it, so it holds only the handler
	/// for the topmost view.
	/// </summary>
	public EmptyDelegate backAction;
	private EmptyDelegate buyConfirmAction;
	private EmptyDelegate buyPopupCancel;
	private EmptyDelegate twoButtonsLeftAction;
	private EmptyDelegate twoButtonsRightAction;
	private EmptyDelegate oneButtonAction;
	/// <summary>
	/// True while the first-run sign-in prompt is shown. Whichever button or Escape closes the
	/// prompt stores gpsLogin = 1, so OpenMainMenu does not ask again.
	/// </summary>
	private bool gpsPopup = false;
	/// <summary>
	/// Set by ShowFailedPurchase so that Escape closes that popup even though BackShop has already
	/// overwritten backAction with the pane's handler.
	/// </summary>
	private bool failedPurchase = false;
	
	/// <summary>
	/// One-shot action queued from outside this class; OpenMainMenu runs it and then clears it.
	/// </summary>
	public static System.Action fromPushAction;
	/// <summary>
	/// While true, CloseCollider leaves the input-blocking collider active.
	/// </summary>
	public static bool BlockUI = false;
	
	/// <summary>
	/// Money display x position saved in Start; OpenShop moves the display to x = 0 and BackShop
	/// puts it back here.
	/// </summary>
	private float moneyStartLocalX;

	void Awake()
	{
		instance = this;
		// Ads are allowed on entering the menu; OpenShop, StartGame and the buy-money popup turn
		// noAds on again.
		Global.noAds = false;
	}
	
	void Start () 
	{
		SwrveComponent.Instance.SDK.NamedEvent("navigation.main_menu.enter", null);
		TimeManager.instance.UpdateResetTime(resetTime);
		
		moneyStartLocalX = money.transform.localPosition.x;
		
		// firstTime is static, so only the first Start in a run waits three seconds for showDaily;
		// later loads of the scene skip the daily check.
		if (firstTime)
		{
			Invoke("showDaily", 3);
		}
		else
		{
			if ( Global.showInGameAd && Global.CanShowAds && MIVEFEN.MoPubLib.AdManagerBase<AdManager>.CanShowInGameInterstitial() )
			{
				MIVEFEN.MoPubLib.AdManagerBase<AdManager>.ShowInGameInterstitial();
				MIVEFEN.MoPubLib.AdManagerBase<AdManager>.ResetGameCounter();
				// Main menu opens three seconds later, leaving the interstitial on screen first; a garage
				// or shop asked for by the previous scene opens below over a main menu opened at once.
				if (Global.garageFirst || Global.shopFirst)
				{
					OpenMainMenu();
				}
				else
				{
					Invoke("OpenMainMenu", 3);
				}
			}
			else 
			{
				// If an OpenMainMenu call is already scheduled, that call opens the menu instead
				// of a second one now.
				if ( !IsInvoking("OpenMainMenu") ) {
					OpenMainMenu();
				}
			}
		}
		SoundManager.instance.PlayMenuMusic();
		
		UpdateMoney();
		
		// Each flag is cleared as it is used, so a garage or shop request applies to one scene
		// load only.
		if ( Global.garageFirst )
		{
			Global.garageFirst = false;
			OpenGarageAfterLoading();
		} 
		else if ( Global.shopFirst )
		{
			Global.shopFirst = false;
			OpenShop();
		}
	}
	
	/// <summary>
	/// Static, so the value survives scene reloads for the rest of the run.
	/// </summary>
	private static bool firstTime = true;
	
	void showDaily()
	{
		// The daily pane shows when no dailyLastDate is stored; otherwise the stored dates decide.
		string dailyLastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		
		if (dailyLastDate == string.Empty)
		{
			paneDaily.SetActive(true);
			blend.SetActive(true);
		}
		else
		{
			string lastActivityDate = PlayerPrefs.GetString("lastActivity", string.Empty);
			
			DateTime lastDate;
			// On a parse failure lastDate is DateTime.MinValue, which is never later than today,
			// so the pane shows.
			DateTime.TryParse(dailyLastDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDate);
			
			if (lastActivityDate == string.Empty)
			{
				// A stored bonus date after today keeps the pane hidden and opens the main menu
				// straight away.
				if (lastDate > DateTime.Today)
				{
					OpenMainMenu();
				}
				else
				{
					paneDaily.SetActive(true);
					blend.SetActive(true);
				}
			}
			else
			{
				DateTime lastActivity;
				DateTime.TryParse(lastActivityDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastActivity);
				
				// A lastActivity later than the current time also skips the pane, and this check
				// comes before the bonus date.
				if (lastActivity > DateTime.Now)
				{
					OpenMainMenu();
				}
				else if (lastDate > DateTime.Today)
				{
					OpenMainMenu();
				}
				else
				{
					paneDaily.SetActive(true);
					blend.SetActive(true);
				}
			}
			
		}
		
		// Escape claims the reward only when the pane was actually shown.
		if (paneDaily.activeSelf)
		{
			paneCurrent = paneDaily;
			backAction = paneDaily.GetComponent<DailyBonusController>().ClaimReward;
		}
		
		firstTime = false;
	}
	
	void OnDestroy()
	{
		if(SoundManager.instance != null)
		{
			SoundManager.instance.StopMenuMusic();
		}
	}
	
	void CloseCollider () {
		if ( BlockUI ) {
			return;
		}
		
		colliderGO.SetActive ( false );
	}
	
	void Update () {
		// Each frame in which the collider is still active queues another CloseCollider call 0.1 s
		// ahead. The first one to run while BlockUI is false hides the collider, which stops the
		// queuing.
		if ( colliderGO.activeSelf && Global.loaderDone ) {
			Invoke ( "CloseCollider", 0.1f );
		}
		
		// Escape is ignored while the loader pane is showing or before Global.loaderDone is set.
		if (Input.GetKeyDown(KeyCode.Escape) && !paneLoader.activeSelf && Global.loaderDone)
		{
			Back();
		}
	}
	
	void Back()
	{
		// A failed-purchase popup takes priority over backAction on Escape; the buy-money popup
		// closes as its close button does, running its cancel action once.
		if (failedPurchase)
		{
			CloseOneButtonPopup();
			failedPurchase = false;
		}
		else if (buyMoneyPopupController.gameObject.activeSelf)
		{
			BuyMoneyPopupBack();
		}
		else if (backAction != null)
		{
			backAction();
		}
	}
	
	public void UpdateMoney()
	{
		textMoney.GetComponent<TextMesh>().text = ShopManager.instance.GetMoney().ToString();
	}
	
	public void OpenMainMenu()
	{
		// Resets the scene to its home state: menu and upper bar on, the daily pane, blend,
		// loading indicator and special offer off.
		paneMainMenu.SetActive(true);
		LeaderboardUI.instance.SlideIn(1);
		paneDaily.SetActive(false);
		blend.SetActive (false);
		loadingNew.SetActive(false);
		upperBar.SetActive(true);
		specialOffer.SetActive(false);
		
		paneCurrent = paneMainMenu;
		purchaseObjects.SetActive(true);
		resetTime.transform.parent.gameObject.SetActive(true);
		// Escape on the main menu asks whether to quit.
		backAction = ShowExitPopup;
		
		UpdateMoney();
		
		// The sign-in prompt appears only when signed out and never dismissed before (gpsLogin is
		// 0). Both buttons and Escape close it, and each of them stores gpsLogin.
		if (!GPSManager.instance.IsLoggedIn() && PlayerPrefs.GetInt("gpsLogin", 0) == 0)
		{
			gpsPopup = true;
			string popupText = "PLEASE SIGN IN WITH YOUR\nGOOGLE+ ACCOUNT TO ACTIVATE\nLEADERBOARDS AND ACHIEVEMENTS\nYOU CAN LOGIN LATER IN SETTINGS";
			ShowTwoButtonsPopup(popupText, "NOT NOW", "SIGN IN", CloseTwoButtonPopup, LogToLeaderBoards, CloseTwoButtonPopup, true);
		}
		else
		{
			GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Current);
		}
		
		// Runs last, after the menu is set up, so the queued action can open other panes on top of
		// it.
		if (fromPushAction != null)
		{
			fromPushAction();
			fromPushAction = null;
		}
	}
	
	void OpenOptions()
	{
		SwrveComponent.Instance.SDK.NamedEvent("navigation.settings.enter", null);
		paneOptions.SetActive(true);
		paneCurrent = paneOptions;
		paneMainMenu.SetActive(false);
		LeaderboardUI.instance.SlideOut(1);
		buttonBack.SetActive(true);
		upperBar.SetActive(true);
		purchaseObjects.SetActive(false);
		backAction = BackOptions;
	}
	
	void BackOptions()
	{
		SwrveComponent.Instance.SDK.NamedEvent("navigation.settings.exit", null);
		paneMainMenu.SetActive(true);
		LeaderboardUI.instance.SlideIn(1);
		paneCurrent = paneMainMenu;
		paneOptions.SetActive(false);
		buttonBack.SetActive(false);
		purchaseObjects.SetActive(true);
		upperBar.SetActive(true);
		backAction = ShowExitPopup;
	}
	
	public void OpenGarage()
	{
		SwrveComponent.Instance.SDK.NamedEvent("navigation.garage.enter", null);
		// The loader pane shows for one second before OpenGarageAfterLoading swaps in the garage.
		paneLoader.SetActive(true);
		purchaseObjects.SetActive(false);
		paneMainMenu.SetActive(false);
		LeaderboardUI.instance.SlideOut(0);
		upperBar.SetActive(false);
		buttonBack.SetActive(false);
		
		Invoke("OpenGarageAfterLoading", 1);
	}
	
	public void OpenGarageAfterLoading()
	{
		// Also called directly from Start when the previous scene asked for the garage, which
		// skips the one-second loader.
		paneMainMenu.SetActive(false);
		LeaderboardUI.instance.SlideOut(0);
		paneGarage.SetActive(true);
		paneCurrent = paneGarage;
		paneLoader.SetActive(false);
		buttonBack.SetActive(true);
		purchaseObjects.SetActive(true);
		upperBar.SetActive(true);
		specialOffer.SetActive(true);
		backAction = BackGarage;
	}
	
	void BackGarage()
	{
		SwrveComponent.Instance.SDK.NamedEvent("navigation.garage.exit", null);
		GPSManager.instance.ResetCache ();
		paneMainMenu.SetActive(true);
		LeaderboardUI.instance.SlideIn(1);
		GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Current);
		paneCurrent = paneMainMenu;
		paneGarage.SetActive(false);
		buttonBack.SetActive(false);
		specialOffer.SetActive(false);
		backAction = ShowExitPopup;
	}
	
	void OpenModeSelect()
	{
		paneModeSelect.SetActive(true);
		paneCurrent = paneModeSelect;
		paneGarage.SetActive(false);
		// blend sits behind the mode select pane; BackModeSelect hides it again.
		blend.SetActive(true);
		backAction = BackModeSelect;
	}
	
	void BackModeSelect()
	{
		paneGarage.SetActive(true);
		paneCurrent = paneGarage;
		paneModeSelect.SetActive(false);
		blend.SetActive(false);
		backAction = BackGarage;
	}
	
	public void OpenFreeRide()
	{
		paneFreeRide.SetActive(true);
		paneCurrent = paneFreeRide;
		paneModeSelect.SetActive(false);
		buttonBack.SetActive(false);
		backAction = BackFreeRide;
	}
	
	void BackFreeRide()
	{
		paneModeSelect.SetActive(true);
		paneCurrent = paneModeSelect;
		paneFreeRide.SetActive(false);
		buttonBack.SetActive(true);
		backAction = BackModeSelect;
	}
	
	public void OpenSceneSelectAfterFreeRide()
	{
		paneSceneSelect.SetActive(true);
		paneCurrent = paneSceneSelect;
		paneFreeRide.SetActive(false);
		buttonBack.SetActive(true);
		backAction = BackSceneSelectAfterFreeRide;
	}
	
	void BackSceneSelectAfterFreeRide()
	{
		paneFreeRide.SetActive(true);
		paneCurrent = paneFreeRide;
		paneSceneSelect.SetActive(false);
		buttonBack.SetActive(false);
		backAction = BackFreeRide;
	}
	
	public void OpenSceneSelect()
	{
		paneMainMenu.SetActive(false);
		paneSceneSelect.SetActive(true);
		paneCurrent = paneSceneSelect;
		paneModeSelect.SetActive(false);
		backAction = BackSceneSelect;
	}
	
	/// <summary>
	/// paneCurrent is left unchanged here; SetBackAction tells the daily quest from the main menu by
	/// the scene select pane.
	/// </summary>
	public void OpenDailyQuest()
	{
		paneMainMenu.SetActive(false);
		LeaderboardUI.instance.SlideOut(1);
		paneSceneSelect.SetActive(true);
		backAction = BackFromDailyQuest;
	}
	
	void BackFromDailyQuest()
	{
		paneSceneSelect.SetActive(false);
		paneMainMenu.SetActive(true);
		LeaderboardUI.instance.SlideIn(1);
		backAction = ShowExitPopup;
	}
	
	void BackSceneSelect()
	{
		paneModeSelect.SetActive(true);
		paneCurrent = paneModeSelect;
		paneSceneSelect.SetActive(false);
		backAction = BackModeSelect;
	}
	
	public void OpenShop()
	{
		SwrveComponent.Instance.SDK.NamedEvent("navigation.shop.enter", null);
		paneShop.SetActive(true);
		// Hides paneCurrent rather than a fixed pane, so the shop can open over any base pane and
		// BackShop returns to that same pane.
		paneCurrent.SetActive(false);
		buttonShop.SetActive(false);
		buttonBack.SetActive(true);
		money.transform.localPosition = new Vector3(0, money.transform.localPosition.y, money.transform.localPosition.z);
		Global.noAds = true;
		LeaderboardUI.instance.SlideOut(1);
		backAction = BackShop;
	}
	
	void BackShop()
	{
		// The exit event is sent only when the shop was actually open, because ShowFailedPurchase
		// also calls this method.
		if (paneShop.activeSelf)
		{
			SwrveComponent.Instance.SDK.NamedEvent("navigation.shop.exit", null);
		}
		paneCurrent.SetActive(true);
		paneShop.SetActive(false);
		buttonShop.SetActive(true);
		// The free ride and main menu panes show no back button, so it is hidden again when
		// returning to them.
		if (paneCurrent == paneFreeRide)
		{
			buttonBack.SetActive(false);
		}
		if (paneCurrent == paneMainMenu)
		{
			buttonBack.SetActive(false);
			LeaderboardUI.instance.SlideIn(1);
		}
		money.transform.localPosition = new Vector3(moneyStartLocalX, money.transform.localPosition.y, money.transform.localPosition.z);
		Global.noAds = false;
		SetBackAction();
	}
	
	void OpenExtraMoney()
	{
		paneExtraMoney.SetActive(true);
		paneCurrent.SetActive(false);
		backAction = BackExtraMoney;
	}
	
	void BackExtraMoney()
	{
		paneCurrent.SetActive(true);
		paneExtraMoney.SetActive(false);
		SetBackAction();
	}
	
	void ShowExitPopup()
	{
		string popupText = "ARE YOU SURE YOU WANT TO QUIT?";
		// YES quits the application; NO and Escape both close the popup.
		ShowTwoButtonsPopup(popupText, "YES", "NO", CloseGame, CloseTwoButtonPopup, CloseTwoButtonPopup);
	}
	
	void CloseGame()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Rebuilds the Escape handler from paneCurrent after a popup closes; an open shop comes first,
	/// whatever pane it covers.
	/// </summary>
	void SetBackAction()
	{
		if (paneShop.activeInHierarchy)
		{
			backAction = BackShop;
		}
		else if (paneCurrent == paneGarage)
		{
			backAction = BackGarage;
		}
		else if (paneCurrent == paneModeSelect)
		{
			backAction = BackModeSelect;
		}
		else if (paneCurrent == paneSceneSelect)
		{
			backAction = BackSceneSelect;
		}
		else if (paneCurrent == paneMainMenu)
		{
			if (paneSceneSelect.activeSelf)
			{
				backAction = BackFromDailyQuest;
			}
			else
			{
				backAction = ShowExitPopup;
			}
		}
		else if (paneCurrent == paneFreeRide)
		{
			backAction = BackFreeRide;
		}
		else if (paneCurrent == paneOptions)
		{
			backAction = BackOptions;
		}
		else if (paneCurrent == paneDaily)
		{
			backAction = paneDaily.GetComponent<DailyBonusController>().ClaimReward;
		}
	}
	
	public void StartGame()
	{
		// Ads stay off while the race scene loads.
		Global.noAds = true;
		TSVManager.instance.CreateSpawnCarsTable();
		TSVManager.instance.CreateDifficultyData();
		
		// Outside daily races, Global.sceneType picks the level name that the loader scene reads
		// from Global.sceneToLoad.
		if (Global.playModeType != Global.PlayModeType.daily_race)
		{
			switch(Global.sceneType)
			{
				case Global.SceneType.suburbs:
					Global.sceneToLoad = "Hawaii_Final";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
					
				case Global.SceneType.desert:
					Global.sceneToLoad = "Desert";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;

				case Global.SceneType.snow:
					Global.sceneToLoad = "Snow_bis";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
				case Global.SceneType.night_city:
					Global.sceneToLoad = "Hawaii_night";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
			}
		}
		else
		{
			// A daily race draws a random unlocked map. Suburbs and desert are always open, while
			// snow and night city need their PlayerPrefs key, named after the enum value, to equal
			// 1. The array is indexed by the enum cast to int, which assumes the four values are 0
			// to 3. Two entries are always true, so the retry loop ends; with both others locked,
			// each draw has a 1 in 2 chance.
			bool[] scenes = new bool[4];
			scenes[(int)Global.SceneType.suburbs]  = true;
			scenes[(int)Global.SceneType.desert]	= true;
			scenes[(int)Global.SceneType.snow] 	= PlayerPrefs.GetInt(Global.SceneType.snow.ToString(), 0) == 1;
			scenes[(int)Global.SceneType.night_city]= PlayerPrefs.GetInt(Global.SceneType.night_city.ToString(), 0) == 1;
			
			int sceneIndex = UnityEngine.Random.Range(0, 4);
			while (!scenes[sceneIndex])
			{
				sceneIndex = UnityEngine.Random.Range(0, 4);
			}
			
			// Written back so the analytics counters below, and code in later scenes, see the map
			// that was drawn.
			Global.sceneType = (Global.SceneType)sceneIndex;
			
			switch (sceneIndex)
			{
				case (int)Global.SceneType.suburbs:
					Global.sceneToLoad = "Hawaii_Final";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
				case (int)Global.SceneType.desert:
					Global.sceneToLoad = "Desert";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
				case (int)Global.SceneType.snow:
					Global.sceneToLoad = "Snow_bis";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
				case (int)Global.SceneType.night_city:
					Global.sceneToLoad = "Hawaii_night";
					Global.loadingOperation = Application.LoadLevelAsync("loader_scene");
					break;
			}
		}
		// Bumps three counters, keyed by mode plus map, by mode alone and by map alone, then sends
		// one enter event.
		SwrveEventsHelper.Instance.IncreaseRacePayloadValue ( string.Format("{0}{1}EnterAmount", 
			(SwrveEventsHelper.ModeName) Global.playModeType, 
			(SwrveEventsHelper.MapName) Global.sceneType ) );
		SwrveEventsHelper.Instance.IncreaseRacePayloadValue ( string.Format("{0}EnterAmount", 
			(SwrveEventsHelper.ModeName) Global.playModeType ) );
		SwrveEventsHelper.Instance.IncreaseRacePayloadValue ( string.Format("{0}EnterAmount", 
			(SwrveEventsHelper.MapName) Global.sceneType ) );
		SwrveEventsHelper.Instance.SendRaceEvent ( SwrveEventsHelper.RaceState.enter );
		
		GarageController.CheckFavouriteCar();
		
		Global.IncreaseRacesPlayed();
		
		buttonBack.SetActive(false);
		paneSceneSelect.SetActive(false);
		paneModeSelect.SetActive(false);
		purchaseObjects.SetActive(false);
		
		// The loader pane stays visible while the asynchronous load runs.
		paneLoader.SetActive(true);
	}
	
	/// <summary>
	/// Credits a fixed 800 regardless of the amount passed in, and only for a video that succeeded.
	/// </summary>
	void OnV4VCResult(bool success, string name, int amount)
	{
		if (!success)
		{
			return;
		}
		int reward = 800;
		
		ShopManager.instance.CreditBalance(reward, string.Empty, 0.0D );
		
		UpdateMoney();
		string popupText = "CONGRATULATIONS!\nYOU HAVE WON ";
		popupText += reward;
		popupText += " CASH";
		ShowOneButtonPopup(popupText, "BACK", CloseOneButtonPopup);
	}
	
	public void CloseOneButtonPopup()
	{
		popupOneButton.gameObject.SetActive(false);
		// SetBackAction gives Escape back to the pane under the popup.
		SetBackAction();
	}
	
	public void ShowBuyMoneyPopup ( int moneyCount, EmptyDelegate onCancel = null )
	{
		SwrveEventsHelper.Instance.SendNotEnoughCashEvent(SwrveEventsHelper.PopupName.cash);
		Global.noAds = true;
		buyMoneyPopupController.gameObject.SetActive(true);
		buyMoneyPopupController.SetMoney(moneyCount);
		// onCancel may be null; adding BuyMoneyPopupBack still gives a valid handler, which runs
		// onCancel once as it closes the popup.
		backAction = onCancel;
		backAction += BuyMoneyPopupBack;
	}
	
	public void BuyMoneyPopupBack()
	{
		BuyMoneyPopupBack(true);
	}
	
	public void BuyMoneyPopupBack(bool report)
	{
		if (report)
		{
			SwrveEventsHelper.Instance.SendNotEnoughCashEvent(SwrveEventsHelper.PopupName.cash_cancel);
		}
		// Removes itself first so that invoking backAction runs only onCancel; otherwise this
		// method would call itself again.
		backAction -= BuyMoneyPopupBack;
		if (backAction != null)
		{
			backAction();
		}
		Global.noAds = false;
		buyMoneyPopupController.gameObject.SetActive(false);
		// After the popup hides, Escape falls back to the handler for the pane underneath.
		SetBackAction();
	}
	
	public void ShowBuyPopup(string itemName, float price, EmptyDelegate completeAction, EmptyDelegate cancelAction)
	{
		popupBuy.gameObject.SetActive(true);
		popupBuy.SetTexts(itemName, price.ToString());
		// The callbacks stay stored until the next ShowBuyPopup; both confirm and Escape end in
		// BuyPopupBack.
		backAction = BuyPopupBack;
		buyPopupCancel = cancelAction;
		buyConfirmAction = completeAction;
	}
	
	void BuyPopupBack()
	{
		if (buyPopupCancel != null)
		{
			buyPopupCancel();
		}
		popupBuy.gameObject.SetActive(false);
		SetBackAction();
	}
	
	void BuyPopupConfirm()
	{
		if (buyConfirmAction != null)
		{
			buyConfirmAction();
		}
		
		// The after-in-app event fires once: only on the first cash purchase made after firstINAP
		// was set. Each event stores a 1 afterwards so it never repeats.
		if (PlayerPrefs.GetInt("firstPurchaseAfterINAP", 0) == 0 && PlayerPrefs.GetInt("firstINAP", 0) == 1)
		{
			Dictionary<string, string> payload = new Dictionary<string, string>();
			payload.Add("FirstPurchaseCashIDAfterIap", SwrveEventsHelper.CurrentItemName);
			payload.Add("CashBalanceAfterPurchase", ShopManager.instance.GetMoney().ToString());
			SwrveComponent.Instance.SDK.NamedEvent("first.cash_purchase.after_inap", payload);
			PlayerPrefs.SetInt("firstPurchaseAfterINAP", 1);
		}
		
		if (PlayerPrefs.GetInt("firstPurchase", 0) == 0)
		{
			Dictionary<string, string> payload = new Dictionary<string, string>();
			payload.Add("FirstPurchaseCashID", SwrveEventsHelper.CurrentItemName);
			payload.Add("CashBalanceAfterPurchase", ShopManager.instance.GetMoney().ToString());
			SwrveComponent.Instance.SDK.NamedEvent("first.cash_purchase.ingame", payload);
			PlayerPrefs.SetInt("firstPurchase", 1);
		}
		
		// BuyPopupBack also invokes buyPopupCancel, so a confirmed purchase runs both callbacks,
		// confirm first.
		BuyPopupBack();
	}
	
	void TwoButtonPopupRight()
	{
		if (twoButtonsRightAction != null)
		{
			twoButtonsRightAction();
		}
	}
	
	void TwoButtonPopupLeft()
	{
		if (twoButtonsLeftAction != null)
		{
			twoButtonsLeftAction();
		}
	}
	
	void OneButtonPopup()
	{
		// Pressing the button clears the failed-purchase state, so the next Escape goes back to
		// backAction.
		failedPurchase = false;
		if (oneButtonAction != null)
		{
			oneButtonAction();
		}
	}

	/// <summary>
	/// The backAction parameter shadows the field, hence this.backAction. gps chooses which of the
	/// popup's two button sets is shown.
	/// </summary>
	void ShowTwoButtonsPopup(string popupText, string leftButton, string rightButton, EmptyDelegate leftAction, EmptyDelegate rightAction, EmptyDelegate backAction, bool gps = false)
	{
		popupTwoButtons.gameObject.SetActive(true);
		popupTwoButtons.text.text = popupText;
		popupTwoButtons.left.text = leftButton;
		popupTwoButtons.right.text = rightButton;
		twoButtonsLeftAction = leftAction;
		twoButtonsRightAction = rightAction;
		popupTwoButtons.normalButton.SetActive(!gps);
		popupTwoButtons.gpsButton.SetActive(gps);
		this.backAction = backAction;
	}
	
	public void ShowOneButtonPopup(string popupText, string button, EmptyDelegate buttonAction)
	{
		popupOneButton.gameObject.SetActive(true);
		popupOneButton.text.text = popupText;
		popupOneButton.button.text = button;
		oneButtonAction = buttonAction;
		// Escape does the same as pressing the button.
		backAction = buttonAction;
	}
	
	void LogToLeaderBoards()
	{
		GPSManager.instance.LogIn(false);
		// Hides the popup without calling SetBackAction, so backAction still points at
		// CloseTwoButtonPopup until the next Escape runs it.
		popupTwoButtons.gameObject.SetActive(false);
		if (gpsPopup)
		{
			gpsPopup = false;
			PlayerPrefs.SetInt("gpsLogin", 1);
		}
	}
	
	void CloseTwoButtonPopup()
	{
		popupTwoButtons.gameObject.SetActive(false);
		SetBackAction();
		if (gpsPopup)
		{
			gpsPopup = false;
			PlayerPrefs.SetInt("gpsLogin", 1);
		}
	}
	
	public void ShowFailedPurchase()
	{
		string text = "PURCHASE FAILED. PLEASE TRY AGAIN.";
		ShowOneButtonPopup(text, "BACK", CloseOneButtonPopup);
		// Set after the popup opens; BackShop then leaves the shop and rebuilds backAction for the
		// pane underneath, while Back uses this flag to close the popup first.
		failedPurchase = true;
		BackShop();
	}
	
	public void OpenOneWayLeaderboard()
	{
		// When the current week is active the boards are shown directly; otherwise
		// RetrieveLeaderboards is called. The two methods below make the same choice for their own
		// board types.
		if (GPSManager.instance.IsCurrentWeekActive)
		{
			GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
		}
		else 
		{
			GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.OneWay);
		}
	}
	
	public void OpenTwoWayLeaderboard()
	{
		if (GPSManager.instance.IsCurrentWeekActive)
		{
			GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.TwoWay);
		}
		else
		{
			GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.TwoWay);
		}
	}
	
	public void OpenTimeChallangeLeaderboard()
	{
		if (GPSManager.instance.IsCurrentWeekActive)
		{
			GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Time);
		}
		else
		{
			GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Time);
		}
	}
}
