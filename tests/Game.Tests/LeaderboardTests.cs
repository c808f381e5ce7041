/*
 * Drives the main menu's leaderboard panel with rows seeded on PlayGamesPlatform and checks what
 * its nine rows show. Row and Rows read the TextMesh text of a named child under Row1 to Row9.
 * Shown counts a name as shown when Host.Commands.Find returns an object. Each test seeds scores
 * or PlayerPrefs, opens the menu, advances with StandIn and then compares the comma-joined row
 * texts, the selection marker, tabs or popups. The cases cover the player's rank window, cached
 * boards, the weekly reset, paging, timeouts and sign-in.
 */
using System;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest
{
	/// <summary>
	/// Board id whose rows show on the first tab (Tab0) in these tests.
	/// </summary>
	const string TwoWay = "LEADERBOARD_ID_TWO_WAY";

	/// <summary>
	/// The result of Find is dereferenced directly, so a missing RowN throws
	/// NullReferenceException. A missing child fails later, in the caller's GetComponent.
	/// </summary>
	static Transform Row(int i, string child)
	{
		return Host.Commands.Find("Row" + i).transform.FindChild(child);
	}

	internal static string Rows(string child)
	{
		// The result always has nine entries, one for each of rows 1 to 9. Expected strings
		// therefore list empty rows too, as "NONE" names and "-" positions.
		return string.Join(",", Enumerable.Range(1, 9).Select(i => Row(i, child).GetComponent<TextMesh>().text));
	}

	static bool Shown(string name)
	{
		return Host.Commands.Find(name) != null;
	}

	[Fact]
	public void SignedInPlayerSeesTheWeeklyBoardWithTheirRowSelectedAndOpensTheirProfile()
	{
		PlayGamesPlatform.AddRow(TwoWay, "ann", "Ann", 300);
		PlayGamesPlatform.AddRow(TwoWay, "cat", "Cat", 100);
		// Ann's 300 and Cat's 100 bracket the player's 250, which puts the player on rank 2. A
		// claim dated now keeps PaneDaily closed, as MenuRulesTests shows for a claim made today.
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
		Boot();
		GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.TwoWay, 250);
		StandIn.Run(5f);

		Assert.True(Shown("Tab0"));
		Assert.Equal("ANN - 300,PLAYER - 250,CAT - 100,NONE,NONE,NONE,NONE,NONE,NONE", Rows("name_txt"));
		Assert.Equal("1,2,3,-,-,-,-,-,-", Rows("position_txt"));
		// Only the player's own row carries the selection marker.
		Assert.True(Row(2, "selection").gameObject.activeSelf);
		Assert.False(Row(1, "selection").gameObject.activeSelf);
		Assert.NotNull(Row(1, "avatar_img").GetComponent<SpriteRenderer>().sprite);
		// The loaded avatar also stays in AvatarsCache under the id "ann".
		Assert.NotNull(AvatarsCache.Instance.GetAvatar("ann"));

		Tap("Row2");
		StandIn.Run(0.5f);
		Assert.Equal("PLAYER", Text("ProfileNickname").text);
	}

	[Theory]
	[InlineData(6, "1,2,3,4,5,6,7,8,9", 6)]
	[InlineData(10, "1,2,3,7,8,9,10,11,12", 7)]
	public void TopNineWhenThePlayerRanksOneToSixElseTopThreeAndSixAround(int rank, string ranks, int selected)
	{
		for (int i = 1; i <= 20; i++)
		{
			// Twenty rivals, p1 to p20, score from 990 down to 800 in steps of 10.
			PlayGamesPlatform.AddRow(TwoWay, "p" + i, "P" + i, 1000 - 10 * i);
		}
		// The player scores 5 above the rival at that rank. Rank 6 gives 945, between p5 (950) and
		// p6 (940), so the player is sixth. Rank 10 gives 905, so the player is tenth.
		PlayGamesPlatform.AddRow(TwoWay, PlayGamesPlatform.PlayerId, PlayGamesPlatform.PlayerName, 1005 - 10 * rank);
		OpenMenu();

		// For rank 6 the top nine show, with the player in row 6. For rank 10 the rows show ranks
		// 1 to 3 and then 7 to 12, which puts the player in row 7.
		Assert.Equal(ranks, Rows("position_txt"));
		// Single throws unless exactly one row is selected.
		Assert.Equal(selected, Enumerable.Range(1, 9).Single(i => Row(i, "selection").gameObject.activeSelf));
	}

	[Fact]
	public void PanelSlidesAwayWhenTheGarageOpensDuringItsSlideIn()
	{
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
		Boot();
		StandIn.Run(3.5f);
		// Play is tapped while the panel is still sliding in. The panel must still end at y 800,
		// the height MenuTests reads whenever the main menu is not open.
		Tap("ButtonPlay");
		StandIn.Run(2f);

		Assert.Equal(800f, Host.Commands.Find("Leaderboard").transform.localPosition.y);
	}

	[Fact]
	public void MenuReloadedAfterARaceShowsTheBoardFromTheSessionCache()
	{
		PlayGamesPlatform.AddRow(TwoWay, "ann", "Ann", 300);
		OpenMenu();
		// Bob's 900 would top the board, so his absence after the reload proves the rows came from
		// the session cache.
		PlayGamesPlatform.AddRow(TwoWay, "bob", "Bob", 900);

		StandIn.LoadScene("MainMenu");
		StandIn.Run(2f);

		Assert.StartsWith("ANN - 300,NONE", Rows("name_txt"));
	}

	[Fact]
	public void NamesWithTheCachesSeparatorsShowAgainFromTheCache()
	{
		// The name contains '_' and ';', the characters that stored rows use after each row and
		// between fields (as in "new;New;1;300_"). Paging away and back must show the name
		// unchanged.
		PlayGamesPlatform.AddRow(TwoWay, "ann_b", "Ann_B;C", 300);
		OpenMenu();

		Tap("Page1");
		Tap("Page0");
		StandIn.Run(1f);

		Assert.StartsWith("ANN_B;C - 300,NONE", Rows("name_txt"));
	}

	[Fact]
	public void QueuedRowShowsOnTheNextFrame()
	{
		OpenMenu();
		// Queue index 0 lands on Row1, and it is applied on the next frame, not during the call.
		LeaderboardUI.instance.AddFieldToUpdate(0, "ZED", 50, 1, true);
		StandIn.Step();

		Assert.Equal("ZED - 50", Row(1, "name_txt").GetComponent<TextMesh>().text);
		Assert.True(Row(1, "selection").gameObject.activeSelf);
	}

	[Fact]
	public void TapsLandOnlyOnScreenAndTheBoardsBlockerLeavesTheMainMenuFree()
	{
		OpenMenu();
		Tap("ButtonPlay");
		StandIn.Run(1.5f);
		// Once the menu has left, Row1 is off-screen, so the tap command throws ArgumentException
		// and no profile opens.
		Assert.Throws<ArgumentException>(() => Host.Commands.Run("tap Row1"));
		Assert.False(Shown("ProfileNickname"));

		Tap("ButtonLeaderboardArrow");
		StandIn.Run(1.5f);
		// Opening and closing the board with the arrow must remove its blocker, so Options on the
		// main menu still takes taps.
		Tap("ButtonLeaderboardArrow");
		StandIn.Run(1.5f);
		Assert.False(Shown("LeaderboardBlocker"));
		Tap("ButtonBack");
		StandIn.Run(1.5f);
		Tap("ButtonOptions");
		Assert.True(Shown("PaneOptions"));
	}

	[Fact]
	public void PageDotsOpenTheirModesBoardAndAvatarsOutliveARace()
	{
		PlayGamesPlatform.AddRow(TwoWay, "ann", "Ann", 300);
		// The one-way board shows on the second tab, Tab1.
		PlayGamesPlatform.AddRow("LEADERBOARD_ID_ONE_WAY", "bob", "Bob", 200);
		OpenMenu();
		OneWayRaceFromTheMenu();
		Tap("PauseButton");
		Tap("Quit");
		StandIn.Run(5f);
		// After a race and a quit, the board and Ann's avatar are still shown.
		Assert.StartsWith("ANN - 300,NONE", Rows("name_txt"));
		Assert.NotNull(Row(1, "avatar_img").GetComponent<SpriteRenderer>().sprite);

		Tap("Page1");
		StandIn.Run(1f);
		Assert.True(Shown("Tab1"));
		Assert.StartsWith("BOB - 200,NONE", Rows("name_txt"));
	}

	[Fact]
	public void SwipingPagesTheModesAndWrapsAroundAndAQuickTapStays()
	{
		OpenMenu();

		// A +200 drag from the first tab wraps to the last tab, Tab2. A -200 drag comes back to
		// Tab0.
		Host.Commands.Drag("LeaderboardRows", 200f, 0f);
		StandIn.Run(1f);
		Assert.True(Shown("Tab2"));
		Assert.False(Shown("Tab0"));

		Host.Commands.Drag("LeaderboardRows", -200f, 0f);
		StandIn.Run(1f);
		Assert.True(Shown("Tab0"));

		// A touch and release at one point, one frame apart, must not change the page.
		StandIn.Touch(0, StandIn.ScreenPoint(Host.Commands.Find("LeaderboardRows")));
		StandIn.Step();
		StandIn.Release(0);
		StandIn.Step();
		StandIn.Run(1f);
		Assert.True(Shown("Tab0"));
	}

	[Theory]
	[InlineData(-1, "NEW - 300")]
	[InlineData(1, "OLD - 100")]
	public void LastWeekTakesTheStoredCurrentWeekOncePastTheResetDeadline(int days, string shown)
	{
		// With a deadline one day past (-1), the stored current week becomes last week, so NEW
		// shows. With a deadline still ahead (+1), the stored last week, OLD, shows.
		PlayerPrefs.SetString("timeToReset", DateTime.Now.AddDays(days).ToString());
		PlayerPrefs.SetString("currentWeek0", "new;New;1;300_");
		PlayerPrefs.SetString("lastWeek0", "old;Old;1;100_");
		OpenMenu();

		Tap("ButtonLastWeek");
		StandIn.Run(0.5f);

		Assert.StartsWith(shown + ",NONE", Rows("name_txt"));
	}

	[Fact]
	public void TheResetDeadlineSavedInOneLanguageIsReadInAnother()
	{
		OpenMenu();
		// The deadline is written while de-DE is current and read under en-US after Restart.
		// ButtonCurrentWeek showing means the last-week view opened.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Tap("ButtonPlay");
		StandIn.Run(1.5f);
		Tap("ButtonBack");
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		MenuTests.Restart();
		OpenMenu();
		Tap("ButtonLastWeek");
		StandIn.Run(0.5f);
		Assert.True(Shown("ButtonCurrentWeek"));
	}

	[Fact]
	public void EmptyBoardAnsweredInTimeShowsNoTimeout()
	{
		OpenMenu();
		// A board that is answered but empty must not trip the timeout, even 10 s later.
		StandIn.Run(10f);
		Assert.False(Shown("TimeoutText"));
		Assert.Equal("NONE", Row(1, "name_txt").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void UnansweredRequestTimesOutAndRetryLoadsTheBoard()
	{
		PlayGamesPlatform.AddRow(TwoWay, "ann", "Ann", 300);
		// With requests left unanswered, the timeout text is absent at first and appears after 10
		// s.
		PlayGamesPlatform.AnswerRequests = false;
		OpenMenu();
		Assert.False(Shown("TimeoutText"));
		StandIn.Run(10f);
		Assert.True(Shown("TimeoutText"));

		PlayGamesPlatform.AnswerRequests = true;
		Tap("ButtonRetry");
		StandIn.Run(0.5f);

		Assert.False(Shown("TimeoutText"));
		Assert.StartsWith("ANN - 300", Rows("name_txt"));
	}

	[Fact]
	public void OfflineSignInShowsThePopupAndReconnectSignsInLater()
	{
		PlayGamesPlatform.AddRow(TwoWay, "ann", "Ann", 300);
		Host.Commands.Net(false);
		OpenMenu();
		Assert.True(Shown("ReconnectText"));

		Tap("ButtonReconnect");
		// Reconnecting while still offline only shows the connection popup. ReconnectText stays
		// until a reconnect succeeds online.
		Assert.StartsWith("PLEASE CHECK YOUR CONNECTION", Host.Commands.Find("PopupOneButton").GetComponentInChildren<TextMesh>().text);
		Tap("ButtonPopupOne");
		Assert.True(Shown("ReconnectText"));

		Host.Commands.Net(true);
		Tap("ButtonReconnect");
		StandIn.Run(0.5f);
		Assert.StartsWith("ANN - 300", Rows("name_txt"));
	}

	[Fact]
	public void AchievementsButtonSignsInFirstThenShowsTheList()
	{
		// Sign-in is refused while the menu opens, so the player starts signed out.
		PlayGamesPlatform.SignInAllowed = false;
		OpenMenu();
		PlayGamesPlatform.SignInAllowed = true;

		Tap("ButtonAchievements");
		// One Step is enough to sign in and open the achievements list exactly once.
		StandIn.Step();

		Assert.True(GPSManager.instance.IsLoggedIn());
		Assert.Equal(1, PlayGamesPlatform.AchievementsUIShown);
	}
}
