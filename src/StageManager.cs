/*
 * Runs the stage scene as a small state machine. Start uses a saved init flag to choose between a
 * fresh stage start (HP refilled, intro effect) and a plain reload; both paths end in
 * StageCommonInit, which sets NORMAL. Setting state to HP_ZERO makes Update launch the clear
 * coroutine once. That coroutine plays the death and reward effects, pays the clear bonus, saves
 * progress and sets PLAY_STORY, directly or through the Next button, after which Update loads
 * scene_manager. Pausing the app schedules local notifications, and resuming clears them.
 */
using UnityEngine;
using System.Collections;
using P31RestKit.MiniJSON;
using System;
using System.Collections.Generic;
using NendUnityPlugin.AD;

public class StageManager : MonoBehaviour {

	/// <summary>
	/// NONE is the state before initialisation. START_EFFECT_WAITING lasts while the intro
	/// coroutine runs, and HP_ZERO_WAITING lasts while the clear sequence runs.
	/// </summary>
	public enum STATE
	{
		NONE,
		START_EFFECT_WAITING,
		NORMAL,
		FEVER_START_WAITING,
		HP_ZERO,
		HP_ZERO_WAITING,
		PLAY_STORY,
	}

	public STATE state {get;set;}

	public GameObject firstDeadEffectPrefab;
	public GameObject commonDeadEffectPrefab;
	public GameObject deadRewardEffectPrefab;
	public UnityEngine.UI.Text deadRewardText;
	public GameObject charaPopEffectPrefab;
	public GameObject displayNamePopEffectPrefab;
	public GameObject moneyUiCanvas;
	public GameObject moneyText;

	public GameObject stageClearButtonBox;
	public GameObject stageClearLineButton;
	public GameObject stageClearTwitterButton;
	public GameObject stageClearNextButton;

	HpManager hpManager;
	FeverManager feverManager;
	PopManager popManager;
	SpecialDialogManager specialDialogManager;
	LevelManager levelManager;
	LevelDesignManager levelDesignManager;
	DamageManager damageManager;

	/// <summary>
	/// PlayerPrefs key. A missing key or 0 means the next stage load is a fresh start. A value of 1
	/// means the stage was already started, so a reload passes false to InitHpData.
	/// </summary>
	string stageInitFlagSaveKey = "stageInitFlag";


	void Awake()
	{
		// Cached in Awake so that Start and the coroutines can use them without searching the
		// scene again.
		hpManager = FindObjectOfType<HpManager>();
		feverManager = FindObjectOfType<FeverManager>();
		popManager = FindObjectOfType<PopManager>();
		specialDialogManager = FindObjectOfType<SpecialDialogManager>();
		levelManager = FindObjectOfType<LevelManager>();
		levelDesignManager = FindObjectOfType<LevelDesignManager>();
		damageManager = FindObjectOfType<DamageManager>();

	}
	
	void Start () 
	{
		bool isSetHpMax = false;

		// The flag is saved before the intro effect runs, so a stage left mid-effect still counts
		// as started on the next load.
		if(GetStageInitFlag() == false) 
		{
			isSetHpMax = true;
			
			SetStageInitFlag(true);

			// Stages below zero skip the intro effect and initialise at once.
			if(levelManager.getCurrentLevelStage() >= 0) //チュートリアル除く、ずんだもんタイトルは入る
			{
				//ゲーム開始時エフェクト
				StartCoroutine(PlayStageStartEffect(()=>{
					
					// Runs only when the intro coroutine finishes, so HP data, BGM and the NORMAL
					// state wait until then.
					StageCommonInit(isSetHpMax);

					specialDialogManager.CheckStageStartTiming();

				}));
			}
			else
			{

				StageCommonInit(isSetHpMax);

				specialDialogManager.CheckStageStartTiming();

			}
		}
		else //ステージロード
		{
			StageCommonInit(isSetHpMax);

			specialDialogManager.CheckServerNotice();
			
		}

	}

	
	void StageCommonInit(bool isSetHpMax)
	{
		hpManager.InitHpData(isSetHpMax);
		AudioManager.Instance.PlayBgm(GetMainBgmName());	

		state = STATE.NORMAL;

	}

	
	void Update () 
	{
		switch(state)
		{
		case STATE.NORMAL:
			break;

		// HP_ZERO lasts a single frame. The coroutine is started and the state moves straight to
		// HP_ZERO_WAITING, so the clear sequence cannot start twice.
		case STATE.HP_ZERO:
			StartCoroutine(PlayStageClearEffect());

			state = STATE.HP_ZERO_WAITING;
			break;

		case STATE.HP_ZERO_WAITING:
			break;

		case STATE.PLAY_STORY:
			//バナー広告を非表示に
			FindObjectOfType<AdManager>().HideBanner();

			//Bgmをも辞めておく
			AudioManager.Instance.StopBgm();

			// Banner and BGM are stopped before the scene switch, since they would otherwise carry
			// on into the next scene.
			Application.LoadLevel("scene_manager");
			break;

		}
	}

