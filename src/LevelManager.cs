using UnityEngine;

/// <summary>
/// The story and stage progress, both 0 on first boot.
/// </summary>
public class LevelManager : MonoBehaviour {

	string storyLvSaveKey = "currentLevelStory";
	string stageLvSaveKey = "currentLevelStage";

	public int getCurrentLevelStory()
	{
		return PlayerPrefs.GetInt(storyLvSaveKey, 0);
	}

	public int getCurrentLevelStage()
	{
		return PlayerPrefs.GetInt(stageLvSaveKey, 0);
	}

	public void incrementCurrentLevelStory()
	{
		PlayerPrefs.SetInt(storyLvSaveKey, getCurrentLevelStory() + 1);
		PlayerPrefs.Save();
	}

	public void incrementCurrentLevelStage()
	{
		PlayerPrefs.SetInt(stageLvSaveKey, getCurrentLevelStage() + 1);
		PlayerPrefs.Save();
	}

	// The story is put one past the stage, so that stage lv itself comes next.
	public void SetDebugLv(int lv)
	{
		PlayerPrefs.SetInt(stageLvSaveKey, lv);
		PlayerPrefs.SetInt(storyLvSaveKey, lv + 1);
		PlayerPrefs.Save();
	}
}
