// Stand-in for the MoPub video interstitial wrapper: videos are ready after a request while ads fill.
using System.Collections.Generic;
using UnityEngine;

public static class MoPubUniversal
{
	internal static HashSet<string> ready = new HashSet<string>();

	public static bool IsVideoInterstitialReady(string adUnitId) { return ready.Contains(adUnitId); }

	public static void RequestVideoInterstitial(string adUnitId)
	{
		if (AdsStandIn.Fill)
			ready.Add(adUnitId);
	}

	public static void ShowVideoInterstitial(string adUnitId)
	{
		if (!ready.Remove(adUnitId))
			return;
		AdsStandIn.Shown.Add("video:" + adUnitId);
		Debug.Log("Ad shown: video:" + adUnitId);
	}
}
