// Stand-in of the separate combat engine (ComponentEngine): its enums.

namespace ComponentEngine
{
	/// <summary>
	/// 单位大类
	/// </summary>
	public enum EUnitType
	{
		EPlayer,
		EVirtualPlayer,
		EMonster,
		ETower,
		EPet,
		ENpc,
		EStatue,
	}

	/// <summary>
	/// 怪物小类，值 = 刷怪数据里的 smallType（MilitaryBornSync：1 显示血条，2 双标记，3 首领音乐/Boss，3、4 用 NB 怪物层）
	/// </summary>
	public enum EMonsterType : byte
	{
		ENormal = 0,	// 普通
		EElite = 1,		// 精英（显示血条）
		ESpecial = 2,	// 特殊（双标记）
		EBoss = 3,		// 首领
		EBigBoss = 4,	// 大首领
	}

	/// <summary>
	/// 场景大类（Scene.iBigType 的数据值：0 主城，1 关卡）
	/// </summary>
	public enum ESceneType
	{
		ECity = 0,
		ECheckpoint = 1,
	}

	/// <summary>
	/// 战斗属性类型。数值 = 时装属性串 "EnumAttrType,value,EAttrAffectType|…" 里的第一个整数（百分比类用千分之一）：
	/// 0 fAttackInterval, 1 fAttackRecEnergy, 2 fAttackRecHp, 3 fCritHurtRate, 4 fHarmAddRate, 5 fHarmRedRate,
	/// 6 fMoveSpeed, 7 fRecEnergy, 8 fRecoveryHp, 9 fReduceSkillCold, 10 fZeroSkillCold, 11 iAttack, 12 iCrit,
	/// 13 iCurEnergy, 14 iCurrHp, 15 iDefense, 16 iDodge, 17 iHit, 18 iMaxEnergy, 19 iMaxHp, 20 iPoFang, 21 iTenacity
	/// </summary>
	public enum EnumAttrType
	{
		fAttackInterval = 0,	// 攻击频率
		fAttackRecEnergy = 1,	// 攻击聚能
		fAttackRecHp = 2,		// 攻击吸血
		fCritHurtRate = 3,		// 暴击伤害
		fHarmAddRate = 4,		// 伤害加成
		fHarmRedRate = 5,		// 伤害减免
		fMoveSpeed = 6,			// 移动速度
		fRecEnergy = 7,			// 能量恢复
		fRecoveryHp = 8,		// 生命恢复
		fReduceSkillCold = 9,	// 技能冷却减
		fZeroSkillCold = 10,	// 技能无冷却率
		iAttack = 11,			// 攻击
		iCrit = 12,				// 暴击率
		iCurEnergy = 13,		// 当前能量
		iCurrHp = 14,			// 当前生命
		iDefense = 15,			// 防御
		iDodge = 16,			// 闪避
		iHit = 17,				// 命中
		iMaxEnergy = 18,		// 最大能量
		iMaxHp = 19,			// 最大生命
		iPoFang = 20,			// 破防
		iTenacity = 21,			// 韧性
	}

	/// <summary>
	/// 关卡条件检查的种类（SceneManager.CheckCondition）
	/// </summary>
	public enum EConditionType
	{
		EInTime,		// 时间（秒）
		EBattleNumber,	// 连击数
	}

	/// <summary>
	/// 特效种类
	/// </summary>
	public enum VisualType
	{
		EOther,
	}
}
