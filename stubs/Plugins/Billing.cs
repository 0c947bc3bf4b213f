// Stand-in for the Android in-app billing plug-in (and its P31RestKit.MiniJSON namespace): a small product list; a purchase pays only when a test sets it to.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public class GooglePurchase
{
	public string productId;
}

public static class GoogleIAB
{
	static bool paid;

	public static void SetPaidForTest(bool paid) => GoogleIAB.paid = paid;

	public static void queryInventory(string[] skus) => GoogleIABManager.Query(skus);

	public static void purchaseProduct(string sku) => GoogleIABManager.Purchase(sku, paid);

	public static void consumeProduct(string sku) => GoogleIABManager.Consume(sku);
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	static readonly Dictionary<string, string> prices = new Dictionary<string, string>
	{
		["pack.fevermax"] = "¥120",
		["pack.attack_lv3up"] = "¥360",
		["pack.all_lv5up"] = "¥960"
	};
	static readonly List<string> owned = new List<string>();

	internal static void Query(string[] skus)
	{
		var purchases = owned.ConvertAll(id => new GooglePurchase { productId = id });
		var infos = new List<GoogleSkuInfo>();
		foreach (string id in skus)
		{
			infos.Add(new GoogleSkuInfo { productId = id, price = prices[id] });
		}
		Player.Print("[billing] query " + infos.Count + " products");
		// Here the handlers run before queryInventory returns; the real plug-in raises this event
		// later, once the store answers.
		queryInventorySucceededEvent?.Invoke(purchases, infos);
	}

	internal static void Purchase(string sku, bool paid)
	{
		if (!paid)
		{
			Player.Print("[billing] purchase " + sku + " not paid");
			purchaseFailedEvent?.Invoke("not paid", 1);
			return;
		}
		owned.Add(sku);
		Player.Print("[billing] purchase " + sku + " paid");
		purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
	}

	internal static void Consume(string sku)
	{
		// Consuming raises no event here; the real manager reports consumes through events of its
		// own.
		if (!owned.Remove(sku))
		{
			Player.Print("[billing] consume " + sku + " failed: not owned");
			return;
		}
		Player.Print("[billing] consumed " + sku);
	}
}

namespace P31RestKit.MiniJSON
{
	// The game only imports this namespace and calls nothing in it.
	public static class Json
	{
	}
}
