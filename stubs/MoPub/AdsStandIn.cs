// Stand-in for the ad networks behind MoPub: the fill switch and the record of shown ads.
using System;
using System.Collections.Generic;

public static class AdsStandIn
{
	// Stand-in switch: ads fill (host "ads on|off").
	public static bool Fill = true;
	// What was shown: "video:<id>", "interstitial:entry", "interstitial:ingame", "rewarded".
	public static List<string> Shown = new List<string>();
	internal static List<Action> resets = new List<Action>();

	public static void Reset()
	{
		Fill = true;
		Shown.Clear();
		MoPubUniversal.ready.Clear();
		foreach (var r in resets)
			r();
	}
}
