/*
 * Holds one monster template's display, combat and AI settings as public fields, plus two parsers
 * that turn config strings into skill IDs and a drop schedule. SetSkill fills skills from a '|'
 * list. SetDropData fills dropData from '|' entries of 'key,id' pairs, and GetDropId later
 * searches that map for a given time, so SetDropData must run first or GetDropId returns -1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 场景里的怪物
/// </summary>
/// 
public class BaseMonster
{
	public int iTemplateID;					// ID
	public ComponentEngine.EMonsterType Type;		// Type
	public string strName;					// Name
	public string strIcon;					// 头像
	public string strModel;					// Prefab
	public int iLevel;						// 等级
	public bool isHaveSlowMotion;                // 是否有被击杀时有慢动作
	public int iCamp;                        // 阵营
	public int iBlindVisual;					// 出场前会话
	public int iBornVisual;					// 出场会话
	public int iBornAction;					// 出场动作
	public int iHitVisual;					// 被打会话
	public int iNormalDeathVisual;			// 普通死亡
	public int iCritDeathVisual;				// 暴击死亡
	public string strAiScript;				// AI脚本
	public int[] iEvent;					// 动作携带事件
	public string strDes;					// 描述
	public float fScale;                    // 模型大小
    public float fVisualScale;              // 视角大小
    public Color skilColor;           //皮肤颜色
	public string strSkinTex;               //怪物贴图

	/// <summary>
	/// Skill IDs parsed by SetSkill; once SetSkill has run this is an empty array, not null, when
	/// nothing parsed.
	/// </summary>
	public int[] skills;
	public int iMaxHp, iMaxEnergy;			// 最大生命 最大能量
	public int fRecoveryHp, fRecoveryEnergy; // 生命恢复 能量恢复
	public int iAttack, iDefense;			// 攻击 防御
	public int fAttackInterval;				// 攻击速度
	public int fMoveSpeed;					// 移动速度
	public int iPoFang, iHit, iDodge, iCrit;   // 破防 命中 闪避 暴击
	public int fAttackRecHp, fAttackRecEnergy;	// 生命回复量 能量回复量
	public int iTenacity;					// 韧性
	public int fCritHurtRate, fReduceSkillCold; // 暴击追伤比 技能冷却缩短
	public int fHarmAddRate, fHarmRedRate;   // 增伤 减伤比
	public int iUpdateExperience;			// 怪物经验
	public int iMaxArmor;					// 最大护甲
	public float fArmorRecovery;			// 护甲回复速度
	public int iDodgeNeed;					// 闪避信念
	public int iCritNeed;					// 暴击信念
	public int iDefenseNeed;					// 防御信念
	public float fAlertRange;               //警戒范围
	public float fChaseRange;               //追击范围

    /// <summary>
    /// Maps the first field of each drop entry to a drop table ID; null until SetDropData is
    /// called.
    /// </summary>
    public Dictionary<int, int> dropData;

    public void SetSkill(string str_skill)
    {
        // Reset first so a null or fully unparsable string leaves an empty array rather than the
        // previous skills.
        skills = new int[0];
        if (str_skill == null)
        {
            return;
        }

        List<int> skill = new List<int>();
        string[] skill_ = str_skill.Split('|');
        if (skill_ == null)
        {
            return;
        }
        for (int i = 0; i < skill_.Length; ++i)
        {
            // A token that is not an integer is skipped on its own, so "3|x|7" yields {3, 7}.
            try
            {
                skill.Add(int.Parse(skill_[i]));
            }
            catch (Exception)
            { }
        }
        skills = skill.ToArray();
    }

    public void SetDropData(string drop_info)
    {
        // Rebuilt on every call, so earlier drop data is discarded.
        dropData = new Dictionary<int, int>();
        string[] drop_data = drop_info.Split('|');
        if (drop_data == null || drop_data.Length < 1)
        {
            return;
        }
        //（战斗持续帧数，掉落表ID）|（战斗持续帧数，掉落表ID）|……|（战斗持续帧数，(掉落表ID0,掉落表ID1,……,掉落表IDn)）|……
        foreach (string one_data in drop_data)
        {
            // An entry with fewer than two comma fields or a non-integer field throws and is
            // skipped; a repeated key keeps the last ID read.
            try
            {
                string[] pTemp = one_data.Split(',');
                int addTime = int.Parse(pTemp[0]);
                int dataId = int.Parse(pTemp[1]);
                if (dropData.ContainsKey(addTime))
                {
                    dropData[addTime] = dataId;
                }
                else
                {
                    dropData.Add(addTime, dataId);
                }
            }
            catch (Exception)
            { 
            }
        }
    }

    // 获得掉落表掉落物品的Id
    public int GetDropId(int curr_time)
    {
        if (dropData == null)
        {
            return -1;
        }
        // Picks the key equal to curr_time + 1, or else the largest key below it; keys under zero
        // are never chosen because drop_time starts at -1. Example: keys {0, 300, 600} with
        // curr_time 450 compare against 451, skip 600, keep 300, and return dropData[300].
        int drop_time = -1, find_time = -1;
        foreach (KeyValuePair<int, int> data in dropData)
        {
            if (data.Key == curr_time+1)
            {
                find_time = data.Key;
                break;
            }
            else if (data.Key < curr_time + 1 && data.Key > drop_time)
            {
                drop_time = data.Key;
                find_time = data.Key;
            }
        }
        
        //查找以前最近的掉落数据
        if (find_time != -1)
        {
            return dropData[find_time];
        }
        return -1;
    }
}
