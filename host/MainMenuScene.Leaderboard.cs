using UnityEngine;

namespace Host
{
	/// <summary>
	/// The weekly leaderboard panel on the right: nine rows, page dots and titles, week tabs, loader,
	/// reconnect, timeout, blocker, show/hide arrow, and the player profile a selected row opens.
	/// </summary>
	public static partial class Scenes
	{
		private static global::Button[] Leaderboard(Transform menuRoot)
		{
			GameObject panel = Build.Obj("Leaderboard", menuRoot, 380f, 800f, -1f);
			LeaderboardUI board = panel.AddComponent<LeaderboardUI>();
			GameObject container = Build.Box("LeaderboardRows", panel.transform, 0f, 0f, 480f, 560f);
			container.AddComponent<SwipeTabSwitch>();
			FieldUI[] fields = new FieldUI[9];
			for (int i = 0; i < 9; i++)
			{
				fields[i] = Row("Row" + (i + 1), container.transform, 210f - i * 60f);
			}
			Set(board, "_Fields", fields);
			Set(board, "_Container", container);

			Sprite active = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f), 1f);
			Sprite inactive = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f), 1f);
			Set(board, "_ActivePage", active);
			Set(board, "_InactivePage", inactive);
			string[] titles = { "TWO WAY", "ONE WAY", "DAILY RACE" };
			string[] openers = { "OpenTwoWayLeaderboard", "OpenOneWayLeaderboard", "OpenTimeChallangeLeaderboard" };
			SpriteRenderer[] pages = new SpriteRenderer[3];
			GameObject[] tabs = new GameObject[3];
			global::Button[] dots = new global::Button[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject dot = Build.Button("Page" + i, panel.transform, -30f + i * 30f, -300f, null, openers[i], null, 24f, 24f);
				pages[i] = Build.Add<SpriteRenderer>(dot);
				dots[i] = dot.GetComponent<global::Button>();
				tabs[i] = Build.Text("Tab" + i, panel.transform, 0f, 335f, titles[i]).gameObject;
				tabs[i].SetActive(false);
			}
			Set(board, "_Pages", pages);
			Set(board, "_Tabs", tabs);
			Set(board, "_Descriptions", titles);

			GameObject reconnect = Build.Obj("Reconnect", panel.transform);
			Build.Text("ReconnectText", reconnect.transform, 0f, 60f, "NOT SIGNED IN");
			Build.Button("ButtonReconnect", reconnect.transform, 0f, -20f, panel, "ReconnectToGPS", "SIGN IN", 200f, 60f);
			Set(board, "_Reconnect", reconnect);
			GameObject timeout = Build.Obj("Timeout", panel.transform);
			Build.Text("TimeoutText", timeout.transform, 0f, 60f, "NO ANSWER FROM THE SERVER");
			Build.Button("ButtonRetry", timeout.transform, 0f, -20f, panel, "Retry", "RETRY", 200f, 60f);
			Set(board, "_Timeout", timeout);
			GameObject loader = Build.Obj("LeaderboardLoader", panel.transform);
			LoaderController spinner = loader.AddComponent<LoaderController>();
			spinner.loadingObject = Build.Sprite("Spinner", loader.transform, 0f, 0f, 60f, 60f).gameObject;
			spinner.loadingText = Build.Text("LoaderText", loader.transform, 0f, -60f);
			Set(board, "_Loader", loader);
			// Behind the board's own boxes, over what lies under the slid-in board (never the main menu's buttons).
			GameObject blocker = Build.Box("LeaderboardBlocker", panel.transform, 0f, -5f, 520f, 660f);
			blocker.transform.localPosition = new Vector3(0f, -5f, 0.2f);
			blocker.SetActive(false);
			Set(board, "_Blocker", blocker);

			TextMesh[] weeks = {
				Build.Button("ButtonCurrentWeek", panel.transform, -100f, 300f, panel, "ShowCurrentWeek", "THIS WEEK", 180f, 40f).GetComponentInChildren<TextMesh>(),
				Build.Button("ButtonLastWeek", panel.transform, 100f, 300f, panel, "ShowLastWeek", "LAST WEEK", 180f, 40f).GetComponentInChildren<TextMesh>()
			};
			Set(board, "_WeekTabs", weeks);
			Set(board, "_WeekSelector", Build.Sprite("WeekSelector", panel.transform, -100f, 300f, 180f, 40f).gameObject);
			Set(board, "_ActiveWeekColor", Color.white);
			Set(board, "_InactiveWeekColor", new Color(0.5f, 0.5f, 0.5f));
			// A tab at the board's left edge that stays put: the slide (851) is longer than the screen is high.
			GameObject arrow = Build.Button("ButtonLeaderboardArrow", menuRoot, 110f, 0f, panel, "Show", null, 40f, 120f);
			arrow.transform.localPosition = new Vector3(110f, 0f, -1f);
			Set(board, "_ShowHideArrow", Build.Add<SpriteRenderer>(arrow));

			Set(board, "_PlayerProfile", Profile(menuRoot));
			return dots;
		}

		/// <summary>
		/// A row with the child names FieldUI looks up; tapping the selected row opens the profile.
		/// </summary>
		private static FieldUI Row(string name, Transform parent, float y)
		{
			GameObject row = Build.Button(name, parent, 0f, y, null, "ShowPlayer", null, 460f, 56f);
			row.transform.localPosition = new Vector3(0f, y, -0.5f);
			row.GetComponent<global::Button>().target = row;
			Build.Sprite("avatar_img", row.transform, -200f, 0f, 48f, 48f);
			Build.Sprite("leader_img", row.transform, -150f, 0f, 40f, 40f);
			Build.Text("name_txt", row.transform, 20f, 0f);
			Build.Text("position_txt", row.transform, -150f, 0f);
			Build.Sprite("selection", row.transform, 0f, 0f, 460f, 56f).gameObject.SetActive(false);
			Build.Obj("position+", row.transform, 200f, 0f);
			Build.Obj("position-", row.transform, 200f, 0f);
			Build.Obj("position=", row.transform, 200f, 0f);
			FieldUI field = row.AddComponent<FieldUI>();
			Set(field, "_Colors", new[] { Color.white, new Color(1f, 0.84f, 0f), new Color(0.75f, 0.75f, 0.75f), new Color(0.8f, 0.5f, 0.2f), Color.white });
			return field;
		}

		private static PlayerProfile Profile(Transform menuRoot)
		{
			GameObject pane = Pane("PlayerProfile", menuRoot);
			pane.transform.localPosition = new Vector3(0f, 0f, -4f);
			Build.Box("ProfileBack", pane.transform, 0f, 0f, 1280f, 720f);
			PlayerProfile profile = pane.AddComponent<PlayerProfile>();
			Set(profile, "_Avatar", Build.Sprite("ProfileAvatar", pane.transform, -400f, 150f, 128f, 128f));
			string[] labels = { "_Nickname", "_OneWayScore", "_TwoWayScore", "_TimeScore", "_FreeRideScore", "_TotalDistance", "_HighestSpeed", "_HighestNearMiss", "_FavouriteCar", "_TotalCrashes" };
			for (int i = 0; i < labels.Length; i++)
			{
				Set(profile, labels[i], Build.Text("Profile" + labels[i].Substring(1), pane.transform, 0f, 250f - i * 50f));
			}
			Build.Button("ButtonProfileBack", pane.transform, -580f, 320f, pane, "HideProfile", "BACK", 100f, 60f).transform.localPosition = new Vector3(-580f, 320f, -1f);
			return profile;
		}
	}
}
