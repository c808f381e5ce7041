// Stand-in for the Google Universal Analytics plugin: records event hits instead of sending them.
using System.Collections.Generic;
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public static GoogleUniversalAnalytics gua { get; } = new GoogleUniversalAnalytics();
}

public class GoogleUniversalAnalytics
{
	// Every hit sent, "category/action/label/value" (stand-in: read by the host and tests).
	public static List<string> Hits = new List<string>();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		string hit = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + eventValue;
		Hits.Add(hit);
		Debug.Log("Analytics hit " + hit);
	}
}
