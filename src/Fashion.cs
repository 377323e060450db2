/*
 * Models a fashion item's progression and builds its stat display, using level and star tables
 * from FashionManagr, item requirements checked through PropsManager, and a reference count for
 * loaded assets. Config strings in "a,b,c|a,b,c" form are parsed into UpNeed, FashionUpLimit,
 * FashionAttr, AffectAttr and Goods objects. Fashion.CalcCurrAttr merges the current star and
 * level rows into summed attribute lists and stores the next rows' needs and limits. CheckNeed
 * then evaluates those needs and limits, refreshing the can-flags and the display strings.
 * GameResource counts loads and releases of one texture or prefab and destroys it when the count
 * reaches zero.
 */
using System.Collections.Generic;
using ComponentEngine;
using System;
using UnityEngine;

/// <summary>
/// One fashion item: ownership, level and star, the needs and limits for the next step, summed
/// attributes, equip skills, and items that convert into fashion experience.
/// </summary>
public class Fashion
{

	public EFashionType Type;
	public string strName;
    public string strModel;
    public Color rimColor;

	public string strIcon;
	public Texture2D icon;

	private bool hadGet = false;
	/// <summary>
	/// The setter clears isLock on every equip skill whichever value is assigned, so
	/// InitEquipSkills must run before HadGet is set for the unlock to reach the skills.
	/// </summary>
	public bool HadGet { 
		get {
			return hadGet; 
		}
		set
		{
			hadGet = value;
			if (equipSkills != null)
			{
				for (int i = 0; i < equipSkills.Length; ++ i)
				{
					equipSkills[i].isLock = false;
				}
			}
		}
	}
	public bool onStatus;
	public byte bQuality;

    public int iStarLimitLevel;
	public int iLevel;  // 当前等级
	public int iStar;  // 当前星级

	public string strDes;

	public UpNeed toGetNeed;  // 获取需要
	public UpNeed buyNeed;  // 购买需要
	public UpNeed levelUpNeed;  // 等级提升需求
	public UpNeed starUpNeed;  // 星级提升需求
	public FashionUpLimit levelUpLimit;  // 等级提升限制
	public FashionUpLimit starUpLimit;  // 星级提升限制
	public List<AffectAttr> currAffectAttr  = new List<AffectAttr>();  // 当前属性
	public List<AffectAttr> currRealAffectAttr  = new List<AffectAttr>();  // 当前实际加成属性
	public Dictionary<string, string> strNextLevelAttr = new Dictionary<string, string>();  // 提升等级后属性
	public Dictionary<string, string> strNextStarAttr = new Dictionary<string, string>();  // 提升星级后属性

	public bool existLevelUpData = false;  // 是否存在等级提升数据
	public bool existStarUpData = false;  // 是否存在星级提升数据
	public bool canLevelUp = false;  // 是否可以升级
	public bool canStarUp = false;  // 是否可以升星
	public bool canGet = false;  // 这里用在时装获取部分, 只做选时装时，会自动跳转到需要解锁的时装身上
	public bool canBuy = false;  // 这里用在时装获取部分, 只做选时装时，会自动跳转到需要购买的时装身上

	public string strGet;  // 显示
    
	public SkillItem[] equipSkills;
	public SkillColdState[] equipSkillColdState;
	public float fRecordTime;

    public string strWeaponFlag;
    public Goods[] equalGoods;
    /// <summary>
    /// 功能描述：解析技能数据字符串
    /// </summary>
    /// <param name="str_skills">技能数据串</param>
    public void InitEquipSkills(string str_skills)
    {
        // Null or "-1" means no skills, and equipSkills keeps its previous value.
        if (str_skills == null || "-1" == str_skills) { return; }

        string[] skills = str_skills.Split('|');
        if (skills == null || skills.Length < 1) { return; }

        List<SkillItem> skill_list = new List<SkillItem>();
        for (int i = 0; i < skills.Length; ++i)
        {
            // Each entry is "skillId[,state[,level]]", and state and level are only read when
            // present.
            string[] data = skills[i].Split(',');
            if (data == null || data.Length < 1) { continue; }

            // Any parse or lookup failure throws, and the catch skips just that entry, so one bad
            // entry does not drop the others.
            try
            {
                SkillItem new_skill = new SkillItem(int.Parse(data[0]), 0);
                new_skill.strOrigionWeapon = strName;
                new_skill.strUnLockTip = strName;
                if (data.Length > 1) { new_skill.iState = int.Parse(data[1]); }
                if (data.Length > 2) { new_skill.iCurrLevel = int.Parse(data[2]); }

                new_skill.texPicture = Resource.GetIcon(new_skill.strIcon, 60, 60, false, false);
                // The literal text "null" in the config means there is no pressed or raised
                // texture, so nothing is loaded.
                if (new_skill.strDownTex != "null")
                {
                    new_skill.down_tex = Resource.GetIcon(new_skill.strDownTex, 60, 60, false, false);
                }
                if (new_skill.strUpTex != "null")
                {
                    new_skill.up_tex = Resource.GetIcon(new_skill.strUpTex, 60, 60, false, false);
                }
                // Derived from texPicture, so it has to run after the icon load above.
                new_skill.grayTexPicture = Utils.Color2Gray(new_skill.texPicture);
                Control.skillManager.GetStrenNeedAndPro(ref new_skill, true);
                SkillGUI.AddSkill(new_skill, ref skill_list);
            }
            catch (Exception) { continue; }
        }
        equipSkills = skill_list.ToArray();
        skill_list.Clear();
    }

