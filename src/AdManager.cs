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

	// The interstitial shows on return to the app.
	public void OnResumed()
	{
		ShowInterstitial();
	}
}
