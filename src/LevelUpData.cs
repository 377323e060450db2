/// <summary>
/// One row of the level table: the stat values for a given player level.
/// </summary>
public class LevelUpData
{
	//等级配置
	public int iLevel;				//玩家等级
	public int iMaxHp;				//最大生命
	public int iMaxEnergy;			//最大魔法值	
	public int fRecoveryHp;			//生命回复
	public int fRecoveryEnergy;		//魔法回复
	public int iAttack;				//攻击力
	public int iDefense;			//防御力
	public int fAttackInterval;		//攻击间隔时间
	public int fMoveSpeed;			//移动速度
	public int iPoFang; //额外穿透值
	public int iHit; //命中
	public int iDodge; //闪避
	public int iCrit; //暴击
	public int fAttackRecHp; //攻击回血
	public int fAttackRecEnergy; //攻击回蓝
	public int iTenacity; //韧性
	public int fCritHurtRate; //暴击伤害率
	public int fReduceSkillCold; //技能冷却缩减
	public int fHarmAddRate; //伤害加成比例
	public int fHarmRedRate; //伤害减免比例
	public int iUpdateExperience; //升级经验
	public int iMaxArmor; //最大真气
	public float fArmorRecovery; //真气回复
	public int iDodgeNeed; //闪避
	public int iCritNeed; //暴击
	public int iDefenseNeed; //防御	
}
