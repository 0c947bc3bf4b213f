/*
 * Spawns items over time and keeps their per-tag counts in PlayerPrefs across sessions. On the
 * first Update in the NORMAL state, saved items are recreated, scattered around the restore point.
 * After that, each frame turns the time since the saved pop timestamp into whole intervals and
 * spawns that many weighted-random items, under a cap on the saved total. The interval and item
 * list are shorter and separate in fever mode. Spawns raise the count for their tag, and
 * minusAlreadyPopItemNum lowers it when an item is tapped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * ポップスキルに関する管理
 */
public class PopManager : MonoBehaviour {

	// 基準地点
	public GameObject defaultPopPoint;
	public GameObject restorePopPoint;
	private Vector3 defaultPopPos;
	private Vector3 restorePopPos;

	public List<PopData> normalPopData = new List<PopData>();
	public List<PopData> feverPopData = new List<PopData>();
	public float NORMAL_POP_INTERVAL_SEC = 5.0f;
	public float FEVER_POP_INTERVAL_SEC = 0.5f;
	/// <summary>
	/// The cap applies to the sum of saved per-tag counts, not to objects counted in the scene.
	/// </summary>
	public int MAX_POP_NUM = 80;
	/// <summary>
	/// On first boot, this many of normalPopData[0] and INIT_COIN_POP_NUM of normalPopData[1] are
	/// spawned. The list therefore needs at least two entries.
	/// </summary>
	public int INIT_BALL_POP_NUM = 60;
	public int INIT_COIN_POP_NUM = 10;
	/// <summary>
	/// Each tag's count is stored under this prefix plus "_" plus the tag.
	/// </summary>
	private string alreadyPopNumSaveKey = "alreadyPopNum";
	private string popDateSaveKey = "popDateSaveKey";
	private string firstBootFlagName = "firstBootFlag";

	private StageManager stageManager;
	private FeverManager feverManager;
	private SpecialDialogManager specialDialogManager;
	private LevelManager levelManager;

	/// <summary>
	/// Initialization waits for the first NORMAL-state frame rather than Start.
	/// </summary>
	private bool isInitDone;
	private bool isFeverMode;
	private bool isResumed;
	private bool isAdShowed;

	void Awake () {
		stageManager = FindObjectOfType<StageManager> ();
		feverManager = FindObjectOfType<FeverManager> ();
		specialDialogManager = FindObjectOfType<SpecialDialogManager> ();
		levelManager = FindObjectOfType<LevelManager> ();
	}

	// Use this for initialization
	void Start () {
		defaultPopPos = defaultPopPoint.transform.position;
		restorePopPos = restorePopPoint.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (stageManager.state != StageManager.STATE.NORMAL) {
			return;
		}
		if (!isInitDone) {
			PopInit ();
		}
		// Fever mode is read before spawning because it chooses both the interval and the data
		// list.
		isFeverMode = feverManager.isFeverMode ();

		_createTimeDiffItem (isResumed ? restorePopPos : defaultPopPos);
		if (isResumed) {
			isResumed = false;
		}
	}

	private void PopInit () {
		_restoreAlreadyPopItem ();
		// Items owed for the time the app was closed appear at the restore point, so they scatter.
		_createTimeDiffItem (restorePopPos);
		// GetInt returns 0 for a missing key, so this branch runs once per install.
		if (PlayerPrefs.GetInt (firstBootFlagName) == 0) {
			_createNewItem (normalPopData [0].prefab, INIT_BALL_POP_NUM, restorePopPos);
			_createNewItem (normalPopData [1].prefab, INIT_COIN_POP_NUM, restorePopPos);
			PlayerPrefs.SetInt (firstBootFlagName, 1);
		}
		isInitDone = true;
	}

	private void _createTimeDiffItem (Vector3 pos) {
		double diff = TimeManager.getPassedSecFromLastSaveDate (popDateSaveKey);
		float interval = isFeverMode ? FEVER_POP_INTERVAL_SEC : NORMAL_POP_INTERVAL_SEC;

		// Example: 12.3 s elapsed at a 5 s interval gives 2 items. Below one interval nothing
		// happens and the timestamp stays put, so short gaps add up over frames.
		if (diff >= interval) {
			int num = (int)(diff / interval);
			int alreadyPopNum = _getAlreadyPopItemNumSum ();
			Debug.Log ("alreadyPopNum:" + alreadyPopNum);
			// Example: 78 saved with a cap of 80 limits 5 to 2. At or over the cap, num is 0 or
			// less and nothing spawns, but the timestamp is still refreshed.
			num = Mathf.Min (num, MAX_POP_NUM - alreadyPopNum);
			_createRandomNewItem (num, pos);
			TimeManager.updateLastSaveDate (popDateSaveKey);
		}
	}