    /// <summary>
    /// 功能描述：计算当前时装属性
    /// </summary>
    public void CalcCurrAttr()
    {
        // Both display tables and both attribute lists are cleared first, so each call rebuilds
        // everything from iLevel and iStar alone.
        strNextLevelAttr.Clear();
        strNextStarAttr.Clear();

        // Four table rows: current and next level, current and next star; a missing row comes back
        // null.
        FashionAttr attr = FashionManagr.GetFashionLevelAttr(this.Type, this.bQuality, iLevel);
        FashionAttr next_attr = FashionManagr.GetFashionLevelAttr(this.Type, this.bQuality, iLevel + 1);

        FashionAttr current_attr = FashionManagr.GetFashionStarAttr(this.Type, this.bQuality, iStar);
        FashionAttr next_current_attr = FashionManagr.GetFashionStarAttr(this.Type, this.bQuality, iStar + 1);
        
        Dictionary<EnumAttrType, string> level_add = new Dictionary<EnumAttrType, string>();
        Dictionary<EnumAttrType, string> star_add = new Dictionary<EnumAttrType, string>();
        
        currAffectAttr.Clear();
        currRealAffectAttr.Clear();
        
        // Star attributes are added first and level attributes are then summed into the same lists
        // by type, so currAffectAttr holds star plus level totals. Example: star Attack 10 and
        // level Attack 5 give one Attack entry of 15.
        if (current_attr != null)
        {
            foreach (AffectAttr attr_data in current_attr.affectAttr)
            {
                AddCurrAffectAttr(attr_data, ref currAffectAttr);
            }
            foreach (AffectAttr attr_data in current_attr.realAffectAttr)
            {
                AddCurrAffectAttr(attr_data, ref currRealAffectAttr);
            }
            rimColor = current_attr.rimColor;
            iStarLimitLevel = current_attr.iAffectLevel;      
        }

        if (attr != null)
        {
            foreach (AffectAttr attr_data in attr.affectAttr)
            {
                AddCurrAffectAttr(attr_data, ref currAffectAttr);
            }
            foreach (AffectAttr attr_data in attr.realAffectAttr)
            {
                AddCurrAffectAttr(attr_data, ref currRealAffectAttr);
            }
        }

        // A next-level row means another level exists; its need and limit become this item's
        // level-up requirement, and the need is stamped with the target level.
        if (next_attr != null)
        {
            existLevelUpData = true;
            levelUpLimit = next_attr.upLimit;
            levelUpNeed = next_attr.upNeed;
            levelUpNeed.iLevel = next_attr.iLevel;
            CalcUpAttrAdded(ref level_add, attr.affectAttr, next_attr.affectAttr);
        }
        else
        {
            levelUpNeed = null;
            existLevelUpData = false;
        }

        // The next-star row is handled the same way, giving starUpNeed, starUpLimit and the
        // per-type differences in star_add.
        if (next_current_attr != null)
        {
            existStarUpData = true;
            starUpLimit = next_current_attr.upLimit;
            starUpNeed = next_current_attr.upNeed;
            starUpNeed.iLevel = next_current_attr.iLevel;
            CalcUpAttrAdded(ref star_add, current_attr.affectAttr, next_current_attr.affectAttr);
        }
        else
        {
            starUpNeed = null;
            existStarUpData = false;
        }

        // Unowned items get null, so the display lists the current values without the orange
        // "+difference" parts.
        CalcAttrShow(HadGet ? level_add : null, ref strNextLevelAttr);
        CalcAttrShow(HadGet ? star_add : null, ref strNextStarAttr);
    }

    /// <summary>
    /// 功能描述：计算下一个属性与当前属性差值
    /// </summary>
    /// <param name="string_added">根据键值对获取差值的属性字符串</param>
    /// <param name="currAttr">当前属性数组</param>
    /// <param name="nextAttr">下一个属性数组</param>
    private static void CalcUpAttrAdded(ref Dictionary<EnumAttrType, string> string_added, AffectAttr[] currAttr, AffectAttr[] nextAttr)
    {
        // Turns the per-type integer differences into display strings, so percent and speed types
        // keep their own formatting.
        Dictionary<EnumAttrType, int> added = CalcAttrAdded(currAttr, nextAttr);
        if (added != null && added.Count > 0)
        {
            foreach (var data in added)
            {
                string_added.Add(data.Key, AffectAttr.AffectValueToString(data.Key, data.Value));
            }
        }
    }

