/*
 * Picks the starting scene. It loads "ending" if the saved isEnd flag is 1; otherwise "story" when
 * the story level is at or below the stage level, else "stage".
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// エンディング
		if (PlayerPrefs.GetInt ("isEnd", 0) == 1) {
			Application.LoadLevel ("ending");
			return;
		}

		LevelManager levelManager = FindObjectOfType<LevelManager> ();
		int storyLv = levelManager.getCurrentLevelStory ();
		int stageLv = levelManager.getCurrentLevelStage ();

		Debug.Log ("storyLv:" + storyLv);
		Debug.Log ("stageLv:" + stageLv);

		string sceneName;
		if (storyLv <= stageLv) {
			sceneName = "story";
		} else {
			sceneName = "stage";
		}
		Application.LoadLevel (sceneName);
	}
}
