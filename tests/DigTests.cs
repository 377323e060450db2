/*
 * Drives the dig lottery screens with taps and frames, and checks what each dig grants by
 * comparing the stack counts of the five pool goods before and after. Wealth snapshots those
 * counts in pool order, and Rolled turns the change back into a number of draws, so a test can
 * count draws without knowing which goods came out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ShopHost;

/// <summary>
/// The dig lottery (ti_wabao: one dig 100 ingots with one free a day, ten digs 900 ingots, a 复活药
/// with every ten digs; the pool gives coins 5000, 强化石 2, 升星石 1, 技能书 1 or ingots 50).
/// </summary>
public class DigTests
{
	/// <summary>
	/// These two arrays run in parallel: pool holds the good ids, and each holds the amount one
	/// draw gives of the good at the same index.
	/// </summary>
	static readonly int[] pool = { 1, 2, 1001, 1002, 1003 };
	static readonly int[] each = { 50, 5000, 2, 1, 1 };

	static int[] Wealth()
	{
		int[] w = new int[pool.Length];
		for (int i = 0; i < pool.Length; i++)
			w[i] = PropsManager.GetPropsCount(pool[i]);
		return w;
	}

	// 与 before 相比共开出几件（ingotSpent 为这次扣的元宝）；每种的增量必须是整件
	static int Rolled(int[] before, int ingotSpent)
	{
		int[] now = Wealth();
		int rolls = 0;
		for (int i = 0; i < pool.Length; i++)
		{
			// The charged ingots are added back so the fee does not read as a loss. For example,
			// with 150 ingots, a 100-ingot dig that draws 50 ingots leaves 100, and 100 - 150 +
			// 100 = 50 gives one draw.
			int gain = now[i] - before[i] + (i == 0 ? ingotSpent : 0);
			// A gain that is not a whole multiple of one draw's amount fails the test, because
			// some other change reached that stack.
			Assert.Equal(0, gain % each[i]);
			rolls += gain / each[i];
		}
		return rolls;
	}

	[Fact]
	public void AnItemsSourceOpensTheDigWhoseFreeDigIsUsedThenChargedThenRefused()
	{
		Hub();
		PlayerManager.currRecord.Ingot = 150;
		Control.guiManager.OpenGUIById(12, null, "强化石");
		Host.Run(2);
		Assert.NotNull(Find(12));
		Assert.True(GameHost.Shows("免费1次"));
		Assert.True(GameHost.Shows("900"));

		int[] before = Wealth();
		Tap("挖一次");
		Assert.NotNull(Find(GUIDef.OneDigAwardGUI));
		Assert.Equal(1, Rolled(before, 0));
		Assert.Equal(1, DigManager.iOneDigTime);

		// 结果显示完后再挖一次：免费已用完，扣 100 元宝
		Host.Run(30);
		before = Wealth();
		TapRect("OneDigAwardGUI", 11);
		Assert.Equal(1, Rolled(before, 100));
		Assert.Equal(2, DigManager.iOneDigTime);

		Host.Run(30);
		// 99 is one short of the 100-ingot price, so the third dig is refused and the count stays
		// at 2.
		PlayerManager.currRecord.Ingot = 99;
		before = Wealth();
		TapRect("OneDigAwardGUI", 11);
		Assert.True(GameHost.Shows("需求元宝不足,自动前往购买!"));
		Assert.Equal(0, Rolled(before, 0));
		Assert.Equal(2, DigManager.iOneDigTime);
	}

	[Fact]
	public void TenDigsChargeGrantTenGoodsAndAPresentAndTheRevealEndsEvenOnLongFrames()
	{
		Hub();
		PlayerManager.currRecord.Ingot = 1800;
		int potions = PropsManager.GetPropsCount(1004);
		Control.guiManager.OpenGUI(new DigGUI());
		Host.Run(1);
		int[] before = Wealth();
		Tap("挖十次");
		Assert.NotNull(Find((int)GUIENUM.TenDigAwardGUI));
		Assert.NotNull(Find(13));
		Assert.Equal(10, Rolled(before, 900));
		Assert.Equal(potions + 1, PropsManager.GetPropsCount(1004));
		Assert.True(GameHost.Shows("十次挖宝额外奖励"));
		Tap("领    取");
		Assert.Null(Find(13));

		// 一帧超过 0.1 秒也能揭晓完，之后可以再挖
		Time.timeScale = 7;
		RunUntil(() => Host.Texts().Contains("免费"), 100);
		Time.timeScale = 1;

		IGUI ten = Find((int)GUIENUM.TenDigAwardGUI);
		before = Wealth();
		TapRect("TenDigAwardGUI", 12);
		// A second ten-dig reuses the result window that is already open instead of opening
		// another.
		Assert.Same(ten, Find((int)GUIENUM.TenDigAwardGUI));
		Assert.Equal(10, Rolled(before, 900));
		Assert.Equal(potions + 2, PropsManager.GetPropsCount(1004));
		Tap("领    取");

		Time.timeScale = 7;
		RunUntil(() => Host.Texts().Contains("免费"), 100);
		Time.timeScale = 1;
		Tap("免费");
		Assert.Null(Find((int)GUIENUM.TenDigAwardGUI));
		Assert.NotNull(Find(GUIDef.OneDigAwardGUI));
		Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void TheDigCountsAreSavedForTheDayOnly()
	{
		Login();
		DigManager.OneDig();
		Assert.Equal(1, DigManager.iOneDigTime);

		Login(true);
		Assert.Equal(1, DigManager.iOneDigTime);
		// Rewriting the saved value with an earlier day makes the next login start the count at
		// zero.
		PlayerPrefs.SetString(RecordId.ONE_DIG_TIME, "20000101,1");
		PlayerPrefs.Save();
		Login(true);
		Assert.Equal(0, DigManager.iOneDigTime);
	}
}
