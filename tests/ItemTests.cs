/*
 * Exercises PropsManager over a logged-in save. The tests cover the bag's save and reload, and
 * getting currencies and items whose events unlock fashion, skills, pets and record flags. They
 * also cover spending down to zero, trying without owning, and sending the player to a source
 * screen. Each test starts from GameHost.Login, so counts are checked against the new save's
 * starting bag.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 物品：背包的存取、获得（三种形式：货币、经验、物品、解锁事件）、使用、试用、前往获取、物品变化通知界面
/// </summary>
public class ItemTests
{
	static Fashion Piece(EFashionType type, int quality)
	{
		return FashionManagr.GetFashionAttr(type).Find(f => f.bQuality == quality);
	}

	[Fact]
	public void TheBagIsSavedAndRestoredWithTheRecord()
	{
		GameHost.Login();
		Assert.Equal(5, PropsManager.GetPropsCount(1001));	//初始物品
		Assert.Equal(3, PropsManager.GetPropsCount(1004));
		PropsManager.HandleGetProps(1001, 2);
		PropsManager.HandleUseProps(1004, 3);
		Host.Pause(true);	//切到后台时存档

		GameHost.Login(true);
		Assert.Equal(7, PropsManager.GetPropsCount(1001));
		Assert.Equal(0, PropsManager.GetPropsCount(1004));
		// The saved bag lists id,count pairs, and the emptied 1004 stack is not written.
		Assert.Equal("1001,7", PlayerPrefs.GetString(RecordId.PROPS_STATE));
	}

	[Fact]
	public void GettingAddsCurrenciesAndItemsAndRunsTheUnlockEvents()
	{
		GameHost.Login();
		Record record = PlayerManager.currRecord;
		int ingot = record.Ingot, coins = record.Coins;
		PropsManager.HandleGetProps(1, 50);
		PropsManager.HandleGetProps(PropsManager.CreateProps(2, 100));
		PropsManager.HandleGetProps(4, 7);
		PropsManager.HandleGetProps(5, 8);
		Assert.Equal(ingot + 50, record.Ingot);
		Assert.Equal(coins + 100, record.Coins);
		Assert.Equal(7, record.BossMoney);
		Assert.Equal(8, record.AthleticsMoney);

		Props[] extra = null;
		PropsManager.HandleGetProps(ref extra, 11, 1);		//青云衣
		Assert.Null(extra);
		Assert.True(Piece(EFashionType.ECloth, 2).HadGet);
		PropsManager.HandleGetProps(ref extra, 11, 1);		//再得一件：折成物品
		Assert.Contains(extra, p => p.iTempleteId == 1001 && p.iCurrStack == 10);
		// The duplicate's ten 1001 come on top of the five held at start, which makes fifteen.
		Assert.Equal(15, PropsManager.GetPropsCount(1001));

		PropsManager.HandleGetProps(12, 1);
		PropsManager.HandleGetProps(13, 1);
		Assert.True(Piece(EFashionType.EHead, 2).HadGet && Piece(EFashionType.EWeapon, 2).HadGet);
		SkillItem fourth = System.Array.Find(Piece(EFashionType.EWeapon, 2).equipSkills, s => s.iBaseSkillID == 4);
		// The fourth skill of the quality 2 weapon starts in state 0, item 14 sets it to 1, and a
		// clone of it is then unlocked.
		Assert.Equal(0, fourth.iState);
		PropsManager.HandleGetProps(14, 1);		//技能第四式
		Assert.Equal(1, fourth.iState);
		Assert.False(SkillItem.Clone(fourth).isLock);
		PropsManager.HandleGetProps(15, 1);		//灵宠小白
		Assert.True(PetManager.IsHadPet(1));
		// Items 16, 17 and 18 between them set the three record flags, which are all false before.
		Assert.False(record.doubleDrop || record.doubleExp || record.canAutoFight);
		PropsManager.HandleGetProps(16, 1);
		PropsManager.HandleGetProps(17, 1);
		PropsManager.HandleGetProps(18, 1);
		Assert.True(record.doubleDrop && record.doubleExp && record.canAutoFight);
	}

	[Fact]
	public void UsingSpendsCurrenciesDownToZeroAndEmptiesStacks()
	{
		GameHost.Login();
		Record record = PlayerManager.currRecord;
		int ingot = record.Ingot;
		PropsManager.HandleUseProps(1, 30);
		Assert.Equal(ingot - 30, record.Ingot);
		Assert.Equal(30, record.iUsedIngot);
		// Spending one coin more than is held leaves zero rather than a negative balance.
		PropsManager.HandleUseProps(2, record.Coins + 1);
		Assert.Equal(0, record.Coins);

		PropsManager.HandleUseProps(1004, 1);
		Assert.Equal(2, PropsManager.GetPropsCount(1004));
		// Using 5 from a stack of 2 empties it.
		PropsManager.HandleUseProps(1004, 5);
		Assert.Equal(0, PropsManager.GetPropsCount(1004));
	}

	[Fact]
	public void TryingLendsAPetOrAPieceWithoutGivingIt()
	{
		GameHost.Login();
		bool fashion = false;
		PropsManager.HandlTryUseProps(1001, ref fashion);	//没有事件
		Assert.False(fashion);
		PropsManager.HandlTryUseProps(15, ref fashion);
		Assert.True(PetManager.GetPetData(1).isTryUse);
		Assert.False(PetManager.IsHadPet(1));
		PropsManager.HandlTryUseProps(13, ref fashion);
		Assert.True(fashion);
		Assert.False(Piece(EFashionType.EWeapon, 2).HadGet);
	}

	[Fact]
	public void ToGetAnItemOpensTheFirstScreenItComesFromButTheCurrentOne()
	{
		GameHost.Login();
		PropsManager.HandleToGetProps(1001, (int)EGUIWindow.FashionCloth);	//时装界面的“获取材料”
		Host.Run(1);
		Assert.NotNull(Control.guiManager.FindGUI((int)EGUIType.eStoreGUI));
		// The second argument is the screen that asks. When it is already the store, the next
		// source, the dig screen, opens instead.
		PropsManager.HandleToGetProps(1001, (int)EGUIType.eStoreGUI);		//已在商城：去挖宝
		Host.Run(1);
		Assert.NotNull(Control.guiManager.FindGUI(12));

		PropsManager.HandleToGetProps(1004, (int)EGUIType.eStoreGUI);
		Host.Run(1);
		Assert.True(GameHost.Shows("复活药可在商城获得"));
		// Goods with no source screen only show a message.
		PropsManager.HandleToGetProps(4, 50);
		Host.Run(1);
		Assert.True(GameHost.Shows("世界BOSS币暂时没有获取途径"));
	}

	[Fact]
	public void AChangeOfItemsReachesTheOpenScreens()
	{
		// The red dot on the main screen's cloth button follows the coin count: it disappears when
		// coins are spent to zero, and 3000 coins bring it back.
		RewardTests.InTown();	//主界面：时装按钮的红点（铜钱够解锁）
		PropsManager.HandleUseProps(2, PlayerManager.currRecord.Coins);
		Host.Run(1);
		Assert.False(RewardTests.Dot(RewardTests.MAIN_CLOTH));
		PropsManager.HandleGetProps(2, 3000);
		Host.Run(1);
		Assert.True(RewardTests.Dot(RewardTests.MAIN_CLOTH));
	}
}
