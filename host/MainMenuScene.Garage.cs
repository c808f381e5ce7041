using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The garage pane, the shop and extra money panes, the buy-money popup and the starter pack.
	/// </summary>
	public static partial class Scenes
	{
		private static void RegisterGarage()
		{
			foreach (string[] row in TSVManager.Read("CarList"))
			{
				string name = row[0];
				StandIn.RegisterPrefab("Garage/" + name, () =>
				{
					GameObject car = Build.Obj(name, null);
					car.AddComponent<GarageCar>().renderer = Build.Mesh("Body", car.transform, 0f, 0f, 300f, 120f);
					return car;
				});
			}
		}

		private static void Garage(MenuController menu)
		{
			GameObject pane = menu.paneGarage;
			Transform p = pane.transform;
			GarageController g = pane.AddComponent<GarageController>();
			g.carCamera = Build.Obj("CarCamera", p, 0f, 100f).transform;
			g.carsObject = Build.Obj("Cars", g.carCamera);
			Build.Box("CarArea", p, 0f, 100f, 680f, 200f).AddComponent<CarRotate>().garageController = g;
			g.carDisplayName = Build.Text("CarName", p, 0f, 250f);
			g.padlock = Build.Text("Padlock", p, 0f, 40f, "LOCKED").gameObject;
			g.buttonPrevious = Build.Button("ButtonPreviousCar", p, -520f, 100f, pane, "PreviousCar", "<");
			g.buttonNext = Build.Button("ButtonNextCar", p, 520f, 100f, pane, "NextCar", ">");
			SpriteRenderer[] pages = new SpriteRenderer[CarsData.instance.cars.Length];
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i] = Build.Sprite("CarPage" + (i + 1), p, (i - pages.Length / 2) * 40f, -10f, 20f, 20f);
			}
			Set(g, "_Pages", pages);
			Set(g, "_ActivePage", Blank());
			Set(g, "_InactivePage", Blank());
			g.barSpeed = Bar("BarSpeed", p, 250f);
			g.barSteering = Bar("BarSteering", p, 220f);
			g.barBrake = Bar("BarBrake", p, 190f);
			Extras extras = Build.Obj("Extras", p, -520f, 30f).AddComponent<Extras>();
			Fill(extras, "Extra", 0f, "lives", "nearMiss", "wrongWay", "speeding");
			Set(g, "_Extras", extras);

			g.buttonColorsSelected = Tab("TabPaint", p, -250f, "ShowColors", "PAINT");
			g.buttonTiresSelected = Tab("TabDecals", p, 0f, "ShowDecals", "DECALS");
			g.buttonUpgradeSelected = Tab("TabUpgrade", p, 250f, "ShowUpgrade", "UPGRADE");

			g.colors = Build.Obj("PanelPaint", p, 0f, -160f);
			g.colorBorder = Build.Sprite("ColorBorder", g.colors.transform, 0f, 0f, 110f, 90f).gameObject;
			int[] prices = { 0, 500, 500, 1000 };
			g.colorButtons = new ColorButton[prices.Length];
			g.buttonDistance = 10f;
			for (int i = 0; i < prices.Length; i++)
			{
				ColorButton color = Build.Box("Color" + (i + 1), g.colors.transform, 0f, 0f, 100f, 80f).AddComponent<ColorButton>();
				color.garageController = g;
				color.id = i;
				color.price = prices[i];
				color.swatch = Build.Sprite("Swatch", color.transform, 0f, 0f, 90f, 70f);
				color.lockObject = Build.Sprite("Lock", color.transform, 30f, 20f, 20f, 20f).gameObject;
				color.priceText = Build.Text("Label", color.transform, 0f, -20f);
				g.colorButtons[i] = color;
			}

			g.decalsPanel = Build.Obj("PanelDecals", p, 0f, -160f);
			Transform d = g.decalsPanel.transform;
			Build.Button("ButtonPreviousDecal", d, -450f, 0f, pane, "PreviousDecal", "<", 80f);
			g.SR_Decal = Build.Sprite("Decal", d, -330f, 0f, 100f, 80f);
			Build.Button("ButtonNextDecal", d, -210f, 0f, pane, "NextDecal", ">", 80f);
			g.decalLock = Build.Obj("DecalLock", d, -330f, -70f);
			g.decalPrice = Build.Text("DecalPrice", g.decalLock.transform, -180f, 0f);
			Build.Button("ButtonBuyDecal", g.decalLock.transform, 60f, 0f, pane, "TryBuyingDecal", "BUY DECAL");
			Build.Button("ButtonPreviousTint", d, 210f, 0f, pane, "PreviousDecalColor", "<", 80f);
			g.SR_DecalColor = Build.Sprite("DecalTint", d, 330f, 0f, 100f, 80f);
			Build.Button("ButtonNextTint", d, 450f, 0f, pane, "NextDecalColor", ">", 80f);

			g.upgrade = Build.Obj("PanelUpgrade", p, 0f, -170f);
			g.buttonSpeedUpgrade = Upgrade("Speed", g.upgrade.transform, -300f, "TryUpgradeSpeed");
			g.buttonLifeUpgrade = Upgrade("Life", g.upgrade.transform, 0f, "TryBuyingLife");
			g.buttonBrakeUpgrade = Upgrade("Brake", g.upgrade.transform, 300f, "TryUpgradeBrake");

			g.purchaseBar = Build.Obj("PurchaseBar", p, 450f, -300f);
			g.buttonPlay = Build.Button("ButtonGaragePlay", g.purchaseBar.transform, 0f, 0f, menu.gameObject, "OpenModeSelect", "PLAY", 240f, 70f);
			g.buttonBuy = Build.Button("ButtonBuyPaint", g.purchaseBar.transform, 0f, 0f, pane, "TryBuyingDecalAndColor", "BUY", 240f, 70f);
			g.lockedObject = Build.Obj("CarLocked", p, 450f, -300f);
			g.carPrice = Build.Text("CarPrice", g.lockedObject.transform, -220f, 0f);
			Build.Button("ButtonBuyCar", g.lockedObject.transform, 0f, 0f, pane, "TryBuyCar", "BUY CAR", 240f, 70f);

			Build.Text("ShopTitle", menu.paneShop.transform, 0f, 200f, "SHOP");
			Build.Text("ExtraMoneyTitle", menu.paneExtraMoney.transform, 0f, 200f, "FREE CASH");
			BuyMoneyPopup(menu);
			Pack(menu);
		}

		private static Sprite Blank()
		{
			return Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f), 1f);
		}

		private static StatisticBar Bar(string name, Transform parent, float y)
		{
			StatisticBar bar = Build.Obj(name, parent, -420f, y).AddComponent<StatisticBar>();
			Build.Text("Label", bar.transform, -120f, 0f, name.Substring(3).ToUpper());
			bar.fill = Build.Sprite("Fill", bar.transform, 0f, 0f, 1f, 10f).transform;
			return bar;
		}

		private static GarageController.GarageModeButton Tab(string name, Transform parent, float x, string method, string label)
		{
			Transform tab = Build.Button(name, parent, x, -70f, parent.gameObject, method, null, 200f, 60f).transform;
			GarageController.GarageModeButton mode = new GarageController.GarageModeButton();
			mode.smallText = Build.Text("Label", tab, 0f, 0f, label.ToLower()).gameObject;
			mode.bigText = Build.Text("Label", tab, 0f, 0f, label).gameObject;
			mode.plain = Build.Sprite("Plain", tab, 0f, 0f, 200f, 60f).gameObject;
			return mode;
		}

		private static UpgradeButton Upgrade(string key, Transform parent, float x, string method)
		{
			GameObject go = Build.Box("Upgrade" + key, parent, x, 0f, 240f, 100f);
			UpgradeButton button = go.AddComponent<UpgradeButton>();
			button.target = parent.parent.gameObject;
			button.method = method;
			Build.Text("Label", go.transform, 0f, 30f, key.ToUpper());
			button.levelText = Build.Text(key + "Level", go.transform, 0f, 0f);
			button.priceText = Build.Text(key + "Price", go.transform, 0f, -30f);
			button.lockObjects = new[] { Build.Text(key + "Max", go.transform, 0f, -15f, "MAX").gameObject };
			button.unlockObjects = new[] { button.levelText.gameObject, button.priceText.gameObject };
			return button;
		}

		/// <summary>
		/// Gives each named field of c a child of its own, one under the other: a sprite, a text, or a
		/// label's object, as the field's type asks. Children are named prefix + field.
		/// </summary>
		private static void Fill(Component c, string prefix, float x, params string[] fields)
		{
			float y = 0f;
			foreach (string field in fields)
			{
				System.Type type = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType;
				string name = field.TrimStart('_');
				name = prefix + char.ToUpper(name[0]) + name.Substring(1);
				object value;
				if (type == typeof(SpriteRenderer))
				{
					value = Build.Sprite(name, c.transform, x, y, 60f, 30f);
				}
				else
				{
					TextMesh text = Build.Text(name, c.transform, x, y);
					value = type == typeof(TextMesh) ? (object)text : text.gameObject;
					if (type == typeof(GameObject))
					{
						text.text = Regex.Replace(name.Substring(prefix.Length), "\\B[A-Z]", " $0").ToUpper();
					}
				}
				Set(c, field, value);
				y -= 25f;
			}
		}

		private static void BuyMoneyPopup(MenuController menu)
		{
			BuyMoneyPopupController popup = Pane("PopupBuyMoney", menu.transform).AddComponent<BuyMoneyPopupController>();
			popup.transform.localPosition = new Vector3(0f, 0f, -5f);
			Build.Box("PopupBuyMoneyBack", popup.transform, 0f, 0f, 900f, 520f);
			popup.money = Build.Text("NeedMoney", popup.transform, 0f, 200f);
			popup.texture = new Texture[System.Enum.GetValues(typeof(ShopManager.PurchaseType)).Length];
			for (int i = 0; i < popup.texture.Length; i++)
			{
				popup.texture[i] = new Texture2D(4, 4) { name = ((ShopManager.PurchaseType)i).ToString() };
			}
			FlagToggle flag1, flag2;
			Offer(popup, "1st", -220f, out popup.price1, out popup.reward1, out popup.buttonRenderer1, out flag1);
			Offer(popup, "2nd", 220f, out popup.price2, out popup.reward2, out popup.buttonRenderer2, out flag2);
			Set(popup, "_Flag1", flag1);
			Set(popup, "_Flag2", flag2);
			Build.Button("ButtonBuyMoneyClose", popup.transform, 0f, -210f, menu.gameObject, "BuyMoneyPopupBack", "CLOSE");
			SetLayer(popup.transform, -1f);
			menu.buyMoneyPopupController = popup;
		}

		private static void Offer(BuyMoneyPopupController popup, string n, float x, out TextMesh price, out TextMesh reward, out Renderer art, out FlagToggle flag)
		{
			Transform offer = Build.Button("Buy" + n, popup.transform, x, 0f, popup.gameObject, "Buy" + n, null, 300f, 240f).transform;
			art = Build.Mesh("Art", offer, 0f, 0f, 300f, 240f);
			reward = Build.Text("Reward" + n, offer, 0f, 40f);
			price = Build.Text("Price" + n, offer, 0f, -60f);
			flag = Build.Obj("Flag" + n, offer, 100f, 100f).AddComponent<FlagToggle>();
			flag.label = Build.Text("Label", flag.transform, 0f, 0f);
		}

		/// <summary>
		/// The starter pack rests off the right edge and slides in; a tap on it opens the pack popup.
		/// </summary>
		private static void Pack(MenuController menu)
		{
			menu.specialOffer.transform.localPosition = new Vector3(840f, 200f, -1f);
			StarterPack pack = menu.specialOffer.AddComponent<StarterPack>();
			Fill(pack, "Offer", 0f, "_CarImage", "_Timer", "_Price", "_CashAmount", "_LivesAmount");
			Fill(pack, "Offer", 150f, "_ExtraCash", "_ExtraLife", "_NoAds", "_DoubleCash", "_NearMissBonus", "_SpeedingBonus", "_WrongWayBonus");

			PackPopupController popup = Pane("PopupPack", menu.transform).AddComponent<PackPopupController>();
			popup.transform.localPosition = new Vector3(0f, 0f, -5f);
			Build.Box("PopupPackBack", popup.transform, 0f, 0f, 800f, 500f);
			Fill(popup, "Pack", -150f, "_CarIcon", "_Price", "_CashAmount", "_LifeAmount");
			Fill(popup, "Pack", 150f, "_ExtraLife", "_NoAds", "_DoubleCash", "_NearMiss", "_Speeding", "_WrongWay");
			Set(popup, "_StarterPack", pack);
			Build.Button("ButtonPackBuy", popup.transform, -150f, -180f, popup.gameObject, "Buy", "BUY");
			Build.Button("ButtonPackClose", popup.transform, 150f, -180f, popup.gameObject, "Hide", "CLOSE");
			SetLayer(popup.transform, -1f);
			Build.Box("ButtonSpecialOffer", menu.specialOffer.transform, 0f, 0f, 180f, 100f).AddComponent<PackPopupOpener>().popup = popup;
		}
	}
}
