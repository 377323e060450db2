/*
 * Drives the fashion system through FashionManagr, PropsManager and taps on the MainGUI,
 * FashionGUI and ActivityMainGUI layouts, checking ownership, worn state, level, star and the
 * player's attributes after each step. Piece looks up a piece by type and quality. Tap, TapText
 * and TapItem click the centre of a layout rect, or a text, and then run two frames so the screen
 * can react. OpenFashion opens the main screen, taps a fashion button and selects a piece. Most
 * tests start from a new save through GameHost.Login, where the quality 1 piece of each type is
 * owned and worn.
 */
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;
using Xunit;

/// <summary>
/// 时装：穿戴、获得、解锁与购买、升级升星、试穿、红点与时装界面
/// </summary>
public class FashionTests
{
	const int MAIN_WEAPON = 29, MAIN_CLOTH = 30, MAIN_HEAD = 31;	//主界面按钮（布局 MainGUI 的矩形）

	static Fashion Piece(EFashionType type, int quality)
	{
		return FashionManagr.GetFashionAttr(type).Find(f => f.bQuality == quality);
	}

	static void Tap(Rect r)
	{
		Host.Click(r.x + r.width / 2, r.y + r.height / 2);
		Host.Run(2);
	}

	static void TapText(string text)
	{
		// The text is passed as the failure message, so a missing button names itself when the
		// test fails.
		Assert.True(Host.ClickText(text), text);
		Host.Run(2);
	}

	// 提示框（2 秒）关上前界面没有焦点
	static void WaitTips()
	{
		Host.Run(90);
	}

	static Rect FashionRect(EFashionRect index)
	{
		// The FashionGUI layout is loaded anew on every call and indexed by the EFashionRect
		// value.
		return new GUIResource("FashionGUI", false).rects[(int)index];
	}

	// 时装列表中的第 quality 件
	static void TapItem(int quality)
	{
		Rect item = FashionRect(EFashionRect.FashionBackRect);
		// Pieces sit one slide width apart, counted from the back rect: quality 3 is two widths to
		// the right of it.
		item.x += (quality - 1) * FashionRect(EFashionRect.FashionSlide).width;
		Tap(item);
	}

	// 主界面上点时装按钮，再选中列表中的第 quality 件
	static void OpenFashion(int button, int quality = 1)
	{
		Control.guiManager.OpenGUI(new MainGUI());
		Host.Run(2);
		// The button argument is an index into the MainGUI layout's rects, such as MAIN_CLOTH.
		Tap(new GUIResource("MainGUI", false).rects[button]);
		TapItem(quality);
	}

	[Fact]
	public void ANewSaveWearsTheStartingPiecesAndAReloadRestoresWhatChanged()
	{
		GameHost.Login();
		foreach (EFashionType type in new[] { EFashionType.ECloth, EFashionType.EHead, EFashionType.EWeapon })
		{
			Fashion first = Piece(type, 1);
			Assert.True(first.HadGet && first.onStatus);
			Assert.Equal(1, first.iLevel);
			Assert.Equal(0, first.iStar);
		}
		Assert.Same(Piece(EFashionType.EWeapon, 1), PlayerManager.player.mainWeapon);
		// The starting weapon carries skills 1, 2 and 3.
		Assert.Equal(new[] { 1, 2, 3 }, System.Array.ConvertAll(PlayerManager.player.mainWeapon.equipSkills, s => s.iBaseSkillID));

		// The quality 2 weapon is given and worn at level 3, star 1, and the pause saves it for
		// the reload.
		FashionManagr.HandleGetFashion(EFashionType.EWeapon, 2, true, 3, 1);
		Host.Pause(true);

		GameHost.Login(true);
		Fashion weapon = Piece(EFashionType.EWeapon, 2);
		Assert.True(weapon.HadGet && weapon.onStatus);
		Assert.Equal(3, weapon.iLevel);
		Assert.Equal(1, weapon.iStar);
		Assert.Same(weapon, PlayerManager.player.mainWeapon);
		// Wearing the new weapon keeps the first one as the minor weapon.
		Assert.Same(Piece(EFashionType.EWeapon, 1), PlayerManager.player.minorWeapon);
		Assert.Equal("jian", PlayerManager.CurrWeaponFlag);
		Assert.False(Piece(EFashionType.ECloth, 2).HadGet);
	}

