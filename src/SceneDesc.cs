/*
 * Holds one scene's configuration and turns its '|'-separated text fields into typed values.
 * Entries that fail to parse are skipped without stopping the load. SetCondition resolves ids
 * against the static Conditions table, so that table has to be filled before any scene is parsed.
 * GetLoginTips later picks one parsed tip at random.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ComponentEngine;

public class Scene {
	public Scene(){
	}
	public int iSceneID;
	//大类型
	public ESceneType iBigType;
	//小类型
	public byte iSmallType;

	public int iChapter;
	public string strName;
	//场景名称，代表具体场景	
	public string strTag;
	public string strResource;
	//场景图标
	public string strIcon;
	//背景音乐
	public string strBgMusic;
	//特殊
	public string strSpMusic;
	//播放模式： 0- 循环播放， 1- 播放背景着乐和环境音一遍，其他时间播放战斗音乐	
	public byte musicMode;
	//循环播放间隔
	public float fMusicInterval;
	public float fCameraAngle;
	public float fCameraDist;
	public float fCameraHeight;
	public float fBossCameraAngle;
	public float fBossCameraDist;
	public float fBossCameraHeight;
	//入场镜头特写ID
	public int iJingtouTexie;
	//起始分区
	public int iStartPartition;
	//结束分区
	public int iEndPartition;
	public Vector3 bornPos;
	public Vector3 bornDir;
	public string strDes;
	//需要体力
	public int iNeedTili;
	//需要战斗力
	public int iNeedPower;
	public List<int> loginTips = null;
	//完成条件
	public BaseCondition[] finishCondition = null;
	//失败条件
	public BaseCondition faiedCondition = null;
	public int iApp;
	//通关用时
	public int iCompleteTime;
	//怪物一波出完的时间
	public float fBornMonsterDuration;
	//首次通关奖励
	public RewardInfo firstCompleteReward;
	//掉落奖励
	public RewardInfo dropReward;
	//通关奖励
	public RewardInfo completeReward;
	//复活次数
	public int iReliveTime;
	//复活消耗
	public int iReliveConsume;

	public int iRegenTime;
	//场景魔法球技能id
	public int iMagicSkillId;

	public	float fCameraThreshhold = 0.3f;
	public	float fCameraIntensity = 0.41f;
	public	float fCameraBlurSize = 2f;
	public	bool  IsShowWarnEffect = true;
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the index is always valid. For
	/// example, the list [7, 9] yields tip id 7 or 9 before the id goes to ChooseFubenGUI.GetTips.
	/// </summary>
	public string GetLoginTips() {
		if(loginTips != null && loginTips.Count > 0) {
			int rand = UnityEngine.Random.Range(0, loginTips.Count);
			rand = loginTips[rand];
			return ChooseFubenGUI.GetTips(rand);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Replaces any earlier list. The input '3|5|x' yields [3, 5] because the unparsable entry is
	/// caught and dropped.
	/// </summary>
	public void SetLoginTips(string tips) {
		loginTips = new List<int>();
		string[] strTips = tips.Split('|');
		if(strTips == null || strTips.Length < 1) return; 
		foreach(string strtip in strTips) {
			try {
				loginTips.Add(int.Parse(strtip));
			}catch(Exception e){
			}
		}
	}

	public static Dictionary<int,BaseCondition> Conditions = null;

	//condition or的关系 calc_parm， 格式：条件ID
	public void SetCondition(string str_condition, int failed_condition) {
		// Unknown ids are left out without error. The conditions found are the dictionary's own
		// instances, shared by every scene that lists the same id.
		List<BaseCondition> conditions = new List<BaseCondition>();
		string[] strconds = str_condition.Split('|');
		if(strconds != null && strconds.Length >= 1) {
			foreach(string strcond in strconds) {
				if(strcond == null) continue;
					try{
						int cond = int.Parse(strcond);
						 //条件配置ID
						 if(Conditions.ContainsKey(cond)) {
						 	conditions.Add(Conditions[cond]);
						 }
					}catch(Exception e){
					}
			}
			finishCondition = conditions.ToArray();
		}
		//失败条件
		if(failed_condition > 0 && Conditions.ContainsKey(failed_condition)) {
				faiedCondition = Conditions[ failed_condition];
		}
	}
	public void SetCameraEffect(string effect) {
		if(effect == null) return;
		string[] cam_effect = effect.Split('|');
		// Needs at least three parts: '0.5|0.6|3' sets threshold, intensity and blur in that
		// order. A parse error stops at that field, so fields before it keep their new values and
		// the rest keep defaults.
		if(cam_effect.Length > 2) {
			try {
				fCameraThreshhold = float.Parse(cam_effect[0]);
				fCameraIntensity = float.Parse(cam_effect[1]);
				fCameraBlurSize = float.Parse(cam_effect[2]);				
			} catch (Exception e) {
				
			}
		}
		
	}
};

public class SceneAward {
	public SceneAward(){
	}
	public int iScene;
	public int iFirstAward;
	public int iCompleteAward;
	public int iDropAward;
}
