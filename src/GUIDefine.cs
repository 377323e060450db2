/// <summary>
/// 界面编号（与 GuiData.id 同一编号空间）
/// </summary>
public static class GUIType
{
	public const int GUI_HINT		= 4;	//道具提示框（= GUIDef.PopUpGUI）
	public const int WAIT_FOR_REQ	= 9;	//等待网络
	public const int ACTIVITY		= 21;	//活动主界面
	public const int GUI_AWARD		= 22;	//奖励界面
}

public static class GUIDef
{
	public const int PopUpGUI					= 4;	//弹出提示
	public const int MainGUI					= 20;	//主界面
	public const int OneDigAwardGUI				= 23;	//单次挖宝
	public const int NightGiftGUI				= 25;	//夜间礼包
	public const int StateNightGiftPacketGUI	= 26;	//限时礼包

	/// <summary>
	/// 界面名（统计与购买来源）
	/// </summary>
	public static string GetGuiNameById(int id)
	{
		switch(id)
		{
		case 11:	return S._("选关界面");
		case 12:	return S._("挖宝界面");
		case 14:	return S._("宠物界面");
		case 15:	return S._("技能界面");
		case MainGUI:	return S._("主界面");
		case GUIType.ACTIVITY:	return S._("活动界面");
		case GUIType.GUI_AWARD:	return S._("奖励界面");
		case OneDigAwardGUI:	return S._("单次挖宝界面");
		case (int)GUIENUM.TenDigAwardGUI:	return S._("十次挖宝界面");
		case NightGiftGUI:	return S._("夜间礼包界面");
		case StateNightGiftPacketGUI:	return S._("限时礼包界面");
		case 50:	return S._("战斗界面");
		case (int)EGUIType.eStoreGUI:	return S._("商城界面");
		case (int)EGUIWindow.FashionCloth:	return S._("衣服界面");
		case (int)EGUIWindow.FashionWeapon:	return S._("武器界面");
		case (int)EGUIWindow.FashionHead:	return S._("头饰界面");
		case (int)GUIENUM.StoryGUI:	return S._("剧情界面");
		}
		return id.ToString();
	}
}

public enum GUIENUM
{
	TenDigAwardGUI	= 24,
	StoryGUI		= 71,
	StoryGUI_EN		= 71,	//英文剧情，与中文剧情同一编号
}

public enum EGUIWindow
{
	FashionCloth	= 61,
	FashionWeapon	= 62,
	FashionHead		= 63,
}

public enum EGUIType
{
	eStoreGUI	= 57,
}

/// <summary>
/// 主界面按钮（红点编号）与礼包按钮事件
/// </summary>
public static class ButtonDef
{
	public const int GUID_FUBEN_MAIN		= 11;	//副本
	public const int GUI_TYPE_CHOUJIANG		= 12;	//抽奖（挖宝）
	public const int GUI_PET_MAIN			= 14;	//宠物
	public const int GUI_TYPE_SKILL			= 15;	//技能
	public const int GUI_TYPE_PAIHANG		= 22;	//排行（奖励）
	public const int GUI_TYPE_ONLINE		= 30;	//在线
	public const int GUI_TYPE_HAOYOU		= 31;	//好友
	public const int GUI_TYPE_CLOTH			= 61;	//衣服
	public const int GUI_TYPE_WEAPON		= 62;	//武器
	public const int GUI_TYPE_HEAD			= 63;	//头饰

	public const int GUI_GIFT_DETAIL_CLOSE	= 101;	//礼包关闭
	public const int GUI_GIFT_DETAIL_BUY	= 102;	//礼包购买
	public const int GUI_GIFT_OTHERGIFT		= 103;	//前往其他礼包
}

public static class GameSystemType
{
	public const int EReward = ButtonDef.GUI_TYPE_PAIHANG;	//奖励红点
}

/// <summary>
/// 挖宝、礼包界面按钮事件（LEKAO 以下播放按键音）
/// </summary>
public enum Buttons
{
	CANCEL,
	ONE_DIG,
	TEN_DIG,
	LEKAO,
	CLOSE,
	TITLE,
	BUY,
	TRY_USE,
	TOGET,
}

public enum GuiEvents
{
	BTN_CLOSE_CLICK,
	BTN_LEAVE_FUBEN,
	BTN_RESTART_FUBEN,
	BTN_TAB_CHANGE,
	BTN_ENTER_FUBEN,
	BTN_GET_MISSION_AWARD,
	BTN_AWARD_INFO,
	BTN_AWARD_MISSION,
}

