/*
 * Builds the race's screen as one GameInterface object tree. Each part is made, handed to
 * GameInterface, ScoreWindow, ReviveWindow or ResultBonusWindow through their fields, and left
 * inactive until the game shows it. Buttons name a target and the method it receives. The pause
 * and result buttons talk to GameInterface on the root, while the revive buttons talk to
 * ReviveWindow.
 */
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The race's screen: GameInterface with lives, combo, floating texts, pause, and the revive,
	/// result and daily result windows.
	/// </summary>
	public static partial class Scenes
	{
		private static GameInterface RaceInterface()
		{
			// Made before GameInterface so its Start (the revive reset) runs before GameInterface's
			// Start hides it.
			GameObject revive = Build.Obj("ReviveWindow", null, 0f, 0f, -5f);
			GameObject root = Build.Obj("GameInterface", null);
			// Passing false keeps the window's local offset of z -5 under the root instead of
			// keeping its world position.
			revive.transform.SetParent(root.transform, false);
			GameInterface gi = root.AddComponent<GameInterface>();

			// Off until the lives modes switch it on (PlayerCarControl.Start).
			GameObject lives = Build.Obj("Lives", root.transform, -600f, 320f);
			lives.SetActive(false);
			GameObject hearts = Build.Obj("HeartBits", lives.transform);
			// Five hearts sit in a row 50 apart, from x 0 to x 200 inside HeartBits.
			for (int i = 0; i < 5; i++)
			{
				Build.Sprite("Heart", hearts.transform, i * 50f, 0f, 40f, 40f).gameObject.AddComponent<HeartBit>();
			}
			gi.heartBits = hearts;
			gi.comboText = Build.Text("ComboText", root.transform, 0f, 250f);
			gi.comboText.gameObject.SetActive(false);
			gi.over100Popup = Build.Text("Over100Popup", root.transform, 0f, 200f, "OVER 100 KM/H").gameObject;
			gi.over100Popup.SetActive(false);
			gi.floatingText = Build.Text("FloatingText", root.transform, 0f, 0f);
			gi.floatingText.gameObject.SetActive(false);
			gi.counterText = Build.Text("CountDown", root.transform, 0f, 0f);
			gi.counterText.transform.localPosition = new Vector3(0f, 0f, -5f);
			gi.counterText.gameObject.SetActive(false);
			gi.brokenGlass = Build.Sprite("BrokenGlass", root.transform, 0f, 0f, 1280f, 720f).gameObject;
			gi.brokenGlass.transform.localPosition = new Vector3(0f, 0f, -3f);
			gi.brokenGlass.SetActive(false);

			// The pause button sends Pause to the root, where GameInterface receives it. The
			// pane's three buttons do the same with Resume, Restart and Quit.
			Build.Button("PauseButton", root.transform, 580f, 320f, root, "Pause", "II", 80f, 60f);
			gi.pausePane = Build.Obj("PausePane", root.transform, 0f, 0f, -5f);
			Build.Text("PauseText", gi.pausePane.transform, 0f, 150f, "PAUSED");
			Build.Button("Resume", gi.pausePane.transform, 0f, 60f, root, "Resume", "RESUME", 240f);
			Build.Button("Restart", gi.pausePane.transform, 0f, -20f, root, "Restart", "RESTART", 240f);
			Build.Button("Quit", gi.pausePane.transform, 0f, -100f, root, "Quit", "QUIT", 240f);
			gi.pausePane.SetActive(false);

			ReviveWindow reviveWindow = revive.AddComponent<ReviveWindow>();
			Build.Text("ReviveText", revive.transform, 0f, 150f, "CONTINUE?");
			reviveWindow.CounterText = Build.Text("ReviveCounter", revive.transform, 0f, 70f);
			// These two send Revive and SkipRevive to the revive object itself, so ReviveWindow
			// handles them rather than GameInterface.
			Build.Button("Revive", revive.transform, 0f, -40f, revive, "Revive", "WATCH VIDEO", 280f);
			Build.Button("SkipRevive", revive.transform, 0f, -130f, revive, "SkipRevive", "SKIP", 280f);
			gi.reviveWindow = reviveWindow;

			GameObject result = Build.Obj("ResultWindow", root.transform, 0f, 0f, -5f);
			ScoreWindow score = result.AddComponent<ScoreWindow>();
			score.scoreText = Build.Text("ResultScore", result.transform, 0f, 260f);
			score.moneyText = Build.Text("ResultMoney", result.transform, 500f, 300f);
			string[] rows = { "Distance", "Overtakes", "Over100", "WrongWay" };
			string[] labels = { "DISTANCE", "OVERTAKES", "OVER 100 KM/H", "WRONG WAY" };
			// Values and money alternate: row i puts its value at i*2 and its money at i*2+1, at y
			// 170 - 70i. So Distance sits at 170 and WrongWay at -40, and the fields below read
			// the array in that order.
			TextMesh[] texts = new TextMesh[8];
			for (int i = 0; i < 4; i++)
			{
				Build.Text(rows[i] + "Label", result.transform, -300f, 170f - i * 70f, labels[i]);
				texts[i * 2] = Build.Text(rows[i] + "Text", result.transform, 0f, 170f - i * 70f);
				texts[i * 2 + 1] = Build.Text(rows[i] + "Money", result.transform, 300f, 170f - i * 70f);
			}
			score.overallDistance = texts[0];
			score.overallDistanceMoney = texts[1];
			score.overtakes = texts[2];
			score.overtakesMoney = texts[3];
			score.over100 = texts[4];
			score.over100Money = texts[5];
			score.wrongWay = texts[6];
			score.wrongWayMoney = texts[7];
			score.totalMoney = Build.Text("TotalMoney", result.transform, 300f, -130f);
			// Passing true builds all four result buttons, hidden, and keeps them in ScoreWindow.
			score.buttons = ResultButtons(result.transform, root, true);
			ResultWindow resultWindow = result.AddComponent<ResultWindow>();
			result.SetActive(false);
			gi.resultWindow = result;

			GameObject daily = Build.Obj("DailyResultWindow", root.transform, 0f, 0f, -5f);
			ResultBonusWindow bonus = daily.AddComponent<ResultBonusWindow>();
			Build.Text("DailyTitle", daily.transform, 0f, 200f, "DAILY RACE");
			bonus.cashText = Build.Text("DailyCash", daily.transform, 0f, 80f);
			bonus.moneyText = Build.Text("DailyMoney", daily.transform, 500f, 300f);
			// The daily buttons are not kept anywhere. They start visible and leave out Race
			// again.
			ResultButtons(daily.transform, root, false);
			daily.SetActive(false);

			// ShowResultsOrVideo sits on the result object and is given both the result window and
			// the daily bonus window.
			ShowResultsOrVideo resultsOrVideo = result.AddComponent<ShowResultsOrVideo>();
			Set(resultsOrVideo, "_ResultWindow", resultWindow);
			Set(resultsOrVideo, "_ResultBonusWindow", bonus);
			return gi;
		}

		/// <summary>
		/// Race again (not after the daily race), menu, garage and shop, sent to GameInterface; the
		/// result window's wait for the count to end.
		/// </summary>
		private static GameObject[] ResultButtons(Transform parent, GameObject target, bool again)
		{
			string[] names = { "RaceAgain", "Menu", "Garage", "Shop" };
			string[] labels = { "RACE AGAIN", "MENU", "GARAGE", "SHOP" };
			// With again, the four buttons sit at x -450, -150, 150 and 450. Without it, n starts
			// at 1, so Menu, Garage and Shop keep x -150, 150 and 450 and RaceAgain is skipped.
			GameObject[] buttons = new GameObject[again ? 4 : 3];
			for (int i = 0; i < buttons.Length; i++)
			{
				int n = again ? i : i + 1;
				// Each button's name is also the method sent to target, so GameInterface on the
				// root must answer RaceAgain, Menu, Garage and Shop.
				buttons[i] = Build.Button(names[n], parent, -450f + n * 300f, -280f, target, names[n], labels[n], 240f);
				buttons[i].SetActive(!again);
			}
			return buttons;
		}
	}
}
