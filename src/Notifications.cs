using System;
using System.Collections.Generic;

/// <summary>
/// Local reminders scheduled on the device, one per id (0 the starter pack, 2 the daily race).
/// </summary>
public static class Notifications
{
	public class Scheduled
	{
		public int id;
		public DateTime when;
		public string text;
	}

	public static bool initialised;
	public static List<Scheduled> scheduled = new List<Scheduled>();

	public static void Init()
	{
		initialised = true;
	}

	/// <summary>
	/// Schedules the reminder, replacing one with the same id.
	/// </summary>
	public static void CreateNotification(DateTime when, string text, int id)
	{
		RemoveNotification(id);
		scheduled.Add(new Scheduled { id = id, when = when, text = text });
		UnityEngine.Debug.Log("Notification " + id + " at " + when.ToString("yyyy-MM-dd HH:mm") + ": " + text);
	}

	public static void RemoveNotification(int id)
	{
		scheduled.RemoveAll(n => n.id == id);
	}
}
