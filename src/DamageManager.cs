/*
 * Turns taps on the boss into damage. References are looked up once in Awake, so the other
 * managers have to be in the scene by then. In Update, nothing happens unless the stage is NORMAL
 * and neither the shop nor a dialog is showing; a left press is then raycast, and a hit on catObj
 * deals the "attack" level value to HpManager.
 */
using UnityEngine;

/// <summary>
/// Owns the boss object and turns taps on it into damage.
/// </summary>
public class DamageManager : MonoBehaviour {

	public GameObject catObj;

	StageManager stageManager;
	ShopManager shopManager;
	SpecialDialogManager specialDialogManager;
	StatusManager statusManager;
	HpManager hpManager;

	void Awake()
	{
		stageManager = FindObjectOfType<StageManager>();
		shopManager = FindObjectOfType<ShopManager>();
		specialDialogManager = FindObjectOfType<SpecialDialogManager>();
		statusManager = FindObjectOfType<StatusManager>();
		hpManager = FindObjectOfType<HpManager>();
	}

	void Update()
	{
		if(stageManager.state != StageManager.STATE.NORMAL || shopManager.isShopShowing || specialDialogManager.isDialogShowing)
		{
			return;
		}

		if(Input.GetMouseButtonDown(0))
		{
			// A zero direction means the ray only hits a collider that contains the tapped world
			// point.
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(hit.collider != null && hit.collider.gameObject == catObj)
			{
				hpManager.Damage(statusManager.GetLvParam("attack"));
			}
		}
	}

	public void SetCatObjLayerName(string layerName)
	{
		catObj.GetComponent<SpriteRenderer>().sortingLayerName = layerName;
	}

	public void HideChara()
	{
		HideCatObj();
	}

	public void HideCatObj()
	{
		catObj.SetActive(false);
	}

	public void ShowCatObj()
	{
		catObj.SetActive(true);
	}
}
