/*
 * Checks the OnGUI debug panels: with Define.DEBUG_MODE on, the start, stage and story panels open
 * scenes, jump stages, kill bosses and replay stories, and with it off the panel is removed. The
 * gui command presses the first drawn button whose label starts with the given text.
 */
using UnityEngine;
using Xunit;

public class DebugPanelTests : GameTest
{
	[Fact]
	public void StartSceneStaysOpenAndItsButtonsOpenTheScenes()
	{
		Define.DEBUG_MODE = true;
		Player.LoadScene("start");
		Run("wait 0.2");
		Assert.False(Printed("[scene] scene_manager"));

		Run("gui test");

		Assert.True(Printed("[scene] test"));
	}

	[Fact]
	public void StagePanelGoesToAStageFreshAndKillsItsBoss()
	{
		Define.DEBUG_MODE = true;
		OpenStage(0);
		// slider 1 3 sets the first slider drawn in the next frame's OnGUI to 3, for that frame
		// only.
		Run("gui Money Get Coin", "slider 1 3", "gui Go Stage 3", "wait 3");

		Assert.Equal(100, GameMoney.Get());
		Assert.Equal(2, Find<LevelManager>().getCurrentLevelStage());
		Assert.Equal(3, Find<LevelManager>().getCurrentLevelStory());
		Assert.Equal(1, Find<HpManager>().hpGauge.fillAmount);

		Run("gui Kill", "wait 0.1", "gui Consume 1");

		Assert.Equal(StageManager.STATE.HP_ZERO_WAITING, Find<StageManager>().state);
		Assert.EndsWith(".fevermax failed: not owned", Player.Output.FindLast(line => line.StartsWith("[billing] consume")));
	}

	[Fact]
	public void StoryPanelPlaysAChosenSceneOnceThenTheNormalStory()
	{
		Define.DEBUG_MODE = true;
		OpenStory(2);
		Run("slider 1 -1", "gui Play Story", "gui Text Speed Max", "wait 1");
		Assert.Equal("……我又回到了这里。", Find<StoryManager>().messageText.text);

		Run("gui Skip to End", "wait 2.5");

		Assert.Equal("森林里也有头目在等着。", Find<StoryManager>().messageText.text);
		Assert.Equal(2, Find<LevelManager>().getCurrentLevelStory());
	}

	[Fact]
	public void PanelsRemoveThemselvesOutsideDebugMode()
	{
		OpenStage(0);
		// GameTest turns DEBUG_MODE off, so no Kill label is drawn and the gui command prints its
		// miss.
		Run("wait 0.1", "gui Kill");

		Assert.Null(Find<StageDebugManager>());
		Assert.True(Printed("[gui] no button Kill"));
	}
}
