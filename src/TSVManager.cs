using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Remote settings read from the TSV tables in Resources/TSV: general settings (key and value),
/// the cars' economy and the starter packs. The tables load on first use, so every Ready flag is
/// set once instance is reached.
/// </summary>
public class TSVManager
{
	/// <summary>
	/// One timed starter pack offer. HideDate is the end of the offer currently shown.
	/// </summary>
	public class StarterPack
	{
		public int ID;
		public int CarOrder;
		public string CarPathName;
		public int CashAmount;
		public int DoubleCash;
		public int ExtraLife;
		public int NearMissBonus;
		public int NoAds;
		public int SpeedingBonus;
		public int WrongWayBonus;
		public float Hours;
		public static DateTime HideDate;
	}

	private class CarRow
	{
		public int price;
		public float velocityMax;
		public float brakeVelocityMax;
		public float steering;
		public float nearMissCash;
		public float wrongWayCash;
		public float speedingCash;
		public int[] speedPrices;
		public float[] speedMods;
		public int[] brakePrices;
		public float[] brakeMods;
	}

	/// <summary>
	/// A traffic car the race can spawn: its prefab path and speed range in km/h.
	/// </summary>
	public class SpawnCar
	{
		public string Prefab;
		public float MinSpeed;
		public float MaxSpeed;
	}

	public List<SpawnCar> SpawnCars = new List<SpawnCar>();
	public float TrafficGap;

