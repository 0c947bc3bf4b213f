/*
 * In debug builds, shows a GUI to pick a story number and play it, max out text speed, skip to the
 * end, or jump to the stage scene. Outside debug mode, Start destroys the object.
 */
using UnityEngine;

public class StoryDebugManager : MonoBehaviour {

	private bool DebugMode = Define.DEBUG_MODE;
	
	/// <summary>
	/// Starts at the slider's lower bound of -1 and is cut to a whole number every frame.
	/// </summary>
	private float storyLv = -1;
	
	void Start ()
	{
		if(!DebugMode)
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
			int height = Screen.height / 20;
			int margin = height + 5;
			int width = Screen.width / 2;
			
			int dispCount = 1;
			
			// The label takes the top row, so the controls start at row index 1 below it.
			GUI.Label(new Rect(marginX, marginY, width * 2, height), "Choose storyLv by slider and push play button.");

			
			//会話コンテンツLVの設定
			storyLv = (int)GUI.HorizontalSlider(new Rect(marginX, marginY + dispCount * margin, width, height), storyLv, -1, 50);
			dispCount++;
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Play Story " + storyLv.ToString()))
			{
				// The debug flag and number go to the StoryManager in the current scene before the
				// story scene is loaded.
				FindObjectOfType<StoryManager>().SetDebugModeState(true);
				FindObjectOfType<StoryManager>().SetDebugModeNo((int)storyLv);
				Application.LoadLevel("story");
			}
			dispCount++;
			
			

			//会話スピード
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Text Speed Max"))
			{
				FindObjectOfType<StoryManager>().textDispSec = 0;
			}
			dispCount++;
			

			//会話スキップ
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Skip to End"))
			{
				// Sets the StoryManager state straight to SCENE_CHANGE, skipping the remaining
				// dialogue.
				FindObjectOfType<StoryManager>().state = StoryManager.STATE.SCENE_CHANGE;
			}
			dispCount++;
			
			//会話終わった後のシーンを表示できるか
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Go to Stage"))
			{
				Application.LoadLevel("stage");

				
			}
			dispCount++;
			
			//デバッグモードを非表示
			if(GUI.Button(new Rect(marginX, marginY + dispCount * margin, width, height), "Hide"))
			{
				DebugMode = false;
			}
			dispCount++;


		}
	}
}
