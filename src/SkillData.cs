/*
 * Builds the UI-side record of one skill from its BaseSkill configuration and can copy that
 * record. The constructor looks the skill up through Control.skillManager and fills in the name,
 * icon paths, description, cooldown and advanced flag. Level-up data, lock state and textures are
 * left for the caller to set.
 */
using UnityEngine;
public class SkillItem
{
	public int iBaseSkillID;
	//技能Id	
	public int iTargetSkill = 0;
	// 天赋加成技能ID
	public int iType = 0;
	// 角色技能1（普通必杀）2（主动天赋）3被动天赋，4进阶天赋1，5进阶天赋2
	public int	iCurrLevel;
	//技能等级
	public Texture2D texPicture;
	//技能图标
	public string strIcon;
	//图标路径
	public string strDownTex;
	//高亮图标路径	技能颜色图标	用于技能栏
	public string strUpTex;
	//普通图标路径	技能灰色图标	用于技能见面
	public Texture2D up_tex;
	public Texture2D down_tex;
	public string strDes;
	//技能文字说明
	public string strName;
	//技能名称
	public string strNextDes;
	//下一级技能文字说明
	public int iNexNeedGold;
	//升级滴金币
	public int iPosition;
	//天赋技能的位置，目前接受的值（1，2，3，4，5	对应天赋树上技能图标的位置）
	public bool isNormalSkill = false;
	//是否是普通技能
	public string strGet=string.Empty;		//获取方式
	public bool isLock=true;				//是否锁定
	
	public string strOrigionWeapon;//解锁时对应的武器
	public string strUnLockTip;//解锁文本提示
	public int iState;//技能的状态值 0.Normal,1.ColdTime,2.Disable,3.NoUse	
	public float fColdTime;		
	public Texture grayTexPicture;
	public	bool	existLevelUpData;//有无升级数据
	public	bool	canLevelUp;//可否升级
	public	UpNeed	toGetNeed;//解锁所需
	public	UpNeed	levelUpNeed;	//升级所须
	public	Goods	useNeed;		//使用所须
	public bool isLevelUpSkill = false;//是否是进阶技能
	/// <summary>
	/// If the id is not configured, only iBaseSkillID is set, and iCurrLevel stays 0 even when a
	/// level was passed.
	/// </summary>
	public	SkillItem(int skillId, int level = 0) {
		this.iBaseSkillID = skillId;
		BaseSkill skill = Control.skillManager.GetBaseSkill(iBaseSkillID);
		if(skill == null) return;
		this.fColdTime = skill.fColdTime;
		strName = skill.strName;
		strIcon = skill.strIcon;
		strUpTex = skill.strUpTex;
		strDownTex = skill.strDownTex;
		strDes = skill.strDes;
		iCurrLevel = level;
		this.isLevelUpSkill = skill.isLevelUpSkill;
	}
	
	/// <summary>
	/// The constructor runs first with level 0. The object initializer then overwrites the
	/// looked-up fields with the source's values, so the copy matches the source even if the
	/// configuration differs. The texture fields point at the same textures as the source.
	/// </summary>
	public static SkillItem Clone(SkillItem skill) {
		if(skill == null) return null;
		return new SkillItem(skill.iBaseSkillID, 0) {
			iTargetSkill = skill.iTargetSkill,
			iType = skill.iType,	//技能分类
			iCurrLevel = skill.iCurrLevel,
			texPicture = skill.texPicture,
			strIcon = skill.strIcon,
			strDownTex = skill.strDownTex,
			strUpTex = skill.strUpTex,
			up_tex = skill.up_tex,
			down_tex = skill.down_tex,
			strDes = skill.strDes,
			strName = skill.strName,
			strNextDes = skill.strNextDes,
			iNexNeedGold = skill.iNexNeedGold,
			iPosition = skill.iPosition,
			isNormalSkill = skill.isNormalSkill,
			strOrigionWeapon = skill.strOrigionWeapon,
			strUnLockTip = skill.strUnLockTip,
			iState = skill.iState,
			fColdTime = skill.fColdTime,
			grayTexPicture = skill.grayTexPicture,
			existLevelUpData = skill.existLevelUpData,
			canLevelUp = skill.canLevelUp,
			toGetNeed = skill.toGetNeed,
			useNeed = skill.useNeed,
			levelUpNeed = skill.levelUpNeed,
			strGet = skill.strGet,
			isLock = skill.isLock,
			isLevelUpSkill = skill.isLevelUpSkill,
		};
	}
};

public class SkillColdState {
	public float fRecordProgress;
	public float fRecordColdTime;
};
