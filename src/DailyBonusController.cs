using System;
using System.Globalization;
using UnityEngine;

public class DailyBonusController : MonoBehaviour
{

    public MenuController menuController;
    public DailyBonusButton[] buttons;
    public DailyBonusButton carButton;
    float multiplier = 1;
	
	int day = 0;
	int comboCount;
	
    void Start()
    {
		day = 0;
		
		var currentDate = DateTime.Today;
		
		string lastDateString = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		if (lastDateString != string.Empty)
		{
			DateTime lastDate; 
			DateTime.TryParse(lastDateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDate);
			
			var span = currentDate.Subtract(lastDate.Date);
			
			// The streak continues only if the last claim was today or yesterday; otherwise the day
			// and combo counts reset. An unparsable date gives the default date, which resets.
			if (currentDate >= lastDate.Date && span <= new TimeSpan(1,0,0,0))
			{
				day = PlayerPrefs.GetInt("dailyRewardCount", 0);
			}
			else
			{
				PlayerPrefs.SetInt("dailyRewardCount", 0);
				PlayerPrefs.SetInt("dailyComboCount", 0);
			}
		}
		
		comboCount = PlayerPrefs.GetInt("dailyComboCount", 0);
		// Each finished five day cycle raises rewards, e.g. two combos with a 0.1 week multiplier
		// give 1.2.
		multiplier = 1 + comboCount * TSVManager.instance.WeekMultiplier(0);
        UpdateButtons();
    }

    int GetReward(int dayIndex)
    {
		return Mathf.RoundToInt(multiplier * TSVManager.instance.DailyReward(dayIndex + 1));
    }

    public void ClaimReward()
    {		
		// The fifth day of a cycle completes a combo, raising the multiplier from the next start.
		if (day % 5 == 4) // comboDay
		{
			PlayerPrefs.SetInt("dailyComboCount", comboCount + 1);
			ShopManager.instance.CreditBalance(GetReward(day % 5), SwrveEventsHelper.Currency, 0);
		}
		else
		{
			ShopManager.instance.CreditBalance(GetReward(day % 5), SwrveEventsHelper.Currency, 0);
		}

        SwrveEventsHelper.Instance.SendDailyRewardEvent((day % 5) + 1);
		PlayerPrefs.SetInt("dailyRewardCount", day + 1);
		// Stored with the time of day, but Start compares its date with today's, so a claim
		// yesterday at any hour still counts.
		PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString (CultureInfo.InvariantCulture));				
        menuController.OpenMainMenu();
    }

    void UpdateButtons()
    {
        for(int i = 0; i < buttons.Length; i++)
        {
            buttons[i].rewardText.text = GetReward(i).ToString();
			    // Day numbers keep counting across cycles, e.g. combo 2, slot 0 shows Day 11.
			    buttons[i].dayText.text = "Day " + (i + comboCount * 5 + 1).ToString();
            buttons[i].SetUsed(i < day % 5);
            buttons[i].SetActive(i == day % 5);
        }
    }
}
