// Stand-in for the nend ad plug-in: prints the interstitial and banner calls.
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdInterstitial
	{
		public static NendAdInterstitial Instance { get; } = new NendAdInterstitial();

		public void Load(string apiKey, string spotId) => Player.Print("[ad] interstitial load " + spotId);

		public void Show() => Player.Print("[ad] interstitial show");

		public void Dismiss() => Player.Print("[ad] interstitial dismiss");
	}

	public class NendAdBanner : MonoBehaviour
	{
		public void Hide() => Player.Print("[ad] banner hide");
	}
}
