/// <summary>
/// State of the video banner's ad.
/// </summary>
public static class AdColonyManager
{
	public static bool CanShowAd()
	{
		return MoPubUniversal.IsVideoInterstitialReady("YOUR_MOPUB_AD_UNIT_ID");
	}

	public static void CheckState()
	{
	}
}
