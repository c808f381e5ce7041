/*
 * Runs the garage screen. It shows one car at a time and lets the player preview and buy paint
 * colours and decals, buy speed and braking upgrades with in-game money, buy extra lives as
 * Unibill store items, and buy locked cars. Opening the screen waits for TSVManager data.
 * SelectCar then spawns the model from Resources, applies its saved colour, decal and decal tint,
 * and reopens the tab named by the static currentPurchaseType. Previews move selectedColorIndex
 * and selectedDecalIndex, while currentColor and currentDecal keep the last owned choice for
 * SelectLastColor and SelectLastDecal to revert to. Changes are written to CarsData.carsInfo with
 * Save, and ShowBuyPlayButton decides whether Play or Buy is shown.
 */
using System;
using System.Collections;
using Unibill;
using UnityEngine;

/// <summary>
/// The static selectedCarIndex and currentPurchaseType outlive a single enable, so a reopened
/// garage can return to the same tab.
/// </summary>
public class GarageController : MonoBehaviour
{
	/// <summary>
	/// A tab button with two looks. Select shows the big label and the plain backdrop, and Unselect
	/// shows only the small label.
	/// </summary>
	[Serializable]
	public class GarageModeButton
	{
		public GameObject smallText;

		public GameObject bigText;

		public GameObject plain;

		public void Select()
		{
			smallText.SetActive(false);
			bigText.SetActive(true);
			plain.SetActive(true);
		}

		public void Unselect()
		{
			smallText.SetActive(true);
			bigText.SetActive(false);
			plain.SetActive(false);
		}
	}
	/// <summary>
	/// StartGarage and SelectCar branch on this value to reopen a tab. The decals tab is the one
	/// shown through buttonTiresSelected.
	/// </summary>
	public enum PurchaseType
	{
		upgrade,
		colors,
		tire,
		decals
	}
	public GameObject decalsPanel;
	public GameObject upgrade;
	public GameObject buttonNext;
	public GameObject buttonPrevious;
	public GameObject purchaseBar;
	public GameObject buttonPlay;
	public GameObject buttonBuy;
	public GameObject lockedObject;
	public GameObject colorBorder;
	public GameObject colors;
	public GarageModeButton buttonTiresSelected;
	public GarageModeButton buttonColorsSelected;
	public GarageModeButton buttonUpgradeSelected;
	public ColorButton[] colorButtons;
	public SpriteRenderer SR_DecalColor;
	public SpriteRenderer SR_Decal;
	public UpgradeButton buttonSpeedUpgrade;
	public UpgradeButton buttonLifeUpgrade;
	public UpgradeButton buttonBrakeUpgrade;
	public StatisticBar barSpeed;
	public StatisticBar barSteering;
	public StatisticBar barBrake;
	public TextMesh carPrice;
	/// <summary>
	/// Gap added to the fixed 110-unit button width when LocateButtons spaces the colour buttons.
	/// </summary>
	public float buttonDistance;
	public GameObject carsObject;
	public GameObject padlock;
	public Transform carCamera;
	public TextMesh carDisplayName;
	public GameObject decalLock;
	public TextMesh decalPrice;
	/// <summary>
	/// Indexes CarsData.carsInfo, CarsData.instance.cars and _Pages alike, so those arrays must
	/// have matching lengths and order.
	/// </summary>
	public static int selectedCarIndex = 0;
	private GarageCar selectedCar;
	/// <summary>
	/// The colour shown on the model, which may be an unowned preview. It indexes both colorButtons
	/// and the car's colour arrays.
	/// </summary>
	private int selectedColorIndex;
	private int selectedDecalIndex;
	/// <summary>
	/// Decal tint index. Unlike colours and decals, any tint is applied and saved at once with no
	/// ownership check.
	/// </summary>
	private int selectedDecalColorIndex;
	/// <summary>
	/// Last decal index seen as owned. SelectLastDecal reverts to it, or to 0 if it is not owned.
	/// </summary>
	private int currentDecal;
	/// <summary>
	/// Last colour saved through SelectColor with buy true. SelectLastColor reverts to it, or to 0
	/// if it is not owned.
	/// </summary>
	private int currentColor;
	/// <summary>
	/// Set true by the preview step of BuyColor(ColorButton) and reset to false by SelectCar.
	/// </summary>
	private bool selectedColor;
	/// <summary>
	/// Holds the button between BuyColor(ColorButton) opening the popup and BuyColor() running on
	/// confirmation.
	/// </summary>
	private ColorButton colorToBuy;
	private DecalButton decalToBuy;
	/// <summary>
	/// Static, so the open tab is kept while this object is disabled, and StartGarage restores it.
	/// </summary>
	public static PurchaseType currentPurchaseType;
	/// <summary>
	/// Start time of viewing the current car. It is sent to Swrve on each car switch and on
	/// disable.
	/// </summary>
	private float carViewStart;
	[SerializeField]
	private Sprite _ActivePage;
	[SerializeField]
	private Sprite _InactivePage;
	[SerializeField]
	private SpriteRenderer[] _Pages;
	[SerializeField]
	private Extras _Extras;
	private void OnEnable()
	{
		// View time counts from the garage's opening, not from its last close.
		this.carViewStart = Time.realtimeSinceStartup;
		// This runs on every enable, so the car is rebuilt each time the garage opens.
		StartCoroutine("StartGarage");
	}

