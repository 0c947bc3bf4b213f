/*
 * Exercises the shop panel of the stage scene: buying a status level for coins, refusal when coins
 * ran out after the row was drawn, the top-level row, parsing of the status master text, and packs
 * bought through the test billing switch. BuyButton walks the panel's children by name, so a row
 * or button renamed in the scene gives a NullReferenceException from the next FindChild.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	static Button BuyButton(string name)
	{
		return Find<ShopManager>().shopPanel.transform.FindChild(name + "Row").FindChild(name + "BuyButton").GetComponent<Button>();
	}

	[Fact]
	public void ShopSlidesInSellsALevelForCoinsAndSlidesOut()
	{
		OpenStage(0);
		GameMoney.Set(15);
		Run("wait 0.6");
		Assert.True(Find<ShopManager>().canPurchaseImage.activeSelf);

		Run("click shopButton", "wait 0.6");
		// The third argument is a precision of three decimal places, so the slid-in panel must
		// rest at world y = -1.
		Assert.Equal(-1, Find<ShopManager>().shopPanel.transform.position.y, 3);
		Assert.True(Printed("[bgm] shop"));
		Assert.False(BuyButton("moneyRate").interactable);

		// Attack costs 10 at level 1, as a later test asserts, so 15 coins leave 5, and the test
		// expects that to be too few for level 3.
		Run("click attackBuyButton", "wait 0.6");
		Assert.Equal(2, Find<StatusManager>().GetStatusLv("attack"));
		Assert.Equal(5, GameMoney.Get());
		Assert.Equal("Lv 2", BuyButton("attack").transform.parent.FindChild("lvText").GetComponent<Text>().text);
		Assert.False(BuyButton("attack").interactable);
		Assert.False(Find<ShopManager>().canPurchaseImage.activeSelf);

		Run("click shopCloseButton", "wait 0.6");
		Assert.Equal(-12, Find<ShopManager>().shopPanel.transform.position.y, 3);
		Assert.Equal("[bgm] main", Player.Output.FindLast(line => line.StartsWith("[bgm] ") && line != "[bgm] stop"));
		Assert.True(Printed("[ad] interstitial show"));
	}

	[Fact]
	public void MoneySpentSinceTheRowWasDrawnGetsTheNotEnoughDialog()
	{
		OpenStage(0);
		GameMoney.Set(15);
		Run("click shopButton");
		// Money drops to 5 after the row was drawn at 15, so the button is still interactable and
		// the click reaches the game's handler; the test expects that handler itself to refuse
		// with the not-enough dialog.
		GameMoney.Set(5);
		Run("click attackBuyButton");

		Assert.True(PrintedStart("[dialog] 所持金不足。"));
		Assert.Equal(1, Find<StatusManager>().GetStatusLv("attack"));
		Assert.Equal(5, GameMoney.Get());
	}

	[Fact]
	public void TopLevelHasNoPriceAndCannotBeBought()
	{
		OpenStage(0);
		StatusManager status = Find<StatusManager>();
		// Adding 10 levels is expected to stop at feverTime's top level of 4, where the next price
		// is 0 and the button shows a dash even with 1000 coins.
		status.AddStatusLv("feverTime", 10);
		GameMoney.Set(1000);
		Run("click shopButton");

		Assert.Equal(4, status.GetStatusLv("feverTime"));
		Assert.Equal(0, status.GetRequireMoneyForNextLv("feverTime"));
		Assert.Equal("30秒(强化极限)", BuyButton("feverTime").transform.parent.FindChild("subText").GetComponent<Text>().text);
		Assert.Equal("-", BuyButton("feverTime").GetComponentInChildren<Text>().text);
		Assert.False(BuyButton("feverTime").interactable);
		Assert.Equal(10, status.GetRequireMoneyForNextLv("attack"));
	}

	[Fact]
	public void MasterTextWithBlankLinesOrATrailingNewlineSetsUpEveryStatus()
	{
		// The object is made inactive first so AddComponent runs no Awake; SetActive(true) then
		// awakens the StatusManager after both master rows are in its list.
		GameObject obj = new GameObject("StatusManager");
		obj.SetActive(false);
		StatusManager status = obj.AddComponent<StatusManager>();
		// Two costs and three params, with a blank line and a trailing newline, are expected to
		// give a top level of 3 and a next-level param of 2.
		status.statusMasterList.Add(new StatusMaster { id = "attack", requireLvUpMoneyListText = "10\n\n30\n", lvParamListText = "1\n2\n4\n" });
		status.statusMasterList.Add(new StatusMaster { id = "moneyRate", requireLvUpMoneyListText = "20", lvParamListText = "1\n1.5" });
		obj.SetActive(true);

		Assert.Equal(3, status.GetStatusMaxLv("attack"));
		Assert.Equal(2, status.GetLvParamForNextLv("attack"));
		Assert.Equal(1, status.GetStatusLv("moneyRate"));
		Assert.Equal(20, status.GetRequireMoneyForNextLv("moneyRate"));
	}

	[Fact]
	public void UnpaidPackRaisesNothingAndSaysSo()
	{
		OpenStage(0);
		Assert.Equal("¥360", BuyButton("attackPack").GetComponentInChildren<Text>().text);
		Assert.Equal("1点→8点", BuyButton("attackPack").transform.parent.FindChild("subText1").GetComponent<Text>().text);

		Run("click attackPackBuyButton");

		Assert.True(Printed("[billing] purchase pack.attack_lv3up not paid"));
		Assert.True(PrintedStart("[dialog] 购买失败。"));
		Assert.Equal(1, Find<StatusManager>().GetStatusLv("attack"));
	}

	[Fact]
	public void PaidPacksRaiseLevelsUpToTheTopAndFillTheFeverGauge()
	{
		OpenStage(0);
		// The paid switch is on only around the two clicks, so the checks after them see unpaid
		// billing again.
		GoogleIAB.SetPaidForTest(true);
		Run("click feverMaxPackBuyButton", "click allPackBuyButton");
		GoogleIAB.SetPaidForTest(false);

		Assert.Equal(0, Find<FeverManager>().GetFeverNoticeSec());
		Assert.True(Printed("[billing] consumed pack.fevermax"));
		Assert.True(Printed("[billing] consumed pack.all_lv5up"));
		StatusManager status = Find<StatusManager>();
		Assert.Equal(6, status.GetStatusLv("attack"));
		Assert.Equal(5, status.GetStatusLv("moneyRate"));
		Assert.Equal(4, status.GetStatusLv("feverTime"));
		Assert.False(BuyButton("allPack").interactable);
		Assert.Equal("-", BuyButton("allPack").GetComponentInChildren<Text>().text);
		Assert.Equal("Lv 6", BuyButton("attack").transform.parent.FindChild("lvText").GetComponent<Text>().text);
	}
}
