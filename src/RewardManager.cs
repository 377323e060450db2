/*
 * Loads the reward, display, login-reward, daily-mission and achievement tables from .dat files
 * into static collections, restores player progress from PlayerPrefs, and reports whether anything
 * can be claimed. LoadAllRewardInfo has to run before LoadMissionInfo, because daily missions
 * resolve their reward ids through GetRewardInfo against allRewardInfo, and each RewardInfo
 * resolves its display entries against allAwardShow. LoadMissionInfo rebuilds every list, resets
 * login state to day 1, and applies saved records only when Control.isHadRecord is set; daily
 * progress is restored only on the same day. The check methods write slots 0 to 2 of
 * AwardGUI.AwardState and send their combined result to MainGUI. The Save methods write the same
 * pipe- and comma-separated strings that the record loaders parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardManager
{
    #region 静态数据
    /// <summary>
    /// Sets how many probability and item pairs LoadRewardInfo reads for each record, so changing
    /// it changes the record layout expected in ti_jiangli.dat.
    /// </summary>
    public static int MAX_AWARD_COUNT = 5;				//最大奖励物品个数
    /// <summary>
    /// Keyed by reward id, filled by LoadRewardInfo and read through GetRewardInfo.
    /// </summary>
    private static Dictionary<int, RewardInfo> allRewardInfo;
    /// <summary>
    /// Keyed by show id; it must be built before allRewardInfo, because each RewardInfo looks up
    /// its display entries here.
    /// </summary>
    private static Dictionary<int, AwardShow> allAwardShow;
    #endregion
    #region 内部数据
    //登录
    public static List<LoginReward> loginReward;
    //每日任务
    public static List<DayMission> allDayMission;
    //成就任务
    public static List<AchievementMission> allAchieveMission;
    /// <summary>
    /// Maps each DayMissionType to its index in allDayMission; only the first mission of a type is
    /// kept, so each type points at exactly one entry.
    /// </summary>
    private static Dictionary<DayMissionType, int> dayMissionLink;				//每日任务动作关联列表
    /// <summary>
    /// Raised to the largest iDay read in LoadLoginRewardInfo; it is not reset before that loop, so
    /// it keeps the largest day seen across all loads.
    /// </summary>
    public static int MAX_LOGIN_DAY = 0;		//天数最大值
    /// <summary>
    /// Starts from 1; LoadMissionInfo resets it and then overwrites it from the save.
    /// </summary>
    public static int iCurrLoginDay;		//当前是第几天登录
    public static bool hadGetCurrLoginAward = false;		//是否已经领取了当前这一天的每日登录奖励
    private static string strLastExitTime;		//上一次退出的时间
    #endregion
    #region 公共接口
    //检查所有任务领取状态
    public static void CheckAllAwardState()
    {
        // All three checks always run, with no short-circuit, because each one also writes its own
        // AwardState slot; the reward system indicator lights if any one of them is claimable.
        int stateNum = 0;
        stateNum += CheckLoginAwardState() ? 1 : 0;
        stateNum += CheckDayMissionAwardState() ? 1 : 0;
        stateNum += ChecAchieveMissionAwardState() ? 1 : 0;
        MainGUI.ModifySystemState(GameSystemType.EReward, (stateNum > 0));
    }
    //检查登录任务领取状态
    private static bool CheckLoginAwardState()
    {
        // Claimable only while the current day is within the table and today's reward is
        // unclaimed; for example, with MAX_LOGIN_DAY 7 and iCurrLoginDay 8 this is false whatever
        // the flag says.
        AwardGUI.AwardState[0] = (iCurrLoginDay <= MAX_LOGIN_DAY) && !hadGetCurrLoginAward;
        return AwardGUI.AwardState[0];
    }
    //检查每日任务领取状态
    private static bool CheckDayMissionAwardState()
    {
        // Cleared first so the slot stays false when the list is empty; only ECompleted counts, so
        // missions already in EHadGetReward do not light it.
        AwardGUI.AwardState[1] = false;
        for (int i = 0; i < allDayMission.Count; i++)
        {
            if (allDayMission[i].State == MissionStatus.ECompleted)
            {
                AwardGUI.AwardState[1] = true;
                break;
            }
        }
        return AwardGUI.AwardState[1];
    }
    //检查成就任务领取状态
    private static bool ChecAchieveMissionAwardState()
    {
        // Same rule as the daily check: the slot is cleared first and only an ECompleted
        // achievement sets it.
        AwardGUI.AwardState[2] = false;
        for (int i = 0; i < allAchieveMission.Count; i++)
        {
            if (allAchieveMission[i].State == MissionStatus.ECompleted)
            {
                AwardGUI.AwardState[2] = true;
                break;
            }
        }
        return AwardGUI.AwardState[2];
    }
    //是否已经领取了某天的每日登录奖励
    public static bool IsGetDayLoginAward(int day)
    {
        // Earlier days count as claimed, later days as unclaimed, and the current day follows the
        // flag; with iCurrLoginDay 3 and nothing claimed, day 2 gives true while days 3 and 4 give
        // false.
        if (day == iCurrLoginDay)
        {
            return hadGetCurrLoginAward;
        }
        else if (day > iCurrLoginDay)
        {
            return false;
        }
        return true;
    }
    //检查每日任务动作关联
    public static void CheckDayMiisionCondition(DayMissionType type, int value = 1)
    {
        // Types with no loaded mission are ignored; the index from dayMissionLink avoids scanning
        // the list.
        if (dayMissionLink.ContainsKey(type))
        {
            allDayMission[dayMissionLink[type]].CheckCondition(value);
        }
    }
    //检查成就任务动作关联
    public static void CheckAchieveMiisionCondition(AchievementType type, float value = 1, int limitValue = 0)
    {
        // Unlike daily missions, several achievements can share a type, and each matching one
        // receives the value.
        for (int i = 0; i < allAchieveMission.Count; i++)
        {
            if (allAchieveMission[i].Type == type)
            {
                allAchieveMission[i].CheckCondition(value, limitValue);
            }
        }
    }
    //保存每日登录奖励数据
    public static void SaveLoginData()
    {
        // Written as "day|flag" with flag 1 when claimed, for example "3|1"; LoadLoginAwardRecord
        // reads it back.
        PlayerPrefs.SetString(RecordId.LOGIN_DAY, string.Format("{0}|{1}", iCurrLoginDay, hadGetCurrLoginAward ? 1 : 0));
    }
    //保存每日任务数据
    public static void SaveDayMissionData()
    {
        if (allDayMission == null) return;
        string strResults = string.Empty;
        for (int i = 0; i < allDayMission.Count; i++)
        {
            // The separator goes before every record except the first; this works because a
            // formatted record is never empty.
            if (strResults != string.Empty) strResults += "|";
            // One "type,value,state" record per mission, with type written as its byte value;
            // LoadDayMissionRecord matches records back by type, not by mission id.
            strResults += string.Format("{0},{1},{2}", (byte)allDayMission[i].Type, allDayMission[i].Value, (int)allDayMission[i].State);
        }
        PlayerPrefs.SetString(RecordId.DAY_MISSION_STATE, strResults);
    }
    //保存成就任务数据
    public static void SaveAchieveMissionData()
    {
        if (allAchieveMission == null) return;
        string strResults = string.Empty;
        for (int i = 0; i < allAchieveMission.Count; i++)
        {
            if (strResults != string.Empty) strResults += "|";
            // Four fields: id, current need index, value and state; the loader matches by id and
            // treats the fourth field as optional.
            strResults += string.Format("{0},{1},{2},{3}", allAchieveMission[i].iMissionId, allAchieveMission[i].iCurrNeedIndex, allAchieveMission[i].Value, (int)allAchieveMission[i].State);
        }
        PlayerPrefs.SetString(RecordId.ACHIEVEMENT_STATE, strResults);
    }
    //加载/释放每日登录奖励图标
    public static void LoadLoginAwardIcon(bool free = false)
    {
        if(loginReward==null||loginReward.Count<1) return;
        // A true argument releases the icons and false loads them; the two methods below follow
        // the same pattern.
        if (free)
        {
            for (int i = 0; i < loginReward.Count;i++ )
            {
                loginReward[i].FreeIcon();
            }
        }
        else
        {
            for (int i = 0; i < loginReward.Count; i++)
            {
                loginReward[i].LoadIcon();
            }
        }
    }
    //加载/释放每日任务奖励图标
    public static void LoadDayMissonIcon(bool free = false)
    {
        if (allDayMission == null || allDayMission.Count < 1) return;
        if (free)
        {
            for (int i = 0; i < allDayMission.Count; i++)
            {
                allDayMission[i].FreeIcon();
            }
        }
        else
        {
            for (int i = 0; i < allDayMission.Count; i++)
            {
                allDayMission[i].LoadIcon();
            }
        }
    }
    //加载/释放成就任务奖励图标
    public static void LoadAchieveMissonIcon(bool free = false)
    {
        if (allAchieveMission == null || allAchieveMission.Count < 1) return;
        if (free)
        {
            for (int i = 0; i < allAchieveMission.Count; i++)
            {
                allAchieveMission[i].FreeIcon();
            }
        }
        else
        {
            for (int i = 0; i < allAchieveMission.Count; i++)
            {
                allAchieveMission[i].LoadIcon();
            }
        }
    }
    #endregion
    #region 加载任务数据
    //加载奖励基础数据
    public static void LoadAllRewardInfo()
    {
        // Display entries come first because LoadRewardInfo resolves each reward's display through
        // allAwardShow.
        LoadAllAwardShow();
        LoadRewardInfo();
    }
    //加载登录/每日任务/成就任务
    public static void LoadMissionInfo(bool sameDay)
    {
        // LoadDayMissionInfo calls GetRewardInfo, so LoadAllRewardInfo must already have filled
        // allRewardInfo.
        LoadLoginRewardInfo();
        LoadAchieveMissionInfo();
        LoadDayMissionInfo();
        // Defaults used when there is no save: day 1, reward not yet claimed.
        hadGetCurrLoginAward = false;
        iCurrLoginDay = 1;
        if (Control.isHadRecord)
        {//如果存在存档
            LoadLoginAwardRecord(sameDay);				//加载每日登录奖励数据
            // On a new day the daily record is not applied, so every daily mission keeps the Value
            // of 0 given at load.
            if (sameDay)
            {
                LoadDayMissionRecord();					//加载每日任务数据
            }
            LoadAchievementMissionRecord();				//加载成就任务数据
        }
        CheckAllAwardState();
    }
    //加载奖励基础数据
    private static void LoadRewardInfo()
    {
        allRewardInfo = new Dictionary<int, RewardInfo>();
        // All table loaders share this pattern: a short count, then fixed-order fields per record;
        // a read error is logged, records already added are kept, and the file is closed
        // afterwards.
        FileIO file = new FileIO("ti_jiangli.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int count = file.GetShort();
                Debuger.Log("ti_jiangli count = " + count);
                for (int i = 0; i < count; i++)
                {
                    int id = file.GetInt();
                    RewardInfo re = new RewardInfo();
                    re.InitAwardShow(file.GetString(), allAwardShow);
                    re.fProbability = new float[MAX_AWARD_COUNT];
                    re.allAwardItems = new AwardItem[MAX_AWARD_COUNT];
                    // Each record holds exactly MAX_AWARD_COUNT pairs, read alternately as
                    // probability then item.
                    for (int j = 0; j < MAX_AWARD_COUNT; j++)
                    {
                        re.fProbability[j] = file.GetFloat();
                        re.allAwardItems[j] = new AwardItem(file.GetString());
                    }
                    // The first record for an id wins; later duplicates are read, which keeps the
                    // stream aligned, and then discarded.
                    if (!allRewardInfo.ContainsKey(id))
                        allRewardInfo.Add(id, re);
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }
    //加载所有的显示属性
    private static void LoadAllAwardShow()
    {
        allAwardShow = new Dictionary<int, AwardShow>();
        FileIO file = new FileIO("ti_jiangli_show.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int count = file.GetShort();
                Debuger.Log("ti_jiangli_show count = " + count);
                for (int i = 0; i < count; i++)
                {
                    AwardShow show = new AwardShow();
                    show.iShowId = file.GetInt();
                    show.strName = file.GetString();
                    // The icon is stored in the file as an integer resource id and converted to a
                    // name here.
                    show.strIcon = Resource.GetResourceName(file.GetInt());
                    show.iQuality = file.GetByte();
                    show.strDes = file.GetString();
                    show.iLevel = file.GetShort();
                    // For a duplicate show id the later record replaces the earlier one, the
                    // opposite of reward ids.
                    if (allAwardShow.ContainsKey(show.iShowId))
                    {
                        allAwardShow[show.iShowId] = show;
                    }
                    else
                    {
                        allAwardShow.Add(show.iShowId, show);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }
    //加载每日登录奖励信息
    private static void LoadLoginRewardInfo()
    {
        loginReward = new List<LoginReward>();
        FileIO file = new FileIO("ti_meiri_denglu.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int count = file.GetShort();
                Debuger.Log("ti_meiri_denglu count = " + count);
                for (int i = 0; i < count; i++)
                {
                    LoginReward lr = new LoginReward();
                    lr.iDay = file.GetInt();
                    lr.InitGoods(file.GetString());
                    if (lr.goods != null && lr.goods.Length > 0)
                    {
                        // Set from the first goods entry only: a prop id of 5 or 1500 gives true,
                        // 500 gives false.
                        lr.isProps = (lr.goods[0].iPropId > 1000 || lr.goods[0].iPropId < 10);
                    }
                    if (MAX_LOGIN_DAY <= lr.iDay)
                    {
                        MAX_LOGIN_DAY = lr.iDay;
                    }
                    loginReward.Add(lr);
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }
    //加载每日任务信息
    private static void LoadDayMissionInfo()
    {
        allDayMission = new List<DayMission>();
        dayMissionLink = new Dictionary<DayMissionType, int>();
        FileIO file = new FileIO("ti_meiri_renwu.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int count = file.GetShort();
                Debuger.Log("ti_meiri_renwu count = " + count);
                for (int i = 0; i < count; i++)
                {
                    DayMission dayMission = new DayMission();
                    dayMission.iMissionId = file.GetInt();
                    dayMission.Type = (DayMissionType)file.GetByte();
                    dayMission.strName = file.GetString();
                    dayMission.bQuality = file.GetByte();
                    dayMission.strInfo = file.GetString();
                    dayMission.iNeed = file.GetInt();
                    // Null when the reward id is not in allRewardInfo.
                    dayMission.currReward = GetRewardInfo(file.GetInt());
                    dayMission.Value = 0;
                    // strInfo is a format string whose {0} is filled with iNeed.
                    dayMission.strDes = string.Format(dayMission.strInfo, dayMission.iNeed);
                    // A duplicate type is dropped only after all its fields are read, so the next
                    // record still starts at the right position.
                    if (dayMissionLink.ContainsKey(dayMission.Type))
                    {
                        continue;
                    }
                    else
                    {
                        allDayMission.Add(dayMission);
                        // Stores the list position just taken, which CheckDayMiisionCondition and
                        // LoadDayMissionRecord use to index allDayMission.
                        dayMissionLink.Add(dayMission.Type, allDayMission.Count - 1);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }
    //加载成就任务信息
    private static void LoadAchieveMissionInfo()
    {
        allAchieveMission = new List<AchievementMission>();
        FileIO file = new FileIO("ti_chengjiu.dat", true);
        if (file.CheckFile())
        {
            try
            {
                int count = file.GetShort();
                Debuger.Log("ti_chengjiu count = " + count);
                for (int i = 0; i < count; i++)
                {
                    AchievementMission achieveMission = new AchievementMission();
                    achieveMission.iMissionId = file.GetInt();
                    achieveMission.Type = (AchievementType)file.GetByte();
                    achieveMission.strName = file.GetString();
                    achieveMission.bQuality = file.GetByte();
                    achieveMission.iLimitValue = file.GetInt();
					// Stored as an int; only the value 1 turns automatic award on.
					achieveMission.autoGetAward=file.GetInt()==1;
                    achieveMission.strInfo = file.GetString();
                    achieveMission.InitCondition(file.GetString());
                    achieveMission.Init();
                    allAchieveMission.Add(achieveMission);
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log(e.ToString());
            }
            file.Close();
        }
    }
    //加载登录奖励记录
    private static void LoadLoginAwardRecord(bool sameDay)
    {
        string strData = PlayerPrefs.GetString(RecordId.LOGIN_DAY);
        // PlayerPrefs.GetString returns an empty string for a missing key, so that case ends at
        // the length check below, because splitting it yields one element.
        if (strData == null)
        {
            return;
        }
        string[] allData = strData.Split('|');
        if (allData == null || allData.Length < 2)
        {
            return;
        }
        iCurrLoginDay = int.Parse(allData[0]);				//当前天数	
        hadGetCurrLoginAward = (int.Parse(allData[1]) == 1) ? true : false;		//是否领取了当前这一天的每日登录奖励
        // A new day advances only if the previous day's reward was claimed: a saved "3|1" becomes
        // day 4 unclaimed, while "3|0" stays on day 3.
        if (!sameDay && hadGetCurrLoginAward)
        {//如果不是同一天
            iCurrLoginDay++;
            hadGetCurrLoginAward = false;
        }
    }
    //加载每日记录
    private static void LoadDayMissionRecord()
    {
        if (!PlayerPrefs.HasKey(RecordId.DAY_MISSION_STATE))
        {
            return;
        }
        string strData = PlayerPrefs.GetString(RecordId.DAY_MISSION_STATE);
        if (strData == null || strData == string.Empty)
        {
            return;
        }
        string[] allData = strData.Split('|');
        if (allData == null || allData.Length < 1)
        {
            return;
        }
        foreach (string str in allData)
        {
            string[] thisData = str.Split(',');
            // Records with fewer than three fields are skipped, and parse errors are swallowed per
            // record, so one bad entry does not stop the rest.
            if (thisData == null || thisData.Length < 3)
            {
                continue;
            }
            try
            {
                DayMissionType type = (DayMissionType)(int.Parse(thisData[0]));
                int value = int.Parse(thisData[1]);
                MissionStatus state = (MissionStatus)(int.Parse(thisData[2]));
                if (dayMissionLink.ContainsKey(type))
                {
                    allDayMission[dayMissionLink[type]].Value = value;
                    // Value is always restored, but the saved state is copied only when it is
                    // EHadGetReward.
                    if (state == MissionStatus.EHadGetReward)
                    {
                        allDayMission[dayMissionLink[type]].State = state;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
    //加载成就任务记录
    private static void LoadAchievementMissionRecord()
    {
        if (!PlayerPrefs.HasKey(RecordId.ACHIEVEMENT_STATE))
        {
            return;
        }
        string strData = PlayerPrefs.GetString(RecordId.ACHIEVEMENT_STATE);
        if (strData == null || strData == string.Empty)
        {
            return;
        }
        string[] allData = strData.Split('|');
        if (allData == null || allData.Length < 1)
        {
            return;
        }
        foreach (string str in allData)
        {
            string[] thisData = str.Split(',');
            if (thisData == null || thisData.Length < 3)
            {
                continue;
            }
            try
            {
                int id = int.Parse(thisData[0]);
                int currIndex = int.Parse(thisData[1]);
                int value = int.Parse(thisData[2]);
                MissionStatus state = MissionStatus.ENotCompleted;			//任务状态
                // The fourth field is optional; without it the state defaults to ENotCompleted.
                if (thisData.Length > 3)
                {//如果存在数据
                    state = (MissionStatus)(int.Parse(thisData[3]));
                }

                for (int i = 0; i < allAchieveMission.Count; i++)
                {
                    if (allAchieveMission[i].iMissionId == id)
                    {
                        allAchieveMission[i].iCurrNeedIndex = currIndex;
                        // If the saved index is past the end of NeedParm, iNeed and currReward
                        // keep the values set during loading.
                        if (allAchieveMission[i].NeedParm.Length > currIndex)
                        {
                            allAchieveMission[i].iNeed = allAchieveMission[i].NeedParm[currIndex];
                            allAchieveMission[i].currReward = allAchieveMission[i].Reward[currIndex];
                        }
                        string strValue = allAchieveMission[i].iNeed.ToString();
                        // For checkpoint achievements, {0} shows a scene name from ChooseFubenGUI
                        // instead of the number.
                        if (allAchieveMission[i].Type == AchievementType.EFinishCheckpoint)
                        {
                            //boss通关
                            strValue = ChooseFubenGUI.GetSceneName(allAchieveMission[i].iNeed);
                        }
                        // A positive limit value also fills {1} in the description.
                        if (allAchieveMission[i].iLimitValue > 0)
                        {
                            allAchieveMission[i].strDes = string.Format(allAchieveMission[i].strInfo, strValue, allAchieveMission[i].iLimitValue);
                        }
                        else
                        {
                            allAchieveMission[i].strDes = string.Format(allAchieveMission[i].strInfo, strValue);
                        }
                        // The saved value is replayed through CheckCondition; the claimed state is
                        // applied after it, so it overrides whatever state CheckCondition sets.
                        allAchieveMission[i].CheckCondition(value, allAchieveMission[i].iLimitValue, true);
                        if (state == MissionStatus.EHadGetReward)
                        {
                            allAchieveMission[i].State = MissionStatus.EHadGetReward;
                        }
                        // Only the first achievement with a matching id is updated.
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
    //根据Id获取奖励物品
    public static RewardInfo GetRewardInfo(int rewardId)
    {
        // Unknown ids return null, and callers such as LoadDayMissionInfo store that null as they
        // are.
        if (allRewardInfo.ContainsKey(rewardId))
        {
            return allRewardInfo[rewardId];
        }
        return null;
    }
    #endregion
}