	private void OnDisable()
	{
		// Reports the time spent on the car still shown. SelectCar reports the same for each car
		// switched away from.
		SwrveUserProperties.ReportSessionDuration(GarageController.selectedCarIndex, Time.realtimeSinceStartup - this.carViewStart);
	}

	private IEnumerator StartGarage()
	{
		// Layout needs only TouchManager, so it runs before the wait for data.
		this.LocateButtons();
		// Yields one frame at a time until the data is ready, since SelectCar reads prices,
		// upgrade counts and stats from TSVManager.
		while (!TSVManager.instance.IsSteeringDataReady)
		{
			yield return null;
		}
		// The saved index is clamped into range. With 6 cars a saved 9 selects car 5, and a saved
		// -2 selects car 0.
		this.SelectCar(Mathf.Clamp(PlayerPrefs.GetInt("car", 0), 0, CarsData.carsInfo.Length - 1));
		if (GarageController.currentPurchaseType == PurchaseType.upgrade)
		{
			this.ShowUpgrade();
		}
		else if (GarageController.currentPurchaseType == GarageController.PurchaseType.decals)
		{
			this.ShowDecals();
		}
		else if (GarageController.currentPurchaseType == GarageController.PurchaseType.colors)
		{
			this.ShowColors();
		}
		yield break;
	}

	/// <summary>
	/// Centres the row of colour buttons on the touch centre. With 4 buttons and buttonDistance 10,
	/// the row starts 4 * 0.5 * 120 = 240 left of centre. Buttons then step 120 apart.
	/// </summary>
	private void LocateButtons()
	{
		float posX = TouchManager.instance.center.x;
		// A single button gets no offset and sits on the centre itself.
		if (this.colorButtons.Length > 1)
		{
			posX -= this.colorButtons.Length * 0.5f * (110f + this.buttonDistance);
		}
		for (int i = 0; i < this.colorButtons.Length; i++)
		{
			this.colorButtons[i].transform.position = new Vector3(posX, this.colorButtons[i].transform.position.y, this.colorButtons[i].transform.position.z);
			posX += 110f + this.buttonDistance;
		}
	}

	private void ShowColors()
	{
		if (!this.colors.activeInHierarchy)
		{
			this.buttonTiresSelected.Unselect();
		}
		this.buttonColorsSelected.Select();
		this.buttonUpgradeSelected.Unselect();
		// activeInHierarchy is read before SetActive, so reselecting the open tab sends no repeat
		// event, and a locked car sends none.
		if (!this.colors.activeInHierarchy && CarsData.carsInfo[GarageController.selectedCarIndex].available)
		{
			SwrveComponent.Instance.SDK.NamedEvent("navigation.garage.paint", null);
		}
		this.colors.SetActive(CarsData.carsInfo[GarageController.selectedCarIndex].available);
		GarageController.currentPurchaseType = PurchaseType.colors;
		this.decalsPanel.SetActive(false);
		this.upgrade.SetActive(false);
	}

