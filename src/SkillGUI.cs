/*
 * Lists the worn weapons' skills four per page and levels them up with items, keeping each skill
 * id's state and level identical on all weapons. State sits in a lazily loaded dictionary mirrored
 * to PlayerPrefs. AddSkill applies it when weapon skills are built, and SetSkill writes a change
 * to every weapon and saves it; HandleGetSkill and LevelUp both go through SetSkill. CheckAllNeed
 * sets the main-menu red dot, and PropModifyEvent refreshes it when items change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能界面：列出所穿武器的技能（图标、名字等级、说明、升级消耗），可消耗道具升级。
/// 技能随武器从时装表生成（Fashion.InitEquipSkills → AddSkill），同一技能Id在各武器上等级、解锁状态一致；
/// 解锁与升级记在存档 skill_state（"技能Id,状态,等级|…"），生成技能时套用。
/// </summary>
public class SkillGUI : IGUI, IPropModify
{
	private const int GUI_ID = 15;
	private const int ROW_COUNT = 4;	//每页行数
	/// <summary>
	/// Negative values so the button ids never collide with row numbers 0 to 3.
	/// </summary>
	private const int BTN_CLOSE = -1;
	private const int BTN_PREV = -2;
	private const int BTN_NEXT = -3;
	//其余事件为本页行号：升级该技能

	private static Dictionary<int, int[]> skillStates;	//技能Id -> {状态, 等级}

	private GuiData gdata;
	private GUIResource guiRes;
	private List<SkillItem> skills = new List<SkillItem>();
	private int iPage;

	public SkillGUI()
	{ }

	#region 技能数据
	//读存档（第一次用到时）
	static Dictionary<int, int[]> SkillStates()
	{
		// The save is parsed once; later calls reuse the dictionary and never reread PlayerPrefs.
		if (skillStates != null)
		{
			return skillStates;
		}
		skillStates = new Dictionary<int, int[]>();
		string state = PlayerPrefs.GetString(RecordId.SKILL_STATE);
		if (string.IsNullOrEmpty(state))
		{
			return skillStates;
		}
		// e.g. "12,1,3|40,0,1" gives 12 → {1,3} and 40 → {0,1}. Entries with missing or
		// non-numeric parts throw and are skipped.
		foreach (string item in state.Split('|'))
		{
			string[] parts = item.Split(',');
			try
			{
				skillStates[int.Parse(parts[0])] = new int[] { int.Parse(parts[1]), int.Parse(parts[2]) };
			}
			catch (Exception)
			{
			}
		}
		return skillStates;
	}

	static void SaveSkillState()
	{
		List<string> items = new List<string>();
		foreach (KeyValuePair<int, int[]> pair in SkillStates())
		{
			items.Add(string.Format("{0},{1},{2}", pair.Key, pair.Value[0], pair.Value[1]));
		}
		PlayerPrefs.SetString(RecordId.SKILL_STATE, string.Join("|", items.ToArray()));
	}

	//武器技能加入列表：套用存档的状态与等级，同一武器内同Id只留一个
	public static void AddSkill(SkillItem skill, ref List<SkillItem> list)
	{
		// The first skill with a given id wins; a later duplicate is neither added nor updated.
		if (list.Exists(s => s.iBaseSkillID == skill.iBaseSkillID))
		{
			return;
		}
		int[] state;
		if (SkillStates().TryGetValue(skill.iBaseSkillID, out state))
		{
			skill.iState = state[0];
			// The upgrade cost is recomputed only when the saved level differs from the built one.
			if (skill.iCurrLevel != state[1])
			{
				skill.iCurrLevel = state[1];
				Control.skillManager.GetStrenNeedAndPro(ref skill, true);
			}
		}
		list.Add(skill);
	}

	//所有武器上该Id的技能设为同一状态与等级，并存档
	static void SetSkill(int skillId, int state, int level)
	{
		// Every weapon is updated, worn or not, so switching weapons shows the same level.
		foreach (Fashion weapon in FashionManagr.GetFashionAttr(EFashionType.EWeapon))
		{
			if (weapon.equipSkills == null)
			{
				continue;
			}
			for (int i = 0; i < weapon.equipSkills.Length; i++)
			{
				SkillItem skill = weapon.equipSkills[i];
				if (skill.iBaseSkillID != skillId)
				{
					continue;
				}
				skill.iState = state;
				if (skill.iCurrLevel != level)
				{
					skill.iCurrLevel = level;
					Control.skillManager.GetStrenNeedAndPro(ref skill, true);
				}
			}
		}
		SkillStates()[skillId] = new int[] { state, level };
		SaveSkillState();
	}

	//所穿武器的技能（同Id只取一个）
	static List<SkillItem> GetWornSkills()
	{
		List<SkillItem> list = new List<SkillItem>();
		foreach (Fashion weapon in FashionManagr.GetFashionAttr(EFashionType.EWeapon))
		{
			// Unworn weapons are skipped, and for a shared id the first weapon's copy is kept.
			if (!weapon.onStatus || weapon.equipSkills == null)
			{
				continue;
			}
			foreach (SkillItem skill in weapon.equipSkills)
			{
				if (!list.Exists(s => s.iBaseSkillID == skill.iBaseSkillID))
				{
					list.Add(skill);
				}
			}
		}
		return list;
	}

	//可升级：已解锁、有下一级数据、消耗足够
	static bool CheckCanLevelUp(SkillItem skill)
	{
		// The result is cached on the skill, and DrawRow picks the button style from that cache.
		// State 0 means locked.
		skill.canLevelUp = skill.iState != 0 && skill.existLevelUpData && skill.levelUpNeed != null && skill.levelUpNeed.Check();
		return skill.canLevelUp;
	}

	//红点：所穿武器有可升级的技能
	public static void CheckAllNeed()
	{
		bool state = false;
		foreach (SkillItem skill in GetWornSkills())
		{
			// |= evaluates every skill, so each one's canLevelUp is refreshed rather than stopping
			// at the first hit.
			state |= CheckCanLevelUp(skill);
		}
		MainGUI.ModifySystemState(ButtonDef.GUI_TYPE_SKILL, state);
	}

	//获得技能（物品事件 55）：解锁，等级不低于 level
	public static void HandleGetSkill(int skillId, int level)
	{
		int currLevel = level;
		foreach (Fashion weapon in FashionManagr.GetFashionAttr(EFashionType.EWeapon))
		{
			if (weapon.equipSkills == null)
			{
				continue;
			}
			foreach (SkillItem skill in weapon.equipSkills)
			{
				if (skill.iBaseSkillID == skillId)
				{
					// Never lowers a level; e.g. granting level 1 while a weapon holds level 3
					// unlocks the skill at 3.
					currLevel = Mathf.Max(currLevel, skill.iCurrLevel);
				}
			}
		}
		SetSkill(skillId, 1, currLevel);
		CheckAllNeed();
	}
	#endregion

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		gdata.isDrawEconomic = true;
		guiRes = new GUIResource("SkillGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		// Rows hold the weapons' own skill objects, so SetSkill's changes show without rebuilding.
		skills = GetWornSkills();
		skills.ForEach(s => CheckCanLevelUp(s));
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
		skills.Clear();
	}

	public void Action()
	{ }

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			Window();
			GUI.EndGroup();
		}
	}

	void Window()
	{
		GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
		GUI.Label(guiRes.rects[1], S._("技能"), CommonText.str30middleStyles[0]);
		if (GUI.Button(guiRes.rects[2], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(BTN_CLOSE);
			return;
		}
		for (int i = 0; i < ROW_COUNT; i++)
		{
			int index = iPage * ROW_COUNT + i;
			if (index >= skills.Count)
			{
				break;
			}
			if (DrawRow(skills[index], i * guiRes.rects[3].height))
			{
				GUIEvent(i);
				return;
			}
		}
		// Ceiling division: 5 skills give (5+3)/4 = 2 pages, and an empty list still shows 1.
		int pages = Mathf.Max(1, (skills.Count + ROW_COUNT - 1) / ROW_COUNT);
		GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", iPage + 1, pages), CommonText.str20middleStyles[0]);
		if (iPage > 0 && GUI.Button(guiRes.rects[9], S._("上一页"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_PREV);
			return;
		}
		if (iPage < pages - 1 && GUI.Button(guiRes.rects[10], S._("下一页"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_NEXT);
		}
	}

	//画一行技能，返回是否点了升级
	bool DrawRow(SkillItem skill, float dy)
	{
		bool locked = skill.iState == 0;
		GUI.DrawTexture(Row(3, dy), guiRes.images[3]);
		Texture icon = locked ? skill.grayTexPicture : skill.texPicture;
		if (icon != null)
		{
			GUI.DrawTexture(Row(4, dy), icon);
		}
		GUI.Label(Row(5, dy), string.Format(S._("{0} {1}级"), skill.strName, skill.iCurrLevel), CommonText.str22leftStyles[0]);
		GUI.Label(Row(6, dy), skill.strDes, CommonText.str18leftStyles[0]);
		if (locked)
		{
			GUI.Label(Row(7, dy), string.Format(S._("{0}解锁"), skill.strUnLockTip), CommonText.str20middleStyles[0]);
			return false;
		}
		if (!skill.existLevelUpData)
		{
			GUI.Label(Row(7, dy), S._("已满级"), CommonText.str20middleStyles[0]);
			return false;
		}
		if (skill.levelUpNeed != null && skill.levelUpNeed.goods != null)
		{
			GUI.Label(Row(7, dy), skill.levelUpNeed.goods.strName + " " + skill.levelUpNeed.goods.strCount, CommonText.str20lowermiddleStyles[0]);
		}
		// A gray button still returns clicks, and LevelUp rechecks before spending.
		return GUI.Button(Row(8, dy), S._("升级"), skill.canLevelUp ? CommonStyle.orangeSquareBtnStyle : CommonStyle.buttonGrayStyle);
	}

	Rect Row(int index, float dy)
	{
		Rect r = guiRes.rects[index];
		// Rect is a struct, so shifting this copy leaves the layout's rect unchanged.
		r.y += dy;
		return r;
	}

	public void GUIEvent(int eventType)
	{
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		switch (eventType)
		{
			case BTN_CLOSE:
				Control.guiManager.CloseGUI(GUI_ID);
				break;
			case BTN_PREV:
				iPage--;
				break;
			case BTN_NEXT:
				iPage++;
				break;
			default:
				// The row number is turned back into a list index; e.g. page 1, row 2 gives skill
				// 6.
				LevelUp(skills[iPage * ROW_COUNT + eventType]);
				break;
		}
	}

	//升级：消耗不足时提示并前往获取
	void LevelUp(SkillItem skill)
	{
		if (!CheckCanLevelUp(skill))
		{
			// When the cost cannot be met, the required item's buy path opens instead.
			if (skill.levelUpNeed != null && skill.levelUpNeed.goods != null)
			{
				skill.levelUpNeed.goods.GotoBuy();
			}
			return;
		}
		// Kept before SetSkill changes the level, so the items used are those of the cost just
		// checked.
		UpNeed need = skill.levelUpNeed;
		SetSkill(skill.iBaseSkillID, skill.iState, skill.iCurrLevel + 1);
		need.HandleUseGoods();
		RewardManager.CheckDayMiisionCondition(DayMissionType.ELevelUpSkill, 1);
		Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("升级成功")));
	}

	//道具变化：刷新可升级状态与红点
	public void PropModifyEvent()
	{
		// Prop events can arrive after Close, when there is nothing to refresh.
		if (gdata == null)
		{
			return;
		}
		skills.ForEach(s => CheckCanLevelUp(s));
		CheckAllNeed();
	}

	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
	}

	public int CurrentClickButton()
	{
		return (int)PageButton.NONE;
	}

	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{ }

	public GuiData GetGUIData()
	{
		return gdata;
	}

	public void SetGUIResourceList()
	{ }
}
