/*
 * Drives the game's screens end to end. Each test first starts or logs in through GameHost,
 * usually reaching the town or an open level. It then clicks layout rects or visible text through
 * Host and advances frames. Finally it asserts which screen ids are open, what is drawn and what
 * the save holds. Many tests log in again with GameHost.Login(true) to check that a change
 * survives reading the save back.
 */
using System.Collections.Generic;
using System.Reflection;
using ComponentEngine;
using UnityEngine;
using Xunit;

/// <summary>
/// The town screen, the end-of-level panel, the level list, the story and the small screens they open,
/// each opened the way the game opens it and clicked through the host.
/// </summary>
public class ScreenTests
{
	// Where a layout's rect is on the screen (the screen draws it in a group at its origin).
	static Rect At(string layout, int index)
	{
		// Layout rects are relative to the layout's origin (ox, oy). For example, a rect at (10,
		// 20) in a layout with origin (100, 50) is on screen at (110, 70).
		GUIResource res = new GUIResource(layout, false);
		Rect r = res.rects[index];
		r.x += res.ox;
		r.y += res.oy;
		return r;
	}

	static void Tap(Rect r)
	{
		// Clicks the rect's centre, so (100, 40, 80, 20) is clicked at (140, 50). The two frames
		// let the screen react before the caller asserts.
		Host.Click(r.x + r.width / 2, r.y + r.height / 2);
		Host.Run(2);
	}

	static void Tap(string text)
	{
		// The text doubles as the assertion message, so a failed tap names the label it could not
		// click.
		Assert.True(Host.ClickText(text), text);
		Host.Run(2);
	}

	static bool DrawnAt(Rect r)
	{
		// Matches a texture draw by x, y and width only; height is not compared.
		return Host.Drawn.Exists(d => d.Kind == "Texture" && d.Rect.x == r.x && d.Rect.y == r.y && d.Rect.width == r.width);
	}

	static IGUI Screen(int id)
	{
		// The tests read a null result as the screen with that id not being open.
		return Control.guiManager.FindGUI(id);
	}

	// The login button's handler (Control.BeginGame) stops at its first line, NetManager.A_SL, which
	// throws on the hidden strings; these are its next two steps for a saved game.
	static void BeginGame()
	{
		Control.isHadBeginGame = true;
		// Finishing the scene load moves the flow on, and ten frames let the town open.
		Control.sceneManager.FinishSceneLoad();
		Host.Run(10);
	}

	// A later start reads the save and loads the town: the scene flow opens the town screen.
	static MainGUI InTown()
	{
		// The first login makes a save, so that Login(true) has one to read.
		GameHost.Login();
		GameHost.Login(true);
		BeginGame();
		// If nothing is open under GUIDef.MainGUI, the cast of null gives null, which the town
		// test asserts against.
		return (MainGUI)Screen(GUIDef.MainGUI);
	}

	// From the town's fight button through the level list into an open level.
	static void InLevel(int scene = 101, string button = "青云山下\n未通关")
	{
		InTown();
		// Without this call the level list shows 妖王洞 as 未开启 and refuses it. With it, InLevel(102,
		// "妖王洞\n未通关") can enter that level.
		ChooseFubenGUI.InitSceneApp(scene, 0);
		Tap(At("MainGUI", 23));
		Tap(button);
		Host.Run(30);
		Assert.Equal(Control.STATUS_GAMELOOP, Control.gameStatus);
		Assert.Equal(scene, SceneManager.sceneCore.iBaseId);
	}

	// Control.EnterStoryShow, which BeginGame calls for a new save after A_SL.
	static void EnterStoryShow(Control control)
	{
		// EnterStoryShow is non-public, so it is found by reflection. If the name or binding flags
		// stop matching, GetMethod gives null and the call throws.
		typeof(Control).GetMethod("EnterStoryShow", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);
		Host.Frame();
	}

