using System;
using System.Collections.Generic;
using Unibill;
using UnityEngine;

/// <summary>
/// Keeps the cash balance in PlayerPrefs and sells the store's cash packs through Unibill. Each
/// change of the balance updates the analytics' "can afford the next car".
/// </summary>
public class ShopManager
{
	/// <summary>
	/// Cash packs of the store. The values line up with SwrveEventsHelper.PurchaseName and with
	/// BuyMoneyPopupController.texture.
	/// </summary>
	public enum PurchaseType
	{
		cash_small,
		cash_medium,
		cash_large,
		cash_huge
	}

	private static ShopManager _instance;
	public static ShopManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ShopManager();
			}
			return _instance;
		}
	}

	private string reportItemName = string.Empty;
	private int reportValue;
	private PurchaseType buying;

	public decimal GetMoney()
	{
		return PlayerPrefs.GetInt("money", TSVManager.instance.StartMoney);
	}

	public void CreditBalance(int amount, string currency = "", double realPrice = 0)
	{
		PlayerPrefs.SetInt("money", (int)GetMoney() + amount);
		PlayerPrefs.Save();
		SwrveUserProperties.UpdateAffordNextCar();
	}

	/// <summary>
	/// Takes the amount when the balance covers it; returns whether it did.
	/// </summary>
	public bool DebitBalance(decimal amount)
	{
		if (GetMoney() < amount)
		{
			return false;
		}
		PlayerPrefs.SetInt("money", (int)(GetMoney() - amount));
		PlayerPrefs.Save();
		SwrveUserProperties.UpdateAffordNextCar();
		return true;
	}

	public string GetPrice(string productId)
	{
		return Unibiller.GetPurchasableItemById(productId).localizedPriceString;
	}

	public string GetPrice(PurchaseType type)
	{
		return GetPrice(type.ToString());
	}

	/// <summary>
	/// Cash a pack gives, from the TSV settings (Reward_cash_small and so on).
	/// </summary>
	public int GetReward(PurchaseType type)
	{
		return TSVManager.instance.GetInt("Reward_" + type);
	}

	/// <summary>
	/// Buys a cash pack from the store; the reward is credited once the store reports it paid.
	/// </summary>
	public void Buy(PurchaseType type, string itemName, string source)
	{
		buying = type;
		InitSwrveReportData(itemName, GetReward(type));
		SwrveEventsHelper.Instance.UpdatePurchasePayload(string.Empty, itemName);
		SwrveComponent.Instance.SDK.NamedEvent("shop.purchase_started", new Dictionary<string, string> { { "item", itemName }, { "source", source } });
		Unibiller.onPurchaseCompleteEvent += CashBought;
		Unibiller.onPurchaseFailed += CashBuyingFailed;
		Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById(type.ToString()), string.Empty);
	}

	private void CashBought(PurchaseEvent purchase)
	{
		Unibiller.onPurchaseCompleteEvent -= CashBought;
		Unibiller.onPurchaseFailed -= CashBuyingFailed;
		CreditBalance(GetReward(buying), SwrveEventsHelper.Currency, (double)purchase.PurchasedItem.priceInLocalCurrency);
		if (MenuController.instance != null)
		{
			MenuController.instance.UpdateMoney();
		}
		ReportPurchaseCompleteEvent(purchase);
	}

	private void CashBuyingFailed(PurchaseFailedEvent failure)
	{
		Unibiller.onPurchaseCompleteEvent -= CashBought;
		Unibiller.onPurchaseFailed -= CashBuyingFailed;
		ReportPurchaseFailed(failure);
	}

	/// <summary>
	/// Item name and value reported with the next completed or failed store purchase.
	/// </summary>
	public void InitSwrveReportData(string itemName, int value)
	{
		reportItemName = itemName;
		reportValue = value;
	}

	/// <summary>
	/// Reports a paid store purchase and marks the first real-money purchase, which
	/// MenuController.BuyPopupConfirm reads.
	/// </summary>
	public void ReportPurchaseCompleteEvent(PurchaseEvent purchase)
	{
		SwrveComponent.Instance.SDK.Iap(1, reportItemName, (double)purchase.PurchasedItem.priceInLocalCurrency, "USD");
		SwrveEventsHelper.Instance.SendPurchaseEvent("shop.purchase_complete");
		if (reportValue > 0)
		{
			SwrveComponent.Instance.SDK.NamedEvent("shop.currency_given", new Dictionary<string, string> { { "item", reportItemName }, { "amount", reportValue.ToString() } });
		}
		PlayerPrefs.SetInt("firstINAP", 1);
		PlayerPrefs.Save();
	}

	public void ReportPurchaseFailed(PurchaseFailedEvent failure)
	{
		SwrveEventsHelper.Instance.SendPurchaseEvent("shop.purchase_failed", failure.Reason);
		if (MenuController.instance != null)
		{
			MenuController.instance.ShowFailedPurchase();
		}
	}
}