    /// <summary>
    /// 功能描述：计算下一个属性与当前属性差值
    /// </summary>
    /// <param name="currAttr"></param>
    /// <param name="nextAttr"></param>
    /// <returns>返回属性差值表</returns>
    private static Dictionary<EnumAttrType, int> CalcAttrAdded(AffectAttr[] currAttr, AffectAttr[] nextAttr)
    {
        // Returns null when there is no next row, and the sum of nextAttr by type when currAttr is
        // null, so an item with no current row shows every next value as a gain.
        Dictionary<EnumAttrType, int> attr_added = new Dictionary<EnumAttrType, int>();
        if (nextAttr == null || nextAttr.Length <= 0) { return null; }
        if (currAttr == null)
        {
            if (nextAttr != null)
            {
                foreach (AffectAttr attr in nextAttr)
                {
                    if (attr_added.ContainsKey(attr.eAttrType))
                    {
                        int value = attr_added[attr.eAttrType];
                        value += attr.AffectValue;
                        attr_added[attr.eAttrType] = value;
                    }
                    else
                    {
                        attr_added.Add(attr.eAttrType, attr.AffectValue);
                    }
                }
            }
            return attr_added;
        }

        bool exist = false;
        List<int> index = new List<int>();
        // Each current entry is compared only with the first next entry not yet claimed, because
        // of the break below; pairing therefore relies on both arrays listing types in the same
        // order. Example: current [Attack 10, Hp 100] and next [Attack 15, Hp 120] give Attack +5
        // (claims index 0), then Hp +20 (claims index 1).
        for (int i = 0, imax = currAttr.Length; i < imax; ++i)
        {
            exist = false;
            for (int j = 0, jmax = nextAttr.Length; j < jmax; ++j)
            {
                if (index.Contains(j)) { continue; }

                if (currAttr[i].eAttrType == nextAttr[j].eAttrType)
                {
                    if (attr_added.ContainsKey(currAttr[i].eAttrType))
                    {
                        int value = attr_added[currAttr[i].eAttrType];
                        value += nextAttr[j].AffectValue - currAttr[i].AffectValue;
                        attr_added[currAttr[i].eAttrType] = value;
                    }
                    else
                    {
                        attr_added.Add(currAttr[i].eAttrType, nextAttr[j].AffectValue - currAttr[i].AffectValue);
                    }
                    exist = true;
                    index.Add(j);
                }
                break;
            }

            // A current type with no partner is recorded as a loss of its full value.
            if (!exist)
            {
                attr_added.Add(currAttr[i].eAttrType, - currAttr[i].AffectValue);
            }
        }

        // Next entries never claimed are types that are new at the next step, and their full value
        // counts as a gain.
        for (int i = 0, imax = nextAttr.Length; i < imax; ++ i)
        {
            if (index.Contains(i)) { continue; }

            if (attr_added.ContainsKey(nextAttr[i].eAttrType))
            {
                int value = attr_added[nextAttr[i].eAttrType];
                value += nextAttr[i].AffectValue;
                attr_added[nextAttr[i].eAttrType] = value;
            }
            else
            {
                attr_added.Add(nextAttr[i].eAttrType, nextAttr[i].AffectValue);
            }

        }
        return attr_added;
    }

    /// <summary>
    /// 功能描述：计算展示属性
    /// </summary>
    /// <param name="added">属性差值表</param>
    /// <param name="attrShows">需要展示的属性表</param>
    private void CalcAttrShow(Dictionary<EnumAttrType, string> added, ref Dictionary<string, string> attrShows)
    {
        // With no current attributes nothing is shown, even if the next step would add some.
        if (currAffectAttr == null || currAffectAttr.Count < 1) { return; }

        List<EnumAttrType> find_list = new List<EnumAttrType>();
        // Keys are "Name:" labels; without differences each value shows as is.
        if (added == null || added.Count < 1)
        {
            for (int i = 0; i < currAffectAttr.Count; ++i)
            {
                string str_name = GetAttrName(currAffectAttr[i].eAttrType);
                attrShows.Add(string.Format("{0}:", str_name), string.Format("{0}", currAffectAttr[i].strAffectValue));
            }
        }
        else
        {
            for (int i = 0; i < currAffectAttr.Count; ++ i)
            {
                EnumAttrType enum_type = currAffectAttr[i].eAttrType;
                string str_name = GetAttrName(enum_type);
                if (added.ContainsKey(enum_type))
                {
                    // The matched difference is shown in orange and removed from added, so
                    // whatever is left afterwards exists only at the next step. The caller's
                    // dictionary is emptied in the process.
                    attrShows.Add(string.Format("{0}:", str_name), string.Format("{0}<color=orange>+{1}</color>", currAffectAttr[i].strAffectValue, added[enum_type]));
                    added.Remove(enum_type);
                }
                else
                {
                    attrShows.Add(string.Format("{0}:", str_name), string.Format("{0}", currAffectAttr[i].strAffectValue));
                }
            }
            if (added.Count > 0)
            {
                foreach (var data in added)
                {
                    string str_name = GetAttrName(data.Key);
                    // New types have no current value, so they show as 0 with the gain in yellow.
                    attrShows.Add(string.Format("{0}:", str_name), string.Format("0<color=yellow>+{0}</color>", data.Value));
                }
            }
        }
    }

