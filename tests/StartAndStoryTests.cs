/*
 * Covers the boot path, the story scene, the scene manager's routing, the saved-date timer and
 * large money amounts. Scenes are loaded by name or story index, input is scripted through Run,
 * and results are read from printed analytics and scene lines, the shown message and PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class StartAndStoryTests : GameTest
{
	[Fact]
	public void NewGameBootsThroughTheSceneManagerIntoStoryZero()
	{
		Player.LoadScene("start");
		Run("wait 3");

		Assert.True(Printed("[analytics] /GameInit/"));
		Assert.True(Printed("[analytics] /GameBoot/"));
		// The scene manager must load before the story, checked by comparing where each line first
		// appears in the output.
		Assert.True(Player.Output.IndexOf("[scene] scene_manager") < Player.Output.IndexOf("[scene] story"));
		Assert.Equal("这座城镇被头目们占领了。", Message());
	}

	[Fact]
	public void StoryIsTypedTappedThroughAndLeadsToTheStage()
	{
		OpenStory(0);
		Run("wait 1");
		Assert.Equal("这座城镇被头目们占领了。", Message());
		Assert.True(Find<StoryManager>().cursorImage.activeSelf);

		// Three taps with waits page through story 0: the door sound plays, the stage loads and
		// the story level becomes 1.
		Run("tap 100 100", "wait 0.5", "tap 100 100", "wait 1", "tap 100 100", "wait 1.5");

		Assert.True(Printed("[se] door"));
		Assert.True(Printed("[scene] stage"));
		Assert.Equal(1, Find<LevelManager>().getCurrentLevelStory());
	}

	[Theory]
	[InlineData(1, 5, 5, "ending")]
	[InlineData(0, 2, 2, "story")]
	[InlineData(0, 3, 2, "stage")]
	public void SceneManagerRoutesByTheSavedLevels(int isEnd, int storyLv, int stageLv, string scene)
	{
		// With isEnd set to 1 the game routes to the ending. Equal levels play the story, and a
		// story level one ahead of the stage loads the stage. Only the last printed line is
		// checked.
		PlayerPrefs.SetInt("isEnd", isEnd);
		PlayerPrefs.SetInt("currentLevelStory", storyLv);
		PlayerPrefs.SetInt("currentLevelStage", stageLv);
		Player.LoadScene("scene_manager");
		Player.Frame();

		Assert.Equal("[scene] " + scene, Player.Output[Player.Output.Count - 1]);
	}

	[Fact]
	public void ChoiceWaitsForItsButtonAndJumpsToTheLabel()
	{
		OpenStory(1);
		Run("wait 1", "tap 100 100", "wait 0.3");
		// The choice state must be reached before the right button is clicked. The click then
		// shows the right path's line and removes the choice buttons.
		Assert.Equal(StoryManager.STATE.CHOICE_WAITING, Find<StoryManager>().state);

		Run("click right", "wait 0.5");

		Assert.Equal("走右边的路吧。", Message());
		Assert.Null(Find<StoryChoiceButton>());
	}

	[Fact]
	public void EndingTagMarksTheGameEnded()
	{
		OpenStory(12);
		Run("wait 1", "tap 100 100", "wait 0.5", "tap 100 100", "wait 0.3");

		Assert.True(Printed("[scene] ending"));
		Assert.Equal(1, PlayerPrefs.GetInt("isEnd"));
	}

	[Fact]
	public void RebirthStoryPlaysOnceAndClearsItsFlag()
	{
		// With this flag set, story 3 opens on the rebirth text. Finishing it clears the flag,
		// saves 4 as the story level and returns to scene_manager.
		PlayerPrefs.SetInt("isPlayRebirthSpecialStory", 1);
		OpenStory(3);
		Run("wait 1");
		Assert.Equal("……我又回到了这里。", Message());

		Run("tap 100 100", "wait 0.5", "tap 100 100", "wait 1");

		Assert.Equal(0, PlayerPrefs.GetInt("isPlayRebirthSpecialStory"));
		Assert.Equal(4, PlayerPrefs.GetInt("currentLevelStory"));
		Assert.True(Printed("[scene] scene_manager"));
	}

	[Fact]
	public void TimeManagerFirstCallSavesNowAndGivesZero()
	{
		// The first call finds no saved date, so it stores now under the key and returns 0. A
		// second call gives the few seconds since.
		Assert.Equal(0, TimeManager.getPassedSecFromLastSaveDate("someDate"));
		Assert.True(PlayerPrefs.HasKey("someDate"));
		Assert.InRange(TimeManager.getPassedSecFromLastSaveDate("someDate"), 0, 5);
	}

	[Fact]
	public void MoneyPastIntIsKeptAcrossARestart()
	{
		// The amount is beyond the range of long and is kept as decimal. Using 0.5 leaves
		// 99989999999999999999.5, which must still read back after Player.Reset.
		GameMoney.Set(99990000000000000000m);
		GameMoney.Use(0.5m);
		Player.Reset();

		Assert.Equal(99989999999999999999.5m, GameMoney.Get());
	}
}
