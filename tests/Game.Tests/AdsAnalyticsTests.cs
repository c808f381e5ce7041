using System;
using System.Linq;
using System.Reflection;
using com.tb.connectiontypecheck;
using UnityEngine;
using Xunit;

public class AdsAnalyticsTests : GameTest
{
	public AdsAnalyticsTests()
	{
		// The plugin object is set up once per app run.
		typeof(NetworkCheckerAndroid).GetField("_pluginInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GoogleUniversalAnalytics.Hits.Clear();
	}

	/// <summary>
	/// True only while the host's report of the screen lists ButtonVideo with its FREE VIDEO label.
	/// </summary>
	private static bool BannerOnScreen()
	{
		return Host.Commands.Show().Contains("ButtonVideo: FREE VIDEO");
	}

	[Fact]
	public void VideoBannerSlidesInWhenReadyAndOnlineAndItsVideoCreditsTheReward()
	{
		Boot();
		// 17 s at 1/30 s frames is 510 frames; the banner must have slid in by then.
		StandIn.Run(17f);
		Assert.True(BannerOnScreen());

		// Offline must take the banner away within 8 s, and coming back online must bring it back
		// within 9 s.
		Host.Commands.Net(false);
		StandIn.Run(8f);
		Assert.False(BannerOnScreen());
		Host.Commands.Net(true);
		StandIn.Run(9f);
		Assert.True(BannerOnScreen());

		Tap("ButtonClaim");
		Tap("ButtonVideo");
		Assert.False(BannerOnScreen());
		Assert.Contains("video:YOUR_MOPUB_AD_UNIT_ID", AdsStandIn.Shown);
		StandIn.Run(0.5f);
		// 1000 start money, plus the 100 daily claim, plus 9999999 from the video gives 10001099,
		// half a second (15 frames) after the video was shown.
		Assert.Equal("10001099", Text("MoneyText").text);
		Assert.Contains("9999999 CASH", Text("PopupText").text);

		// With no ad fill, the banner must stay off after the next 17 s.
		AdsStandIn.Fill = false;
		StandIn.Run(17f);
		Assert.False(BannerOnScreen());
	}

	[Fact]
	public void BackOnlineMessageRequestsAVideoSoTheBannerComesInAtTheNextRefresh()
	{
		// The boot runs with no fill, so no video can be ready before fill is switched back on
		// after 9 s.
		AdsStandIn.Fill = false;
		Boot();
		Assert.Equal(1, MainActivity.InitCount);
		Assert.True(MainActivity.Registered);
		StandIn.Run(9f);
		AdsStandIn.Fill = true;

		// The receiver must be unregistered while paused and registered again on resume.
		StandIn.Pause(true);
		Assert.False(MainActivity.Registered);
		StandIn.Pause(false);
		Assert.True(MainActivity.Registered);

		// The offline-then-online pair, with fill now available, must bring the banner in within 9
		// s.
		Host.Commands.Net(false);
		Host.Commands.Net(true);
		StandIn.Run(9f);
		Assert.True(BannerOnScreen());
	}

	[Fact]
	public void DailyClaimPauseAndInAppButtonGoThroughSwrve()
	{
		Boot();
		// The boot's user record carries the starting balance of 1000.
		Assert.Contains(SwrveSDK.Records, r => r.Kind == "user" && r.Payload["monetization_soft_balance"] == "1000");
		StandIn.Run(3.5f);
		Tap("ButtonClaim");
		Assert.Contains(SwrveSDK.Records, r => r.Name == "daily_reward.claim" && r.Payload["day"] == "1");
		// After the claim the balance is 1100, and the next car costs 5000 (see GarageTests), so
		// 5000 - 1100 = 3900 is missing.
		Assert.Equal("3900", SwrveSDK.Records.Last(r => r.Payload.ContainsKey("missing_X_soft_for_next_car")).Payload["missing_X_soft_for_next_car"]);

		StandIn.Pause(true);
		// Pausing sends a fresh user record with the balance after the claim, 1000 + 100 = 1100.
		Assert.Equal("1100", SwrveSDK.Records.Last(r => r.Kind == "user").Payload["monetization_soft_balance"]);
		StandIn.Pause(false);
		// Calls the Swrve custom button listener directly with the shop action, as an in-app
		// message button would.
		SwrveComponent.Instance.SDK.GlobalCustomButtonListener.OnAction("shop");
		Assert.True(StandIn.Find("PaneShop").activeSelf);
	}

	[Theory]
	[InlineData(1280, 420f)]
	[InlineData(960, 260f)]
	public void EdgeElementsFloatToTheScreenAspect(int width, float moneyX)
	{
		// The width is set before Boot so the layout sees it; narrowing from 1280 to 960 (320
		// pixels) moves Money in by 160, from x 420 to 260, and the comparison rounds to whole
		// units.
		StandIn.ScreenWidth = width;
		Boot();
		Assert.Equal(moneyX, StandIn.Find("Money").transform.localPosition.x, 0);
		Assert.Contains("ButtonShop: SHOP", Host.Commands.Show());
	}

	[Fact]
	public void LastTenRingOverwritesOldResultsAcrossRuns()
	{
		// The first run quits one race; the second finishes ten. The session rate is 10/10 = 1,
		// the lifetime rate is 10/11, and the last-ten ring holds ten finishes, giving 1. The
		// third run's restart then overwrites the oldest slot, leaving 9 finishes in 10, which is
		// 0.9.
		NewRun();
		SwrveUserProperties.ReportRaceQuit();
		NewRun();
		for (int i = 0; i < 10; i++)
		{
			SwrveUserProperties.ReportFinishRace();
		}
		SwrveUserProperties.UpdateUser();
		var user = SwrveSDK.Records.Last().Payload;
		Assert.Equal("1", user["races _finished_rate_session"]);
		Assert.Equal((10f / 11f).ToString(), user["races _finished_rate_lifetime"]);
		Assert.Equal("1", user["races _finished_rate_last_10_race"]);

		NewRun();
		SwrveUserProperties.ReportRestartRace();
		SwrveUserProperties.UpdateUser();
		Assert.Equal("0.9", SwrveSDK.Records.Last().Payload["races _finished_rate_last_10_race"]);
	}

	/// <summary>
	/// Back to the start of an app run: SwrveUserProperties' statics cleared, PlayerPrefs kept.
	/// </summary>
	private static void NewRun()
	{
		// Strings are set to empty rather than null, value types to their default (0 or false),
		// and other references to null; lifetime counts kept in PlayerPrefs therefore carry into
		// the next run.
		foreach (FieldInfo field in typeof(SwrveUserProperties).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
		{
			field.SetValue(null, field.FieldType == typeof(string) ? string.Empty : field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		}
	}

	[Theory]
	[InlineData("TRUE", true)]
	[InlineData("FALSE", false)]
	public void OnlyTrueMeansOnline(string message, bool online)
	{
		// got stays null if no event fires, so a missing event fails the assert as well as a wrong
		// value.
		bool? got = null;
		Action<bool> handler = value => got = value;
		NetworkCheckerAndroid.onConnectivityChange += handler;
		NetworkCheckerAndroid.instance.gameObject.SendMessage("ConnectionStateChanged", message);
		// Unsubscribed before asserting so that the static event holds no handler from this test.
		NetworkCheckerAndroid.onConnectivityChange -= handler;
		Assert.Equal(online, got);
	}

	[Fact]
	public void MenuAutoPingSendsAHitEveryInterval()
	{
		Boot();
		// The condition is checked before each frame, so the first hit must come within 6 s (180
		// frames); the next 5.1 s (153 frames) must add exactly one more identical hit.
		Assert.True(StandIn.RunUntil(() => GoogleUniversalAnalytics.Hits.Count == 1, 6f));
		StandIn.Run(5.1f);
		Assert.Equal(new[] { "AutoPing/autoHit_5s//-1", "AutoPing/autoHit_5s//-1" }, GoogleUniversalAnalytics.Hits);
	}

	[Fact]
	public void RaceHeartsPulseAfterTheirDelayThenEveryInterval()
	{
		Race(Global.PlayModeType.normal);
		GameObject heart = Host.Commands.Find("Heart");
		// The stub's iTween destroys itself when done, so a component on the heart means a pulse
		// is running. The expected timeline is pulsing at 1.1 s, idle at 2.6 s, and pulsing again
		// at 6.6 s.
		StandIn.Run(1.1f);
		Assert.True(heart.GetComponent<iTween>() != null);
		StandIn.Run(1.5f);
		Assert.True(heart.GetComponent<iTween>() == null);
		StandIn.Run(4f);
		Assert.True(heart.GetComponent<iTween>() != null);
	}
}
