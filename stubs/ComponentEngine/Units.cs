// Stand-in of the separate combat engine (ComponentEngine): unit record, builder, death action, skill data.
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
	public delegate void UnitCombatAttrChangeDelegate(DomeUnitCore unit);

	/// <summary>
	/// 单位：包在 GameObject 外的记录，组件按类型挂载。不做战斗。
	/// </summary>
	public class DomeUnitCore
	{
		public int iRealId, iBaseId, iLevel, iSmallType, iMasterRefId, bProfession;
		public EUnitType uType;
		public short bCamp, sMagicWeaponLevel;
		public byte bProfessionCamp, bVipLevel;
		public long iTeamId, lGuildId;
		public string strName, strModel, strIcon, strPhoto, strAiScript, strSkinTex, strWeaponFlag;
		public string strCampDuty, strMagicWeaponModel, strGuildName, strGuildDuty, strGuildFlagIcon;
		public string[] strTitleIcon, strTitleName;
		public int iGuildFlag;
		public int iBlindVisual, iBornAction, iBornVisual, iHitVisual, iNormalDeathVisual, iCritDeathVisual;
		public bool isShowHp, isShowName, isVisible, isNormalPet;
		public float fBodyScale;
		public Color myNameColor, skinColor;
		public Vector3 originPos, originFacing;
		public Vector3[] patrols;
		public Dictionary<string, CharacterElement> elements;

		public bool isDead;
		public List<SkillData> Skills = new List<SkillData>();
		public GameObject WingObject;		// 翅膀模型

		private GameObject baseGameObject;
		private List<UnitComponent> components = new List<UnitComponent>();
		private bool isAiControl;
		private float fAiEndTime;
		private System.Action aiEndCallback;

		public DomeUnitCore(GameObject go)
		{
			baseGameObject = go;
			Action = AddComponent<ActionComponent>();
			Draw = AddComponent<DrawComponent>();
		}

		public GameObject BaseGameObject { get { return baseGameObject; } }
		public Transform Transform { get { return baseGameObject.transform; } }
		public ActionComponent Action { get; private set; }
		public DrawComponent Draw { get; private set; }
		public UnitController Controller { get; private set; }	// InitComponent 之前为 null
		public CombatPartComponent CombatPart { get { return GetComponent<CombatPartComponent>(); } }
		public StatusComponent Status { get { return GetComponent<StatusComponent>(); } }
		public float RealScale { get { return fBodyScale > 0f ? fBodyScale : 1f; } }

		public T AddComponent<T>() where T : UnitComponent, new()
		{
			T comp = new T();
			comp.Unit = this;
			components.Add(comp);
			return comp;
		}

		public T GetComponent<T>() where T : UnitComponent
		{
			foreach (UnitComponent comp in components)
			{
				if (comp is T)
				{
					return (T)comp;
				}
			}
			return null;
		}

		/// <summary>
		/// 数据设置后建立控制器与位置组件（已有的不重建）
		/// </summary>
		public void InitComponent()
		{
			if (Controller == null)
			{
				Controller = new UnitController();
			}
			if (GetComponent<PositionComponent>() == null)
			{
				AddComponent<PositionComponent>();
			}
		}

		/// <summary>
		/// 数据改动后刷新组件：组件直接读单位字段，只补上缺的
		/// </summary>
		public void ModifyComponent()
		{
			InitComponent();
		}

		public void AddSkillData(SkillData data)
		{
			Skills.Add(data);
		}

		public void SetWingStatus(GameObject wing)
		{
			WingObject = wing;
		}

		public bool IsAiControl
		{
			get
			{
				// 到时自动结束
				if (isAiControl && Time.time >= fAiEndTime)
				{
					EndAiControl();
				}
				return isAiControl;
			}
		}

		/// <summary>
		/// AI 托管 time 秒，结束时调 onEnd
		/// </summary>
		public void StartAiControl(float time, System.Action onEnd = null)
		{
			isAiControl = true;
			fAiEndTime = Time.time + time;
			aiEndCallback = onEnd;
		}

		public void EndAiControl()
		{
			if (!isAiControl)
			{
				return;
			}
			isAiControl = false;
			System.Action callback = aiEndCallback;
			aiEndCallback = null;
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// 非玩家单位有 AI 脚本就一直托管
		/// </summary>
		public void CheckStartAi()
		{
			if (uType != EUnitType.EPlayer && !string.IsNullOrEmpty(strAiScript))
			{
				StartAiControl(Mathf.Infinity);
			}
		}

		/// <summary>
		/// 死亡：标记死亡，血量归零并通知血量变化，退出战斗列表（仍留在场景登记里）；怪物死亡报给场景流程
		/// </summary>
		public void DoAction(FrameDeathSync death, DomeSceneCore core)
		{
			if (isDead)
			{
				return;
			}
			isDead = true;
			EndAiControl();
			DomeSceneCore.fightManager.Actors.Remove(this);
			CombatPartComponent attr = CombatPart;
			if (attr != null)
			{
				attr.iCurrHp = 0;
				if (attr.CombatAttrChangeDelegate != null)
				{
					attr.CombatAttrChangeDelegate(this);
				}
			}
			if (uType == EUnitType.EMonster)
			{
				Control.sceneManager.RegisterMonster(iRealId, iSmallType, -1);
			}
		}
	}

	/// <summary>
	/// 单位创建
	/// </summary>
	public static class DomeUnitBuilder
	{
		public static DomeUnitCore BuildUnit(int realId, int baseId, EUnitType type, short camp, GameObject go, int smallType)
		{
			DomeUnitCore unit = BuildMonsterUnit(realId, type, camp, go, smallType);
			unit.iBaseId = baseId;
			return unit;
		}

		public static DomeUnitCore BuildMonsterUnit(int realId, EUnitType type, short camp, GameObject go, int smallType)
		{
			DomeUnitCore unit = new DomeUnitCore(go);
			unit.iRealId = realId;
			unit.uType = type;
			unit.bCamp = camp;
			unit.iSmallType = smallType;
			return unit;
		}
	}

	/// <summary>
	/// 死亡动作（单位id，帧号）
	/// </summary>
	public class FrameDeathSync
	{
		public int iRealId;
		public uint iFrame;

		public FrameDeathSync(int realId, uint frame)
		{
			iRealId = realId;
			iFrame = frame;
		}
	}

	/// <summary>
	/// 单位的技能（基础id、实际id、射程）
	/// </summary>
	public class SkillData
	{
		public int iBaseSkillId, iRealSkillId;
		public float fMinAttackRange, fMaxAttackRange;
	}

	/// <summary>
	/// 移动控制器
	/// </summary>
	public class UnitController
	{
		public float slopeLimit = 45f;
	}
}
