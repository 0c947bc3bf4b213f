using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh game: its own save file, the example's scenes, nothing live.
public abstract class GameTest
{
	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "tapgame-test-" + Guid.NewGuid() + ".txt"));
		Player.Reset();
		Define.DEBUG_MODE = false;
		GoogleIAB.SetPaidForTest(false);
		Scenes.Register();
	}

	protected static void Run(params string[] commands)
	{
		foreach(string command in commands)
		{
			Player.Execute(command);
		}
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	protected static bool Printed(string line)
	{
		return Player.Output.Contains(line);
	}

	protected static bool PrintedStart(string start)
	{
		return Player.Output.Any(line => line.StartsWith(start));
	}

	// The live objects whose name starts with name, as `show` lists them.
	protected static int CountLive(string name)
	{
		int start = Player.Output.Count;
		Player.Execute("show");
		int count = Player.Output.Skip(start).Count(line => line.Substring(6).TrimStart().StartsWith(name + " ("));
		Player.Output.RemoveRange(start, Player.Output.Count - start);
		return count;
	}

	// Opens a stage as the scene_manager does after a story: a reload keeps the stage as saved.
	protected static void OpenStage(int stage, bool isNewStage = false)
	{
		PlayerPrefs.SetInt("currentLevelStage", stage);
		PlayerPrefs.SetInt("currentLevelStory", stage + 1);
		PlayerPrefs.SetInt("stageInitFlag", isNewStage ? 0 : 1);
		Player.LoadScene("stage");
		Player.Frame();
	}

	protected static void OpenStory(int story)
	{
		PlayerPrefs.SetInt("currentLevelStory", story);
		PlayerPrefs.SetInt("currentLevelStage", story);
		Player.LoadScene("story");
		Player.Frame();
		Find<StoryManager>().textDispSec = 0;
	}

	protected static string Message()
	{
		return Find<StoryManager>().messageText.text;
	}
}
