/*
 * Decides when special dialogs appear and keeps their outcomes. The three Check…Timing methods
 * scan specialDialogMasterList in order and show the first master whose conditions pass.
 * CheckServerNotice downloads the notice list and shows the first notice not yet answered yes.
 * Only one dialog can be up at a time: showing one sets isDialogShowing and moves cat objects to a
 * separate layer, and EndSpecialDialog, called by SpecialDialog when it hides, undoes both.
 * Results and per-dialog counters live in PlayerPrefs under keys suffixed with the dialog id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class SpecialDialogManager : MonoBehaviour
{
    public GameObject serverNoticeSpecialDialogPrefab;
    public List<SpecialDialogMaster> specialDialogMasterList = new List<SpecialDialogMaster>();
    /// <summary>
    /// The last spawned dialog, kept so ForceEndSpecialDialog can destroy it.
    /// </summary>
    private GameObject dialog;
    private StageManager stageManager;
    private LevelManager levelManager;

    private string specialDialogResultSaveKey = "specialDialogResult";
    private string specialDialogCountSaveKey = "specialDialogCount";
    private string serverNoticeUrl = Define.SERVER_NOTICE_ROOT_URL + "?appid=" + Define.APP_ID + "&osname=" + Define.OS_NAME;

    void Awake()
    {
        stageManager = FindObjectOfType<StageManager>();
        levelManager = FindObjectOfType<LevelManager>();
    }

    public bool isDialogShowing { get; private set; }

    // Use this for initialization
    void Start()
    { 
        isDialogShowing = false;
    }

    public void CheckStageStartTiming()
    {
        foreach (SpecialDialogMaster master in specialDialogMasterList)
        {
            // The scan stops at the first master that passes, even if DispSpecialDialog then
            // declines; later masters are not evaluated, so their counters do not advance.
            if (master.stageStartTiming && CheckSpecialDialogCondition(master))
            {
                DispSpecialDialog(master);
                break;
            }
        }
    }

    public void CheckFeverEndTiming()
    {
        foreach (SpecialDialogMaster master in specialDialogMasterList)
        {
            if (master.feverEndTiming && CheckSpecialDialogCondition(master))
            {
                DispSpecialDialog(master);
                break;
            }
        }
    }

    public void CheckPopMinTiming()
    {
        foreach (SpecialDialogMaster master in specialDialogMasterList)
        {
            if (master.popMinTiming && CheckSpecialDialogCondition(master))
            {
                DispSpecialDialog(master);
                break;
            }
        }
    }

    // 各ダイアログを表示する条件をチェックする
    private bool CheckSpecialDialogCondition(SpecialDialogMaster masterData)
    {
        // 「一度だけ」設定
        if (masterData.onlyOnce && GetSpecialDialogResult(masterData.id) != SpecialDialogResult.NONE)
        {
            return false;
        }

        // ステージ数
        int stage = levelManager.getCurrentLevelStage();
        // Both bounds are inclusive, e.g. min 3 and max 5 allows stages 3, 4 and 5.
        if (stage < masterData.stageLvMin || stage > masterData.stageLvMax)
        {
            return false;
        }

        // 特殊ダイアログ結果
        foreach (SpecialDialogResultData specialDialogResultData in masterData.otherSpecialDialogResultList)
        {
            // Every listed dialog must have exactly the given stored result; an empty list adds no
            // condition.
            if (GetSpecialDialogResult(specialDialogResultData.id) != specialDialogResultData.result)
            {
                return false;
            }
        }

        // UnityAds
        if (masterData.requireUnityAdsReady && !UnityAds.IsReady())
        {
            return false;
        }

        // 何回目表示か
        if (masterData.dispPerCount > 0)
        {
            // The count moves only when all earlier checks pass. With dispPerCount 3 the first two
            // passes return false, and the third returns true and resets the count to 0. The count
            // moves even if DispSpecialDialog later refuses because a dialog is already up.
            IncrementSpecialDialogCount(masterData.id);

            if (GetSpecialDialogCount(masterData.id) < masterData.dispPerCount)
            {
                return false;
            }
            else
            {
                ResetSpecialDialogCount(masterData.id);
            }
        }

        return true;
    }

    private void DispSpecialDialog(SpecialDialogMaster masterData)
    {
        // Returns silently when a dialog is already open or the stage is not in its normal state.
        if (isDialogShowing || stageManager.state != StageManager.STATE.NORMAL)
        {
            return;
        }

        dialog = Instantiate(masterData.dispDialogPrefab) as GameObject;
        dialog.GetComponent<SpecialDialog>().SetId(masterData.id);

        // 攻撃・コイン無効
        isDialogShowing = true;
        FindObjectOfType<DamageManager>().SetCatObjLayerName("special_dialog");
    }

    private void DispServerNoticeSpecialDialog(serverNoticeData data)
    {
        if (isDialogShowing || stageManager.state != StageManager.STATE.NORMAL)
        {
            return;
        }

        dialog = Instantiate(serverNoticeSpecialDialogPrefab) as GameObject;
        dialog.GetComponent<ServerNoticeSpecialDialog>().SetData(data);
        // The serverNoticeDataId_ prefix makes SpecialDialog route the click to the notice handler
        // and keeps the stored result separate for each notice.
        dialog.GetComponent<SpecialDialog>().SetId(GetServerNoticeDataId(data));

        // 攻撃・コイン無効
        isDialogShowing = true;
        FindObjectOfType<DamageManager>().SetCatObjLayerName("special_dialog");
    }

    public void EndSpecialDialog()
    {
        isDialogShowing = false;
        FindObjectOfType<DamageManager>().SetCatObjLayerName("stage");
    }

    public void ForceEndSpecialDialog()
    {
        if (isDialogShowing)
        {
            Destroy(dialog);
            EndSpecialDialog();
        }
    }

    // 特殊ダイアログの結果取得
    private SpecialDialogResult GetSpecialDialogResult(string id)
    {
        // A missing key reads as 0, cast to the enum.
        return (SpecialDialogResult)PlayerPrefs.GetInt(GetSpecialDialogResultSaveKey(id), 0);
    }

    // 特殊ダイアログの結果セット
    public void SetSpecialDialogResult(string id, SpecialDialogResult specialDialogResult)
    {
        PlayerPrefs.SetInt(GetSpecialDialogResultSaveKey(id), (int)specialDialogResult);
        PlayerPrefs.Save();
    }

    private string GetSpecialDialogResultSaveKey(string id)
    {
        return specialDialogResultSaveKey + "_" + id;
    }

    // 特殊ダイアログ表示回数取得
    private int GetSpecialDialogCount(string id)
    {
        return PlayerPrefs.GetInt(GetSpecialDialogCountSaveKey(id), 0);
    }

    // 特殊ダイアログ表示回数カウントアップ
    public void IncrementSpecialDialogCount(string id)
    {
        PlayerPrefs.SetInt(GetSpecialDialogCountSaveKey(id), GetSpecialDialogCount(id) + 1);
        PlayerPrefs.Save();
    }

    // 特殊ダイアログ表示回数リセット
    public void ResetSpecialDialogCount(string id)
    {
        PlayerPrefs.SetInt(GetSpecialDialogCountSaveKey(id), 0);
        PlayerPrefs.Save();
    }

    private string GetSpecialDialogCountSaveKey(string id)
    {
        return specialDialogCountSaveKey + "_" + id;
    }

    // お知らせ
    public void CheckServerNotice()
    {
		StartCoroutine(GetJson((dataList) =>
        {
			foreach (serverNoticeData data in dataList)
			{
				// Notices without an id are skipped. The first remaining one not answered yes is
				// offered, and the loop returns even if the dialog could not be shown.
				if (data.id != null && GetSpecialDialogResult(GetServerNoticeDataId(data)) != SpecialDialogResult.SELECT_YES)
				{
					DispServerNoticeSpecialDialog(data);

					// 表示は1つだけ
					return;
				}
			}
		}));
	}

    IEnumerator GetJson(System.Action<serverNoticeData[]> callback)
    {
        WWW www = new WWW(serverNoticeUrl);

        yield return www;

        // A download error, or a body not wrapped in matching brackets, yields an empty list, so
        // nothing is shown.
        if (www.error == null && IsJson(www.text))
        {
            serverNoticeData[] dataList = JsonMapper.ToObject<serverNoticeData[]>(www.text);
            callback(dataList);
        }
        else
        {
            Debug.Log(www.error);
            callback(new serverNoticeData[0]);
        }
    }

    private string GetServerNoticeDataId(serverNoticeData data)
    {
        return "serverNoticeDataId_" + data.id;
    }

    private bool IsJson(string input)
    {
        input = input.Trim();
        // Only the first and last characters after trimming are checked; the body is not parsed
        // here.
        return (input.StartsWith("{") && input.EndsWith("}"))
            || (input.StartsWith("[") && input.EndsWith("]"));
    }
}
