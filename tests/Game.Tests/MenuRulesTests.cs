/*
 * Checks menu rules that depend on dates and counters in PlayerPrefs: the daily bonus streak and
 * when its pane shows, the daily race lock, the graphics slider stops and the one-time social
 * reward. Each case writes PlayerPrefs before Boot or OpenMenu, then reads the panes, texts and
 * PlayerPrefs that result.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuRulesTests : GameTest
{
	static DailyBonusButton Day(int day)
	{
		// Reads the DailyBonusButton on DailyDay1 to DailyDay5.
		return Host.Commands.Find("DailyDay" + day).GetComponent<DailyBonusButton>();
	}

	/// <summary>
	/// A claim yesterday with 3 days done continues to day 4, which pays 300. A claim two days ago
	/// restarts at day 1, which pays 100. A claim yesterday with 4 days and 2 weeks done reaches
	/// day 5, labelled Day 15. It pays 600 and raises the week count to 3.
	/// </summary>
	[Theory]
	[InlineData(1, 3, 0, 4, "Day 4", 300, 0)]
	[InlineData(2, 3, 1, 1, "Day 1", 100, 0)]
	[InlineData(1, 4, 2, 5, "Day 15", 600, 3)]
	public void StreakGoesOnAfterYesterdaysClaimElseRestartsAndFullWeeksRaiseRewards(int daysAgo, int count, int combo, int today, string label, int reward, int comboAfter)
	{
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-daysAgo).ToString());
		PlayerPrefs.SetInt("dailyRewardCount", count);
		PlayerPrefs.SetInt("dailyComboCount", combo);
		Boot();
		StandIn.Run(3.5f);

		Assert.True(Day(today).activeObject.activeSelf);
		Assert.Equal(label, Day(today).dayText.text);
		Assert.Equal(reward.ToString(), Day(today).rewardText.text);
		// Every day before today shows as used, so day 4 leaves three used days.
		Assert.Equal(today - 1, Enumerable.Range(1, 5).Count(d => Day(d).usedObject.activeSelf));
		Tap("ButtonClaim");
		// Money starts at 1000, so the expected text is 1000 plus the reward.
		Assert.Equal((1000 + reward).ToString(), Text("MoneyText").text);
		Assert.Equal(comboAfter, PlayerPrefs.GetInt("dailyComboCount", 0));
	}

	/// <summary>
	/// A claim yesterday shows the pane. A lastActivity two hours ahead, read as the clock set
	/// back, hides it. A claim today also hides it.
	/// </summary>
	[Theory]
	[InlineData(-1, 0, true)]
	[InlineData(-1, 2, false)]
	[InlineData(0, 0, false)]
	public void DailyBonusShowsUnlessClaimedTodayOrTheClockWasSetBack(int claimedDays, int activityHoursAhead, bool shown)
	{
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(claimedDays).ToString());
		PlayerPrefs.SetString("lastActivity", DateTime.Now.AddHours(activityHoursAhead).ToString());
		Boot();
		StandIn.Run(3.5f);
		Assert.Equal(shown, MenuTests.Shown("PaneDaily"));
		Assert.Equal(!shown, MenuTests.Shown("PaneMainMenu"));
	}

	[Theory]
	[InlineData(120, false)]
	[InlineData(-1, true)]
	public void DailyRaceCountsDownToTheStoredLockTimeAndPlaysOnlyOnceUnlocked(int minutesLeft, bool playable)
	{
		PlayerPrefs.SetString("lockTime", DateTime.Now.AddMinutes(minutesLeft).ToString());
		OpenMenu();
		Tap("ButtonDailyQuest");
		string text = Host.Commands.Find("ButtonDailyRace").GetComponentInChildren<TextMesh>().text;
		// With 120 minutes left, the countdown is already below two hours when read, hence 01:59.
		// An expired lock shows PLAY.
		Assert.Equal(playable ? "PLAY" : "01:59", text.Substring(0, playable ? 4 : 5));
		Tap("ButtonDailyRace");
		Assert.Equal(playable, StandIn.RunUntil(() => StandIn.LoadedScene == "loader_scene", 1f));
	}

	/// <summary>
	/// Drags of 50, 200 and 350 snap to stops 0, 1 and 2. These set quality levels 0, 2 and 4 and
	/// place the knob at x -200, 0 and 200.
	/// </summary>
	[Theory]
	[InlineData(50f, 0, 0, -200f)]
	[InlineData(200f, 1, 2, 0f)]
	[InlineData(350f, 2, 4, 200f)]
	public void GraphicsSnapsToThreeStops(float drag, int stored, int quality, float x)
	{
		OpenMenu();
		Tap("ButtonOptions");
		StandIn.Step();
		Host.Commands.Drag("GraphicsButton", drag, 0f);
		Assert.Equal(stored, PlayerPrefs.GetInt("graphics", -1));
		Assert.Equal(quality, QualitySettings.GetQualityLevel());
		Assert.Equal(x, Host.Commands.Find("GraphicsButton").transform.position.x, 2);
	}

	[Fact]
	public void TwitterPaysOnceOnReturnAndStaysHidden()
	{
		OpenMenu();
		// Pausing and resuming before the tap must pay nothing.
		StandIn.Pause(true);
		StandIn.Pause(false);
		Assert.Equal("1000", Text("MoneyText").text);
		Tap("ButtonTwitter");
		Assert.Single(StandIn.OpenedUrls);
		StandIn.Pause(true);
		StandIn.Pause(false);
		// Returning after the link opened shows the reward popup. After it closes, money goes from
		// 1000 to 2000 once, and the button stays hidden even after Restart.
		Assert.Equal("CONGRATULATIONS! YOU HAVE WON 1000 CASH", Text("PopupText").text.Replace("\n", " "));
		Tap("ButtonPopupOne");
		StandIn.Pause(true);
		StandIn.Pause(false);
		Assert.Equal("2000", Text("MoneyText").text);
		Assert.False(MenuTests.Shown("ButtonTwitter"));

		MenuTests.Restart();
		OpenMenu();
		Assert.False(MenuTests.Shown("ButtonTwitter"));
	}
}
