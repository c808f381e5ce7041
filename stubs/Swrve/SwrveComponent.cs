// Stand-in for the Swrve analytics SDK: keeps the config and records events instead of sending them.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Swrve.Messaging;

namespace Swrve
{
	public enum Stack { EU }

	public interface ISwrvePushNotificationListener
	{
		void OnNotificationReceived(Dictionary<string, object> notification);
		void OnOpenedFromPushNotification(Dictionary<string, object> notification);
	}
}

namespace Swrve.Messaging
{
	public interface ISwrveMessageListener
	{
		void OnShow(string messageName);
		void OnDismiss(string messageName);
	}

	public interface ISwrveCustomButtonListener
	{
		void OnAction(string customAction);
	}
}

public class SwrveComponent : MonoBehaviour
{
	static SwrveComponent instance;

	public static SwrveComponent Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("SwrveComponent").AddComponent<SwrveComponent>();
			return instance;
		}
	}

	public SwrveConfig Config { get; } = new SwrveConfig();
	public SwrveSDK SDK { get; } = new SwrveSDK();

	void Awake()
	{
		if (instance == null)
			instance = this;
	}

	public void Init(int appId, string apiKey)
	{
		// The apiKey is ignored and nothing is sent: only an "init" record is kept, where the real
		// SDK starts a session with Swrve's servers.
		SDK.Add("init", appId.ToString(CultureInfo.InvariantCulture), null);
	}
}

public class SwrveConfig
{
	public string AppStore;
	public int GCMPushNotificationAccentColor;
	public string GCMPushNotificationIconId;
	public string GCMPushNotificationLargeIconId;
	public string GCMPushNotificationTitle;
	public string GCMSenderId;
	public bool PushNotificationEnabled;
	public Swrve.Stack SelectedStack;
}

public class SwrveSDK
{
	public class Record
	{
		public string Kind;
		public string Name;
		public Dictionary<string, string> Payload;
	}

	// Everything the game sent, oldest first (stand-in: read by the host and tests).
	public static List<Record> Records = new List<Record>();

	public ISwrveCustomButtonListener GlobalCustomButtonListener { get; set; }
	/// <summary>
	/// These listeners are stored but never called here, since no message or push ever arrives; the
	/// real SDK calls them.
	/// </summary>
	public ISwrveMessageListener GlobalMessageListener { get; set; }
	public Swrve.ISwrvePushNotificationListener PushNotificationListener { get; set; }

	public virtual void NamedEvent(string name, Dictionary<string, string> payload = null)
	{
		Add("event", name, payload);
	}

	public virtual void Purchase(string item, string currency, float cost, int quantity)
	{
		Add("purchase", item, new Dictionary<string, string> { { "currency", currency }, { "cost", Num(cost) }, { "quantity", Num(quantity) } });
	}

	public virtual void UserUpdate(Dictionary<string, string> attributes)
	{
		Add("user", "", attributes);
	}

	public virtual void Iap(int quantity, string productId, double productPrice, string currency)
	{
		Add("iap", productId, new Dictionary<string, string> { { "currency", currency }, { "price", Num(productPrice) }, { "quantity", Num(quantity) } });
	}

	internal void Add(string kind, string name, Dictionary<string, string> payload)
	{
		var copy = payload == null ? new Dictionary<string, string>() : new Dictionary<string, string>(payload);
		Records.Add(new Record { Kind = kind, Name = name, Payload = copy });
		Debug.Log("Swrve " + kind + " " + name + string.Concat(copy.Select(p => " " + p.Key + "=" + p.Value)));
	}

	static string Num(double v) { return v.ToString(CultureInfo.InvariantCulture); }
}