	/// <summary>
	/// Each row pairs a MainGUI rect index with the screen id its button opens. Rects 20 and 22
	/// both open screen 2, the tip screen that the tips test waits on to close.
	/// </summary>
	[Theory]
	[InlineData(23, 11)]	// 出战: the level list
	[InlineData(26, 14)]	// 宠物
	[InlineData(28, 15)]	// 技能
	[InlineData(29, 62)]	// 翅膀: weapons
	[InlineData(30, 61)]	// 衣服
	[InlineData(31, 63)]	// 光环: heads
	[InlineData(19, 22)]	// 排行: rewards
	[InlineData(20, 2)]		// 好友: not open yet
	[InlineData(22, 2)]		// 摇钱树: not open yet
	[InlineData(14, 25)]	// the time-limited gifts
	[InlineData(3, 26)]		// the daily limited offer
	[InlineData(15, 25)]	// the VIP gift
	[InlineData(25, 57)]	// the gift store
	public void TheTownScreenOpensWithTheTownAndEachButtonOpensItsScreen(int rect, int screen)
	{
		Assert.NotNull(InTown());
		Assert.Equal(Control.STATUS_GAMELOOP, Control.gameStatus);
		Assert.Equal(ChooseFubenGUI.iMainScene, SceneManager.sceneCore.iBaseId);
		Assert.False(PlayerManager.IsInFuben);

		Tap(At("MainGUI", rect));
		Assert.NotNull(Screen(screen));
	}

	// Where a button's red dot is drawn: as the dot rect (2) sits from the pet button (26).
	static Rect DotOf(int button)
	{
		// If dot rect 2 is at (300, 500), pet button 26 at (280, 520) and skill button 28 at (380,
		// 520), then the dot for 28 is at (400, 500).
		Rect dot = At("MainGUI", 2);
		dot.x += At("MainGUI", button).x - At("MainGUI", 26).x;
		dot.y += At("MainGUI", button).y - At("MainGUI", 26).y;
		return dot;
	}

	[Fact]
	public void TheTownScreenShowsThePlayerAndTheOffersCountdown()
	{
		InTown();
		Host.Run(10);
		Assert.True(DrawnAt(At("MainGUI", 42)));

		// The offers countdown is the first text starting with "00:". After 31 frames it must read
		// differently.
		string before = Host.Texts().Find(t => t.StartsWith("00:"));
		Host.Run(31);
		Assert.NotEqual(before, Host.Texts().Find(t => t.StartsWith("00:")));
	}

	[Fact]
	public void TheLevelListNamesTheScenesRefusesALockedOneAndStartsTheChosenOne()
	{
		InTown();
		Tap(At("MainGUI", 23));
		Assert.True(GameHost.Shows("第一章 青云山（0星）"));

		Tap("妖王洞\n未开启");
		Assert.True(GameHost.Shows("请先通关前面的关卡"));
		Host.Run(70);

		Tap("青云山下\n未通关");
		// Choosing a level closes both the level list (11) and the town. The loading tip is one of
		// tips 1 and 2.
		Assert.Null(Screen(11));
		Assert.Null(Screen(GUIDef.MainGUI));
		Assert.Equal(101, SceneManager.sceneCore.iBaseId);
		Assert.Contains(Resource.curLoadingTips, new[] { ChooseFubenGUI.GetTips(1), ChooseFubenGUI.GetTips(2) });
		Host.Run(30);
		Assert.Equal("scene_101", Application.loadedLevelName);
		Assert.Equal(Control.STATUS_GAMELOOP, Control.gameStatus);
	}

