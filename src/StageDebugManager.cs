/*
 * In debug builds, draws an immediate-mode button panel for testing. It can jump to a stage, set
 * status levels, change money and fever, and trigger scene, effect and purchase actions. Outside
 * debug mode the object destroys itself in Start. Start seeds the sliders from the saved stage and
 * status levels, so the panel opens on the current values. OnGUI places each row by incrementing
 * dispCount, so a row's height on screen depends on how many blocks come before it.
 */
using UnityEngine;

public class StageDebugManager : MonoBehaviour {

	/// <summary>
	/// Read from Define.DEBUG_MODE when the object is created. The Hide button sets it to false,
	/// which stops OnGUI drawing without destroying the object.
	/// </summary>
	private bool DebugMode = Define.DEBUG_MODE;

	/// <summary>
	/// Kept as float because GUI.HorizontalSlider works in floats. Each value is cut to a whole
	/// number after every slider call, so the button labels never show fractions.
	/// </summary>
	private float stageLv = 1;
	private float attackLv = 1;
	private float moneyLv = 1;
	private float feverLv = 1;

	void Start () {

		if(DebugMode)
		{
			// The slider shows a 1-based stage number, so one is added here and taken off again
			// before SetDebugLv. For example, saved stage 4 shows as "Go Stage 5".
			stageLv = FindObjectOfType<LevelManager>().getCurrentLevelStage() + 1;
			attackLv = FindObjectOfType<StatusManager>().GetStatusLv("attack");
			moneyLv = FindObjectOfType<StatusManager>().GetStatusLv("moneyRate");
			feverLv = FindObjectOfType<StatusManager>().GetStatusLv("feverTime");
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	public void OnGUI()
	{
		if(DebugMode)
		{
			int marginX = 10;
			int marginY = 10;
			// Sizes follow the screen: each row is a 25th of the screen height plus a 2-pixel gap.
			// Buttons take a third of the width, and the slider sits in the next third.
			int height = Screen.height / 25;
			int margin = height + 2;
			int width = Screen.width / 3;

			int dispCount = 0;
			
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "All Reset"))
			{
				PlayerPrefs.DeleteAll();
			}
			dispCount++;

			//ステージ設定
			stageLv = (int)GUI.HorizontalSlider(new Rect(marginX + width, marginY + dispCount * margin, width, height), stageLv, 1, 50);
			// The slider is drawn first at the same row height, to the right of the button, with a
			// range of 1 to 50.
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Go Stage " + stageLv.ToString()))
			{
				// Converts back to a zero-based stage. Setting stageInitFlag to 0 makes the stage
				// scene's Start treat the load as a fresh start, so HP is filled and the start
				// effect plays.
				FindObjectOfType<LevelManager>().SetDebugLv((int)stageLv - 1);
				FindObjectOfType<HpManager>().DebugSetHpMax();
				PlayerPrefs.SetInt("stageInitFlag", 0);
				Application.LoadLevel("stage");
			}
			dispCount++;			


			//Attack上げ
			attackLv = (int)GUI.HorizontalSlider(new Rect(marginX + width, marginY + dispCount * margin, width, height), attackLv, 1, 99);
			// Writes the level straight to PlayerPrefs without the max-level clamp that
			// AddStatusLv applies. The slider allows up to 99.
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Set Attack Lv = " + attackLv.ToString()))
			{
				FindObjectOfType<StatusManager>().SetStatusLv("attack", (int)attackLv);
			}
			dispCount++;
			

			//Money上げ
			moneyLv = (int)GUI.HorizontalSlider(new Rect(marginX + width, marginY + dispCount * margin, width, height), moneyLv, 1, 99);
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Set Money Lv = " + moneyLv.ToString()))
			{
				FindObjectOfType<StatusManager>().SetStatusLv("moneyRate", (int)moneyLv);
			}
			dispCount++;

			//Fever上げ
			feverLv = (int)GUI.HorizontalSlider(new Rect(marginX + width, marginY + dispCount * margin, width, height), feverLv, 1, 99);
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Set Fever Lv = " + feverLv.ToString()))
			{
				FindObjectOfType<StatusManager>().SetStatusLv("feverTime", (int)feverLv);
			}
			dispCount++;

			
			//Money 加算
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Money Get Coin x 100"))
			{
				// Adds the current moneyRate level parameter multiplied by 100; for example, a
				// parameter of 3 adds 300.
				GameMoney.Add(FindObjectOfType<StatusManager>().GetLvParam("moneyRate")*100);
			}
			dispCount++;

			//Money 0
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Money Reset"))
			{
				GameMoney.Set(0);
			}
			dispCount++;
			

			
			//Money 最大
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Money Max"))
			{
				// The m suffix makes this a decimal literal, which is needed because the value is
				// beyond the range of long.
				GameMoney.Set(99990000000000000000m);
			}
			dispCount++;
			
			//Fever 最大
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Fever Max"))
			{
				FindObjectOfType<FeverManager>().SetFeverGaugeMax();
			}
			dispCount++;

			//イベント 強制終了
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Kill"))
			{
				FindObjectOfType<HpManager>().DebugKill();
			}
			dispCount++;


			//会話画面 に
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Go to Story"))
			{
				AudioManager.Instance.StopBgmImmediately();
				Application.LoadLevel("story");
			}
			dispCount++;

			//Stageと会話LVをふやす
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Stage & Story Lv Add"))
			{
				FindObjectOfType<LevelManager>().incrementCurrentLevelStage();	
				FindObjectOfType<LevelManager>().incrementCurrentLevelStory();	
			}
			dispCount++;


			//デバッグモードを非表示
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Hide"))
			{
				// Only stops this object from drawing; its Start-time values and the object itself
				// remain.
				DebugMode = false;
			}
			dispCount++;


		
			//Shattered Display Effect
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Glass Destroy"))
			{
				FindObjectOfType<ShatteredDisplayEffect>().OnExecute();
			}
			dispCount++;



			//info
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "get product info"))
			{
				FindObjectOfType<InAppPurchaseBridge>().GetPurchaseItemDataList();	
			}
			dispCount++;



			
			
			//Consume
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Consume 1"))
			{
				// Asks the billing plugin to consume the given product so that the same item can
				// be bought again while testing.
				GoogleIAB.consumeProduct("jp.co.dorrodex.kimiboku.fevermax");	
			}
			dispCount++;
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Consume 2"))
			{
				GoogleIAB.consumeProduct("jp.co.dorrodex.kimiboku.money_lv1up");	
			}
			dispCount++;
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Consume 3"))
			{
				GoogleIAB.consumeProduct("jp.co.dorrodex.kimiboku.money_lv3up");	
			}
			dispCount++;
			
			

		}
	}
}
