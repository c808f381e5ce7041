using System.Globalization;
using System.Reflection;
using com.tb.connectiontypecheck;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from clean state: engine reset, PlayerPrefs empty, stand-in switches and the
/// game's statics that live across scenes back to their start values.
/// </summary>
public abstract class GameTest
{
	private static bool registered;

	protected GameTest()
	{
		StandIn.Reset();
		PlayerPrefs.DeleteAll();
		// The game keeps dates in the invariant culture; tests that change the device's language
		// change it for themselves alone.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (!registered)
		{
			Host.Scenes.Register();
			registered = true;
		}
		AdsStandIn.Reset();
		Unibiller.Reset();
		PlayGamesPlatform.ResetStandIn();
		MainActivity.ResetStandIn();
		SwrveSDK.Records.Clear();
		Notifications.scheduled.Clear();
		typeof(MenuController).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Global.playModeType = Global.PlayModeType.one_line;
		Global.sceneType = Global.SceneType.suburbs;
		Global.loaderDone = Global.garageFirst = Global.shopFirst = Global.noAds = Global.showInGameAd = false;
		CarsData.carsInfo = null;
		UpdateRewards.s_UpdateChecked = false;
		ShowResultsOrVideo.s_GameplayCounter = 0;
		ReviveWindow.s_CanRevive = true;
	}

	/// <summary>
	/// Starts the game as the player does, with the privacy notice already accepted, and runs until
	/// the loader is done.
	/// </summary>
	protected static void Boot()
	{
		PlayerPrefs.SetInt("privacyAccepted", 1);
		StandIn.LoadScene("Loader");
		Assert.True(StandIn.RunUntil(() => Global.loaderDone, 30f));
	}

	/// <summary>
	/// Boots with the daily bonus claimed today and the sign-in prompt answered, so the main menu and
	/// its boards are up.
	/// </summary>
	internal static void OpenMenu()
	{
		PlayerPrefs.SetString("dailyLastDate", System.DateTime.Now.ToString());
		PlayerPrefs.SetInt("gpsLogin", 1);
		Boot();
		StandIn.Run(5f);
	}

	/// <summary>
	/// Boots, then the race scene as StartGame leaves it: mode chosen, spawn table and traffic density
	/// built (traffic 0: none of its own), then one frame.
	/// </summary>
	protected static PlayerCarControl Race(Global.PlayModeType mode, float traffic = 0f)
	{
		Global.loaderDone = false;
		Boot();
		Global.playModeType = mode;
		Global.sceneToLoad = "Hawaii_Final";
		PlayerPrefs.SetFloat("traffic", traffic);
		TSVManager.instance.CreateSpawnCarsTable();
		TSVManager.instance.CreateDifficultyData();
		StandIn.LoadScene("Hawaii_Final");
		StandIn.Step();
		return GameController.instance.playerObj;
	}

	/// <summary>
	/// From the main menu: PLAY, the garage's PLAY, ONE WAY, SUBURBS, until the race runs.
	/// </summary>
	internal static void OneWayRaceFromTheMenu()
	{
		MenuTests.OpenModeSelect();
		Tap("ButtonOneWay");
		Tap("ButtonSuburbs");
		Assert.True(StandIn.RunUntil(() => GameController.instance != null, 3f));
	}

	protected static void Tap(string name)
	{
		Host.Commands.Tap(name);
	}

	protected static TextMesh Text(string name)
	{
		return Host.Commands.Find(name).GetComponent<TextMesh>();
	}
}