	[Fact]
	public void ClearingALevelRecordsItsStarsOpensTheNextAndShowsTheEndPanel()
	{
		InLevel();
		int coins = PlayerManager.currRecord.Coins;
		// Completes the level directly rather than by playing it.
		ChooseFubenGUI.OnCompleteFubenGUI();
		Host.Frame();

		Assert.True(ChooseFubenGUI.IsSceneFinish(101));
		// 0 is the value InLevel gives 102 to make it enterable, so clearing 101 opened 102.
		Assert.Equal(0, ChooseFubenGUI.GetSceneApp(102));
		Assert.True(PlayerManager.currRecord.Coins > coins);
		Assert.True(GameHost.Shows("通关成功"));
		Assert.NotNull(Screen(GUIType.ACTIVITY));
		Tap("确定");
		// Tapping 确定 closes screen 1, which showed the message, and focus goes back to the end
		// panel.
		Assert.Null(Screen(1));
		Assert.True(Screen(GUIType.ACTIVITY).GetGUIData().isFocus);

		GameHost.Login(true);
		Assert.True(ChooseFubenGUI.IsSceneFinish(101));
		Assert.Equal(0, ChooseFubenGUI.GetSceneApp(102));
	}

	[Fact]
	public void FailingALevelOpensTheEndPanelWithItsTabsReplayGoOnAndBackToTown()
	{
		InLevel();
		ChooseFubenGUI.OpenFailedFubenGUI();
		Host.Run(2);
		Assert.True(GameHost.Shows("挑战失败，提升战力再来吧！"));
		Control.guiManager.CloseGUI(GUIDef.NightGiftGUI);	// the gift offered on failing 101
		Host.Run(70);
		ActivityMainGUI panel = (ActivityMainGUI)Screen(GUIType.ACTIVITY);
		// The panel opens on its weapon page. ActivityMainGUI rects 7 and 8 switch it to skills
		// and then partners.
		Assert.NotNull(panel.weaponGUI);

		Tap(At("ActivityMainGUI", 7));
		Assert.NotNull(panel.skillGUI);
		Assert.True(GameHost.Shows("技能"));
		Tap(At("ActivityMainGUI", 8));
		Assert.True(GameHost.Shows("伙伴"));

		// 闯关 opens the level list (11) over the panel, and ChooseFubenGUI rect 2 closes it again.
		Tap("闯  关");
		Assert.NotNull(Screen(11));
		Tap(At("ChooseFubenGUI", 2));
		Assert.Null(Screen(11));

		// Replaying closes the panel and loads level 101 again.
		Tap("重  玩");
		Assert.Null(Screen(GUIType.ACTIVITY));
		Host.Run(30);
		Assert.Equal(Control.STATUS_GAMELOOP, Control.gameStatus);
		Assert.Equal(101, SceneManager.sceneCore.iBaseId);

		ChooseFubenGUI.OpenFailedFubenGUI();
		Host.Run(70);
		// Rect 76 leaves the level for the town scene and reopens the town screen.
		Tap(At("ActivityMainGUI", 76));
		Host.Run(30);
		Assert.False(PlayerManager.IsInFuben);
		Assert.Equal("scene_zhucheng", Application.loadedLevelName);
		Assert.NotNull(Screen(GUIDef.MainGUI));
	}

	[Fact]
	public void TheStoryTellsItsRowsWithNarrationAndItsEndBeginsTheGame()
	{
		Control control = GameHost.Login();
		EnterStoryShow(control);
		Assert.True(Screen(71) is StoryGUI);
		// On the frame the story opens, no narration is playing yet. The first sound is playing
		// after 60 frames and the third after 150 more.
		Assert.DoesNotContain("piantou1", Control.audioManager.PlayingSounds);

		Host.Run(60);
		Assert.Contains("piantou1", Control.audioManager.PlayingSounds);
		Host.Run(150);
		Assert.Contains("piantou3", Control.audioManager.PlayingSounds);
		// The story has not ended, so the game has not begun.
		Assert.False(Control.isHadBeginGame);

		// Only its presence on top matters here; its texts and handler play no part.
		IGUI dialog = new ShowDesGUI("", "", null);
		Control.guiManager.OpenGUI(dialog);	//上层另有界面：自动关闭等它关上
		Host.Run(200);
		// After 200 frames the story is still open, and it ends only once the dialog is closed.
		Assert.NotNull(Screen(71));
		Control.guiManager.CloseGUI(dialog.GetGUIData().id);
		Host.Run(200);
		Assert.Null(Screen(71));
		// Ending stops the narration, begins the game and enters the guide scene rather than the
		// town.
		Assert.DoesNotContain("piantou3", Control.audioManager.PlayingSounds);
		Assert.True(Control.isHadBeginGame);
		Assert.Equal(Control.STATUS_GAMELOOP, Control.gameStatus);
		Assert.Equal(ChooseFubenGUI.iGuideScene, SceneManager.sceneCore.iBaseId);
	}

