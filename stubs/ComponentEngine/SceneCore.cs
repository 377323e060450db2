// Stand-in of the separate combat engine (ComponentEngine): scene core, fight list, display and effect managers.
using System.Collections.Generic;
using UnityEngine;

namespace ComponentEngine
{
	/// <summary>
	/// 场景核心：单位登记、本地玩家、关卡数据、波数、帧号、玩家攻击输入。不做战斗。
	/// </summary>
	public class DomeSceneCore
	{
		public static DomeSceneCore Instance = new DomeSceneCore();
		public static FightManager fightManager = FightManager.Instance;

		public int LocalPlayerId;
		public DomeUnitCore LocalPlayerUnit;
		public int iBaseId;					// 场景id
		public string strResources;			// 场景包名与关卡名
		public ESceneType eSceneType;
		public byte bSmallType;				// CheckpointType
		public Vector3 bornPos;
		public float fAbsoluteHeight;		// 掉落射线起点高度
		public int iCurrPartition, iEndPartition;	// 当前波数/总波数
		public int iCurrSelfFrameNumber;	// 帧号
		public UnitDisplayManager unitDisplayManager = new UnitDisplayManager();

		// 最近一次攻击输入（技能id，0普攻/1技能，是否自动）
		public int iInputSkillId, iInputType;
		public bool isInputAuto;

		private Dictionary<int, DomeUnitCore> units = new Dictionary<int, DomeUnitCore>();

		public DomeSceneCore()
		{
			Instance = this;
		}

		public void AddUnit(DomeUnitCore unit)
		{
			units[unit.iRealId] = unit;
			if (unit.iRealId == LocalPlayerId)
			{
				LocalPlayerUnit = unit;
			}
		}

		public bool HadExistRealId(int realId)
		{
			return units.ContainsKey(realId);
		}

		public void ReceiveAttackInput(int skillId, int type, bool isAuto)
		{
			iInputSkillId = skillId;
			iInputType = type;
			isInputAuto = isAuto;
		}

		/// <summary>
		/// 离本地玩家最近的活着的首领，没有则 null
		/// </summary>
		public DomeUnitCore NearestBoss
		{
			get
			{
				DomeUnitCore nearest = null;
				float best = Mathf.Infinity;
				foreach (DomeUnitCore unit in units.Values)
				{
					if (unit.isDead || unit.uType != EUnitType.EMonster || unit.iSmallType != (int)EMonsterType.EBoss)
					{
						continue;
					}
					float dist = LocalPlayerUnit != null ? Vector3.Distance(unit.Transform.position, LocalPlayerUnit.Transform.position) : 0f;
					if (nearest == null || dist < best)
					{
						nearest = unit;
						best = dist;
					}
				}
				return nearest;
			}
		}
	}

	/// <summary>
	/// 战斗单位列表
	/// </summary>
	public class FightManager
	{
		public static FightManager Instance = new FightManager();

		public LinkedList<DomeUnitCore> Actors = new LinkedList<DomeUnitCore>();

		/// <summary>
		/// 替身没有技能射程表：min/max 保持调用方的值
		/// </summary>
		public void GetSkillRange(int skillId, ref float min, ref float max)
		{
		}
	}

	/// <summary>
	/// 头顶显示（名字、血条）的观察者
	/// </summary>
	public class UnitDisplayManager
	{
		public Transform Viewer;

		public void SetViewer(Transform viewer)
		{
			Viewer = viewer;
		}
	}

	/// <summary>
	/// 特效播放：不渲染，不做任何事
	/// </summary>
	public class VisualManager
	{
		public static VisualManager Instance = new VisualManager();

		public void PlayEffectBundle(Transform root, Transform[] bones, int visualId, VisualType type, float scale)
		{
		}
	}
}
