using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's analytics events and sends them to Swrve. Kept across scenes; raises
/// OnSwrveStart when it starts and OnSwrvePause when the app is paused.
/// </summary>
public class SwrveEventsHelper : MonoBehaviour
{
	public enum RaceState { enter, finish }
	public enum PopupName { cash, cash_buy, cash_cancel }
	/// <summary>
	/// Mirrors ShopManager.PurchaseType by value.
	/// </summary>
	public enum PurchaseName { cash_small, cash_medium, cash_large, cash_huge }
	/// <summary>
	/// Mirrors Global.PlayModeType by value.
	/// </summary>
	public enum ModeName { FreeRide, OneWay, TwoWay, DailyRace }
	/// <summary>
	/// Mirrors Global.SceneType by value.
	/// </summary>
	public enum MapName { Suburbs, Desert, Snow, NightCity }

	public const string Currency = "cash";
	public static string CurrentItemName = string.Empty;
	public static Action OnSwrveStart;
	public static Action OnSwrvePause;

	private static SwrveEventsHelper _Instance;
	public static SwrveEventsHelper Instance
	{
		get
		{
			if (_Instance == null)
			{
				new GameObject("SwrveEventsHelper").AddComponent<SwrveEventsHelper>();
			}
			return _Instance;
		}
	}

	private Dictionary<string, string> racePayload = new Dictionary<string, string>();
	private Dictionary<string, string> purchasePayload = new Dictionary<string, string>();
	private Dictionary<string, string> notEnoughCashPayload = new Dictionary<string, string>();

	void Awake()
	{
		if (_Instance == null)
		{
			_Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start()
	{
		if (OnSwrveStart != null)
		{
			OnSwrveStart();
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused && OnSwrvePause != null)
		{
			OnSwrvePause();
		}
	}

	/// <summary>
	/// Counts one more race entry under the key; the lifetime count goes with the race events.
	/// </summary>
	public void IncreaseRacePayloadValue(string key)
	{
		int amount = PlayerPrefs.GetInt("swrve_" + key, 0) + 1;
		PlayerPrefs.SetInt("swrve_" + key, amount);
		racePayload[key] = amount.ToString();
	}

	public void SendRaceEvent(RaceState state)
	{
		Dictionary<string, string> payload = new Dictionary<string, string>(racePayload);
		payload["mode"] = ((ModeName)Global.playModeType).ToString();
		payload["map"] = ((MapName)Global.sceneType).ToString();
		Send("race." + state, payload);
	}

	public void SendDailyRewardEvent(int day)
	{
		Send("daily_reward.claim", new Dictionary<string, string> { { "day", day.ToString() } });
	}

	public void UpdateNotEnoughCashPayload(string itemName, int needCash)
	{
		notEnoughCashPayload = new Dictionary<string, string> { { "item", itemName }, { "need_cash", needCash.ToString() } };
	}

	public void SendNotEnoughCashEvent(PopupName popup)
	{
		Send("popup.not_enough_cash." + popup, new Dictionary<string, string>(notEnoughCashPayload));
	}

	public void UpdatePurchasePayload(string purchaseId, string itemName)
	{
		CurrentItemName = itemName;
		purchasePayload = new Dictionary<string, string> { { "purchase_id", purchaseId }, { "item", itemName } };
	}

	/// <summary>
	/// A store purchase event with the id and item of the last UpdatePurchasePayload, and the reason of a failure.
	/// </summary>
	public void SendPurchaseEvent(string name, string reason = null)
	{
		Dictionary<string, string> payload = new Dictionary<string, string>(purchasePayload);
		if (reason != null)
		{
			payload["reason"] = reason;
		}
		Send(name, payload);
	}

	public void SendReviveSessionEvent()
	{
		Send("revive.session", null);
	}

	public void SendReviveResumeSessionEvent()
	{
		Send("revive.resume_session", null);
	}

	public void SendSkipSessionsEvent()
	{
		Send("revive.skip", null);
	}

	private void Send(string name, Dictionary<string, string> payload)
	{
		SwrveComponent.Instance.SDK.NamedEvent(name, payload);
	}
}
