/*
 * Holds one purchasable product: its platform store IDs, stat level-up amounts, fever-max flag and
 * shop UI container.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseItemData
{
	public string iOSProductId;
	public string AndroidProductId;
	public int attackLvUpNum;
	public int moneyRateLvUpNum;
	public int feverTimeLvUpNum;
	public bool isFeverMax;
	public ShopPurchaseItemContainer shopPurchaseItemContainer;
}
