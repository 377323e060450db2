/*
 * Tests for buying in the store, either by tapping the store screens or by calling StoreData.Reset
 * and DoBuy directly. ShopHost sets up a logged-in game, the hub or a running level, and turns
 * layout rects into screen taps. Real-money buys go through DeviceInterface, whose NextPayPaid
 * switch decides one payment's outcome and is cleared after that pay. NightFlag selects night
 * behaviour; it is static, so tests that set it clear it in a finally block. Login(true) reloads
 * from the saved PlayerPrefs, and that is how persistence is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ShopHost;

/// <summary>
/// The store (ti_shangcheng: 1-2 ingots for real money, 3-4 coins for ingots, 5 coins, 6 boss money,
/// 7 arena points, 12-15 the skill book and the pets for ingots, 8 the daily offer, 9-11 the
/// time-limited packs, 901 VIP, 902 chaoshen) and its real-money path through the SDK stand-in. The
/// hub's left column holds the packs (rects[14]) and the VIP gift (rects[15]); the daily offer is at
/// rects[3].
/// </summary>
public class StoreTests
{
	static StoreData Store(int id)
	{
		return StoreManager.GetStoreById(id);
	}

	static Control Ctrl()
	{
		return (Control)UnityEngine.Object.FindObjectOfType(typeof(Control));
	}

	[Fact]
	public void BuyingCoinsWithIngotsInTheStoreSpendsGrantsCountsAndIsSaved()
	{
		Login();
		Record rec = PlayerManager.currRecord;
		// Only the ingot balance is set; the coin row costs 20 ingots, so one buy leaves 100 - 20
		// = 80 ingots and adds 10000 coins.
		rec.Ingot = 100;
		int coins = rec.Coins;
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.ECoins));
		Host.Run(1);
		Assert.True(GameHost.Shows("20元宝"));

		Assert.True(Host.ClickText("购买"));
		Host.Run(2);
		Assert.Equal(80, rec.Ingot);
		Assert.Equal(coins + 10000, rec.Coins);
		Assert.Equal(1, Store(3).iHadBuyTime);
		Assert.True(GameHost.Shows("获得:\n铜钱X10000"));

		// The reload proves that both the buy count and the spent ingots were saved.
		Login(true);
		Assert.Equal(1, Store(3).iHadBuyTime);
		Assert.Equal(80, PlayerManager.currRecord.Ingot);
	}

	[Fact]
	public void APetBoughtInTheStoreIsOwnedOnThePetScreen()
	{
		Login();
		PlayerManager.currRecord.Ingot = 300;
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.ECoins));
		Host.Run(1);
		// The pet row is two pages into the coin store.
		Tap("下一页");
		Tap("下一页");
		Assert.True(GameHost.Shows("灵宠·小花"));
		Tap("购买");
		// The pet costs the whole 300 ingots, so the balance drops to 0.
		Assert.Equal(0, PlayerManager.currRecord.Ingot);

		Control.guiManager.OpenGUI(new PetGUI(false));
		Host.Run(1);
		List<string> texts = Host.Texts();
		// On the pet screen, each pet's status text is the second text after its name.
		Assert.Equal("出战中", texts[texts.IndexOf("小花") + 2]);
		Assert.Equal("未获得", texts[texts.IndexOf("小黑") + 2]);
	}

	/// <summary>
	/// Each case sets the balance of its currency to exactly the price. For example, store 6 costs
	/// 50 boss money (item 4, BossMoney = 50) and grants 2 of item 1002, so that currency's count
	/// is 0 afterwards.
	/// </summary>
	[Theory]
	[InlineData(5, 2, 5000, 1001, 5)]
	[InlineData(6, 4, 50, 1002, 2)]
	[InlineData(7, 5, 30, 1003, 3)]
	public void EachGameCurrencyPaysForItsGoods(int storeId, int currency, int price, int item, int count)
	{
		Login();
		Record rec = PlayerManager.currRecord;
		rec.Coins = 5000;
		rec.BossMoney = 50;
		rec.AthleticsMoney = 30;
		int had = PropsManager.GetPropsCount(item);
		StoreData sd = Store(storeId);
		// Reset recomputes the final price and canBuy from the current balance, so it is called
		// before both are read.
		sd.Reset();
		Assert.Equal(price.ToString(), sd.strFinalPrice);
		Assert.True(sd.canBuy);

		sd.DoBuy("商城界面");
		Assert.Equal(0, PropsManager.GetPropsCount(currency));
		Assert.Equal(had + count, PropsManager.GetPropsCount(item));
	}

	[Fact]
	public void APurchaseIsRefusedForWantOfMoneyAndTheStoreTurnsToIngots()
	{
		Login();
		Record rec = PlayerManager.currRecord;
		rec.Ingot = 10;
		int coins = rec.Coins;
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.ECoins));
		Host.Run(1);
		Assert.True(Host.ClickText("购买"));
		Host.Run(2);
		// With 10 ingots against a price of 20 the buy is refused and nothing changes. After 60
		// frames the store has switched to the ingot page.
		Assert.True(GameHost.Shows("需求元宝不足,自动前往购买!"));
		Assert.Equal(10, rec.Ingot);
		Assert.Equal(coins, rec.Coins);
		Assert.Equal(0, Store(3).iHadBuyTime);
		Host.Run(60);
		Assert.True(GameHost.Shows("60元宝"));

		// 打开界面时买得起，之后钱花掉了：扣款时再拒绝，不发货也不回调
		StoreData sd = Store(3);
		rec.Ingot = 100;
		// canBuy is computed while the balance is 100; lowering it to 5 afterwards shows that
		// DoBuy checks the balance again when it charges.
		sd.Reset();
		rec.Ingot = 5;
		bool called = false;
		sd.DoBuy("商城界面", s => called = true);
		Host.Run(1);
		Assert.True(GameHost.Shows("货币不足!"));
		Assert.False(called);
		Assert.Equal(5, rec.Ingot);
		Assert.Equal(coins, rec.Coins);
	}

	[Fact]
	public void APurchasePastItsLimitIsRefusedAndTheRowIsSoldOut()
	{
		Login();
		Record rec = PlayerManager.currRecord;
		rec.Ingot = 1000;
		StoreData sd = Store(4);
		for (int i = 0; i < 3; i++)
		{
			sd.Reset();
			sd.DoBuy("商城界面");
		}
		// Each buy of store 4 costs 90 ingots: 1000 - 3 × 90 = 730. The fourth buy hits the limit.
		Assert.Equal(730, rec.Ingot);
		int coins = rec.Coins;

		sd.Reset();
		sd.DoBuy("商城界面");
		Host.Run(1);
		Assert.True(GameHost.Shows("已达购买上限!"));
		Assert.Equal(730, rec.Ingot);
		Assert.Equal(coins, rec.Coins);

		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.ECoins));
		Host.Run(1);
		// Once the limit is reached, the row in the store screen is marked sold out.
		Assert.True(GameHost.Shows("已售完"));
	}

	[Fact]
	public void AnUnpaidRealMoneyPurchaseGrantsNothing()
	{
		Login();
		Record rec = PlayerManager.currRecord;
		int ingot = rec.Ingot;
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EIngot));
		Host.Run(1);
		// Login leaves NextPayPaid false, so the pay below is unpaid.
		Assert.True(GameHost.Shows("¥6.00"));
		Assert.True(Host.ClickText("购买"));
		Host.Run(2);

		// The log shows that the pay request was sent for store 1.
		Assert.Contains(Host.Log, l => l.StartsWith("DeviceInterface.Pay 1 "));
		Assert.True(GameHost.Shows("购买失败！"));
		Assert.Equal(ingot, rec.Ingot);
		Assert.Equal(0, Store(1).iHadBuyTime);
		// After the failed pay, CurrBuyStoreId is back to -1 and no pending order is stored in
		// BUY_RECORD.
		Assert.Equal(-1, StoreManager.CurrBuyStoreId);
		Assert.Equal(string.Empty, PlayerPrefs.GetString(RecordId.BUY_RECORD));
	}

	[Fact]
	public void APaidRealMoneyPurchaseGrantsTheGoodsAndTheFirstTimeBonus()
	{
		Login();
		Record rec = PlayerManager.currRecord;
		int ingot = rec.Ingot;
		StoreData sd = Store(2);
		StoreData bought = null;

		// NextPayPaid lets exactly one pay succeed; the assert below shows it is cleared by that
		// pay.
		DeviceInterface.NextPayPaid = true;
		sd.Reset();
		sd.DoBuy("商城界面", s => bought = s);
		Host.Run(1);
		Assert.False(DeviceInterface.NextPayPaid);
		Assert.Same(sd, bought);
		Assert.True(GameHost.Shows("购买成功！"));
		// The first buy of store 2 grants 330 ingots and the second grants 300, so the first-time
		// bonus is 30.
		Assert.Equal(ingot + 330, rec.Ingot);
		Assert.Equal(1, sd.iHadBuyTime);

		DeviceInterface.NextPayPaid = true;
		sd.Reset();
		sd.DoBuy("商城界面");
		Assert.Equal(ingot + 630, rec.Ingot);
		// A settled payment leaves no pending order behind.
		Assert.Equal(string.Empty, PlayerPrefs.GetString(RecordId.BUY_RECORD));
	}

	[Fact]
	public void TheSdkAnswersOfInitSkuDetailAndExitReachTheirHandlers()
	{
		Login();
		Control control = Ctrl();
		// DeviceCallback_HW messages read "command#code#payload". Code -1 on init shows a failure,
		// and code 0 marks the SDK as initialised.
		control.DeviceCallback_HW("init#-1#");
		Host.Run(1);
		Assert.True(GameHost.Shows("支付系统初始化失败"));
		control.DeviceCallback_HW("init#0#ok");
		Assert.True(Control.hadInitSDK);

		// DeviceCallback uses colon-separated "store:command:result". A paid result for store 1
		// grants its 60 ingots without any UI step.
		control.DeviceCallback("0:init:fail");
		Host.Run(1);
		Assert.True(GameHost.Shows("购买初始化失败！"));
		int ingot = PlayerManager.currRecord.Ingot;
		control.DeviceCallback("1:pay:ok");
		Assert.Equal(ingot + 60, PlayerManager.currRecord.Ingot);

		// A skudetail payload "storeId,price" replaces that row's shown price. Rows it does not
		// name keep their yuan price.
		control.DeviceCallback_HW("skudetail#0#1,US$0.99");
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EIngot));
		Host.Run(1);
		Assert.True(GameHost.Shows("US$0.99"));
		Assert.True(GameHost.Shows("¥30.00"));

		// Exit code 1 asks the player a question; code 0 quits at once.
		control.DeviceCallback_HW("exit#1#");
		Assert.True(ExitGameGUI.ShowExitQuestion);
		control.DeviceCallback_HW("exit#0#");
		Host.Run(1);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void AnOrderLeftPendingIsSettledByTheSdkQueryOnce()
	{
		Login();
		// BUY_RECORD holds "orderId,storeId". The reload turns it into a pending order for store 1
		// that can be found by its order id.
		PlayerPrefs.SetString(RecordId.BUY_RECORD, "order1,1");
		PlayerPrefs.Save();
		Login(true);
		Control control = Ctrl();
		int ingot = PlayerManager.currRecord.Ingot;

		// A non-zero query code (-4) leaves the order pending. Code 0 grants store 1's 60 ingots
		// and removes the order, so a repeated 0 grants nothing more.
		control.DeviceCallback_HW("queryPayment#-4#order1");
		Assert.NotNull(StoreManager.GetStoreByUuid("order1"));
		control.DeviceCallback_HW("queryPayment#0#order1");
		Assert.Equal(ingot + 60, PlayerManager.currRecord.Ingot);
		Assert.Null(StoreManager.GetStoreByUuid("order1"));
		control.DeviceCallback_HW("queryPayment#0#order1");
		Assert.Equal(ingot + 60, PlayerManager.currRecord.Ingot);
		Assert.Equal(string.Empty, PlayerPrefs.GetString(RecordId.BUY_RECORD));
	}

	[Fact]
	public void TheVipGiftOpensFromTheHubAndAPaidPurchaseGrantsAutoFight()
	{
		Hub();
		Record rec = PlayerManager.currRecord;
		int ingot = rec.Ingot;
		// rects[15] of the full-screen hub layout is the VIP gift button.
		TapRect("MainGUI", 15);
		Assert.NotNull(Find(GUIDef.NightGiftGUI));
		Assert.True(GameHost.Shows("资费:¥30.00"));

		DeviceInterface.NextPayPaid = true;
		Tap("领    取");
		Assert.Null(Find(GUIDef.NightGiftGUI));
		// Paying for the VIP gift closes it, unlocks auto-fight and adds 300 ingots.
		Assert.True(rec.canAutoFight);
		Assert.Equal(ingot + 300, rec.Ingot);
		Tap("确定");
		// Once bought, the VIP gift no longer opens from the hub.
		TapRect("MainGUI", 15);
		Assert.Null(Find(GUIDef.NightGiftGUI));
	}

	[Fact]
	public void TheTimeLimitedPacksSwitchTabsDropWhenSoldOutAndSendToTheStore()
	{
		Hub();
		TapRect("MainGUI", 14);
		Assert.NotNull(Find(GUIDef.NightGiftGUI));
		Assert.True(GameHost.Shows("资费:¥10.00"));
		// Tab 0 shows the ¥10 pack and tab 1 the ¥30 pack.
		TapTab(1);
		Assert.True(GameHost.Shows("资费:¥30.00"));
		TapTab(0);

		DeviceInterface.NextPayPaid = true;
		Tap("领    取");
		Assert.Equal(1, Store(9).iHadBuyTime);
		// Buying store 9 removes it from timeLimitGift, which leaves 2 packs.
		Assert.Equal(2, StoreManager.timeLimitGift.Count);
		Tap("确定");
		// This waits until the reward message is gone; the front tab then shows the ¥30 pack.
		RunUntil(() => !GameHost.Shows("获得:"));
		Assert.True(GameHost.Shows("资费:¥30.00"));

		TapTab(1);
		// This tab now offers a button that opens the store on the VIP gift.
		Tap("前往获取");
		Assert.NotNull(Find((int)EGUIType.eStoreGUI));
		Assert.True(GameHost.Shows("VIP礼包"));
	}

	[Fact]
	public void TheDailyOfferIsBoughtOnceADayByDayAndByNight()
	{
		Hub();
		Record rec = PlayerManager.currRecord;
		int ingot = rec.Ingot;
		int stones = PropsManager.GetPropsCount(1001);
		TapRect("MainGUI", 3);
		// By day, the daily offer opens as LimitGiftGUI and costs ¥1.00.
		Assert.IsType<LimitGiftGUI>(Find(GUIDef.StateNightGiftPacketGUI));
		Assert.True(GameHost.Shows("资费:¥1.00"));

		// 未付款：不发货，界面还在；按钮的缩放不留给本帧后面画的东西
		Host.Run(10);
		// Ten frames make sure the FPS label has been drawn, so its rect can be compared after the
		// click frame.
		Rect fps = Host.Drawn.Find(d => d.Text.StartsWith("FPS")).Rect;
		Assert.True(Host.ClickText("领    取"));
		Host.Frame();
		Assert.Equal(fps, Host.Drawn.Find(d => d.Text.StartsWith("FPS")).Rect);
		Host.Run(1);
		Assert.True(GameHost.Shows("购买失败！"));
		Assert.Equal(ingot, rec.Ingot);
		Assert.NotNull(Find(GUIDef.StateNightGiftPacketGUI));
		Tap("确定");

		DeviceInterface.NextPayPaid = true;
		Tap("领    取");
		Assert.Null(Find(GUIDef.StateNightGiftPacketGUI));
		// The paid offer grants 100 ingots and 10 of item 1001 and clears ExistTimeLimitBuyStore.
		Assert.Equal(ingot + 100, rec.Ingot);
		Assert.Equal(stones + 10, PropsManager.GetPropsCount(1001));
		Assert.False(StoreManager.ExistTimeLimitBuyStore);
		Control.playerManager.SaveAllPlayerData();

		// 第二天又可以买；不是每日限购的次数保留
		Store(4).iHadBuyTime = 2;
		StoreManager.SaveStoreState();
		// STORE_STATE starts with an eight-digit date. Putting an earlier date there makes the
		// reload treat the saved state as coming from an earlier day, so the daily offer is on
		// sale again.
		PlayerPrefs.SetString(RecordId.STORE_STATE, "20000101" + PlayerPrefs.GetString(RecordId.STORE_STATE).Substring(8));
		PlayerPrefs.Save();
		Hub(true);
		Assert.True(StoreManager.ExistTimeLimitBuyStore);
		Assert.Equal(2, Store(4).iHadBuyTime);
		DeviceInterface.NightFlag = 1;
		try
		{
			TapRect("MainGUI", 3);
			// At night the same GUI id opens as LimitNightGiftGUI instead.
			Assert.IsType<LimitNightGiftGUI>(Find(GUIDef.StateNightGiftPacketGUI));
		}
		finally
		{
			DeviceInterface.NightFlag = 0;
		}
	}

	[Fact]
	public void AGiftClosesWithItsCallbackButTheChaoshenGiftCannotBeClosed()
	{
		Hub();
		int closed = 0;
		// The last argument is called once when the gift closes.
		StoreManager.OpenGiftGUI("主界面", 9, false, null, () => closed++);
		Host.Run(90);
		// rects[87] of the gift layout is its close button. The gift closes and the callback runs
		// once.
		TapRect("SGiftGUI", 87);
		Assert.Null(Find(GUIDef.NightGiftGUI));
		Assert.Equal(1, closed);

		StoreManager.OpenGiftGUI("主界面", StoreManager.CHAOSHENG_GIFT);
		Host.Run(120);
		TapRect("SGiftGUI", 87);
		// The same tap leaves the chaoshen gift open.
		Assert.NotNull(Find(GUIDef.NightGiftGUI));
	}

	[Fact]
	public void GiftTipsFollowTheirTriggerConditionsAndDailyCount()
	{
		Login();
		GiftTip tip = MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "101");
		// Finishing scene 101 offers store 9's gift on the first two calls and nothing on the
		// third, so the daily count is 2. A failed scene offers nothing.
		Assert.Equal(9, tip.StoreId);
		Assert.NotNull(MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "101"));
		Assert.Null(MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "101"));
		Assert.Null(MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFailScene, "101"));

		// 变强界面（商城Id -1）的提示还要求 101 已通关
		Assert.Null(MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "103"));
		// InitSceneApp with 1 marks scene 101 as cleared; the tip for 103 needs that.
		ChooseFubenGUI.InitSceneApp(101, 1);
		tip = MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "103");
		Assert.Equal(-1, tip.StoreId);
		MyGiftTipManager.OpenGiftGUI("通关成功", tip);
		// A tip with store id -1 opens GUI 10 instead of a gift.
		Assert.NotNull(Find(10));

		// 同一天次数保留，换日清零；售完的礼包换下一个
		Control.playerManager.SaveAllPlayerData();
		Login(true);
		// Reloading on the same day keeps the used count, so no tip is offered.
		Assert.Null(MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "101"));
		// A last exit time one day back makes the next login start a new day. Saving and reloading
		// again carries the cleared count forward.
		PlayerPrefs.SetString(RecordId.LAST_EXIT_TIME, DateTime.Now.AddDays(-1).ToString());
		PlayerPrefs.Save();
		Login(true);
		Control.playerManager.SaveAllPlayerData();
		Login(true);
		Store(9).iHadBuyTime = 1;
		// With store 9 bought once, the tip moves on to store 10.
		Assert.Equal(10, MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, "101").StoreId);
	}

	[Fact]
	public void AtNightAFinishedLevelOffersTheChaoshenGiftThenTheTipsGift()
	{
		Level(101, "青云山下");
		DeviceInterface.NightFlag = 1;
		try
		{
			// Running out the slow-motion timer of a won level ends the level.
			new FubenSlowMotionTimer(true, 0, true).OnTimeUp();
			Host.Run(1);
			// At night the chaoshen gift opens first, and the level result (ACTIVITY) waits behind
			// it.
			Assert.NotNull(Find(GUIDef.NightGiftGUI));
			Assert.Null(Find(GUIType.ACTIVITY));

			DeviceInterface.NextPayPaid = true;
			Tap("领    取");
			Assert.Equal(1, Store(StoreManager.CHAOSHENG_GIFT).iHadBuyTime);
			// Once the chaoshen gift is paid it is cleared and the result opens, together with the
			// ¥10 tips gift.
			Assert.Null(StoreManager.chaoshenStoreData);
			Assert.NotNull(Find(GUIType.ACTIVITY));
			Assert.True(GameHost.Shows("资费:¥10.00"));
		}
		finally
		{
			DeviceInterface.NightFlag = 0;
		}
	}

	[Fact]
	public void ByDayAFinishedLevelGoesStraightToItsResult()
	{
		Level(101, "青云山下");
		new FubenSlowMotionTimer(true, 0, true).OnTimeUp();
		Host.Run(1);
		// By day no gift opens and the result comes at once.
		Assert.Null(Find(GUIDef.NightGiftGUI));
		Assert.NotNull(Find(GUIType.ACTIVITY));
	}

	[Fact]
	public void AFreeTryOnWearsTheGiftsFashionInTheLevel()
	{
		Level(101, "青云山下");
		int hp = PlayerManager.playerState.CombatPart.iMaxHp;
		// True opens the gift with its free try-on.
		StoreManager.OpenGiftGUI("战斗界面", 10, true);
		Host.Run(1);
		Tap("免费试用");
		Assert.Null(Find(GUIDef.NightGiftGUI));
		// The try-on raises max HP in the level without counting as a purchase.
		Assert.True(PlayerManager.playerState.CombatPart.iMaxHp > hp);
		Assert.Equal(0, Store(10).iHadBuyTime);
	}
}

/// <summary>
/// The game as the store and dig tests play it: the hub, a level, taps.
/// </summary>
public static class ShopHost
{
	// 登录后的游戏；SDK 替身的测试开关（下次付款成功、夜间）从关着开始
	public static void Login(bool keepSave = false)
	{
		DeviceInterface.NextPayPaid = false;
		DeviceInterface.NightFlag = 0;
		GameHost.Login(keepSave);
	}

	/// <summary>
	/// Looks a GUI up by id in the GUI manager; it returns null when no such GUI is open.
	/// </summary>
	public static IGUI Find(int id)
	{
		return Control.guiManager.FindGUI(id);
	}

	// 主城：开始游戏后进入主城场景，主界面由场景流程打开
	public static void Hub(bool keepSave = false)
	{
		Login(keepSave);
		// Marks the game as begun before the main scene is entered.
		Control.isHadBeginGame = true;
		ChooseFubenGUI.LoginMainScene();
		RunUntil(() => Find(GUIDef.MainGUI) != null);
		// One more frame passes after the main GUI opens, before any taps.
		Host.Run(1);
	}

	// 关卡中：新玩家先进新手关，再从选关界面进入 sceneId
	public static void Level(int sceneId, string name)
	{
		Login();
		Control.isHadBeginGame = true;
		// Finishing the scene load starts the new player's first level; its game loop must be
		// reached before the level screen is opened.
		Control.sceneManager.FinishSceneLoad();
		RunUntil(() => Control.gameStatus == Control.STATUS_GAMELOOP);
		// InitSceneApp with 0 leaves sceneId not cleared, which is why its button text ends with
		// that state.
		ChooseFubenGUI.InitSceneApp(sceneId, 0);
		Control.guiManager.OpenGUI(new ChooseFubenGUI(-1, sceneId));
		Host.Run(1);
		Assert.True(Host.ClickText(name + "\n" + "未通关"));
		Host.Frame();
		// The level counts as loaded only when the game loop is running and the player state
		// exists.
		RunUntil(() => Control.gameStatus == Control.STATUS_GAMELOOP && PlayerManager.playerState != null);
		Assert.Equal(sceneId, SceneManager.sceneCore.iBaseId);
	}

	public static void RunUntil(Func<bool> done, int max = 300)
	{
		// done is checked before each frame, so it runs at most max frames and none if it already
		// holds.
		for (int i = 0; i < max && !done(); i++)
			Host.Frame();
		// Fails with the frame count if the condition still does not hold.
		Assert.True(done(), "not reached in " + max + " frames");
	}

	public static void Tap(float x, float y)
	{
		Host.Click(x, y);
		// Two frames after each tap let the click take effect before asserts.
		Host.Run(2);
	}

	public static void Tap(string text)
	{
		// The text is passed as the failure message, so a missing button names itself.
		Assert.True(Host.ClickText(text), text);
		Host.Run(2);
	}

	// 礼包界面 SGiftGUI：页签从 rects[2] 起每个下移 rects[4].height
	public static void TapTab(int index)
	{
		GUIResource gift = new GUIResource("SGiftGUI", false);
		Rect r = gift.rects[2];
		// For example, index 1 taps the centre of rects[2] moved down by one rects[4].height.
		Tap(r.x + r.width / 2, r.y + r.height / 2 + gift.rects[4].height * index);
	}

	// 全屏布局的矩形（屏幕坐标）
	public static void TapRect(string layout, int index)
	{
		Rect r = new GUIResource(layout, false, -1, -1, true).rects[index];
		// Taps the centre of the rect.
		Tap(r.x + r.width / 2, r.y + r.height / 2);
	}
}
