/*
 * Keeps static per-type tables of fashion items (cloth, head, weapon) and their level-up and
 * star-up configuration, and turns owned fashions into attribute bonuses for the player.
 * LoadDataFromDat must run first: it creates the dictionaries and sum lists, reads the three
 * binary tables, computes each fashion's current attributes and then the per-type and overall
 * sums. InitFashionAttr later overlays the saved ownership record from PlayerPrefs and recomputes.
 * Acquisition through HandleGetFashion and try-on through SetTryUseFashion then
 * HandleTryUseFashion change the Fashion objects held in myFashionsData and rebuild the sums.
 * SaveFashionState writes owned fashions back in the pipe-and-comma format that LoadFashionRecord
 * parses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;
//时装管理
public class FashionManagr
{
    //时装数据表
    static Dictionary<EFashionType,List<Fashion>> myFashionsData = null;
    /// <summary>
    /// Per-type merged bonus of owned fashions, built from each Fashion's currAffectAttr by
    /// CalcSingleFashionSumAttr. It stays null until LoadDataFromDat runs, which gives it an empty
    /// array for each of the three types. Each rebuild replaces the array for that type instead of
    /// editing it.
    /// </summary>
    static Dictionary<EFashionType, AffectAttr[]> myFashionsAffectAttr = null;
    
	/// <summary>
	/// Counterpart of myFashionsAffectAttr built from each Fashion's currRealAffectAttr. It is
	/// initialised, rebuilt and replaced the same way, and SumAllFashionSumAttr reads it to fill
	/// sumRealAttrList.
	/// </summary>
	static Dictionary<EFashionType, AffectAttr[]> myFashionsRealAffectAttr = null;

    //所有时装属性加成
    public static List<AffectAttr> sumAttrList;
	/// <summary>
	/// Cross-type total of the real bonuses. SumAllFashionSumAttr clears and refills this same list
	/// object instead of assigning a new one, so references to it held elsewhere keep seeing the
	/// current totals.
	/// </summary>
	public static List<AffectAttr> sumRealAttrList;

    //强化配置表
    static Dictionary<EFashionType, Dictionary<byte, List<FashionAttr>>> fashionLevelDatas = null;
    //升星配置表
    static Dictionary<EFashionType, Dictionary<byte, List<FashionAttr>>> fashionStarsDatas = null;

    public FashionManagr()
    {

    }

    static int INIT_LEVEL_OR_STAR = 1;
    /// <summary>
    /// Pending try-on requests. SetTryUseFashion appends to it and HandleTryUseFashion applies the
    /// requests in insertion order and then clears it. Duplicate requests are kept and applied
    /// twice.
    /// </summary>
    static List<FashionState> tryUseFashions = new List<FashionState>();
    /// <summary>
    /// Adds up CheckNeed() over every fashion of the type and marks the GUI button's system state
    /// when the total is positive. The indexer lookup requires LoadDataFromDat to have run and the
    /// type to have a list; the three base types always have one after loading.
    /// </summary>
    public static void CheckFashionNeed(EFashionType Type, int gui_id)
    { 
        int count = 0;
        List<Fashion> types = myFashionsData[Type];
        for (int i = 0; i < types.Count; i++)
        {
            count += types[i].CheckNeed();
        }
        MainGUI.ModifySystemState(gui_id, (count > 0));
    }

    public static void CheckAllFashionNeed()
    {
        CheckFashionNeed(EFashionType.ECloth, ButtonDef.GUI_TYPE_CLOTH);
        CheckFashionNeed(EFashionType.EWeapon, ButtonDef.GUI_TYPE_WEAPON);
        CheckFashionNeed(EFashionType.EHead, ButtonDef.GUI_TYPE_HEAD);
    }

    /// <summary>
    /// Only the first fashion with the given quality is examined, and its worn flag is the result.
    /// Later entries with the same quality are never checked. An unknown type or quality gives
    /// false. ContainsKey on a null table throws, so the tables must be loaded first.
    /// </summary>
    public static bool IsDressFashion(EFashionType Type, byte bQuality)
    {
        if (myFashionsData.ContainsKey(Type)){
            foreach (Fashion fashion in myFashionsData[Type]){
                if (fashion.bQuality == bQuality){
                    if (fashion.onStatus){
                        return true;
                    }
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    ///  根据时装类型和品质来获取该时装是否已经获取，如果没有获取可提示来源
    /// </summary>
    /// <param name="Type"></param>
    /// <param name="bQuality"></param>
    /// <returns></returns>
    public static bool IsHadFashion(EFashionType Type, byte bQuality, int star = -1, int level = -1)
    {
        if (myFashionsData.ContainsKey(Type))
        {
            foreach (Fashion fashion in myFashionsData[Type])
            {
                if (fashion.bQuality == bQuality)
                {
                    if (fashion.HadGet)
                    {
                        // A requirement of -1 means it is not checked. Otherwise the owned fashion
                        // must meet or exceed it. Example: a required level of 5 against iLevel 4
                        // returns false, while a required level of 4 passes.
                        if (level != -1)
                        {
                            if (level > fashion.iLevel)
                            {
                                return false;
                            }
                        }

                        if (star != -1)
                        {
                            if (star > fashion.iStar)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    // A matching but unowned fashion ends the search with false. As in
                    // IsDressFashion, only the first entry of the quality counts.
                    break;
                }
            }
        }
        return false;
    }
    /// <summary>
    ///  根据时装类型和品质来获取该时装是否已经获取，如果没有获取可提示来源
    /// </summary>
    /// <param name="Type"></param>
    /// <param name="bQuality"></param>
    /// <returns></returns>
    public static bool IsHadFashion(ref string info, EFashionType Type, byte bQuality, int star = -1, int level = -1)
    {
        // Matches the same way as the overload above, but also explains each failure. Every unmet
        // requirement is appended to info as a formatted localized line naming the fashion and the
        // required value. Any existing text in info is separated from the new text by a newline.
        if (myFashionsData.ContainsKey(Type))
        {
            foreach (Fashion fashion in myFashionsData[Type])
            {
                if (fashion.bQuality == bQuality)
                {
                 
					if (fashion.HadGet)
                    {
                        // Messages for the owned case are gathered in tempInfo first, so they are
                        // joined to info with a single separator. True is returned only when
                        // neither the level check nor the star check produced a message.
                        string tempInfo = string.Empty;

                        if (level != -1)
                        {
                            if (level > fashion.iLevel)
                            {
                                tempInfo = string.Format(S._("{0} 等级达到<color=red> {1} </color>级"), fashion.strName,level);
                            }
                        }

                        if (star != -1)
                        {
                            if (star > fashion.iStar)
                            {
                                if (tempInfo != string.Empty)
                                {
                                    tempInfo += "\n";
                                }
                                tempInfo += string.Format(S._("{0} 星等达到<color=red> {1} </color>星"), fashion.strName, star);
                            }
                        }
                        if (tempInfo != string.Empty)
                        {
                            if (info != string.Empty)
                            {
                                info += "\n";
                            }
                            info += tempInfo;
                            return false;
                        }
                        return true;
                    }
					
                    else
                    {
                        // For an unowned fashion, each requirement that was requested is reported
                        // whether or not it would be met, because there is no owned level or star
                        // to compare against. The result is then false at the end of the branch.
                        if (level != -1)
                        {
                            if (info != string.Empty)
                            {
                                info = info + "\n";
                            }

							info += string.Format(S._("{0} 等级达到<color=red> {1} </color>"), fashion.strName,level);
                        }

                        if (star != -1)
                        {
                            if (info != string.Empty)
                            {
                                info += "\n";
                            }
							info += string.Format(S._("{0} 星等达到<color=red> {1} </color>星"), fashion.strName, star);
                        }
                    }
					
                    return false;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 从配置文件里面读取时装的数据
    /// </summary>
    public static void LoadDataFromDat()
    {
        // Replaces all tables, so Fashion objects obtained from earlier loads are no longer
        // referenced by the manager. The three base types are created up front, so indexer lookups
        // for them succeed even when the base data file is missing or empty.
        myFashionsData = new Dictionary<EFashionType, List<Fashion>>();
        myFashionsData.Add(EFashionType.ECloth, new List<Fashion>());
        myFashionsData.Add(EFashionType.EHead, new List<Fashion>());
        myFashionsData.Add(EFashionType.EWeapon, new List<Fashion>());

        // Empty arrays are used instead of null, so SumAllFashionSumAttr can iterate over all
        // three types before any per-type sum has been built.
        myFashionsAffectAttr = new Dictionary<EFashionType, AffectAttr[]>();
        myFashionsAffectAttr.Add(EFashionType.ECloth, new AffectAttr[0]);
        myFashionsAffectAttr.Add(EFashionType.EHead, new AffectAttr[0]);
        myFashionsAffectAttr.Add(EFashionType.EWeapon, new AffectAttr[0]);

		myFashionsRealAffectAttr = new Dictionary<EFashionType, AffectAttr[]>();
		myFashionsRealAffectAttr.Add(EFashionType.ECloth, new AffectAttr[0]);
		myFashionsRealAffectAttr.Add(EFashionType.EHead, new AffectAttr[0]);
		myFashionsRealAffectAttr.Add(EFashionType.EWeapon, new AffectAttr[0]);

        sumAttrList = new List<AffectAttr>();
		sumRealAttrList = new List<AffectAttr>();
        //基础信息初始化
        LoadFashinBaseInfo();
        //升星数据初始化
        LoadStarData();
        //强化数据初始化
        LoadLevelData();

        // Each fashion's current attributes are computed only after the star and level tables are
        // loaded, and the sums are built after that. Only the three base types are processed here,
        // even if the base table added other types.
        List<Fashion> tempfashions = myFashionsData[EFashionType.ECloth];
        InitFashionAttr(ref tempfashions);

        tempfashions = myFashionsData[EFashionType.EHead];
        InitFashionAttr(ref tempfashions);

        tempfashions = myFashionsData[EFashionType.EWeapon];
        InitFashionAttr(ref tempfashions);

        //统计所有时装的总属性
        CalcAllFashionSumAttr();
    }

    /// <summary>
    /// Reapplies the saved ownership record over tables that are already loaded, then recomputes
    /// each fashion's attributes and all sums. It indexes myFashionsData for all three types, so it
    /// must follow LoadDataFromDat. Fashions that LoadFashionRecord already recalculated are
    /// recalculated a second time.
    /// </summary>
    public static void InitFashionAttr()
    {
        LoadFashionRecord();
        List<Fashion> tempfashions = myFashionsData[EFashionType.ECloth];
        InitFashionAttr(ref tempfashions);

        tempfashions = myFashionsData[EFashionType.EHead];
        InitFashionAttr(ref tempfashions);

        tempfashions = myFashionsData[EFashionType.EWeapon];
        InitFashionAttr(ref tempfashions);

        //统计所有时装的总属性
        CalcAllFashionSumAttr();
    }

    /// <summary>
    /// The ref parameter is only read, never reassigned. A null list is skipped, and an empty one
    /// does nothing.
    /// </summary>
    static void InitFashionAttr(ref List<Fashion> fashionList)
    {
        if (fashionList == null)
        {
            return;
        }
        for (int i = 0; i < fashionList.Count; i++)
        {
            fashionList[i].CalcCurrAttr();
        }
    }

    /// <summary>
    /// 保存当前已拥有时装的状态
    /// </summary>
    public static void SaveFashionState()
    {
        // Writes one "type,quality,level,star,worn" entry per owned fashion, joined by '|', with
        // worn written as 1 or 0. Example: a worn, owned fashion at quality 2, level 3, star 1
        // gives (int)Type followed by ",2,3,1,1". Nothing is written when the tables were never
        // loaded. An empty record is stored when nothing is owned.
        if (myFashionsData !=null)
        {
            string record = string.Empty;
            foreach (KeyValuePair<EFashionType, List<Fashion>> temp in myFashionsData)
            {
                List<Fashion> fashions = temp.Value;
                if (fashions == null)
                {
                    continue;
                }
                foreach (Fashion fashion in fashions)
                {
                    if (fashion == null || fashion.HadGet == false)
                    {
                        continue;
                    }
                    // The separator goes only between entries, so the record never starts or ends
                    // with '|', and LoadFashionRecord's split yields no empty first element.
                    if (record != string.Empty)
                    {
                        record += "|";
                    }
                    record +=
                        string.Format("{0},{1},{2},{3},{4}"
                        , (int)fashion.Type
                        , fashion.bQuality
                        , fashion.iLevel
                        , fashion.iStar
                        , fashion.onStatus == true ? 1 : 0);
                }
                
            }
            // PlayerPrefs.SetString only stages the value. Unity writes it to storage on
            // application quit or on an explicit PlayerPrefs.Save call.
            PlayerPrefs.SetString(RecordId.FASHION_STATE, record);
        }
    }
    /// <summary>
    /// 尝试去使用时装
    /// </summary>
    /// <param name="type"></param>
    /// <param name="quality"></param>
    /// <param name="level"></param>
    /// <param name="star"></param>
    public static void SetTryUseFashion(EFashionType type, byte quality, int level = 1, int star = 1)
    {
        // Only queues the request. The player changes when HandleTryUseFashion runs. Level and
        // star default to 1.
        FashionState state = new FashionState();
        state.Type = type;
        state.bQuality = quality;
        state.iLevel = level;
        state.iStar = star;
        tryUseFashions.Add(state);
    }
    
    /// <summary>
    /// For each queued request, this builds a temporary Fashion and applies the real-attribute
    /// difference from the currently applied item. It swaps the character's model element when a
    /// model is configured, and for weapons it also swaps the held weapon. The character is rebuilt
    /// once after all requests, and then the queue is emptied.
    /// </summary>
    public static void HandleTryUseFashion()
    {
        // The ref call below assigns a new Fashion to tempFashion on every iteration, so its
        // fields are read from the current request's object.
        Fashion tempFashion = null;
        foreach (FashionState state in tryUseFashions)
        {
            HandleTryUseFashion(ref tempFashion, state.Type, state.bQuality, state.iLevel, state.iStar);
            // strModel is copied from the table entry of the same quality by GetFashionAttr. The
            // element swap is done only when that name is non-empty.
            if (tempFashion.strModel != string.Empty)
            {
                CharacterDownloader.ModifyCharacterElement(ref PlayerManager.playerState.elements, tempFashion.strModel,tempFashion.rimColor,string.Empty);
            }
            if (tempFashion.Type == EFashionType.EWeapon)
            {
                //替换玩家自身武器
                Control.playerManager.HandleTryUseWeapon(tempFashion);
            }
        }
        // The full character rebuild runs once after every element change and is skipped when
        // there is no player state. The queue is cleared in either case.
        if (PlayerManager.playerState != null)
        {
            CharacterDownloader.ChangeCharacterElement(PlayerManager.playerState, PlayerManager.playerGameObject, PlayerManager.playerState.elements, "all");
        }
        tryUseFashions.Clear(); 
    }

    /// <summary>
    /// The currently applied item is the main weapon for weapons; for other types it is the first
    /// worn fashion of the type, or none. The trial Fashion's attributes are computed from type,
    /// quality, level and star before its model, icon and skills are copied from the table. The
    /// real-attribute difference between the two is then applied to the player state.
    /// </summary>
    public static void HandleTryUseFashion(ref Fashion tryFashion, EFashionType type, byte quality, int level = 1, int star = 1)
    {
        List<Fashion> types = myFashionsData[type];
        //当前属性
        Fashion currFashion = null;
        if (type == EFashionType.EWeapon)
        {
            currFashion = PlayerManager.player.mainWeapon;
        }
        else
        {
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].onStatus)
                {
                    currFashion = types[i];
                    break;
                }
            }
        }

        // The trial item is a fresh object. It is not added to myFashionsData and is not marked as
        // owned, so the sums and the saved record are unaffected.
        tryFashion = new Fashion();
        tryFashion.Type = type;
        tryFashion.bQuality = quality;
        tryFashion.iLevel = level;
        tryFashion.iStar =star;
        tryFashion.CalcCurrAttr();
        HandleChangeFashionAttr(currFashion, tryFashion, PlayerManager.playerState);
        GetFashionAttr(tryFashion.Type, tryFashion.bQuality, ref tryFashion);
    }

    /// <summary>
    /// 通过currFashion和toChangeFashion计算差值，去更改相应的玩家属性
    /// </summary>
    /// <param name="currFashion"></param>
    /// <param name="toChangeFashion"></param>
    public static void HandleChangeFashionAttr(Fashion currFashion, Fashion toChangeFashion, DomeUnitCore unit)
    {
        if (toChangeFashion == null)
        {
            return;
        }
        List<AffectAttr> affectAttr = null;
        List<AffectAttr> realAffectAttr = null;
        // With no current item, null is passed as the current list, and all of the new item's
        // attributes count as the difference.
        if (currFashion != null)
        {
            affectAttr = currFashion.currAffectAttr;
            realAffectAttr = currFashion.currRealAffectAttr;
        }
       
        Dictionary<EnumAttrType, int> attrAdded = CalcAttrAdded(affectAttr == null ? null : affectAttr.ToArray(), toChangeFashion.currAffectAttr.ToArray());
        Dictionary<EnumAttrType, int> realAttrAdded = CalcAttrAdded(realAffectAttr == null ? null : realAffectAttr.ToArray(), toChangeFashion.currRealAffectAttr.ToArray());
        // Each difference goes through ChangeAttribute with false as the last argument. A change
        // to maximum HP is also applied to current HP, so +100 max HP raises current HP by 100 as
        // well. A null difference map or a null unit applies nothing.
        if (realAttrAdded != null && unit != null)
        {
            foreach (KeyValuePair<EnumAttrType, int> kv in realAttrAdded)
            {
                unit.CombatPart.ChangeAttribute(kv.Key, kv.Value, false);
                if (kv.Key == EnumAttrType.iMaxHp)
                {
                    unit.CombatPart.ChangeAttribute(EnumAttrType.iCurrHp, kv.Value, false);
                }
            }
        }
    }

    /// <summary>
    /// Copies model, icon, equip skills and weapon flag from the first table entry of the given
    /// quality onto tryFashion and returns the model name. It returns an empty string and leaves
    /// tryFashion untouched when the type or quality is not found.
    /// </summary>
    static string GetFashionAttr(EFashionType type, byte quality, ref Fashion tryFashion)
    {
        if (myFashionsData.ContainsKey(type))
        {
            foreach (Fashion fashion in myFashionsData[type])
            {
                if (fashion.bQuality == quality)
                {
                    tryFashion.strModel = fashion.strModel;
                    tryFashion.strIcon = fashion.strIcon;
                    tryFashion.equipSkills = fashion.equipSkills;
                    tryFashion.strWeaponFlag = fashion.strWeaponFlag;
                    return fashion.strModel;
                }

            }
        }
        return string.Empty;
    }
    /// <summary>
    /// 计算属性加成
    /// </summary>
    /// <param name="currAttr"></param>
    /// <param name="nextAttr"></param>
    /// <returns></returns>
    static Dictionary<EnumAttrType, int> CalcAttrAdded(AffectAttr[] currAttr, AffectAttr[] nextAttr)
    {
        // Builds a per-attribute-type change for switching from currAttr to nextAttr. Each current
        // entry pairs with the first unpaired next entry of the same type, and records holds the
        // paired next indices so a next entry is never used twice. For a current EAdd entry the
        // change is the next value; otherwise it is next minus current. Example: current EAdd Atk
        // 10 with next Atk 25 gives Atk 25, and current Hp 100 of another affect type with next Hp
        // 150 gives Hp 50.
        Dictionary<EnumAttrType, int> attrAdded = new Dictionary<EnumAttrType, int>();

        // Returns null, not an empty map, when neither item has attributes; callers must check
        // for null before iterating.
        if (nextAttr == null || (nextAttr.Length <= 0 && currAttr == null))
        {
            return null;
        }
        // With no current list, the next attributes are summed by type and returned as the whole
        // change. Example: next Atk 5 and Atk 7 give Atk 12.
        if (currAttr == null)
        {
            if (nextAttr != null)
            {
                foreach (AffectAttr attr in nextAttr)
                {
                    if (attrAdded.ContainsKey(attr.eAttrType))
                    {
                        int value = attrAdded[attr.eAttrType];
                        value += attr.AffectValue;
                        attrAdded[attr.eAttrType] = value;
                    }
                    else
                    {
                        attrAdded.Add(attr.eAttrType, attr.AffectValue);
                    }
                }
                return attrAdded;
            }
        }
        else
        {
            bool found = false;
            List<int> records = new List<int>();
            for (int i = 0; i < currAttr.Length; i++)
            {
                found = false;
                for (int j = 0; j < nextAttr.Length; j++)
                {
                    if (records.Contains(j))
                    {
                        continue;
                    }
                    if (currAttr[i].eAttrType == nextAttr[j].eAttrType)
                    {
                        // When an earlier pairing already recorded this type, the new pairing's
                        // change is added to it instead of replacing it.
                        if (attrAdded.ContainsKey(currAttr[i].eAttrType))
                        {
                            int value = attrAdded[currAttr[i].eAttrType];
                            if (currAttr[i].eAffectType == EAttrAffectType.EAdd)
                            {
                                value += nextAttr[j].AffectValue;
                            }
                            else
                            {
                                //减去原有的值 ，增加另一个的值
                                value += nextAttr[j].AffectValue - currAttr[i].AffectValue;
                            }
                            attrAdded[currAttr[i].eAttrType] = value;
                        }
                        else
                        {
                            if (currAttr[i].eAffectType == EAttrAffectType.EAdd)
                            {
                                attrAdded.Add(currAttr[i].eAttrType, nextAttr[j].AffectValue);
                            }
                            else
                            {
                                attrAdded.Add(currAttr[i].eAttrType, nextAttr[j].AffectValue - currAttr[i].AffectValue);
                            }
                        }
                        found = true;
                        records.Add(j);
                        break;
                    }
                }
                // A current attribute with no partner of the same type is being removed, so its
                // full value is recorded as a negative change. Example: current Def 8 with no next
                // Def gives Def -8.
                if (!found)
                {
                    attrAdded.Add(currAttr[i].eAttrType, -currAttr[i].AffectValue);
                }

            }
            // Second pass: next attributes left unpaired are added.
            for (int i = 0; i < nextAttr.Length; i++)
            {
                if (records.Contains(i))
                {
                    continue;
                }
                // An unpaired next entry adds onto any change already recorded for its type.
                // Example: a paired Atk change of 5 plus an extra next Atk 3 gives Atk 8.
                if (attrAdded.ContainsKey(nextAttr[i].eAttrType))
                {
                    int value = attrAdded[nextAttr[i].eAttrType];
                    if (nextAttr[i].eAffectType == EAttrAffectType.EAdd)
                    {
                        value += nextAttr[i].AffectValue;
                    }
                    else
                    {
                        value += nextAttr[i].AffectValue;
                    }
                    attrAdded[nextAttr[i].eAttrType] = value;
                }
                else
                {
                    attrAdded.Add(nextAttr[i].eAttrType, nextAttr[i].AffectValue);
                }
            }
        }
        return attrAdded;
    }

    /// <summary>
    /// 如果newOne为TRUE，表明获得了新的时装，则增加一种时装，反之则表示剧情中得到的时装，则更改其等级，星级
    /// 
    /// </summary>
    /// <param name="fashion"></param>
    /// <param name="newOne"></param>
    public static void HandleGetFashion(ref Fashion fashion, bool newOne = true)
    {
        // When newOne is true, this is a first acquisition: ownership is set, and the count, star
        // and level achievement checks run, plus the count check for the fashion's type. In every
        // case the fashion's attributes, its type sum, the overall sum and the player's attributes
        // are recalculated in that order. The requirement widgets of the open window for this type
        // are refreshed around the recalculation.
        if (newOne)
        {
            fashion.HadGet = true;
            RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentCount, 1);
            RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentStar, 1, fashion.iStar);
            RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentLevel, 1, fashion.iLevel);
            switch (fashion.Type)
            {
                case EFashionType.ECloth:
                    RewardManager.CheckAchieveMiisionCondition(AchievementType.EClothCount, 1);
                    break;
                case EFashionType.EHead:
                    RewardManager.CheckAchieveMiisionCondition(AchievementType.EHeadCount, 1);
                    break;
                case EFashionType.EWeapon:
                    RewardManager.CheckAchieveMiisionCondition(AchievementType.EWeaponCount, 1);
                    break;
            }
        }
        // guiOpen is true only when the window for the fashion's own type is found, so widgets are
        // touched only while that window exists.
        bool guiOpen = false;
        switch (fashion.Type)
        {
            case EFashionType.ECloth:
                if (Control.guiManager.FindGUI((int)EGUIWindow.FashionCloth) != null)
                {
                    guiOpen = true;
                }
                break;
            case EFashionType.EHead:
                if (Control.guiManager.FindGUI((int)EGUIWindow.FashionHead) != null)
                {
                    guiOpen = true;
                }
                break;
            case EFashionType.EWeapon:
                if (Control.guiManager.FindGUI((int)EGUIWindow.FashionWeapon) != null)
                {
                    guiOpen = true;
                }
                break;
        }
        
        // LoadIcon(true) is called before the recalculation and LoadIcon(false) after it. After
        // the recalculation, canStarUp and canLevelUp are taken from fresh requirement checks, so
        // they reflect the new level and star.
        if (guiOpen)
        {
            if (fashion.levelUpNeed != null)
            {
                fashion.levelUpNeed.LoadIcon(true);
            }
            if (fashion.starUpNeed != null)
            {
                fashion.starUpNeed.LoadIcon(true);
            }
        }

        // CalcCurrAttr must come first because CalcSingleFashionSumAttr reads currAffectAttr, and
        // SumAllFashionSumAttr reads the per-type arrays that the previous call replaces. The
        // player's attributes are recalculated only after both sums are current.
        fashion.CalcCurrAttr();
        CalcSingleFashionSumAttr(fashion.Type);
        SumAllFashionSumAttr();
        Control.playerManager.CalcPlayersAttr();
        if (guiOpen )
        {
            if (fashion.starUpNeed != null)
            {
                fashion.starUpNeed.LoadIcon(false);
                fashion.canStarUp =  fashion.starUpNeed.Check();
            }
            if (fashion.starUpLimit != null)
            {
                fashion.starUpLimit.Check();
            }
            if (fashion.levelUpNeed != null)
            {
                fashion.levelUpNeed.LoadIcon(false);
                fashion.canLevelUp = fashion.levelUpNeed.Check();
            }
            if (fashion.levelUpLimit != null)
            {
                fashion.levelUpLimit.Check();
            }
        }
    }

    /// <summary>
    /// Grants the fashion of the given quality, using the first entry that matches. An unowned
    /// fashion takes the supplied level, star and worn flag and is processed as a new acquisition.
    /// An owned fashion is turned into props instead: its equalGoods plus star-up costs, with any
    /// higher granted star or level raised to the granted value. Returns the merged props, or null
    /// when there are none, the quality is not found or the type is unknown.
    /// </summary>
    public static Props[] HandleGetFashion(EFashionType type, byte quality, bool status = false, int level = 1, int star = 1)
    {

        if (!myFashionsData.ContainsKey(type))
        {
            return null;
        }

        List<Props> extra = new List<Props>();   
        List<Fashion> types = myFashionsData[type];
        //当前装备属性
        Fashion currFashion = null;
        for (int i = 0; i < types.Count; i++)
        {

            if (types[i].bQuality == quality)
            { 
                //已经拥有了,计算差值
                if (types[i].HadGet)
                {
                    bool needSend = false;
                    //已经拥有了，就是转化为相应的道具
                    if (types[i].equalGoods != null && types[i].equalGoods.Length > 0)
                    {
                        for (int t = 0; t < types[i].equalGoods.Length;t++)
                        {
                            // Equal goods whose prop id is strictly between 10 and 1000 are
                            // skipped. Ids of 10 or less, or 1000 and above, are converted and
                            // merged into extra with their NeedCount.
                            if (types[i].equalGoods[t].iPropId > 10 && types[i].equalGoods[t].iPropId < 1000)
                            {
                                continue;
                            }
                            AddExtraProp(ref extra, types[i].equalGoods[t].HandleGetGoods(1,false), types[i].equalGoods[t].NeedCount);
                        }
                    }
                    // When the grant raises the star, the costs for stars 1 through the old star
                    // are added, then the star is raised and a tip is shown. Otherwise the costs
                    // for stars 1 through the granted star are added. Example: owned at star 2 and
                    // granted star 4 adds costs for stars 1 and 2, and the star becomes 4. Owned
                    // at star 4 and granted star 2 also adds costs for stars 1 and 2.
                    if (types[i].iStar < star)
                    {//剧情升的不用计算，玩家自动加上去的
                        for (int s = 1; s <= types[i].iStar; s++)
                        {
                            GetStarUpNeedProps(ref extra, type, quality, s);
                        }
                        types[i].iStar = star;
                        Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f, string.Format(S._("{0}升至{1}星"), types[i].strName, types[i].iStar), false, null));
                        needSend = true;
                        RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentStar, 1, types[i].iStar);

                    }
                    else
                    {
                        for (int s = 1; s <= star; s++)
                        {
                            GetStarUpNeedProps(ref extra, type, quality, s);
                        }
                    }
                    // A level is only ever raised here, never lowered. No level-up costs are
                    // added, unlike the star path.
                    if (types[i].iLevel < level)
                    {
                        types[i].iLevel = level;
                        needSend = true;
                        RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentLevel, 1, types[i].iLevel);
                    }
                    // currFashion is set for an owned fashion only when its star or level changed.
                    // An owned fashion with no upgrade skips the recalculation but still returns
                    // its props.
                    if (needSend)
                    {
                        currFashion = types[i];
                    }
                    
                }
                else
                {
                    // Setting extra to null marks this branch. The later call then treats the
                    // fashion as a new acquisition, and the method returns null.
                    currFashion = types[i];
                    types[i].iLevel = level;
                    types[i].iStar = star;
                    types[i].onStatus = status;
                    extra = null;
                }
                // A worn fashion's appearance is reapplied whether it was just acquired or already
                // owned.
                if (types[i].onStatus)
                {
                    Control.playerManager.ModifyCharacterElement(types[i]);
                }
                break;
            }
        }
        if (currFashion != null)
        {
            // newOne is true exactly when the unowned branch ran, because only that branch sets
            // extra to null.
            HandleGetFashion(ref currFashion,extra == null);
        }
        if (extra != null && extra.Count > 0)
        {
            return extra.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Merges by iTempleteId. An existing entry's stack grows by count; otherwise a new Props that
    /// copies only id and name, with its stack set to count, is appended. Example: adding id 7 with
    /// 3 and then id 7 with 2 gives one entry stacked to 5. A null prop adds nothing.
    /// </summary>
    static void AddExtraProp(ref List<Props> extra, Props prop, int count)
    {
        if(prop == null)
        {
            return;
        }

        for (int j = 0; j < extra.Count; j++)
        {
            if (extra[j].iTempleteId == prop.iTempleteId)
            {
                extra[j].iCurrStack += count;
                return;
            }
        }

        Props tempProp = new Props();
        tempProp.iTempleteId = prop.iTempleteId;
        tempProp.strName = prop.strName;
        tempProp.iCurrStack = count;
        extra.Add(tempProp);
    }

    /// <summary>
    /// Adds the goods needed by the first level-table row of this type and quality whose iLevel
    /// equals level. An unknown type, quality or level adds nothing. LoadLevelData must have built
    /// fashionLevelDatas first.
    /// </summary>
    static void GetLevelUpNeedProps(ref List<Props> extra, EFashionType type, byte quality, int level)
    {
        if (fashionLevelDatas.ContainsKey(type))
        {
            Dictionary<byte, List<FashionAttr>> qualityList = fashionLevelDatas[type];
            if (qualityList.ContainsKey(quality))
            {
                List<FashionAttr> levels = qualityList[quality];
                for (int i = 0; i < levels.Count; i++)
                {
                    if (levels[i].iLevel == level)
                    {
                        if (levels[i].upNeed != null)
                        {
                            if (levels[i].upNeed.goods != null)
                            {
                                AddExtraProp(ref extra, levels[i].upNeed.goods.HandleGetGoods(1,false),levels[i].upNeed.goods.NeedCount);
                            }
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same lookup against the star table. Here level is matched against the star row's iLevel,
    /// which LoadStarData fills from the star number. A row with no upNeed or no goods adds
    /// nothing.
    /// </summary>
    static void GetStarUpNeedProps(ref List<Props> extra, EFashionType type, byte quality, int level)
    {
        if (fashionStarsDatas.ContainsKey(type))
        {
            Dictionary<byte, List<FashionAttr>> qualityList = fashionStarsDatas[type];
            if (qualityList.ContainsKey(quality))
            {
                List<FashionAttr> levels = qualityList[quality];
                for (int i = 0; i < levels.Count; i++)
                {
                    if (levels[i].iLevel == level)
                    {
                        if (levels[i].upNeed != null && levels[i].upNeed.goods != null)
                        {
                            AddExtraProp(ref extra, levels[i].upNeed.goods.HandleGetGoods(1,false), levels[i].upNeed.goods.NeedCount);
                        }
                        break;
                    }
                }
            }
        }
    }

	//取得时装属性
	public static List<Fashion> GetFashionAttr(EFashionType Type)
    {
        // Returns the manager's own list, not a copy, so callers that change its fashions change
        // the manager's state. Returns null for a type with no list.
        if (myFashionsData.ContainsKey(Type))
        {
            return myFashionsData[Type];
        }
        return null;
    }
    
	//取得时装属性加点属性
	public static AffectAttr[] GetFashionAffectAttr(EFashionType Type)
    {
        // Returns the per-type merged bonus array last built by CalcSingleFashionSumAttr. Each
        // rebuild assigns a new array, so an array that was already returned does not change
        // afterwards.
        if (myFashionsData.ContainsKey(Type))
        {
            return myFashionsAffectAttr[Type];
        }
        return null;
    }
	/// <summary>
	/// 加载时装的记录
	/// </summary>
	static void LoadFashionRecord()
    {
        // Does nothing unless Control.isHadRecord is set or a non-empty record exists. Entries are
        // split on '|' and fields on ','. Each entry marks the first fashion with the matching
        // type and quality as owned with its level, star and worn flag, recalculates its
        // attributes and applies its appearance if worn. An entry that fails to parse is dropped
        // by the catch, and entries already applied stay applied.
        if(!Control.isHadRecord)
        {
            return;
        }

        string record = PlayerPrefs.GetString(RecordId.FASHION_STATE);
        if (record == null || record == string.Empty)
        {
            return;
        }

        string[] fashionStar = record.Split(new char[] { '|' });
        if (fashionStar == null || fashionStar.Length < 1)
        {
            return;
        }

        for (int i = 0; i < fashionStar.Length; i++)
        {
            if (fashionStar[i] == null)
            {
                continue;
            }
            string[] oneRecord = fashionStar[i].Split(new char[] { ',' });
            if (oneRecord == null || oneRecord.Length < 3)
            {
                continue;
            }
            try
            {
                EFashionType type = (EFashionType)int.Parse(oneRecord[0]);
                byte bQuality = byte.Parse(oneRecord[1]);
                int level = int.Parse(oneRecord[2]);
                int star = int.Parse(oneRecord[3]);

                bool status = int.Parse(oneRecord[4]) == 1;

                // Entries for a type or quality that is not in the loaded tables are ignored, so a
                // record saved against different data does not add fashions.
                if (myFashionsData.ContainsKey(type))
                {
                    List<Fashion> temp = myFashionsData[type];
                    for (int j = 0; j < temp.Count; j++)
                    {
                        if (temp[j].bQuality == bQuality)
                        {
                            temp[j].HadGet = true;
                            temp[j].iLevel = level;
                            temp[j].iStar = star;
                            temp[j].onStatus = status;
                            temp[j].CalcCurrAttr();
                            
                            //如果为影响外形的装备则穿戴上去
                            if (temp[j].onStatus)
                            {
                                Control.playerManager.ModifyCharacterElement(temp[j]);
                            }
                            break;
                        }
                    }
                }

            }
            catch (Exception)
            {
                //出错不写
            }
            
        }

    }
    static void LoadFashinBaseInfo()
    {
        // Reads a short count, then that many records field by field in a fixed sequence with no
        // offsets, so the read order here must match the file layout exactly. Icon and model are
        // stored as ints and mapped to names through Resource.GetResourceName. Types that were not
        // pre-created get a list on demand. An exception stops reading, keeps the records already
        // added, and is logged before the file is closed.
        FileIO io = new FileIO("ti_shizhuang.dat", true);
        if (io.CheckFile())
        {
            try
            {
                int iCount = io.GetShort();
                Debuger.Log("ti_shizhuang = " + iCount);
                for (int i = 0; i < iCount; ++i)
                {
					Fashion tempFashion = new Fashion();
					tempFashion.Type = (EFashionType)io.GetByte();
                    tempFashion.bQuality = io.GetByte();
                    tempFashion.strName = io.GetString();
                    tempFashion.strIcon = Resource.GetResourceName(io.GetInt());
                    tempFashion.strModel = Resource.GetResourceName(io.GetInt());
                    tempFashion.strWeaponFlag = io.GetString();
					tempFashion.iLevel = io.GetShort();
                    tempFashion.iStar = io.GetByte();
                    tempFashion.toGetNeed = new UpNeed();
                    tempFashion.toGetNeed.iLevel = io.GetInt();
                    tempFashion.toGetNeed.InitGoods(io.GetString());
                    tempFashion.buyNeed = new UpNeed();
                    tempFashion.buyNeed.InitGoods(io.GetString());
                    tempFashion.InitEqualGoods(io.GetString());
                    tempFashion.strGet = io.GetString();
					tempFashion.InitEquipSkills(io.GetString());
					tempFashion.strDes = io.GetString();
					// Fashions are appended in file order, which is the order the first-match
					// lookups elsewhere in this class rely on.
					if (!myFashionsData.ContainsKey(tempFashion.Type))
					{
						myFashionsData.Add(tempFashion.Type,new List<Fashion>());
					}
					myFashionsData[tempFashion.Type].Add(tempFashion);
				}
			}
			catch (Exception ex)
			{
				Debuger.LogError(ex.ToString());
			}
			io.Close();
		}
	}
	/// <summary>
	/// 载入强化数据
	/// </summary>
	static void LoadLevelData()
    {
        // The dictionary is created before the file check, so lookups such as GetFashionLevelAttr
        // return null instead of throwing when the file is missing. Rows are grouped by type, then
        // by quality, in file order. Each row holds quality, level, required level, upgrade goods,
        // limit conditions and two attribute strings, the second parsed with true.
        fashionLevelDatas = new Dictionary<EFashionType, Dictionary<byte, List<FashionAttr>>>();
		FileIO io = new FileIO("ti_shizhuang_dengji.dat", true);
		if (io.CheckFile())
		{
			try
			{
				int iCount = io.GetShort();
				Debuger.Log("ti_shizhuang_dengji = " + iCount);
                for (int i = 0; i < iCount; ++i)
				{
                    EFashionType type = (EFashionType)io.GetByte();
					FashionAttr temp = new FashionAttr();
                    temp.bQuality = io.GetByte();
                    temp.iLevel = io.GetShort();
                    temp.iNeedLevel = io.GetInt();
					temp.upNeed = new UpNeed();
					temp.upNeed.InitGoods(io.GetString());
					temp.upLimit = new FashionUpLimit();
					temp.upLimit.InitConditions(io.GetString());
					temp.InitAffectAttr(io.GetString());
					temp.InitAffectAttr(io.GetString(),true);
					if (!fashionLevelDatas.ContainsKey(type))
					{
						fashionLevelDatas.Add(type,new Dictionary<byte, List<FashionAttr>>());
					}
					if (!fashionLevelDatas[type].ContainsKey(temp.bQuality))
					{
						fashionLevelDatas[type].Add(temp.bQuality,new List<FashionAttr>());
					}
					fashionLevelDatas[type][temp.bQuality].Add(temp);

                    
				}
			}
			catch (Exception ex)
			{
				Debuger.LogError(ex.ToString());
			}
			io.Close();
		}
	}
	/// <summary>
	/// 载入升星数据
	/// </summary>
	static void LoadStarData()
    {
        // Built like the level table and also created before the file check. The star number is
        // read as a byte rather than a short, and every row carries a rim colour.
        fashionStarsDatas = new Dictionary<EFashionType, Dictionary<byte, List<FashionAttr>>>();
		FileIO io = new FileIO("ti_shizhuang_xingdeng.dat", true);

		if (io.CheckFile())
		{
			try
			{
				int iCount = io.GetShort();
				Debuger.Log("ti_shizhuang_xingdeng = " + iCount);
                for (int i = 0; i < iCount; ++i)
				{
					FashionAttr temp = new FashionAttr();
                    EFashionType type = (EFashionType)io.GetByte();
					temp.bQuality = io.GetByte();
					temp.iLevel = io.GetByte();
					temp.iNeedLevel = io.GetInt();
                    temp.iAffectLevel = io.GetShort();
                    temp.hadRimColor = true;
					// The four shorts are divided by 255 to get Unity's 0 to 1 colour range.
					// Example: 255 becomes 1.0 and 128 becomes about 0.502.
					temp.rimColor = new Color((float)io.GetShort() / 255, (float)io.GetShort() / 255, (float)io.GetShort() / 255,(float)io.GetShort() / 255);
					temp.upNeed = new UpNeed();
					temp.upNeed.InitGoods(io.GetString());
					temp.upLimit = new FashionUpLimit();
					temp.upLimit.InitConditions(io.GetString());
					temp.InitAffectAttr(io.GetString());
                    temp.InitAffectAttr(io.GetString(), true);

                    if (!fashionStarsDatas.ContainsKey(type))
                    {
                        fashionStarsDatas.Add(type, new Dictionary<byte, List<FashionAttr>>());
                    }
                    if (!fashionStarsDatas[type].ContainsKey(temp.bQuality))
                    {
                        fashionStarsDatas[type].Add(temp.bQuality, new List<FashionAttr>());
                    }
                    fashionStarsDatas[type][temp.bQuality].Add(temp);
                    
				}

			}
			catch (Exception ex)
			{
                Debuger.LogError(ex.ToString());
			}
			io.Close();
		}
	}

    /// <summary>
    /// A linear scan that returns the first row of this type and quality whose iLevel equals Level,
    /// or null when the type, quality or level is absent.
    /// </summary>
    public static FashionAttr GetFashionLevelAttr(EFashionType Type, byte Quality, int Level)
    {
        if (fashionLevelDatas.ContainsKey(Type))
        {
            Dictionary<byte, List<FashionAttr>> qualityList = fashionLevelDatas[Type];
            if (qualityList.ContainsKey(Quality))
            {
                List<FashionAttr> levels = qualityList[Quality];
                for (int i = 0; i < levels.Count; i++)
                {
                    if (levels[i].iLevel == Level)
                    {
                        return levels[i];
                    }
                }
            }
        }
        return null;
    }
    

	/// <summary>
	/// The same lookup on the star table, where Level is the star number.
	/// </summary>
	public static FashionAttr GetFashionStarAttr(EFashionType Type, byte Quality, int Level)
    {
        if (fashionStarsDatas.ContainsKey(Type))
        {
            Dictionary<byte, List<FashionAttr>> qualityList = fashionStarsDatas[Type];
            if (qualityList.ContainsKey(Quality))
            {
                List<FashionAttr> levels = qualityList[Quality];
                for (int i = 0; i < levels.Count; i++)
                {
                    if (levels[i].iLevel == Level)
                    {
                        return levels[i];
                    }
                }
            }
        }
        return null;
    }
    //计算所有时装的总属性
    public static void CalcAllFashionSumAttr()
    {
        // Each per-type array is rebuilt before the total, because SumAllFashionSumAttr reads the
        // per-type arrays.
        CalcSingleFashionSumAttr(EFashionType.ECloth);
        CalcSingleFashionSumAttr(EFashionType.EWeapon);
        CalcSingleFashionSumAttr(EFashionType.EHead);
        SumAllFashionSumAttr();
    }

    public static void SumAllFashionSumAttr()
    {
        // Mode 2 adds every attribute whatever its affect type, so each total is a plain sum over
        // the three per-type arrays. Example: head Atk 10 and weapon Atk 15 give Atk 25. Types
        // other than the three base ones are not included.
        sumAttrList.Clear();
        AffectAttr[] typeAttrs = myFashionsAffectAttr[EFashionType.EHead];
        foreach (AffectAttr attr in typeAttrs)
        {
            AddCurrAffectAttr(2, attr, ref sumAttrList, false);
        }

        typeAttrs = myFashionsAffectAttr[EFashionType.ECloth];
        foreach (AffectAttr attr in typeAttrs)
        {
            AddCurrAffectAttr(2, attr, ref sumAttrList, false);
        }
        
		typeAttrs = myFashionsAffectAttr[EFashionType.EWeapon];
		foreach (AffectAttr attr in typeAttrs)
		{
			AddCurrAffectAttr(2, attr, ref sumAttrList,false);
		}


		sumRealAttrList.Clear();
		typeAttrs = myFashionsRealAffectAttr[EFashionType.EHead];
		foreach (AffectAttr attr in typeAttrs)
		{
			AddCurrAffectAttr(2, attr, ref sumRealAttrList, false);
		}

		typeAttrs = myFashionsRealAffectAttr[EFashionType.ECloth];
		foreach (AffectAttr attr in typeAttrs)
		{
			AddCurrAffectAttr(2, attr, ref sumRealAttrList, false);
		}

		typeAttrs = myFashionsRealAffectAttr[EFashionType.EWeapon];
		foreach (AffectAttr attr in typeAttrs)
		{
			AddCurrAffectAttr(2, attr, ref sumRealAttrList, false);
		}
    }

    public static void CalcSingleFashionSumAttr(EFashionType Type)
    {
        // Merges owned fashions of one type into fresh lists using mode 1. For an ESet entry, the
        // status passed is whether the item is the main weapon, for weapons, or whether it is
        // worn, for other types, so only that item's ESet value can set the result. Unowned
        // fashions contribute nothing. The results replace the per-type arrays.
        List<AffectAttr> attrList = new List<AffectAttr>();
		List<AffectAttr> realAttrList = new List<AffectAttr>();
        List<Fashion> types = myFashionsData[Type];
        if (Type == EFashionType.EWeapon)
        {
            for (int j = 0; j < types.Count; j++)
            {
                if (types[j].HadGet)
                {
                    //单个时装的属性计算
                    for (int t = 0; t < types[j].currAffectAttr.Count; t++)
                    {
                        // This is a reference comparison, so only the Fashion object that is the
                        // main weapon counts as applied. An equal copy, such as a trial Fashion,
                        // does not.
                        AddCurrAffectAttr(1, types[j].currAffectAttr[t], ref attrList, types[j] ==PlayerManager.player.mainWeapon);
                    }
					//单个时装额外属性计算
					for (int t = 0; t < types[j].currRealAffectAttr.Count; t++)
					{
						AddCurrAffectAttr(1, types[j].currRealAffectAttr[t], ref realAttrList, types[j] == PlayerManager.player.mainWeapon);
					}
                }
            }
        }
        else
        {
			for (int j = 0; j < types.Count; j++)
			{
				if (types[j].HadGet)
				{
					//单个时装的属性计算
					for (int t = 0; t < types[j].currAffectAttr.Count; t++)
					{
						AddCurrAffectAttr(1, types[j].currAffectAttr[t], ref attrList, types[j].onStatus);
					}
					//单个时装额外属性计算
					for (int t = 0; t < types[j].currRealAffectAttr.Count; t++)
					{
						AddCurrAffectAttr(1, types[j].currRealAffectAttr[t], ref realAttrList, types[j].onStatus);
					}
				}
			}
        }
        myFashionsAffectAttr[Type] = attrList.ToArray();
		myFashionsRealAffectAttr[Type] = realAttrList.ToArray();
    }

    /// <summary>
    /// Merges one attribute into a list, one entry per attribute type. Mode 1 (per type) lets an
    /// ESet entry overwrite the value only when status is true (worn item, or the main weapon);
    /// otherwise ESet entries are ignored. Every other case, including mode 2
    /// (cross-type sum), adds values. Example: worn ESet 50 then unworn ESet 80 gives 50.
    /// </summary>
    static void AddCurrAffectAttr(byte type, AffectAttr attr, ref List<AffectAttr> attrList, bool status)
    {
        // The entries in attrList are copies made below, so overwriting or adding to them never
        // alters the source AffectAttr on a fashion.
        foreach (AffectAttr currAttr in attrList)
        {
            if (currAttr.eAttrType == attr.eAttrType)
            {
                // Order matters for ESet in mode 1. Example: an EAdd Atk 10 followed by a worn
                // ESet Atk 50 leaves 50, but a worn ESet 50 followed by an EAdd 10 gives 60.
                if (type == 1 && attr.eAffectType == EAttrAffectType.ESet)
                {
                    if (status)
                    {
                        currAttr.AffectValue = attr.AffectValue;
                    }
                }
                else
                {
                    currAttr.AffectValue += attr.AffectValue;
                }
                return;
            }
        }
        if (type == 1 && attr.eAffectType == EAttrAffectType.ESet && !status)
        {
            return;
        }
        AffectAttr tempAttr = new AffectAttr();
        tempAttr.eAffectType = attr.eAffectType;
        tempAttr.eAttrType = attr.eAttrType;
        // The stored label gets a colon appended, so "Atk" becomes "Atk:". Only the first entry of
        // each type keeps its label; later merges change only the value.
        tempAttr.strAffectAttr = string.Format("{0}:", attr.strAffectAttr);
        tempAttr.AffectValue = attr.AffectValue;
        attrList.Add(tempAttr);
    }
}