	[Fact]
	public void InEnglishTheStoryIsTheEnglishOneAndItsCloseButtonBeginsTheGame()
	{
		// Config.language is static, so finally restores it even when an assert fails.
		string language = Config.language;
		try
		{
			Control control = GameHost.Login();
			Config.language = Config.LANGUAGES[1];
			EnterStoryShow(control);
			// LANGUAGES[1] makes the story screen the StoryGUI_EN type.
			Assert.True(Screen(71) is StoryGUI_EN);

			// StoryGUI_EN is closed through rect 22 of the StoryGUI layout.
			Tap(At("StoryGUI", 22));
			Assert.Null(Screen(71));
			Assert.True(Control.isHadBeginGame);
			Host.Run(30);
			Assert.Equal(Control.STATUS_GAMELOOP, Control.gameStatus);
		}
		finally
		{
			Config.language = language;
		}
	}

	[Fact]
	public void ThePetScreenSendsAPetToRestOrIntoBattleAndTheTownShowsAPetCouldFight()
	{
		InTown();
		PropsManager.HandleGetProps(15, 1);	// 灵宠·小白: a new pet goes into battle
		Assert.True(PetManager.IsPetInBattle(1));
		Tap(At("MainGUI", 26));
		Assert.True(GameHost.Shows("出战中"));

		Tap("休息");
		Assert.False(PetManager.IsPetInBattle(1));
		Assert.True(GameHost.Shows("休息中"));
		// PetGUI rect 2 closes the pet screen (14). With the pet now resting, the town draws the
		// pet button's dot.
		Tap(At("PetGUI", 2));
		Assert.Null(Screen(14));
		Assert.True(DrawnAt(DotOf(26)));

		GameHost.Login(true);
		Assert.True(PetManager.IsHadPet(1));
		Assert.False(PetManager.IsPetInBattle(1));
	}

	// The worn starting weapon's skills 1-3 must be learnt (state 1) at level 1.
	[Fact]
	public void BooksLightTheSkillButtonAndTheSkillScreenLevelsASkillUpWithThem()
	{
		InTown();
		// The skill button has no dot until a skill book arrives, and the dot shows from the next
		// frame.
		Assert.False(DrawnAt(DotOf(28)));
		PropsManager.HandleGetProps(1003, 1);	// 技能书
		Host.Frame();
		Assert.True(DrawnAt(DotOf(28)));

		Tap(At("MainGUI", 28));
		Assert.True(GameHost.Shows("第一式 1级"));
		Tap("升级");
		Assert.True(GameHost.Shows("第一式 2级"));
		Assert.True(GameHost.Shows("升级成功"));
		// Levelling skill 1 from 1 to 2 uses up the single book.
		Assert.Equal(0, PropsManager.GetPropsCount(1003));
		GameHost.Login(true);
		// After reading the save back, the worn weapon's skill 1 is still at level 2.
		Assert.Contains(FashionManagr.GetFashionAttr(EFashionType.EWeapon)[0].equipSkills, s => s.iBaseSkillID == 1 && s.iCurrLevel == 2);
	}

	[Fact]
	public void TheSavedSoundVolumeIsReadAtLogin()
	{
		GameHost.Start();
		// "0.25" is exactly representable as a float, so the exact equality below holds.
		PlayerPrefs.SetString("setup_sound_volume", "0.25");
		PlayerPrefs.Save();
		GameHost.Login(true);
		Assert.Equal(0.25f, Control.audioManager.soundVolume);
	}

