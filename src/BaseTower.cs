using UnityEngine;
using ComponentEngine;

/// <summary>
/// Configuration record for a tower unit; it has the same field layout as a monster template.
/// </summary>
public class BaseTower {
	public int			iTemplateID;
	public EMonsterType Type;
	//怪物的类型，近战怪，弓箭手啥的					
	public string		strName;
	//怪物名
	public int			iCamp;
	//阵营
	public int			iBlindVisual;
	//晕眩特写ID
	public int			iHitVisual;
	//受击特写ID
	public string		strModel;
	//模型路径
	public int			iBornVisual;
	// 出生特写ID
	public int			iNormalDeathVisual;
	//一般死亡特写ID
	public int			iCritDeathVisual;
	//暴击死亡特写ID
	public string		strAiScript;
	//驱动脚本
	public float		fScale;
	//怪物模型缩放比
	public float		fVisualScale;
	//视觉系统决定模型的大小,主要是为了规范怪物大小
	public Color		skilColor;
	//怪物改皮肤颜色成不一样的怪
	public string		strSkinTex;
	//不需要换贴图的时候，这个字段为空
	public int[]		skills;
	//技能信息
	public int			iMaxHp;
	//最大血量
	public int			iMaxEnergy;
	//最大能量值
	public int			fRecoveryHp;
	//脱战血量回复
	public int			fRecoveryEnergy;
	//脱战能量回复
	public int			iAttack;
	//攻击力
	public int			iDefense;
	//防御力
	public int			fAttackInterval;
	//攻击间隔
	public int			iPoFang;
	public int			iHit;
	//命中
	public int			iDodge;
	//闪避
	public int			iCrit;
	//暴击几率
	public int			fAttackRecHp;
	//单位伤害回复血量
	public int			fAttackRecEnergy;
	public int			iTenacity;
	//坚韧
	public int			fCritHurtRate;
	//爆伤
	public int			fReduceSkillCold;
	//技能冷却减免
	public int			fHarmAddRate;
	//伤害加成
	public int			fHarmRedRate;
	//伤害减免
	public int	 		iUpdateExperience;//玩家杀死怪物获得的经验值,掉落的游戏币
	public int		    iMaxArmor;//护盾最大值
	public float		fArmorRecovery;//护盾回复
	public int 		    iDodgeNeed;//对应闪避等级属性
	public int 	        iCritNeed;//对应暴击等级属性
	public int	        iDefenseNeed;//对应防御等级属性
	public float		fAlertRange; //警戒范围
	public float		fChaseRange; //追击最大范围
	public bool			showName = false;//标明怪物是否需要显示名字
	/// <summary>
	/// Default value used when the configuration gives no move speed.
	/// </summary>
	public int 			fMoveSpeed = 5000;
	public BaseTower ()
	{
	}
};