	[Fact]
	public void AnItemGivesANewPieceWhoseAttributesReachThePlayer()
	{
		GameHost.Login();
		int hp = PlayerManager.player.MaxHP;
		int defense = PlayerManager.player.Defense;

		Props[] extra = null;
		PropsManager.HandleGetProps(ref extra, 11, 1);	//青云衣

		Fashion cloth = Piece(EFashionType.ECloth, 2);
		Assert.True(cloth.HadGet);
		Assert.False(cloth.onStatus);
		Assert.Null(extra);
		// Owning a piece adds its bonuses even while it is not worn.
		Assert.Equal(hp + 200 + 80, PlayerManager.player.MaxHP);	//1 级 + 0 星
		Assert.Equal(defense + 20 + 10, PlayerManager.player.Defense);
	}

	[Fact]
	public void ADuplicatePieceTurnsIntoItemsAndRefundsItsStars()
	{
		GameHost.Login();
		PropsManager.HandleGetProps(11, 1);
		int stones = PropsManager.GetPropsCount(1001);
		int starStones = PropsManager.GetPropsCount(1002);

		PropsManager.HandleGetProps(11, 1);	//重复：等值道具
		// The first copy was the piece itself, so this second one arrives as ten of item 1001.
		Assert.Equal(stones + 10, PropsManager.GetPropsCount(1001));

		Props[] extra = FashionManagr.HandleGetFashion(EFashionType.ECloth, 2, false, 1, 2);	//星级升到 2，已有的 0 星无返还
		Assert.Equal(2, Piece(EFashionType.ECloth, 2).iStar);
		Assert.Single(extra);
		Assert.Equal(starStones, PropsManager.GetPropsCount(1002));

		extra = FashionManagr.HandleGetFashion(EFashionType.ECloth, 2, false, 1, 2);	//星级不升：返还 1、2 星的升星消耗
		Assert.Equal(2, extra.Length);
		// The refund adds 2 + 4 star stones, the costs of the two stars.
		Assert.Equal(starStones + 2 + 4, PropsManager.GetPropsCount(1002));
		// Each of the three duplicate grants has added ten 1001: one came through the item and two
		// came here.
		Assert.Equal(stones + 30, PropsManager.GetPropsCount(1001));
		Assert.Equal(2, Piece(EFashionType.ECloth, 2).iStar);

		Fashion twoGoods = new Fashion();
		twoGoods.InitEqualGoods("1001,10|1002,1");	//等值道具有两种：两种都留下
		Assert.Equal(new[] { 1001, 1002 }, System.Array.ConvertAll(twoGoods.equalGoods, g => g.iPropId));
	}

	[Fact]
	public void UnlockAndBuySpendTheirCostsAndAddTheAttributes()
	{
		GameHost.Login();
		int coins = PlayerManager.currRecord.Coins;
		int hp = PlayerManager.player.MaxHP;
		OpenFashion(MAIN_CLOTH, 2);
		Assert.True(GameHost.Shows("解锁消耗:"));
		TapText("解   锁");
		Assert.True(Piece(EFashionType.ECloth, 2).HadGet);
		// Unlocking cloth 2 costs 3000 coins and adds the same 280 HP (200 + 80) as getting it
		// from an item.
		Assert.Equal(coins - 3000, PlayerManager.currRecord.Coins);
		Assert.Equal(hp + 280, PlayerManager.player.MaxHP);

		// 600 ingots cover the buy price of cloth 3, which is otherwise locked until the first
		// chapter is cleared.
		PropsManager.HandleGetProps(1, 600);
		int ingot = PlayerManager.currRecord.Ingot;
		TapItem(3);
		Assert.True(GameHost.Shows("通关第一章后开放，或元宝立即解锁"));
		Tap(FashionRect(EFashionRect.BuyPrompt));
		Assert.True(Piece(EFashionType.ECloth, 3).HadGet);
		Assert.Equal(ingot - 600, PlayerManager.currRecord.Ingot);
	}

	[Fact]
	public void ACostThePlayerCannotPaySendsToTheStoreOrToTheMaterials()
	{
		GameHost.Login();
		int ingot = PlayerManager.currRecord.Ingot;
		// The new save must hold fewer than 200 ingots so that buying the head piece fails.
		Assert.True(ingot < 200);
		OpenFashion(MAIN_HEAD, 2);
		Tap(FashionRect(EFashionRect.BuyPrompt));
		Assert.True(GameHost.Shows("需求元宝不足,自动前往购买!"));
		Assert.False(Piece(EFashionType.EHead, 2).HadGet);
		Assert.Equal(ingot, PlayerManager.currRecord.Ingot);
		// After the message, the store screen (id 57) opens on its own within 60 frames.
		Host.Run(60);
		Assert.NotNull(Control.guiManager.FindGUI(57));

		Control.guiManager.CloseGUI(57);
		Host.Run(2);
		PropsManager.HandleGetProps(3, 1400);	//角色升到 4 级
		// All 1001 stones are used up so the weapon cannot level: the level button is gone and the
		// materials link shows in its place.
		PropsManager.HandleUseProps(1001, PropsManager.GetPropsCount(1001));
		OpenFashion(MAIN_WEAPON, 1);
		Tap(FashionRect(EFashionRect.LevelTabArea));
		Assert.False(Host.ClickText("升   级"));
		Assert.True(GameHost.Shows("获取材料"));
		TapText("获取材料");
		Assert.Equal(1, Piece(EFashionType.EWeapon, 1).iLevel);
	}