    /// <summary>
    /// 根据属性类型获得属性名称
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <returns>返回属性名称</returns>
    public static string GetAttrName(EnumAttrType type)
    {
        // Both hp types share one label and both energy types share another; unlisted types give
        // an empty name.
        switch (type)
        {
            case EnumAttrType.iCurrHp:
            case EnumAttrType.iMaxHp:
                return S._("生命");
            case EnumAttrType.iCurEnergy:
            case EnumAttrType.iMaxEnergy:
                return S._("能量");
            case EnumAttrType.iAttack:
                return S._("攻击");
            case EnumAttrType.iDefense:
                return S._("防御");
            case EnumAttrType.iPoFang:
                return S._("破防");
            case EnumAttrType.iCrit:
                return S._("暴击率");
            case EnumAttrType.iTenacity:
                return S._("韧性");
            case EnumAttrType.iHit:
                return S._("命中");
            case EnumAttrType.iDodge:
                return S._("闪避");
            case EnumAttrType.fRecoveryHp:
                return S._("生命恢复");
            case EnumAttrType.fRecEnergy:
                return S._("能量恢复");
            case EnumAttrType.fAttackRecEnergy:
                return S._("攻击聚能");
            case EnumAttrType.fMoveSpeed:
                return S._("移动速度");
            case EnumAttrType.fAttackInterval:
                return S._("攻击频率");
            case EnumAttrType.fAttackRecHp:
                return S._("攻击吸血");
            case EnumAttrType.fCritHurtRate:
                return S._("暴击伤害");
            case EnumAttrType.fHarmAddRate:
                return S._("伤害加成");
            case EnumAttrType.fHarmRedRate:
                return S._("伤害减免");
            case EnumAttrType.fReduceSkillCold:
                return S._("技能冷却减");
            case EnumAttrType.fZeroSkillCold:
                return S._("技能无冷却率");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 功能描述：添加时装属性到当前属性列表中
    /// </summary>
    /// <param name="attr">时装属性</param>
    /// <param name="attrList">当前属性列表</param>
    private void AddCurrAffectAttr(AffectAttr attr, ref List<AffectAttr> attrList)
    {
        // Merges by attribute type: a matching entry is increased in place, which also refreshes
        // its strAffectValue through the setter.
        foreach(AffectAttr data in attrList)
        {
            if (data.eAttrType == attr.eAttrType)
            {
                data.AffectValue += attr.AffectValue;
                return;
            }
        }
        // A new copy is added instead of attr itself, so the in-place summing above never alters
        // the table row the value came from.
        AffectAttr temp = new AffectAttr();
        temp.eAffectType = attr.eAffectType;
        // eAttrType is set before AffectValue because the setter formats strAffectValue using the
        // current type.
        temp.eAttrType = attr.eAttrType;
        temp.strAffectAttr = attr.strAffectAttr;
        temp.AffectValue = attr.AffectValue;
        attrList.Add(temp);
    }

    /// <summary>
    /// 加载缩略图
    /// </summary>
    /// <param name="free">是否为释放图标</param>
    public void LoadIcon(bool free = false)
    {
        // Freeing releases by name only when an icon was loaded; the icon field is not cleared.
        // Loading or freeing then cascades to all four needs, so the level and star needs set by
        // CalcCurrAttr are covered only if that ran first.
        if (free)
        {
			if (null != icon)
				Resource.FreeIcon(strIcon);
        }
        else
        {
            icon = Resource.GetIcon(strIcon, 60, 60, false, false);
        }

        if (toGetNeed != null)
        {
            toGetNeed.LoadIcon(free);
        }
        if (buyNeed != null)
        {
            buyNeed.LoadIcon(free);
        }
        if (levelUpNeed != null)
        {
            levelUpNeed.LoadIcon(free);
        }
        if (starUpNeed != null)
        {
            starUpNeed.LoadIcon(free);
        }
    }

    /// <summary>
    /// 检查当前需求
    /// </summary>
    /// <returns>返回可成就的自数</returns>
    public int CheckNeed()
    {
        // Returns how many actions are ready, from 0 to 2: obtaining an unowned item and raising
        // the star of an owned one. Level-up readiness sets canLevelUp but is not counted.
        int count = 0;
        // Limits are checked first so starUpLimit.isMeetConditions is current when the star test
        // reads it below.
        if (starUpLimit != null)
        {
            starUpLimit.Check();
        }
        if (levelUpLimit != null)
        {
            levelUpLimit.Check();
        }
        
        if (toGetNeed != null)
        {
            if (!HadGet)
            {
                count += ((canGet = toGetNeed.Check()) ? 1 : 0);
            }
            else
            {
                // Checks whose result is not used still run, because Goods.Check refreshes
                // HadCount and the red or green strCount text shown for each need.
                toGetNeed.Check();
            }
        }

        if (buyNeed != null)
        {
            canBuy = buyNeed.Check();
        }
        
        if (levelUpNeed != null)
        {
            if (HadGet)
            {
                canLevelUp = levelUpNeed.Check();
            }
            else
            {
                levelUpNeed.Check();
            }
        }
        if (starUpNeed != null)
        {
            if (HadGet)
            {
                count += ((canStarUp = starUpNeed.Check()) && (starUpLimit == null || starUpLimit.isMeetConditions) ? 1 : 0);
            }
            else
            {
                starUpNeed.Check();
            }
        }
        return count;
    }

    /// <summary>
    /// 功能描述：解析可消耗指定数量指定道具转换为时装经验的配置
    /// </summary>
    /// <param name="str_equal">配置字符串</param>
    public void InitEqualGoods(string str_equal)
    {
        // Entries are "propId,count"; a null or "-1" string leaves equalGoods unchanged.
        if (str_equal == null || "-1" == str_equal) { return; }

        List<Goods> equals = new List<Goods>();

        string[] equal_data = str_equal.Split('|');
        if (equal_data == null || equal_data.Length < 1) { return; }
        for (int i = 0; i < equal_data.Length; ++i)
        {
            string[] data = equal_data[i].Split(',');
            if (data == null || data.Length < 1) { continue; }

            try
            {
                int id = int.Parse(data[0]);
                // Ids of zero or below are skipped; an entry with no count throws on data[1] and
                // is dropped by the catch.
                if (id <= 0) { continue; }
                Goods eq = new Goods();
                eq.iPropId = id;
                eq.NeedCount = int.Parse(data[1]);
                equals.Add(eq);
            }
            catch (Exception) { continue; }
        }
        // Unlike UpNeed.InitGoods, every valid entry is kept and no base info is looked up.
        equalGoods = equals.ToArray();
    }
}

/// <summary>
/// A requirement of one item and count for obtaining, buying or upgrading a fashion, plus the
/// target level it belongs to.
/// </summary>
public class UpNeed
{
	public int iLevel;  // 需要级别

	public Goods goods;

	public bool isSystemOpen;

    /// <summary>
    /// 加载图标
    /// </summary>
    /// <param name="free">是否释放</param>
    public void LoadIcon(bool free = false)
    {
        if (goods == null) { return; }
        goods.LoadIcon(free);
    }

    /// <summary>
    /// 功能描述：检查当前拥有的道具是否满足需求量
    /// </summary>
    /// <returns>返回结果</returns>
    public bool Check()
    {
        // A need with no goods is never met.
        if (goods == null) { return false; }
        return goods.Check();
    }

    /// <summary>
    /// 功能描述：使用道具
    /// </summary>
    public void HandleUseGoods()
    {
        if (goods == null) { return; }
        PropsManager.HandleUseProps(goods.iPropId, goods.NeedCount);
    }

    /// <summary>
    /// 功能描述：解析道具消耗
    /// </summary>
    /// <param name="str_good">配置字符串</param>
    public void InitGoods(string str_good)
    {
        if (str_good == null || "-1" == str_good) { return; }

        // Only the first entry with a positive id is used; the break stops the loop once it is
        // built. The count is optional and stays 0 when absent.
        string[] goods_data = str_good.Split('|');
        if (goods_data == null || goods_data.Length < 1) { return; }

        for (int i = 0; i < goods_data.Length; ++i)
        {
            string[] data = goods_data[i].Split(',');
            if (data == null || data.Length < 1) { continue; }

            try
            {
                int id = int.Parse(data[0]);
                if (id <= 0) { continue; }
                goods = new Goods();
                goods.iPropId = id;
                if (data.Length > 1) { goods.NeedCount = int.Parse(data[1]); }
                // Fills the rest of the item's details, such as name and icon, through the ref
                // argument.
                PropsManager.GetPropBaseInfo(ref goods);
				break;
            }
            catch (Exception) { continue; }
        }
    }

    /// <summary>
    /// 功能描述：前往得到道具的处理
    /// </summary>
    /// <param name="gui_id">当前打开GUI的ID</param>
    public void HandleToGetGoods(int gui_id)
    {
        // goods is used here without a check, so InitGoods must have set it first.
        PropsManager.HandleToGetProps(goods.iPropId, gui_id);
    }
}

/// <summary>
/// Other fashions that must already be owned at a given quality, star and level before an upgrade
/// is allowed.
/// </summary>
public class FashionUpLimit
{
    public bool isMeetConditions;       // 是否符合
    public string strNotMeetConditions; // 不符合的提示

    public FashionState[] fashionState;

    /// <summary>
    /// 功能描述：解析数据
    /// </summary>
    /// <param name="str_condition">数据字符串</param>
    public void InitConditions(string str_condition)
    {
        // Entries are "type,quality,star,level"; entries with fewer than four fields are skipped.
        // There is no catch, so a non-numeric field throws out of the method and fashionState
        // keeps its previous value.
        if (str_condition == null || str_condition == string.Empty || str_condition == "-1") { return; }

        string[] conditions = str_condition.Split('|');
        if (conditions == null || conditions.Length < 1) { return; }

        List<FashionState> fashions = new List<FashionState>();
        foreach (string c in conditions)
        {
            string[] data = c.Split(',');
            if (data == null || data.Length < 4) { continue; }

            FashionState fash = new FashionState();
            fash.Type = (EFashionType)(int.Parse(data[0]));
            fash.bQuality = byte.Parse(data[1]);
            fash.iStar = int.Parse(data[2]);
            fash.iLevel = int.Parse(data[3]);
            fashions.Add(fash);
        }
        fashionState = fashions.ToArray();
    }

    /// <summary>
    /// 功能描述：检查时装信息
    /// </summary>
    public void Check()
    {
        // No conditions means the limit is always met.
        if (fashionState == null || fashionState.Length < 1) { isMeetConditions = true; return; }

        // IsHadFashion appends to the message through ref for each unmet condition, so the limit
        // is met only when the message stays empty.
        strNotMeetConditions = string.Empty;
        for (int i = 0; i < fashionState.Length; ++i)
        {
            FashionManagr.IsHadFashion(ref strNotMeetConditions, fashionState[i].Type, fashionState[i].bQuality, fashionState[i].iStar, fashionState[i].iLevel);
        }

        isMeetConditions = (strNotMeetConditions == string.Empty);
    }
}

/// <summary>
/// One required fashion state read by FashionUpLimit.
/// </summary>
public class FashionState
{
    public EFashionType Type;
    public byte bQuality;   // 品质
    public int iLevel;      // 等级
    public int iStar;       // 星级
}


/// <summary>
/// 功能描述：道具
/// </summary>
public class Goods
{
    public int iPropId;
    // 需要数量
    public string strName;
    public string strIcon;
    /// <summary>
    /// Both counts are stored XORed with RandomIntValue, and the properties apply the same XOR
    /// again to give back the plain value.
    /// </summary>
    private int iNeedCount;

    // 已有数量
    private int iHadCount;

    /// <summary>
    /// 功能描述：道具图标Texture
    /// </summary>
    public Texture2D icon;
    public short bQuality;
    public string strCount;
    public string strDes;

    public bool isOrigionSystemOpen;

    public int iLimitTime;

    protected int RandomIntValue;

    /// <summary>
    /// The mask is drawn before the counts are assigned; assigning 0 through the setters leaves
    /// each stored field equal to the mask, which reads back as 0.
    /// </summary>
    public Goods()
    {
        RandomIntValue = UnityEngine.Random.Range(1, int.MaxValue);
        NeedCount = 0;
        HadCount = 0;
    }

    public int NeedCount
    {
        get
        {
            return iNeedCount ^ RandomIntValue;
        }
        set
        {
            iNeedCount = value ^ RandomIntValue;
        }
    }

    public int HadCount
    {
        get
        {
            return iHadCount ^ RandomIntValue;
        }
        set
        {
            iHadCount = value ^ RandomIntValue;
        }
    }

    /// <summary>
    /// 功能描述：检查当前拥有的道具是否满足需求量
    /// </summary>
    /// <returns>返回结果</returns>
    public bool Check()
    {
        // Ids 11 to 999 always fail and leave HadCount and strCount untouched.
        if (iPropId > 10 && iPropId < 1000) { return false; }
        HadCount = PropsManager.GetPropsCount(iPropId);

        bool result = HadCount >= NeedCount;
        // Ids above 1000 show "had/need"; other ids, 1000 included, show only the needed amount,
        // colored by whether it is covered.
        if (iPropId > 1000)
        {
            strCount = string.Format("<color={0}>{1}</color>/{2}", result ? "green" : "red", HadCount, NeedCount);
        }
        else
        {
            strCount = string.Format("<color={0}>{1}</color>", result ? "green" : "red", NeedCount);
        }
        return result;
    }

    /// <summary>
    /// 功能描述：加载缩略图
    /// </summary>
    /// <param name="free">是否释放</param>
    public void LoadIcon(bool free = false)
    {
        if (free)
        {
			// Ids below 10 were given a shared table icon and not a loaded one, so there is
			// nothing to free.
			if (iPropId < 10) { return; }
			if (null != icon)
				Resource.FreeIcon(strIcon);
        }
        else
        {
            // Ids below 10 use the shared economic icon table by index instead of a loaded
            // texture. Example: id -3 gives index 3, and an index past the end of the table is
            // clamped to its last slot.
            if (iPropId < 10)
            {
                int index = Mathf.Abs(iPropId);
                index = Mathf.Clamp(index, 0, CommonTexture2.EconomicIcon.Length - 1);
                icon = CommonTexture2.EconomicIcon[index];
            }
            else
            {
                icon = Resource.GetIcon(strIcon, 60, 60, false, false);
            }
        }
    }

    /// <summary>
    /// 功能描述：处理获得物品
    /// </summary>
    public Props HandleGetGoods( ref Props[] extra , int count = 1, bool showTips = false, bool use_rmb=false)
    {
		// The amount granted is NeedCount times count, so NeedCount 3 with count 2 grants 6.
		return PropsManager.HandleGetProps(ref extra, iPropId, NeedCount * count, showTips, string.Empty, 1, use_rmb);
    }

    public Props HandleGetGoods( int count = 1, bool showTips=false)
    {
        return PropsManager.HandleGetProps(iPropId, NeedCount * count, showTips, string.Empty, 1);
    }

    public void HandleTryGoods(ref bool use_fashion)
    {
        PropsManager.HandlTryUseProps(iPropId, ref use_fashion);
    }

    /// <summary>
    /// 功能描述：当前道具不足时   跳转到哪查看
    /// </summary>
    public void GotoBuy()
    {
        // Ids below 6 show a short tip whose end callback opens the store; other ids only show a
        // tip with the item name.
        if (iPropId < 6)
        {
            Control.guiManager.OpenGUI(new FocusTipsInfoGUI(0.5f, string.Format(S._("需求{0}不足,自动前往购买!"), ConsumeName(iPropId)), false, new FocusTipsInfoGUI.TipsEnd(OpenGUI)));
        }
        else
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(S._("需求{0}不足!"), strName), false, null));
        }
    }

    private string ConsumeName(int type)
    {
        // Selects on iPropId rather than on the type argument; ids 3 and 0 or below give an empty
        // name.
        switch (iPropId)
        {
            case 1:
                return S._("元宝");
            case 2:
                return S._("铜钱");
            case 4:
                return S._("世界BOSS币");
            case 5:
                return S._("竞技币");
            default:
                return string.Empty;
        }
    }

    private void OpenGUI()
    {
        // Reuses an open store window by switching its tab and opens a new one only when none is
        // found; ids 4 and 5 do nothing.
        StoreGUI gui = (StoreGUI)Control.guiManager.FindGUI((int)EGUIType.eStoreGUI);
        switch (iPropId)
        {
            case 1:
                {

                    if (gui == null)
                    {
                        Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EIngot));
                    }
                    else
                    {
                        gui.SetShowTab(EStoreType.EIngot);
                    }
                }
                break;
            case 2:
                {

                    if (gui == null)
                    {
                        Control.guiManager.OpenGUI(new StoreGUI(EStoreType.ECoins));
                    }
                    else
                    {
                        gui.SetShowTab(EStoreType.ECoins);
                    }
                }
                break;
            case 4:
                {
                    //世界boss币
                }
                break;
            case 5:
                {
                    // 竞技币
                }
                break;
        }
    }
}