	//レビューダイアログをたまに出す
	void showReviewDialog()
	{
		string reviewFlagName = "reviewFlag" + Define.BUNDLE_VERSION; //バージョンが上がったらフラグリセット
			
		//既にレビュー誘導をしたら永久に出ない
		if(PlayerPrefs.GetInt(reviewFlagName) != 0)
		{
			return;
		}

		// Range with int arguments excludes the upper bound and returns 0 to 9, so the dialog
		// appears on about one call in ten.
		if(UnityEngine.Random.Range(0, 10) != 0) //確率的にダイアログをだす
		{
			return;
		}
		
		DialogManager.Instance.SetLabel(Define.DIALOG_SELECT_TEXT_1, Define.DIALOG_SELECT_TEXT_2, Define.DIALOG_SELECT_TEXT_3);

		DialogManager.Instance.ShowSelectDialog(Define.REVIEW_DIALOG_TITLE, Define.REVIEW_DIALOG_BODY,(bool result)=>{

			// Only a positive answer stores the flag; declining leaves it unset, so the dialog can
			// appear again on a later call.
			if(result)
			{
				PlayerPrefs.SetInt(reviewFlagName, 1); 

				Application.OpenURL(Define.STORE_URL);
			}

		});

	}

	IEnumerator PlayStageClearEffect()
	{
		//フィーバー終わっておく
		FindObjectOfType<FeverManager>().ForceFeverEnd();
		
		//イベント会話 出ている場合は消しておく
		specialDialogManager.ForceEndSpecialDialog();	

		AudioManager.Instance.StopBgm();


		// 離脱できないようにする
		NendAdInterstitial.Instance.Dismiss();

		// Filled in later by the screenshot callback, which runs after a 6-second delay. The
		// Twitter listener reads this variable when pressed, so it holds null until the capture
		// has finished.
		string shareImagePath = null;
		TakeBossRectScreenShot((string path)=>{ 
			
			shareImagePath = path;

		});	
		
		FindObjectOfType<DamageManager>().HideChara();

		GameObject deadEffectObj;
		// Stages 0 and 11 use the first dead effect and skip the reward phase further down.
		if(FindObjectOfType<LevelManager>().getCurrentLevelStage() == 0 || FindObjectOfType<LevelManager>().getCurrentLevelStage() == 11)
		{
			deadEffectObj = Instantiate(firstDeadEffectPrefab) as GameObject;
		}
		else
		{
			deadEffectObj = Instantiate(commonDeadEffectPrefab) as GameObject;
			
		}
		Animation deadEffectAnimation = deadEffectObj.GetComponent<Animation>();
		// Polls once per frame until the effect's animation reports it has ended.
		while(!deadEffectAnimation.IsAnimationEnd())
		{
			yield return null;
		}
		
		if(FindObjectOfType<LevelManager>().getCurrentLevelStage() == 0 || FindObjectOfType<LevelManager>().getCurrentLevelStage() == 11)
		{
			//初回とラストボスはリワードイベントは飛ばして終了
			
			ExecStageClearSave();
			state = STATE.PLAY_STORY;		
		}
		else
		{

			GameObject deadRewardEffectObj = Instantiate(deadRewardEffectPrefab) as GameObject;
			Animation animation = deadRewardEffectObj.GetComponent<Animation>();
			while(!animation.IsAnimationEnd())
			{
				yield return null;
			}
			
			// Before the count-up, the money canvas moves to the money_ui sorting layer and the
			// money text gets a one-second duration.
			moneyUiCanvas.GetComponent<Canvas>().sortingLayerName = "money_ui";
			moneyText.GetComponent<GameMoneyText>().SetDuration(1);
			
			
			
			decimal addMoney = FindObjectOfType<LevelDesignManager>().GetClearBonusMoney();
			
			deadRewardText.gameObject.SetActive(true);//NumTextUpdaterが付いているため、テキストをアクティブ
			NumTextUpdater textUpdater = deadRewardText.GetComponent<NumTextUpdater>(); 
			textUpdater.UpdateNum(addMoney, 1);	
			// The text counts up to the bonus while the money itself is added at once. The clear
			// save follows immediately, so the bonus and the stage increment are stored in the
			// same pass.
			GameMoney.Add(addMoney);

			
			ExecStageClearSave();

			// Plays a coin sound every 0.05 seconds until the timer, stepped by 0.05, reaches 1,
			// which is about twenty sounds over one second.
			for(float timer = 0; timer < 1f; timer += 0.05f)
			{
				AudioManager.Instance.PlaySe("se_coinget_1");	
				yield return new WaitForSeconds(0.05f);
			}
			

		    stageClearButtonBox.SetActive(true);
		    uTools.uTweenScale uTS = stageClearButtonBox.GetComponent<uTools.uTweenScale>();
		    uTS.Play(uTools.PlayDirection.Forward);

		    stageClearLineButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>{
		    	
		    	string text = Define.SHARE_STAGECLEAR_LINE_TEXT;
		    	// Read when the button is pressed, after ExecStageClearSave has incremented it, so
		    	// the shared text carries the new stage number.
		    	int stage = levelManager.getCurrentLevelStage();
		    	text = text.Replace("[p1]", stage.ToString());//ステージを正式に入れる
		    	
				Share.Line(text);
		    });


		    stageClearTwitterButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>{
		    	
		    	string text = Define.SHARE_STAGECLEAR_TWITTER_TEXT;
		    	int stage = levelManager.getCurrentLevelStage();
		    	text = text.Replace("[p1]", stage.ToString());//ステージを正式に入れる
		    	
				Share.TwitterWithImage(text, shareImagePath);
		    });

