/*
 * Holds the player's stats, weapons and starting data. Experience, level, HP, attack, defense and
 * HP recovery are stored combined with a per-instance random key, and their properties undo it, so
 * those private fields never hold the plain value. Setting Level also reports to the achievement
 * check and to statistics. The Init methods parse starting props and scenes from strings, and
 * CreateRecordProps, CreateRecordFashion and InitScene then apply them to a new save.
 */
using UnityEngine;
using System.Collections.Generic;
using ComponentEngine;

using System;

public class Player
{
	public const int SKILL_COUNT = 5;
	public const int MagicSkilIndex = 4; //魔法技能Index
	public const int DodgeSkilIndex = 3; //闪躲技能Index

	private int iEuqipTotalScore;
	public int iActorId;
	public string strName;
	public string strBaseModel;
	public string strPhoto=string.Empty;//玩家头像地址
	public float fScale;
	
	public Fashion mainWeapon;
	public Fashion minorWeapon; //副武器
	
	private Dictionary<int,int> strInitProp;//保存初始化的物品
	public string strInitEquip; 
	private List<int> strInitScene;

	/// <summary>
	/// Key combined with the stored stats; it must be set before any of those properties is
	/// written, since a value stored under one key reads back wrong under another.
	/// </summary>
	private int RandomIntValue=0;
	private int RandomFloatValue=0;
	
	private int iCurExperience;
	private int iUpdateExperience;
	
	private int iLevel;	
	private int iMaxHP;
	public int iMaxEnergy;
    private int fRecoveryHp;
	public int fRecoveryEnergy;
	private int iAttack;
	private int iDefense;
		
	public int fAttackInterval; //攻击速度		
	public int fMoveSpeed; //移动速度
	
	public int iPoFang; //额外穿透值
	public int iHit; //命中
	public int iDodge; //闪避
	public int iCrit; //暴击
	public int fAttackRecHp; //攻击回血
	public int fAttackRecEnergy; //攻击回蓝
	public int iTenacity; //韧性
	public int fCritHurtRate; //暴击伤害率
	public int fReduceSkillCold; //技能冷却缩减
	public int fHarmAddRate; //伤害加成比例
	public int fHarmRedRate; //伤害减免比例
	public int iMaxArmor; //最大护甲
	public float fArmorRecovery; //护甲回复速度(护体真气的回复速度)
	public int iDodgeNeed; //闪避指定等级需要的属性
	public int iCritNeed; //暴击指定等级需要的属性
	public int iDefenseNeed; //防御指定等级需要的属性

	public float fAlertRange;//警惕范围
	public float fChaseRange;//追击范围

	public int fZeroSkillCold;//0级技能冷却时间

	public Dictionary<string,CharacterElement> elements;//玩家隶属的元素的集合
	
	public Player()
	{
		iActorId=60000001;
		// Drawn before the property writes below for that reason; Random.Range with int bounds
		// never returns int.MaxValue.
		RandomIntValue=UnityEngine.Random.Range(1,int.MaxValue);
		RandomFloatValue=UnityEngine.Random.Range(1,10000);
		RecoveryHP=0;
		Defense = 0;
		MaxHP = 0;
		Attack = 0;
		// Because this goes through the setter, it also reports level 1 to the achievement check
		// and statistics.
		Level = 1;
		CurExperience = 0;
		UpdateExperience = 0;
		elements=new Dictionary<string, CharacterElement>();
	}
	
	public int EuqipTotalScore
	{
		get{return iEuqipTotalScore;}
		set{iEuqipTotalScore=value;}
	}	
    public int CurExperience
	{
		// XOR with the same key twice restores the value: storing 5 under key 12 keeps 9, and 9
		// XOR 12 reads back 5.
		get{return iCurExperience^RandomIntValue;}
        set { iCurExperience = value ^ RandomIntValue; }
	}	
	public int UpdateExperience
	{
		get{return iUpdateExperience^RandomIntValue;}
		set{iUpdateExperience=value^RandomIntValue;}
	}
	
	
	
	public int Defense
	{
		// Defense and RecoveryHP use add and subtract instead of XOR; the pair still gives back
		// the value that was set.
		get{return iDefense-RandomIntValue;}
		set{iDefense=value+RandomIntValue;}
	}
	
	public int MaxHP
	{
		get{return iMaxHP^RandomIntValue;}
        set { iMaxHP = value ^ RandomIntValue; }
	}
	
	public int Attack
	{
		get{return iAttack^RandomIntValue;}
        set { iAttack = value ^ RandomIntValue; }
	}	
	
