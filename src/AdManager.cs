using UnityEngine;
using NendUnityPlugin.AD;

/// <summary>
/// The stage's ads: the banner and the interstitial.
/// </summary>
public class AdManager : MonoBehaviour {

	public NendAdBanner banner;

	public void ShowInterstitial()
	{
		NendAdInterstitial.Instance.Show();
	}

	public void HideBanner()
	{
		banner.Hide();
	}

	// The interstitial shows on return to the app, only while the stage is in its normal state.
	public void OnResumed()
	{
		if(FindObjectOfType<StageManager>().state == StageManager.STATE.NORMAL)
		{
			ShowInterstitial();
		}
	}
}
