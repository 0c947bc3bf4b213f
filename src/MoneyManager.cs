/*
 * Collects coins by tap and adds money. Each frame, while the stage is NORMAL and neither the shop
 * nor the special dialog is showing, a held pointer is tested against 2D colliders. A hit object
 * tagged "coin…" lowers PopManager's saved count for its tag, plays a sound, spawns a tap effect
 * and a coin that flies to coinGoalPosObj, and is destroyed. Add() credits GameMoney by the
 * "moneyRate" level parameter.
 */
using UnityEngine;

/**
 * 金額の管理
 * コイン出現のタップ受付
 */
public class MoneyManager : MonoBehaviour {

	public GameObject coinTapEffectPrefab;
	public GameObject coinMoveObjPrefab;

	public GameObject coinGoalPosObj;

	private StageManager stageManager;
	private ShopManager shopManager;
	private PopManager popManager;
	private StatusManager statusManager;
	private SpecialDialogManager specialDialogManager;

	// Use this for initialization
	private void Start () {
		stageManager = FindObjectOfType<StageManager> ();
		shopManager = FindObjectOfType<ShopManager> ();
		popManager = FindObjectOfType<PopManager> ();
		statusManager = FindObjectOfType<StatusManager> ();
		specialDialogManager = FindObjectOfType<SpecialDialogManager> ();

		updateMoneyText ();
	}
	
	// Update is called once per frame
	private void Update () {
		// タップイベント
		if (stageManager.state != StageManager.STATE.NORMAL || shopManager.isShopShowing || specialDialogManager.isDialogShowing) {
			return;
		}
		// GetMouseButton is true while held, not only on press, so dragging across several coins
		// collects each one.
		if (Input.GetMouseButton (0)) {
			_touch ();
		}
	}
	private void _touch () {
		// A zero direction turns the raycast into a point test at the pointer's world position.
		RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
		if (hit.collider != null) {
			GameObject obj = hit.collider.gameObject;
			if (isAvailableObject(obj)) {
				// Lowering the saved count before destroying keeps PopManager from recreating this
				// coin on the next start.
				popManager.minusAlreadyPopItemNum (obj.tag);
				AudioManager.Instance.PlaySe ("se_coinget_1", 1f);
				Instantiate (coinTapEffectPrefab, obj.transform.position, obj.transform.rotation);
				GameObject coinMoveObj = Instantiate (coinMoveObjPrefab, obj.transform.position, obj.transform.rotation) as GameObject;
				coinMoveObj.GetComponent<CoinMoveObj> ().StartMove (coinGoalPosObj);
				Destroy (obj);
			}
		}
	}
	private bool isAvailableObject (GameObject obj) {
		// Objects whose tags don't begin with "coin" are ignored here.
		return obj.tag.StartsWith("coin");
	}

	private void updateMoneyText () {
	}

	public void Add() {
		AudioManager.Instance.PlaySe ("money", 0.8f);
		GameMoney.Add (statusManager.GetLvParam ("moneyRate"));
		updateMoneyText ();
	}
}
