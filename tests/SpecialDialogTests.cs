/*
 * Drives the stage scene's special dialogs, mostly by calling SpecialDialogManager's timing checks
 * directly, and checks which dialog is live, what a yes or no saves in PlayerPrefs, and which
 * rewards, URLs and ads follow. Shown gives the live dialog's name, or null, since
 * FindObjectOfType skips inactive and destroyed objects.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using Xunit;

public class SpecialDialogTests : GameTest
{
	static string Shown()
	{
		SpecialDialog dialog = Find<SpecialDialog>();
		return dialog == null ? null : dialog.name;
	}

	[Fact]
	public void StageStartDialogStopsAttacksAndItsAnswerIsSaved()
	{
		OpenStage(1, true);
		Run("wait 3");
		Assert.Equal("tutorial_feverDialog", Shown());
		Assert.Equal("special_dialog", Find<DamageManager>().catObj.GetComponent<SpriteRenderer>().sortingLayerName);
		// A tap is one pressed frame then one released frame; while the dialog is up the HP gauge
		// must stay full, so the tap did no damage.
		Run("tap 320 718");
		Assert.Equal(1, Find<HpManager>().hpGauge.fillAmount);

		Run("click yes", "wait 0.1");

		Assert.Null(Shown());
		Assert.True(Find<FeverManager>().isFeverMode());
		Assert.Equal((int)SpecialDialogResult.SELECT_YES, PlayerPrefs.GetInt("specialDialogResult_tutorial_fever"));
	}

	[Fact]
	public void ReviewYesOpensTheStoreAndGivesTheRewardASecondLater()
	{
		OpenStage(3);
		Find<SpecialDialogManager>().CheckStageStartTiming();
		// Right after yes the money is already 500 and no dialog is printed; the money sound and
		// the receipt dialog are expected only after 1.2 s more.
		Run("click yes");

		Assert.True(Printed("[url] " + Define.REVIEW_URL));
		Assert.Equal(500, GameMoney.Get());
		Assert.False(PrintedStart("[dialog]"));
		Run("wait 1.2");
		Assert.True(Printed("[se] money"));
		Assert.True(PrintedStart("[dialog] 收下了"));
	}

	[Fact]
	public void OnlyOnceDialogsGiveWayToTheOneThatNeedsTheirAnswer()
	{
		OpenStage(6);
		SpecialDialogManager manager = Find<SpecialDialogManager>();
		// Each call checks the timing once; the test expects the second review dialog on the next
		// check after no, and none after yes.
		manager.CheckStageStartTiming();
		Assert.Equal("review1Dialog", Shown());
		Run("click no", "wait 0.1");

		manager.CheckStageStartTiming();
		Assert.Equal("review2Dialog", Shown());
		Run("click yes", "wait 0.1");

		manager.CheckStageStartTiming();
		Assert.Null(Shown());
	}

	[Fact]
	public void VideoAdShowsEverySecondFeverEndAndYesFillsTheGauge()
	{
		UnityAds.Init("test");
		OpenStage(0);
		SpecialDialogManager manager = Find<SpecialDialogManager>();
		manager.CheckFeverEndTiming();
		Assert.Null(Shown());
		manager.CheckFeverEndTiming();
		Assert.Equal("videoAdDialog", Shown());

		Run("click yes");

		Assert.True(Printed("[ad] video ad watched"));
		Assert.Equal(0, Find<FeverManager>().GetFeverNoticeSec());
	}

	[Fact]
	public void OnlyOneDialogAtATime()
	{
		OpenStage(1);
		SpecialDialogManager manager = Find<SpecialDialogManager>();
		// Both checks run back to back before any frame; only the share dialog may be live, and
		// CountLive scans a show listing for any tutorial dialog.
		manager.CheckPopMinTiming();
		manager.CheckStageStartTiming();
		Run("wait 0.1");

		Assert.Equal("share1Dialog", Shown());
		Assert.Equal(0, CountLive("tutorial_feverDialog"));
	}

	[Fact]
	public void ShareDialogRewardsEachShareOnceAndCloseSavesYes()
	{
		OpenStage(0);
		Find<SpecialDialogManager>().CheckPopMinTiming();
		Run("click line", "click line", "click twitter", "click twitter");

		Assert.Equal(2, Player.Output.FindAll(line => line == "[share] LINE: " + Define.SHARE_DIALOG_LINE_TEXT1).Count);
		Assert.Equal(1000, GameMoney.Get());

		Run("click close", "wait 0.1");

		Assert.Null(Shown());
		Assert.Equal((int)SpecialDialogResult.SELECT_YES, PlayerPrefs.GetInt("specialDialogResult_share1"));
	}

	// The first request of a process may take a while.
	static ServerNoticeSpecialDialog WaitForNotice()
	{
		// Polls at most 50 times with 0.1 s of game time each, about 5 s, and may still return
		// null.
		for(int i = 0; i < 50 && (Find<ServerNoticeSpecialDialog>() == null || Find<ServerNoticeSpecialDialog>().image.sprite.texture == null); i++)
		{
			Run("wait 0.1");
		}
		return Find<ServerNoticeSpecialDialog>();
	}

	[Fact]
	public void ServerNoticeShowsOnReloadUntilAnsweredYes()
	{
		HttpListener server = NoticeServer.Start(Define.SERVER_NOTICE_ROOT_URL, Path.Combine(AppContext.BaseDirectory, "data"));
		// The listener is stopped in finally so a failed assert does not leave it bound for later
		// tests; the last reload then runs with no server.
		try
		{
			OpenStage(0);
			ServerNoticeSpecialDialog notice = WaitForNotice();
			Assert.StartsWith("新版本已发布", notice.textWithImage.text);
			Assert.Equal(64, notice.image.sprite.texture.width);
			Run("click yes", "wait 0.1");
			Assert.True(Printed("[url] http://localhost:8765/article_click?id=1&link_url=http%3A%2F%2Flocalhost%3A8765%2Fnews%2Fversion"));

			OpenStage(0);
			Run("wait 1");
			notice = Find<ServerNoticeSpecialDialog>();
			Assert.StartsWith("周末活动开始了", notice.textNoImage.text);
			Assert.False(notice.image.gameObject.activeSelf);
			Run("click no", "wait 0.1");
		}
		finally
		{
			server.Stop();
		}

		OpenStage(0);
		Run("wait 1");
		Assert.Null(Shown());
		Assert.Equal(StageManager.STATE.NORMAL, Find<StageManager>().state);
	}
}
