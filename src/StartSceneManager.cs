/*
 * Boot scene. It turns vsync off with a 60 fps target, clears old local notifications and sets up
 * ads, picking between two configurations at random. It then sends boot analytics and, outside
 * debug mode, loads scene_manager at once. In debug mode it stays and shows buttons that load
 * named scenes.
 */
using UnityEngine;

public class StartSceneManager : MonoBehaviour {

	bool DebugMode = Define.DEBUG_MODE;

	void Awake()
	{
		// Unity ignores targetFrameRate while vSyncCount is nonzero on most platforms, so vsync is
		// turned off first.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
	}

	void Start ()
	{


		//前の通知を消去
		Notification.ResetAllLocalNotifications();

		//広告系初期化
		AdInit();


		int storyLv = FindObjectOfType<LevelManager>().getCurrentLevelStory();
		int stageLv = FindObjectOfType<LevelManager>().getCurrentLevelStage();

		//初回起動時
		if(storyLv == 0 && stageLv == 0)
		{
			// Both levels at zero marks a first launch; this event is sent in addition to the
			// per-boot event below.
			if(GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.SendScreenTitle("/GameInit/");
			}
			
		}

		//毎回のアクセス
		if(GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.SendScreenTitle("/GameBoot/");
		}

		if(!DebugMode)
		{
			Application.LoadLevel("scene_manager");
		}
		

	}

	void AdInit()
	{
		//インタースティシャル広告
		int random = UnityEngine.Random.Range(0, 2);
		// Range(0, 2) returns 0 or 1. The key and spot id share one draw, so they always stay
		// paired, while the UnityAds id is drawn separately.
		var apiKey = random == 0 ? Define.NEND_INT_API_KEY_1 : Define.NEND_INT_API_KEY_2;
		var spotId = random == 0 ? Define.NEND_INT_SPOT_ID_1 : Define.NEND_INT_SPOT_ID_2;

		NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(apiKey, spotId);
		
		
		//UnityAds
		var id = UnityEngine.Random.Range(0, 2) == 0 ? Define.UNITYADS_ID_1 : Define.UNITYADS_ID_2;
		UnityAds.Init(id);

	}
	
	
    public void OnGUI()
	{
		if(DebugMode)
		{
			int marginX = 10;
			int marginY = 10;
			int height = Screen.height / 20;
			int margin = height + 5;
			int width = Screen.width / 2;
			
			// Rows start at index 1, leaving the top row empty.
			int dispCount = 1;
			
			
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "stage"))
			{
				Application.LoadLevel("stage");
			}
			dispCount++;
			
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "story"))
			{
				Application.LoadLevel("story");
			}
			dispCount++;

			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "ending"))
			{
				Application.LoadLevel("ending");
			}
			dispCount++;
			
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "test"))
			{
				Application.LoadLevel("test");
			}
			dispCount++;
		}
	}
	
}
