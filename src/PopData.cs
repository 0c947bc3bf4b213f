/*
 * Pairs a spawnable prefab with its weight for weighted random picking.
 */
using UnityEngine;

[System.Serializable]
public class PopData
{
	public GameObject prefab;
	public int weight;
}
