/*
 * Plays races through the end-of-race flow: wreck, revive offer, results, reward count-up, ads,
 * and saved scores and stats. Wreck puts a slow sedan just ahead of the player's car. EndRace ends
 * timed modes by running out raceTime and lives modes by a wreck and SkipRevive. Board reads the
 * player's weekly score back from PlayGamesPlatform. Tests start a race, end it, then check
 * windows, PlayerPrefs, AdsStandIn.Shown, PlayGamesPlatform and SwrveSDK records. Some set private
 * statics or TSV settings by reflection, and the rotation test restores its setting in finally.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

public class RaceEndTests : GameTest
{
	/// <summary>
	/// Runs into a slow car ahead in the player's lane; the revive window opens a second later.
	/// </summary>
	private static void Wreck()
	{
		PlayerCarControl car = GameController.instance.playerObj;
		// The player closes at 90 on a car only 1.65 ahead, so the hit comes well inside the 1.5 s
		// run.
		car.currentSpeed = 100f;
		TrafficCar traffic = CreationHelper.Spawn<TrafficCar>("Traffic/Sedan", car.transform.position + new Vector3(1.65f, 0f, 0f));
		traffic.track = 3;
		traffic.currentSpeed = 10f;
		StandIn.Run(1.5f);
	}

	/// <summary>
	/// Lives modes end on a wreck and a skipped revive, timed modes when the time runs out.
	/// </summary>
	private static void EndRace()
	{
		// A positive raceTime marks a timed mode. Leaving 0.1 s and running 0.2 s lets it expire.
		if (GameController.instance.raceTime > 0f)
		{
			GameController.instance.raceTime = 0.1f;
			StandIn.Run(0.2f);
			return;
		}
		Wreck();
		Tap("SkipRevive");
	}

	private static long Board(string id)
	{
		// best stays 0 if the callback never runs.
		long best = 0;
		PlayGamesPlatform.Instance.LoadScores(id, LeaderboardStart.TopScores, 9, LeaderboardCollection.Public, LeaderboardTimeSpan.Weekly, d => best = d.PlayerScore.value);
		// One Step lets the callback deliver before best is returned.
		StandIn.Step();
		return best;
	}

	[Fact]
	public void WreckThenWatchingTheVideoRevivesAndTheRaceGoesOn()
	{
		PlayerCarControl car = Race(Global.PlayModeType.normal);
		Wreck();
		Assert.True(Host.Commands.Find("ReviveWindow").activeSelf);
		Assert.True(Host.Commands.Find("BrokenGlass").activeSelf);
		Assert.Equal("5", Text("ReviveCounter").text);

		Tap("Revive");
		StandIn.Step();
		// Reviving shows a rewarded video and then a countdown from 3. After 3.2 s the race goes
		// on, distance grows and no result window appears.
		Assert.Contains("rewarded", AdsStandIn.Shown);
		Assert.Null(Host.Commands.Find("ReviveWindow"));
		Assert.Null(Host.Commands.Find("BrokenGlass"));
		Assert.Equal("3", Text("CountDown").text);
		StandIn.Run(3.2f);
		Assert.Null(Host.Commands.Find("CountDown"));
		Assert.False(GameController.instance.gameOver);
		Assert.False(GameController.instance.carResetting);
		float distance = GameController.instance.distanceTravelled;
		StandIn.Run(2f);
		Assert.True(GameController.instance.distanceTravelled > distance);
		Assert.Null(Host.Commands.Find("ResultWindow"));
	}

	[Fact]
	public void WreckThenSkipCountsTheRewardsUpCreditsThemOnceAndOpensTheGarage()
	{
		Race(Global.PlayModeType.normal);
		Wreck();
		GameController game = GameController.instance;
		// These values are set before the skip so the results are computed from them.
		game.distanceTravelled = 2350f;
		game.playerObj.overTaked = 3;
		game.over100Time = 10f;
		game.oppositeDirectionTime = 5f;
		Tap("SkipRevive");
		StandIn.Step();
		Assert.True(Host.Commands.Find("ResultWindow").activeSelf);
		Assert.Null(Host.Commands.Find("Garage"));
		Assert.Equal("2350 m", Text("DistanceText").text);

		// 235 for the distance, 45 for 3 overtakes, 6 for 10 s over 100, 5 for 5 s wrong way.
		Assert.True(StandIn.RunUntil(() => Host.Commands.Find("Garage") != null, 10f));
		Assert.Equal("235", Text("DistanceMoney").text);
		Assert.Equal("291", Text("TotalMoney").text);
		// ResultMoney is the starting 1000 plus the 291 total. Two seconds later the shop holds
		// the same 1291, so the reward is credited once.
		Assert.Equal("1291", Text("ResultMoney").text);
		StandIn.Run(2f);
		Assert.Equal(1291m, ShopManager.instance.GetMoney());

		Tap("Garage");
		StandIn.Run(1f);
		Assert.Equal("MainMenu", StandIn.LoadedScene);
		// Garage returns to MainMenu with garageFirst cleared and the garage pane open.
		Assert.False(Global.garageFirst);
		Assert.True(Host.Commands.Find("PaneGarage").activeSelf);
	}

	[Fact]
	public void ReviveIsOfferedOncePerGame()
	{
		Race(Global.PlayModeType.normal);
		Wreck();
		Tap("Revive");
		StandIn.Run(4f);
		// A second wreck in the same game goes straight to results.
		Wreck();
		StandIn.Step();
		Assert.Null(Host.Commands.Find("ReviveWindow"));
		Assert.True(Host.Commands.Find("ResultWindow").activeSelf);

		Assert.True(StandIn.RunUntil(() => Host.Commands.Find("RaceAgain") != null, 10f));
		Tap("RaceAgain");
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "loader_scene", 1f));
		// RaceAgain passes through loader_scene into a new game, which offers a revive again.
		Assert.True(StandIn.RunUntil(() => StandIn.LoadedScene == "Hawaii_Final", 3f));
		StandIn.Step();
		Wreck();
		Assert.True(Host.Commands.Find("ReviveWindow").activeSelf);
	}

	[Fact]
	public void PauseStopsTheRaceAndQuitReportsItAndGoesToTheMenu()
	{
		Race(Global.PlayModeType.one_line);
		Tap("PauseButton");
		Assert.True(Host.Commands.Find("PausePane").activeSelf);
		// Pause sets timeScale to 0, and Resume sets it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Tap("Resume");
		Assert.Null(Host.Commands.Find("PausePane"));
		Assert.Equal(1f, Time.timeScale);
		Tap("PauseButton");
		// Enough games for the in-game interstitial, which the menu shows on the way back.
		typeof(MenuController).GetField("firstTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.gameCount = 3;
		Tap("Quit");
		StandIn.Run(1f);
		Assert.Equal("MainMenu", StandIn.LoadedScene);
		// Quitting adds to s_RacesQuitTotal.
		Assert.True(PlayerPrefs.GetInt("s_RacesQuitTotal") > 0);
		Assert.Contains("interstitial:ingame", AdsStandIn.Shown);
	}

	[Fact]
	public void ResultsShopWithTheInGameInterstitialDueOpensTheShopNotTheMenu()
	{
		Race(Global.PlayModeType.one_line);
		EndRace();
		Assert.True(StandIn.RunUntil(() => Host.Commands.Find("Shop") != null, 15f));
		typeof(MenuController).GetField("firstTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		MIVEFEN.MoPubLib.AdManagerBase<AdManager>.gameCount = 3;
		AdsStandIn.Shown.Clear();
		// With the interstitial due, the Shop button shows it and then opens PaneShop, not the
		// main menu.
		Tap("Shop");
		StandIn.Run(4f);
		Assert.Contains("interstitial:ingame", AdsStandIn.Shown);
		Assert.NotNull(Host.Commands.Find("PaneShop"));
		Assert.Null(Host.Commands.Find("PaneMainMenu"));
	}

	[Fact]
	public void WithoutAVideoTheWreckGoesStraightToResults()
	{
		Race(Global.PlayModeType.two_line);
		// With no video available, no revive is offered.
		AdsStandIn.Fill = false;
		Wreck();
		StandIn.Step();
		Assert.Null(Host.Commands.Find("ReviveWindow"));
		Assert.True(Host.Commands.Find("ResultWindow").activeSelf);
	}

	[Theory]
	[InlineData(0, 2, 0, true)]
	[InlineData(1, 2, 0, false)]
	[InlineData(0, 1, 0, false)]
	[InlineData(0, 2, 1, false)]
	public void InterstitialBeforeResultsFollowsTheRotationSessionsAndNoAds(int racesBefore, int session, int noAds, bool shown)
	{
		// Only the first row shows the interstitial. Each other row changes one input: a race
		// already played, session 1, or noAds set.
		PlayerPrefs.SetInt("sessionsCount", session - 1);
		PlayerPrefs.SetInt("noAds", noAds);
		ShowResultsOrVideo.s_GameplayCounter = racesBefore;
		Race(Global.PlayModeType.one_line);
		EndRace();
		// Settings.tsv: session counter 2, rotation 3, start 1 (races 1, 4, 7).
		Assert.Equal(shown, AdsStandIn.Shown.Contains("interstitial:ingame"));
		StandIn.Step();
		Assert.True(Host.Commands.Find("ResultWindow").activeSelf);
	}

	[Fact]
	public void RotationOfOneShowsTheInterstitialOnEveryRaceAfterTheStart()
	{
		// The private settings dictionary of TSVManager's shared instance is changed in place, so
		// finally puts back "3" for later tests.
		Dictionary<string, string> settings = (Dictionary<string, string>)typeof(TSVManager).GetField("settings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TSVManager.instance);
		settings["IngameRotationCounter"] = "1";
		try
		{
			List<bool> shown = new List<bool>();
			for (int race = 1; race <= 3; race++)
			{
				AdsStandIn.Shown.Clear();
				Race(Global.PlayModeType.one_line);
				EndRace();
				shown.Add(AdsStandIn.Shown.Contains("interstitial:ingame"));
			}
			// With a rotation of 1, the first race still shows nothing and each later race shows
			// the interstitial.
			Assert.Equal(new[] { false, true, true }, shown);
		}
		finally
		{
			settings["IngameRotationCounter"] = "3";
		}
	}

	/// <summary>
	/// One-way 500 is beaten and becomes 600. Two-way keeps 700. Daily 500 becomes 600. Free ride 0
	/// becomes 600 and has no board. The beat event is sent only when the saved value changes.
	/// </summary>
	[Theory]
	[InlineData(Global.PlayModeType.one_line, "scoreOneWay", "LEADERBOARD_ID_ONE_WAY", 500, 600)]
	[InlineData(Global.PlayModeType.two_line, "scoreTwoWay", "LEADERBOARD_ID_TWO_WAY", 700, 700)]
	[InlineData(Global.PlayModeType.daily_race, "scoreTime", "LEADERBOARD_ID_TIME", 500, 600)]
	[InlineData(Global.PlayModeType.normal, "scoreFreeRide", null, 0, 600)]
	public void BestScoreIsSavedPerModeOnlyWhenBeaten(Global.PlayModeType mode, string key, string board, int stored, int best)
	{
		PlayerPrefs.SetInt(key, stored);
		Race(mode);
		GameController.instance.score = 600f;
		EndRace();
		StandIn.Run(1f);
		Assert.Equal(best, PlayerPrefs.GetInt(key));
		Assert.Equal(best != stored, SwrveSDK.Records.Any(r => r.Kind == "user" && r.Payload.ContainsKey("session_beat_highscore_" + mode)));
		if (board != null)
		{
			// Each board reports 600, even in the two-way row, where 700 stays saved locally.
			Assert.Equal(600, Board(board));
		}
	}

	/// <summary>
	/// A one-way race from the menu that ends on its time with that score, up to the result buttons.
	/// </summary>
	private static void OneWayRaceToResults(float score)
	{
		OneWayRaceFromTheMenu();
		GameController.instance.score = score;
		EndRace();
		// Up to 15 s is allowed for the count-up to reach the Garage button.
		Assert.True(StandIn.RunUntil(() => Host.Commands.Find("Garage") != null, 15f));
	}

	[Fact]
	public void MenuAfterARaceShowsTheReportedScoreAndGarageThenPlayOpensTheModeChoice()
	{
		PlayGamesPlatform.AddRow("LEADERBOARD_ID_ONE_WAY", "ann", "Ann", 300);
		OpenMenu();
		// A -200 drag pages to the one-way tab.
		Host.Commands.Drag("LeaderboardRows", -200f, 0f);
		StandIn.Run(1f);
		Assert.StartsWith("ANN - 300,NONE", LeaderboardTests.Rows("name_txt"));

		OneWayRaceToResults(600f);
		Tap("Menu");
		StandIn.Run(5f);
		// The menu after the race shows the reported 600 above Ann.
		Assert.StartsWith("PLAYER - 600,ANN - 300,NONE", LeaderboardTests.Rows("name_txt"));

		OneWayRaceToResults(100f);
		Tap("Garage");
		StandIn.Run(1f);
		Tap("ButtonGaragePlay");
		Assert.NotNull(Host.Commands.Find("ButtonOneWay"));
	}

	[Fact]
	public void DailyRaceResultsCreditTheCollectedCash()
	{
		// The player drives at 120 behind a sedan doing 50 in track 2. Starting from 1000, the
		// collected $50 shows as +$50 and leaves 1050.
		PlayerPrefs.SetInt("doubleMoney", 1);
		PlayerCarControl car = Race(Global.PlayModeType.daily_race);
		car.currentSpeed = 120f;
		TrafficCar traffic = CreationHelper.Spawn<TrafficCar>("Traffic/Sedan", new Vector3(car.transform.position.x + 3f, 0f, GameController.instance.tracks[2].Center()));
		traffic.track = 2;
		traffic.currentSpeed = 50f;
		StandIn.Run(2f);
		EndRace();
		StandIn.Step();
		Assert.Equal("+$50", Text("DailyCash").text);
		Assert.Equal(1050m, ShopManager.instance.GetMoney());
		Assert.NotNull(Host.Commands.Find("Menu"));
		// A daily race offers Menu but no RaceAgain.
		Assert.Null(Host.Commands.Find("RaceAgain"));
	}

	[Fact]
	public void StatsAndAchievementsAreWrittenAtRaceEnd()
	{
		PlayerPrefs.SetFloat("distanceTravelled", 1.5f);
		PlayerPrefs.SetInt("crashesTotal", 2);
		PlayerPrefs.SetInt("nearMisses", 4);
		PlayerCarControl car = Race(Global.PlayModeType.two_line);
		Host.Commands.Hold("Gas", 5f);
		EndRace();
		float distance = GameController.instance.distanceTravelled;
		// Distance is saved in km: the stored 1.5 plus this race's metres divided by 1000.
		Assert.Equal(1.5f + distance / 1000f, PlayerPrefs.GetFloat("distanceTravelled"), 3);
		Assert.Equal(car.maxSpeedInGame, PlayerPrefs.GetFloat("maxSpeed"));
		// The wreck that ends this race raises crashes from 2 to 3. Near misses stay at 4.
		Assert.Equal(3, PlayerPrefs.GetInt("crashesTotal"));
		Assert.Equal(4, PlayerPrefs.GetInt("nearMisses"));
		// Speed 101 is reached but not 210, and the 5-overtakes achievement is not reached.
		Assert.Contains("ACHIEVEMENT_ID_SPEED_101:100", PlayGamesPlatform.Achievements);
		Assert.DoesNotContain("ACHIEVEMENT_ID_SPEED_210:100", PlayGamesPlatform.Achievements);
		Assert.DoesNotContain("ACHIEVEMENT_ID_OVERTAKES_5:100", PlayGamesPlatform.Achievements);
		Assert.Contains(SwrveSDK.Records, r => r.Kind == "user" && r.Payload.ContainsKey("races_finished_lifetime"));
	}
}
