using UnityEngine;

namespace Host
{
	/// <summary>
	/// The race scene, registered under the four names MenuController.StartGame loads, and the race
	/// prefabs.
	/// </summary>
	public static partial class Scenes
	{
		public static readonly string[] RaceScenes = { "Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night" };

		private static void RegisterRace()
		{
			foreach (string name in RaceScenes)
			{
				StandIn.RegisterScene(name, Race);
			}
		}

		private static void Race()
		{
			Camera();
			Build.Obj("TouchManager", null).AddComponent<TouchManager>();
			RaceInterface();
		}
	}
}
