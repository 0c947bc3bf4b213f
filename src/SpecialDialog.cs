/*
 * Drives a spawned special dialog. Each button click plays a sound, reports to analytics and
 * stores a yes/no result through SpecialDialogManager. It then acts by dialog id before destroying
 * the dialog and ending the manager's dialog state. Ids starting with serverNoticeDataId_ open the
 * notice link on yes. Other ids show a video ad, open the review page, fill the fever gauge, or
 * offer LINE and Twitter shares that each reward coins once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialDialog : MonoBehaviour
{
    private string id = string.Empty;
    private SpecialDialogManager specialDialogManager;
    /// <summary>
    /// Share channels that already paid a reward in this dialog instance; the close button also
    /// uses it to tell whether anything was shared.
    /// </summary>
    private List<string> resultList = new List<string>();

    void Awake()
    {
        specialDialogManager = FindObjectOfType<SpecialDialogManager>();
    }

    // Use this for initialization
    void Start()
    { 
    }
	
    public void OnButtonClick(string buttonName)
    {
        AudioManager.Instance.PlaySe("cursor7", 1f);

        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.SendScreenTitle("/SpecialDialog/" + id + "/" + buttonName);
        }

        // Stored for every id, so a server notice answered yes is skipped by CheckServerNotice
        // afterwards; other button names store nothing here.
        switch (buttonName)
        {
            case "yes":
                specialDialogManager.SetSpecialDialogResult(id, SpecialDialogResult.SELECT_YES);
                break;

            case "no":
                specialDialogManager.SetSpecialDialogResult(id, SpecialDialogResult.SELECT_NO);
                break;
        }

        if (id.StartsWith("serverNoticeDataId_"))
        {
            // ServerNoticeダイアログ
            if (buttonName == "yes")
            {
                GetComponent<ServerNoticeSpecialDialog>().OnButtonClick();
            }

            Hide();
        }
        else
        {
            // ServerNoticeダイアログで無い場合
            switch (id)
            {
                case "videoAd":
                    // 動画ダイアログ
                    if (buttonName == "yes")
                    {
                        // The fever gauge is filled only if the ad callback reports success; the
                        // dialog hides right away without waiting for it.
                        UnityAds.Show((isSuccessDone) =>
                        {
                            if (isSuccessDone)
                            {
                                FindObjectOfType<FeverManager>().SetFeverGaugeMax();
                            }
                        });
                    }

                    Hide();
                    break;

                case "review1":
                case "review2":
                    if (buttonName == "yes")
                    {
                        Application.OpenURL(Define.REVIEW_URL);
                        ExecRewardMoneyAdd();
                    }

                    Hide();
                    break;

                case "tutorial_fever":
                    FindObjectOfType<FeverManager>().SetFeverGaugeMax();
                    Hide();
                    break;

				// Share dialogs stay open after a share so the player can use the other channel;
				// only close hides them.
				case "share1":
				case "share2":
                    // シェアダイアログ
                    if (buttonName == "line")
                    {
                        string postText = id == "share1" ? Define.SHARE_DIALOG_LINE_TEXT1 : Define.SHARE_DIALOG_LINE_TEXT2;

						Share.Line(postText);

                        // LINE pays the reward as soon as the text is handed over, but only on its
                        // first use.
                        if (!resultList.Contains(buttonName))
                        {
                            resultList.Add(buttonName);
                            ExecRewardMoneyAdd();
                        }
                        break;

                    }

                    if (buttonName == "twitter")
                    {
						string postText = id == "share1" ? Define.SHARE_DIALOG_TWITTER_TEXT1 : Define.SHARE_DIALOG_TWITTER_TEXT2;

                        Share.Twitter(postText, (isDone) =>
                        {
                            // Twitter pays only when the callback reports the post done.
                            if (isDone && !resultList.Contains(buttonName))
                            {
                                resultList.Add(buttonName);
                                ExecRewardMoneyAdd();
                            }
                        });

                        break;
                    }

                    if (buttonName == "close")
                    {
                        // Close records yes when at least one channel was shared, otherwise no.
                        if (resultList.Count > 0)
                        {
                            specialDialogManager.SetSpecialDialogResult(id, SpecialDialogResult.SELECT_YES);
                        }
                        else
                        {
                            specialDialogManager.SetSpecialDialogResult(id, SpecialDialogResult.SELECT_NO);
                        }

                        Hide();
                    }

                    break;

                default:
                    Hide();
                    break;
            }
        }
    }

    public void SetId(string setId)
    {
        id = setId;
    }

    private void SetResult(SpecialDialogResult result)
    {
        FindObjectOfType<SpecialDialogManager>().SetSpecialDialogResult(id, result);
    }

    private void Hide()
    {
        // Ends the manager's dialog state first so attacks and coins work again, then destroys
        // this dialog object.
        specialDialogManager.EndSpecialDialog();
        Destroy(gameObject);
    }

    // 報酬付与
    private void ExecRewardMoneyAdd()
    {
        // The money-rate parameter is truncated to an int before multiplying, e.g. 2.7 becomes 2
        // and the reward is 1000 coins.
        int reward = (int)FindObjectOfType<StatusManager>().GetLvParam("moneyRate") * 500;
		GameMoney.Add(reward);
        FindObjectOfType<StageManager>().DelayDispTitleDialog("收下了\n\0\0" + reward.ToString() + "硬币\n作为回礼！\0"
			, 1f, "money");
    }

    IEnumerator DispRewardDialog(string message)
    {
        yield return new WaitForSeconds(1f);
        Dialog.ShowTitleDialog(message);
    }
}