	[Fact]
	public void TipsCloseInTimeAndALaterTipJoinsAnEarlierOne()
	{
		InTown();
		Tap(At("MainGUI", 20));
		Host.Run(20);
		// Opened 20 frames after the 暂未开放 tip. It shows together with that tip in screen 2, which
		// takes focus from the town.
		Control.guiManager.OpenGUI(new TipsInfoGUI(2f, "获得技能书"));
		Host.Frame();
		Assert.False(Screen(GUIDef.MainGUI).GetGUIData().isFocus);
		Assert.True(GameHost.Shows("暂未开放,敬请期待!"));
		Assert.True(GameHost.Shows("获得技能书"));
		// After 45 frames the first tip's text is gone but the later one remains. After 20 more
		// frames screen 2 has closed and the town has focus again.
		Host.Run(45);
		Assert.False(GameHost.Shows("暂未开放,敬请期待!"));
		Assert.True(GameHost.Shows("获得技能书"));
		Host.Run(20);
		Assert.Null(Screen(2));
		Assert.True(Screen(GUIDef.MainGUI).GetGUIData().isFocus);
	}

	[Fact]
	public void APopupClosesOnATapAndTheFocusTipThenCallsItsEnd()
	{
		InTown();
		Control.guiManager.OpenGUI(new PropsInfoGUI(null, "说明", "强化石", 1));
		Host.Frame();
		Assert.True(GameHost.Shows("强化石"));
		// A 1x1 tap at (5, 5) closes the popup (screen 4).
		Tap(new Rect(5, 5, 1, 1));
		Assert.Null(Screen(4));

		int ended = 0;
		// The focus tip (screen 3) closes on the same tap and runs its end callback exactly once.
		Control.guiManager.OpenGUI(new FocusTipsInfoGUI(5f, "前往", false, () => ended++));
		Tap(new Rect(5, 5, 1, 1));
		Assert.Null(Screen(3));
		Assert.Equal(1, ended);
	}

	[Fact]
	public void TheDescriptionBoxClosesAndTellsItsHandler()
	{
		InTown();
		Question q = new Question();
		Control.guiManager.OpenGUI(new ShowDesGUI("规则", "说明文字", q));
		Host.Frame();
		Tap(At("ShowDesGUI", 3));
		Assert.Null(Screen(5));
		Assert.Equal(1, q.ok);
	}

	/// <summary>
	/// Counts ProcessOK calls, so the test can check that closing the description box calls it
	/// once.
	/// </summary>
	class Question : IGUIEvent
	{
		public int ok;
		public void ProcessOK() { ok++; }
		public void ProcessCancel() { }
	}

