using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The boss's HP for the current stage, saved so that a reload keeps the damage.
/// </summary>
public class HpManager : MonoBehaviour {

	public Image hpGauge;
	public float gaugeAnimationSec = 1f;

	decimal hp;
	decimal hpMax;
	string hpSaveKey = "bossHp";

	// Full HP on a new stage, else the saved HP; a saved 0 (left before the new stage saved its HP)
	// counts as none.
	public void InitHpData(bool isSetHpMax)
	{
		hpMax = FindObjectOfType<LevelDesignManager>().GetHpMax();
		hp = PlayerPrefs.HasKey(hpSaveKey) ? decimal.Parse(PlayerPrefs.GetString(hpSaveKey), System.Globalization.CultureInfo.InvariantCulture) : 0;

		if(isSetHpMax || hp <= 0)
		{
			SetHp(hpMax);
		}
		else
		{
			UpdateHpGauge();
		}
	}

	public void Damage(decimal damage)
	{
		if(hp <= 0)
		{
			return;
		}

		SetHp(hp > damage ? hp - damage : 0);

		if(hp == 0)
		{
			FindObjectOfType<StageManager>().state = StageManager.STATE.HP_ZERO;
		}
	}

	void SetHp(decimal setHp)
	{
		hp = setHp;
		PlayerPrefs.SetString(hpSaveKey, hp.ToString(System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
		UpdateHpGauge();
	}

	void UpdateHpGauge()
	{
		hpGauge.fillAmount = hpMax > 0 ? (float)(hp / hpMax) : 0;
	}

	public void SetHpGaugeMin()
	{
		hpGauge.fillAmount = 0;
	}

	// Fills the gauge from empty to full over a moment, for the start of a new stage.
	public void PlayHpGaugeMinMaxAnimation()
	{
		StartCoroutine(HpGaugeMinMaxAnimation());
	}

	IEnumerator HpGaugeMinMaxAnimation()
	{
		for(float timer = 0; timer < gaugeAnimationSec; timer += Time.deltaTime)
		{
			hpGauge.fillAmount = timer / gaugeAnimationSec;
			yield return null;
		}
		hpGauge.fillAmount = 1;
	}

	// Saves full HP for the current stage.
	public void DebugSetHpMax()
	{
		hpMax = FindObjectOfType<LevelDesignManager>().GetHpMax();
		SetHp(hpMax);
	}

	public void DebugKill()
	{
		Damage(hp);
	}
}
