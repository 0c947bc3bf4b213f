/*
 * Drives stage scenes through the shared GameTest helpers. Each test opens a stage by index and
 * feeds scripted input: taps, waits, clicks, pause and resume. It then checks the HP gauge, money,
 * saved PlayerPrefs and the lines the player prints for sound, scenes, shares and ads. Saved state
 * is seeded in PlayerPrefs before OpenStage so the stage reads it on load, and reopening a stage
 * within one test checks what it restores.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
	[Fact]
	public void NewStagePlaysTheStartEffectThenFightsAtFullHp()
	{
		// Half a second in, the cat is hidden and the gauge reads 0. Three seconds in, the stage
		// is NORMAL, the gauge is full and the main bgm has printed.
		OpenStage(1, true);
		Run("wait 0.5");
		Assert.False(Find<DamageManager>().catObj.activeSelf);
		Assert.Equal(0, Find<HpManager>().hpGauge.fillAmount);

		Run("wait 2.5");

		Assert.Equal(StageManager.STATE.NORMAL, Find<StageManager>().state);
		Assert.True(Find<DamageManager>().catObj.activeSelf);
		Assert.Equal(1, Find<HpManager>().hpGauge.fillAmount);
		Assert.True(Printed("[bgm] main"));
		Assert.Equal("tutorial_feverDialog", Find<SpecialDialog>().name);
	}

	[Fact]
	public void ReloadKeepsTheSavedHp()
	{
		OpenStage(0);
		Run("tap 320 718", "tap 320 718");
		// Two taps leave 0.8, so each tap on stage 0 removed 0.1 of the gauge. The same value must
		// be read back after the stage is reopened.
		Assert.Equal(0.8f, Find<HpManager>().hpGauge.fillAmount, 3);

		OpenStage(0);

		Assert.Equal(0.8f, Find<HpManager>().hpGauge.fillAmount, 3);
	}

	[Fact]
	public void ReloadWithASavedZeroHpStartsAtFullHp()
	{
		// A saved HP of zero is not restored: the stage starts full, and one tap then leaves
		// 29/30, the same as a fresh stage 1.
		PlayerPrefs.SetString("bossHp", "0");
		OpenStage(1);
		Assert.Equal(1, Find<HpManager>().hpGauge.fillAmount);

		Run("tap 320 718");

		Assert.Equal(29f / 30, Find<HpManager>().hpGauge.fillAmount, 3);
	}

	[Fact]
	public void LastStagePlaysItsOwnBgm()
	{
		OpenStage(11);

		Assert.True(Printed("[bgm] lastbattle"));
	}

	[Fact]
	public void TapsLowerHpAndTheClearPaysTheBonusBeforeNext()
	{
		OpenStage(1);
		Run("tap 320 718");
		Assert.Equal(29f / 30, Find<HpManager>().hpGauge.fillAmount, 3);

		// With attack at level 6 the next tap finishes the boss. Within 4 seconds the clear pays
		// 150, shows it in deadRewardText and advances currentLevelStage to 2, all before the next
		// button is clicked.
		Find<StatusManager>().SetStatusLv("attack", 6);
		Run("tap 320 718", "wait 4");

		Assert.Equal(150, GameMoney.Get());
		Assert.Equal("150", Find<StageManager>().deadRewardText.text);
		Assert.Equal(2, Find<LevelManager>().getCurrentLevelStage());
		Assert.False(Find<DamageManager>().catObj.activeSelf);

		Run("click clearNextButton", "wait 0.2");

		Assert.True(Printed("[scene] story"));
	}

	[Fact]
	public void FirstStageClearGoesStraightToTheStory()
	{
		OpenStage(0);
		// Unlike stage 1, clearing stage 0 pays nothing and loads the story scene with no button
		// click, saving 1 as the stage level.
		Find<HpManager>().DebugKill();
		Run("wait 2.5");

		Assert.True(Printed("[scene] story"));
		Assert.Equal(0, GameMoney.Get());
		Assert.Equal(1, PlayerPrefs.GetInt("currentLevelStage"));
	}

	[Fact]
	public void FirstBootPopsBallsAndCoinsThatComeBackOnReload()
	{
		OpenStage(0);
		// One frame is enough for the first boot to save 60 under the ball key and 10 under the
		// coin key. After reopening, 60 + 10 = 70 items are live again.
		Player.Frame();
		Assert.Equal(60, PlayerPrefs.GetInt("alreadyPopNum_coin_ball"));
		Assert.Equal(10, PlayerPrefs.GetInt("alreadyPopNum_coin"));

		OpenStage(0);
		Player.Frame();

		Assert.Equal(70, CountLive("ball") + CountLive("coin"));
	}

	[Fact]
	public void TimeAwayPopsTheMissedItemsUpToTheCap()
	{
		// The first-boot flag is already set, so only time away adds items. Starting from 75
		// saved, 100 seconds away ends at 80 both in the count and on screen.
		PlayerPrefs.SetInt("firstBootFlag", 1);
		PlayerPrefs.SetInt("alreadyPopNum_coin_ball", 75);
		PlayerPrefs.SetString("popDateSaveKey", DateTime.Now.AddSeconds(-100).ToBinary().ToString());
		OpenStage(0);
		Player.Frame();

		Assert.Equal(80, Find<PopManager>().GetPopItemNum());
		Assert.Equal(80, CountLive("ball") + CountLive("coin"));
	}

	[Fact]
	public void TappedCoinFliesToTheCounterAndFewItemsAskForAShare()
	{
		PlayerPrefs.SetInt("firstBootFlag", 1);
		// Six coins are saved. Tapping one leaves 5 and opens the share dialog. After 1.5 seconds
		// money is 1 and the counter text shows it.
		PlayerPrefs.SetInt("alreadyPopNum_coin", 6);
		OpenStage(0);
		Player.Frame();
		Run("tap coin");

		Assert.True(Printed("[se] se_coinget_1"));
		Assert.Equal(5, Find<PopManager>().GetPopItemNum());
		Assert.Equal("share1Dialog", Find<SpecialDialog>().name);
		Run("wait 1.5");
		Assert.True(Printed("[se] money"));
		Assert.Equal(1, GameMoney.Get());
		Assert.Equal("1", Find<GameMoneyText>().GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void TappedBallIsCollectedAndTheBossIsNot()
	{
		PlayerPrefs.SetInt("firstBootFlag", 1);
		PlayerPrefs.SetInt("alreadyPopNum_coin_ball", 7);
		OpenStage(0);
		Player.Frame();
		// Tapping the boss position leaves the item count at 7; only tapping the ball lowers the
		// saved count to 6.
		Run("tap 320 718");
		Assert.Equal(7, Find<PopManager>().GetPopItemNum());

		Run("tap ball");

		Assert.Equal(6, PlayerPrefs.GetInt("alreadyPopNum_coin_ball"));
	}

	[Fact]
	public void FullGaugeStartsFeverThatEndsWithItsDialogCheck()
	{
		UnityAds.Init("test");
		OpenStage(0);
		// With this status entry set to 1, the fever ends within the 1.4 seconds waited.
		// Afterwards the last bgm other than stop is main, the video ad dialog count is 1 and the
		// notice time is 170 to 180 seconds.
		Find<StatusManager>().statusMasterList[2].lvParamList[0] = 1;
		Find<FeverManager>().SetFeverGaugeMax();
		Run("wait 0.2");
		Assert.True(Find<FeverManager>().isFeverMode());
		Assert.True(Printed("[bgm] fever"));

		Run("wait 1.2");

		Assert.False(Find<FeverManager>().isFeverMode());
		Assert.Equal("[bgm] main", Player.Output.Last(line => line.StartsWith("[bgm] ") && line != "[bgm] stop"));
		Assert.Equal(1, PlayerPrefs.GetInt("specialDialogCount_videoAd"));
		Assert.InRange(Find<FeverManager>().GetFeverNoticeSec(), 170, 180);
	}

	[Fact]
	public void FullGaugeSetDuringAFeverStartsTheNextOne()
	{
		OpenStage(0);
		Find<StatusManager>().statusMasterList[2].lvParamList[0] = 1;
		FeverManager fever = Find<FeverManager>();
		fever.SetFeverGaugeMax();
		Run("wait 0.2");
		// Filling the gauge again mid-fever starts a second one, so two fever bgm lines print and
		// fever is still on 1.2 seconds later.
		fever.SetFeverGaugeMax();

		Run("wait 1.2");

		Assert.True(fever.isFeverMode());
		Assert.Equal(2, Player.Output.Count(line => line == "[bgm] fever"));
	}

	[Fact]
	public void ShareButtonsPostTheStageUnlessADialogIsOpen()
	{
		OpenStage(2);
		// Stage index 2 appears as stage 3 in the share text. The Twitter share follows a 640x1136
		// screenshot and carries its image path.
		Run("click shareLineButton", "click shareTwitterButton");

		Assert.True(Printed("[share] LINE: 我正在挑战第3关！"));
		Assert.True(PrintedStart("[screenshot] 640x1136 "));
		Assert.True(PrintedStart("[share] Twitter: 我正在挑战第3关！ #tapgame image=/"));

		Find<SpecialDialogManager>().CheckPopMinTiming();
		// Output is counted before the click so that only lines printed after it are searched for
		// a share.
		int count = Player.Output.Count;
		Run("click shareLineButton");
		Assert.DoesNotContain(Player.Output.Skip(count), line => line.StartsWith("[share]"));
	}

	[Fact]
	public void LeavingSchedulesNoticesAndReturningShowsTheAd()
	{
		OpenStage(0);
		Run("pause");

		// Pausing registers notices 1 to 4, the third after 2 * 24 * 60 * 60 = 172800 seconds.
		// Resuming shows an interstitial and empties the list.
		Assert.Equal(new[] { 1, 2, 3, 4 }, Notification.Registered.Select(notice => notice.id));
		Assert.InRange(Notification.Registered[0].sec, 170, 180);
		Assert.Equal(2 * 24 * 60 * 60, Notification.Registered[2].sec);

		Run("resume");

		Assert.True(Printed("[ad] interstitial show"));
		Assert.Empty(Notification.Registered);

		int count = Player.Output.Count;
		// After the boss is killed, a later pause and resume must not show the interstitial again.
		Find<HpManager>().DebugKill();
		Run("wait 0.1", "pause", "resume");
		Assert.DoesNotContain("[ad] interstitial show", Player.Output.Skip(count));
	}
}
