/*
 * Subscribes to the GoogleIAB events in Awake and removes those same handlers in OnDestroy. A
 * product query sends every pack's AndroidProductId to the store; the success event turns each
 * returned sku into a product id and price text and hands the list to InAppPurchaseManager.
 * Purchase stores one callback, and the success or failure event later calls it with true or
 * false.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's bridge to the phone's store: here the Android store through GoogleIAB.
/// </summary>
public class InAppPurchaseBridge : MonoBehaviour {

	System.Action<bool> purchaseCallback;

	void Awake()
	{
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	void OnDestroy()
	{
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	// Asks the store for the packs' products; the answer goes to InAppPurchaseManager.
	public void GetPurchaseItemDataList()
	{
		List<string> productIdList = new List<string>();
		foreach(PurchaseItemData data in FindObjectOfType<InAppPurchaseManager>().purchaseItemDataList)
		{
			productIdList.Add(data.AndroidProductId);
		}
		GoogleIAB.queryInventory(productIdList.ToArray());
	}

	public void Purchase(string productId, System.Action<bool> callback)
	{
		// Only one callback is kept, so a second Purchase made before the answer arrives replaces
		// the first.
		purchaseCallback = callback;
		GoogleIAB.purchaseProduct(productId);
	}

	// So that the pack can be bought again.
	public void Consume(string productId)
	{
		GoogleIAB.consumeProduct(productId);
	}

	void OnQueryInventorySucceeded(List<GooglePurchase> purchaseList, List<GoogleSkuInfo> skuInfoList)
	{
		List<StoreProductData> productDataList = new List<StoreProductData>();
		foreach(GoogleSkuInfo skuInfo in skuInfoList)
		{
			StoreProductData productData = new StoreProductData();
			productData.productId = skuInfo.productId;
			productData.priceText = skuInfo.price;
			productDataList.Add(productData);
		}
		FindObjectOfType<InAppPurchaseManager>().SetStoreProductDataList(productDataList);
	}

	void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		EndPurchase(true);
	}

	void OnPurchaseFailed(string message, int response)
	{
		EndPurchase(false);
	}

	void EndPurchase(bool isPaid)
	{
		// The field is cleared before the call, so a later event finds null and calls nothing.
		System.Action<bool> callback = purchaseCallback;
		purchaseCallback = null;
		if(callback != null)
		{
			callback(isPaid);
		}
	}
}
