// Stand-in for the Unity engine (UnityEngine): StandIn, the stand-in-only API for the host and the tests
// (scenes, prefabs, frames, input, switches, records). The game never calls it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class StandIn
	{
		static readonly List<string> urls = new List<string>();
		static readonly List<string> log = new List<string>();

		// ---- state ----

		// Drops every scene object (DontDestroyOnLoad ones too) without messages and resets time, input and
		// switches. Keeps the scene and prefab registries and PlayerPrefs' contents; PlayerPrefsFile becomes null.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Application.levelName = "";
			Application.platformValue = RuntimePlatform.Android;
			Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			urls.Clear();
			log.Clear();
			QuitRequested = false;
			QualitySettings.level = 0;
			Screen.w = 1280;
			Screen.h = 720;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Social.Active = null;
			PlayerPrefs.file = null;
		}

		// ---- scenes and prefabs ----

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		// Application.LoadLevel carried out at once.
		public static void LoadScene(string name) { Engine.LoadNow(name); }

		// Built once, now, in build mode; kept as an asset (never in the scene, never woken).
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			Engine.prefabs[path] = BuildAsset(build);
		}

		public static T BuildAsset<T>(Func<T> build) where T : Object
		{
			return Engine.Build(() =>
			{
				T asset = build();
				GameObject go = asset as GameObject;
				if (go == null && asset is Component c)
					go = c.gameObject;
				if (go != null)
					Engine.MarkAsset(go.transform.root.gameObject);
				return asset;
			});
		}

		// ---- frames ----

		public static void Step() { Engine.Step(); }

		// Frames until that much unscaled time has passed (at least one).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.Frame - 1e-4));
			for (int i = 0; i < frames; i++)
				Engine.Step();
		}

		// Frames until the condition holds (checked before each frame), for at most maxSeconds of unscaled time.
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			int frames = (int)Math.Ceiling(maxSeconds / Time.Frame - 1e-4);
			for (int i = 0; ; i++)
			{
				if (condition())
					return true;
				if (i >= frames)
					return false;
				Engine.Step();
			}
		}

		// ---- input ----

		// Finger down or moved: Began on its first frame, then Moved or Stationary.
		public static void Touch(int fingerId, Vector2 position) { Input.SetTouch(fingerId, position); }

		// Ended on the next frame, then gone.
		public static void Release(int fingerId) { Input.Release(fingerId); }

		// GetKeyDown and GetKey are true during the next frame only.
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		public static Vector3 Acceleration
		{
			get { return Input.accel; }
			set { Input.accel = value; }
		}

		// ---- switches ----

		public static int ScreenWidth
		{
			get { return Screen.w; }
			set { Screen.w = value; }
		}

		public static NetworkReachability InternetReachability
		{
			get { return Application.reachability; }
			set { Application.reachability = value; }
		}

		// Setting it loads the file when it exists; PlayerPrefs.Save writes it.
		public static string PlayerPrefsFile
		{
			get { return PlayerPrefs.file; }
			set
			{
				PlayerPrefs.file = value;
				PlayerPrefs.Load();
			}
		}

		// ---- application events ----

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Engine.AllBehaviours())
			{
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
					Engine.Message(mb, "OnApplicationPause", paused, true);
			}
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in Engine.AllBehaviours())
			{
				if (!mb.destroyed && mb.awoken)
					Engine.Message(mb, "OnApplicationQuit");
			}
		}

		// ---- records ----

		public static bool QuitRequested { get; set; }
		public static List<string> OpenedUrls { get { return urls; } }
		public static string LoadedScene { get { return Application.levelName; } }
		public static List<string> Log { get { return log; } }
		public static bool LogToConsole { get; set; }

		// ---- looking at the scene ----

		// Roots in creation order, each followed by its children depth-first; inactive ones included.
		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.transform.parent == null)
					Add(go.transform, list);
			}
			return list;
		}

		static void Add(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children)
				Add(c, list);
		}

		// By name, inactive objects too; the first in SceneObjects order.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.name == name)
					return go;
			}
			return null;
		}

		// Where the object is on screen: its collider's bounds centre, else its position, through Camera.main.
		public static Vector2 ScreenPoint(GameObject go)
		{
			Camera cam = Camera.main;
			if (cam == null)
				throw new InvalidOperationException("No Camera.main (an enabled Camera on an active object tagged MainCamera).");
			Collider col = go.GetComponent<Collider>();
			return cam.WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position);
		}
	}
}
