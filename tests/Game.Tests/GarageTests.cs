using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	/// <summary>
	/// Boots to the main menu (daily bonus and sign-in prompt already answered) and taps PLAY.
	/// </summary>
	private static void OpenGarage(int money = 1000)
	{
		// GameTest sets firstTime to true; it is turned off here. currentPurchaseType is a static
		// that GameTest does not reset, so it is set back to upgrade before each garage test.
		typeof(MenuController).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		PlayerPrefs.SetInt("gpsLogin", 1);
		PlayerPrefs.SetInt("money", money);
		GarageController.currentPurchaseType = GarageController.PurchaseType.upgrade;
		Boot();
		// 15 frames for the menu, then 36 frames (1.2 s) after PLAY for the garage to come up.
		StandIn.Run(0.5f);
		Tap("ButtonPlay");
		StandIn.Run(1.2f);
	}

	private static int Pref(string car, string key)
	{
		return PlayerPrefs.GetInt("car_" + car + "_" + key);
	}

	private static bool Shown(string name)
	{
		// A name that Host.Commands.Find does not return counts as hidden.
		return Host.Commands.Find(name) != null;
	}

	private static Material CarPaint()
	{
		// Takes the first GarageCar under Cars; the browsing test checks that only one is there.
		return Host.Commands.Find("Cars").GetComponentInChildren<GarageCar>().renderer.material;
	}

	[Fact]
	public void BrowsingWrapsLoadsEachCarAndStoresTheChoice()
	{
		OpenGarage();
		Assert.Equal("COMPACT", Text("CarName").text);
		Assert.False(Shown("Padlock"));
		// Previous from the first car wraps to POLICE, stored as car 4, and Next from it wraps
		// back to 0, so index 4 is the last car.
		Tap("ButtonPreviousCar");

		Assert.Equal("POLICE", Text("CarName").text);
		Assert.StartsWith("Police", Host.Commands.Find("Cars").GetComponentInChildren<GarageCar>().name);
		Assert.Single(Host.Commands.Find("Cars").GetComponentsInChildren<GarageCar>());
		Assert.True(Shown("Padlock"));
		Assert.Equal("40000", Text("CarPrice").text);
		// The expected fill is 230 / 250 = 0.92, compared to 3 decimals.
		Assert.Equal(230f / 250f, Host.Commands.Find("BarSpeed").GetComponent<StatisticBar>().fill.localScale.x, 3);
		Sprite page1 = Host.Commands.Find("CarPage1").GetComponent<SpriteRenderer>().sprite;
		Assert.NotEqual(page1, Host.Commands.Find("CarPage5").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(4, PlayerPrefs.GetInt("car"));

		Tap("ButtonNextCar");
		Assert.Equal("COMPACT", Text("CarName").text);
		Assert.Equal(0, PlayerPrefs.GetInt("car"));
	}

	[Fact]
	public void CarTurnsByItselfAndFollowsADrag()
	{
		OpenGarage();
		Transform camera = Host.Commands.Find("CarCamera").transform;
		float yaw = camera.eulerAngles.y;
		StandIn.Run(1f);
		Assert.NotEqual(yaw, camera.eulerAngles.y);

		yaw = camera.eulerAngles.y;
		Host.Commands.Drag("CarArea", 100f, 0f);
		Assert.InRange((camera.eulerAngles.y - yaw + 360f) % 360f, 48f, 51f);
	}

	[Fact]
	public void FirstTapPreviewsAPaintAndTheSecondBuysIt()
	{
		OpenGarage();
		// The first tap on Color2 only previews: the material shows paintColors[1] while the
		// stored colour stays 0.
		Tap("TabPaint");
		Tap("Color2");
		Assert.Equal(CarsData.instance.cars[0].paintColors[1], CarPaint().GetColor("_Color"));
		Assert.Equal(0, Pref("Compact", "color"));
		Assert.True(Shown("ButtonBuyPaint"));

		// A second tap on the same colour opens the purchase at 500. Confirming takes 1000 to 500,
		// stores colour 1, and sets slot 1 in the ownership string, from 1000 to 1100.
		Tap("Color2");
		Assert.Equal("500", Text("BuyPrice").text);
		Tap("ButtonBuyConfirm");

		Assert.Equal("500", Text("MoneyText").text);
		Assert.Equal(1, Pref("Compact", "color"));
		Assert.Equal("1100", PlayerPrefs.GetString("car_Compact_colors"));
		Assert.True(Shown("ButtonGaragePlay"));

		Tap("Color3");
		Tap("Color3");
		Tap("ButtonBuyConfirm");
		// Buying Color3 the same way sets slot 2, giving 1110, yet only one first-purchase record
		// exists across both buys.
		Assert.Equal("1110", PlayerPrefs.GetString("car_Compact_colors"));
		Assert.Single(SwrveSDK.Records, r => r.Name == "first.cash_purchase.ingame");
	}

	[Fact]
	public void CancelRevertsAnUnownedPaintPreview()
	{
		OpenGarage();
		Tap("TabPaint");
		Tap("Color3");
		Tap("Color3");
		// Cancelling the unowned Color3 puts paintColors[0] back and charges nothing.
		Tap("ButtonBuyCancel");

		Assert.Equal(CarsData.instance.cars[0].paintColors[0], CarPaint().GetColor("_Color"));
		Assert.Equal("1000", Text("MoneyText").text);
		Assert.True(Shown("ButtonGaragePlay"));
	}

	[Fact]
	public void DecalsAndTintsWrapAndAnUnboughtDecalRevertsOnLeavingThePanel()
	{
		OpenGarage();
		Tap("TabDecals");
		// Previous from tint 0 wraps to 2 and Next from 2 back to 0, so there are three tints.
		Tap("ButtonPreviousTint");
		Assert.Equal(2, Pref("Compact", "decalColor"));
		Tap("ButtonNextTint");
		Assert.Equal(0, Pref("Compact", "decalColor"));

		// Previous from decal 0 wraps to decal 2 (price 500), which is previewed on _Decal.
		// Leaving for the upgrade tab restores decal 0 and keeps 0 stored, because decal 2 is not
		// owned.
		Tap("ButtonPreviousDecal");
		Assert.Equal("500", Text("DecalPrice").text);
		Assert.Same(CarsData.instance.cars[0].decals[2].DecalTexture, CarPaint().GetTexture("_Decal"));

		Tap("TabUpgrade");
		Assert.Same(CarsData.instance.cars[0].decals[0].DecalTexture, CarPaint().GetTexture("_Decal"));
		Assert.Equal(0, Pref("Compact", "decal"));
	}

	[Fact]
	public void AnOwnedDecalStaysChosenOnLeavingThePanel()
	{
		// 111 marks all three decals owned, so decal 1 stays stored after leaving the panel.
		PlayerPrefs.SetString("car_Compact_decals", "111");
		OpenGarage();
		Tap("TabDecals");
		Tap("ButtonNextDecal");
		Tap("TabUpgrade");
		Assert.Equal(1, Pref("Compact", "decal"));
	}

	[Fact]
	public void DecalAndPaintAreBoughtTogetherForTheirSummedPrice()
	{
		// Paint 2 costs 500 (see above), so the 800 total makes decal 1 cost 300. Then 2000 - 800
		// = 1200, and both choices are stored, with decal 1 marked owned in 110.
		OpenGarage(2000);
		Tap("TabDecals");
		Tap("ButtonNextDecal");
		Tap("TabPaint");
		Tap("Color2");
		Tap("ButtonBuyPaint");
		Assert.Equal("800", Text("BuyPrice").text);
		Tap("ButtonBuyConfirm");

		Assert.Equal("1200", Text("MoneyText").text);
		Assert.Equal("110", PlayerPrefs.GetString("car_Compact_decals"));
		Assert.Equal(1, Pref("Compact", "decal"));
		Assert.Equal(1, Pref("Compact", "color"));
	}

	[Fact]
	public void SpeedUpgradeIsBoughtAtItsTablePrice()
	{
		OpenGarage();
		// Stored speed level 0 costs 500. After one buy the stored level is 1, shown as LV. 2, the
		// next price is 1000, and the money is 1000 - 500 = 500.
		Assert.Equal("500", Text("SpeedPrice").text);
		Tap("UpgradeSpeed");
		Tap("ButtonBuyConfirm");

		Assert.Equal(1, Pref("Compact", "speed"));
		Assert.Equal("LV. 2", Text("SpeedLevel").text);
		Assert.Equal("1000", Text("SpeedPrice").text);
		Assert.Equal("500", Text("MoneyText").text);
	}

	[Fact]
	public void UpgradeLocksAtTheMaximumLevel()
	{
		// Stored brake level 2 plus one purchase reaches 3, the maximum. After that the price
		// gives way to the max label, and a further tap opens no popup and leaves 3 stored.
		PlayerPrefs.SetInt("car_Compact_brake", 2);
		OpenGarage(5000);
		Tap("UpgradeBrake");
		Tap("ButtonBuyConfirm");
		Assert.True(Shown("BrakeMax"));
		Assert.False(Shown("BrakePrice"));

		Tap("UpgradeBrake");
		Assert.False(Shown("PopupBuy"));
		Assert.Equal(3, Pref("Compact", "brake"));
	}

	[Fact]
	public void BuyingTheNextCarUnlocksIt()
	{
		// One Next from Compact is the Sedan at 5000, so 6000 - 5000 = 1000 is left.
		OpenGarage(6000);
		Tap("ButtonNextCar");
		Tap("ButtonBuyCar");
		Assert.Equal("5000", Text("BuyPrice").text);
		Tap("ButtonBuyConfirm");

		Assert.Equal(1, Pref("Sedan", "available"));
		Assert.Equal("1000", Text("MoneyText").text);
		Assert.False(Shown("Padlock"));
		Assert.True(Shown("ButtonGaragePlay"));
		Assert.True(Shown("UpgradeSpeed"));
	}

	[Fact]
	public void BuyingOutOfOrderIsRefused()
	{
		// The third car is offered while the Sedan is still locked; even with 100000 the buy is
		// refused and the Pickup stays unavailable.
		OpenGarage(100000);
		Tap("ButtonNextCar");
		Tap("ButtonNextCar");
		Tap("ButtonBuyCar");

		Assert.Equal("You have to unlock previous cars first", Text("PopupText").text);
		Assert.False(Shown("PopupBuy"));
		Assert.Equal(0, Pref("Pickup", "available"));
	}

	[Fact]
	public void NotEnoughCashOffersTheTwoCashPacksForTheMissingAmount()
	{
		// 1000 against the Sedan's 5000 shows the gap, 5000 - 1000 = 4000, with both cash packs
		// offered.
		OpenGarage();
		Tap("ButtonNextCar");
		Tap("ButtonBuyCar");

		Assert.Equal("You need 4000", Text("NeedMoney").text);
		Assert.Equal("5000", Text("Reward1st").text);
		Assert.Equal("$0.99", Text("Price1st").text);
		Assert.Equal("40000", Text("Reward2nd").text);
		Assert.Equal("$4.99", Text("Price2nd").text);
		Assert.Equal("BEST VALUE", Host.Commands.Find("Flag1st").GetComponentInChildren<TextMesh>().text);
		Assert.Equal("MOST POPULAR", Host.Commands.Find("Flag2nd").GetComponentInChildren<TextMesh>().text);
		Assert.Equal("cash_large", Host.Commands.Find("Buy2nd").transform.Find("Art").GetComponent<Renderer>().material.mainTexture.name);
	}

	[Theory]
	[InlineData(false, "1000")]
	[InlineData(true, "6000")]
	public void CashPackFailsUnpaidAndCreditsItsRewardWhenPaid(bool paid, string money)
	{
		OpenGarage();
		Tap("ButtonNextCar");
		Tap("ButtonBuyCar");
		if (paid)
		{
			Unibiller.SucceedNextPurchase();
		}
		Tap("Buy1st");
		StandIn.Step();

		Assert.Equal(money, Text("MoneyText").text);
		Assert.Equal(!paid, Shown("PopupOneButton") && Text("PopupText").text == "PURCHASE FAILED. PLEASE TRY AGAIN.");
		Assert.False(Shown("PopupBuyMoney"));
		Assert.Equal(new[] { "cash_small" }, Unibiller.Attempts);
	}

	[Fact]
	public void PaidExtraLifeRaisesLivesAndTotalLives()
	{
		OpenGarage();
		Unibiller.SucceedNextPurchase();
		// The paid life raises lives from 0 to 1 and totalLives to 2, and ExtraLives shows 2.
		Tap("UpgradeLife");
		StandIn.Step();

		Assert.Equal(1, Pref("Compact", "lives"));
		Assert.Equal(2, Pref("Compact", "totalLives"));
		Assert.Equal("2", Text("ExtraLives").text);
		Assert.Equal(new[] { "Health_1_1" }, Unibiller.Attempts);
		Assert.Contains(SwrveSDK.Records, r => r.Name == "shop.purchase_complete" && r.Payload["purchase_id"] == "car0.life1");
	}

	[Fact]
	public void UnpaidExtraLifeShowsTheFailedPurchase()
	{
		OpenGarage();
		Tap("UpgradeLife");
		StandIn.Step();

		Assert.Equal("PURCHASE FAILED. PLEASE TRY AGAIN.", Text("PopupText").text);
		Assert.Equal(0, Pref("Compact", "lives"));
		Assert.Equal("1", Text("ExtraLives").text);
		Assert.Contains(SwrveSDK.Records, r => r.Name == "shop.purchase_failed" && r.Payload["purchase_id"] == "car0.life1");
	}

	[Fact]
	public void StarterPackSlidesInWithItsContentsAndAnUnpaidBuyFails()
	{
		OpenGarage();
		StandIn.Run(3f);
		// After 3 s (90 frames) the offer has slid to x between 430 and 460, and the timer reading
		// 47:59: puts it within the first minute of 48 hours.
		Assert.InRange(Host.Commands.Find("SpecialOffer").transform.localPosition.x, 430f, 460f);
		Assert.Equal("5000", Text("OfferCashAmount").text);
		Assert.StartsWith("47:59:", Text("OfferTimer").text);
		Assert.False(Shown("OfferDoubleCash"));
		Assert.False(Shown("OfferWrongWayBonus"));

		Tap("ButtonSpecialOffer");
		Assert.Equal("BUY $1.99", Text("PackPrice").text);
		Assert.Equal("1", Text("PackLifeAmount").text);
		// The unpaid pack fails, closes its popup and leaves the Sedan locked.
		Tap("ButtonPackBuy");
		StandIn.Step();

		Assert.Equal("PURCHASE FAILED. PLEASE TRY AGAIN.", Text("PopupText").text);
		Assert.False(Shown("PopupPack"));
		Assert.Equal(0, Pref("Sedan", "available"));
	}

	[Fact]
	public void ExpiredPackHidesAndTheNextOneIsOffered()
	{
		// Pack 1 was shown and its hide date is a second past, so the garage records lastPackId 1,
		// offers the next pack (10000 cash with double cash) and clears the pending pack
		// notification.
		PlayerPrefs.SetInt("shownPackId", 1);
		PlayerPrefs.SetString("packHideDate", DateTime.Now.AddSeconds(-1).ToString());
		Notifications.CreateNotification(DateTime.Now.AddHours(1), "pack", 0);
		OpenGarage();
		StandIn.Run(1f);

		Assert.Equal(1, PlayerPrefs.GetInt("lastPackId"));
		Assert.Equal("10000", Text("OfferCashAmount").text);
		Assert.True(Shown("OfferDoubleCash"));
		Assert.Empty(Notifications.scheduled);
	}

	[Theory]
	[InlineData(false, 2)]
	[InlineData(true, 4)]
	public void PaidPackGrantsItsCarLivesBonusesAndCash(bool owned, int totalLives)
	{
		// With totalLives stored as 3, an owned Sedan reaches 4 = 3 + 1 from the pack's one life,
		// while an unowned one ends at 2. The cash credit gives 1000 + 5000 = 6000, and the garage
		// switches to the Sedan.
		PlayerPrefs.SetInt("car_Sedan_available", owned ? 1 : 0);
		PlayerPrefs.SetInt("car_Sedan_totalLives", 3);
		OpenGarage();
		StandIn.Run(3f);
		Tap("ButtonSpecialOffer");
		Unibiller.SucceedNextPurchase();
		Tap("ButtonPackBuy");
		StandIn.Step();

		Assert.Equal(1, Pref("Sedan", "available"));
		Assert.Equal(totalLives, Pref("Sedan", "totalLives"));
		Assert.Equal(2, Pref("Sedan", "nearMissBonus"));
		Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
		Assert.Equal("6000", Text("MoneyText").text);
		Assert.Equal("SEDAN", Text("CarName").text);
		Assert.False(Shown("SpecialOffer"));
	}
}