	[Fact]
	public void EquipWearsOneClothAndAtMostTwoWeapons()
	{
		GameHost.Login();
		PropsManager.HandleGetProps(11, 1);
		OpenFashion(MAIN_CLOTH, 2);
		TapText("装  备");
		Assert.True(Piece(EFashionType.ECloth, 2).onStatus);
		Assert.False(Piece(EFashionType.ECloth, 1).onStatus);
		Assert.True(GameHost.Shows("已装备"));
		Control.guiManager.CloseGUI((int)EGUIWindow.FashionCloth);

		PropsManager.HandleGetProps(13, 1);	//青云剑
		Fashion first = Piece(EFashionType.EWeapon, 1), second = Piece(EFashionType.EWeapon, 2);
		OpenFashion(MAIN_WEAPON, 2);
		TapText("装  备");
		Assert.True(first.onStatus && second.onStatus);
		Assert.Same(second, PlayerManager.player.mainWeapon);
		// With two weapons worn, the newly worn one becomes main and the first becomes
		// CanEquipWeapon. The attack interval follows the main weapon: 900 against the first
		// weapon's 1000.
		Assert.Same(first, PlayerManager.CanEquipWeapon);
		Assert.Equal(900, PlayerManager.player.fAttackInterval);	//主武器的攻击频率

		TapText("卸  下");
		Assert.False(second.onStatus);
		Assert.Same(first, PlayerManager.player.mainWeapon);
		Assert.Null(PlayerManager.player.minorWeapon);
		Assert.Equal(1000, PlayerManager.player.fAttackInterval);

		TapItem(1);
		TapText("卸  下");	//只剩一把：不能卸下
		Assert.True(GameHost.Shows("装备多把武器时才可进行卸下操作!"));
		Assert.True(first.onStatus);
		Assert.Same(first, PlayerManager.player.mainWeapon);
	}

	[Fact]
	public void LevelUpAndStarUpSpendTheirMaterialsAndRaiseTheAttributes()
	{
		GameHost.Login();
		PropsManager.HandleGetProps(3, 1400);	//角色升到 4 级
		PropsManager.HandleGetProps(1002, 1);
		int starStones = PropsManager.GetPropsCount(1002);
		int hp = PlayerManager.player.MaxHP;
		int stones = PropsManager.GetPropsCount(1001);
		OpenFashion(MAIN_CLOTH, 1);
		Fashion cloth = Piece(EFashionType.ECloth, 1);

		Tap(FashionRect(EFashionRect.LevelTabArea));
		TapText("升   级");
		Assert.Equal(2, cloth.iLevel);
		// One level costs one 1001 and adds 30 HP. One star then costs one 1002, adds 50 HP and
		// raises the level cap to 5.
		Assert.Equal(stones - 1, PropsManager.GetPropsCount(1001));
		Assert.Equal(hp + 30, PlayerManager.player.MaxHP);
		// WaitTips lets the result tip close, so the next tap reaches the screen.
		WaitTips();

		Tap(FashionRect(EFashionRect.StarTabArea));
		TapText("升   星");
		Assert.Equal(1, cloth.iStar);
		Assert.Equal(starStones - 1, PropsManager.GetPropsCount(1002));
		Assert.Equal(hp + 30 + 50, PlayerManager.player.MaxHP);
		Assert.Equal(5, cloth.iStarLimitLevel);
	}

	[Fact]
	public void TheStarCapsTheLevel()
	{
		GameHost.Login();
		PropsManager.HandleGetProps(3, 1400);
		PropsManager.HandleGetProps(1001, 20);
		PropsManager.HandleGetProps(1002, 1);
		// The cloth is set to level 3 at star 0, which is already that star's cap, so the first
		// level tap leaves it at 3.
		FashionManagr.HandleGetFashion(EFashionType.ECloth, 1, true, 3, 0);	//0 星最高 3 级
		OpenFashion(MAIN_CLOTH, 1);
		Fashion cloth = Piece(EFashionType.ECloth, 1);

		Tap(FashionRect(EFashionRect.LevelTabArea));
		Assert.True(GameHost.Shows("(已达当前星等最高等级)"));
		TapText("升   级");
		Assert.Equal(3, cloth.iLevel);

		Tap(FashionRect(EFashionRect.StarTabArea));
		TapText("升   星");
		WaitTips();
		Tap(FashionRect(EFashionRect.LevelTabArea));
		Assert.True(GameHost.Shows("(可提升最高等级:5)"));
		TapText("升   级");
		Assert.Equal(4, cloth.iLevel);
	}

