using UnityEngine;

namespace Host
{
	/// <summary>
	/// The daily race, the options pane and the race choice panes (mode, free ride, map).
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The main pane's daily race button opens the map pane, which holds the daily race card: its
		/// button's label is DailyQuest's PLAY or countdown text.
		/// </summary>
		private static void MainPane(MenuController menu)
		{
			Build.Button("ButtonDailyQuest", menu.paneMainMenu.transform, -300f, -150f, menu.gameObject, "OpenDailyQuest", "DAILY RACE", 240f, 60f);
			GameObject daily = Build.Obj("DailyRace", menu.paneSceneSelect.transform);
			DailyQuest quest = daily.AddComponent<DailyQuest>();
			Build.Text("DailyRaceTitle", daily.transform, 0f, -170f, "DAILY RACE");
			quest.DailyCountdown = Build.Button("ButtonDailyRace", daily.transform, 0f, -230f, daily, "PlayDailyQuest", "PLAY", 240f, 60f).GetComponentsInChildren<TextMesh>(true)[0];
			menu.dailyQuestTime = quest.DailyCountdown;
		}

		private static void Panes(MenuController menu)
		{
			GameObject go = menu.gameObject;
			// The upper bar's back button stays tappable in front of the blend of the race choice panes.
			menu.upperBar.transform.localPosition = new Vector3(0f, 320f, -4f);
			Transform options = menu.paneOptions.transform;
			string[] sliders = { "Music", "Sound", "Graphics", "Traffic" };
			for (int i = 0; i < sliders.Length; i++)
			{
				Build.Text(sliders[i] + "Title", options, -450f, 200f - i * 100f, sliders[i].ToUpper());
				Slider slider = Build.Obj(sliders[i] + "Slider", options, 0f, 200f - i * 100f).AddComponent<Slider>();
				slider.sliderMode = (Slider.SliderMode)i;
				slider.sliderBar = Build.Mesh(sliders[i] + "Bar", slider.transform, 0f, 0f, 400f, 10f).gameObject;
				slider.sliderButton = Build.Box(sliders[i] + "Button", slider.transform, 0f, 0f, 40f, 60f);
				slider.sliderButton.transform.localPosition = new Vector3(0f, 0f, -1f);
				slider.valueText = Build.Text(sliders[i] + "Value", slider.transform, 300f, 0f);
			}
			Choice("Tilt", options, -250f, "steering", 0, "TILT");
			Choice("Touch", options, -50f, "steering", 1, "TOUCH");
			Choice("Throttle", options, 150f, "acceleration", 0, "THROTTLE");
			Choice("Auto", options, 350f, "acceleration", 1, "AUTO");
			Build.Button("ButtonLogOut", options, 0f, -290f, GPSManager.instance != null ? GPSManager.instance.gameObject : null, "LogOut", "LOG OUT");

			Transform modes = menu.paneModeSelect.transform;
			GameModeController scores = menu.paneModeSelect.AddComponent<GameModeController>();
			Mode("ButtonOneWay", modes, -400f, Global.PlayModeType.one_line, "OpenSceneSelect", "ONE WAY");
			Mode("ButtonTwoWay", modes, 0f, Global.PlayModeType.two_line, "OpenSceneSelect", "TWO WAY");
			Mode("ButtonFreeRide", modes, 400f, Global.PlayModeType.normal, "OpenFreeRide", "FREE RIDE");
			scores.oneWayScoreText = Build.Text("OneWayBest", modes, -400f, -80f);
			scores.twoWayScoreText = Build.Text("TwoWayBest", modes, 0f, -80f);
			scores.timeScoreText = Build.Text("DailyRaceBest", modes, 400f, -150f);
			Build.Text("DailyRaceBestTitle", modes, 400f, -120f, "DAILY RACE BEST");

			menu.paneFreeRide.transform.localPosition = new Vector3(0f, 0f, -4f);
			Build.Text("FreeRideText", menu.paneFreeRide.transform, 0f, 100f, "FREE RIDE: DRIVE AS LONG AS YOUR LIVES LAST");
			Build.Button("ButtonFreeRideGo", menu.paneFreeRide.transform, 0f, -100f, go, "OpenSceneSelectAfterFreeRide", "CHOOSE MAP", 240f, 70f);

			string[] maps = { "Suburbs", "Desert", "Snow", "NightCity" };
			for (int i = 0; i < maps.Length; i++)
			{
				RaceChoiceButton map = Choose("Button" + maps[i], menu.paneSceneSelect.transform, -450f + i * 300f, maps[i].ToUpper(), "StartGame");
				map.setsScene = true;
				map.scene = (Global.SceneType)i;
			}
		}

		private static void Choice(string name, Transform parent, float x, string key, int value, string label)
		{
			ControlOption option = Build.Box("Button" + name, parent, x, -200f, 180f, 60f, label).AddComponent<ControlOption>();
			option.key = key;
			option.value = value;
			option.mark = Build.Text(name + "Chosen", option.transform, 0f, -40f, "CHOSEN").gameObject;
		}

		/// <summary>
		/// A mode or map button of the race choice panes; they lie in front of the blend.
		/// </summary>
		private static RaceChoiceButton Choose(string name, Transform pane, float x, string label, string method)
		{
			pane.localPosition = new Vector3(0f, 0f, -4f);
			RaceChoiceButton button = Build.Box(name, pane, x, 50f, 260f, 160f, label).AddComponent<RaceChoiceButton>();
			button.target = pane.parent.gameObject;
			button.method = method;
			return button;
		}

		private static void Mode(string name, Transform pane, float x, Global.PlayModeType mode, string method, string label)
		{
			RaceChoiceButton button = Choose(name, pane, x, label, method);
			button.setsMode = true;
			button.mode = mode;
		}
	}
}
