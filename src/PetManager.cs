/*
 * Keeps the pet table read from ti_chongwu.dat, each pet's owned, eat and battle flags, and the
 * pet units spawned in the current level. LoadAllPetDataFromDat rebuilds the table and then
 * overlays the PlayerPrefs state, so it must run before any lookup; SetHadPet and SavePetState
 * write that state back. When a pet unit spawns, InitBattlePet binds it into pets and hooks its HP
 * callback, while ChangeCurrBattlePet only reorders that list. CheckAllNeed drives the pet red dot
 * from the same flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

/// <summary>
/// 宠物表数据与拥有状态
/// </summary>
public class PetData
{
	public int iPetId;
	public string strName;
	public string strIcon;
	public byte bQuality;
	public int iMonsterId;		//出战单位的怪物模板（模型、属性、技能）
	public string strDes;

	public bool isHad;			//已拥有
	public int iEat;			//吞噬值：重复获得时累加
	public bool isBattle;		//已选出战
	public bool isTryUse;		//试用：下一次出战生成时使用，生成后清除
}

/// <summary>
/// 宠物：表、拥有、出战与关卡中的出战单位
/// </summary>
public static class PetManager
{
	public const int MAX_BATTLE_PET = 3;	//出战上限（战斗界面三个头像位）

	/// <summary>
	/// Every lookup is a linear search by iPetId, so with duplicate ids the first row wins.
	/// </summary>
	public static List<PetData> allPets = new List<PetData>();
	/// <summary>
	/// 关卡中已生成的出战宠物，0 号为当前宠物
	/// </summary>
	public static List<BattlePet> pets = new List<BattlePet>();

	public static bool hadBattlePet
	{
		get { return pets.Count > 0; }
	}

	/// <summary>
	/// 已选出战的宠物数
	/// </summary>
	public static int BattlePetCount
	{
		get { return allPets.FindAll(p => p.isBattle).Count; }
	}

	public static PetData GetPetData(int petId)
	{
		return allPets.Find(p => p.iPetId == petId);
	}

	public static bool IsHadPet(int petId)
	{
		PetData data = GetPetData(petId);
		return data != null && data.isHad;
	}

	public static bool IsPetInBattle(int petId)
	{
		PetData data = GetPetData(petId);
		return data != null && data.isBattle;
	}

	/// <summary>
	/// 加载宠物表与存档
	/// </summary>
	public static void LoadAllPetDataFromDat()
	{
		allPets.Clear();
		// ti_chongwu.dat：Short 行数，每行
		// Int 宠物Id · String 名字 · String 头像 · Byte 品质 · Int 怪物模板Id · String 描述
		FileIO file = new FileIO("ti_chongwu.dat", true);
		if (file.CheckFile())
		{
			try
			{
				// A read error stops the loop but keeps the rows already added, and the file is
				// still closed.
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					PetData data = new PetData();
					data.iPetId = file.GetInt();
					data.strName = file.GetString();
					data.strIcon = file.GetString();
					data.bQuality = file.GetByte();
					data.iMonsterId = file.GetInt();
					data.strDes = file.GetString();
					allPets.Add(data);
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}

		// 存档格式 "宠物Id,吞噬值,出战(1/0)|…"
		string state = PlayerPrefs.GetString(RecordId.PET_STATE);
		if (string.IsNullOrEmpty(state))
		{
			return;
		}
		// Entries with fewer than three fields, a non-numeric id or eat value, or an id not in the
		// table are skipped; isTryUse is not part of the saved text, so it is never restored.
		foreach (string item in state.Split('|'))
		{
			string[] temp = item.Split(',');
			if (temp.Length < 3)
			{
				continue;
			}
			try
			{
				PetData data = GetPetData(int.Parse(temp[0]));
				if (data != null)
				{
					data.isHad = true;
					data.iEat = int.Parse(temp[1]);
					data.isBattle = temp[2] == "1";
				}
			}
			catch (Exception)
			{
			}
		}
	}

	public static void SavePetState()
	{
		List<string> items = new List<string>();
		foreach (PetData data in allPets)
		{
			if (data.isHad)
			{
				items.Add(string.Format("{0},{1},{2}", data.iPetId, data.iEat, data.isBattle ? 1 : 0));
			}
		}
		PlayerPrefs.SetString(RecordId.PET_STATE, string.Join("|", items.ToArray()));
	}

	/// <summary>
	/// 获得宠物（物品事件 111）：新宠物在出战未满时自动出战，重复获得累加吞噬值
	/// </summary>
	public static void SetHadPet(int petId, int eat)
	{
		PetData data = GetPetData(petId);
		if (data == null)
		{
			return;
		}
		// A repeat grant only adds to iEat: an owned pet at 5 gaining 3 ends at 8. A new pet
		// starts at the granted value and joins battle only if fewer than MAX_BATTLE_PET are
		// selected, e.g. 2 selected gives true, 3 gives false.
		if (data.isHad)
		{
			data.iEat += eat;
		}
		else
		{
			data.isHad = true;
			data.iEat = eat;
			data.isBattle = BattlePetCount < MAX_BATTLE_PET;
		}
		SavePetState();
		CheckAllNeed();
	}

	/// <summary>
	/// 试用宠物：下一次出战生成时带上它（试用不计吞噬值）
	/// </summary>
	public static void HandleTryUsePet(int petId, int eat)
	{
		PetData data = GetPetData(petId);
		if (data != null)
		{
			data.isTryUse = true;
		}
	}

	/// <summary>
	/// 出战宠物单位生成后登记（MilitaryBornSync 宠物分支）
	/// </summary>
	public static void InitBattlePet(DomeUnitCore unit, int petId, bool isTryUse)
	{
		PetData data = GetPetData(petId);
		if (data == null)
		{
			return;
		}
		if (isTryUse)
		{
			data.isTryUse = false;
		}
		// 重新生成的宠物替换原来的位置
		BattlePet pet = pets.Find(p => p.iGuid == unit.iRealId);
		if (pet == null)
		{
			if (pets.Count >= MAX_BATTLE_PET)
			{
				return;
			}
			pet = new BattlePet();
			pets.Add(pet);
		}
		pet.unitCore = unit;
		pet.combatPart = unit.CombatPart;
		pet.iGuid = unit.iRealId;
		pet.iCurrHp = unit.CombatPart != null ? unit.CombatPart.iCurrHp : 0;
		pet.isDead = false;
		pet.petData = data;
		pet.strIcon = data.strIcon;
		pet.texPhoto = Resource.GetIcon(data.strIcon, 60, 60);
		if (unit.CombatPart != null)
		{
			// Keeps the slot's iCurrHp and isDead in step with the unit's combat part.
			unit.CombatPart.CombatAttrChangeDelegate = new UnitCombatAttrChangeDelegate(PetHpChange);
		}

		// 主人名：主人未生成时等主人生成后再设置
		DomeUnitCore master = DomeSceneCore.Instance.LocalPlayerUnit;
		if (master != null && master.iRealId == unit.iMasterRefId)
		{
			unit.Draw.ModifyMasterName(master.strName);
		}
		else
		{
			// Queued under the master's ref id so the name can be set once that unit spawns.
			MilitaryBornSync.needFindMaster[unit.iMasterRefId] = unit;
		}
	}

	/// <summary>
	/// 出战宠物生命变化：记录当前生命与死亡
	/// </summary>
	private static void PetHpChange(DomeUnitCore unit)
	{
		BattlePet pet = pets.Find(p => p.unitCore == unit);
		if (pet != null)
		{
			pet.iCurrHp = unit.CombatPart.iCurrHp;
			pet.isDead = pet.iCurrHp <= 0;
		}
	}

	/// <summary>
	/// 把第 index 个出战宠物换到当前位置
	/// </summary>
	public static void ChangeCurrBattlePet(int index)
	{
		// Index 0 is the current pet, so 0 or an out-of-range index does nothing. Example: [A,B,C]
		// with index 2 becomes [C,B,A].
		if (index <= 0 || index >= pets.Count)
		{
			return;
		}
		BattlePet curr = pets[0];
		pets[0] = pets[index];
		pets[index] = curr;
	}

	/// <summary>
	/// 红点：有已拥有未出战的宠物且出战未满
	/// </summary>
	public static void CheckAllNeed()
	{
		bool state = false;
		// With every slot full the dot stays off even if owned pets remain unselected.
		if (BattlePetCount < MAX_BATTLE_PET)
		{
			state = allPets.Exists(p => p.isHad && !p.isBattle);
		}
		MainGUI.ModifySystemState(ButtonDef.GUI_PET_MAIN, state);
	}
}
