using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 塔模板与各场景的塔
/// </summary>
public class TowerManager
{
	private Dictionary<int, BaseTower> allTowers = new Dictionary<int, BaseTower>();

	//场景id -> 该场景的塔
	private Dictionary<int, List<SceneTower>> sceneTowers = new Dictionary<int, List<SceneTower>>();

	public BaseTower GetTower(int template_id)
	{
		BaseTower tower;
		allTowers.TryGetValue(template_id, out tower);
		return tower;
	}

	public List<SceneTower> GetSceneTowers(int scene_id)
	{
		List<SceneTower> list;
		if (!sceneTowers.TryGetValue(scene_id, out list))
		{
			list = new List<SceneTower>();
		}
		return list;
	}

	/// <summary>
	/// ti_ta.dat 两段，各以 Short 行数开头。
	/// 塔模板，每行：Int iTemplateID · Byte Type(EMonsterType) · String strName · Int iCamp · Int iBlindVisual · Int iHitVisual ·
	/// String strModel · Int iBornVisual · Int iNormalDeathVisual · Int iCritDeathVisual · String strAiScript · Float fScale ·
	/// Float fVisualScale · Short 皮肤颜色 R · G · B · A(0..255) · String strSkinTex · String 技能("id|id") · Int iMaxHp ·
	/// Int iMaxEnergy · Int fRecoveryHp · Int fRecoveryEnergy · Int iAttack · Int iDefense · Int fAttackInterval · Int iPoFang ·
	/// Int iHit · Int iDodge · Int iCrit · Int fAttackRecHp · Int fAttackRecEnergy · Int iTenacity · Int fCritHurtRate ·
	/// Int fReduceSkillCold · Int fHarmAddRate · Int fHarmRedRate · Int iUpdateExperience · Int iMaxArmor · Float fArmorRecovery ·
	/// Int iDodgeNeed · Int iCritNeed · Int iDefenseNeed · Float fAlertRange · Float fChaseRange · Byte showName(1 显示) ·
	/// Int fMoveSpeed(0 用默认值)
	/// 场景的塔，每行：Int iSceneId · Int iTemplateId · Int iGuid(单位id，场景内唯一) · Float bornPos x · y · z ·
	/// Float bornDir(正前方) x · y · z · Float fScale · String 巡逻点("x,y,z|…"，空为没有)
	/// </summary>
	public void LoadAllTowerFromDat()
	{
		allTowers.Clear();
		sceneTowers.Clear();
		FileIO file = new FileIO("ti_ta.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_ta count = " + count);
				for (int i = 0; i < count; i++)
				{
					BaseTower t = new BaseTower();
					t.iTemplateID = file.GetInt();
					t.Type = (ComponentEngine.EMonsterType)file.GetByte();
					t.strName = file.GetString();
					t.iCamp = file.GetInt();
					t.iBlindVisual = file.GetInt();
					t.iHitVisual = file.GetInt();
					t.strModel = file.GetString();
					t.iBornVisual = file.GetInt();
					t.iNormalDeathVisual = file.GetInt();
					t.iCritDeathVisual = file.GetInt();
					t.strAiScript = file.GetString();
					t.fScale = file.GetFloat();
					t.fVisualScale = file.GetFloat();
					t.skilColor = MonsterManager.ReadColor(file);
					t.strSkinTex = file.GetString();
					t.skills = MonsterManager.ParseIds(file.GetString());
					t.iMaxHp = file.GetInt();
					t.iMaxEnergy = file.GetInt();
					t.fRecoveryHp = file.GetInt();
					t.fRecoveryEnergy = file.GetInt();
					t.iAttack = file.GetInt();
					t.iDefense = file.GetInt();
					t.fAttackInterval = file.GetInt();
					t.iPoFang = file.GetInt();
					t.iHit = file.GetInt();
					t.iDodge = file.GetInt();
					t.iCrit = file.GetInt();
					t.fAttackRecHp = file.GetInt();
					t.fAttackRecEnergy = file.GetInt();
					t.iTenacity = file.GetInt();
					t.fCritHurtRate = file.GetInt();
					t.fReduceSkillCold = file.GetInt();
					t.fHarmAddRate = file.GetInt();
					t.fHarmRedRate = file.GetInt();
					t.iUpdateExperience = file.GetInt();
					t.iMaxArmor = file.GetInt();
					t.fArmorRecovery = file.GetFloat();
					t.iDodgeNeed = file.GetInt();
					t.iCritNeed = file.GetInt();
					t.iDefenseNeed = file.GetInt();
					t.fAlertRange = file.GetFloat();
					t.fChaseRange = file.GetFloat();
					t.showName = file.GetByte() == 1;
					int speed = file.GetInt();
					if (speed > 0)
					{
						t.fMoveSpeed = speed;
					}
					allTowers[t.iTemplateID] = t;
				}

				count = file.GetShort();
				Debuger.Log("ti_ta scene count = " + count);
				for (int i = 0; i < count; i++)
				{
					SceneTower t = new SceneTower();
					t.iSceneId = file.GetInt();
					t.iTemplateId = file.GetInt();
					t.iGuid = file.GetInt();
					t.bornPos = MonsterManager.ReadVector3(file);
					t.bornDir = MonsterManager.ReadVector3(file);
					t.fScale = file.GetFloat();
					t.navigate_points = MonsterManager.ParsePoints(file.GetString());
					if (!sceneTowers.ContainsKey(t.iSceneId))
					{
						sceneTowers.Add(t.iSceneId, new List<SceneTower>());
					}
					sceneTowers[t.iSceneId].Add(t);
				}
			}
			catch (Exception e)
			{
				Debuger.LogError(e.ToString());
			}
			file.Close();
		}
	}
}
