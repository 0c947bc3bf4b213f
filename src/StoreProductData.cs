/*
 * Holds a store product's identifier and its display price text.
 */
using UnityEngine;

public class StoreProductData
{
	public string productId;
	public string priceText;
}
