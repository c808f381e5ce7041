using UnityEngine;

namespace Host
{
	/// <summary>
	/// The main pane's daily race, the options pane and the race choice panes (mode, free ride, map).
	/// </summary>
	public static partial class Scenes
	{
		private static void MainPane(MenuController menu)
		{
		}

		private static void Panes(MenuController menu)
		{
		}
	}
}
