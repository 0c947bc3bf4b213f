// Stand-in for the Google Analytics plug-in: one instance kept across scenes; prints the screen titles.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void SendScreenTitle(string title) => Player.Print("[analytics] " + title);
}
