/*
 * Keeps the store catalog, per-item purchase counts and pending real-money orders, loaded from two
 * table files and from PlayerPrefs. LoadAllStoreDataFromDat must run first. It fills the id
 * lookup, then restores saved counts and orders. Only after that does it build the time-limited
 * gift list and the two special gift references, because those drop sold-out items using the
 * restored counts. StartBuyStore records the current item id and callback. In-game currencies are
 * deducted and finished at once, while real-money items become saved pending orders passed to
 * DeviceInterface.Pay, and nothing more happens here until FinishBuyStore, FailedBuyStore or
 * DelQueryPayment is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城逻辑：商品表、购买次数、真钱订单与礼包界面
/// </summary>
public static class StoreManager
{
	public const int VIP_GIFT = 901;		//VIP礼包（商城表Id）
	public const int CHAOSHENG_GIFT = 902;	//超神礼包（商城表Id）
	public const byte DAY_LIMIT_TYPE = 2;	//礼包小类型：每日限购

	/// <summary>
	/// 购买完成回调
	/// </summary>
	public delegate void FinishBuy(StoreData store);

	public static List<StoreData> allStore = new List<StoreData>();
	public static List<TimeLimitGift> timeLimitGift = new List<TimeLimitGift>();
	public static StoreData vipStoreData;
	public static StoreData chaoshenStoreData;
	/// <summary>
	/// -1 means no purchase in progress; FinishBuyStore compares against it so a result for another
	/// item does not fire the current callback.
	/// </summary>
	public static int CurrBuyStoreId = -1;

	private static Dictionary<int, StoreData> storeById = new Dictionary<int, StoreData>();
	/// <summary>
	/// Rewritten to PlayerPrefs whenever it changes, so pending orders survive a restart.
	/// </summary>
	private static Dictionary<string, int> queryPay = new Dictionary<string, int>();	//未完成的真钱订单 uuid -> 商品Id
	/// <summary>
	/// Only one callback is held; a new StartBuyStore replaces any earlier one.
	/// </summary>
	private static FinishBuy currFinishBuy;

	/// <summary>
	/// 当前每日限购商品（今日还可购买的第一个）
	/// </summary>
	public static StoreData CurrTimeLimitBuyStore
	{
		get
		{
			// Scans in table order, so the first unsold daily-limit gift in the file wins.
			foreach (StoreData sd in allStore)
			{
				if (sd.bigType == EStoreType.EGift && sd.bSmallType == DAY_LIMIT_TYPE && CanBuyMore(sd))
				{
					return sd;
				}
			}
			return null;
		}
	}

	public static bool ExistTimeLimitBuyStore
	{
		get { return CurrTimeLimitBuyStore != null; }
	}

	private static bool CanBuyMore(StoreData sd)
	{
		// -1 means unlimited; with a limit of 3, two purchases return true and three return false.
		return sd.iMaxBuyTime == -1 || sd.iHadBuyTime < sd.iMaxBuyTime;
	}

	private static string Today()
	{
		// Eight-digit local date, compared as plain text against the saved date in LoadStoreState.
		return DateTime.Now.ToString("yyyyMMdd");
	}

	/// <summary>
	/// 加载商城表、限时礼包表和存档
	/// </summary>
	public static void LoadAllStoreDataFromDat()
	{
		allStore.Clear();
		storeById.Clear();
		timeLimitGift.Clear();
		// ti_shangcheng.dat：Short 行数，每行
		// Int 商品Id · String 名字 · String 图标 · String 大图 · Byte 大类型(EStoreType) · Byte 小类型 · Byte 品质 ·
		// String 商品 "id[,数量[,第几次购买送]]|…" · String 额外赠送(同格式) · String 试用 "id[,数量]|…" ·
		// Byte 夜间模式(1/0) · Byte 消费类型(EComsumeType, ≥10 为界面Id) · Float 原价 · Float 优惠价 ·
		// Int 限购次数(-1 无限) · String 描述
		FileIO file = new FileIO("ti_shangcheng.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_shangcheng count = " + count);
				for (int i = 0; i < count; i++)
				{
					StoreData sd = new StoreData();
					sd.iGuid = file.GetInt();
					sd.strName = file.GetString();
					sd.strIcon = file.GetString();
					sd.strBigIcon = file.GetString();
					sd.bigType = (EStoreType)file.GetByte();
					sd.bSmallType = file.GetByte();
					sd.bQuality = file.GetByte();
					// First call reads the goods, second call (flag true) reads the extra gifts in
					// the same format.
					sd.InitGoods(file.GetString(), false);
					sd.InitGoods(file.GetString(), true);
					sd.InitTryGoods(file.GetString());
					sd.hadNightModel = file.GetByte() == 1;
					sd.ConsumeType = (EComsumeType)file.GetByte();
					sd.OriginalPrice = file.GetFloat();
					sd.PrefPrice = file.GetFloat();
					sd.iMaxBuyTime = file.GetInt();
					sd.strDes = file.GetString();
					// For duplicate ids the first row is kept and later rows are dropped.
					if (!storeById.ContainsKey(sd.iGuid))
					{
						storeById.Add(sd.iGuid, sd);
						allStore.Add(sd);
					}
				}
			}
			catch (Exception ex)
			{
				// A read error ends the loop; rows already added stay, and the half-read row is
				// lost because rows are added only at the end.
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}

		// Must follow the table load, since saved ids resolve through storeById, and precede gift
		// filtering, which relies on the restored counts.
		LoadStoreState();
		LoadQueryPay();

		// ti_shangcheng_xianshi.dat：Short 行数，每行 Int 礼包Id · Int 商城表Id · String 一般图标 · String 选中图标
		file = new FileIO("ti_shangcheng_xianshi.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					TimeLimitGift gift = new TimeLimitGift();
					gift.iGiftId = file.GetInt();
					gift.iStoreId = file.GetInt();
					gift.strNormalIcon = file.GetString();
					gift.strActiveIcon = file.GetString();
					gift.storeData = GetStoreById(gift.iStoreId);
					// 已售完的不再显示
					if (gift.storeData != null && CanBuyMore(gift.storeData))
					{
						timeLimitGift.Add(gift);
					}
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}

		vipStoreData = GetStoreById(VIP_GIFT);
		chaoshenStoreData = GetStoreById(CHAOSHENG_GIFT);
		// A sold-out super gift is cleared so callers see it as absent; the VIP gift is not
		// checked this way.
		if (chaoshenStoreData != null && !CanBuyMore(chaoshenStoreData))
		{
			chaoshenStoreData = null;
		}
	}

	/// <summary>
	/// 存档格式 "日期|商品Id,已购次数|…"；换日后每日限购次数清零
	/// </summary>
	private static void LoadStoreState()
	{
		string state = PlayerPrefs.GetString(RecordId.STORE_STATE);
		if (string.IsNullOrEmpty(state))
		{
			return;
		}
		string[] items = state.Split('|');
		// The first field is the save date; the remaining fields are id,count pairs.
		bool sameDay = items[0] == Today();
		for (int i = 1; i < items.Length; i++)
		{
			string[] temp = items[i].Split(',');
			if (temp.Length < 2)
			{
				continue;
			}
			// A non-numeric id or count throws and only that entry is skipped.
			try
			{
				StoreData sd = GetStoreById(int.Parse(temp[0]));
				// On a new day, daily-limit items keep the default count, which is never restored
				// here. Example: "date|901,1|5,2" where 5 is daily-limit gives 901 a count of 1
				// and leaves 5 unchanged.
				if (sd != null && (sameDay || sd.bSmallType != DAY_LIMIT_TYPE))
				{
					sd.iHadBuyTime = int.Parse(temp[1]);
				}
			}
			catch (Exception)
			{
			}
		}
	}

	public static void SaveStoreState()
	{
		// The date is always written first, so the string parses even with no purchases.
		string state = Today();
		foreach (StoreData sd in allStore)
		{
			// Items never bought are omitted and reload with their default count.
			if (sd.iHadBuyTime > 0)
			{
				state += string.Format("|{0},{1}", sd.iGuid, sd.iHadBuyTime);
			}
		}
		PlayerPrefs.SetString(RecordId.STORE_STATE, state);
	}

	/// <summary>
	/// 订单格式 "uuid,商品Id|…"
	/// </summary>
	private static void LoadQueryPay()
	{
		queryPay.Clear();
		string state = PlayerPrefs.GetString(RecordId.BUY_RECORD);
		if (string.IsNullOrEmpty(state))
		{
			return;
		}
		foreach (string item in state.Split('|'))
		{
			string[] temp = item.Split(',');
			int id;
			// Entries not shaped "uuid,id" or with a non-numeric id are ignored; a repeated uuid
			// keeps its last id.
			if (temp.Length == 2 && int.TryParse(temp[1], out id))
			{
				queryPay[temp[0]] = id;
			}
		}
	}

	private static void SaveQueryPay()
	{
		List<string> items = new List<string>();
		foreach (KeyValuePair<string, int> pair in queryPay)
		{
			items.Add(pair.Key + "," + pair.Value);
		}
		// No orders gives an empty string, which LoadQueryPay treats as nothing pending.
		PlayerPrefs.SetString(RecordId.BUY_RECORD, string.Join("|", items.ToArray()));
		PlayerPrefs.Save();
	}

	public static StoreData GetStoreById(int id)
	{
		StoreData sd;
		storeById.TryGetValue(id, out sd);
		return sd;
	}

	public static StoreData GetStoreByUuid(string uuid)
	{
		int id;
		if (queryPay.TryGetValue(uuid, out id))
		{
			return GetStoreById(id);
		}
		return null;
	}

	/// <summary>
	/// 删除未完成订单；fromQuery 为假时是当前这笔支付的结果
	/// </summary>
	public static void DelQueryPayment(string uuid, bool fromQuery)
	{
		// Saves only when an order was actually removed.
		if (queryPay.Remove(uuid))
		{
			SaveQueryPay();
		}
		// A reconciled older order (fromQuery true) leaves the current purchase id alone.
		if (!fromQuery)
		{
			CurrBuyStoreId = -1;
		}
	}

	/// <summary>
	/// SDK 返回的价格文本，真钱商品显示它（StoreData.Check）
	/// </summary>
	public static void SetStoreShowPrice(int id, string price)
	{
		StoreData sd = GetStoreById(id);
		if (sd != null)
		{
			sd.strSdkPrice = price;
			sd.strFinalPrice = price;
		}
	}

	/// <summary>
	/// 开始购买：游戏货币直接扣除并发货，真钱走SDK支付
	/// </summary>
	public static void StartBuyStore(StoreData sd, int count, FinishBuy cb)
	{
		CurrBuyStoreId = sd.iGuid;
		currFinishBuy = cb;
		// Truncated for currency checks, e.g. 9.9 becomes 9; Pay still receives the float.
		int price = (int)sd.FinalPrice;
		Record record = PlayerManager.currRecord;
		switch (sd.ConsumeType)
		{
			case EComsumeType.ERmb:
				// Format "N" gives 32 hex digits with no ',' or '|' that would break the saved
				// order string.
				string uuid = Guid.NewGuid().ToString("N");
				queryPay[uuid] = sd.iGuid;
				// Saved before Pay so the order is on disk before the payment starts.
				SaveQueryPay();
				DeviceInterface.Pay(sd.iGuid, uuid, sd.FinalPrice);
				return;
			case EComsumeType.EIngot:
				// Break falls through to the failure path; consume types with no case also end
				// there, with the same tip.
				if (record.Ingot < price) break;
				record.ModifyIngot(-price, false, false, sd.strName, count);
				FinishBuyStore(sd, count);
				return;
			case EComsumeType.ECoins:
				if (record.Coins < price) break;
				record.ModifyCoins(-price, false, false, sd.strName, count);
				FinishBuyStore(sd, count);
				return;
			case EComsumeType.EBossMoney:
				if (record.BossMoney < price) break;
				record.ModifyBossMoney(-price, false, false, sd.strName, count);
				FinishBuyStore(sd, count);
				return;
			case EComsumeType.EAthleticsMoney:
				if (record.AthleticsMoney < price) break;
				record.ModifyAthleticsMoney(-price, false, false, sd.strName, count);
				FinishBuyStore(sd, count);
				return;
		}
		FailedBuyStore(sd);
		Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("货币不足!"), false));
	}

	/// <summary>
	/// 购买完成：发货、计次、存档、回调
	/// </summary>
	public static void FinishBuyStore(StoreData sd, int count)
	{
		sd.HandleGetGoods();
		// Counts rise by count, so the limit checks below see the new total.
		sd.iHadBuyTime += count;

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData["FinishBuy"] = sd.strOpenGUIName;
		Statistics.OnEvent(sd.strName, sendData);

		if (sd == chaoshenStoreData && !CanBuyMore(sd))
		{
			chaoshenStoreData = null;
		}
		Control.playerManager.SaveAllPlayerData();

		// Cleared before the call so it cannot run twice, and a callback that starts a new
		// purchase can install its own.
		if (currFinishBuy != null && CurrBuyStoreId == sd.iGuid)
		{
			FinishBuy cb = currFinishBuy;
			currFinishBuy = null;
			cb(sd);
		}
		// 售完的限时礼包不再显示（礼包界面可能已自行移除）
		if (!CanBuyMore(sd))
		{
			// Removes every gift entry that points at this item.
			timeLimitGift.RemoveAll(gift => gift.storeData == sd);
		}
		Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("获得:") + "\n" + sd.strFinalGoods, false));
	}

	/// <summary>
	/// 购买失败：丢弃回调，不发货
	/// </summary>
	public static void FailedBuyStore(StoreData sd)
	{
		// A failure for a different item leaves the current callback in place.
		if (CurrBuyStoreId == sd.iGuid)
		{
			currFinishBuy = null;
		}
	}

	/// <summary>
	/// 打开礼包界面（storeId 为 -1 时显示全部限时礼包）；白天与夜间共用 NightGiftGUI
	/// </summary>
	public static void OpenGiftGUI(string guiName, int storeId, bool tryUse = false, Scene clickScene = null, MyGiftTipManager.CloseGiftTip closeEvent = null)
	{
		// An unknown id logs an error and still runs closeEvent so the caller's close handling
		// happens without a window.
		if (storeId != -1 && GetStoreById(storeId) == null)
		{
			Debuger.LogError("OpenGiftGUI: no store " + storeId);
			if (closeEvent != null)
			{
				closeEvent();
			}
			return;
		}
		Control.guiManager.OpenGUI(new NightGiftGUI(guiName, storeId, tryUse, clickScene, closeEvent));
	}
}
