using UnityEngine;

namespace Host
{
	/// <summary>
	/// The garage pane, the shop and extra money panes, the buy-money popup and the starter pack.
	/// </summary>
	public static partial class Scenes
	{
		private static void RegisterGarage()
		{
		}

		private static void Garage(MenuController menu)
		{
		}
	}
}
