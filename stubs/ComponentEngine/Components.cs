// Stand-in of the separate combat engine (ComponentEngine): unit components.
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// 单位组件基类
	/// </summary>
	public abstract class UnitComponent
	{
		public DomeUnitCore Unit;
	}

	/// <summary>
	/// 战斗属性（f* 比率按整数存：百分比千分之一，速度千分之一）
	/// </summary>
	public class CombatPartComponent : UnitComponent
	{
		public UnitCombatAttrChangeDelegate CombatAttrChangeDelegate;

		// 基础值
		public int iBaseHp, iBaseEnergy, iBaseAttack, iBaseDefense, iBasePoFang, iBaseHit, iBaseDodge, iBaseCrit, iBaseTenacity;
		public int fBaseRecoveryHp, fBaseRecoveryEnergy, fBaseAttackInterval, fBaseMoveSpeed, fBaseAttackRecHp, fBaseAttackRecEnergy;
		public int fBaseCritHurtRate, fBaseReduceSkillCold, fBaseHarmAddRate, fBaseHarmRedRate;

		// 运行值
		public int iMaxHp, iCurrHp, iMaxEnergy, iCurrEnergy, iAttack, iDefense, iPoFang, iHit, iDodge, iCrit, iTenacity;
		public int fRecoveryHp, fRecoveryEnergy, fAttackInterval, fMoveSpeed, fAttackRecHp, fAttackRecEnergy;
		public int fCritHurtRate, fReduceSkillCold, fZeroSkillCold, fHarmAddRate, fHarmRedRate;
		public int iDodgeNeed, iCritNeed, iDefenseNeed;
		public int iMaxArmor, iCurrArmor;
		public float fAlertRange, fChaseRange, fArmorRecovery;

		/// <summary>
		/// 属性加上 value（当前生命/能量不超过上限），notify 时通知 CombatAttrChangeDelegate
		/// </summary>
		public void ChangeAttribute(EnumAttrType type, int value, bool notify)
		{
			switch (type)
			{
			case EnumAttrType.fAttackInterval: fAttackInterval += value; break;
			case EnumAttrType.fAttackRecEnergy: fAttackRecEnergy += value; break;
			case EnumAttrType.fAttackRecHp: fAttackRecHp += value; break;
			case EnumAttrType.fCritHurtRate: fCritHurtRate += value; break;
			case EnumAttrType.fHarmAddRate: fHarmAddRate += value; break;
			case EnumAttrType.fHarmRedRate: fHarmRedRate += value; break;
			case EnumAttrType.fMoveSpeed: fMoveSpeed += value; break;
			case EnumAttrType.fRecEnergy: fRecoveryEnergy += value; break;
			case EnumAttrType.fRecoveryHp: fRecoveryHp += value; break;
			case EnumAttrType.fReduceSkillCold: fReduceSkillCold += value; break;
			case EnumAttrType.fZeroSkillCold: fZeroSkillCold += value; break;
			case EnumAttrType.iAttack: iAttack += value; break;
			case EnumAttrType.iCrit: iCrit += value; break;
			case EnumAttrType.iCurEnergy: iCurrEnergy = Mathf.Clamp(iCurrEnergy + value, 0, iMaxEnergy); break;
			case EnumAttrType.iCurrHp: iCurrHp = Mathf.Clamp(iCurrHp + value, 0, iMaxHp); break;
			case EnumAttrType.iDefense: iDefense += value; break;
			case EnumAttrType.iDodge: iDodge += value; break;
			case EnumAttrType.iHit: iHit += value; break;
			case EnumAttrType.iMaxEnergy: iMaxEnergy += value; break;
			case EnumAttrType.iMaxHp: iMaxHp += value; break;
			case EnumAttrType.iPoFang: iPoFang += value; break;
			case EnumAttrType.iTenacity: iTenacity += value; break;
			}
			if (notify && CombatAttrChangeDelegate != null)
			{
				CombatAttrChangeDelegate(Unit);
			}
		}
	}

	/// <summary>
	/// 位置（位置读单位的 Transform）
	/// </summary>
	public class PositionComponent : UnitComponent
	{
	}

	/// <summary>
	/// 小地图/头顶标记
	/// </summary>
	public class PosSignComponent : UnitComponent
	{
		public Texture2D signTexture, flagTexture;

		public void Init(Texture2D sign, Texture2D flag)
		{
			signTexture = sign;
			flagTexture = flag;
		}
	}

	/// <summary>
	/// 受击/死亡视效
	/// </summary>
	public class StatusComponent : UnitComponent
	{
		public Transform root;
		public int iDamageVisual = -1, iDeathVisual = -1;

		public void Init(Transform trans)
		{
			root = trans;
		}

		public void SetDamageVisual(int visual)
		{
			iDamageVisual = visual;
		}

		public void SetDeathVisual(int visual)
		{
			iDeathVisual = visual;
		}
	}

	/// <summary>
	/// 底座模型（塔座、雕像台子）
	/// </summary>
	public class StatueBaseComponent : UnitComponent
	{
		public GameObject baseModel;
		public bool isStatue;

		public void SetModel(string model, bool statue)
		{
			baseModel = new GameObject(model);
			baseModel.transform.parent = Unit.Transform;
			baseModel.transform.localPosition = Vector3.zero;
			isStatue = statue;
		}
	}

	/// <summary>
	/// 动作：骨骼与动画
	/// </summary>
	public class ActionComponent : UnitComponent
	{
		public string strCurrAnimation = string.Empty;

		public Transform[] Bones { get { return Unit.BaseGameObject.GetComponentsInChildren<Transform>(); } }

		/// <summary>
		/// 播放指定动画；没有真实动画时长，回调立即执行
		/// </summary>
		public void PlaySpecifiedAnimation(string name, int layer, bool loop, float speed, System.Action onEnd)
		{
			strCurrAnimation = name;
			Animation anim = Unit.BaseGameObject.GetComponentInChildren<Animation>();
			if (anim != null)
			{
				anim.Play(name);
			}
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}

	/// <summary>
	/// 头顶显示：血条贴图、主人名字、飘字
	/// </summary>
	public class DrawComponent : UnitComponent
	{
		public Texture2D hpBgTexture, hpTexture, hpFrameTexture;
		public string strMasterName = string.Empty;
		public List<NormalPromptMsg> promptMsgs = new List<NormalPromptMsg>();

		public void SetTexture(Texture2D bg, Texture2D hp, Texture2D frame)
		{
			hpBgTexture = bg;
			hpTexture = hp;
			hpFrameTexture = frame;
		}

		public void ModifyMasterName(string name)
		{
			strMasterName = name;
		}

		public void AddPromptMsg(NormalPromptMsg msg)
		{
			promptMsgs.Add(msg);
		}
	}
}
