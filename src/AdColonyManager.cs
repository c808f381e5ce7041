/// <summary>
/// State of the video banner's ad.
/// </summary>
public static class AdColonyManager
{
	public static bool CanShowAd()
	{
		return MoPubUniversal.IsVideoInterstitialReady("YOUR_MOPUB_AD_UNIT_ID");
	}

	/// <summary>
	/// Tells the banner whether a video is ready now.
	/// </summary>
	public static void CheckState()
	{
		AdColonyInstantVideo.instance.SetHasAd(CanShowAd());
	}
}
