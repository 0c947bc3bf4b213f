/*
 * Handles the stage share buttons. Clicks are ignored unless the stage is in its normal state and
 * no special dialog is open. Otherwise it posts the current level stage plus one to LINE as text,
 * or to Twitter with a fresh screenshot.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
    public void OnButtonClick(string buttonName)
    {
        if (FindObjectOfType<StageManager>().state != StageManager.STATE.NORMAL
            || FindObjectOfType<SpecialDialogManager>().isDialogShowing)
        {
            return;
        }

        int currentStage = FindObjectOfType<LevelManager>().getCurrentLevelStage() + 1;

        if (buttonName == "line")
        {
            string postText = Define.SHARE_STAGE_LINE_TEXT;
            postText = postText.Replace("[p1]", currentStage.ToString());
            Share.Line(postText);
        }
        else
        {
            string postText = Define.SHARE_STAGE_TWITTER_TEXT;
            postText = postText.Replace("[p1]", currentStage.ToString());

            ScreenShot.Instance.Take((imagePath) =>
            {
                Share.TwitterWithImage(postText, imagePath, null);
            });
        }
    }
}
