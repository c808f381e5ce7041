/*
 * Boot-flow tests. The loader scene holds on the privacy notice until it is closed and then
 * reaches the main menu. The stored graphics setting picks the quality level, and the entry
 * interstitial depends on the stored session count and the no-ads flag. GameTest's reset empties
 * PlayerPrefs, so the values set here are the only stored state each test starts with.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootsThroughThePrivacyNoticeToTheMainMenu()
	{
		StandIn.LoadScene("Loader");
		StandIn.Run(1f);
		Assert.Equal("Loader", StandIn.LoadedScene);
		Assert.False(Global.loaderDone);

		Tap("PrivacyClose");
		Assert.True(StandIn.RunUntil(() => Global.loaderDone, 30f));

		Assert.Equal("MainMenu", StandIn.LoadedScene);
		Assert.Null(Object.FindObjectOfType<Loader>());
		Assert.Contains(SwrveSDK.Records, r => r.Kind == "init");
		Assert.Equal("1000", Text("MoneyText").text);
		Assert.True(com.tb.connectiontypecheck.MainActivity.Registered);
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 2)]
	[InlineData(2, 4)]
	public void QualityLevelFollowsTheStoredGraphicsSetting(int graphics, int level)
	{
		PlayerPrefs.SetInt("graphics", graphics);
		StandIn.LoadScene("Loader");
		Assert.Equal(level, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void EntryInterstitialWaitsForTheSessionThreshold()
	{
		// The threshold in Settings.tsv is 3: this start is session 1.
		Boot();
		Assert.DoesNotContain("interstitial:entry", AdsStandIn.Shown);

		PlayerPrefs.SetInt("sessionsCount", 2);
		// Cleared so that the second Boot waits for a fresh load instead of returning at once on
		// the flag left by the first.
		Global.loaderDone = false;
		Boot();
		Assert.Contains("interstitial:entry", AdsStandIn.Shown);
	}

	[Fact]
	public void EntryInterstitialSkippedWhenAdsWereRemoved()
	{
		PlayerPrefs.SetInt("sessionsCount", 5);
		PlayerPrefs.SetInt("noAds", 1);
		Boot();
		Assert.Empty(AdsStandIn.Shown);
	}
}