/// <summary>
/// One attribute bonus: a type, how it applies, and an integer value that always has its display
/// string kept next to it.
/// </summary>
public class AffectAttr{
    public EnumAttrType eAttrType;  // 属性类型
    public EAttrAffectType eAffectType; // 做用类型
    public string strAffectAttr;    // 读取属性名称
    private int iAffectValue;
    public string strAffectValue;

    /// <summary>
    /// 功能描述：属性值
    /// </summary>
    public int AffectValue
    {
        get
        {
            return iAffectValue;
        }
        // Setting the value also rebuilds strAffectValue from eAttrType, so the type must be
        // assigned first or the text follows the old type.
        set
        {
            iAffectValue = value;
            strAffectValue = AffectValueToString(eAttrType, iAffectValue);
        }
    }

    /// <summary>
    /// 功能描述：属性值转换为字符串
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <param name="value">属性值</param>
    /// <returns>返回属性值</returns>
    public static string AffectValueToString(EnumAttrType type, int value)
    {
        // Percent types hold tenths of a percent, shown with no decimals: 123 gives 12.3, shown as
        // "12%". Move speed holds thousandths, so 1500 shows as "1.5"; other types show the raw
        // integer.
        switch(type)
        {
            case EnumAttrType.iDefense:
            case EnumAttrType.iCrit:
            case EnumAttrType.iHit:
            case EnumAttrType.iDodge:
            case EnumAttrType.fRecoveryHp:
            case EnumAttrType.fCritHurtRate:
            case EnumAttrType.fHarmAddRate:
            case EnumAttrType.fHarmRedRate:
            case EnumAttrType.fReduceSkillCold:
            case EnumAttrType.fZeroSkillCold:
                    return string.Format("{0:f0}%", (value * 0.1f));
            case EnumAttrType.fMoveSpeed:
                    return (value * 0.001f).ToString();
            default:
                    return value.ToString();
        }
    }
}

