using UnityEngine;

/// <summary>
/// A button of the story choice window: jumps the story to its label and closes the window.
/// </summary>
public class StoryChoiceButton : MonoBehaviour {

	public string labelName;
	public GameObject choiceWindow;

	public void OnButtonClick()
	{
		FindObjectOfType<StoryManager>().JumpToLabel(labelName);
		Destroy(choiceWindow);
	}
}
