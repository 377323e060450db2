/// <summary>
/// 任务状态（以整数存档）
/// </summary>
public enum MissionStatus
{
	ENotCompleted	= 0,			//未完成
	ECompleted		= 1,			//已完成
	EAlreadyOK		= ECompleted,	//可领取（即已完成）
	EHadGetReward	= 2,			//已领奖
}

/// <summary>
/// 每日任务类型（ti_meiri_renwu 的类型字节）
/// </summary>
public enum DayMissionType
{
	EBuyCoins,			//购买铜钱
	ELevelUpEquipment,	//升级装备
	ELevelUpSkill,		//升级技能
}

/// <summary>
/// 成就类型（ti_chengjiu 的类型字节）
/// </summary>
public enum AchievementType
{
	EPlayerLevel,		//角色等级
	EFinishCheckpoint,	//通关关卡
	EEquipmentCount,	//装备数量
	EEquipmentStar,		//装备星级
	EEquipmentLevel,	//装备等级
	EClothCount,		//衣服数量
	EHeadCount,			//头饰数量
	EWeaponCount,		//武器数量
}

/// <summary>
/// 时装类型（时装表的类型字节，fashion_state 中的 type）
/// </summary>
public enum EFashionType
{
	ECloth,		//衣服
	EHead,		//头饰
	EWeapon,	//武器
}

/// <summary>
/// 属性作用方式（属性串的第三个数）
/// </summary>
public enum EAttrAffectType
{
	EAdd,	//叠加
	ESet,	//设置
}

/// <summary>
/// 资源类型（GameResource.iType）
/// </summary>
public enum EResourceType
{
	Tex,
	Prefab,
}

/// <summary>
/// 消费类型，全部小于 10（10 及以上当作界面编号）
/// </summary>
public enum EComsumeType
{
	ERmb,				//人民币
	EIngot,				//元宝
	ECoins,				//铜钱
	EBossMoney,			//BOSS 币
	EAthleticsMoney,	//竞技币
}

/// <summary>
/// 商城页签
/// </summary>
public enum EStoreType
{
	EIngot,
	ECoins,
	EGift,
}

/// <summary>
/// 道具品质（Goods.bQuality），品质 2（橙色）及以上为高品质
/// </summary>
public enum EmPropsQuality
{
	Orange = 2,
}

public enum EMUSIC_TYPE
{
	EMUSIC_LOGIN,	//登录与主城
	EMUSIC_BOSS,	//BOSS 战
}

public enum EMUSIC_PLAY_MODE
{
	EMUSIC_PLAY_RANDOM,	//随机播放
}

/// <summary>
/// 滚动方向
/// </summary>
public enum SlideType
{
	LeftRight,
	UpDown,
}

/// <summary>
/// 模型预览方式
/// </summary>
public enum ViewMode
{
	RenderBufferMode,
}

/// <summary>
/// 引导提示框类型（IGUI.DrawHintBox 的参数）
/// </summary>
public enum HintType
{
}

public enum PageButton
{
	NONE,
}