/// <summary>
/// One row of the level or star table for a quality; CompareTo orders rows by quality, highest
/// first, then by level, highest first.
/// </summary>
public class FashionAttr:IComparable
{
    public byte bQuality;       // 品质
    public int iLevel;          // 等级
    public int iAffectLevel;    // 影响英雄等级
    public int iNeedLevel;      // 需要英雄等级
    public AffectAttr[] affectAttr;     // 影响属性
    public AffectAttr[] realAffectAttr; // 实际加成属性
    public UpNeed upNeed;       // 升级需求
    public FashionUpLimit upLimit;  // 升级限制
    public Color rimColor;
    public bool hadRimColor;

    /// <summary>
    /// 功能描述：解析影响属性
    /// </summary>
    /// <param name="str_attr">属性字符串</param>
    /// <param name="realAttr">是否是实际加成属性</param>
    public void InitAffectAttr(string str_attr, bool realAttr = false)
    {
        // Entries are "attrType,value,affectType"; entries with fewer than three fields or with a
        // bad number are skipped. Null leaves the arrays unchanged, while an empty string yields
        // an empty array.
        if (str_attr == null) { return; }
        string[] data = str_attr.Split('|');
        if (data == null || data.Length < 1) { return; }

        List<AffectAttr> attrs = new List<AffectAttr>();
        for (int i = 0; i < data.Length; ++ i)
        {
            string[] attrdata = data[i].Split(',');
            if (attrdata == null || attrdata.Length < 3) { continue; }

            try
            {
                // eAttrType is assigned before AffectValue so the value is formatted for the right
                // type.
                AffectAttr attr = new AffectAttr();
                attr.eAttrType = (EnumAttrType)(int.Parse(attrdata[0]));
                attr.AffectValue = int.Parse(attrdata[1]);
                attr.eAffectType = (EAttrAffectType)(int.Parse(attrdata[2]));
                attr.strAffectAttr = Fashion.GetAttrName(attr.eAttrType);
                attrs.Add(attr);
            }
            catch (Exception) { continue; }
        }
        if (realAttr)
        {
            realAffectAttr = attrs.ToArray();
        }
        else
        {
            affectAttr = attrs.ToArray();
        }
        attrs.Clear();
    }

