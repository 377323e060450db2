/*
 * Decides when a gift pack pops up. Loading reads the table, then restores today's per-tip counts
 * from saved preferences, or on a new day saves the fresh zero counts over them. CheckTriggerGift
 * scans tips in table order and returns the first one whose trigger type and parameter match, that
 * is under its daily limit and that has a buyable gift and met conditions. The count is raised and
 * saved at once, before any interface opens. OpenGiftGUI is null-tolerant, so a failed check can
 * be passed straight through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 礼包弹出规则
/// </summary>
public static class MyGiftTipManager
{
	/// <summary>
	/// 礼包界面关闭时的回调
	/// </summary>
	public delegate void CloseGiftTip();

	private static List<GiftTip> allGiftTips = new List<GiftTip>();

	/// <summary>
	/// 加载礼包弹出表；sameDay 为假（换日）时弹出次数清零
	/// </summary>
	public static void LoadGuideDataFromDat(bool sameDay)
	{
		// Clearing first keeps repeated loads from duplicating tips.
		allGiftTips.Clear();
		// ti_libao_tishi.dat：Short 行数，每行
		// Int 提示Id · String 触发 "类型,参数|…"(GiftTip.ETrigger) · String 条件 "类型#参数1,参数2|…"(GiftTip.ECondition) ·
		// String 礼包 "商城Id|…"(-1 为变强界面) · Int 每日最多弹出次数 · Int 显示方式(0 按顺序, 1 随机)
		FileIO file = new FileIO("ti_libao_tishi.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					GiftTip tip = new GiftTip();
					tip.iTipId = file.GetInt();
					tip.ComputeTrigger(file.GetString());
					tip.ComputeConditions(file.GetString());
					tip.InitTriggerGifts(file.GetString());
					tip.iMaxTime = file.GetInt();
					tip.show_type = file.GetInt();
					allGiftTips.Add(tip);
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}

		// 存档格式 "提示Id,已弹出次数|…"；换日时清掉昨天的次数
		if (!sameDay)
		{
			// The tips were just built with zero counts, so on a new day this save writes an empty
			// record and erases yesterday's counts.
			SaveGiftTipState();
			return;
		}
		Dictionary<int, int> counts = Utils.LoadIdCounts(RecordId.GIFT_TIP_STATE);
		foreach (GiftTip tip in allGiftTips)
		{
			int time;
			if (counts.TryGetValue(tip.iTipId, out time))
			{
				// Saved ids that no longer appear in the table are ignored, and they disappear at
				// the next save.
				tip.iCurrTime = time;
			}
		}
	}

	private static void SaveGiftTipState()
	{
		List<string> items = new List<string>();
		foreach (GiftTip tip in allGiftTips)
		{
			// Only counts above zero are stored. With tip 3 at 2 and tip 5 at 0, the record is
			// "3,2".
			if (tip.iCurrTime > 0)
			{
				items.Add(tip.iTipId + "," + tip.iCurrTime);
			}
		}
		PlayerPrefs.SetString(RecordId.GIFT_TIP_STATE, string.Join("|", items.ToArray()));
	}

	/// <summary>
	/// 找到第一个满足触发、次数、可购买与条件的礼包提示，计次并返回；没有则返回 null
	/// </summary>
	public static GiftTip CheckTriggerGift(GiftTip.ETrigger trigger, string param)
	{
		foreach (GiftTip tip in allGiftTips)
		{
			// The parameter must match the trigger's first parameter exactly as a string, so "5"
			// and "05" differ.
			if (tip.Trigger == null || tip.Trigger.Type != trigger || tip.Trigger.Fir_parm != param)
			{
				continue;
			}
			// A tip that has reached its daily limit is passed over, and later tips still get a
			// chance.
			if (tip.iCurrTime >= tip.iMaxTime)
			{
				continue;
			}
			// ExistCanBuyGift 先选定 StoreId，条件检查会用到它
			if (tip.ExistCanBuyGift() && tip.MeetTheConditions())
			{
				tip.iCurrTime++;
				// The count is saved as soon as it rises, so a restart the same day keeps it.
				SaveGiftTipState();
				return tip;
			}
		}
		return null;
	}

	public static void OpenGiftGUI(string guiName, GiftTip tip)
	{
		if (tip != null)
		{
			tip.OpenGiftUI(guiName);
		}
	}
}

/// <summary>
/// 礼包弹出条件
/// </summary>
public class GiftCondition
{
	public GiftTip.ECondition Type;
	public string[] parms;
}
