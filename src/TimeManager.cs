using System;
using UnityEngine;

/// <summary>
/// The weekly leaderboards reset every Monday at 00:00; TimeToReset is what is left until then.
/// </summary>
public class TimeManager
{
	private static TimeManager _instance;
	public static TimeManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TimeManager();
			}
			return _instance;
		}
	}

	public TimeSpan TimeToReset
	{
		get
		{
			int days = ((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7;
			return DateTime.Today.AddDays(days == 0 ? 7 : days) - DateTime.Now;
		}
	}

	public void UpdateResetTime(TextMesh label)
	{
		TimeSpan left = TimeToReset;
		label.text = string.Format("RESET IN {0}D {1:00}:{2:00}", left.Days, left.Hours, left.Minutes);
	}
}
