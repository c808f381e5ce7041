/*
 * Reads and writes one car's saved state in PlayerPrefs. Load, called by CarsData for each car,
 * fills a CarInfo from keys built from the car's name and falls back to defaults when a key is
 * missing. Save writes every field back under the same keys and flushes. Owned paints and decals
 * are kept as one string per list.
 */
using System;
using UnityEngine;

/// <summary>
/// A car's saved state in PlayerPrefs, under keys that start with the car's name. The first car of
/// the list is owned from the start; paint and decal 0 are owned with the car.
/// </summary>
public class CarInfo
{
	public string name;
	public bool available;
	public bool[] colors;
	public bool[] decals;
	public int color;
	public int decal;
	public int decalColor;
	public int speed;
	public int brake;
	public int lives;
	public int totalLives;
	public int nearMissBonus;
	public int wrongWayBonus;
	public int speedingBonus;
	public int races;
	public float displayDuration;

	public static CarInfo Load(CarData car)
	{
		CarInfo info = new CarInfo();
		info.name = car.name;
		// For a car named Police the keys read car_Police_available, car_Police_color and so on.
		// Save must build the same prefix, or saved values would not be found.
		string key = "car_" + car.name + "_";
		// Compared by reference with the first car of the list, so only that car defaults to
		// owned.
		info.available = PlayerPrefs.GetInt(key + "available", car == CarsData.instance.cars[0] ? 1 : 0) == 1;
		info.colors = LoadFlags(key + "colors", car.paintColors.Length);
		info.decals = LoadFlags(key + "decals", car.decals.Length);
		info.color = PlayerPrefs.GetInt(key + "color", 0);
		info.decal = PlayerPrefs.GetInt(key + "decal", 0);
		info.decalColor = PlayerPrefs.GetInt(key + "decalColor", 0);
		info.speed = PlayerPrefs.GetInt(key + "speed", 0);
		info.brake = PlayerPrefs.GetInt(key + "brake", 0);
		info.lives = PlayerPrefs.GetInt(key + "lives", 0);
		// An unsaved car starts with one total life and bonus levels of 1. Its other counts start
		// at 0.
		info.totalLives = PlayerPrefs.GetInt(key + "totalLives", 1);
		info.nearMissBonus = PlayerPrefs.GetInt(key + "nearMissBonus", 1);
		info.wrongWayBonus = PlayerPrefs.GetInt(key + "wrongWayBonus", 1);
		info.speedingBonus = PlayerPrefs.GetInt(key + "speedingBonus", 1);
		info.races = PlayerPrefs.GetInt(key + "races", 0);
		info.displayDuration = PlayerPrefs.GetFloat(key + "displayDuration", 0f);
		return info;
	}

	public void Save()
	{
		string key = "car_" + name + "_";
		PlayerPrefs.SetInt(key + "available", available ? 1 : 0);
		PlayerPrefs.SetString(key + "colors", SaveFlags(colors));
		PlayerPrefs.SetString(key + "decals", SaveFlags(decals));
		PlayerPrefs.SetInt(key + "color", color);
		PlayerPrefs.SetInt(key + "decal", decal);
		PlayerPrefs.SetInt(key + "decalColor", decalColor);
		PlayerPrefs.SetInt(key + "speed", speed);
		PlayerPrefs.SetInt(key + "brake", brake);
		PlayerPrefs.SetInt(key + "lives", lives);
		PlayerPrefs.SetInt(key + "totalLives", totalLives);
		PlayerPrefs.SetInt(key + "nearMissBonus", nearMissBonus);
		PlayerPrefs.SetInt(key + "wrongWayBonus", wrongWayBonus);
		PlayerPrefs.SetInt(key + "speedingBonus", speedingBonus);
		PlayerPrefs.SetInt(key + "races", races);
		PlayerPrefs.SetFloat(key + "displayDuration", displayDuration);
		// Flushes right away, so the change does not wait for the host's final save.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Flags stored as a string of 0 and 1; the first one is always owned.
	/// </summary>
	private static bool[] LoadFlags(string key, int count)
	{
		string saved = PlayerPrefs.GetString(key, "1");
		bool[] flags = new bool[count];
		for (int i = 0; i < count; i++)
		{
			// A saved string shorter than count leaves the rest unowned, and extra characters are
			// ignored. For example, saved 101 with count 5 gives true, false, true, false, false.
			flags[i] = i == 0 || (i < saved.Length && saved[i] == '1');
		}
		return flags;
	}

	private static string SaveFlags(bool[] flags)
	{
		// One character per flag, so true, false, true is stored as 101.
		return string.Concat(Array.ConvertAll(flags, flag => flag ? "1" : "0"));
	}
}