/// <summary>
/// 战斗界面事件
/// </summary>
public enum GUIEventType
{
	EXIT_GAME,
	PAUSE,
	CONDITION,
	SKILL,
	COIN,
	AI_CONTROL_START,
	CHANGE_PARTNER,
	AI_CONTROL_STOP,
	CHANGE_WEAPON_EQUIPMENT,
}

/// <summary>
/// 十连抽、剧情界面事件（FuncBtnStart 以下播放按键音）
/// </summary>
public enum GUIEventTypeEnum
{
	Close,
	OneDig,
	TenDig,
	DigProp,
	FuncBtnStart,
}

/// <summary>
/// 时装界面事件（Exclude 以下播放按键音）；也是场景事件类型
/// </summary>
public enum EEventType
{
	Close,
	Tab,
	ClickList,
	Equip,
	UnEquip,
	Buy,
	Goods,
	Exclude,
}

/// <summary>
/// 时装界面升级事件，与 EEventType 同一开关，值在 Exclude 之后
/// </summary>
public enum EFashionGUIEvent
{
	LevelUp = (int)EEventType.Exclude + 1,
	StarUp,
	ToGetNeed,
	GetFashion,
}

/// <summary>
/// 时装界面矩形，值即布局 "FashionGUI" 的下标
/// </summary>
public enum EFashionRect
{
	BG,				//背景
	Close,			//关闭
	StarTabArea,	//升星页签
	LevelTabArea,	//升级页签
	StarUpTabAry,	//升星页签（选中）
	LevelUpTabGray,	//升级页签（未选中）
	LevelTap,		//升级页签提示
	ListSlideIn,	//时装列表可视区
	FashionSlide,	//列表格子
	FashionBackRect,//格子图标
	icon_mask,		//未获得遮罩
	FashionUpTip,	//格子提示
	ModelView,		//模型
	Name,			//名字
	Level,			//等级
	StarLoc,		//第一颗星
	StarShadow,		//第二颗星（求星距）
	Des,			//描述
	EquipBtn,		//装备
	Attr1Name,
	Attr1ValueBG,
	Attr1Value,
	Attr2Name,
	Attr2ValueBG,
	Attr2Value,
	Attr3Name,
	Attr3ValueBG,
	Attr3Value,
	Attr4Name,
	Attr4ValueBG,
	Attr4Value,
	Attr5Name,
	Attr5ValueBG,
	Attr5Value,
	TopLevLoc,		//下一等级
	TopStarLoc,		//下一星级
	UpAttrOut,		//提升属性可视区
	AttrItem,		//属性行
	AttrItemName,
	AttrValueBG,
	AttrItemValue,
	UpLevelTitle,	//消耗标题
	UpGoods,		//消耗道具
	UpGoodsMask,
	UpGoodsCount,
	UpGoodsPoint,	//可升提示点
	UpStarPrompt,	//星等提示
	StarUpPrompt,	//解锁条件文字
	UpBtn,			//升级/升星/解锁
	Buy,			//立即解锁
	BuyPrompt,
	BuyCount,
	BuyIcon,
}

/// <summary>
/// 时装界面图片，值即布局 "FashionGUI" 的图片下标（与所在矩形同号）
/// </summary>
public enum EFashionGUI
{
	BG				= (int)EFashionRect.BG,
	StarUpTabGray	= (int)EFashionRect.StarTabArea,
	LevelUpTabAry	= (int)EFashionRect.LevelTabArea,
	StarUpTabAry	= (int)EFashionRect.StarUpTabAry,
	LevelUpTabGray	= (int)EFashionRect.LevelUpTabGray,
	Select			= (int)EFashionRect.FashionSlide,
	OnStatus		= (int)EFashionRect.FashionBackRect,
	icon_mask		= (int)EFashionRect.icon_mask,
	NewHint			= (int)EFashionRect.FashionUpTip,
	Star			= (int)EFashionRect.StarLoc,
	StarShadow		= (int)EFashionRect.StarShadow,
	AttrValueBg		= (int)EFashionRect.AttrValueBG,
	UpGoodsMask		= (int)EFashionRect.UpGoodsMask,
	Point			= (int)EFashionRect.UpGoodsPoint,
}

/// <summary>
/// CommonText 样式数组的颜色下标
/// </summary>
public enum ETextStyle
{
	Yellow	= 5,
	Red		= 6,
}
