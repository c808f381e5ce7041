using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Registers the game's scenes and prefabs with the engine stand-in, and builds the small scenes.
	/// </summary>
	public static partial class Scenes
	{
		public static void Register()
		{
			StandIn.RegisterScene("Loader", Loader);
			StandIn.RegisterScene("MainMenu", MainMenu);
			StandIn.RegisterScene("loader_scene", LoaderScene);
			RegisterGarage();
			RegisterRace();
		}

		/// <summary>
		/// The leaderboard id of the host's board command (ONE, TWO, TIME).
		/// </summary>
		public static string LeaderboardId(string board)
		{
			switch (board.ToUpperInvariant())
			{
				case "ONE": return "LEADERBOARD_ID_ONE_WAY";
				case "TWO": return "LEADERBOARD_ID_TWO_WAY";
				default: return "LEADERBOARD_ID_TIME";
			}
		}

		public static Camera Camera()
		{
			GameObject go = Build.Obj("Main Camera", null, 0f, 0f, -10f);
			go.tag = "MainCamera";
			Camera camera = go.AddComponent<Camera>();
			camera.orthographicSize = 360f;
			return camera;
		}

		/// <summary>
		/// Boot: the spinning wheel, the privacy notice with its close button, and the managers kept
		/// across scenes (leaderboards, analytics helper).
		/// </summary>
		public static void Loader()
		{
			Camera();
			GameObject root = Build.Obj("Loader", null);
			GameObject wheel = Build.Sprite("Wheel", root.transform, 0f, -200f, 80f, 80f).gameObject;
			Build.Text("LoadingText", root.transform, 0f, -300f, "LOADING");
			Build.Add<global::Loader>(root, loader =>
			{
				loader.wheelObject = wheel;
				loader.loaderObject = root;
			});
			GameObject privacy = Build.Obj("PrivacyPolicy", null, 0f, 0f, -1f);
			Build.Text("PrivacyText", privacy.transform, 0f, 100f, "PRIVACY POLICY\nWE COLLECT ANONYMOUS USAGE DATA TO IMPROVE THE GAME");
			Build.Add<MIVEFEN.Other.Info.PrivacyPolicyCloseButton>(Build.Box("PrivacyClose", privacy.transform, 0f, -60f, 240f, 70f, "ACCEPT"));
			privacy.AddComponent<MIVEFEN.Other.Info.PrivacyPolicy>();
			GameObject gps = Build.Obj("GPSManager", null);
			gps.AddComponent<GPSManager>();
			Set(gps.AddComponent<AvatarsCache>(), "_Avatars", new List<Texture2D>());
			Build.Obj("SwrveEventsHelper", null).AddComponent<SwrveEventsHelper>();
		}

		/// <summary>
		/// Shown while a race scene loads: its script loads Global.sceneToLoad.
		/// </summary>
		public static void LoaderScene()
		{
			Camera();
			GameObject root = Build.Obj("LoaderScene", null);
			Build.Text("LoadingText", root.transform, 0f, 0f, "LOADING");
			root.AddComponent<global::LoaderScene>();
		}
	}
}
