/*
 * Shows one upgradable status in the shop, picked by statusId: its level, the current and
 * next-level parameter, the price, and whether the buy button is enabled. ShopManager calls
 * UpdateStatusData and UpdateIsCanBuyStatus to refresh the row. A click forwards this GameObject
 * to ShopManager, which buys the level and then plays the level-up effect here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemContainer : MonoBehaviour
{
    public string statusId;
    public Text lvText;
    public Text subText;
    public Button purchaseButton;
    public GameObject lvUpEffectPrefab;
    public GameObject lvUpEffectPosObj;

    private StatusData statusData;
    private StatusManager statusManager;

    void Awake()
    {
        statusManager = FindObjectOfType<StatusManager>();
    }

    public void UpdateStatusData()
    {
        // Re-reads the status on each refresh, so the shown values follow any level gained since
        // the last call.
        statusData = statusManager.GetStatusData(statusId);

        // Lv
        lvText.text = "Lv " + statusData.currentLv.ToString();

        // サブテキスト
        string subText = string.Empty;

        if (statusData.isNextLvAvailable)
        {
            subText = NumStringConverter.NumConvertToDispString(statusData.lvParam) + statusData.lvParamUnitName + "→"
                    + NumStringConverter.NumConvertToDispString(statusData.lvParamForNextLv) + statusData.lvParamUnitName;
        }
        else
        {
            subText = NumStringConverter.NumConvertToDispString(statusData.lvParam) + statusData.lvParamUnitName + "(强化极限)";
        }

        this.subText.text = subText;

        // 購入ボタンのテキスト
        if (statusData.isNextLvAvailable)
        {
            purchaseButton.GetComponentInChildren<Text>().text = NumStringConverter.NumConvertToDispString(statusData.requireMoneyForNextLv);
        }
        else
        {
            purchaseButton.GetComponentInChildren<Text>().text = "-";
        }

        // ボタンのinteractable設定
        UpdateIsCanBuyStatus();
    }

    public void OnButtonClick()
    {
        FindObjectOfType<ShopManager>().OnPurchaseButtonClick(gameObject);
    }

    public StatusData GetStatusData()
    {
        statusData = statusManager.GetStatusData(statusId);
        return statusData;
    }

    public void PlayLvUpEffect()
    {
        GameObject effect = Instantiate(lvUpEffectPrefab, lvUpEffectPosObj.transform.position, lvUpEffectPosObj.transform.rotation) as GameObject;
        // Parenting with worldPositionStays true keeps the effect where it spawned while it moves
        // with the anchor.
        effect.transform.SetParent(lvUpEffectPosObj.transform, true);
    }

    /// <summary>
    /// This uses the statusData cached by the last UpdateStatusData or GetStatusData call, so one
    /// of those must run first; only the money check reads a live value.
    /// </summary>
    public void UpdateIsCanBuyStatus()
    {
        //  Lv最大で無い && 必要金額以上持っている場合は購入ボタンを有効化する
        if (statusData.isNextLvAvailable && GameMoney.Get() >= statusData.requireMoneyForNextLv)
        {
            purchaseButton.interactable = true;
        }
        else
        {
            purchaseButton.interactable = false;
        }
    }
}
