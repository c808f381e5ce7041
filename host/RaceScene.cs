using UnityEngine;

namespace Host
{
	/// <summary>
	/// The race scene, registered under the four names MenuController.StartGame loads, and the race
	/// prefabs.
	/// </summary>
	public static partial class Scenes
	{
		private static void RegisterRace()
		{
		}
	}
}
