using UnityEngine;

namespace Host
{
	/// <summary>
	/// The video banner (kept across loads), the analytics auto ping and the floating edge elements.
	/// </summary>
	public static partial class Scenes
	{
		private static void Banner(MenuController menu)
		{
		}
	}
}
