/*
 * Loads the skill table and the visual-effect lookup from data files and answers lookups on them.
 * LoadSkillInfosFromDat must run before the getters. GetStrenNeedAndPro fills a SkillItem's
 * current-level description and use cost, plus the next level's cost and text, which SkillGUI
 * relies on for its level-up checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能表：技能基础数据、各级强化数据、视效对照
/// </summary>
public class SkillManager
{
	/// <summary>
	/// Keyed by skill id; a repeated id in the file overwrites the earlier row.
	/// </summary>
	private Dictionary<int, BaseSkill> allSkills = new Dictionary<int, BaseSkill>();
	/// <summary>
	/// One entry per (skill id, level) row, searched linearly; if rows repeat, the first match
	/// wins.
	/// </summary>
	private List<SkillStrenData> allStrenData = new List<SkillStrenData>();
	private Dictionary<int, int> visualEffects = new Dictionary<int, int>();

	public void LoadSkillInfosFromDat()
	{
		allSkills.Clear();
		allStrenData.Clear();
		// ti_jineng.dat 两段：
		// 1) Short 技能数，每行 Int 技能Id · String 名字 · String 图标 · String 高亮图标 · String 灰色图标 ·
		//    String 描述 · Byte 进阶技能(1/0) · Float 冷却秒数
		// 2) Short 等级行数，每行 Int 技能Id · Int 等级 · String 升到该级的消耗 "物品Id,数量" ·
		//    String 使用消耗 "物品Id[,数量]"(~ 为无) · String 该级描述 · String 需求描述
		FileIO file = new FileIO("ti_jineng.dat", true);
		if (file.CheckFile())
		{
			// A read error stops parsing at that row but keeps the rows already stored, and the
			// file is still closed afterwards.
			try
			{
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					BaseSkill skill = new BaseSkill();
					skill.iSkillId = file.GetInt();
					skill.strName = file.GetString();
					skill.strIcon = file.GetString();
					skill.strDownTex = file.GetString();
					skill.strUpTex = file.GetString();
					skill.strDes = file.GetString();
					skill.isLevelUpSkill = file.GetByte() == 1;
					skill.fColdTime = file.GetFloat();
					allSkills[skill.iSkillId] = skill;
				}
				count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					SkillStrenData data = new SkillStrenData();
					data.iSkillId = file.GetInt();
					data.iLevel = file.GetInt();
					data.levelUpNeed = new UpNeed();
					data.levelUpNeed.InitGoods(file.GetString());
					data.InitUseGood(file.GetString());
					data.strDes = file.GetString();
					data.strNeed = file.GetString();
					allStrenData.Add(data);
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}

		// The effect map is cleared and reloaded on its own, so a broken skill file does not stop
		// it from loading.
		visualEffects.Clear();
		// ti_shixiao.dat：Short 行数，每行 Int 配置视效Id · Int 特效Id
		file = new FileIO("ti_shixiao.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					int id = file.GetInt();
					visualEffects[id] = file.GetInt();
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}
	}

	public BaseSkill GetBaseSkill(int skillId)
	{
		BaseSkill skill;
		allSkills.TryGetValue(skillId, out skill);
		return skill;
	}

	private SkillStrenData GetStrenData(int skillId, int level)
	{
		return allStrenData.Find(d => d.iSkillId == skillId && d.iLevel == level);
	}

	/// <summary>
	/// 填写技能当前等级的描述与使用消耗、下一级升级需求与描述
	/// </summary>
	public void GetStrenNeedAndPro(ref SkillItem skill, bool withCurr)
	{
		// The current-level fields keep their old values when the table has no row for the current
		// level.
		SkillStrenData curr = GetStrenData(skill.iBaseSkillID, skill.iCurrLevel);
		if (curr != null)
		{
			skill.strDes = curr.strDes;
			skill.useNeed = curr.useNeed;
		}
		SkillStrenData next = GetStrenData(skill.iBaseSkillID, skill.iCurrLevel + 1);
		// No row for level+1 means max level: existLevelUpData becomes false, levelUpNeed null and
		// the next text empty; for example, a skill at level 5 with rows up to 5 stops there.
		skill.existLevelUpData = next != null;
		skill.levelUpNeed = next != null ? next.levelUpNeed : null;
		skill.strNextDes = next != null ? next.strDes : string.Empty;
		skill.iNexNeedGold = 0;
		// iNexNeedGold is set only when the next cost item has prop id 2; otherwise it stays 0.
		if (next != null && next.levelUpNeed.goods != null && next.levelUpNeed.goods.iPropId == 2)
		{
			skill.iNexNeedGold = next.levelUpNeed.goods.NeedCount;
		}
	}

	/// <summary>
	/// 配置视效Id 对应的特效Id；表中没有时原样返回
	/// </summary>
	public int GetVisualEffect(int visualId)
	{
		int effect;
		// Ids missing from the map pass through unchanged; for example, 40 with no row returns 40.
		if (visualEffects.TryGetValue(visualId, out effect))
		{
			return effect;
		}
		return visualId;
	}
}
