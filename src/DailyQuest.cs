/*
 * Gates a once-a-day race with a lock time saved in PlayerPrefs. On enable it reads the saved time
 * and shows PLAY if there is none; otherwise a coroutine counts down and shows PLAY once the time
 * passes. Starting the race saves a new lock at the next midnight, schedules a reminder and sets
 * the play mode before the game starts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
public class DailyQuest : MonoBehaviour
{
	public TextMesh DailyCountdown;

	private DateTime _LockTime;
	private string _LockTimeText;
	private DateTime _Today;

	private bool _IsDailyAvailable;

	private void OnEnable()
	{
		_IsDailyAvailable = false;
		CheckDailyQuest ();
	}

	private void CheckDailyQuest()
	{
		_LockTimeText = PlayerPrefs.GetString("lockTime");
		
		if(string.IsNullOrEmpty(_LockTimeText))
		{
			EnableDailyQuest();
		}
		else
		{
			// Stored in the invariant culture, so a change of the device's language or region
			// reads it the same.
			_LockTime = DateTime.Parse(_LockTimeText, CultureInfo.InvariantCulture);
			StartCoroutine(Countdown());
		}
	}

	private IEnumerator Countdown()
	{
		while (true) {
			
			TimeSpan span = _LockTime - DateTime.Now;
			
			if(span <= TimeSpan.Zero)
			{
				EnableDailyQuest();
				yield break;
			}
			
			yield return new WaitForEndOfFrame();
			
			// Hours excludes whole days, so a span of exactly 24 hours would read 00:00:00.
			DailyCountdown.text = string.Format ("{0:00}:{1:00}:{2:00}",
			                                     span.Hours, span.Minutes, span.Seconds);
			
			yield return new WaitForSeconds (0.3f);
		}
	}

	private void EnableDailyQuest()
	{
		_IsDailyAvailable = true;
		
		DailyCountdown.text = "PLAY";
	}

	private void PlayDailyQuest()
	{
		if(!_IsDailyAvailable)
		{
			return;
		}

		SetLock ();

		Global.playModeType = Global.PlayModeType.daily_race;

		MenuController.instance.StartGame ();
	}

	private void SetLock()
	{
		_Today = DateTime.Today;
		
		_IsDailyAvailable = false;
		
		// This gives the next local midnight: playing at 15:40 locks until 00:00 the following
		// day, and the notification is set for 09:00 that day.
		_LockTime = new DateTime(_Today.Year, _Today.Month, _Today.Day, 0,0,0).Add(new TimeSpan(24,0,0));

		Notifications.CreateNotification (_LockTime.AddHours (9), "Daily race is ready!", 2);
		PlayerPrefs.SetString("lockTime",_LockTime.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.Save ();
	}
}
