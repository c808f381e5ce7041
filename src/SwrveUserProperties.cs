/*
 * Keeps race and car statistics for the player and pushes them to Swrve as user properties through
 * SwrveComponent.Instance.SDK. Lifetime totals and three ten-slot "last 10 races" arrays are
 * persisted in PlayerPrefs and loaded lazily by InitTotalValues, which each Report*Race method
 * calls first. Per-session counters and one-shot flags live only in static fields, so they restart
 * with each app run. UpdateUser later reads all of this and sends it as one batch, clearing the
 * one-shot values as it goes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// All state is static and shared by every caller, so the class keeps a single set of counters for
/// the whole app.
/// </summary>
public static class SwrveUserProperties
{
	#region Fields
	
	private static string s_SteeringChange = string.Empty;
	private static int s_RacesInSession = 0;
	private static int s_MostPopularCar = 0;
	private static bool s_IsNewRecord = false;
	private static int s_NewRecordScore = 0;

	/// <summary>
	/// Parallel ten-slot arrays used as a ring: at each slot index exactly one of the three holds 1
	/// once a race has been written there. They stay null until InitTotalValues runs, and
	/// UpdateUser sums them, so it depends on that call having happened first.
	/// </summary>
	private static int[] s_RacesFinishedLast10;
	private static int[] s_RacesRestartLast10;
	private static int[] s_RacesQuitLast10;

	private static int s_RacesFinishedInSession = 0;
	private static int s_RacesRestartInSession = 0;
	private static int s_RacesQuitInSession = 0;
	private static int s_RacesFinishedTotal = 0;
	private static int s_RacesRestartTotal = 0;
	private static int s_RacesQuitTotal = 0;

	/// <summary>
	/// Ring position of the most recent write; it is persisted by SaveArray, so the ring resumes at
	/// the same slot after a restart.
	/// </summary>
	private static int s_Last10Counter = 0;

	private static bool s_Initialized = false;
	#endregion
	#region Methods
	public static void InitTotalValues()
	{
		// The flag makes repeated calls cheap, so each Report method can call this
		// unconditionally.
		if( s_Initialized )
			return;
		
		s_RacesFinishedTotal = PlayerPrefs.GetInt("s_RacesFinishedTotal", 0);
		s_RacesQuitTotal = PlayerPrefs.GetInt("s_RacesQuitTotal", 0);
		s_RacesFinishedTotal = PlayerPrefs.GetInt("s_RacesFinishedTotal", 0);
		s_RacesRestartTotal = PlayerPrefs.GetInt("s_RacesRestartTotal", 0);
		s_Last10Counter = PlayerPrefs.GetInt("s_Last10Counter", 0);

		s_RacesFinishedLast10 = LoadArray("s_RacesFinishedLast10");
		s_RacesRestartLast10 = LoadArray("s_RacesRestartLast10");
		s_RacesQuitLast10 = LoadArray("s_RacesQuitLast10");

		s_Initialized = true;
	}

	#region RACES_STATISTIC
	public static void ReportFinishRace()
	{
		InitTotalValues();

		s_RacesInSession++;
		s_RacesFinishedInSession++;
		s_RacesFinishedTotal++;
		
		// The counter is advanced before writing, so a fresh counter of 0 writes slot 1 first.
		// When it is at 9, it becomes 10 and wraps to 0.
		if( ++s_Last10Counter >= 10 )
		{
			s_Last10Counter = 0;
		}
		
		// All three arrays are written at this slot so that it records only this race, overwriting
		// whatever result was there ten races ago.
		s_RacesFinishedLast10[s_Last10Counter] = 1;
		s_RacesRestartLast10[s_Last10Counter] = 0;
		s_RacesQuitLast10[s_Last10Counter] = 0;

		SaveArray("s_RacesFinishedLast10", s_RacesFinishedLast10);
		SaveArray("s_RacesRestartLast10", s_RacesRestartLast10);
		SaveArray("s_RacesQuitLast10", s_RacesQuitLast10);
		PlayerPrefs.SetInt("s_RacesFinishedTotal", s_RacesFinishedTotal);
	}
	
	public static void ReportRestartRace()
	{
		InitTotalValues();

		s_RacesInSession++;
		s_RacesRestartInSession++;
		s_RacesRestartTotal++;
		
		if( ++s_Last10Counter >= 10 )
		{
			s_Last10Counter = 0;
		}
		
		s_RacesRestartLast10[s_Last10Counter] = 1;
		s_RacesFinishedLast10[s_Last10Counter] = 0;
		s_RacesQuitLast10[s_Last10Counter] = 0;

		SaveArray("s_RacesRestartLast10", s_RacesRestartLast10);
		SaveArray("s_RacesFinishedLast10", s_RacesFinishedLast10);
		SaveArray("s_RacesQuitLast10", s_RacesQuitLast10);
		PlayerPrefs.SetInt("s_RacesRestartTotal", s_RacesRestartTotal);
	}
	
	public static void ReportRaceQuit()
	{
		InitTotalValues();

		s_RacesInSession++;
		s_RacesQuitInSession++;
		s_RacesQuitTotal++;	
		

		
		
		if( ++s_Last10Counter >= 10 )
		{
			s_Last10Counter = 0;
		}
		
		s_RacesFinishedLast10[s_Last10Counter] = 0;
		s_RacesRestartLast10[s_Last10Counter] = 0;
		s_RacesQuitLast10[s_Last10Counter] = 1;

		SaveArray("s_RacesQuitLast10", s_RacesQuitLast10);
		SaveArray("s_RacesFinishedLast10", s_RacesFinishedLast10);
		SaveArray("s_RacesRestartLast10", s_RacesRestartLast10);
		PlayerPrefs.SetInt("s_RacesQuitTotal", s_RacesQuitTotal);
	}
	#endregion //RACES_STATISTIC
	
	public static void SetSteering(string newSteering)
	{
		s_SteeringChange = newSteering;
	}
	
	public static void ReportRecord(int score)
	{
		s_IsNewRecord = true;
		s_NewRecordScore = score;
	}
	
	/// <summary>
	/// Adds the time to this car's stored display duration, then picks, among cars not yet
	/// available, the one with the largest accumulated duration. If none has a duration above 0,
	/// maxId stays 0.
	/// </summary>
	public static void ReportSessionDuration(int carID, float duration)
	{
		if (CarsData.HasAll) {
			s_MostPopularCar		= -1;
			return;
		}
		CarsData.carsInfo[carID].displayDuration += duration;
		CarsData.carsInfo[carID].Save();
		
		float maxDisplayDuration = 0.0f;
		int maxId = 0;
		
		// When the highest unlocked car is the last one, the scan starts at index 1; otherwise it
		// starts at the highest unlocked index.
		int start = CarsData.HighestUnlocked == CarsData.carsInfo.Length - 1 ? 1 : CarsData.HighestUnlocked;
		
		for (int i = start; i < CarsData.carsInfo.Length; i++)
		{
			if (!CarsData.carsInfo[i].available && CarsData.carsInfo[i].displayDuration > maxDisplayDuration)
			{
				maxDisplayDuration = CarsData.carsInfo[i].displayDuration;
				maxId = i;
			}	
		}
		s_MostPopularCar = maxId;
	}
	
	public static void UpdateOwnedCars()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("next_not_unlocked_car", 		CarName(CarsData.NextNotUnlocked) );
		dict.Add("highest_not_unlocked_car",	CarName(CarsData.HighestNotUnlocked));
		dict.Add("highiest_owned_car",			CarName(CarsData.HighestUnlocked));
		SwrveComponent.Instance.SDK.UserUpdate(dict);
	}
	
	public static void UpdateAffordNextCar()
	{
		var dict = new Dictionary<string, string>();
		// Example: price 500 and money 300 give missing 200. Money above the price clamps to 0,
		// and a NextNotUnlocked of 0 or less also gives 0.
		int missing = 
			(CarsData.NextNotUnlocked > 0) ? Mathf.Max(0, TSVManager.instance.GetCarPrice(CarsData.NextNotUnlocked) - (int)ShopManager.instance.GetMoney()) 
			: 0;
		
		// 2 means the last car is already unlocked, 1 means the next car is affordable, and 0
		// means money is short.
		int affordNextCar = 
			(CarsData.HighestUnlocked == CarsData.carsInfo.Length - 1) ? 2
			:
			missing == 0 ? 1
			: 0;
	
		dict.Add("can_afford_next_car", 			affordNextCar.ToString() );
		dict.Add("missing_X_soft_for_next_car", 	missing.ToString());
		dict.Add("monetization_soft_balance", 		ShopManager.instance.GetMoney().ToString());
		SwrveComponent.Instance.SDK.UserUpdate(dict);
	}
	
	public static void UpdateUserBalance()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("monetization_soft_balance", 		ShopManager.instance.GetMoney().ToString());
		dict.Add("session_car_balance", 		CarsData.OwnedCarsCount.ToString());
		CarInfo info = CarsData.carsInfo[CarsData.HighestUnlocked];
		dict.Add("current_car_upgrade_count", 		(info.speed + info.brake + info.lives).ToString());
		SwrveComponent.Instance.SDK.UserUpdate(dict);
	}
	
	public static void QuitTest()
	{
		SwrveComponent.Instance.SDK.NamedEvent("app_end.quit", null);
	}
	
	public static void UpdateCarUpgrades()
	{
		var dict = new Dictionary<string, string>();
		CarInfo info = CarsData.carsInfo[CarsData.HighestUnlocked];
		dict.Add("current_car_upgrade_count", 		(info.speed + info.brake + info.lives).ToString());
		SwrveComponent.Instance.SDK.UserUpdate(dict);
	}
	
	public static void UpdateUser()
	{
		var dict = new Dictionary<string, string>();
		// Steering and record values are sent once and then cleared, so they appear only in the
		// next UpdateUser after they change.
		if (!string.IsNullOrEmpty(s_SteeringChange))
		{
			dict.Add("steerings", s_SteeringChange);
			s_SteeringChange = string.Empty;
		}
		if (s_IsNewRecord)
		{
			dict.Add("session_beat_highscore_" + Global.playModeType.ToString(), s_NewRecordScore.ToString());
			s_IsNewRecord = false;
		}
		dict.Add("most_popular_car", MostPopularCar(s_MostPopularCar));
		dict.Add("races_played", s_RacesInSession.ToString());

		dict.Add("races_played_total", Global.RacesPlayed.ToString());

		dict.Add("races_fisnished_session", s_RacesFinishedInSession.ToString());
		dict.Add("races_restart_session", s_RacesRestartInSession.ToString());
		dict.Add("races_quit_session", s_RacesQuitInSession.ToString());

		dict.Add("races_finished_lifetime", s_RacesFinishedTotal.ToString());
		dict.Add("races_restart_lifetime", s_RacesRestartTotal.ToString());
		dict.Add("races_quit_lifetime", s_RacesQuitTotal.ToString());

		// Each rate is finished divided by finished plus restarted plus quit. For example, 3
		// finished, 1 restart and 0 quit give 0.75.
		dict.Add("races _finished_rate_session", 	((float)s_RacesFinishedInSession/(float)(s_RacesFinishedInSession+s_RacesRestartInSession+s_RacesQuitInSession)).ToString());
		dict.Add("races _finished_rate_lifetime",	((float)s_RacesFinishedTotal/(float)(s_RacesFinishedTotal+s_RacesRestartTotal+s_RacesQuitTotal)).ToString());

		// Sums over the ten ring slots, so this rate covers at most the last ten reported races.
		dict.Add("races _finished_rate_last_10_race", ((float)s_RacesFinishedLast10.Sum()/(float)(s_RacesFinishedLast10.Sum()+s_RacesRestartLast10.Sum()+s_RacesQuitLast10.Sum())).ToString());


		SwrveComponent.Instance.SDK.UserUpdate(dict);
	}
	
	private static string CarName(int id)
	{
		// An id of -1 is sent as "0". Otherwise, for example, id 2 becomes "2_Car3_3".
		if (id == -1)
			return "0";
		return string.Format("{0}_Car{1}_{2}", id, id + 1, id + 1);
	}
	
	private static string MostPopularCar(int id)
	{
		// Only ids above 0 are formatted. For 0, or the -1 set when all cars are owned, the number
		// itself is sent.
		if (id > 0)
			return string.Format("{0}_Car{1}_{2}", id, id + 1, id + 1);
		return id.ToString(); 
	}


	/// <summary>
	/// Writes values separated by ';' with a trailing separator, e.g. [1,0] becomes "1;0;". It also
	/// saves the ring counter on every call.
	/// </summary>
	private static void SaveArray(string prefName, int[] array)
	{
		string saveStr = string.Empty;
		foreach(int i in array)
		{
			saveStr += i + ";";
		}
		PlayerPrefs.SetString(prefName, saveStr);
		PlayerPrefs.SetInt("s_Last10Counter", s_Last10Counter);
	}

	/// <summary>
	/// With no saved string this returns ten zeros. An entry that fails to parse leaves 0 in its
	/// slot, because TryParse outputs 0 on failure.
	/// </summary>
	private static int[] LoadArray(string prefName)
	{
		int[] arr = new int[10];
		string loadStr = PlayerPrefs.GetString(prefName, string.Empty);
		if( !string.IsNullOrEmpty(loadStr) )
		{
			string[] split = loadStr.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < split.Length; i++) 
			{
				int.TryParse(split[i], out arr[i]); 
			}
		}
		return arr;
	}

	#endregion //Methods
	/// <summary>
	/// Counts races reported in this session, including restarts and quits.
	/// </summary>
	public static int GameplaysCount
	{
		get
		{
			return s_RacesInSession;
		}
	}
}
