/*
 * Drives the game through a simulated host to check the reward features: weighted random rewards,
 * daily missions, staged achievements, the daily login reward, the award screen with its red dots,
 * and levelling by experience. Helpers click rectangles taken from the screens' layout resources
 * and then advance the host. Restart pauses the host, optionally dates the last exit to yesterday,
 * logs in and begins the game, so each test can check what survives a reload on the same day or
 * the next.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// 奖励：奖励表的随机、每日任务、成就、每日登录、奖励界面与红点、经验与等级
/// </summary>
public class RewardTests
{
	public const int MAIN_AWARD = 19, MAIN_CLOTH = 30;		//主界面按钮（布局 MainGUI 的矩形）

	static void Tap(Rect r)
	{
		// Clicks the rectangle's center, then runs the host two steps so the click is handled and
		// the screen redrawn.
		Host.Click(r.x + r.width / 2, r.y + r.height / 2);
		Host.Run(2);
	}

	static void TapText(string text)
	{
		Assert.True(Host.ClickText(text), text);
		Host.Run(2);
	}

	// 主界面的红点（位置相对按钮，见 MainGUI.Init）
	internal static bool Dot(int button)
	{
		GUIResource res = new GUIResource("MainGUI", false);
		// A red dot is a texture drawn at the button's rect shifted by the offset between layout
		// rects 2 and 26.
		return Host.Drawn.Exists(d => d.Kind == "Texture"
			&& d.Rect.x == res.rects[button].x + res.rects[2].x - res.rects[26].x
			&& d.Rect.y == res.rects[button].y + res.rects[2].y - res.rects[26].y);
	}

	static Rect AwardRect(int index)
	{
		return new GUIResource("MainAwardGUI", false).rects[index];
	}

	// 任务列表第 row 行里的矩形 index（布局 MissionGUI：行模板 17，列表区 9）
	static Rect RowRect(int index, int row)
	{
		GUIResource res = new GUIResource("MissionGUI", false);
		Rect r = res.rects[index];
		// Moves the template rect from the row template onto the list area, then down by whole row
		// heights, so row 1 is one rects[17].height below row 0.
		r.x += res.rects[9].x - res.rects[17].x;
		r.y += res.rects[9].y - res.rects[17].y + row * res.rects[17].height;
		return r;
	}

	// 登录按钮的处理（Control.BeginGame）停在第一行 NetManager.A_SL（隐藏字符串）：这是它其后的两步
	static void BeginGame()
	{
		Control.isHadBeginGame = true;
		Control.sceneManager.FinishSceneLoad();
		Host.Run(10);
	}

	// 存档（切到后台）后再启动进主城；nextDay：上次退出时间写成昨天
	static void Restart(bool nextDay = false)
	{
		// Pausing saves the record. The exit time is written after that, so the next login sees a
		// new day.
		Host.Pause(true);
		if (nextDay)
		{
			PlayerPrefs.SetString(RecordId.LAST_EXIT_TIME, DateTime.Now.AddDays(-1).ToString());
			PlayerPrefs.Save();
		}
		GameHost.Login(true);
		BeginGame();
	}

	// 新存档，再启动进主城（场景流程打开主界面）
	internal static void InTown()
	{
		GameHost.Login();
		Restart();
	}

	// 主界面上点奖励按钮
	static void OpenAward()
	{
		Tap(new GUIResource("MainGUI", false).rects[MAIN_AWARD]);
		Assert.NotNull(Control.guiManager.FindGUI(GUIType.GUI_AWARD));
	}

	static AchievementMission Achievement(int id)
	{
		return RewardManager.allAchieveMission.Find(a => a.iMissionId == id);
	}

	[Fact]
	public void EachSlotHitsWithItsProbabilityAndPicksOneGoodByWeight()
	{
		GameHost.Login();
		// With slot probabilities of 1 and 0, every one of the 200 draws returns the same three
		// goods.
		for (int i = 0; i < 200; i++)
		{
			//奖励 1：三格几率 1，两格几率 0
			Assert.Equal(new[] { "2x500", "3x200", "1001x2" }, RewardManager.GetRewardInfo(1).GetAward().ConvertAll(p => p.iTempleteId + "x" + p.iCurrStack));
		}

		UnityEngine.Random.seed = 5;
		AwardItem item = RewardManager.GetRewardInfo(3).allAwardItems[1];	//强化石 权重 1，升星石 权重 3
		int stars = 0;
		// Weights 1 and 3 pick the second good 3/4 of the time: 3000 of 4000 draws are expected,
		// accepted within ±120 under seed 5.
		for (int i = 0; i < 4000; i++)
		{
			stars += item.GetGoods().iGoods == 1002 ? 1 : 0;
		}
		Assert.InRange(stars, 2880, 3120);
	}

	[Fact]
	public void TheDailyMissionIsClaimedOnceFromItsTabKeptThatDayAndResetTheNext()
	{
		InTown();
		int ingot = PlayerManager.currRecord.Ingot;
		RewardManager.CheckDayMiisionCondition(DayMissionType.EBuyCoins);	//商城买铜钱时

		OpenAward();
		Tap(AwardRect(57));		//每日任务页
		Assert.True(GameHost.Shows("购买铜钱") && GameHost.Shows("在商城购买铜钱1次"));
		Assert.Contains(Host.Drawn, d => d.Kind == "Button" && d.Text == "领  取" && d.Rect.Equals(RowRect(37, 0)));
		// Claiming pays 10 ingots once; a second tap leaves the balance unchanged.
		Tap(RowRect(37, 0));
		Assert.Equal(ingot + 10, PlayerManager.currRecord.Ingot);
		Tap(RowRect(37, 0));	//再点：已领取
		Assert.Equal(ingot + 10, PlayerManager.currRecord.Ingot);
		Assert.Contains(Host.Drawn, d => d.Text == "已领取" && d.Rect.Equals(RowRect(37, 0)));

		Restart();	//同一天
		Assert.Equal(MissionStatus.EHadGetReward, RewardManager.allDayMission[0].State);
		Assert.Equal(ingot + 10, PlayerManager.currRecord.Ingot);

		// Dating the last exit to yesterday resets the mission to not completed with progress 0.
		Restart(true);
		Assert.Equal(MissionStatus.ENotCompleted, RewardManager.allDayMission[0].State);
		Assert.Equal(0f, RewardManager.allDayMission[0].Value);
	}

	[Fact]
	public void AnAchievementClaimedMovesToItsNextStageAndAnAutomaticOnePaysItself()
	{
		InTown();
		int coins = PlayerManager.currRecord.Coins;
		// 100 experience reaches level 2 and completes the first stage. Claiming pays 1000 coins
		// and moves on to the level 5 target, shown as 2/5.
		PropsManager.HandleGetProps(3, 100);	//升到 2 级
		OpenAward();
		Tap(AwardRect(58));		//成就页
		Assert.True(GameHost.Shows("角色等级达到2级"));
		Tap(RowRect(37, 0));
		Assert.Equal(coins + 1000, PlayerManager.currRecord.Coins);
		Assert.True(GameHost.Shows("角色等级达到5级") && GameHost.Shows("<color=red>2</color>/5"));
		Assert.Equal(MissionStatus.ENotCompleted, Achievement(1).State);

		int stones = PropsManager.GetPropsCount(1002);
		// The fourth fashion completes an automatic achievement. It pays 2 stones without a tap
		// and advances to the next target of 6.
		PropsManager.HandleGetProps(11, 1);		//第四件时装：自动领取
		Assert.Equal(stones + 2, PropsManager.GetPropsCount(1002));
		Assert.Equal(1, Achievement(3).iCurrNeedIndex);
		Assert.Equal(6, Achievement(3).iNeed);
		Assert.Equal(MissionStatus.ECompleted, Achievement(6).State);	//两件衣服：手动领取

		Restart();
		Assert.Equal(1, Achievement(1).iCurrNeedIndex);
		Assert.Equal(5, Achievement(1).iNeed);
		Assert.Equal(1, Achievement(3).iCurrNeedIndex);
		Assert.Equal(4f, Achievement(3).Value);
		Assert.Equal(MissionStatus.ECompleted, Achievement(6).State);

		AchievementMission staged = new AchievementMission();
		// The "5,x" segment fails to parse and is dropped whole, leaving targets 2 and 10 paired
		// with rewards 1 and 2.
		staged.InitCondition("2,1|5,x|10,2");	//奖励号坏的一段整段跳过，目标与奖励仍一一对应
		Assert.Equal(new[] { 2, 10 }, staged.NeedParm);
		Assert.Same(RewardManager.GetRewardInfo(2), staged.Reward[1]);
	}

	[Fact]
	public void ACheckpointStageWhoseNextCheckpointIsClearedStaysCompletedAfterAReload()
	{
		GameHost.Login();
		ChooseFubenGUI.InitSceneApp(101, 1);
		ChooseFubenGUI.InitSceneApp(102, 1);
		// Checkpoint 102 is already cleared, so claiming stage 101 leaves the next stage
		// completed, and a reload must keep it that way.
		RewardManager.CheckAchieveMiisionCondition(AchievementType.EFinishCheckpoint, 101);	//关卡结算时
		Assert.Equal(MissionStatus.ECompleted, Achievement(2).State);
		Achievement(2).HandleGetAward();
		Assert.Equal(102, Achievement(2).iNeed);
		Assert.Equal(MissionStatus.ECompleted, Achievement(2).State);

		Restart();
		Assert.Equal(102, Achievement(2).iNeed);
		Assert.Equal(MissionStatus.ECompleted, Achievement(2).State);
	}

	[Fact]
	public void TheLoginRewardIsClaimedOnceADayAndTheNextDayOnlyAfterAClaim()
	{
		InTown();
		int coins = PlayerManager.currRecord.Coins;
		OpenAward();
		Assert.True(Dot(MAIN_AWARD));
		TapText("领  取");		//第一天
		Assert.Equal(coins + 1000, PlayerManager.currRecord.Coins);
		Tap(AwardRect(10));		//再点
		Assert.Equal(coins + 1000, PlayerManager.currRecord.Coins);
		Assert.DoesNotContain("领  取", Host.Texts());

		Restart();	//同一天
		Assert.Equal(1, RewardManager.iCurrLoginDay);
		Assert.True(RewardManager.hadGetCurrLoginAward);

		Restart(true);
		int stones = PropsManager.GetPropsCount(1001);
		OpenAward();
		Assert.True(GameHost.Shows("强化石"));
		Assert.Contains(Host.Drawn, d => d.Text == "领  取" && d.Rect.Equals(AwardRect(37)));	//第二天
		Tap(AwardRect(37));
		Assert.Equal(stones + 3, PropsManager.GetPropsCount(1001));

		// Claiming day 2 lets the next day advance to day 3; skipping day 3's claim keeps day 3 on
		// the following day.
		Restart(true);
		Assert.Equal(3, RewardManager.iCurrLoginDay);
		Restart(true);	//第三天没领：还是第三天
		Assert.Equal(3, RewardManager.iCurrLoginDay);
		Assert.False(RewardManager.hadGetCurrLoginAward);
	}

	[Fact]
	public void TheAwardScreenShowsItsTabsAnAwardsInfoAndItsRedDots()
	{
		InTown();
		OpenAward();
		Assert.True(GameHost.Shows("第一天") && GameHost.Shows("铜钱") && GameHost.Shows("青云衣"));
		Assert.Contains(Host.Drawn, d => d.Kind == "Texture" && d.Rect.Equals(AwardRect(59)));	//登录页的红点
		TapText("领  取");
		Assert.DoesNotContain(Host.Drawn, d => d.Kind == "Texture" && d.Rect.Equals(AwardRect(59)));

		Tap(AwardRect(57));
		Assert.True(GameHost.Shows("购买铜钱") && GameHost.Shows("强化时装") && GameHost.Shows("修炼技能"));
		Tap(RowRect(43, 1));	//强化时装的奖励图标
		Assert.True(Control.guiManager.FindGUI(GUIType.GUI_HINT) is PropsInfoGUI);
		Assert.True(GameHost.Shows("时装升级的材料"));
		Host.Click(10, 10);		//点任意处关闭
		Host.Run(2);
		Assert.Null(Control.guiManager.FindGUI(GUIType.GUI_HINT));

		Tap(AwardRect(58));
		Assert.True(GameHost.Shows("初露锋芒") && GameHost.Shows("拥有4件时装（自动领取）"));
		Tap(AwardRect(79));		//关闭
		Assert.Null(Control.guiManager.FindGUI(GUIType.GUI_AWARD));
		Assert.False(Dot(MAIN_AWARD));

		// New mission progress brings the main-screen red dot back after one host step.
		RewardManager.CheckDayMiisionCondition(DayMissionType.ELevelUpSkill);	//升级技能时
		Host.Run(1);
		Assert.True(Dot(MAIN_AWARD));
	}

	[Fact]
	public void ExperienceRaisesTheLevelByTheLevelTableAndIsSaved()
	{
		GameHost.Login();
		// 550 experience: 100 for level 2 and 400 for level 3 leaves 50 toward the 900 needed
		// next.
		PropsManager.HandleGetProps(3, 550);	//100 升 2 级，400 升 3 级
		Assert.Equal(3, PlayerManager.player.Level);
		Assert.Equal(50, PlayerManager.player.CurExperience);
		Assert.Equal(900, PlayerManager.player.UpdateExperience);
		Assert.Equal(MissionStatus.ECompleted, Achievement(1).State);

		Restart();
		Assert.Equal(3, PlayerManager.player.Level);
		Assert.Equal(50, PlayerManager.player.CurExperience);
		Assert.Equal(900, PlayerManager.player.UpdateExperience);
	}
}