    public int CompareTo(object obj)
    {
        if (obj is FashionAttr)
        {
            FashionAttr oth_attr = (FashionAttr)obj;
            if (this.bQuality == oth_attr.bQuality)
            {
                // The other row is compared with this one, which reverses the order: a row with
                // level 5 sorts before a row with level 3 of the same quality.
                return oth_attr.iLevel.CompareTo(this.iLevel);
            }
            return oth_attr.bQuality.CompareTo(this.bQuality);
        }
        // Objects that are not FashionAttr compare as equal.
        return 0;
    }
}

/// <summary>
/// Reference-counted holder for one loaded texture or prefab.
/// </summary>
public class GameResource
{
    public Texture2D tex;
    public GameObject go;
    public int iCount;
    private int iType;

    public GameResource(UnityEngine.Object obj, int type)
    {
        iType = type;
        // Creation counts as the first load; the cast throws if obj does not match the given type.
        iCount = 1;
        if (iType == (int)EResourceType.Tex)
        {
            tex = (Texture2D)obj;
        }
        else if (iType == (int)EResourceType.Prefab)
        {
            go = (GameObject)obj;
        }
    }

    /// <summary>
    /// Loading adds one reference and releasing removes one. When the count falls below 1 the
    /// object is destroyed, and true is returned so the caller can drop this entry. Other resource
    /// types hold no object but are still counted.
    /// </summary>
    public bool Process(bool isLoad)
    {
        if (isLoad)
        {
            ++iCount;
        }
        else
        {
            --iCount;
        }

        if (iCount < 1)
        {
            if (iType == (int)EResourceType.Tex)
            {
                UnityEngine.Object.Destroy(tex);
                tex = null;
            }
            else if (iType == (int)EResourceType.Prefab)
            {
                UnityEngine.Object.Destroy(go);
                go = null;
            }
            return true;
        }
        return false;
    }
}
