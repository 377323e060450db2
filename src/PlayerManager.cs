/*
 * Holds the single save (Record) and its Player, reads the player and level tables, and turns
 * level data plus fashion bonuses into the player's attributes. LoadPlayerData must run first: it
 * creates the record and the tables that CalcPlayersAttr, LoadRecordData and SaveAllPlayerData
 * rely on. While in an instance, playerState and the fields beside it point at the spawned local
 * player; level-ups and weapon swaps snapshot stats with GetStats, recompute, then push only the
 * differences to that unit through ApplyAttrChange. Saving writes money under a per-record mask,
 * asks the other managers to save their own state, then flushes PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// 存档与玩家：存档（Record/Player）在 LoadPlayerData 中创建（必须在任务表加载之后，Player 设置等级时会检查成就）
/// </summary>
public class PlayerManager
{
	public static Record currRecord;			//唯一存档
	public static Player player;				//存档中的玩家（= currRecord.currPlayer）

	public static bool IsInFuben = false;		//是否在副本中（场景流程设置）
	public static int TotalScore;				//副本目标分数（战斗界面显示）
	public static string CurrWeaponFlag = "-1";	//主武器的待机标记

	//副本中的本地玩家（不在副本时为 null）
	public static GameObject playerGameObject;	//本地玩家模型（主城中也有）
	public static DomeUnitCore playerState;
	public static PositionComponent playerPos;
	public static CombatPartComponent playerFightAttr;

	/// <summary>
	/// A missing level yields null from GetLevelData, which CalcPlayersAttr treats as all-zero
	/// stats and ModifyExp treats as the level cap.
	/// </summary>
	private static Dictionary<int, LevelUpData> levelDatas = new Dictionary<int, LevelUpData>();	//等级 -> 等级数据

	//参与属性计算的属性（当前生命/能量随最大值变化）
	private static readonly EnumAttrType[] STAT_TYPES = {
		EnumAttrType.iMaxHp, EnumAttrType.iMaxEnergy, EnumAttrType.iAttack, EnumAttrType.iDefense,
		EnumAttrType.iPoFang, EnumAttrType.iHit, EnumAttrType.iDodge, EnumAttrType.iCrit, EnumAttrType.iTenacity,
		EnumAttrType.fRecoveryHp, EnumAttrType.fRecEnergy, EnumAttrType.fAttackInterval, EnumAttrType.fMoveSpeed,
		EnumAttrType.fAttackRecHp, EnumAttrType.fAttackRecEnergy, EnumAttrType.fCritHurtRate, EnumAttrType.fReduceSkillCold,
		EnumAttrType.fHarmAddRate, EnumAttrType.fHarmRedRate, EnumAttrType.fZeroSkillCold };

	/// <summary>
	/// 镜头跟随的玩家
	/// </summary>
	public static Transform CurrControlPlayerTrans
	{
		get { return playerGameObject != null ? playerGameObject.transform : null; }
	}

	/// <summary>
	/// 可以切换的另一把武器（副武器，有技能时）；没有时为 null
	/// </summary>
	public static Fashion CanEquipWeapon
	{
		get
		{
			if (player == null || player.minorWeapon == null)
			{
				return null;
			}
			Fashion weapon = player.minorWeapon;
			// A minor weapon with no skills is not offered, so ChangeEquipWeapon returns early for
			// it.
			return weapon.equipSkills != null && weapon.equipSkills.Length > 0 ? weapon : null;
		}
	}

	#region 读表
	/// <summary>
	/// 创建存档对象并读入玩家表与等级表。
	/// 玩家表 ti_juese.dat：行数，之后每行
	///   Int 角色id · String 名字 · Int 模型资源id · Float 模型缩放 · Float 警戒范围 · Float 追击范围
	///   · String 初始物品 "id,count|…" · String 初始装备 "type,quality,level,star|…" · String 初始场景 "id,id"
	/// 取 id 为 player.iActorId 的行，没有时取第一行。
	/// 等级表 ti_dengji.dat：行数，之后每行（LevelUpData 的字段顺序）
	///   Short 等级 · Int 最大生命 · Int 最大能量 · Int 生命回复 · Int 能量回复 · Int 攻击 · Int 防御 · Int 攻击间隔
	///   · Int 移动速度 · Int 破防 · Int 命中 · Int 闪避 · Int 暴击 · Int 攻击回血 · Int 攻击回能 · Int 韧性
	///   · Int 暴击伤害 · Int 技能冷却缩减 · Int 伤害加成 · Int 伤害减免 · Int 升级经验 · Int 最大真气
	///   · Float 真气回复 · Int 闪避需要 · Int 暴击需要 · Int 防御需要
	/// </summary>
	public void LoadPlayerData()
	{
		// strInitEquip is cleared so it stays empty if the table cannot be read.
		currRecord = new Record();
		player = currRecord.currPlayer;
		player.strInitEquip = string.Empty;

		LoadPlayerBase();
		LoadLevelData();
		CalcPlayersAttr();
	}

	private void LoadPlayerBase()
	{
		FileIO file = new FileIO("ti_juese.dat", true);
		if (!file.CheckFile())
		{
			return;
		}
		try
		{
			int count = file.GetShort();
			Debuger.Log("ti_juese = " + count);
			for (int i = 0; i < count; i++)
			{
				int id = file.GetInt();
				string name = file.GetString();
				string model = Resource.GetResourceName(file.GetInt());
				float scale = file.GetFloat();
				float alertRange = file.GetFloat();
				float chaseRange = file.GetFloat();
				string props = file.GetString();
				string equips = file.GetString();
				string scenes = file.GetString();
				// Row 0 is always applied and replaces iActorId with its own id, so a later row is
				// applied only when its id equals the id held at that point; every field is still
				// read for each row to keep the stream aligned.
				if (i == 0 || id == player.iActorId)
				{
					player.iActorId = id;
					player.strName = name;
					player.strBaseModel = model;
					player.fScale = scale;
					player.fAlertRange = alertRange;
					player.fChaseRange = chaseRange;
					player.InitPropData(props);
					player.strInitEquip = equips;
					player.InitSceneData(scenes);
				}
			}
		}
		catch (Exception ex)
		{
			Debuger.LogError(ex.ToString());
		}
		file.Close();
	}

	private void LoadLevelData()
	{
		levelDatas.Clear();
		FileIO file = new FileIO("ti_dengji.dat", true);
		if (!file.CheckFile())
		{
			return;
		}
		try
		{
			int count = file.GetShort();
			Debuger.Log("ti_dengji = " + count);
			for (int i = 0; i < count; i++)
			{
				LevelUpData data = new LevelUpData();
				data.iLevel = file.GetShort();
				data.iMaxHp = file.GetInt();
				data.iMaxEnergy = file.GetInt();
				data.fRecoveryHp = file.GetInt();
				data.fRecoveryEnergy = file.GetInt();
				data.iAttack = file.GetInt();
				data.iDefense = file.GetInt();
				data.fAttackInterval = file.GetInt();
				data.fMoveSpeed = file.GetInt();
				data.iPoFang = file.GetInt();
				data.iHit = file.GetInt();
				data.iDodge = file.GetInt();
				data.iCrit = file.GetInt();
				data.fAttackRecHp = file.GetInt();
				data.fAttackRecEnergy = file.GetInt();
				data.iTenacity = file.GetInt();
				data.fCritHurtRate = file.GetInt();
				data.fReduceSkillCold = file.GetInt();
				data.fHarmAddRate = file.GetInt();
				data.fHarmRedRate = file.GetInt();
				data.iUpdateExperience = file.GetInt();
				data.iMaxArmor = file.GetInt();
				data.fArmorRecovery = file.GetFloat();
				data.iDodgeNeed = file.GetInt();
				data.iCritNeed = file.GetInt();
				data.iDefenseNeed = file.GetInt();
				// With duplicate levels the first row is kept; a read error keeps the rows loaded
				// so far.
				if (!levelDatas.ContainsKey(data.iLevel))
				{
					levelDatas.Add(data.iLevel, data);
				}
			}
		}
		catch (Exception ex)
		{
			Debuger.LogError(ex.ToString());
		}
		file.Close();
	}
	#endregion

	#region 存档
	/// <summary>
	/// 新建存档：初始物品、初始装备、初始场景，然后保存
	/// </summary>
	public void CreateRecord()
	{
		PlayerPrefs.SetString(RecordId.IS_EXIST_RECORD, "1");
		player.CreateRecordProps();
		player.CreateRecordFashion();
		player.InitScene();
		// Runs after the initial props and fashion are created, so it sees whatever main weapon
		// they set; SaveAllPlayerData then writes everything in one pass.
		InitPlayersData();
		SaveAllPlayerData();
	}

	/// <summary>
	/// 读存档（背包已由 PropsManager.LoadPropsFromDat 恢复）；之后恢复时装（会穿到玩家身上）
	/// </summary>
	public void LoadRecordData()
	{
		//"等级,经验,世界BOSS币,竞技币"；货币存的是加了存档掩码的值（与 Record 的掩码方式相同）
		int mask = GetSavedInt(RecordId.PLAYER_MONEY_RANDOM);
		string[] attr = PlayerPrefs.GetString(RecordId.PLAYER_ATTR_DATA).Split(',');
		// Level is clamped to at least 1; missing or unparsable fields read as 0 through ParseInt.
		player.Level = Math.Max(1, ParseInt(attr, 0));
		player.CurExperience = ParseInt(attr, 1);
		// Boss and arena money are stored with the mask added, coins and ingots XORed with it, so
		// each load reverses its own operation. Example: mask 1000 and BossMoney 30 save as 1030
		// and load as 1030 - 1000 = 30; coins 50 save as 50 ^ 1000, and XOR with 1000 again gives
		// 50.
		currRecord.BossMoney = ParseInt(attr, 2) - mask;
		currRecord.AthleticsMoney = ParseInt(attr, 3) - mask;

		currRecord.Coins = GetSavedInt(RecordId.PLAYER_CURR_COINS) ^ mask;
		currRecord.Ingot = GetSavedInt(RecordId.PLAYER_CURR_INGOT) ^ mask;
		currRecord.iUsedCoins = GetSavedInt(RecordId.PLAYER_USED_COINS);
		currRecord.iUsedIngot = GetSavedInt(RecordId.PLAYER_USED_INGOT);

		currRecord.doubleDrop = GetSavedInt(RecordId.DOUBLE_DROP_STATE) == 1;
		currRecord.doubleExp = GetSavedInt(RecordId.DOUBLE_AWARD_STATE) == 1;
		currRecord.canAutoFight = GetSavedInt(RecordId.AUTO_FIGHT_STATE) == 1;

		FashionManagr.InitFashionAttr();
	}

	/// <summary>
	/// 保存全部存档数据
	/// </summary>
	public void SaveAllPlayerData()
	{
		//数据表还没加载完（存档对象未建）时没有可保存的
		if (currRecord == null)
		{
			return;
		}
		//货币带掩码保存（本局存档的掩码 RandomValue 一并保存）
		int mask = currRecord.RandomValue;
		PlayerPrefs.SetString(RecordId.PLAYER_MONEY_RANDOM, mask.ToString());
		PlayerPrefs.SetString(RecordId.PLAYER_ATTR_DATA, string.Format("{0},{1},{2},{3}",
			player.Level, player.CurExperience, currRecord.BossMoney + mask, currRecord.AthleticsMoney + mask));
		PlayerPrefs.SetString(RecordId.PLAYER_CURR_COINS, (currRecord.Coins ^ mask).ToString());
		PlayerPrefs.SetString(RecordId.PLAYER_CURR_INGOT, (currRecord.Ingot ^ mask).ToString());
		PlayerPrefs.SetString(RecordId.PLAYER_USED_COINS, currRecord.iUsedCoins.ToString());
		PlayerPrefs.SetString(RecordId.PLAYER_USED_INGOT, currRecord.iUsedIngot.ToString());

		PlayerPrefs.SetString(RecordId.DOUBLE_DROP_STATE, currRecord.doubleDrop ? "1" : "0");
		PlayerPrefs.SetString(RecordId.DOUBLE_AWARD_STATE, currRecord.doubleExp ? "1" : "0");
		PlayerPrefs.SetString(RecordId.AUTO_FIGHT_STATE, currRecord.canAutoFight ? "1" : "0");

		// Each manager writes its own keys; PlayerPrefs.Save at the end flushes them together with
		// this manager's values.
		PropsManager.SaveHadProp();
		RewardManager.SaveLoginData();
		RewardManager.SaveDayMissionData();
		RewardManager.SaveAchieveMissionData();
		FashionManagr.SaveFashionState();
		ChooseFubenGUI.SaveSceneState();
		PetManager.SavePetState();
		StoreManager.SaveStoreState();
		DigManager.SaveDigState();

		// DateTime.Now.ToString uses the current culture's format, so whatever reads this key must
		// parse it the same way.
		PlayerPrefs.SetString(RecordId.LAST_EXIT_TIME, DateTime.Now.ToString());
		PlayerPrefs.Save();
	}

	private static int ParseInt(string[] values, int index)
	{
		int value;
		// Returns 0 when the index is past the end or the text is not an integer, e.g. index 1 of
		// ["5","x"] gives 0.
		if (index < values.Length && int.TryParse(values[index], out value))
		{
			return value;
		}
		return 0;
	}

	private static int GetSavedInt(string key)
	{
		// A missing or non-numeric key yields 0.
		return ParseInt(new string[] { PlayerPrefs.GetString(key) }, 0);
	}
	#endregion

	#region 属性
	/// <summary>
	/// 读档后：主武器外形与待机标记，重算属性
	/// </summary>
	public void InitPlayersData()
	{
		if (player.mainWeapon != null)
		{
			// ModifyCharacterElement reapplies the main weapon's look and sets CurrWeaponFlag
			// before the numbers are recalculated.
			ModifyCharacterElement(player.mainWeapon);
		}
		CalcPlayersAttr();
	}

	/// <summary>
	/// 玩家属性 = 当前等级的等级数据 + 时装实际加成（FashionManagr.sumRealAttrList）；
	/// 装备评分（战力）= 时装显示属性（FashionManagr.sumAttrList）之和
	/// </summary>
	public void CalcPlayersAttr()
	{
		LevelUpData data = GetLevelData(player.Level);
		// Level data overwrites every base stat first, so the fashion bonuses below start from
		// fresh values and do not pile up across calls.
		SetLevelAttr(data != null ? data : new LevelUpData());

		// The equipment score sums only the display list and does not feed into attributes.
		int score = 0;
		if (FashionManagr.sumAttrList != null)
		{
			foreach (AffectAttr attr in FashionManagr.sumAttrList)
			{
				score += attr.AffectValue;
			}
		}
		player.EuqipTotalScore = score;

		if (FashionManagr.sumRealAttrList != null)
		{
			foreach (AffectAttr attr in FashionManagr.sumRealAttrList)
			{
				// ESet entries overwrite and others add to the current value, so list order
				// matters: with Attack 50, +20 then ESet 30 gives 30, while ESet 30 then +20 gives
				// 50.
				int value = attr.eAffectType == EAttrAffectType.ESet ? attr.AffectValue : GetAttr(attr.eAttrType) + attr.AffectValue;
				SetAttr(attr.eAttrType, value);
			}
		}
	}

	private static LevelUpData GetLevelData(int level)
	{
		LevelUpData data;
		levelDatas.TryGetValue(level, out data);
		return data;
	}

	private static void SetLevelAttr(LevelUpData data)
	{
		player.MaxHP = data.iMaxHp;
		player.iMaxEnergy = data.iMaxEnergy;
		player.RecoveryHP = data.fRecoveryHp;
		player.fRecoveryEnergy = data.fRecoveryEnergy;
		player.Attack = data.iAttack;
		player.Defense = data.iDefense;
		player.fAttackInterval = data.fAttackInterval;
		player.fMoveSpeed = data.fMoveSpeed;
		player.iPoFang = data.iPoFang;
		player.iHit = data.iHit;
		player.iDodge = data.iDodge;
		player.iCrit = data.iCrit;
		player.fAttackRecHp = data.fAttackRecHp;
		player.fAttackRecEnergy = data.fAttackRecEnergy;
		player.iTenacity = data.iTenacity;
		player.fCritHurtRate = data.fCritHurtRate;
		player.fReduceSkillCold = data.fReduceSkillCold;
		player.fHarmAddRate = data.fHarmAddRate;
		player.fHarmRedRate = data.fHarmRedRate;
		player.UpdateExperience = data.iUpdateExperience;
		player.iMaxArmor = data.iMaxArmor;
		player.fArmorRecovery = data.fArmorRecovery;
		player.iDodgeNeed = data.iDodgeNeed;
		player.iCritNeed = data.iCritNeed;
		player.iDefenseNeed = data.iDefenseNeed;
		// No level column exists for this value, so each recalculation starts it from 0.
		player.fZeroSkillCold = 0;
	}

	private static int GetAttr(EnumAttrType type)
	{
		// Current HP and energy map to their maxima, so a bonus on iCurrHp or iCurEnergy acts on
		// the maximum; unlisted types read as 0.
		switch (type)
		{
		case EnumAttrType.iMaxHp:
		case EnumAttrType.iCurrHp:			return player.MaxHP;
		case EnumAttrType.iMaxEnergy:
		case EnumAttrType.iCurEnergy:		return player.iMaxEnergy;
		case EnumAttrType.iAttack:			return player.Attack;
		case EnumAttrType.iDefense:			return player.Defense;
		case EnumAttrType.iPoFang:			return player.iPoFang;
		case EnumAttrType.iHit:				return player.iHit;
		case EnumAttrType.iDodge:			return player.iDodge;
		case EnumAttrType.iCrit:			return player.iCrit;
		case EnumAttrType.iTenacity:		return player.iTenacity;
		case EnumAttrType.fRecoveryHp:		return player.RecoveryHP;
		case EnumAttrType.fRecEnergy:		return player.fRecoveryEnergy;
		case EnumAttrType.fAttackInterval:	return player.fAttackInterval;
		case EnumAttrType.fMoveSpeed:		return player.fMoveSpeed;
		case EnumAttrType.fAttackRecHp:		return player.fAttackRecHp;
		case EnumAttrType.fAttackRecEnergy:	return player.fAttackRecEnergy;
		case EnumAttrType.fCritHurtRate:	return player.fCritHurtRate;
		case EnumAttrType.fReduceSkillCold:	return player.fReduceSkillCold;
		case EnumAttrType.fHarmAddRate:		return player.fHarmAddRate;
		case EnumAttrType.fHarmRedRate:		return player.fHarmRedRate;
		case EnumAttrType.fZeroSkillCold:	return player.fZeroSkillCold;
		default:							return 0;
		}
	}

	private static void SetAttr(EnumAttrType type, int value)
	{
		// Types without a case are ignored, matching the 0 that GetAttr returns for them.
		switch (type)
		{
		case EnumAttrType.iMaxHp:
		case EnumAttrType.iCurrHp:			player.MaxHP = value; break;
		case EnumAttrType.iMaxEnergy:
		case EnumAttrType.iCurEnergy:		player.iMaxEnergy = value; break;
		case EnumAttrType.iAttack:			player.Attack = value; break;
		case EnumAttrType.iDefense:			player.Defense = value; break;
		case EnumAttrType.iPoFang:			player.iPoFang = value; break;
		case EnumAttrType.iHit:				player.iHit = value; break;
		case EnumAttrType.iDodge:			player.iDodge = value; break;
		case EnumAttrType.iCrit:			player.iCrit = value; break;
		case EnumAttrType.iTenacity:		player.iTenacity = value; break;
		case EnumAttrType.fRecoveryHp:		player.RecoveryHP = value; break;
		case EnumAttrType.fRecEnergy:		player.fRecoveryEnergy = value; break;
		case EnumAttrType.fAttackInterval:	player.fAttackInterval = value; break;
		case EnumAttrType.fMoveSpeed:		player.fMoveSpeed = value; break;
		case EnumAttrType.fAttackRecHp:		player.fAttackRecHp = value; break;
		case EnumAttrType.fAttackRecEnergy:	player.fAttackRecEnergy = value; break;
		case EnumAttrType.fCritHurtRate:	player.fCritHurtRate = value; break;
		case EnumAttrType.fReduceSkillCold:	player.fReduceSkillCold = value; break;
		case EnumAttrType.fHarmAddRate:		player.fHarmAddRate = value; break;
		case EnumAttrType.fHarmRedRate:		player.fHarmRedRate = value; break;
		case EnumAttrType.fZeroSkillCold:	player.fZeroSkillCold = value; break;
		}
	}

	//记下当前属性，属性重算后用 ApplyAttrChange 把差值加到副本中的玩家单位上
	private static int[] GetStats()
	{
		int[] stats = new int[STAT_TYPES.Length];
		for (int i = 0; i < STAT_TYPES.Length; i++)
		{
			stats[i] = GetAttr(STAT_TYPES[i]);
		}
		return stats;
	}

	private static void ApplyAttrChange(int[] before)
	{
		// Outside an instance there is no unit, so the new values live only on player.
		if (playerState == null || playerState.CombatPart == null)
		{
			return;
		}
		for (int i = 0; i < STAT_TYPES.Length; i++)
		{
			// before must come from GetStats so index i names the same STAT_TYPES entry; only
			// non-zero differences are sent, e.g. Attack 100 before and 120 after sends +20.
			int delta = GetAttr(STAT_TYPES[i]) - before[i];
			if (delta == 0)
			{
				continue;
			}
			playerState.CombatPart.ChangeAttribute(STAT_TYPES[i], delta, false);
			if (STAT_TYPES[i] == EnumAttrType.iMaxHp)
			{
				// The same delta is also passed for iCurrHp, so current HP moves together with max
				// HP.
				playerState.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, delta, false);
			}
		}
	}

	/// <summary>
	/// 加经验：够升级经验时升级（有下一级数据才升），并重算属性
	/// </summary>
	public void ModifyExp(int exp, bool ui_tips)
	{
		int oldLevel = player.Level;
		int[] before = GetStats();
		player.CurExperience += exp;
		// Each pass spends one level's requirement and recalculates, which loads the next
		// UpdateExperience. Example: level 1 needing 100 with 80 held gains 150 to reach 230, then
		// becomes level 2 with 130; if level 2 needs 200 the loop stops. A zero requirement or no
		// next-level row also stops it, keeping the surplus.
		while (player.UpdateExperience > 0 && player.CurExperience >= player.UpdateExperience && GetLevelData(player.Level + 1) != null)
		{
			player.CurExperience -= player.UpdateExperience;
			player.Level = player.Level + 1;
			CalcPlayersAttr();
		}
		// Experience alone changes no stat, so the unit is updated only on a level change.
		if (player.Level != oldLevel)
		{
			ApplyAttrChange(before);
		}

		if (ui_tips && exp != 0)
		{
			string tips = player.Level != oldLevel
				? string.Format(S._("获得经验 + {0}，等级提升到 {1} 级"), exp, player.Level)
				: string.Format(S._("获得经验 + {0}"), exp);
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, tips));
		}
	}
	#endregion

	#region 装备与技能
	/// <summary>
	/// 穿上时装：换外形；武器成为主武器（原主武器变副武器）并换待机标记。
	/// 副本中同时换到场景里的玩家单位上，武器还会重设技能栏。
	/// </summary>
	public void ModifyCharacterElement(Fashion fashion)
	{
		// player.elements is updated even outside an instance.
		CharacterDownloader.ModifyCharacterElement(ref player.elements, fashion.strModel, fashion.rimColor, string.Empty);
		bool isWeapon = fashion.Type == EFashionType.EWeapon;
		if (isWeapon)
		{
			player.EquipWeapon(fashion);
			CurrWeaponFlag = fashion.strWeaponFlag;
		}

		if (playerState != null)
		{
			// Skips a second edit when the unit shares the player's element list, which was
			// already changed above.
			if (playerState.elements != null && playerState.elements != player.elements)
			{
				CharacterDownloader.ModifyCharacterElement(ref playerState.elements, fashion.strModel, fashion.rimColor, string.Empty);
			}
			if (isWeapon)
			{
				playerState.strWeaponFlag = fashion.strWeaponFlag;
				// InitFightSkillData reads player.mainWeapon for the new skill bar.
				InitFightSkillData();
			}
			if (playerState.elements != null)
			{
				CharacterDownloader.ChangeCharacterElement(playerState, playerGameObject, playerState.elements, "all");
			}
		}
	}

	/// <summary>
	/// 战斗中切换主副武器：记下当前武器的技能冷却，交换后换外形、属性与技能栏
	/// </summary>
	public void ChangeEquipWeapon()
	{
		Fashion weapon = CanEquipWeapon;
		if (weapon == null)
		{
			return;
		}
		Fashion oldWeapon = player.mainWeapon;
		// Cooldowns are captured before the swap so switching back resumes them; fRecordTime marks
		// when they were taken.
		if (oldWeapon.equipSkillColdState == null)
		{
			oldWeapon.equipSkillColdState = new SkillColdState[Player.SKILL_COUNT];
		}
		Control.fightGUI.GetSkillSurColdTime(ref oldWeapon.equipSkillColdState);
		oldWeapon.fRecordTime = Time.time;

		// Stats are snapshotted before the weapon changes so only the difference reaches the
		// battle unit.
		int[] before = GetStats();
		player.mainWeapon = weapon;
		player.minorWeapon = oldWeapon;
		ModifyCharacterElement(weapon);

		//武器的覆盖型属性取自主武器
		FashionManagr.CalcSingleFashionSumAttr(EFashionType.EWeapon);
		// The weapon sum and then the total are rebuilt before CalcPlayersAttr so it does not use
		// the previous main weapon's values.
		FashionManagr.SumAllFashionSumAttr();
		CalcPlayersAttr();
		ApplyAttrChange(before);
	}

	/// <summary>
	/// 试用武器：把试用武器的待机标记和技能给副本中的玩家
	/// </summary>
	public void HandleTryUseWeapon(Fashion weapon)
	{
		if (playerState == null)
		{
			return;
		}
		// Only the unit and skill bar change; player.mainWeapon and the attributes stay as they
		// are.
		playerState.strWeaponFlag = weapon.strWeaponFlag;
		SetSkillBar(weapon);
	}

	/// <summary>
	/// 技能栏：主武器的技能（带上次记下的冷却）
	/// </summary>
	public void InitFightSkillData()
	{
		SetSkillBar(player.mainWeapon);
	}

	private static void SetSkillBar(Fashion weapon)
	{
		FightGUI fightGUI = Control.fightGUI;
		// The bar is cleared first, so a null weapon or one without skills leaves it empty.
		fightGUI.ResetCurrSkillItem();
		if (weapon == null || weapon.equipSkills == null)
		{
			return;
		}
		// Skills past Player.SKILL_COUNT are dropped; cooldown states match by slot index, with
		// null where none was saved.
		int count = Mathf.Min(weapon.equipSkills.Length, Player.SKILL_COUNT);
		for (int i = 0; i < count; i++)
		{
			SkillColdState state = null;
			if (weapon.equipSkillColdState != null && i < weapon.equipSkillColdState.Length)
			{
				state = weapon.equipSkillColdState[i];
			}
			fightGUI.AddCurrSkillItem(weapon.equipSkills[i], state, weapon.fRecordTime);
		}
		//AddCurrSkillItem 已把记下的冷却推进到此刻
		weapon.fRecordTime = Time.time;
	}
	#endregion
}