	private static TSVManager _instance;
	public static TSVManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TSVManager();
			}
			return _instance;
		}
	}

	private Dictionary<string, string> settings = new Dictionary<string, string>();
	private List<CarRow> cars = new List<CarRow>();
	private List<StarterPack> packs = new List<StarterPack>();

	public bool IsAdManagementReady;
	public bool IsPackListReady;
	public bool IsSteeringDataReady;

	public TSVManager()
	{
		foreach (string[] row in Read("TSV/Settings"))
		{
			settings[row[0]] = row[1];
		}
		foreach (string[] row in Read("TSV/Cars"))
		{
			CarRow car = new CarRow();
			car.price = int.Parse(row[1]);
			car.velocityMax = ParseFloat(row[2]);
			car.brakeVelocityMax = ParseFloat(row[3]);
			car.steering = ParseFloat(row[4]);
			car.nearMissCash = ParseFloat(row[5]);
			car.wrongWayCash = ParseFloat(row[6]);
			car.speedingCash = ParseFloat(row[7]);
			car.speedPrices = Array.ConvertAll(row[8].Split(','), int.Parse);
			car.speedMods = Array.ConvertAll(row[9].Split(','), ParseFloat);
			car.brakePrices = Array.ConvertAll(row[10].Split(','), int.Parse);
			car.brakeMods = Array.ConvertAll(row[11].Split(','), ParseFloat);
			cars.Add(car);
		}
		foreach (string[] row in Read("TSV/Packs"))
		{
			StarterPack pack = new StarterPack();
			pack.ID = int.Parse(row[0]);
			pack.CarOrder = int.Parse(row[1]);
			pack.CarPathName = row[2];
			pack.CashAmount = int.Parse(row[3]);
			pack.DoubleCash = int.Parse(row[4]);
			pack.ExtraLife = int.Parse(row[5]);
			pack.NearMissBonus = int.Parse(row[6]);
			pack.NoAds = int.Parse(row[7]);
			pack.SpeedingBonus = int.Parse(row[8]);
			pack.WrongWayBonus = int.Parse(row[9]);
			pack.Hours = ParseFloat(row[10]);
			packs.Add(pack);
		}
		IsAdManagementReady = true;
		IsPackListReady = true;
		IsSteeringDataReady = true;
	}

	/// <summary>
	/// Rows of a TSV table, without blank lines and lines starting with '#'.
	/// </summary>
	public static List<string[]> Read(string path)
	{
		List<string[]> rows = new List<string[]>();
		foreach (string line in Resources.Load<TextAsset>(path).text.Split('\n'))
		{
			string text = line.TrimEnd('\r');
			if (text.Length > 0 && !text.StartsWith("#"))
			{
				rows.Add(text.Split('\t'));
			}
		}
		return rows;
	}

	public static float ParseFloat(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public int GetInt(string key)
	{
		return int.Parse(settings[key]);
	}

	public float GetFloat(string key)
	{
		return ParseFloat(settings[key]);
	}

	public int StartMoney { get { return GetInt("StartMoney"); } }
	public int EntrySessionCounter { get { return GetInt("EntrySessionCounter"); } }
	public int IngameSessionCounter { get { return GetInt("IngameSessionCounter"); } }
	public int IngameRotationCounter { get { return GetInt("IngameRotationCounter"); } }
	public int IngameRotationStart { get { return GetInt("IngameRotationStart"); } }
	public int IngameMoveForward { get { return GetInt("IngameMoveForward"); } }
	public int CashNearMiss { get { return GetInt("CashNearMiss"); } }
	public int NearMissY { get { return GetInt("NearMissY"); } }
	public int NearMissU { get { return GetInt("NearMissU"); } }
	public int NearMissJ { get { return GetInt("NearMissJ"); } }
	public int OverTakeO { get { return GetInt("OverTakeO"); } }
	public int OverTakeP { get { return GetInt("OverTakeP"); } }
	public int OverTakeA { get { return GetInt("OverTakeA"); } }
	public float ResetT { get { return GetFloat("ResetT"); } }
	public bool FollowsOrder { get { return GetInt("FollowsOrder") == 1; } }
	public float RaceTime { get { return GetFloat("RaceTime"); } }

	/// <summary>
	/// Reward of a daily bonus day, 1 to 5.
	/// </summary>
	public float DailyReward(int day)
	{
		return GetFloat("DailyReward" + day);
	}

	public float WeekMultiplier(int index)
	{
		return GetFloat("WeekMultiplier" + index);
	}

	/// <summary>
	/// Offer of the buy-money popup's slot 1 or 2, a ShopManager.PurchaseType value.
	/// </summary>
	public int PopupPurchaseType(int slot)
	{
		return GetInt("PopupPurchaseType" + slot);
	}

	/// <summary>
	/// Flag label of the buy-money popup's slot 1 or 2, a FlagToggle.FlagType value.
	/// </summary>
	public int PopupLabelID(int slot)
	{
		return GetInt("PopupLabelID" + slot);
	}

	public int GetCarPrice(int carIndex) { return cars[carIndex].price; }
	public float GetVelocityCarsMax(int carIndex) { return cars[carIndex].velocityMax; }
	public float GetBrakeVelocityMax(int carIndex) { return cars[carIndex].brakeVelocityMax; }
	public float GetCarSteering(int carIndex) { return cars[carIndex].steering; }
	public float GetCarNearMissCash(int carIndex) { return cars[carIndex].nearMissCash; }
	public float GetCarWrongWayCash(int carIndex) { return cars[carIndex].wrongWayCash; }
	public float GetCarSpeedingCash(int carIndex) { return cars[carIndex].speedingCash; }
	public int GetSpeedUpgradesCount(int carIndex) { return cars[carIndex].speedPrices.Length; }
	public int GetBrakingUpgradesCount(int carIndex) { return cars[carIndex].brakePrices.Length; }
	public int GetSpeedUpgradePrice(int carIndex, int level) { return cars[carIndex].speedPrices[level]; }
	public int GetBrakingUpgradePrice(int carIndex, int level) { return cars[carIndex].brakePrices[level]; }
	public float GetCarSpeedMod(int carIndex, int level) { return cars[carIndex].speedMods[level]; }
	public float GetCarBrakingMod(int carIndex, int level) { return cars[carIndex].brakeMods[level]; }

	/// <summary>
	/// The pack on offer: the one already shown while its time lasts, else the next pack after the
	/// last one hidden, whose offer starts now. Null when no pack is left.
	/// </summary>
	public StarterPack GetAvailablePack()
	{
		int lastPackId = PlayerPrefs.GetInt("lastPackId", 0);
		foreach (StarterPack pack in packs)
		{
			if (pack.ID <= lastPackId)
			{
				continue;
			}
			if (PlayerPrefs.GetInt("shownPackId", 0) == pack.ID)
			{
				StarterPack.HideDate = DateTime.Parse(PlayerPrefs.GetString("packHideDate"));
			}
			else
			{
				StarterPack.HideDate = DateTime.Now.AddHours(pack.Hours);
				PlayerPrefs.SetInt("shownPackId", pack.ID);
				PlayerPrefs.SetString("packHideDate", StarterPack.HideDate.ToString());
			}
			return pack;
		}
		return null;
	}

	/// <summary>
	/// Traffic cars to spawn: each row of TSV/Traffic (prefab path, weight, speed range in km/h)
	/// repeated by its weight, so a random pick follows the weights.
	/// </summary>
	public void CreateSpawnCarsTable()
	{
		SpawnCars.Clear();
		foreach (string[] row in Read("TSV/Traffic"))
		{
			SpawnCar car = new SpawnCar { Prefab = row[0], MinSpeed = ParseFloat(row[2]), MaxSpeed = ParseFloat(row[3]) };
			for (int i = int.Parse(row[1]); i > 0; i--)
			{
				SpawnCars.Add(car);
			}
		}
	}

	/// <summary>
	/// Road distance between traffic cars: TrafficGap at the traffic option's full value, longer
	/// as the option goes down; 0 spawns none.
	/// </summary>
	public void CreateDifficultyData()
	{
		TrafficGap = GetFloat("TrafficGap") / PlayerPrefs.GetFloat("traffic", 0.5f);
	}
}
