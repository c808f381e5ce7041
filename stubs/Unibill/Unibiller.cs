// Stand-in for the Unibill store/billing library: store items from the game's item list; purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Unibill;

namespace Unibill
{
	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;
		public PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem;
		public string Reason;
		public PurchaseFailedEvent(PurchasableItem item, string reason) { PurchasedItem = item; Reason = reason; }
	}
}

public class PurchasableItem
{
	public string Id;
	public string localizedPriceString;
	public decimal priceInLocalCurrency;
}

public static class Unibiller
{
	public static Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static Action<PurchaseFailedEvent> onPurchaseFailed;
	// Ids of every purchase started (stand-in: read by tests).
	public static List<string> Attempts = new List<string>();

	static Dictionary<string, PurchasableItem> items;
	static bool succeedNext;
	static int receipts;

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item;
		return id != null && Items.TryGetValue(id, out item) ? item : null;
	}

	// Answers on the next frame, as a store does after its own purchase dialog.
	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		Attempts.Add(item == null ? null : item.Id);
		bool paid = item != null && succeedNext;
		if (paid)
			succeedNext = false;
		new GameObject("UnibillAnswer").AddComponent<Answer>().Set(item, paid);
	}

	class Answer : MonoBehaviour
	{
		PurchasableItem item;
		bool paid;

		public void Set(PurchasableItem item, bool paid)
		{
			this.item = item;
			this.paid = paid;
		}

		void Update()
		{
			Destroy(gameObject);
			if (!paid)
			{
				Debug.Log("Unibill purchase failed: " + (item == null ? "unknown item" : item.Id + " unpaid"));
				onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, item == null ? "unknown item" : "unpaid"));
				return;
			}
			Debug.Log("Unibill purchase complete: " + item.Id);
			onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, "standin-receipt-" + (++receipts)));
		}
	}

	// Stand-in switch, test-only: the next purchase of a known item succeeds (once).
	public static void SucceedNextPurchase() { succeedNext = true; }

	// Stand-in switch: clears the switch, attempts, handlers and the loaded item list.
	public static void Reset()
	{
		succeedNext = false;
		Attempts.Clear();
		onPurchaseCompleteEvent = null;
		onPurchaseFailed = null;
		items = null;
	}

	static Dictionary<string, PurchasableItem> Items
	{
		get
		{
			if (items != null)
				return items;
			items = new Dictionary<string, PurchasableItem>();
			var asset = Resources.Load<TextAsset>("StoreItems");
			if (asset == null)
				return items;
			foreach (var raw in asset.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				string[] f = line.Split('\t');
				decimal price = 0;
				if (f.Length > 2)
					decimal.TryParse(f[2].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out price);
				items[f[0].Trim()] = new PurchasableItem { Id = f[0].Trim(), localizedPriceString = f.Length > 1 ? f[1].Trim() : "", priceInLocalCurrency = price };
			}
			return items;
		}
	}
}
