using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Game-wide state shared between scenes: chosen mode and map, loader flags and a few counters kept
/// in PlayerPrefs.
/// </summary>
public class Global
{
	public enum PlayModeType
	{
		normal,
		one_line,
		two_line,
		daily_race
	}

	public enum SceneType
	{
		suburbs,
		desert,
		snow,
		night_city
	}

	/// <summary>
	/// World units per second at 100 km/h.
	/// </summary>
	private const float speed100kmh = 6.34f;

	public static PlayModeType playModeType = PlayModeType.one_line;
	public static SceneType sceneType = SceneType.suburbs;
	public static string sceneToLoad;
	public static AsyncOperation loadingOperation;

	public static bool loaderDone = false;
	public static bool garageFirst = false;
	public static bool shopFirst = false;
	public static bool noAds = false;
	public static bool showInGameAd = false;
	public static int dailyReward;

	/// <summary>
	/// Ads are off while a screen suppresses them (noAds) or once ad removal was bought.
	/// </summary>
	public static bool CanShowAds
	{
		get { return !noAds && PlayerPrefs.GetInt("noAds", 0) == 0; }
	}

	public static int SessionsCount
	{
		get { return PlayerPrefs.GetInt("sessionsCount", 0); }
	}

	public static int RacesPlayed
	{
		get { return PlayerPrefs.GetInt("racesPlayed", 0); }
	}

	public static string FavouriteCarName
	{
		get { return PlayerPrefs.GetString("favouriteCar", string.Empty); }
	}

	public static float GetUnitySpeed(float speedKmh)
	{
		return speedKmh / 100f * speed100kmh;
	}

	public static void IncreaseRacesPlayed()
	{
		PlayerPrefs.SetInt("racesPlayed", RacesPlayed + 1);
	}

	/// <summary>
	/// Called once per start by the Loader: counts the session and stores the time of activity. A
	/// stored time later than now is kept, so MenuController.showDaily sees the clock was set back.
	/// </summary>
	public static void SetLastActivity()
	{
		PlayerPrefs.SetInt("sessionsCount", SessionsCount + 1);
		DateTime lastActivity;
		if (DateTime.TryParse(PlayerPrefs.GetString("lastActivity", string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.None, out lastActivity) && lastActivity > DateTime.Now)
		{
			return;
		}
		PlayerPrefs.SetString("lastActivity", DateTime.Now.ToString(CultureInfo.InvariantCulture));
	}
}