	[Fact]
	public void TryingOnAWeaponChangesTheUnitByTheDifference()
	{
		GameHost.Login();
		// A unit is built by hand, with the player's attack interval and attack copied in, and set
		// as playerState so the try-on acts on it.
		DomeUnitCore unit = new DomeUnitCore(new GameObject("player"));
		CombatPartComponent attr = unit.AddComponent<CombatPartComponent>();
		attr.fAttackInterval = PlayerManager.player.fAttackInterval;
		attr.iAttack = PlayerManager.player.Attack;
		unit.elements = new Dictionary<string, CharacterElement>();
		PlayerManager.playerState = unit;

		bool fashion = false;
		PropsManager.HandlTryUseProps(13, ref fashion);	//试用青云剑
		Assert.True(fashion);
		FashionManagr.HandleTryUseFashion();

		// The attack gains 40 while the interval is replaced, and the piece stays unowned.
		Assert.Equal(900, attr.fAttackInterval);	//覆盖型：1000 换成 900
		Assert.Equal(PlayerManager.player.Attack + 40, attr.iAttack);
		Assert.Equal("jian", unit.strWeaponFlag);
		Assert.False(Piece(EFashionType.EWeapon, 2).HadGet);

		int hp = attr.iMaxHp;
		FashionManagr.HandleChangeFashionAttr(Piece(EFashionType.ECloth, 1), new Fashion(), unit);	//换成没有属性的一件：布衣的加成去掉
		Assert.Equal(hp - 150, attr.iMaxHp);
	}

	[Fact]
	public void RedDotsShowWhatCanBeUnlockedOrStarredUp()
	{
		GameHost.Login();
		Control.guiManager.OpenGUI(new MainGUI());
		GUIResource res = new GUIResource("MainGUI", false);
		// A dot counts as shown when a texture is drawn at the button's position, shifted by the
		// offset of rect 2 from rect 26 in the MainGUI layout.
		System.Func<int, bool> dot = button => Host.Drawn.Exists(d => d.Kind == "Texture"
			&& d.Rect.x == res.rects[button].x + res.rects[2].x - res.rects[26].x
			&& d.Rect.y == res.rects[button].y + res.rects[2].y - res.rects[26].y);
		Host.Run(2);
		Assert.True(dot(MAIN_CLOTH) && dot(MAIN_HEAD) && dot(MAIN_WEAPON));	//铜钱够解锁

		// Spending every coin removes all three dots, and a single star stone brings them back.
		PropsManager.HandleUseProps(2, PlayerManager.currRecord.Coins);
		Host.Run(2);
		Assert.False(dot(MAIN_CLOTH) || dot(MAIN_HEAD) || dot(MAIN_WEAPON));

		PropsManager.HandleGetProps(1002, 1);	//够升一星
		Host.Run(2);
		Assert.True(dot(MAIN_CLOTH) && dot(MAIN_HEAD) && dot(MAIN_WEAPON));
	}

	[Fact]
	public void TheScreenOpensFromTheMainScreenAndTheActivityPanel()
	{
		GameHost.Login();
		OpenFashion(MAIN_WEAPON, 1);
		Assert.NotNull(Control.guiManager.FindGUI((int)EGUIWindow.FashionWeapon));
		Assert.True(GameHost.Shows("铁剑") && GameHost.Shows("Lv.1") && GameHost.Shows("卸  下"));
		// A few more frames let the model preview draw into the ModelView rect.
		Host.Run(5);
		Rect view = FashionRect(EFashionRect.ModelView);
		Assert.Contains(Host.Drawn, d => d.Kind == "Texture" && d.Rect.Equals(view));	//模型预览

		TapItem(3);
		Assert.True(GameHost.Shows("龙吟枪") && GameHost.Shows("未解锁") && GameHost.Shows("立即解锁"));
		Tap(FashionRect(EFashionRect.Close));
		Assert.Null(Control.guiManager.FindGUI((int)EGUIWindow.FashionWeapon));

		// The activity panel first shows the worn weapon, then the cloth page after its tab is
		// tapped.
		Control.guiManager.OpenGUI(new ActivityMainGUI());
		Host.Run(2);
		Assert.True(GameHost.Shows("铁剑"));
		Tap(new GUIResource("ActivityMainGUI", false).rects[6]);	//衣服页
		Assert.True(GameHost.Shows("布衣") && GameHost.Shows("已装备"));
	}
}
