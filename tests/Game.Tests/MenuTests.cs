/*
 * Walks the main menu's panes and the state they keep in PlayerPrefs. Shown checks that Find
 * returns an object. OpenModeSelect goes from the main menu through the garage to the mode choice.
 * Restart acts as a new app start that keeps PlayerPrefs, so tests can change settings, restart
 * and check what comes back. BoardY lets the leaderboard panel settle before reading its height:
 * -51 over the main menu and 800 once another pane is open.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	internal static bool Shown(string name)
	{
		return Host.Commands.Find(name) != null;
	}

	internal static void OpenModeSelect()
	{
		// The garage appears only after the loader pane's 1.5 s. One Step then lets the mode
		// choice open.
		Tap("ButtonPlay");
		StandIn.Run(1.5f);
		Tap("ButtonGaragePlay");
		StandIn.Step();
	}

	/// <summary>
	/// A new start of the app: scene objects and statics gone, PlayerPrefs kept.
	/// </summary>
	internal static void Restart()
	{
		StandIn.Reset();
		// firstTime is a private static of MenuController, set back to true so the next menu acts
		// as a first start. If the field is renamed, GetField returns null and SetValue throws
		// NullReferenceException.
		typeof(MenuController).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
	}

	static float BoardY()
	{
		// The 1.5 s run lets the slide finish before the height is read.
		StandIn.Run(1.5f);
		return Host.Commands.Find("Leaderboard").transform.localPosition.y;
	}

	static void Escape()
	{
		// Going by the asserts below, Escape walks back one pane, like ButtonBack.
		Host.Commands.Key("Escape");
	}

	[Fact]
	public void PanesOpenByTapsAndEscapeOrBackWalksBackToTheExitPopup()
	{
		OpenMenu();
		Assert.Equal(-51f, BoardY());
		Tap("ButtonOptions");
		Assert.True(Shown("PaneOptions"));
		Assert.Equal(800f, BoardY());
		Escape();
		Assert.True(Shown("PaneMainMenu"));
		Assert.Equal(-51f, BoardY());
		Tap("ButtonDailyQuest");
		Assert.True(Shown("PaneSceneSelect"));
		Escape();
		Assert.True(Shown("PaneMainMenu"));

		// Play passes through PaneLoader before the garage opens.
		Tap("ButtonPlay");
		Assert.True(Shown("PaneLoader"));
		StandIn.Run(1.5f);
		Assert.True(Shown("PaneGarage"));
		Tap("ButtonGaragePlay");
		Assert.True(Shown("PaneModeSelect"));
		Tap("ButtonFreeRide");
		Assert.True(Shown("PaneFreeRide"));
		// After the shop is opened and left from free ride, one Escape returns to mode select.
		Tap("ButtonShop");
		Tap("ButtonBack");
		Escape();
		Assert.True(Shown("PaneModeSelect"));
		Tap("ButtonFreeRide");
		Tap("ButtonFreeRideGo");
		Assert.True(Shown("PaneSceneSelect"));
		Escape();
		Assert.True(Shown("PaneFreeRide"));
		Escape();
		Tap("ButtonOneWay");
		Assert.True(Shown("PaneSceneSelect"));
		Escape();
		Assert.True(Shown("PaneModeSelect"));
		Tap("ButtonBack");
		Assert.True(Shown("PaneGarage"));

		// The shop replaces the garage. Two Escapes close ExtraMoney and then the shop.
		Tap("ButtonShop");
		Assert.True(Shown("PaneShop"));
		Assert.False(Shown("PaneGarage"));
		Tap("ButtonExtraMoney");
		Assert.True(Shown("PaneExtraMoney"));
		Escape();
		Escape();
		Assert.False(Shown("PaneShop"));
		Assert.True(Shown("PaneGarage"));
		Tap("ButtonBack");
		Assert.True(Shown("PaneMainMenu"));

		// Escape on the main menu asks to quit. The right button dismisses the popup, and the left
		// one requests quit.
		Escape();
		Assert.Equal("ARE YOU SURE YOU WANT TO QUIT?", Text("PopupText").text);
		Tap("ButtonPopupRight");
		Assert.False(Shown("PopupTwoButtons"));
		Escape();
		Tap("ButtonPopupLeft");
		Assert.True(StandIn.QuitRequested);
	}

	[Fact]
	public void DailyBonusShowsOnTheFirstMenuAndClaimCreditsDayOne()
	{
		Boot();
		StandIn.Run(3.5f);
		Assert.True(Shown("PaneDaily"));
		// On a first run, day 1 pays 100: money goes from 1000 to 1100 and the count becomes 1.
		Assert.Equal("100", Host.Commands.Find("DailyDay1").GetComponent<DailyBonusButton>().rewardText.text);
		Assert.True(Host.Commands.Find("DailyDay1").GetComponent<DailyBonusButton>().activeObject.activeSelf);

		Tap("ButtonClaim");
		Assert.False(Shown("PaneDaily"));
		Assert.True(Shown("PaneMainMenu"));
		Assert.Equal("1100", Text("MoneyText").text);
		Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount", 0));
	}

	[Fact]
	public void DailyRaceLocksUntilMidnightRemindsAtNineAndStartsOnAnUnlockedMap()
	{
		OpenMenu();
		// de-DE is current while the lock time is saved.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Tap("ButtonDailyQuest");
		Assert.Equal("PLAY", Host.Commands.Find("ButtonDailyRace").GetComponentInChildren<TextMesh>().text);
		Tap("ButtonDailyRace");
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "loader_scene", 2f));

		DateTime midnight = DateTime.Today.AddDays(1);
		// lockTime must parse under InvariantCulture as the next midnight, whatever culture was
		// current when it was saved.
		Assert.Equal(midnight, DateTime.Parse(PlayerPrefs.GetString("lockTime"), CultureInfo.InvariantCulture));
		// Exactly one reminder is expected, id 2, at 9:00 on the day the lock ends.
		Notifications.Scheduled reminder = Notifications.scheduled.Single();
		Assert.Equal(2, reminder.id);
		Assert.Equal(midnight.AddHours(9), reminder.when);
		Assert.Equal(Global.PlayModeType.daily_race, Global.playModeType);
		Assert.Contains(Global.sceneToLoad, new[] { "Hawaii_Final", "Desert" });

		// The device's language changes before the next start: the lock still counts down.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Restart();
		OpenMenu();
		Tap("ButtonDailyQuest");
		StandIn.Run(0.5f);
		// After the restart under en-US, the button shows an hh:mm:ss countdown instead of PLAY.
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Host.Commands.Find("ButtonDailyRace").GetComponentInChildren<TextMesh>().text);
	}

	[Fact]
	public void ModeSelectShowsBestScoresAndTheProfileShowsStoredStats()
	{
		PlayerPrefs.SetInt("scoreOneWay", 1200);
		PlayerPrefs.SetInt("scoreTwoWay", 900);
		PlayerPrefs.SetInt("scoreTime", 700);
		PlayerPrefs.SetFloat("distanceTravelled", 12.345f);
		PlayerPrefs.SetInt("crashesTotal", 4);
		OpenMenu();
		OpenModeSelect();
		Assert.Equal("1200", Text("OneWayBest").text);
		Assert.Equal("900", Text("TwoWayBest").text);
		Assert.Equal("700", Text("DailyRaceBest").text);
		Tap("ButtonTwoWay");
		Tap("ButtonDesert");
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "Desert", 2f));

		// The race records COMPACT as the favourite car, which the profile shows later.
		Assert.Equal("COMPACT", Global.FavouriteCarName);

		Restart();
		Boot();
		// The board holds only the player's 250, so Row1 is the player's own row and opens the
		// profile.
		GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.TwoWay, 250);
		StandIn.Run(5f);
		Tap("Row1");
		StandIn.Run(0.5f);
		Assert.Equal("PLAYER", Text("ProfileNickname").text);
		Assert.NotNull(Host.Commands.Find("ProfileAvatar").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal("COMPACT", Text("ProfileFavouriteCar").text);
		// The expected text is built with the same current-culture format, so 12.345 shows as 12.3
		// with the local decimal separator.
		Assert.Equal(12.3f.ToString("0.0 km"), Text("ProfileTotalDistance").text);
		Assert.Equal("4", Text("ProfileTotalCrashes").text);
		// The first Escape closes the profile, and the second reaches the quit popup.
		Escape();
		Assert.False(Shown("PlayerProfile"));
		Escape();
		Assert.True(Shown("PopupTwoButtons"));
	}

	[Fact]
	public void OptionsAreStoredAppliedAndRestoredAtTheNextStart()
	{
		OpenMenu();
		Tap("ButtonOptions");
		StandIn.Step();
		// Music at -100 gives 0.25. Sound at +400 stops at 1. Traffic at -200 reaches 0 percent.
		Host.Commands.Drag("MusicButton", -100f, 0f);
		Host.Commands.Drag("SoundButton", 400f, 0f);
		Host.Commands.Drag("TrafficButton", -200f, 0f);
		Tap("ButtonTouch");
		Tap("ButtonAuto");
		Assert.Equal(0.25f, SoundManager.instance.musicVolume, 3);
		Assert.Equal(1f, SoundManager.instance.soundVolume, 3);
		// "P0" formats with the current culture's percent pattern.
		Assert.Equal(0f.ToString("P0"), Text("TrafficValue").text);
		Assert.True(Shown("TouchChosen"));
		Assert.False(Shown("TiltChosen"));
		Assert.Equal(1, PlayerPrefs.GetInt("steering", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("acceleration", 0));

		// After Restart, the music volume, the knob position and the Auto choice come back.
		Restart();
		OpenMenu();
		Assert.Equal(0.25f, SoundManager.instance.musicVolume, 3);
		Tap("ButtonOptions");
		StandIn.Step();
		Assert.Equal(-100f, Host.Commands.Find("MusicButton").transform.position.x, 2);
		Assert.True(Shown("AutoChosen"));
	}

	[Fact]
	public void SocialButtonsNeedTheNetworkAndSignInFirst()
	{
		OpenMenu();
		// Offline, the leaderboards button only shows the NO INTERNET popup.
		Host.Commands.Net(false);
		Tap("ButtonLeaderboards");
		Assert.Equal("NO INTERNET", Text("PopupText").text);
		Tap("ButtonPopupOne");
		Assert.False(Shown("PopupOneButton"));
		Host.Commands.Net(true);

		Tap("ButtonOptions");
		// After logging out in Options, the achievements button must sign in again before the list
		// shows.
		Tap("ButtonLogOut");
		Assert.False(Social.localUser.authenticated);
		Tap("ButtonBack");
		Tap("ButtonAchievements");
		StandIn.Run(1f);
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(1, PlayGamesPlatform.AchievementsUIShown);
	}
}
