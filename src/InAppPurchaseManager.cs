/*
 * Keeps the in-app packs, each linked to its shop row. Awake links each row to its data, and Start
 * refreshes the rows and asks the bridge for prices, which come back through
 * SetStoreProductDataList. PurchaseStart grants a pack's level-ups only after the store reports it
 * as paid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-app packs of the shop, each with its row.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour {

	public List<PurchaseItemData> purchaseItemDataList = new List<PurchaseItemData>();

	InAppPurchaseBridge inAppPurchaseBridge;

	void Awake()
	{
		inAppPurchaseBridge = FindObjectOfType<InAppPurchaseBridge>();

		// In Awake, since ShopManager refreshes the rows from its Start.
		foreach(PurchaseItemData data in purchaseItemDataList)
		{
			data.shopPurchaseItemContainer.SetPurchaseItemData(data);
		}
	}

	void Start()
	{
		UpdateShopPurchaseItemContainerStatus();
		inAppPurchaseBridge.GetPurchaseItemDataList();
	}

	public void SetStoreProductDataList(List<StoreProductData> productDataList)
	{
		// A store product with no matching pack is ignored; if several packs share an id, each of
		// them gets the price.
		foreach(StoreProductData productData in productDataList)
		{
			foreach(PurchaseItemData data in purchaseItemDataList)
			{
				if(data.AndroidProductId == productData.productId)
				{
					data.shopPurchaseItemContainer.SetPriceText(productData.priceText);
				}
			}
		}

		UpdateShopPurchaseItemContainerStatus();
	}

	public void UpdateShopPurchaseItemContainerStatus()
	{
		foreach(PurchaseItemData data in purchaseItemDataList)
		{
			data.shopPurchaseItemContainer.UpdateStatusData();
		}
	}

	public void PurchaseStart(PurchaseItemData data)
	{
		inAppPurchaseBridge.Purchase(data.AndroidProductId, (bool isPaid)=>{

			if(!isPaid)
			{
				Dialog.ShowTitleDialog("购买失败。\n\n\n");
				return;
			}

			StatusManager statusManager = FindObjectOfType<StatusManager>();
			// Adding a level count of 0 is possible, since the fever-max pack passes 0 for all
			// three.
			statusManager.AddStatusLv("attack", data.attackLvUpNum);
			statusManager.AddStatusLv("moneyRate", data.moneyRateLvUpNum);
			statusManager.AddStatusLv("feverTime", data.feverTimeLvUpNum);

			if(data.isFeverMax)
			{
				FindObjectOfType<FeverManager>().SetFeverGaugeMax();
			}

			data.shopPurchaseItemContainer.PlayLvUpEffect();
			FindObjectOfType<ShopManager>().UpdateItemsTextAndButton();

			// The product is consumed only after the levels are granted and the shop rows are
			// refreshed.
			inAppPurchaseBridge.Consume(data.AndroidProductId);
		});
	}
}