    public int RecoveryHP
	{
		get{return fRecoveryHp-RandomIntValue;}
        set { fRecoveryHp = value + RandomIntValue;}
	}
	
	public int Level
	{
		get{return iLevel^RandomIntValue;}
        set
        {
            iLevel = value ^ RandomIntValue;
            // Passes the plain level, not the stored one.
            RewardManager.CheckAchieveMiisionCondition(AchievementType.EPlayerLevel, value);
            Statistics.SetLevel(value);
        }
	}
	
	public void UnEquipWeapon(Fashion weapon)
	{
		// Removing the minor weapon just clears it; removing the main one promotes the minor
		// weapon. A weapon in neither slot changes nothing.
		if(minorWeapon == weapon)
		{
			minorWeapon = null;
			return;
		}
		if(mainWeapon == weapon)
		{
			mainWeapon = minorWeapon;
			minorWeapon = null;
		}
	}
	public void EquipWeapon(Fashion weapon)
	{
		if(weapon == null)return;
		if(mainWeapon == weapon || minorWeapon == weapon)
		{
			return;
		}
		// A new weapon always becomes main; the old main moves to minor, and the previous minor
		// leaves both slots.
		if(mainWeapon != null)
		{
			Fashion tempWeapon = mainWeapon;
			mainWeapon = weapon;
			minorWeapon = tempWeapon;
			return;
		}
		mainWeapon = weapon;
	}
	public void CreateRecordProps()
	{
        // Existing prop save data is deleted first, so this builds a fresh inventory.
        PropsManager.DelSaveData();
		if(strInitProp != null)
		{
			foreach(KeyValuePair<int,int> props in strInitProp)
			{
                // Ids below 1000 are currencies: 1 sets Ingot, 2 sets Coins, and other small ids
                // are ignored. For example, {2:500, 1001:3} sets 500 coins and creates 3 of prop
                // 1001.
                if (props.Key < 1000)
                {
                    switch (props.Key)
                    {
                        case 1:
                            PlayerManager.currRecord.Ingot = props.Value;
                            break;
                        case 2:
                            PlayerManager.currRecord.Coins = props.Value;
                            break;
                    }
                    continue;
                }
                PropsManager.HandleGetProps(PropsManager.CreateProps(props.Key, props.Value));
			}
		}
	}
	public void CreateRecordFashion()
	{
		// Each '|' entry must hold four ','-separated numbers; an entry that is short or fails to
		// parse is skipped by the catch.
		string[] equips=strInitEquip.Split(new char[]{'|'});
		if(equips==null)return;
		for(int i=0;i<equips.Length;i++)
		{
			string[] equip=equips[i].Split(new char[]{','});
			if(equip==null)continue;
		    try
	        {
				FashionManagr.HandleGetFashion((EFashionType)int.Parse(equip[0]),byte.Parse(equip[1]),true,int.Parse(equip[2]),int.Parse(equip[3]));
			}
			catch(Exception e)
			{
				
			}
		}
	}
	public void InitPropData(string prop)
	{
		string[] props=prop.Split(new char[]{'|'});
		if(props==null)return;
		// Duplicates are summed: "1,100|1001,2|1,50" gives {1:150, 1001:2}; entries with fewer
		// than two fields throw and are skipped.
		strInitProp=new Dictionary<int, int>();
		for(int i=0;i<props.Length;i++)
		{
			string[] temp=props[i].Split(new char[]{','});
			if(temp==null)continue;
		    try
	        {
                int key = int.Parse(temp[0]);
                int value = int.Parse(temp[1]);
                if (strInitProp.ContainsKey(key))
                {
                    strInitProp[key] += value;
                    continue;
                }
		    	strInitProp.Add(key, value);
			}
			catch(Exception e)
			{
				
			}
		}
	}
	public void InitSceneData(string scene)
	{
		// A ','-separated list of scene ids; any id that fails to parse is skipped.
		string[] strs=scene.Split(new char[]{','});
		if(strs==null)return;
		strInitScene=new List<int>();
		for(int i=0;i<strs.Length;i++)
		{
			try
	        {
				strInitScene.Add(int.Parse(strs[i]));
			}
			catch(Exception e)
			{
				
			}
		}
	}
	public void InitScene()
	{
		// Does nothing until InitSceneData has run.
		if(strInitScene!=null)
		{
			foreach(int id in strInitScene)
			{
				ChooseFubenGUI.InitSceneApp(id,0);
			}
		}
	}
}
