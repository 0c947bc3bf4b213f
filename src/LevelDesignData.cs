using UnityEngine;

/// <summary>
/// Inspector data of one stage's boss.
/// </summary>
[System.Serializable]
public class LevelDesignData
{
	public long hp;
	public long clearBonusMoney;
	public Sprite charaSprite;
	public Sprite charaNameSprite;
}
