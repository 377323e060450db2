/*
 * Keeps the dig table and today's usage counters as static state that DigGUI reads.
 * LoadDigDataFromDat must run first to set the prices, the free counts and the weighted pool, and
 * it restores today's counters from PlayerPrefs. OneDig and TenDig roll goods from the pool,
 * charge through Pay only once the free count is used up, raise the matching counter, and pass the
 * goods to a result window, reusing one that is already open. SaveDigState stores each counter as
 * "yyyyMMdd,count".
 */
using System;
using UnityEngine;

/// <summary>
/// 挖宝：价格、每日免费次数、奖池（以元宝支付）
/// </summary>
public static class DigManager
{
	public static int iOneDigPrice;		//挖宝一次价格
	public static int iTenDigPrice;		//挖宝十次价格
	public static int iFreeOneDigTime;	//每日免费一次挖宝次数
	public static int iFreeTenDigTime;	//每日免费十次挖宝次数
	public static int iOneDigTime;		//今日已挖一次次数
	public static int iTenDigTime;		//今日已挖十次次数

	private static AwardItem digPool;	//奖池（带权重）
	private static int iPresentId = -1;	//十次挖宝赠品
	private static int iPresentCount;

	/// <summary>
	/// 加载挖宝表与今日次数
	/// </summary>
	public static void LoadDigDataFromDat()
	{
		// ti_wabao.dat：Short 行数(1)，然后
		// Int 一次价格 · Int 十次价格 · Int 每日免费一次次数 · Int 每日免费十次次数 ·
		// String 奖池 "物品Id,数量,权重|…" · Int 十次赠品物品Id(-1 无) · Int 赠品数量
		FileIO file = new FileIO("ti_wabao.dat", true);
		if (file.CheckFile())
		{
			// A short or malformed table throws from FileIO. The catch logs it and keeps the
			// fields already read, so later fields keep their defaults and iPresentId stays -1.
			try
			{
				file.GetShort();
				iOneDigPrice = file.GetInt();
				iTenDigPrice = file.GetInt();
				iFreeOneDigTime = file.GetInt();
				iFreeTenDigTime = file.GetInt();
				digPool = new AwardItem(file.GetString());
				iPresentId = file.GetInt();
				iPresentCount = file.GetInt();
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}
		// The counters come from PlayerPrefs, so they load even when the table file is missing.
		iOneDigTime = LoadDigTime(RecordId.ONE_DIG_TIME);
		iTenDigTime = LoadDigTime(RecordId.TEN_DIG_TIME);
	}

	/// <summary>
	/// 存档格式 "日期,次数"；不是今天则为 0
	/// </summary>
	private static int LoadDigTime(string key)
	{
		string[] temp = PlayerPrefs.GetString(key).Split(',');
		int time;
		// A missing key, an entry stamped with another day, or a count that does not parse all
		// give 0, which is how the counters reset each day.
		if (temp.Length == 2 && temp[0] == DateTime.Now.ToString("yyyyMMdd") && int.TryParse(temp[1], out time))
		{
			return time;
		}
		return 0;
	}

	public static void SaveDigState()
	{
		// Both counters are stamped with today's date, so LoadDigTime accepts them only on the
		// same calendar day.
		string today = DateTime.Now.ToString("yyyyMMdd");
		PlayerPrefs.SetString(RecordId.ONE_DIG_TIME, today + "," + iOneDigTime);
		PlayerPrefs.SetString(RecordId.TEN_DIG_TIME, today + "," + iTenDigTime);
	}

	private static Goods CreateGoods(int id, int count)
	{
		Goods goods = new Goods();
		goods.iPropId = id;
		goods.NeedCount = count;
		// Fills in the rest of the Goods for this prop id through PropsManager.
		PropsManager.GetPropBaseInfo(ref goods);
		return goods;
	}

	private static Goods RollGoods()
	{
		// Returns null when no pool was loaded or the pool returns nothing, and both dig methods
		// then stop before any charge.
		AwardGoods award = digPool == null ? null : digPool.GetGoods();
		if (award == null)
		{
			return null;
		}
		return CreateGoods(award.iGoods, award.iCount);
	}

	/// <summary>
	/// 免费次数用完后扣除元宝；不足时提示前往购买
	/// </summary>
	private static bool Pay(int usedTime, int freeTime, int price)
	{
		// Example: with 1 free and 0 used, the dig is free. With 1 used, a Goods of prop id 1 with
		// count equal to the price must pass Check; otherwise GotoBuy runs and the dig is
		// abandoned.
		if (usedTime < freeTime)
		{
			return true;
		}
		Goods ingot = CreateGoods(1, price);
		if (!ingot.Check())
		{
			ingot.GotoBuy();
			return false;
		}
		PlayerManager.currRecord.ModifyIngot(-price, false, false, S._("挖宝"), 1);
		return true;
	}

	/// <summary>
	/// 挖宝一次：物品由结果界面发放
	/// </summary>
	public static void OneDig()
	{
		Goods goods = RollGoods();
		if (goods == null || !Pay(iOneDigTime, iFreeOneDigTime, iOneDigPrice))
		{
			return;
		}
		// The counter rises only after payment succeeds, so a failed payment leaves the free
		// allowance unchanged.
		iOneDigTime++;
		// An open result window is reused through ResetGoods rather than opening a second one on
		// top.
		OneDigAwardGUI gui = (OneDigAwardGUI)Control.guiManager.FindGUI(GUIDef.OneDigAwardGUI);
		if (gui != null)
		{
			gui.ResetGoods(goods);
		}
		else
		{
			Control.guiManager.OpenGUI(new OneDigAwardGUI(goods));
		}
		Control.playerManager.SaveAllPlayerData();
	}

	/// <summary>
	/// 挖宝十次：十个物品加赠品，物品由结果界面发放，赠品由赠品界面发放
	/// </summary>
	public static void TenDig()
	{
		Goods[] goods = new Goods[10];
		for (int i = 0; i < goods.Length; i++)
		{
			goods[i] = RollGoods();
		}
		// Only the first roll is checked before charging; if it is null, the dig stops without
		// payment.
		if (goods[0] == null || !Pay(iTenDigTime, iFreeTenDigTime, iTenDigPrice))
		{
			return;
		}
		iTenDigTime++;
		// A present is created only when the table gave a positive id; the default -1 means none.
		Goods present = iPresentId > 0 ? CreateGoods(iPresentId, iPresentCount) : null;
		TenDigAwardGUI gui = (TenDigAwardGUI)Control.guiManager.FindGUI((int)GUIENUM.TenDigAwardGUI);
		if (gui != null)
		{
			gui.ResetGoods(goods, present);
		}
		else
		{
			Control.guiManager.OpenGUI(new TenDigAwardGUI(goods, present));
		}
		Control.playerManager.SaveAllPlayerData();
	}
}
