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
			return Build.Obj("GameInterface", null).AddComponent<GameInterface>();
		}
	}
}