	[Fact]
	public void AWeakPlayerIsShownHowToGrowAndClosingThatEntersTheLevel()
	{
		InTown();
		ChooseFubenGUI.InitSceneApp(102, 0);
		// no level of the table asks for more power than a new player has: raise the boss level's
		Scene boss = ((Dictionary<int, Scene>)typeof(ChooseFubenGUI)
			.GetField("allScenes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))[102];
		// One above the player's score, so a score of 1200 needs 1201. The power check then fails
		// and opens screen 10.
		boss.iNeedPower = PlayerManager.player.EuqipTotalScore + 1;
		Tap(At("MainGUI", 23));
		Tap("妖王洞\n未通关");
		Assert.NotNull(Screen(10));
		Assert.True(GameHost.Shows("妖王洞 推荐战力:" + boss.iNeedPower));

		// 升级技能 closes the prompt and opens the skill screen (15).
		Tap("升级技能");
		Assert.Null(Screen(10));
		Assert.NotNull(Screen(15));

		// SkillGUI rect 2 closes the skill screen. RaiseForceGUI rect 2 then closes the prompt and
		// enters 102 anyway.
		Tap(At("SkillGUI", 2));
		Tap(At("MainGUI", 23));
		Tap("妖王洞\n未通关");
		Tap(At("RaiseForceGUI", 2));
		Assert.Null(Screen(10));
		Assert.Equal(102, SceneManager.sceneCore.iBaseId);
		Assert.True(PlayerManager.IsInFuben);
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuitting()
	{
		InTown();
		// Set to Android for the back key, then put back in finally so later tests run as the
		// Windows player.
		Host.Platform = RuntimePlatform.Android;
		try
		{
			Host.PressKey(KeyCode.Escape);
			Host.Run(2);
			Assert.NotNull(Screen(7));
			Tap("取消");
			Assert.Null(Screen(7));
			Assert.False(Host.QuitRequested);

			Host.PressKey(KeyCode.Escape);
			Host.Run(2);
			Tap("确定");
			Assert.True(Host.QuitRequested);
		}
		finally
		{
			Host.Platform = RuntimePlatform.WindowsPlayer;
		}
	}

	[Fact]
	public void PausingInALevelOpensThePauseMenuWhoseLeaveAsksThenGoesToTown()
	{
		InLevel();
		// Pausing the host opens pause screen 6 and sets Control.IsPause.
		Host.Pause(true);
		Host.Run(2);
		Assert.NotNull(Screen(6));
		Assert.True(Control.IsPause);

		Tap("继续游戏");
		Assert.Null(Screen(6));
		Assert.False(Control.IsPause);

		Host.Pause(true);
		Host.Run(2);
		Tap("退出关卡");
		Assert.True(GameHost.Shows("确定要退出本关卡吗？"));
		// Cancelling the confirmation leaves the pause menu open.
		Tap("取消");
		Assert.NotNull(Screen(6));
		Tap("退出关卡");
		Tap("确定");
		Assert.Null(Screen(6));
		Assert.Null(Screen(1));
		Host.Run(30);
		Assert.False(PlayerManager.IsInFuben);
		Assert.NotNull(Screen(GUIDef.MainGUI));
	}

	[Fact]
	public void ADeadPlayerRelivesForIngotsOrGivesUp()
	{
		InLevel(102, "妖王洞\n未通关");
		CombatPartComponent attr = PlayerManager.playerFightAttr;
		// Subtracting the current hp brings it to exactly 0. After 70 frames this opens relive
		// screen 8.
		attr.ChangeAttribute(EnumAttrType.iCurrHp, -attr.iCurrHp, true);
		Host.Run(70);
		Assert.NotNull(Screen(8));
		int ingot = PlayerManager.currRecord.Ingot;
		Assert.True(GameHost.Shows("花费30元宝复活，复活后生命全满。"));	// 102's relive cost (ti_changjing)
		Tap("复活");
		Assert.Null(Screen(8));
		// Reliving takes 30 ingots and refills hp to its maximum.
		Assert.Equal(ingot - 30, PlayerManager.currRecord.Ingot);
		Assert.Equal(attr.iMaxHp, attr.iCurrHp);

		attr.ChangeAttribute(EnumAttrType.iCurrHp, -attr.iCurrHp, true);
		Host.Run(70);
		// Giving up opens the end panel instead.
		Tap("放弃");
		Assert.Null(Screen(8));
		Assert.NotNull(Screen(GUIType.ACTIVITY));
	}

	[Fact]
	public void ATapInALevelShowsABoxThatShrinksAway()
	{
		InLevel();
		Host.Click(640, 300);
		Host.Frame();
		Host.DrawCall box = Host.Drawn.Find(d => d.Kind == "Box");
		// The box is centred on the tap's x to 3 decimal places.
		Assert.Equal(640, box.Rect.x + box.Rect.width / 2, 3);
		Host.Frame();
		// Each frame the box narrows, and within 10 more frames it is no longer drawn.
		Assert.True(Host.Drawn.Find(d => d.Kind == "Box").Rect.width < box.Rect.width);
		Host.Run(10);
		Assert.DoesNotContain(Host.Drawn, d => d.Kind == "Box");
	}
}