	private void _createRandomNewItem (int num, Vector3 pos) {
		if (num < 1) {
			return;
		}
		for (int i = 0; i < num; i++) {
			GameObject popItem = _getRandomPopItem ();
			_createNewItem (popItem, 1, pos);
		}
	}
	/// <summary>
	/// Each spawn here is counted under the prefab's tag. _createItem alone does not count.
	/// </summary>
	private void _createNewItem (GameObject itemPrefab, int num, Vector3 pos) {
		for (int i = 0; i < num; i++) {
			_createItem (itemPrefab, 1, pos);
			_addAlreadyPopItemNum (itemPrefab.tag);
		}
	}

	private void _createItem (GameObject itemPrefab, int num, Vector3 pos) {
		if (num < 1) {
			return;
		}
		// Scatter depends on the position value matching restorePopPos, not on which caller passed
		// it.
		bool isRestore = pos == restorePopPos;

		for (int i = 0; i < num; i++) {
			Vector3 target = pos;
			if (isRestore) {
				target.x += Random.Range (-2.5f, 2.5f);
				target.y += Random.Range (-2.0f, 2.0f);
			}
			Instantiate (itemPrefab, target, transform.rotation);
		}
	}

	/// <summary>
	/// Weighted pick. With weights 3 and 1, rand is 0–3; values 0–2 give the first prefab (75%),
	/// and 3 gives the second.
	/// </summary>
	private GameObject _getRandomPopItem () {
		List<PopData> popData = isFeverMode ? feverPopData : normalPopData;

		int weightSumNum = 0;
		foreach (var d in popData) {
			weightSumNum += d.weight;
		}
		int rand = Random.Range (0, weightSumNum);

		weightSumNum = 0;
		foreach (var d in popData) {
			weightSumNum += d.weight;
			if (weightSumNum > rand) {
				return d.prefab;
			}
		}
		// This is reached when the total weight is 0: Range(0,0) gives 0, no running sum exceeds
		// it, and the last prefab is returned.
		return popData [popData.Count - 1].prefab;
	}

	private void _restoreAlreadyPopItem () {
		int restoreNum = 0;
		List<GameObject> allPopItem = _getAllItemPrefab ();
		for (int i = 0, iLen = allPopItem.Count; i < iLen; i++) {
			int alreadyPopItemNum = _getAlreadyPopItemNumFromTag (allPopItem[i].tag);
			if (alreadyPopItemNum > 0) {
				restoreNum += alreadyPopItemNum;
				// _createItem is used so that restored items are not counted a second time.
				_createItem (allPopItem[i], alreadyPopItemNum, restorePopPos);
			}
		}
		Debug.Log ("restoreNum:" + restoreNum);
	}

	private int _getAlreadyPopItemNumSum () {
		int sum = 0;
		List<GameObject> allPopItem = _getAllItemPrefab ();
		for (int i = 0, iLen = allPopItem.Count; i < iLen; i++) {
			sum += _getAlreadyPopItemNumFromTag (allPopItem[i].tag);
		}
		return sum;
	}
	public int GetPopItemNum () {
		return _getAlreadyPopItemNumSum ();
	}

	private int _getAlreadyPopItemNumFromTag (string tag) {
		return PlayerPrefs.GetInt (alreadyPopNumSaveKey + "_" + tag, 0);
	}

	private void _addAlreadyPopItemNum (string tag) {
		Debug.Log ("add: " + tag);
		PlayerPrefs.SetInt (alreadyPopNumSaveKey + "_" + tag, _getAlreadyPopItemNumFromTag (tag) + 1);
	}

	public void minusAlreadyPopItemNum (string tag) {
		Debug.Log ("minus: " + tag);
		PlayerPrefs.SetInt (alreadyPopNumSaveKey + "_" + tag, _getAlreadyPopItemNumFromTag (tag) - 1);
		// Once the saved total falls to 5 or fewer, each further tap asks the special dialog to
		// check its timing.
		if (_getAlreadyPopItemNumSum () <= 5) {
			// クリックの特別ダイアログ
			specialDialogManager.CheckPopMinTiming ();
		}
	}
	private IEnumerator DelayShowAd () {
		yield return new WaitForSeconds (3.5f);
		if (stageManager.state == StageManager.STATE.NORMAL) {
			NendUnityPlugin.AD.NendAdInterstitial.Instance.Show ();
		}
	}

	// all popData
	private List<GameObject> _getAllItemPrefab () {
		List<GameObject> itemPrefabList = new List<GameObject> ();
		foreach (var d in normalPopData) {
			if (!itemPrefabList.Contains (d.prefab)) {
				itemPrefabList.Add (d.prefab);
			}
		}
		foreach (var d in feverPopData) {
			if (!itemPrefabList.Contains (d.prefab)) {
				itemPrefabList.Add (d.prefab);
			}
		}
		return itemPrefabList;
	}

	/// <summary>
	/// The next Update spawns at the restore point, and then the flag clears.
	/// </summary>
	public void SetResumed () {
		isResumed = true;
		isAdShowed = false;
	}
}
