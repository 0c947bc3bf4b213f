using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fever gauge fills with real time, also while the app is closed; when it is full the
/// stage goes into fever for the feverTime status in seconds.
/// </summary>
public class FeverManager : MonoBehaviour {

	public Image feverGauge;
	public float feverGaugeMaxSec = 180f;

	bool isFever;
	float feverSec;
	float feverTimer;
	string feverGaugeDateSaveKey = "feverGaugeDate";
	string feverGaugeMaxSaveKey = "feverGaugeMax";

	StageManager stageManager;

	void Awake()
	{
		stageManager = FindObjectOfType<StageManager>();
	}

	void Update()
	{
		if(isFever)
		{
			feverTimer -= Time.deltaTime;
			feverGauge.fillAmount = feverTimer / feverSec;
			if(feverTimer <= 0)
			{
				FeverEnd();
			}
			return;
		}

		float rate = GetFeverGaugeRate();
		feverGauge.fillAmount = rate;

		if(rate >= 1f && stageManager.state == StageManager.STATE.NORMAL)
		{
			FeverStart();
		}
	}

	void FeverStart()
	{
		isFever = true;

		// The gauge starts filling again from empty; a full gauge set during the fever is kept
		// for the next one.
		PlayerPrefs.SetInt(feverGaugeMaxSaveKey, 0);
		TimeManager.updateLastSaveDate(feverGaugeDateSaveKey);
		feverSec = (float)FindObjectOfType<StatusManager>().GetLvParam("feverTime");
		feverTimer = feverSec;
		AudioManager.Instance.PlayBgm("fever");
	}

	void FeverEnd()
	{
		isFever = false;
		feverGauge.fillAmount = 0;

		AudioManager.Instance.PlayBgm(stageManager.GetMainBgmName());
		FindObjectOfType<SpecialDialogManager>().CheckFeverEndTiming();
	}

	float GetFeverGaugeRate()
	{
		if(PlayerPrefs.GetInt(feverGaugeMaxSaveKey, 0) == 1)
		{
			return 1f;
		}
		return Mathf.Min(1f, (float)(TimeManager.getPassedSecFromLastSaveDate(feverGaugeDateSaveKey) / feverGaugeMaxSec));
	}

	public bool isFeverMode()
	{
		return isFever;
	}

	public void SetFeverGaugeMax()
	{
		PlayerPrefs.SetInt(feverGaugeMaxSaveKey, 1);
		PlayerPrefs.Save();
	}

	public void ForceFeverEnd()
	{
		if(isFever)
		{
			FeverEnd();
		}
	}

	// Seconds until the gauge is full; 0 when it is full or in fever.
	public double GetFeverNoticeSec()
	{
		return isFever ? 0 : (1f - GetFeverGaugeRate()) * feverGaugeMaxSec;
	}
}
