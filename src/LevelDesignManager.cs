using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One entry a stage, 0 to 11: the boss's HP, clear bonus and sprites.
/// </summary>
public class LevelDesignManager : MonoBehaviour {

	public List<LevelDesignData> levelDesignDataList = new List<LevelDesignData>();
	public SpriteRenderer charaSpriteRenderer;
	public Image charaNameImage;

	void Start()
	{
		charaSpriteRenderer.sprite = GetCharaSprite();
		charaNameImage.sprite = GetCharaNameSprite();
	}

	LevelDesignData GetCurrentData()
	{
		// Stages past the list (reachable from the debug panel) use the last entry.
		int stage = FindObjectOfType<LevelManager>().getCurrentLevelStage();
		return levelDesignDataList[Mathf.Clamp(stage, 0, levelDesignDataList.Count - 1)];
	}

	public decimal GetHpMax()
	{
		return GetCurrentData().hp;
	}

	public decimal GetClearBonusMoney()
	{
		return GetCurrentData().clearBonusMoney;
	}

	public Sprite GetCharaSprite()
	{
		return GetCurrentData().charaSprite;
	}

	public Sprite GetCharaNameSprite()
	{
		return GetCurrentData().charaNameSprite;
	}

	public void HideCharaNameImage()
	{
		charaNameImage.gameObject.SetActive(false);
	}

	public void ShowCharaNameImage()
	{
		charaNameImage.gameObject.SetActive(true);
	}
}
