using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 怪物模板与各场景的刷怪点
/// </summary>
public class MonsterManager
{
	private Dictionary<int, BaseMonster> allMonsters = new Dictionary<int, BaseMonster>();

	//场景id -> 该场景的刷怪点
	private Dictionary<int, List<SceneMonster>> sceneMonsters = new Dictionary<int, List<SceneMonster>>();

	public void LoadAllMonsterFromDat()
	{
		LoadBaseMonster();
		LoadSceneMonster();
	}

	public BaseMonster GetMonster(int template_id)
	{
		BaseMonster monster;
		allMonsters.TryGetValue(template_id, out monster);
		return monster;
	}

	public List<SceneMonster> GetSceneMonsters(int scene_id)
	{
		List<SceneMonster> list;
		if (!sceneMonsters.TryGetValue(scene_id, out list))
		{
			list = new List<SceneMonster>();
		}
		return list;
	}

	/// <summary>
	/// ti_guaiwu.dat：Short 行数，每行
	/// Int iTemplateID · Byte Type(EMonsterType) · String strName · String strIcon · String strModel · Int iLevel ·
	/// Byte isHaveSlowMotion(1 有) · Int iCamp · Int iBlindVisual · Int iBornVisual · Int iBornAction · Int iHitVisual ·
	/// Int iNormalDeathVisual · Int iCritDeathVisual · String strAiScript · String iEvent("id|id") · String strDes ·
	/// Float fScale · Float fVisualScale · Short 皮肤颜色 R · G · B · A(0..255) · String strSkinTex · String 技能("id|id") ·
	/// Int iMaxHp · Int iMaxEnergy · Int fRecoveryHp · Int fRecoveryEnergy · Int iAttack · Int iDefense · Int fAttackInterval ·
	/// Int fMoveSpeed · Int iPoFang · Int iHit · Int iDodge · Int iCrit · Int fAttackRecHp · Int fAttackRecEnergy ·
	/// Int iTenacity · Int fCritHurtRate · Int fReduceSkillCold · Int fHarmAddRate · Int fHarmRedRate · Int iUpdateExperience ·
	/// Int iMaxArmor · Float fArmorRecovery · Int iDodgeNeed · Int iCritNeed · Int iDefenseNeed · Float fAlertRange ·
	/// Float fChaseRange · String 掉落("战斗帧数,奖励id|…"，ti_jiangli 的奖励id)
	/// </summary>
	private void LoadBaseMonster()
	{
		allMonsters.Clear();
		FileIO file = new FileIO("ti_guaiwu.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_guaiwu count = " + count);
				for (int i = 0; i < count; i++)
				{
					BaseMonster m = new BaseMonster();
					m.iTemplateID = file.GetInt();
					m.Type = (ComponentEngine.EMonsterType)file.GetByte();
					m.strName = file.GetString();
					m.strIcon = file.GetString();
					m.strModel = file.GetString();
					m.iLevel = file.GetInt();
					m.isHaveSlowMotion = file.GetByte() == 1;
					m.iCamp = file.GetInt();
					m.iBlindVisual = file.GetInt();
					m.iBornVisual = file.GetInt();
					m.iBornAction = file.GetInt();
					m.iHitVisual = file.GetInt();
					m.iNormalDeathVisual = file.GetInt();
					m.iCritDeathVisual = file.GetInt();
					m.strAiScript = file.GetString();
					m.iEvent = ParseIds(file.GetString());
					m.strDes = file.GetString();
					m.fScale = file.GetFloat();
					m.fVisualScale = file.GetFloat();
					m.skilColor = ReadColor(file);
					m.strSkinTex = file.GetString();
					m.SetSkill(file.GetString());
					m.iMaxHp = file.GetInt();
					m.iMaxEnergy = file.GetInt();
					m.fRecoveryHp = file.GetInt();
					m.fRecoveryEnergy = file.GetInt();
					m.iAttack = file.GetInt();
					m.iDefense = file.GetInt();
					m.fAttackInterval = file.GetInt();
					m.fMoveSpeed = file.GetInt();
					m.iPoFang = file.GetInt();
					m.iHit = file.GetInt();
					m.iDodge = file.GetInt();
					m.iCrit = file.GetInt();
					m.fAttackRecHp = file.GetInt();
					m.fAttackRecEnergy = file.GetInt();
					m.iTenacity = file.GetInt();
					m.fCritHurtRate = file.GetInt();
					m.fReduceSkillCold = file.GetInt();
					m.fHarmAddRate = file.GetInt();
					m.fHarmRedRate = file.GetInt();
					m.iUpdateExperience = file.GetInt();
					m.iMaxArmor = file.GetInt();
					m.fArmorRecovery = file.GetFloat();
					m.iDodgeNeed = file.GetInt();
					m.iCritNeed = file.GetInt();
					m.iDefenseNeed = file.GetInt();
					m.fAlertRange = file.GetFloat();
					m.fChaseRange = file.GetFloat();
					m.SetDropData(file.GetString());
					allMonsters[m.iTemplateID] = m;
				}
			}
			catch (Exception e)
			{
				Debuger.LogError(e.ToString());
			}
			file.Close();
		}
	}

	/// <summary>
	/// ti_guaiwu_changjing.dat：Short 行数，每行
	/// Int 场景id · Int iMonster(怪物身份id，即单位id，场景内唯一) · String strName(空则用模板名) · Int iTemplateId ·
	/// Int iPartition(第几波) · Int iSerialNumber · Float bornPos x · y · z · Float dir(正前方) x · y · z · String strEvent ·
	/// String strAiScript(空则用模板的) · String strPatrol(巡逻点 "x,y,z|…"，空为不巡逻) · Int iRefreshTime ·
	/// Float iRefreshInter · Byte isPartitionBoss(1 是)
	/// </summary>
	private void LoadSceneMonster()
	{
		sceneMonsters.Clear();
		FileIO file = new FileIO("ti_guaiwu_changjing.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				Debuger.Log("ti_guaiwu_changjing count = " + count);
				for (int i = 0; i < count; i++)
				{
					int scene_id = file.GetInt();
					SceneMonster m = new SceneMonster();
					m.iMonster = file.GetInt();
					m.strName = file.GetString();
					m.iTemplateId = file.GetInt();
					m.iPartition = file.GetInt();
					m.iSerialNumber = file.GetInt();
					m.bornPos = ReadVector3(file);
					m.dir = ReadVector3(file);
					m.strEvent = file.GetString();
					m.strAiScript = file.GetString();
					m.strPatrol = file.GetString();
					m.iRefreshTime = file.GetInt();
					m.iRefreshInter = file.GetFloat();
					m.isPartitionBoss = file.GetByte() == 1;
					if (!sceneMonsters.ContainsKey(scene_id))
					{
						sceneMonsters.Add(scene_id, new List<SceneMonster>());
					}
					sceneMonsters[scene_id].Add(m);
				}
			}
			catch (Exception e)
			{
				Debuger.LogError(e.ToString());
			}
			file.Close();
		}
	}

	//三个 Float 字段：x · y · z
	public static Vector3 ReadVector3(FileIO file)
	{
		float x = file.GetFloat();
		float y = file.GetFloat();
		float z = file.GetFloat();
		return new Vector3(x, y, z);
	}

	//四个 Short 字段：R · G · B · A（0..255）
	public static Color ReadColor(FileIO file)
	{
		float r = file.GetShort();
		float g = file.GetShort();
		float b = file.GetShort();
		float a = file.GetShort();
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	//"id|id"，不是整数的项跳过
	public static int[] ParseIds(string str)
	{
		List<int> ids = new List<int>();
		foreach (string s in str.Split('|'))
		{
			int id;
			if (int.TryParse(s, out id))
			{
				ids.Add(id);
			}
		}
		return ids.ToArray();
	}

	//"x,y,z|x,y,z"，空串或没有合法点时为 null
	public static Vector3[] ParsePoints(string str)
	{
		List<Vector3> points = new List<Vector3>();
		foreach (string s in str.Split('|'))
		{
			string[] v = s.Split(',');
			float x, y, z;
			if (v.Length == 3
				&& float.TryParse(v[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
				&& float.TryParse(v[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y)
				&& float.TryParse(v[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out z))
			{
				points.Add(new Vector3(x, y, z));
			}
		}
		return points.Count > 0 ? points.ToArray() : null;
	}
}
