/*
 * Builds every scene and prefab in code: Register pairs each scene name with a builder for
 * Player.Scene, and each resource path with a builder wrapped by Player.Prefab. Builders stack
 * GameObjects through small helpers: Obj makes a named object at a local x, y under an optional
 * parent, and Add, Label, Img and Btn add one component on top of it. BuildStage then fills the
 * managers' inspector fields with objects made earlier in the same builder, so a field can only
 * point at something built above it. Main opens the "start" scene by that same name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using uTools;
using NendUnityPlugin.AD;

// What the Unity scene and prefab files held: each scene and prefab is built as plain
// GameObjects with the game's components and inspector values. Art is blank placeholders.
public static class Scenes
{
	public static void Register()
	{
		// The start scene holds only managers, each on its own root object with no parent.
		Player.Scene("start", () => {
			Obj("StartSceneManager").AddComponent<StartSceneManager>();
			Obj("LevelManager").AddComponent<LevelManager>();
			Obj("GoogleAnalytics").AddComponent<GoogleAnalytics>();
		});
		Player.Scene("scene_manager", () => {
			Obj("SceneManager").AddComponent<SceneManager>();
			Obj("LevelManager").AddComponent<LevelManager>();
		});
		Player.Scene("story", BuildStory);
		Player.Scene("stage", BuildStage);
		// These two scenes hold a single parentless Label at the origin, with no manager at all.
		Player.Scene("ending", () => Label("title", null, 0, 0, "谢谢游玩"));
		Player.Scene("test", () => Label("title", null, 0, 0, "测试"));

		foreach(string name in new string[] { "girl", "rival" })
		{
			// Each builder closes over its own copy, so the girl prefab asks for "chara/girl" and
			// the rival prefab for "chara/rival".
			string chara = name;
			// The resource path is "Prefab/chara_story/" plus the name; face_pos is a child 1.5
			// units above the sprite.
			Player.Resource("Prefab/chara_story/" + chara, Player.Prefab(() => {
				GameObject root = Obj(chara);
				root.AddComponent<SpriteRenderer>().sprite = Art("chara/" + chara);
				Obj("face_pos", root, 0, 1.5f);
				return root;
			}));
		}
		// Left sits at x -1 and right at x 1; their labels "left" and "right" become each
		// StoryChoiceButton's labelName.
		Player.Resource("Prefab/ui/choice_road", Player.Prefab(() => {
			GameObject window = Obj("choice_road");
			Choice(window, "left", -1, "走左边");
			Choice(window, "right", 1, "走右边");
			return window;
		}));
	}

	static void BuildStory()
	{
		StoryManager story = Obj("StoryManager").AddComponent<StoryManager>();
		GameObject canvas = Obj("StoryCanvas");
		canvas.AddComponent<Canvas>();
		// The background and face sprites have no parent, so they sit at the world origin outside
		// the story canvas.
		story.bgSprite = Add<SpriteRenderer>("bg", null, 0, 0);
		story.faceSprite = Add<SpriteRenderer>("face", null, 0, 0);
		story.messageText = Label("message", canvas, 0, -4);
		story.cursorImage = Img("tapCursor", canvas, 2.8f, -5).gameObject;
		story.fadeCover = Img("fadeCover", canvas, 0, 0);
		// The cover's alpha goes from 1 to 0 over half a second, from fully covered to clear.
		uTweenAlpha fade = story.fadeCover.gameObject.AddComponent<uTweenAlpha>();
		fade.from = 1;
		fade.to = 0;
		fade.duration = 0.5f;
		story.textAudio = story.gameObject.AddComponent<AudioSource>();
		// The same "Sound/se/" folder that AudioManager.PlaySe loads its clips from.
		story.textAudio.clip = Resources.Load<AudioClip>("Sound/se/text");
		story.waitingFace = Art("face/wait");
		story.randomFaceList = new List<Sprite> { Art("face/talk1"), Art("face/talk2"), Art("face/talk3") };
		Obj("LevelManager").AddComponent<LevelManager>();
		Obj("StoryDebugManager").AddComponent<StoryDebugManager>();
	}

	static void BuildStage()
	{
		GameObject camera = Obj("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AspectCamera>();

		GameObject boss = Obj("boss", null, 0, 1.5f);
		// The boss draws on the "stage" sorting layer, while the money canvas at 102 uses "ui".
		boss.AddComponent<SpriteRenderer>().sortingLayerName = "stage";
		// This 3 by 3 box is the collider that DamageManager's tap raycast has to hit.
		boss.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);

		GameObject ui = Obj("StageCanvas");
		ui.AddComponent<Canvas>();
		Image charaName = Img("charaName", ui, 0, 3.6f);
		Image hpGauge = Img("hpGauge", ui, 0, 4.2f);
		Image feverGauge = Img("feverGauge", ui, 0, -5.2f);

		GameObject moneyCanvas = Obj("MoneyCanvas");
		moneyCanvas.AddComponent<Canvas>().sortingLayerName = "ui";
		Text moneyText = Label("moneyText", moneyCanvas, -1.5f, 5.2f);
		// NumTextUpdater is added first because GameMoneyText fetches it with GetComponent from
		// its Start.
		moneyText.gameObject.AddComponent<NumTextUpdater>();
		moneyText.gameObject.AddComponent<GameMoneyText>();
		// coinGoal sits beside the money text; it becomes MoneyManager.coinGoalPosObj below, the
		// point that CoinMoveObj flies each coin to.
		GameObject coinGoal = Obj("coinGoal", moneyCanvas, -2.8f, 5.2f);

		Text rewardText = Label("rewardText", ui, 0, 0);
		rewardText.gameObject.AddComponent<NumTextUpdater>();
		// The reward text and the button box start hidden; the box is deactivated only after its
		// three buttons are made inside it.
		rewardText.gameObject.SetActive(false);
		GameObject buttonBox = Obj("clearButtonBox", ui, 0, -1.5f);
		uTweenScale boxTween = buttonBox.AddComponent<uTweenScale>();
		// The box tween scales it from nothing to full size.
		boxTween.from = Vector3.zero;
		boxTween.to = Vector3.one;

		StageManager stage = Obj("StageManager").AddComponent<StageManager>();
		stage.firstDeadEffectPrefab = Effect("firstDeadEffect", 2f, null);
		stage.commonDeadEffectPrefab = Effect("deadEffect", 1.5f, null);
		stage.deadRewardEffectPrefab = Effect("deadRewardEffect", 1f, null);
		stage.charaPopEffectPrefab = Effect("charaPopEffect", 1.5f, "mainChara");
		stage.displayNamePopEffectPrefab = Effect("displayNamePopEffect", 1.5f, "displayName");
		stage.deadRewardText = rewardText;
		stage.moneyUiCanvas = moneyCanvas;
		stage.moneyText = moneyText.gameObject;
		stage.stageClearButtonBox = buttonBox;
		// The three clear buttons are made with no listener here, only a label.
		stage.stageClearLineButton = Btn("clearLineButton", buttonBox, -2, 0, null, "LINE").gameObject;
		stage.stageClearTwitterButton = Btn("clearTwitterButton", buttonBox, 0, 0, null, "Twitter").gameObject;
		stage.stageClearNextButton = Btn("clearNextButton", buttonBox, 2, 0, null, "Next").gameObject;
		buttonBox.SetActive(false);

		Obj("HpManager").AddComponent<HpManager>().hpGauge = hpGauge;
		Obj("FeverManager").AddComponent<FeverManager>().feverGauge = feverGauge;
		Obj("LevelManager").AddComponent<LevelManager>();

		LevelDesignManager design = Obj("LevelDesignManager").AddComponent<LevelDesignManager>();
		design.charaSpriteRenderer = boss.GetComponent<SpriteRenderer>();
		design.charaNameImage = charaName;
		// Twelve stages, each with a bonus of five times its HP: boss0 has 10 HP and gives 50,
		// while boss11 has 5000 HP and gives 25000.
		long[] hpList = { 10, 30, 60, 100, 200, 400, 700, 1000, 1500, 2000, 3000, 5000 };
		for(int i = 0; i < hpList.Length; i++)
		{
			LevelDesignData data = new LevelDesignData();
			data.hp = hpList[i];
			data.clearBonusMoney = hpList[i] * 5;
			// Sprites are loaded by index, as "Sprite/chara/boss0" through "Sprite/chara/boss11".
			data.charaSprite = Art("chara/boss" + i);
			data.charaNameSprite = Art("name/boss" + i);
			design.levelDesignDataList.Add(data);
		}
		// catObj is the boss built above, the object that carries both the sprite and the
		// collider.
		Obj("DamageManager").AddComponent<DamageManager>().catObj = boss;

		PopManager pop = Obj("PopManager").AddComponent<PopManager>();
		pop.defaultPopPoint = Obj("defaultPopPoint", null, 0, -1.5f);
		pop.restorePopPoint = Obj("restorePopPoint", null, 0, -3f);
		// The ball's tag is "coin_ball" and the coin takes its own name as its tag, so both tags
		// start with "coin".
		GameObject ball = Item("ball", 0.3f, "coin_ball");
		GameObject coin = Item("coin", 0.3f);
		// The plain coin prefab is shared by both lists; only the fever list adds coin_big.
		pop.normalPopData = new List<PopData> { Pop(ball, 3), Pop(coin, 1) };
		pop.feverPopData = new List<PopData> { Pop(coin, 3), Pop(Item("coin_big", 0.4f), 1) };

		MoneyManager money = Obj("MoneyManager").AddComponent<MoneyManager>();
		money.coinTapEffectPrefab = Effect("coinTapEffect", 0.3f, null);
		money.coinMoveObjPrefab = Player.Prefab(() => {
			GameObject coinMove = Obj("coinMove");
			coinMove.AddComponent<SpriteRenderer>().sprite = Art("item/coin");
			coinMove.AddComponent<CoinMoveObj>();
			return coinMove;
		});
		money.coinGoalPosObj = coinGoal;

		SpecialDialogManager dialogs = Obj("SpecialDialogManager").AddComponent<SpecialDialogManager>();
		dialogs.serverNoticeSpecialDialogPrefab = NoticeWindow();
		// Each Master call passes stageLvMin, stageLvMax, the dialog text and a space-separated
		// list of button names.
		SpecialDialogMaster tutorialFever = Master("tutorial_fever", 1, 1, "狂热槽满了就会进入狂热！先送你一次吧。", "yes");
		tutorialFever.stageStartTiming = true;
		SpecialDialogMaster review1 = Master("review1", 3, 11, "喜欢这个游戏吗？请给我们评价吧！", "yes no");
		review1.stageStartTiming = true;
		SpecialDialogMaster review2 = Master("review2", 6, 11, "能再考虑一下评价吗？", "yes no");
		review2.stageStartTiming = true;
		// review2 carries a result entry that names review1 with SELECT_NO, and share2 below names
		// share1 with SELECT_YES.
		review2.otherSpecialDialogResultList.Add(Result("review1", SpecialDialogResult.SELECT_NO));
		SpecialDialogMaster videoAd = Master("videoAd", 0, 11, "看视频广告就能马上进入狂热！", "yes no");
		videoAd.feverEndTiming = true;
		videoAd.requireUnityAdsReady = true;
		// Unlike the others, videoAd sets dispPerCount to 2 and onlyOnce to false.
		videoAd.dispPerCount = 2;
		videoAd.onlyOnce = false;
		SpecialDialogMaster share1 = Master("share1", 0, 11, "分享给朋友就送你硬币！", "line twitter close");
		share1.popMinTiming = true;
		SpecialDialogMaster share2 = Master("share2", 5, 11, "再分享一次也送你硬币！", "line twitter close");
		share2.popMinTiming = true;
		share2.otherSpecialDialogResultList.Add(Result("share1", SpecialDialogResult.SELECT_YES));
		dialogs.specialDialogMasterList = new List<SpecialDialogMaster> { tutorialFever, review1, review2, videoAd, share1, share2 };

		StatusManager status = Obj("StatusManager").AddComponent<StatusManager>();
		// The lists are newline-separated, and each value list is one entry longer than its cost
		// list: attack has 5 costs and 6 values, moneyRate 4 and 5, feverTime 3 and 4.
		status.statusMasterList.Add(Status("attack", "10\n30\n100\n300\n1000", "1\n2\n4\n8\n15\n30", "点"));
		status.statusMasterList.Add(Status("moneyRate", "20\n60\n200\n600", "1\n1.5\n2\n3\n5", "枚"));
		status.statusMasterList.Add(Status("feverTime", "50\n150\n500", "10\n15\n20\n30", "秒"));

		ShopManager shop = Obj("ShopManager").AddComponent<ShopManager>();
		Button shopButton = Btn("shopButton", ui, 2.6f, 5.2f, () => shop.showShop(), "商店");
		shop.canPurchaseImage = Img("shopBadge", shopButton.gameObject, 0.4f, 0.4f).gameObject;
		// The panel starts at y -12, and the tween moves it from that same point up to y -1.
		shop.shopPanel = Img("shopPanel", ui, 0, -12);
		uTweenPosition panelTween = shop.shopPanel.gameObject.AddComponent<uTweenPosition>();
		panelTween.from = new Vector3(0, -12, 0);
		panelTween.to = new Vector3(0, -1, 0);
		GameObject panel = shop.shopPanel.gameObject;
		Btn("shopCloseButton", panel, 2.6f, 4, () => shop.hideShop(), "关闭");
		// One level-up effect prefab is shared by the three status rows and the three pack rows.
		GameObject lvUpEffect = Effect("lvUpEffect", 0.5f, null);
		shop.itemContainerList = new List<GameObject>();
		// These ids have to match the ones given to Status above; the rows go down the panel at y
		// 3, 2 and 1.
		string[] statusIdList = { "attack", "moneyRate", "feverTime" };
		for(int i = 0; i < statusIdList.Length; i++)
		{
			GameObject row = Obj(statusIdList[i] + "Row", panel, 0, 3 - i);
			ShopItemContainer item = row.AddComponent<ShopItemContainer>();
			item.statusId = statusIdList[i];
			item.lvText = Label("lvText", row, -2, 0);
			item.subText = Label("subText", row, 0, 0);
			// The buy button gets an empty label and the row's own OnButtonClick.
			item.purchaseButton = Btn(statusIdList[i] + "BuyButton", row, 2.2f, 0, item.OnButtonClick, "");
			item.lvUpEffectPrefab = lvUpEffect;
			item.lvUpEffectPosObj = row;
			shop.itemContainerList.Add(row);
		}

		InAppPurchaseManager inAppPurchase = Obj("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
		// The arguments are the attack, moneyRate and feverTime levels to add, the fever-max flag
		// and the row's y; the rows sit at y -1, -2 and -3, below the status rows.
		inAppPurchase.purchaseItemDataList.Add(Pack(panel, "feverMaxPack", "pack.fevermax", 0, 0, 0, true, -1, lvUpEffect));
		inAppPurchase.purchaseItemDataList.Add(Pack(panel, "attackPack", "pack.attack_lv3up", 3, 0, 0, false, -2, lvUpEffect));
		inAppPurchase.purchaseItemDataList.Add(Pack(panel, "allPack", "pack.all_lv5up", 5, 5, 5, false, -3, lvUpEffect));
		Obj("InAppPurchaseBridge").AddComponent<InAppPurchaseBridge>();

		ShareButton share = Obj("ShareButton", ui).AddComponent<ShareButton>();
		Btn("shareLineButton", ui, -2.6f, -4.6f, () => share.OnButtonClick("line"), "LINE");
		Btn("shareTwitterButton", ui, -1.6f, -4.6f, () => share.OnButtonClick("twitter"), "Twitter");

		// The banner is a separate root object that AdManager reaches through its field.
		Obj("AdManager").AddComponent<AdManager>().banner = Obj("banner").AddComponent<NendAdBanner>();
		Obj("StageDebugManager").AddComponent<StageDebugManager>();
		Obj("ShatteredDisplayEffect").AddComponent<ShatteredDisplayEffect>();
	}

	/// <summary>
	/// With no parent the object is left at the root, and its local position is also its world
	/// position.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject obj = new GameObject(name);
		if(parent != null)
		{
			// Passing false keeps the local position, which the next line then sets on the
			// parent's terms.
			obj.transform.SetParent(parent.transform, false);
		}
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj;
	}

	static T Add<T>(string name, GameObject parent, float x, float y) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// Every sprite path starts with "Sprite/"; Img adds "ui/" and Item adds "item/" in front of
	/// the name.
	/// </summary>
	static Sprite Art(string name)
	{
		return Resources.Load<Sprite>("Sprite/" + name);
	}

	static Text Label(string name, GameObject parent, float x, float y, string text = "")
	{
		Text label = Add<Text>(name, parent, x, y);
		label.text = text;
		return label;
	}

	static Image Img(string name, GameObject parent, float x, float y)
	{
		Image image = Add<Image>(name, parent, x, y);
		image.sprite = Art("ui/" + name);
		return image;
	}

	static Button Btn(string name, GameObject parent, float x, float y, UnityAction onClick, string label)
	{
		Button button = Add<Button>(name, parent, x, y);
		// The caption is a child Text called name plus "Text", centred on the button.
		Label(name + "Text", button.gameObject, 0, 0, label);
		// Callers that pass null, such as Choice, add their listener themselves after setting up
		// the button.
		if(onClick != null)
		{
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	// An effect prefab: it plays for its length; child names a SpriteRenderer child.
	static GameObject Effect(string name, float length, string child)
	{
		// The lambda captures name, length and child, so each call to the builder makes an effect
		// with the same values.
		return Player.Prefab(() => {
			GameObject effect = Obj(name);
			effect.AddComponent<Animation>().length = length;
			if(child != null)
			{
				Add<SpriteRenderer>(child, effect, 0, 0);
			}
			return effect;
		});
	}

	// A pop item: MoneyManager collects the items whose tag starts with "coin".
	static GameObject Item(string name, float radius, string tag = null)
	{
		return Player.Prefab(() => {
			GameObject item = Obj(name);
			// With no tag given, the name is used as the tag.
			item.tag = tag ?? name;
			item.AddComponent<SpriteRenderer>().sprite = Art("item/" + name);
			item.AddComponent<CircleCollider2D>().radius = radius;
			return item;
		});
	}

	static PopData Pop(GameObject prefab, int weight)
	{
		PopData data = new PopData();
		data.prefab = prefab;
		data.weight = weight;
		return data;
	}

	static void Choice(GameObject window, string label, float x, string text)
	{
		// The listener is added only after labelName and choiceWindow are set.
		Button button = Btn(label, window, x, 0, null, text);
		StoryChoiceButton choice = button.gameObject.AddComponent<StoryChoiceButton>();
		choice.labelName = label;
		choice.choiceWindow = window;
		button.onClick.AddListener(choice.OnButtonClick);
	}

	static SpecialDialogMaster Master(string id, int stageLvMin, int stageLvMax, string message, string buttons)
	{
		SpecialDialogMaster master = new SpecialDialogMaster();
		master.id = id;
		master.stageLvMin = stageLvMin;
		master.stageLvMax = stageLvMax;
		// The list starts empty so that callers can add result entries to it, as review2 and
		// share2 do.
		master.otherSpecialDialogResultList = new List<SpecialDialogResultData>();
		master.dispDialogPrefab = Player.Prefab(() => {
			GameObject window = Obj(id + "Dialog");
			SpecialDialog dialog = window.AddComponent<SpecialDialog>();
			Label("message", window, 0, 1, message);
			// Buttons are placed at x = i - 1, so "yes no" gives -1 and 0, and "line twitter
			// close" gives -1, 0 and 1.
			string[] buttonNames = buttons.Split(' ');
			for(int i = 0; i < buttonNames.Length; i++)
			{
				// Copied inside the loop so that each click passes its own button name rather than
				// the last one.
				string buttonName = buttonNames[i];
				Btn(buttonName, window, i - 1, -1, () => dialog.OnButtonClick(buttonName), buttonName);
			}
			return window;
		});
		return master;
	}

	static SpecialDialogResultData Result(string id, SpecialDialogResult result)
	{
		SpecialDialogResultData data = new SpecialDialogResultData();
		data.id = id;
		data.result = result;
		return data;
	}

	static GameObject NoticeWindow()
	{
		return Player.Prefab(() => {
			GameObject window = Obj("serverNoticeDialog");
			SpecialDialog dialog = window.AddComponent<SpecialDialog>();
			// The notice window carries a SpecialDialog for the yes and no buttons and a
			// ServerNoticeSpecialDialog that holds the image and the two texts.
			ServerNoticeSpecialDialog notice = window.AddComponent<ServerNoticeSpecialDialog>();
			notice.image = Img("noticeImage", window, 0, 1);
			notice.textWithImage = Label("textWithImage", window, 0, -0.5f);
			notice.textNoImage = Label("textNoImage", window, 0, 0.5f);
			Btn("yes", window, -1, -1.5f, () => dialog.OnButtonClick("yes"), "yes");
			Btn("no", window, 1, -1.5f, () => dialog.OnButtonClick("no"), "no");
			return window;
		});
	}

	static StatusMaster Status(string id, string requireLvUpMoneyListText, string lvParamListText, string unitName)
	{
		StatusMaster master = new StatusMaster();
		master.id = id;
		master.requireLvUpMoneyListText = requireLvUpMoneyListText;
		master.lvParamListText = lvParamListText;
		master.lvParamUnitName = unitName;
		return master;
	}

	static PurchaseItemData Pack(GameObject panel, string name, string productId, int attack, int moneyRate, int feverTime, bool isFeverMax, float y, GameObject lvUpEffect)
	{
		PurchaseItemData data = new PurchaseItemData();
		// iOS and Android get the same product id; InAppPurchaseBridge reads only
		// AndroidProductId.
		data.iOSProductId = productId;
		data.AndroidProductId = productId;
		data.attackLvUpNum = attack;
		data.moneyRateLvUpNum = moneyRate;
		data.feverTimeLvUpNum = feverTime;
		data.isFeverMax = isFeverMax;
		GameObject row = Obj(name + "Row", panel, 0, y);
		ShopPurchaseItemContainer item = row.AddComponent<ShopPurchaseItemContainer>();
		// Three sub texts stacked at y 0.2, 0 and -0.2 on the left side of the row.
		item.subTextList = new List<Text> { Label("subText1", row, -1, 0.2f), Label("subText2", row, -1, 0), Label("subText3", row, -1, -0.2f) };
		item.purchaseButton = Btn(name + "BuyButton", row, 2.2f, 0, item.OnButtonClick, "");
		item.lvUpEffectPrefab = lvUpEffect;
		item.lvUpEffectPosObj = row;
		// This link is what InAppPurchaseManager uses to reach the pack's row.
		data.shopPurchaseItemContainer = item;
		return data;
	}
}
