/*
 * Holds one shop entry: its goods lists parsed from "id,count,limit|…" strings, its prices and its
 * purchase limits, and turns them into display text, affordability, drawing and purchase calls.
 * InitGoods and InitTryGoods fill the goods arrays. Setting ToBuyCount, which Reset also does,
 * runs Check. Check recomputes FinalPrice from PrefPrice, sets canBuy and iMoneyColor from the
 * player's balance, and rebuilds the goods text that DrawGoods shows. DoBuy gates a purchase on
 * canBuy and the buy limit before handing the entry to StoreManager. HandleGetGoods grants the
 * goods and builds strFinalGoods, and TimeLimitGift wraps a StoreData with icons it loads and
 * frees.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// 商城数据
/// </summary>
public class StoreData
{
    public int                                          iGuid;
    public int                                          iLinkId	;			//关联ID
    public string                                       strName;			//商品名字
    public string                                       strIcon;			//图标路径
    public string                                       strBigIcon;			//大图标路径
    public Texture2D                                    texPhoto;			//图标
    public Texture2D                                    bitTexPhoto;		//特价礼包大图
    public EStoreType                                   bigType;			//大类型
    public byte                                         bSmallType;			//小类型
    public byte                                         bQuality;			//品质
    /// <summary>
    /// Main goods, replaced by InitGoods with extra false; Check and HandleGetGoods scale each
    /// NeedCount by ToBuyCount.
    /// </summary>
    public Goods[]                                      goods;
    /// <summary>
    /// Filled by InitTryGoods and read by HandleTryUse.
    /// </summary>
    public Goods[]                                      tryGoods;
    /// <summary>
    /// Bonus goods, replaced by InitGoods with extra true. An entry whose iLimitTime is not -1 is
    /// listed and granted only when that purchase number falls within the current buy.
    /// </summary>
    public Goods[]                                      extraGoods;
    /// <summary>
    /// Mirrors goods.Length after InitGoods; DrawGoods sizes the main text block from it.
    /// </summary>
    public int                                          iGoodsCount;
    public int                                          iExtraGoodsCount;
    public bool                                         hadNightModel;

    //价格
    public EComsumeType                                 ConsumeType;		//消费类型
    /// <summary>
    /// All three prices are stored with RandomFloatValue added, and the matching properties remove
    /// it again, so read and write them through OriginalPrice, PrefPrice and FinalPrice.
    /// </summary>
    private float                                       fOriginalPrice;		//原价
    private float                                       fPrefPrice;			//优惠价
    private float                                       fFinalPrice;		//最终价

    // 购买(限购)
    public int                                          iMaxBuyTime;		//当前商品单人最多个数(-1为无限,0为需达vip等级)
    /// <summary>
    /// Purchases already made. DoBuy adds ToBuyCount to it for the limit test, and the extra-goods
    /// filter treats this buy as purchases iHadBuyTime + 1 through iHadBuyTime + ToBuyCount.
    /// </summary>
    public int                                          iHadBuyTime;		//已购次数		
    public string                                       strDes	;			//商品描述

    /// <summary>
    /// Newline-joined goods lines, rebuilt by every Check with counts scaled by ToBuyCount.
    /// </summary>
    public string                                       strGoods;
    public string                                       strExtraGoods;
    /// <summary>
    /// Text of what a purchase actually granted, rebuilt from scratch by HandleGetGoods.
    /// </summary>
    public string                                       strFinalGoods;
    /// <summary>
    /// Set by Check: the plain number for in-game currencies; for ERmb, the SDK text when present,
    /// else the yuan-formatted final price.
    /// </summary>
    public string                                       strFinalPrice = string.Empty;
    public string                                       strSdkPrice;		//SDK 返回的价格文本（真钱）

    /// <summary>
    /// 当前拥有数量（角色已有物品等需要的数据）
    /// </summary>
    public int                                          iCurrStack = 1;

    //共通属性
    public int                                          iMoneyColor;		// Money numbers Color
    /// <summary>
    /// Set by Check; DoBuy refuses the purchase while it is false.
    /// </summary>
    public bool                                         canBuy;
    protected int                                       RandomIntValue;
    /// <summary>
    /// Per-instance offset in 1 to 9999, because the int overload of Random.Range excludes its
    /// upper bound. The price setters add it when storing and the getters subtract it when reading.
    /// </summary>
    protected int                                       RandomFloatValue;
    /// <summary>
    /// Name of the calling screen, recorded by DoBuy and sent in its statistics event.
    /// </summary>
    public    string                                    strOpenGUIName;
    
    /// <summary>
    /// The offsets must be drawn before the prices are assigned, because the setters add
    /// RandomFloatValue. Assigning 0 then stores the offset itself, so each getter returns 0.
    /// </summary>
    public StoreData()
    {
        RandomIntValue = UnityEngine.Random.Range(1, Int32.MaxValue);
        RandomFloatValue = UnityEngine.Random.Range(1, 10000);

        OriginalPrice = 0;
        FinalPrice = 0;
        PrefPrice = 0;
    }

    /// <summary>
    /// 各种价格的随机值特效显示
    /// </summary>
    public float OriginalPrice
    {
        // Example: with an offset of 1234, setting a price of 30 stores 1264, and this getter
        // gives back 30.
        get { return fOriginalPrice - RandomFloatValue; }
        set { fOriginalPrice = value + RandomFloatValue; }
    }

    public float PrefPrice
    {
        get { return fPrefPrice - RandomFloatValue; }
        set { fPrefPrice = value + RandomFloatValue; }
    }

    public float FinalPrice
    {
        get { return fFinalPrice - RandomFloatValue; }
        set { fFinalPrice = value + RandomFloatValue; }
    }


    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Goes through the ToBuyCount setter, so it also reruns Check and refreshes the price,
        // affordability and goods text for one unit.
        ToBuyCount = 1;
    }


    #region // 初始化相关
    /// <summary>
    /// 商品数据初始化
    /// </summary>
    public void InitGoods(string good, bool extra)
    {
        // Entries hold a prop id, an optional count (default 1) and an optional purchase number
        // (default -1, meaning every purchase). "1001,2,3|2,500" yields 1001 with count 2, granted
        // only on the third purchase, and 2 with count 500, always granted.
        if (good == null)
        {
            return;
        }

        string[] goodList = good.Split('|');
        if (goodList == null || goodList.Length < 1)
        {
            return;
        }

        List<Goods> tmpGoods = new List<Goods>();
        string strTemp       = string.Empty;
        foreach (var oneGood in goodList)
        {
            try
            {
                // A non-numeric field or an empty segment makes Int32.Parse throw, and the catch
                // drops just that entry. An empty input string therefore ends as an empty array
                // with count 0.
                string[] temp = oneGood.Split(',');
                Goods item = new Goods();
                item.iPropId = Int32.Parse(temp[0]);
                // Ids of zero or below are skipped rather than kept.
                if (item.iPropId <= 0)
                {
                    continue;
                }

                item.NeedCount = 1;
                item.iLimitTime = -1;
                if (temp.Length > 1)
                {
                    item.NeedCount = Int32.Parse(temp[1]);
                }
                if (temp.Length > 2)
                {
                    item.iLimitTime = Int32.Parse(temp[2]);
                }
                // Each item is passed by reference to PropsManager.GetPropBaseInfo before it is
                // added to the list.
                PropsManager.GetPropBaseInfo(ref item);

                tmpGoods.Add(item);
            }
            catch (Exception)
            {
            } 
            
        }

        // The parsed array replaces the previous list of the chosen kind and its count. No text is
        // built here, so Check must run afterwards, for instance via Reset or ToBuyCount, before
        // strGoods or strExtraGoods show the new goods.
        if (extra)
        {
            iExtraGoodsCount = 0;
            extraGoods = tmpGoods.ToArray();
            strExtraGoods = strTemp;

            if (extraGoods != null)
            {
                iExtraGoodsCount = extraGoods.Length;
            }
        }
        else
        {
            iGoodsCount = 0;
            goods = tmpGoods.ToArray();
            strGoods = strTemp;

            if (goods != null)
            {
                iGoodsCount = goods.Length;
            }
        }
    }

    /// <summary>
    /// 试用商品数据初始化
    /// </summary>
    public void InitTryGoods(string good)
    {
        // Uses the same parsing as InitGoods but without the limit field: "id,count|…", with the
        // count defaulting to 1. Ids of zero or below and unparsable entries are dropped, and the
        // result replaces tryGoods.
        if (good == null)
        {
            return;
        }

        string[] goodList = good.Split('|');
        if (goodList == null || goodList.Length < 1)
        {
            return;
        }

        List<Goods> tmpGoods = new List<Goods>();
        string strTemp = string.Empty;
        foreach (var oneGood in goodList)
        {
            try
            {
                string[] temp = oneGood.Split(',');
                Goods item = new Goods();
                item.iPropId = Int32.Parse(temp[0]);
                if (item.iPropId <= 0)
                {
                    continue;
                }

                item.NeedCount = 1;
                if (temp.Length > 1)
                {
                    item.NeedCount = Int32.Parse(temp[1]);
                }

                PropsManager.GetPropBaseInfo(ref item);

                tmpGoods.Add(item);

                if (strTemp != string.Empty)
                {
                    strTemp += "\n";
                }

                if (item.iPropId < 10)
                {
                    strTemp += string.Format("{0}X{1}", item.strName, item.NeedCount);
                }
                else if (item.iPropId < 1000)
                {
                    strTemp += string.Format("{0}", item.strName);
                }
                else
                {
                    strTemp += string.Format(S._("{0}个{1}"), item.NeedCount, item.strName);
                }
            }
            catch (Exception)
            {
            }

        }

        tryGoods = tmpGoods.ToArray();
    }
    #endregion

    #region // 数量属性
    /// <summary>
    /// 购买数量
    /// </summary>
    private int iToBuyCount = 1;

    /// <summary>
    /// Values below 1 are raised to 1, so setting 0 or -3 gives 1. Every set reruns Check, so the
    /// price and texts follow the quantity.
    /// </summary>
    public int ToBuyCount
    {
        get
        {
            return iToBuyCount;
        }
        set
        {
            iToBuyCount = value;
            if (iToBuyCount < 1)
            {
                iToBuyCount = 1;
            }

            Check();
        }
    }
    #endregion

    #region // 主逻辑
    /// <summary>
    /// 检查
    /// </summary>
    public void Check()
    {
        // Total for the chosen quantity: PrefPrice 30 with ToBuyCount 3 gives FinalPrice 90, which
        // the setter stores with the random offset.
        FinalPrice = PrefPrice * iToBuyCount;

        if (ConsumeType != EComsumeType.ERmb)
        {
            strFinalPrice = FinalPrice.ToString();
        }
        else
        {
            // For ERmb the SDK-supplied text is used as it is when present; otherwise 90 becomes
            // "¥90.00".
            strFinalPrice = string.IsNullOrEmpty(strSdkPrice) ? string.Format("¥{0:f2}", FinalPrice) : strSdkPrice;
        }
        
        // canBuy starts false, so a consume type with no case here stays unbuyable and keeps its
        // previous iMoneyColor. ERmb is always buyable. Each other listed currency compares the
        // player's balance with FinalPrice and picks color 0 when it is enough and 7 when it is
        // short.
        canBuy = false;
        switch (ConsumeType)
        {
            case EComsumeType.ERmb:
                iMoneyColor = 0;
                canBuy = true;
                break;
            case EComsumeType.EIngot:
                if (PlayerManager.currRecord.Ingot >= FinalPrice)
                {
                    iMoneyColor = 0;
                    canBuy = true;
                }
                else
                {
                    iMoneyColor = 7;
                    canBuy = false;
                }
                break;
            case EComsumeType.ECoins:
                if (PlayerManager.currRecord.Coins >= FinalPrice)
                {
                    iMoneyColor = 0;
                    canBuy = true;
                }
                else
                {
                    iMoneyColor = 7;
                    canBuy = false;
                }
                break;
            case EComsumeType.EBossMoney:
                if (PlayerManager.currRecord.BossMoney >= FinalPrice)
                {
                    iMoneyColor = 0;
                    canBuy = true;
                }
                else
                {
                    iMoneyColor = 7;
                    canBuy = false;
                }
                break;
            case EComsumeType.EAthleticsMoney:
                if (PlayerManager.currRecord.AthleticsMoney >= FinalPrice)
                {
                    iMoneyColor = 0;
                    canBuy = true;
                }
                else
                {
                    iMoneyColor = 7;
                    canBuy = false;
                }
                break;
        }

        // Each line is formatted by prop id: below 10 as name X count, below 1000 as the name
        // alone, and otherwise through the localized "{0}个{1}" pattern. Counts are NeedCount times
        // ToBuyCount, so 500 bought twice shows 1000.
        strGoods = string.Empty;
        strExtraGoods = string.Empty;
        if (goods != null)
        {
            for (int i = 0; i < goods.Length; i++)
            {
                if (strGoods != string.Empty)
                {
                    strGoods += "\n";
                }

                if (goods[i].iPropId < 10)
                {
                    strGoods += string.Format("{0}X{1}", goods[i].strName, goods[i].NeedCount * iToBuyCount);
                }
                else if (goods[i].iPropId < 1000)
                {
                    strGoods += string.Format("{0}", goods[i].strName);
                }
                else
                {
                    strGoods += string.Format(S._("{0}个{1}"), goods[i].NeedCount * iToBuyCount, goods[i].strName);
                }
            }
        }

        if (extraGoods != null)
        {
            for (int i = 0; i < extraGoods.Length; i++)
            {
                // An entry with an iLimitTime other than -1 counts only if it names one of the
                // purchases this buy covers. After 2 purchases, buying 3 covers purchases 3 to 5,
                // so limit 4 is listed and limit 6 is not. HandleGetGoods applies the same test,
                // so the listed and the granted goods match.
                if (extraGoods[i].iLimitTime != -1 && (extraGoods[i].iLimitTime < iHadBuyTime + 1 ||
                                                        extraGoods[i].iLimitTime > iHadBuyTime + iToBuyCount))
                {
                    continue;
                }

                if (strExtraGoods != string.Empty)
                {
                    strExtraGoods += "\n";
                }

                if (extraGoods[i].iPropId < 10)
                {
                    strExtraGoods += string.Format("{0}X{1}", extraGoods[i].strName, extraGoods[i].NeedCount * iToBuyCount);
                }
                else if (extraGoods[i].iPropId < 1000)
                {
                    strExtraGoods += string.Format("{0}", extraGoods[i].strName);
                }
                else
                {
                    strExtraGoods += string.Format(S._("{0}个{1}"), extraGoods[i].NeedCount * iToBuyCount, extraGoods[i].strName);
                }
            }
        }
    }


    /// <summary>
    /// 绘制商品数据
    /// </summary>
    /// <param name="area"></param>
    /// <param name="line"></param>
    public void DrawGoods(Rect area, Rect line, Rect flag, Texture2D extraFlag)
    {
        // Centers both blocks vertically in area. With 3 main lines and 1 extra line of height 20
        // in an area 100 high, the main block starts 10 below area.y and the extra block follows
        // right after it.
        int goodsLine = iGoodsCount + iExtraGoodsCount;
        Rect areaGoods = new Rect(area.x, area.y + (area.height - goodsLine * line.height) * 0.5f, line.width, line.height*iGoodsCount);
        GUI.Label(areaGoods, strGoods, CommonText.str20leftStyles[8]);

        areaGoods.y += areaGoods.height;
        areaGoods.height = line.height * iExtraGoodsCount;
        GUI.Label(areaGoods, strExtraGoods, CommonText.str20leftStyles[8]);

        // The flag sits just left of the extra block, vertically centered on its first line, and
        // is drawn only when extra goods exist.
        flag.y = areaGoods.y + (line.height - flag.height) * 0.5f;
        flag.x = areaGoods.x - flag.width;

        if (iExtraGoodsCount > 0)
        {
            GUI.DrawTexture(flag, extraFlag);
        }
    }


    /// <summary>
    /// 购买逻辑(扣除客户端货币数据)
    /// </summary>
    public void HandleGetGoods()
    {
        Props prop = null;
        Props[] extra = null;

        // Cleared here because CreateFinialStrGet appends a line for every granted entry.
        strFinalGoods = string.Empty;

        if (goods != null)
        {
            for (int i = 0; i < goods.Length; i++)
            {
                extra = null;
                // Each good grants ToBuyCount units through Goods.HandleGetGoods; the last
                // argument tells it whether this is a real-money purchase. extra is cleared first
                // so a value left from the previous entry is not reused.
                prop = goods[i].HandleGetGoods(ref extra, ToBuyCount, false, ConsumeType == EComsumeType.ERmb);
                // Buying prop id 2 with ingots reports one EBuyCoins step to the daily missions.
                if (goods[i].iPropId == 2 && ConsumeType == EComsumeType.EIngot)
                    RewardManager.CheckDayMiisionCondition(DayMissionType.EBuyCoins, 1);

                #region // 创建创建字符串
                CreateFinialStrGet(prop, extra);
                #endregion
            }
        }

        if (extraGoods != null)
        {
            for (int i = 0; i < extraGoods.Length; i++)
            {
                // Same purchase-number filter as in Check, so only the extras that were listed are
                // granted.
                if (extraGoods[i].iLimitTime != -1 && (extraGoods[i].iLimitTime < iHadBuyTime + 1 ||
                                                        extraGoods[i].iLimitTime > iHadBuyTime + iToBuyCount))
                {
                    continue;
                }

                extra = null;
                prop = extraGoods[i].HandleGetGoods(ref extra, ToBuyCount, false, ConsumeType == EComsumeType.ERmb);

                #region // 创建创建字符串
                CreateFinialStrGet(prop, extra);
                #endregion
            }
        }
    }


    /// <summary>
    /// 创建最终提示字符串
    /// </summary>
    /// <param name="prop"></param>
    /// <param name="extra"></param>
    private void CreateFinialStrGet(Props prop, Props[] extra)
    {
        // When the grant returned an extra array, its props are listed instead of prop. Lines use
        // the same three id ranges as Check, but with the template id and the stack actually
        // granted.
        if (extra != null)
        {
            for (int a = 0; a < extra.Length; a++)
            {
                if (strFinalGoods != string.Empty)
                {
                    strFinalGoods += "\n";
                }

                if (extra[a].iTempleteId < 10)
                {
                    strFinalGoods += string.Format("{0}X{1}", extra[a].strName, extra[a].iCurrStack);
                }
                else if (extra[a].iTempleteId < 1000)
                {
                    strFinalGoods += string.Format("{0}", extra[a].strName);
                }
                else
                {
                    strFinalGoods += string.Format(S._("{0}个{1}"), extra[a].iCurrStack, extra[a].strName);
                }
            }
        }
        else
        {
            if (strFinalGoods != string.Empty)
            {
                strFinalGoods += "\n";
            }
            if (prop.iTempleteId < 10)
            {
                strFinalGoods += string.Format("{0}X{1}", prop.strName, prop.iCurrStack);
            }
            else if (prop.iTempleteId < 1000)
            {
                strFinalGoods += string.Format("{0}", prop.strName);
            }
            else
            {
                strFinalGoods += string.Format(S._("{0}个{1}"), prop.iCurrStack, prop.strName);
            }
        }
    }


    /// <summary>
    /// 试用逻辑
    /// </summary>
    public void HandleTryUse()
    {
        // Nothing happens when there are no try goods.
        if (tryGoods == null || tryGoods.Length < 1)
        {
            return;
        }

        bool hasFashion = false;

        // hasFashion is shared by reference across all try goods, so
        // FashionManagr.HandleTryUseFashion runs once after the loop if any of them set it.
        for (int a = 0; a < tryGoods.Length; a++)
        {
            tryGoods[a].HandleTryGoods(ref hasFashion);
        }

        if (hasFashion)
        {
            FashionManagr.HandleTryUseFashion();
        }
    }


    /// <summary>
    /// 购买相关
    /// </summary>
    /// <param name="gui_name"></param>
    /// <param name="finishBuy"></param>
    public void DoBuy(string gui_name, StoreManager.FinishBuy finishBuy = null)
    {
        // Affordability is checked before the buy limit. A short balance opens a tip naming the
        // currency, with OpenGUI passed as its callback to lead to the matching store tab.
        if (!canBuy)
        {
            Control.guiManager.OpenGUI(new FocusTipsInfoGUI(0.5f, string.Format(S._("需求{0}不足,自动前往购买!"), ConsumeName(ConsumeType)), false, OpenGUI));
            return;
        }
        // -1 means no limit. Otherwise the buy is refused when it would pass the maximum: a
        // maximum of 5, with 4 already bought and 2 requested, gives 6 > 5.
        if (iHadBuyTime + iToBuyCount > iMaxBuyTime && iMaxBuyTime != -1)
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("已达购买上限!"), false));

            return;
        }

        // Only after both checks pass is the calling screen recorded. A statistics event keyed by
        // the goods name is then sent, and the entry with its quantity and callback goes to
        // StoreManager.StartBuyStore.
        strOpenGUIName = gui_name;
        //打点
        System.Collections.Generic.Dictionary<string, object> sendData = new System.Collections.Generic.Dictionary<string, object>();
        sendData["StartBuy"] = strOpenGUIName;
        Statistics.OnEvent(strName, sendData);
        StoreManager.StartBuyStore(this, ToBuyCount, finishBuy);
    }

    /// <summary>
    /// ERmb and any type without a case here give an empty name.
    /// </summary>
    private string ConsumeName(EComsumeType type)
    {
        switch (type)
        {
            case EComsumeType.EIngot:
                return S._("元宝");
            case EComsumeType.ECoins:
                return S._("铜钱");
            case EComsumeType.EBossMoney:
                return S._("世界BOSS币");
            case EComsumeType.EAthleticsMoney:
                return S._("竞技币");
        }

        return string.Empty;
    }

    /// <summary>
    /// Only ingot and coin shortages lead anywhere. An open store window is focused and switched to
    /// the matching tab; otherwise a new window is opened on that tab. Other currencies do nothing.
    /// </summary>
    private void OpenGUI()
    {
        StoreGUI gui = (StoreGUI)Control.guiManager.FindGUI((int)EGUIType.eStoreGUI);
        switch (ConsumeType)
        {
            case EComsumeType.EIngot:
                if (gui == null)
                    Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EIngot));
                else
                {
                    gui.SetFoucs(true);
                    gui.SetShowTab(EStoreType.EIngot);
                }
                break;
            case EComsumeType.ECoins:
                if (gui == null)
                    Control.guiManager.OpenGUI(new StoreGUI(EStoreType.ECoins));
                else
                {
                    gui.SetFoucs(true);
                    gui.SetShowTab(EStoreType.ECoins);
                }
                break;
        }
    }
    #endregion
}

/// <summary>
/// 购买列表数据
/// </summary>
public class HadStore
{
    /// <summary>
    /// Pairs a store entry id with how many times it has been bought.
    /// </summary>
    public int iStoreId;		//商品Id
    public int iBuyTime;		//已购次数
}

/// <summary>
/// 限时礼包数据
/// </summary>
public class TimeLimitGift
{
    public int          iGiftId;				//礼包Id
    public int          iStoreId;			    //商城物品表Id
    public StoreData    storeData;				//对应的商城数据
    public string       strNormalIcon;			//一般图标
    public string       strActiveIcon;			//被选中图标
    public Texture2D    normalIcon;
    public Texture2D    activeIcon;
    public GUIStyle     style;
    public Rect         rect;


    /// <summary>
    /// 加载图标
    /// </summary>
    public void LoadIcon()
    {
        // Loads the two button states at 140 by 64 into a fresh GUIStyle. When a store entry is
        // attached, its large picture is also loaded at 670 by 456 into bitTexPhoto.
        normalIcon = Resource.GetIcon(strNormalIcon, 140, 64, false, false);
        activeIcon = Resource.GetIcon(strActiveIcon, 140, 64, false, false);

        style = new GUIStyle();
        style.normal.background = normalIcon;
        style.active.background = activeIcon;

        if (storeData != null)
        {
            storeData.bitTexPhoto = Resource.GetIcon(storeData.strBigIcon, 670, 456, false, false);
        }
    }


    /// <summary>
    /// 释放图标
    /// </summary>
    public void FreeIcon()
    {
        // Releases the same three paths LoadIcon loaded and drops the style, so LoadIcon must run
        // again before the style is used.
        Resource.FreeIcon(strNormalIcon);
        Resource.FreeIcon(strActiveIcon);

        if (storeData != null)
        {
            Resource.FreeIcon(storeData.strBigIcon);
        }

        style = null;
    }

}

#region // 特价礼包显示相关
/// <summary>
/// 商城显示
/// </summary>
public class StoreShow
{
    /// <summary>
    /// Values for bOutlineType.
    /// </summary>
    public const byte BIG_OUTLINE = 1;
    public const byte SMALL_OUTLINE = 2;

    /// <summary>
    /// Values for bNamePos.
    /// </summary>
    public const byte NAME_POS_TOP = 1;
    public const byte NAME_POS_BUTTON = 0;

    public EStoreType Type; //商城类型
    public byte bOutlineType;   //描边类型
    public byte bNamePos;   //名称位置
}
#endregion
