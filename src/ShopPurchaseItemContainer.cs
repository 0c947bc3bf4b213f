/*
 * Shows one in-app purchase item that raises attack, money rate and/or fever time levels by fixed
 * amounts. SetPurchaseItemData must be called before UpdateStatusData. UpdateStatusData writes a
 * before-to-after line for each raised status into the Text slots and sets the buy button state.
 * Clicking hands the item to InAppPurchaseManager, and SetPriceText fills in the price label.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class ShopPurchaseItemContainer : MonoBehaviour
{
    public List<Text> subTextList;
    public Button purchaseButton;
    public GameObject lvUpEffectPrefab;
    public GameObject lvUpEffectPosObj;

    private PurchaseItemData purchaseItemData;
    private StatusManager statusManager;

    void Awake()
    {
        statusManager = FindObjectOfType<StatusManager>();
    }

    public void SetPurchaseItemData(PurchaseItemData data)
    {
        purchaseItemData = data;
    }

    public void UpdateStatusData()
    {
        // Lines are gathered in the fixed order attack, money rate, fever time, skipping statuses
        // the item does not raise.
        List<string> subTextList = new List<string>();

        // 表示するサブテキスト取得
        if (purchaseItemData.attackLvUpNum > 0)
        {
            subTextList.Add(GetSubText("attack", purchaseItemData.attackLvUpNum));
        }

        if (purchaseItemData.moneyRateLvUpNum > 0)
        {
            subTextList.Add(GetSubText("moneyRate", purchaseItemData.moneyRateLvUpNum));
        }

        if (purchaseItemData.feverTimeLvUpNum > 0)
        {
            subTextList.Add(GetSubText("feverTime", purchaseItemData.feverTimeLvUpNum));
        }

        // サブテキストをUIに反映
        for (int i = 0; i < subTextList.Count; i++)
        {
            // Lines beyond the number of Text slots are dropped; slots without a line keep their
            // previous text.
            if (this.subTextList.Count > i)
            {
                this.subTextList[i].text = subTextList[i];
            }
        }

        // 購入ボタンの更新
        UpdateIsCanBuyStatus();
    }

    public void OnButtonClick()
    {
        FindObjectOfType<InAppPurchaseManager>().PurchaseStart(purchaseItemData);
    }

    public void PlayLvUpEffect()
    {
        // エフェクトを上げるLv数分再生する
        int effectPlayTimes = 0;

        // When all three amounts are equal the effect plays that many times, e.g. 3/3/3 gives 3;
        // otherwise the amounts are summed, e.g. 2/0/1 gives 3.
        if (purchaseItemData.attackLvUpNum == purchaseItemData.moneyRateLvUpNum
            && purchaseItemData.attackLvUpNum == purchaseItemData.feverTimeLvUpNum)
        {
            effectPlayTimes = purchaseItemData.attackLvUpNum;
        }
        else
        {
            effectPlayTimes += purchaseItemData.attackLvUpNum;
            effectPlayTimes += purchaseItemData.moneyRateLvUpNum;
            effectPlayTimes += purchaseItemData.feverTimeLvUpNum;
        }

        StartCoroutine(PlayLvUpEffectManyTimes(effectPlayTimes));
    }

    IEnumerator PlayLvUpEffectManyTimes(int playTimes)
    {
        while (playTimes > 0)
        {
            Instantiate(lvUpEffectPrefab, lvUpEffectPosObj.transform.position, lvUpEffectPosObj.transform.rotation);
            // Instances are spawned 0.5 s apart at the anchor's position and are not parented to
            // it.
            yield return new WaitForSeconds(0.5f);
            playTimes--;
        }
    }

    public void UpdateIsCanBuyStatus()
    {
        bool isCanBuy = GetIsCanBuy();
        purchaseButton.interactable = isCanBuy;

        if (!isCanBuy)
        {
            // The price label is overwritten only when the item cannot be bought; otherwise it
            // keeps whatever SetPriceText last wrote.
            purchaseButton.GetComponentInChildren<Text>().text = "-";
        }
    }

    private bool GetIsCanBuy()
    {
        if (purchaseItemData.attackLvUpNum > 0 && !statusManager.IsStatusMaxLv("attack"))
        {
            return true;
        }

        if (purchaseItemData.moneyRateLvUpNum > 0 && !statusManager.IsStatusMaxLv("moneyRate"))
        {
            return true;
        }

        if (purchaseItemData.feverTimeLvUpNum > 0 && !statusManager.IsStatusMaxLv("feverTime"))
        {
            return true;
        }

        // An item that raises no level but has isFeverMax set stays buyable; one whose raised
        // statuses are all at max level is not.
        if (purchaseItemData.isFeverMax
            && purchaseItemData.attackLvUpNum == 0 && purchaseItemData.moneyRateLvUpNum == 0 && purchaseItemData.feverTimeLvUpNum == 0)
        {
            return true;
        }

        return false;
    }

    public void SetPriceText(string text)
    {
        purchaseButton.GetComponentInChildren<Text>().text = text;
    }

    private string GetSubText(string statusId, int upLvNum)
    {
        StatusData statusData = statusManager.GetStatusData(statusId);

        string subText = string.Empty;

        if (statusData.isNextLvAvailable)
        {
            // The after value comes from StatusManager for the current level plus upLvNum, not
            // from the next level alone.
            subText = NumStringConverter.NumConvertToDispString(statusData.lvParam) + statusData.lvParamUnitName + "→"
                    + NumStringConverter.NumConvertToDispString(statusManager.GetLvParamForSpecifiedUpLv(statusId, upLvNum)) + statusData.lvParamUnitName;
        }
        else
        {
            subText = NumStringConverter.NumConvertToDispString(statusData.lvParam) + statusData.lvParamUnitName + "(强化极限)";
        }

        return subText;
    }
}