	private void ShowDecals()
	{
		this.buttonTiresSelected.Select();
		this.buttonColorsSelected.Unselect();
		this.buttonUpgradeSelected.Unselect();
		this.colors.SetActive(false);
		this.upgrade.SetActive(false);
		if (!this.decalsPanel.activeInHierarchy && CarsData.carsInfo[GarageController.selectedCarIndex].available)
		{
			SwrveComponent.Instance.SDK.NamedEvent("navigation.garage.decals", null);
		}
		this.decalsPanel.SetActive(CarsData.carsInfo[GarageController.selectedCarIndex].available);
		// The browsed decal becomes the fallback only if the car owns it.
		if (CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.selectedDecalIndex])
		{
			this.currentDecal = this.selectedDecalIndex;
		}
		GarageController.currentPurchaseType = PurchaseType.decals;
	}

	private void ShowUpgrade()
	{
		// Leaving the customisation tabs first reverts any unowned colour or decal preview to an
		// owned one.
		this.SelectLastDecal();
		this.SelectLastColor();
		this.buttonTiresSelected.Unselect();
		this.buttonColorsSelected.Unselect();
		this.buttonUpgradeSelected.Select();
		this.colors.SetActive(false);
		this.decalsPanel.SetActive(false);
		if (!this.upgrade.activeInHierarchy && CarsData.carsInfo[GarageController.selectedCarIndex].available)
		{
			SwrveComponent.Instance.SDK.NamedEvent("navigation.garage.upgrades", null);
		}
		this.upgrade.SetActive(CarsData.carsInfo[GarageController.selectedCarIndex].available);
		GarageController.currentPurchaseType = PurchaseType.upgrade;
	}

	/// <summary>
	/// Works as a two-tap flow. A tap on a different colour only previews it, unsaved. A tap on the
	/// colour already selected starts the purchase. With enough money, a confirm popup runs
	/// BuyColor() on confirm and SelectLastColor on cancel. Otherwise a buy-money popup shows the
	/// shortfall: a price of 500 with 320.7 money gives (int) 320 and needCash 180.
	/// </summary>
	public void BuyColor(ColorButton colorButton)
	{
		if (this.selectedColorIndex != colorButton.id)
		{
			this.SelectColor(colorButton.id, false);
			this.selectedColor = true;
			return;
		}
		this.colorToBuy = colorButton;
		if (ShopManager.instance.GetMoney() >= colorButton.price)
		{
			SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Empty, this.ItemName("Paint" + (this.selectedColorIndex + 1)));
			MenuController.instance.ShowBuyPopup("buy this color", colorButton.price, this.BuyColor, this.SelectLastColor);
			return;
		}
		int needCash = colorButton.price - (int)ShopManager.instance.GetMoney();
		SwrveEventsHelper.Instance.UpdateNotEnoughCashPayload(this.ItemName("Paint" + this.selectedColorIndex), needCash);
		MenuController.instance.ShowBuyMoneyPopup(needCash, this.SelectLastColor);
	}

	/// <summary>
	/// Confirmation callback. Nothing happens if the selected colour is already owned or
	/// DebitBalance returns false. The owned flag is written at colorToBuy's position in
	/// colorButtons, so button order must match the car's colour array.
	/// </summary>
	public void BuyColor()
	{
		if (!CarsData.carsInfo[GarageController.selectedCarIndex].colors[this.selectedColorIndex] && ShopManager.instance.DebitBalance(this.colorToBuy.price))
		{
			int colorIndex = Array.IndexOf<ColorButton>(this.colorButtons, this.colorToBuy);
			CarsData.carsInfo[GarageController.selectedCarIndex].colors[colorIndex] = true;
			CarsData.carsInfo[GarageController.selectedCarIndex].Save();
			SwrveComponent.Instance.SDK.Purchase(this.ItemName("Color" + (this.colorToBuy.id + 1)), SwrveEventsHelper.Currency, this.colorToBuy.price, 1);
			// With buy true the new colour is saved and becomes the fallback for later previews.
			this.SelectColor(colorIndex, true);
			MenuController.instance.UpdateMoney();
			this.colorToBuy.SetAvailable(true);
		}
	}

	/// <summary>
	/// Moves the border and tints the model's _Color and _SpecColor from the car's palette at the
	/// same index, then refreshes Play and Buy. With buy false this is a preview: nothing is saved
	/// and currentColor keeps the old fallback. Special cars ignore the call entirely, so even the
	/// border stays put.
	/// </summary>
	public void SelectColor(int colorIndex, bool buy = true)
	{
		if (this.selectedCar.special)
		{
			return;
		}
		this.selectedColorIndex = colorIndex;
		this.colorBorder.transform.position = this.colorButtons[this.selectedColorIndex].transform.position;
		if (buy)
		{
			// A saved colour is also the one that cancelling a later preview reverts to.
			this.currentColor = colorIndex;
			CarsData.carsInfo[GarageController.selectedCarIndex].color = this.selectedColorIndex;
			CarsData.carsInfo[GarageController.selectedCarIndex].Save();
		}
		this.selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[GarageController.selectedCarIndex].paintColors[this.selectedColorIndex]);
		this.selectedCar.renderer.material.SetColor("_SpecColor", CarsData.instance.cars[GarageController.selectedCarIndex].specularColors[this.selectedColorIndex]);
		this.ShowBuyPlayButton();
	}

	/// <summary>
	/// A button-driven variant that always saves but leaves currentColor unchanged. Array.IndexOf
	/// gives -1 for a button not in colorButtons, and the next indexing then throws.
	/// </summary>
	public void SelectColor(ColorButton colorButton)
	{
		if (this.selectedCar.special)
		{
			return;
		}
		this.selectedColorIndex = Array.IndexOf<ColorButton>(this.colorButtons, colorButton);
		this.colorBorder.transform.position = this.colorButtons[this.selectedColorIndex].transform.position;
		CarsData.carsInfo[GarageController.selectedCarIndex].color = this.selectedColorIndex;
		CarsData.carsInfo[GarageController.selectedCarIndex].Save();
		this.ShowBuyPlayButton();
		this.selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[GarageController.selectedCarIndex].paintColors[this.selectedColorIndex]);
		this.selectedCar.renderer.material.SetColor("_SpecColor", CarsData.instance.cars[GarageController.selectedCarIndex].specularColors[this.selectedColorIndex]);
	}

	/// <summary>
	/// Does nothing once the speed level equals TSVManager's upgrade count, which is also when
	/// UpdateUpgradeButtons locks the button. The price is looked up by the current level. The
	/// analytics name uses the next level, so level 2 reports Speed3.
	/// </summary>
	private void TryUpgradeSpeed()
	{
		if (CarsData.carsInfo[GarageController.selectedCarIndex].speed < TSVManager.instance.GetSpeedUpgradesCount(GarageController.selectedCarIndex))
		{
			int speedUpgradePrice = TSVManager.instance.GetSpeedUpgradePrice(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].speed);
			if (ShopManager.instance.GetMoney() >= speedUpgradePrice)
			{
				SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Empty, this.ItemName("Speed" + (GarageController.CurrentCarInfo.speed + 1)));
				MenuController.instance.ShowBuyPopup("upgrade speed", speedUpgradePrice, this.UpgradeSpeed, null);
				return;
			}
			int needCash = speedUpgradePrice - (int)ShopManager.instance.GetMoney();
			SwrveEventsHelper.Instance.UpdateNotEnoughCashPayload(this.ItemName("Speed" + (GarageController.CurrentCarInfo.speed + 1)), needCash);
			MenuController.instance.ShowBuyMoneyPopup(needCash, null);
		}
	}

	/// <summary>
	/// Joins car index, car name, one-based car number and suffix. Car index 2 named Rx with suffix
	/// Speed3 gives "2_Rx_3Speed3". An empty suffix, as used for whole-car purchases, gives
	/// "2_Rx_3".
	/// </summary>
	public string ItemName(string suffix)
	{
		return string.Format("{0}_{1}_{2}{3}", new object[]
		{
			GarageController.selectedCarIndex,
			GarageController.CurrentCarInfo.name,
			GarageController.selectedCarIndex + 1,
			suffix
		});
	}

	/// <summary>
	/// Reads the price again at confirm time from the current level. Only a successful debit raises
	/// the level, saves it, reports the purchase under the new level number, and redraws the
	/// buttons and bars.
	/// </summary>
	private void UpgradeSpeed()
	{
		int speedUpgradePrice = TSVManager.instance.GetSpeedUpgradePrice(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].speed);
		if (ShopManager.instance.DebitBalance(speedUpgradePrice))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[GarageController.selectedCarIndex].speed++;
			CarsData.carsInfo[GarageController.selectedCarIndex].Save();
			SwrveComponent.Instance.SDK.Purchase(this.ItemName("Speed" + CarsData.carsInfo[GarageController.selectedCarIndex].speed), SwrveEventsHelper.Currency, speedUpgradePrice, 1);
			this.UpdateUpgradeButtons();
			this.UpdateStatistic();
			SwrveUserProperties.UpdateCarUpgrades();
		}
	}

	/// <summary>
	/// Same flow as TryUpgradeSpeed, using the brake level and the braking count and prices.
	/// </summary>
	private void TryUpgradeBrake()
	{
		if (CarsData.carsInfo[GarageController.selectedCarIndex].brake < TSVManager.instance.GetBrakingUpgradesCount(GarageController.selectedCarIndex))
		{
			int brakingUpgradePrice = TSVManager.instance.GetBrakingUpgradePrice(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].brake);
			if (ShopManager.instance.GetMoney() >= brakingUpgradePrice)
			{
				SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Empty, this.ItemName("Braking" + (GarageController.CurrentCarInfo.brake + 1)));
				MenuController.instance.ShowBuyPopup("upgrade braking", brakingUpgradePrice, this.UpgradeBrake, null);
				return;
			}
			int needCash = brakingUpgradePrice - (int)ShopManager.instance.GetMoney();
			SwrveEventsHelper.Instance.UpdateNotEnoughCashPayload(this.ItemName("Braking" + (GarageController.CurrentCarInfo.brake + 1)), needCash);
			MenuController.instance.ShowBuyMoneyPopup(needCash, null);
		}
	}

	/// <summary>
	/// Same steps as UpgradeSpeed for the brake level, which also feeds the brake bar through
	/// UpdateStatistic.
	/// </summary>
	private void UpgradeBrake()
	{
		int brakingUpgradePrice = TSVManager.instance.GetBrakingUpgradePrice(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].brake);
		if (ShopManager.instance.DebitBalance(brakingUpgradePrice))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[GarageController.selectedCarIndex].brake++;
			CarsData.carsInfo[GarageController.selectedCarIndex].Save();
			SwrveComponent.Instance.SDK.Purchase(this.ItemName("Braking" + CarsData.carsInfo[GarageController.selectedCarIndex].brake), SwrveEventsHelper.Currency, brakingUpgradePrice, 1);
			this.UpdateUpgradeButtons();
			this.UpdateStatistic();
			SwrveUserProperties.UpdateCarUpgrades();
		}
	}

	/// <summary>
	/// Lives are store products, not coin purchases. The Unibill id is Health_&lt;car
	/// number&gt;_&lt;next life&gt;, so car index 0 with 1 life buys Health_1_2. The cap of 3
	/// matches the lock in UpdateUpgradeButtons.
	/// </summary>
	private void TryBuyingLife()
	{
		if (CarsData.carsInfo[GarageController.selectedCarIndex].lives < 3)
		{
			int carNumber = GarageController.selectedCarIndex + 1;
			string key = string.Format("Health_{0}_{1}", carNumber, GarageController.CurrentCarInfo.lives + 1);
			string itemName = this.ItemName("Life" + (GarageController.CurrentCarInfo.lives + 1));
			ShopManager.instance.InitSwrveReportData(itemName, 0);
			SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Format("car{0}.life{1}", GarageController.selectedCarIndex, GarageController.CurrentCarInfo.lives + 1), itemName);
			PurchasableItem lifeItem = Unibiller.GetPurchasableItemById(key);
			// Both handlers are attached before initiatePurchase. Each handler detaches both, so
			// one outcome is handled per attempt and the other handler does not linger.
			Unibiller.onPurchaseCompleteEvent += new Action<PurchaseEvent>(this.LifeBought);
			Unibiller.onPurchaseFailed += new Action<PurchaseFailedEvent>(this.LifeBuyingFailed);
			Unibiller.initiatePurchase(lifeItem, string.Empty);
		}
	}

	/// <summary>
	/// Raises lives and totalLives together and saves before the buttons and extras are redrawn
	/// from the new counts.
	/// </summary>
	private void LifeBought(PurchaseEvent lifeUpgrade)
	{
		Unibiller.onPurchaseCompleteEvent -= new Action<PurchaseEvent>(this.LifeBought);
		Unibiller.onPurchaseFailed -= new Action<PurchaseFailedEvent>(this.LifeBuyingFailed);
		GarageController.CurrentCarInfo.lives++;
		GarageController.CurrentCarInfo.totalLives++;
		GarageController.CurrentCarInfo.Save();
		this.UpdateUpgradeButtons();
		this._Extras.UpdateFields();
		SwrveUserProperties.UpdateCarUpgrades();
		ShopManager.instance.ReportPurchaseCompleteEvent(lifeUpgrade);
	}

	private void LifeBuyingFailed(PurchaseFailedEvent lifeFailed)
	{
		Unibiller.onPurchaseFailed -= new Action<PurchaseFailedEvent>(this.LifeBuyingFailed);
		Unibiller.onPurchaseCompleteEvent -= new Action<PurchaseEvent>(this.LifeBought);
		ShopManager.instance.ReportPurchaseFailed(lifeFailed);
	}

	/// <summary>
	/// Reverting first matters: SelectDecal saves even unowned decal previews to the car being
	/// left, and the revert rewrites them to owned choices. Past the last car the index wraps to 0.
	/// </summary>
	private void NextCar()
	{
		int nextIndex = GarageController.selectedCarIndex + 1;
		this.SelectLastDecal();
		this.SelectLastColor();
		if (nextIndex >= CarsData.carsInfo.Length)
		{
			nextIndex = 0;
		}
		this.SelectCar(nextIndex);
	}

	private void PreviousCar()
	{
		// Before car 0 the index wraps to the last car, after the same revert of previews.
		int previousIndex = GarageController.selectedCarIndex - 1;
		this.SelectLastDecal();
		this.SelectLastColor();
		if (previousIndex < 0)
		{
			previousIndex = CarsData.carsInfo.Length - 1;
		}
		this.SelectCar(previousIndex);
	}

	/// <summary>
	/// Order matters here. The old model is destroyed and its page indicator switched before
	/// selectedCarIndex changes, because both use the old index. The saved colour, decal and tint
	/// are loaded into the fields before SelectColor, SelectDecal and SelectDecalColor apply them
	/// to the new model's material.
	/// </summary>
	public void SelectCar(int index)
	{
		// Closes the viewing time of the car being left before the clock restarts.
		SwrveUserProperties.ReportSessionDuration(GarageController.selectedCarIndex, Time.realtimeSinceStartup - this.carViewStart);
		this.carViewStart = Time.realtimeSinceStartup;
		this.selectedColor = false;
		if (this.selectedCar != null)
		{
			UnityEngine.Object.Destroy(this.selectedCar.gameObject);
			// Frees assets that only the destroyed model used.
			Resources.UnloadUnusedAssets();
		}
		this._Pages[GarageController.selectedCarIndex].sprite = this._InactivePage;
		this._Pages[index].sprite = this._ActivePage;
		GarageController.selectedCarIndex = index;
		this.carDisplayName.text = CarsData.instance.cars[index].displayName;
		// Models load by car name from the Garage folder under Resources.
		GameObject carPrefab = Resources.Load<GameObject>("Garage/" + CarsData.instance.cars[index].name);
		this.selectedCar = UnityEngine.Object.Instantiate<GameObject>(carPrefab).GetComponent<GarageCar>();
		this.selectedCar.transform.parent = this.carsObject.transform;
		// Every spawned car gets the same fixed 60-degree turn at the parent's origin.
		this.selectedCar.transform.localEulerAngles = new Vector3(0f, 60f, 0f);
		this.selectedCar.transform.localPosition = Vector3.zero;
		this.currentColor = CarsData.carsInfo[index].color;
		this.selectedDecalIndex = CarsData.carsInfo[index].decal;
		this.currentDecal = this.selectedDecalIndex;
		this.selectedDecalColorIndex = CarsData.carsInfo[index].decalColor;
		// buy true rewrites the saved colour and makes it the fallback.
		this.SelectColor(this.currentColor, true);
		this.SelectDecal();
		this.SelectDecalColor();
		if (GarageController.currentPurchaseType == PurchaseType.upgrade)
		{
			this.ShowUpgrade();
		}
		else if (GarageController.currentPurchaseType == GarageController.PurchaseType.colors)
		{
			this.ShowColors();
		}
		else if (GarageController.currentPurchaseType == GarageController.PurchaseType.decals)
		{
			this.ShowDecals();
		}
		// An owned car shows the purchase bar. A locked one shows the lock and padlock instead,
		// with its price from TSVManager.
		this.purchaseBar.SetActive(CarsData.carsInfo[index].available);
		this.lockedObject.SetActive(!CarsData.carsInfo[index].available);
		this.padlock.SetActive(!CarsData.carsInfo[index].available);
		this.carPrice.text = TSVManager.instance.GetCarPrice(index).ToString();
		this.UpdateColorButtons();
		this.UpdateUpgradeButtons();
		this.UpdateStatistic();
		this._Extras.UpdateFields();
		this.ShowBuyPlayButton();
		// Saved so the next StartGarage and CheckFavouriteCar use this car.
		PlayerPrefs.SetInt("car", index);
	}

	/// <summary>
	/// Wraps around: with 5 tints, index 4 goes to 0.
	/// </summary>
	private void NextDecalColor()
	{
		this.selectedDecalColorIndex++;
		if (this.selectedDecalColorIndex >= CarsData.instance.cars[GarageController.selectedCarIndex].decalsColors.Length)
		{
			this.selectedDecalColorIndex = 0;
		}
		this.SelectDecalColor();
	}

	private void PreviousDecalColor()
	{
		this.selectedDecalColorIndex--;
		if (this.selectedDecalColorIndex < 0)
		{
			this.selectedDecalColorIndex = CarsData.instance.cars[GarageController.selectedCarIndex].decalsColors.Length - 1;
		}
		this.SelectDecalColor();
	}

	/// <summary>
	/// Applies the tint to the material's _DecalColor and to the preview sprite, then saves it
	/// straight away.
	/// </summary>
	private void SelectDecalColor()
	{
		this.selectedCar.renderer.material.SetColor("_DecalColor", CarsData.instance.cars[GarageController.selectedCarIndex].decalsColors[this.selectedDecalColorIndex]);
		this.SR_DecalColor.color = CarsData.instance.cars[GarageController.selectedCarIndex].decalsColors[this.selectedDecalColorIndex];
		CarsData.carsInfo[GarageController.selectedCarIndex].decalColor = this.selectedDecalColorIndex;
		CarsData.carsInfo[GarageController.selectedCarIndex].Save();
	}

	/// <summary>
	/// Wraps past the last decal to 0. The preview is saved by SelectDecal even when it is unowned.
	/// </summary>
	private void NextDecal()
	{
		this.selectedDecalIndex++;
		if (this.selectedDecalIndex >= CarsData.instance.cars[GarageController.selectedCarIndex].decals.Length)
		{
			this.selectedDecalIndex = 0;
		}
		this.SelectDecal();
	}

	private void PreviousDecal()
	{
		this.selectedDecalIndex--;
		if (this.selectedDecalIndex < 0)
		{
			this.selectedDecalIndex = CarsData.instance.cars[GarageController.selectedCarIndex].decals.Length - 1;
		}
		this.SelectDecal();
	}

	/// <summary>
	/// Applies the decal texture to the material and the icon to the preview sprite. The index is
	/// saved even for an unowned decal, so the saved value can be a preview until SelectLastDecal
	/// reverts it.
	/// </summary>
	private void SelectDecal()
	{
		this.selectedCar.renderer.material.SetTexture("_Decal", CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].DecalTexture);
		this.SR_Decal.sprite = CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].DecalIcon;
		CarsData.carsInfo[GarageController.selectedCarIndex].decal = this.selectedDecalIndex;
		CarsData.carsInfo[GarageController.selectedCarIndex].Save();
		// An owned decal is also the one that leaving a later preview reverts to.
		if (CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.selectedDecalIndex])
		{
			this.currentDecal = this.selectedDecalIndex;
		}
		this.ShowBuyPlayButton();
	}

	private void SelectLastDecal()
	{
		// Falls back to decal 0 when currentDecal is not owned.
		this.selectedDecalIndex = ((!CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.currentDecal]) ? 0 : this.currentDecal);
		this.SelectDecal();
	}

	private void SelectLastColor()
	{
		// SelectColor with buy true saves the reverted colour. Index 0 is used when currentColor
		// is not owned.
		this.selectedColorIndex = ((!CarsData.carsInfo[GarageController.selectedCarIndex].colors[this.currentColor]) ? 0 : this.currentColor);
		this.SelectColor(this.selectedColorIndex, true);
	}

	/// <summary>
	/// A price of 0 counts as available even when the item is not owned. The decal is checked
	/// first: an unavailable decal shows its price and lock. An unavailable colour shows Buy with
	/// no lock. Only when both are available does Play show, and only for an owned car.
	/// </summary>
	private void ShowBuyPlayButton()
	{
		bool decalAvailable = CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.selectedDecalIndex] || CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price == 0;
		bool colorAvailable = CarsData.carsInfo[GarageController.selectedCarIndex].colors[this.selectedColorIndex] || this.colorButtons[this.selectedColorIndex].price == 0;
		if (!decalAvailable)
		{
			this.decalPrice.text = CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price.ToString();
			this.decalLock.SetActive(true);
			this.buttonPlay.SetActive(false);
			this.buttonBuy.SetActive(true);
		}
		else if (!colorAvailable)
		{
			this.decalLock.SetActive(false);
			this.buttonPlay.SetActive(false);
			this.buttonBuy.SetActive(true);
		}
		else
		{
			this.buttonPlay.SetActive(CarsData.carsInfo[GarageController.selectedCarIndex].available);
			this.buttonBuy.SetActive(false);
			this.decalLock.SetActive(false);
		}
	}

	/// <summary>
	/// With enough money the confirm popup reverts the decal on cancel. The shortfall popup is
	/// given no cancel callback.
	/// </summary>
	private void TryBuyingDecal()
	{
		if (ShopManager.instance.GetMoney() >= CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price)
		{
			MenuController.instance.ShowBuyPopup("buy this decal", CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price, this.BuyDecal, this.SelectLastDecal);
			return;
		}
		int needCash = CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price - (int)ShopManager.instance.GetMoney();
		SwrveEventsHelper.Instance.UpdateNotEnoughCashPayload(this.ItemName("Decal" + this.selectedDecalIndex), needCash);
		MenuController.instance.ShowBuyMoneyPopup(needCash, null);
	}

	/// <summary>
	/// Makes one offer for whichever of the previewed decal and colour are not owned.
	/// cancelDelegate starts null, and += adds only the reverts needed. An unowned decal at 300 and
	/// an unowned colour at 200 give a price of 500 and the suffix Paint&lt;c&gt;Decal&lt;d&gt;.
	/// With both owned, the price is 0 and the delegate stays null.
	/// </summary>
	private void TryBuyingDecalAndColor()
	{
		bool decalOwned = CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.selectedDecalIndex];
		bool colorOwned = CarsData.carsInfo[GarageController.selectedCarIndex].colors[this.selectedColorIndex];
		MenuController.EmptyDelegate cancelDelegate = null;
		if (!colorOwned)
		{
			cancelDelegate += this.SelectLastColor;
		}
		if (!decalOwned)
		{
			cancelDelegate += this.SelectLastDecal;
		}
		int price = (!decalOwned) ? CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price : 0;
		price += ((!colorOwned) ? this.colorButtons[this.selectedColorIndex].price : 0);
		string popupText = "buy ";
		string itemSuffix = string.Empty;
		if (!colorOwned && !decalOwned)
		{
			popupText += "this\n decal and color";
			itemSuffix = "Paint" + this.selectedColorIndex + "Decal" + this.selectedDecalIndex;
		}
		else if (!colorOwned)
		{
			popupText += "this color";
			itemSuffix = "Paint" + this.selectedColorIndex;
		}
		else if (!decalOwned)
		{
			popupText += "this decal";
			itemSuffix = "Decal" + this.selectedDecalIndex;
		}
		if (ShopManager.instance.GetMoney() >= price)
		{
			SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Empty, this.ItemName(itemSuffix));
			MenuController.instance.ShowBuyPopup(popupText, price, this.BuyDecalAndColor, cancelDelegate);
			return;
		}
		int needCash = price - (int)ShopManager.instance.GetMoney();
		SwrveEventsHelper.Instance.UpdateNotEnoughCashPayload(this.ItemName(itemSuffix), needCash);
		MenuController.instance.ShowBuyMoneyPopup(needCash, cancelDelegate);
	}

	private void BuyDecal()
	{
		// An owned decal gives a price of 0, so in the combined purchase only the unowned part is
		// charged here.
		int price = (!CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.selectedDecalIndex]) ? CarsData.instance.cars[GarageController.selectedCarIndex].decals[this.selectedDecalIndex].Price : 0;
		if (ShopManager.instance.DebitBalance(price))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[GarageController.selectedCarIndex].decals[this.selectedDecalIndex] = true;
			CarsData.carsInfo[GarageController.selectedCarIndex].Save();
			SwrveComponent.Instance.SDK.Purchase(this.ItemName("Decal" + this.selectedDecalIndex), SwrveEventsHelper.Currency, price, 1);
			this.currentDecal = this.selectedDecalIndex;
			this.ShowBuyPlayButton();
		}
	}

	private void BuyDecalAndColor()
	{
		this.BuyDecal();
		// currentColor and colorToBuy are set first so that BuyColor() buys the previewed colour.
		// BuyColor() skips the debit if that colour is already owned.
		this.currentColor = this.selectedColorIndex;
		this.colorToBuy = this.colorButtons[this.selectedColorIndex];
		this.BuyColor();
	}

	public void UpdateColorButtons()
	{
		// Loops over the car's colour flags, so colorButtons needs at least that many entries.
		for (int i = 0; i < CarsData.carsInfo[GarageController.selectedCarIndex].colors.Length; i++)
		{
			this.colorButtons[i].UpdateButton();
		}
	}

	private void UpdateUpgradeButtons()
	{
		// Locks each upgrade at its maximum. Otherwise it shows the next level and the price for
		// the current level.
		if (CarsData.carsInfo[GarageController.selectedCarIndex].speed == TSVManager.instance.GetSpeedUpgradesCount(GarageController.selectedCarIndex))
		{
			this.buttonSpeedUpgrade.Lock(true);
		}
		else
		{
			this.buttonSpeedUpgrade.levelText.text = "LV. " + (CarsData.carsInfo[GarageController.selectedCarIndex].speed + 1);
			this.buttonSpeedUpgrade.priceText.text = TSVManager.instance.GetSpeedUpgradePrice(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].speed).ToString();
			this.buttonSpeedUpgrade.Lock(false);
		}
		if (CarsData.carsInfo[GarageController.selectedCarIndex].lives == 3)
		{
			this.buttonLifeUpgrade.Lock(true);
		}
		else
		{
			// The life price comes from the store's localized string for the same Health id that
			// TryBuyingLife buys.
			this.buttonLifeUpgrade.priceText.text = Unibiller.GetPurchasableItemById(string.Format("Health_{0}_{1}", GarageController.selectedCarIndex + 1, GarageController.CurrentCarInfo.lives + 1)).localizedPriceString;
			this.buttonLifeUpgrade.Lock(false);
		}
		if (CarsData.carsInfo[GarageController.selectedCarIndex].brake == TSVManager.instance.GetBrakingUpgradesCount(GarageController.selectedCarIndex))
		{
			this.buttonBrakeUpgrade.Lock(true);
		}
		else
		{
			this.buttonBrakeUpgrade.levelText.text = "LV. " + (CarsData.carsInfo[GarageController.selectedCarIndex].brake + 1);
			this.buttonBrakeUpgrade.priceText.text = TSVManager.instance.GetBrakingUpgradePrice(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].brake).ToString();
			this.buttonBrakeUpgrade.Lock(false);
		}
	}

	private void UpdateStatistic()
	{
		// Each bar is normalised by a fixed divisor. A max velocity of 200 with a speed mod of 1.1
		// gives 220 / 250 = 0.88.
		float value = TSVManager.instance.GetVelocityCarsMax(GarageController.selectedCarIndex) * TSVManager.instance.GetCarSpeedMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].speed);
		this.barSpeed.SetValue(value / 250f);
		value = TSVManager.instance.GetCarSteering(GarageController.selectedCarIndex);
		this.barSteering.SetValue(value / 50f);
		value = TSVManager.instance.GetBrakeVelocityMax(GarageController.selectedCarIndex) * TSVManager.instance.GetCarBrakingMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].brake);
		this.barBrake.SetValue(value / 500f);
	}

	private void TryBuyCar()
	{
		// When TSVManager requires order, the car just before this one must be owned first.
		if (TSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(GarageController.selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
		{
			MenuController.instance.ShowOneButtonPopup("You have to unlock previous cars first", "OK", MenuController.instance.CloseOneButtonPopup);
			return;
		}
		int price = TSVManager.instance.GetCarPrice(GarageController.selectedCarIndex);
		if (ShopManager.instance.GetMoney() >= price)
		{
			SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Empty, this.ItemName(string.Empty));
			MenuController.instance.ShowBuyPopup("buy car", price, this.BuyCar, null);
			return;
		}
		int needCash = price - (int)ShopManager.instance.GetMoney();
		SwrveEventsHelper.Instance.UpdateNotEnoughCashPayload(this.ItemName(string.Empty), needCash);
		MenuController.instance.ShowBuyMoneyPopup(needCash, null);
	}

	/// <summary>
	/// Reads the price again at confirm. After a successful debit the car is marked owned, the
	/// locked visuals are swapped for the purchase bar and Play, and the upgrade tab opens.
	/// </summary>
	private void BuyCar()
	{
		int price = TSVManager.instance.GetCarPrice(GarageController.selectedCarIndex);
		if (ShopManager.instance.DebitBalance(price))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[GarageController.selectedCarIndex].available = true;
			CarsData.carsInfo[GarageController.selectedCarIndex].Save();
			SwrveComponent.Instance.SDK.Purchase(this.ItemName(string.Empty), SwrveEventsHelper.Currency, price, 1);
			SwrveUserProperties.UpdateOwnedCars();
			this.purchaseBar.SetActive(true);
			this.lockedObject.SetActive(false);
			this.buttonPlay.SetActive(true);
			this.padlock.SetActive(false);
			this.ShowUpgrade();
		}
	}

	public void RotateCar(Vector2 delta)
	{
		// A horizontal drag yaws at half rate. A vertical drag rolls by at most 3 degrees per
		// call.
		this.carCamera.Rotate(0f, -delta.x / 2f, Mathf.Clamp(-delta.y / 5f, -3f, 3f));
		Vector3 eulerAngles = this.carCamera.eulerAngles;
		eulerAngles.x = 0f;
		// eulerAngles reports 0 to 360, so the roll is kept within -35 to 6.5 degrees: a roll of
		// 10 becomes 6.5 and 300 becomes 325.
		if (eulerAngles.z > 6.5f && eulerAngles.z < 180f)
		{
			eulerAngles.z = 6.5f;
		}
		else if (eulerAngles.z < 325f && eulerAngles.z > 180f)
		{
			eulerAngles.z = 325f;
		}
		this.carCamera.eulerAngles = eulerAngles;
	}

	private float xPosStart;
	private float xMaxDelta;

	/// <summary>
	/// Scrolls the decals panel opposite to the drag, clamped between xPosStart and xPosStart -
	/// xMaxDelta.
	/// </summary>
	public void MoveButtons(float xDelta)
	{
		Vector3 position = this.decalsPanel.transform.position;
		position.x -= xDelta;
		if (position.x > this.xPosStart)
		{
			position.x = xPosStart;
		}
		else if (position.x < xPosStart - xMaxDelta)
		{
			position.x = xPosStart - xMaxDelta;
		}
		this.decalsPanel.transform.position = position;
	}

	/// <summary>
	/// Counts a race for the saved car, except in daily races. The car becomes the favourite when
	/// its count now beats the stored favourite's. The favourite's count is read before the
	/// increment, so if it is the same car, n &lt; n + 1 holds and it is saved again.
	/// </summary>
	public static void CheckFavouriteCar()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			return;
		}
		int carIndex = PlayerPrefs.GetInt("car", 0);
		int favouriteRaces = CarsData.carsInfo[PlayerPrefs.GetInt("favouriteCarIndex", 0)].races;
		CarsData.carsInfo[carIndex].races++;
		CarsData.carsInfo[carIndex].Save();
		if (favouriteRaces < CarsData.carsInfo[carIndex].races)
		{
			PlayerPrefs.SetInt("favouriteCarIndex", carIndex);
			PlayerPrefs.SetString("favouriteCar", CarsData.instance.cars[carIndex].displayName);
		}
	}

	/// <summary>
	/// A shortcut to the info of the car shown, indexed by the static selectedCarIndex.
	/// </summary>
	public static CarInfo CurrentCarInfo
	{
		get
		{
			return CarsData.carsInfo[GarageController.selectedCarIndex];
		}
	}
}
