/*
 * Runs the status shop panel. It opens and closes the panel with a tween, swaps the background
 * music, and shows an interstitial ad after closing. It also handles purchases forwarded by each
 * ShopItemContainer. A half-second poll of the money total keeps the can-purchase badge current,
 * and every refresh of the item rows also asks InAppPurchaseManager to refresh its containers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour
{
    public UnityEngine.UI.Image shopPanel;
    public GameObject canPurchaseImage;
    public List<GameObject> itemContainerList;
    public bool isShopShowing;

    private bool isAdShowed;
    private float timer;
    /// <summary>
    /// The money total the badge was last computed from; UpdateCanPurchaseImageStatus compares
    /// against this, not against a fresh read.
    /// </summary>
    private decimal lastMoney;

    private StatusManager statusManager;
    private FeverManager feverManager;
    private LevelManager levelManager;

	// Use this for initialization
    void Awake()
    {
        statusManager = FindObjectOfType<StatusManager>();
        feverManager = FindObjectOfType<FeverManager>();
        levelManager = FindObjectOfType<LevelManager>();
    }

    void Start ()
    {
        // Must be set before the badge check, which reads it.
        lastMoney = GameMoney.Get();
        UpdateCanPurchaseImageStatus();
        UpdateItemsTextAndButton();
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer += Time.deltaTime;

        // Checks about twice a second and recomputes the badge only when the total changed, e.g.
        // 100 to 150 triggers a check, 150 to 150 does not.
        if (timer > 0.5f)
        {
            timer = 0.0f;
            decimal currentMoney = GameMoney.Get();

            if (lastMoney != currentMoney)
            {
                lastMoney = currentMoney;
                UpdateCanPurchaseImageStatus();
            }
        }
	}

    public void OnPurchaseButtonClick(GameObject shopItemContainer)
    {
        StatusData statusData = shopItemContainer.GetComponent<ShopItemContainer>().GetStatusData();

        // Only money is checked here; ShopItemContainer already disables the row's button once no
        // next level is available.
        if (GameMoney.Get() >= statusData.requireMoneyForNextLv)
        {
            // 購入可能
            AudioManager.Instance.PlaySe("money", 0.8f);

            statusManager.AddStatusLv(statusData.id, 1);
            GameMoney.Use(statusData.requireMoneyForNextLv);
            shopItemContainer.GetComponent<ShopItemContainer>().PlayLvUpEffect();
            UpdateItemsTextAndButton();

            if (GoogleAnalytics.instance)
            {
                // statusData was read before AddStatusLv, so currentLv + 1 reports the level just
                // bought.
                GoogleAnalytics.instance.SendScreenTitle("/Status/" + statusData.id + "/" + (statusData.currentLv + 1).ToString());
            }
        }
        else
        {
            // 購入不可
            AudioManager.Instance.PlaySe("incorrect1", 1f);
			Dialog.ShowTitleDialog("所持金不足。\n\n\n");
        }
    }

    public void showShop()
    {
        AudioManager.Instance.PlaySe("menu2", 1f);
        UpdateItemsTextAndButton();
        shopPanel.GetComponent<uTools.uTweenPosition>().Toggle();

        // Music is left alone during fever mode and on level stage 11.
        if (!feverManager.isFeverMode() && levelManager.getCurrentLevelStage() != 11)
        {
            StartCoroutine(DelayChangeBgm("shop"));
        }

        isShopShowing = true;
    }

    public void hideShop()
    {
        AudioManager.Instance.PlaySe("menu1", 1f);
        shopPanel.GetComponent<uTools.uTweenPosition>().Toggle();

        if (!feverManager.isFeverMode() && levelManager.getCurrentLevelStage() != 11)
        {
            StartCoroutine(DelayChangeBgm(FindObjectOfType<StageManager>().GetMainBgmName()));
        }

        isShopShowing = false;

        // The interstitial waits 0.4 s after closing and is skipped in fever mode.
        if (!feverManager.isFeverMode())
        {
            StartCoroutine(ShowAd());
        }
    }

    IEnumerator ShowAd()
    {
        yield return new WaitForSeconds(0.4f);
        FindObjectOfType<AdManager>().ShowInterstitial();
    }

    IEnumerator DelayChangeBgm(string fileName)
    {
        AudioManager.Instance.StopBgm();
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlayBgm(fileName);
    }

    public void UpdateCanPurchaseImageStatus()
    {
        bool isCanPurchase = false;

        List<StatusData> dataList = statusManager.GetStatusDataList();

        for (int i = 0; i < dataList.Count; i++)
        {
            // The badge shows if any status below max level is affordable with lastMoney; the loop
            // stops at the first one found.
            if (dataList[i].isNextLvAvailable && lastMoney >= dataList[i].requireMoneyForNextLv)
            {
                isCanPurchase = true;
                break;
            }
        }

        canPurchaseImage.SetActive(isCanPurchase);
    }

    public void UpdateItemsTextAndButton()
    {
        foreach (GameObject itemContainer in itemContainerList)
        {
            itemContainer.GetComponent<ShopItemContainer>().UpdateStatusData();
            itemContainer.GetComponent<ShopItemContainer>().UpdateIsCanBuyStatus();
        }

        FindObjectOfType<InAppPurchaseManager>().UpdateShopPurchaseItemContainerStatus();
    }
}
