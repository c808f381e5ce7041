using System;
using System.Globalization;
using System.Linq;
using System.Text;
using com.tb.connectiontypecheck;
using GooglePlayGames;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The host's commands: taps, drags, holds and keys go in as the player's input (a touch on the
	/// object's screen point, through the game's TouchManager and Button), switches set the
	/// stand-ins, show prints the screen's texts.
	/// </summary>
	public static class Commands
	{
		/// <summary>
		/// The active object of that name, one with a collider first.
		/// </summary>
		public static GameObject Find(string name)
		{
			GameObject[] found = StandIn.SceneObjects().Where(go => go.name == name && go.activeInHierarchy).ToArray();
			return found.FirstOrDefault(go => go.GetComponent<Collider>() != null) ?? found.FirstOrDefault();
		}

		private static Vector2 PointOf(string name)
		{
			GameObject go = Find(name);
			if (go == null)
			{
				throw new ArgumentException("no active object " + name);
			}
			Vector2 point = StandIn.ScreenPoint(go);
			if (!OnScreen(point))
			{
				throw new ArgumentException("no object " + name + " on screen");
			}
			return point;
		}

		private static bool OnScreen(Vector2 point)
		{
			return point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height;
		}

		public static void Tap(string name)
		{
			Hold(name, 0f);
		}

		/// <summary>
		/// The finger stays down for at least one more frame, as a player's tap does.
		/// </summary>
		public static void Hold(string name, float seconds)
		{
			StandIn.Touch(0, PointOf(name));
			StandIn.Step();
			StandIn.Run(seconds);
			StandIn.Release(0);
			StandIn.Step();
		}

		public static void Drag(string name, float dx, float dy)
		{
			Vector2 start = PointOf(name);
			StandIn.Touch(0, start);
			StandIn.Step();
			for (int i = 1; i <= 10; i++)
			{
				StandIn.Touch(0, start + new Vector2(dx * i / 10f, dy * i / 10f));
				StandIn.Step();
			}
			StandIn.Release(0);
			StandIn.Step();
		}

		public static void Key(string key)
		{
			StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
			StandIn.Step();
		}

		public static void Net(bool on)
		{
			StandIn.InternetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			MainActivity.SetOnline(on);
		}

		/// <summary>
		/// The texts the screen shows: every active TextMesh inside the screen, one "name: text" a line.
		/// </summary>
		public static string Show()
		{
			StringBuilder screen = new StringBuilder("[" + StandIn.LoadedScene + "]\n");
			foreach (GameObject go in StandIn.SceneObjects())
			{
				TextMesh text = go.GetComponent<TextMesh>();
				if (go.activeInHierarchy && OnScreen(StandIn.ScreenPoint(go)) && text != null && !string.IsNullOrEmpty(text.text))
				{
					string name = go.name == "Label" && go.transform.parent != null ? go.transform.parent.name : go.name;
					screen.Append(name).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
				}
			}
			return screen.ToString();
		}

		/// <summary>
		/// Runs one command line; returns false on quit.
		/// </summary>
		public static bool Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return true;
			}
			switch (words[0])
			{
				case "tap": Tap(words[1]); break;
				case "hold": Hold(words[1], Float(words[2])); break;
				case "drag": Drag(words[1], Float(words[2]), Float(words[3])); break;
				case "key": Key(words[1]); break;
				case "tilt": StandIn.Acceleration = new Vector3(Float(words[1]), 0f, 0f); StandIn.Step(); break;
				case "wait": StandIn.Run(Float(words[1])); break;
				case "pause": StandIn.Pause(true); StandIn.Step(); break;
				case "resume": StandIn.Pause(false); StandIn.Step(); break;
				case "net": Net(words[1] == "on"); StandIn.Step(); break;
				case "signin": PlayGamesPlatform.SignInAllowed = words[1] == "on"; break;
				case "server": PlayGamesPlatform.AnswerRequests = words[1] == "on"; break;
				case "ads": AdsStandIn.Fill = words[1] == "on"; break;
				case "board": PlayGamesPlatform.AddRow(Scenes.LeaderboardId(words[1]), words[2].ToLowerInvariant(), words[2], long.Parse(words[3])); break;
				case "show": Console.Write(Show()); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
			return true;
		}

		private static float Float(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
