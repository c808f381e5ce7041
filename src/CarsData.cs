using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The car list (Resources/CarList) and each car's saved state. Both load on first use.
/// </summary>
public class CarsData
{
	private static CarsData _instance;
	public static CarsData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CarsData();
			}
			return _instance;
		}
	}

	private static CarInfo[] _carsInfo;
	/// <summary>
	/// Saved state of every car, in the order of cars. Set to null to read it again from PlayerPrefs.
	/// </summary>
	public static CarInfo[] carsInfo
	{
		get
		{
			if (_carsInfo == null)
			{
				_carsInfo = Array.ConvertAll(instance.cars, CarInfo.Load);
			}
			return _carsInfo;
		}
		set { _carsInfo = value; }
	}

	public CarData[] cars;

	public CarsData()
	{
		cars = TSVManager.Read("CarList").ConvertAll(row => new CarData
		{
			name = row[0],
			displayName = row[1],
			carSprite = Placeholder(),
			paintColors = Colors(row[2]),
			specularColors = Colors(row[3]),
			decalsColors = Colors(row[4]),
			decals = Array.ConvertAll(row[5].Split(','), price => new DecalData { Price = int.Parse(price), DecalIcon = Placeholder(), DecalTexture = new Texture2D(4, 4) })
		}).ToArray();
	}

	/// <summary>
	/// Art is not shipped: a blank sprite stands in for car and decal pictures.
	/// </summary>
	private static Sprite Placeholder()
	{
		return Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f), 1f);
	}

	private static Color[] Colors(string hexList)
	{
		return Array.ConvertAll(hexList.Split(','), hex => new Color(
			int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f,
			int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f,
			int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f));
	}

	public static bool HasAll
	{
		get { return OwnedCarsCount == carsInfo.Length; }
	}

	public static int OwnedCarsCount
	{
		get { return Array.FindAll(carsInfo, info => info.available).Length; }
	}

	public static int HighestUnlocked
	{
		get { return Array.FindLastIndex(carsInfo, info => info.available); }
	}

	/// <summary>
	/// The car after the highest owned one, or -1 when that is the last car.
	/// </summary>
	public static int NextNotUnlocked
	{
		get { return HighestUnlocked + 1 < carsInfo.Length ? HighestUnlocked + 1 : -1; }
	}

	public static int HighestNotUnlocked
	{
		get { return Array.FindLastIndex(carsInfo, info => !info.available); }
	}
}