		    stageClearNextButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>{

				// Update turns this state into the scene change on its next frame.
				state = STATE.PLAY_STORY;		
		    });
		}
		
	}


	void TakeBossRectScreenShot(System.Action<string> callback)
	{
		StartCoroutine(DelayCallback(6, ()=>{

			//今のカメラの描画領域を出してみる
			AspectCamera aspectCamera = FindObjectOfType<AspectCamera>();

			Rect r = aspectCamera.GetCameraRect();

			// Converts the camera's normalised viewport rect into pixels; for example, a viewport
			// width of 0.8 on a 1000-pixel screen gives 800.
			float width = Screen.width * r.width;
			float height = Screen.height * r.height;

			// aspectCamera.width cancels out, so the capture width equals the camera's pixel
			// width. The height scales 348 camera units by pixels per unit; for example, 960
			// pixels for a camera height of 1920 gives 174 pixels.
			float captureRectWidth = aspectCamera.width * (width/aspectCamera.width);
			float captureRectHeight = 348f * (height/aspectCamera.height);

			// The y value is measured from the bottom in screen space, so the capture takes the
			// top strip of the camera area, above its letterbox offset.
			Rect rect = new Rect(Screen.width * r.x, Screen.height * r.y + height - captureRectHeight, captureRectWidth, captureRectHeight);
			
			ScreenShot.Instance.TakeRect(rect, (string imagePath)=>{ 
			
				Debug.Log("imagePath:" + imagePath);

				callback(imagePath);

			});

		}));
	}

	IEnumerator DelayCallback(float time, System.Action callback)
	{
		Debug.Log("startDelay");
		yield return new WaitForSeconds(time);
		Debug.Log("endDelay");
		
		callback();
	}

	bool GetStageInitFlag()
	{
		// A missing key reads as 0, which counts as not initialised.
		return PlayerPrefs.GetInt(stageInitFlagSaveKey, 0) == 1;
	}
	
	void SetStageInitFlag(bool flag)
	{
		PlayerPrefs.SetInt(stageInitFlagSaveKey, flag ? 1:0);
		// Save writes to disk at once, so the flag survives the app being killed before Unity's
		// usual write on quit.
		PlayerPrefs.Save();
	}

	void ExecStageClearSave()
	{
		//ステージ加算
		FindObjectOfType<LevelManager>().incrementCurrentLevelStage();
		
		// Clearing the flag makes the next stage load run as a fresh start with full HP.
		SetStageInitFlag(false);//ステージ読み込み時はステージ初期化をしない


		if(GoogleAnalytics.instance)
		{
			// Sent after the increment, so the reported number is the new stage.
			GoogleAnalytics.instance.SendScreenTitle("/StageClear/" + FindObjectOfType<LevelManager>().getCurrentLevelStage().ToString());
		}
	}



	void OnApplicationPause(bool pauseStatus)
	{

		// Clears every pending notification first. Then it schedules id 1 for the fever notice if
		// a positive delay remains, and ids 2 upward for daily reminders.
		if(pauseStatus) //ゲームを終了した時
		{
			//ノーティフィケーションを全て削除し、予約
			Notification.ResetAllLocalNotifications();

			double sec;
			sec = feverManager.GetFeverNoticeSec();
			if(sec > 0)
			{
				Notification.RegisterLocalNotification(1, sec, Define.FEVER_NOTICE_MESSAGE);		
			}



			//リマインドメッセージをシャッフルしておく
			string[] remindMessages = Define.RETURN_NOTICE_MESSAGES;
			
			// Swaps each slot with a randomly chosen slot, working in place on the array taken
			// from Define.
			for(int i = 0; i < remindMessages.Length; i++)
			{
				var tmp = remindMessages[i];
				int index = UnityEngine.Random.Range(0, remindMessages.Length);
				remindMessages[i] = remindMessages[index];
				remindMessages[index] = tmp;
			}

			//リマインドメッセージ
			for(int i = 0; i < remindMessages.Length; i++)
			{
				//1日後から、毎日タップしてね
				sec = (i + 1)* 24 * 60 * 60;
				// Reminder i fires (i+1) days after the pause; for example, the third message gets
				// id 4 and fires after 259200 seconds.
				Notification.RegisterLocalNotification(i + 2, sec, remindMessages[i]);
			}

		}
		else{ //アプリを再開した時

			//フィーバー消滅サウンドを抑制
			popManager.SetResumed();
			//インタースティシャル
			FindObjectOfType<AdManager>().OnResumed();


			//ノーティフィケーションの再予約
			Notification.ResetAllLocalNotifications();
		}
	}
	
	IEnumerator PlayStageStartEffect(System.Action callback)
	{

		// While this state holds, Update does nothing, until the callback's StageCommonInit sets
		// NORMAL.
		state = STATE.START_EFFECT_WAITING;
		//bossのキャラ画像テキストをOFFに
		levelDesignManager.HideCharaNameImage();
		damageManager.HideCatObj();


		//ゲージをゼロにしておく
		hpManager.SetHpGaugeMin();

		//ちょっと遅らせて実行
		yield return new WaitForSeconds(1);

		//ゲージを動かす
		hpManager.PlayHpGaugeMinMaxAnimation();


		//ポップエフェクトを生成
		GameObject charaPopEffect = Instantiate(charaPopEffectPrefab) as GameObject;
		GameObject displayNamePopEffect = Instantiate(displayNamePopEffectPrefab) as GameObject;

		charaPopEffect.transform.FindChild("mainChara").GetComponent<SpriteRenderer>().sprite = levelDesignManager.GetCharaSprite();
		displayNamePopEffect.transform.FindChild("displayName").GetComponent<SpriteRenderer>().sprite = levelDesignManager.GetCharaNameSprite();



		//アニメ取る
		Animation charaPopEffectAnimation = charaPopEffect.GetComponent<Animation>();
		Animation displayNamePopEffectAnimation = displayNamePopEffect.GetComponent<Animation>();

		// The name pop shows only for stages 1 to 11. For other stages the name object is
		// deactivated, and the wait below ignores its animation.
		bool isDispNamePopEffect = levelManager.getCurrentLevelStage() > 0 && levelManager.getCurrentLevelStage() < 12;
		if(!isDispNamePopEffect)
		{
			displayNamePopEffect.SetActive(false);
		}

		while(true)
		{
			//ポップアニメが両方終わったら次へ
			if( charaPopEffectAnimation.IsAnimationEnd() && (!isDispNamePopEffect || displayNamePopEffectAnimation.IsAnimationEnd()))
			{
				break;
			}

			yield return null;
		}


		//ボスのキャラ画像テキストをONに
		levelDesignManager.ShowCharaNameImage();
		damageManager.ShowCatObj();


		//ポップエフェクトを破棄
		Destroy(charaPopEffect);
		// Both effects are destroyed, including the name effect when it was deactivated.
		Destroy(displayNamePopEffect);


		callback();

	}


	public string GetMainBgmName()
	{
		// Stage 11, the same stage that gets the first dead effect, uses the lastbattle track.
		return levelManager.getCurrentLevelStage() == 11 ? "lastbattle" : "main";
	}

	public void DelayDispTitleDialog(string title, float delayTime = 1, string seName = "")
	{
		StartCoroutine(DelayCallback(delayTime, ()=>{			

			// The default empty name plays no sound.
			if(seName != string.Empty)
			{
				AudioManager.Instance.PlaySe(seName);	
			}

			Dialog.ShowTitleDialog(title);
		}));
	}

}
