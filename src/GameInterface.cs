using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The race's screen: lives, combo, floating texts, over-100 popup, pause, the revive and result
/// windows and their buttons, and the figures saved when the race ends.
/// </summary>
public class GameInterface : MonoBehaviour
{
	public static GameInterface instance;

	public GameObject heartBits;
	public GameObject brokenGlass;
	public GameObject resultWindow;
	public ReviveWindow reviveWindow;
	public TextMesh comboText;
	public TextMesh floatingText;
	public TextMesh counterText;
	public GameObject over100Popup;
	public GameObject pausePane;

	/// <summary>
	/// Cash the daily race's floating texts collected (already doubled with doubleMoney).
	/// </summary>
	[NonSerialized]
	public int dailyCash;

	/// <summary>
	/// Best score keys by Global.PlayModeType (normal, one_line, two_line, daily_race).
	/// </summary>
	private static readonly string[] bestKeys = { "scoreFreeRide", "scoreOneWay", "scoreTwoWay", "scoreTime" };

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The revive window is active at load so its Start resets the revive for this race.
	/// </summary>
	void Start()
	{
		reviveWindow.Hide();
	}

	public void SetComboCount(int count)
	{
		comboText.gameObject.SetActive(count > 1);
		comboText.text = "COMBO x" + count;
	}

	/// <summary>
	/// A score (isScore) or cash text rising from the car's screen point; daily race cash adds up.
	/// </summary>
	public void ShowFloatingText(Vector3 screenPos, int value, bool isScore = true)
	{
		if (!isScore)
			dailyCash += value;
		TextMesh text = Instantiate(floatingText);
		Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
		text.transform.position = new Vector3(pos.x, pos.y, floatingText.transform.position.z);
		text.text = isScore ? "+" + value : "+$" + value;
		text.gameObject.SetActive(true);
		iTween.MoveBy(text.gameObject, new Vector3(0f, 80f, 0f), 1f);
		Destroy(text.gameObject, 1f);
	}

	/// <summary>
	/// Called every frame above 100 km/h: the popup stays while the calls go on.
	/// </summary>
	public void ShowOver100Popup()
	{
		over100Popup.SetActive(true);
		CancelInvoke("HideOver100");
		Invoke("HideOver100", 0.5f);
	}

	void HideOver100()
	{
		over100Popup.SetActive(false);
	}

	public void UpdateLifes(bool lost)
	{
		for (int i = 0; i < heartBits.transform.childCount; i++)
			heartBits.transform.GetChild(i).gameObject.SetActive(i < PlayerCarControl.LifeAmount);
	}

	/// <summary>
	/// Counts 3, 2, 1 before the race goes on, then runs onDone.
	/// </summary>
	public void StartCounting(Action onDone)
	{
		StartCoroutine(Counting(onDone));
	}

	IEnumerator Counting(Action onDone)
	{
		counterText.gameObject.SetActive(true);
		for (int i = 3; i > 0; i--)
		{
			counterText.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		counterText.gameObject.SetActive(false);
		onDone();
	}

	void OpenReviveWindow()
	{
		brokenGlass.SetActive(true);
		reviveWindow.Show();
	}

	public void OpenResultWindow()
	{
		SaveRaceFigures();
		resultWindow.GetComponent<ShowResultsOrVideo>().Show();
	}

	public void CloseResultWindow()
	{
		resultWindow.SetActive(false);
	}

	/// <summary>
	/// Race end: the profile's stats, best score, leaderboard, achievements and analytics.
	/// </summary>
	void SaveRaceFigures()
	{
		GameController game = GameController.instance;
		PlayerCarControl car = game.playerObj;
		int score = (int)game.score;
		PlayerPrefs.SetFloat("distanceTravelled", PlayerPrefs.GetFloat("distanceTravelled", 0f) + game.distanceTravelled / 1000f);
		PlayerPrefs.SetFloat("maxSpeed", Mathf.Max(PlayerPrefs.GetFloat("maxSpeed", 0f), car.maxSpeedInGame));
		PlayerPrefs.SetInt("nearMisses", (int)Mathf.Max(PlayerPrefs.GetInt("nearMisses", 0), Mathf.Max(car.maxCombo, car.overTakedCurrent)));
		PlayerPrefs.SetInt("crashesTotal", PlayerPrefs.GetInt("crashesTotal", 0) + game.crashes);

		SwrveUserProperties.ReportFinishRace();
		string bestKey = bestKeys[(int)Global.playModeType];
		if (score > PlayerPrefs.GetInt(bestKey, 0))
		{
			PlayerPrefs.SetInt(bestKey, score);
			SwrveUserProperties.ReportRecord(score);
		}
		SwrveUserProperties.UpdateUser();

		if (Global.playModeType == Global.PlayModeType.one_line)
			GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.OneWay, score);
		else if (Global.playModeType == Global.PlayModeType.two_line)
			GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.TwoWay, score);
		else if (Global.playModeType == Global.PlayModeType.daily_race)
			GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.Time, score);

		// Each name states its thresholds: Speed120, Overtakes20, Points55, Overtakes15Speed130.
		foreach (GPSManager.AchievmentType type in Enum.GetValues(typeof(GPSManager.AchievmentType)))
		{
			Match m = Regex.Match(type.ToString(), @"^(\D+)(\d+)(?:Speed(\d+))?$");
			string over = m.Groups[3].Value;
			float value = over == "130" ? car.overTakedOver130 : over == "170" ? car.overTakedOver170 : over == "210" ? car.overTakedOver210
				: m.Groups[1].Value == "Speed" ? car.maxSpeedInGame : m.Groups[1].Value == "Points" ? score : car.overTaked;
			if (value >= int.Parse(m.Groups[2].Value))
				GPSManager.instance.SetAchevment(type);
		}
	}

	void Pause()
	{
		GameController.instance.isPaused = true;
		Time.timeScale = 0f;
		pausePane.SetActive(true);
	}

	void Resume()
	{
		GameController.instance.isPaused = false;
		Time.timeScale = 1f;
		pausePane.SetActive(false);
	}

	void Restart()
	{
		SwrveUserProperties.ReportRestartRace();
		SwrveUserProperties.UpdateUser();
		Time.timeScale = 1f;
		RaceAgain();
	}

	void Quit()
	{
		SwrveUserProperties.ReportRaceQuit();
		SwrveUserProperties.UpdateUser();
		Time.timeScale = 1f;
		Menu();
	}

	/// <summary>
	/// Result buttons. loader_scene loads the same race again (Global.sceneToLoad is kept).
	/// </summary>
	void RaceAgain()
	{
		Global.IncreaseRacesPlayed();
		Application.LoadLevel("loader_scene");
	}

	void Menu()
	{
		Global.showInGameAd = true;
		Application.LoadLevel("MainMenu");
	}

	void Garage()
	{
		Global.garageFirst = true;
		Menu();
	}

	void Shop()
	{
		Global.shopFirst = true;
		Menu();
	}
}
