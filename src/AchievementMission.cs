/*
 * Tracks a staged achievement. InitCondition reads its thresholds and rewards from a
 * "need,rewardId|need,rewardId" string, and Init then starts it at stage 0. CheckCondition feeds
 * progress either into iValue directly or into the inherited Value setter, depending on Type.
 * HandleGetAward pays the current stage, moves to the next threshold and re-checks progress
 * already made. NeedParm and Reward are both indexed by iCurrNeedIndex, so InitCondition must run
 * before Init and the two arrays must stay the same length.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementMission:Mission
{
    public AchievementType Type;

    /// <summary>
    /// 只是一个限定值 需要额外的判断
    /// </summary>
    public int iLimitValue;
    /// <summary>
    /// 这个成就任务的条件 支持累加
    /// </summary>
    public int[] NeedParm;
    /// <summary>
    /// One reward per stage, parallel to NeedParm; Init and HandleGetAward read it at
    /// iCurrNeedIndex without a separate length check.
    /// </summary>
    public RewardInfo[] Reward;
    /// <summary>
    /// 用于判断任务的阶段
    /// </summary>
    public int iCurrNeedIndex;
    /// <summary>
    /// When set, a non-init CheckCondition call that ends with the stage completed claims the
    /// reward at once.
    /// </summary>
    public bool autoGetAward;

    /// <summary>
    /// 初始化成就任务
    /// </summary>
    public void Init()
    {
        iCurrNeedIndex = 0;
        // An empty or missing NeedParm returns before iNeed, currReward or the description are
        // touched, so they keep whatever they held before.
        if (NeedParm == null || NeedParm.Length < 1)
        {
            return;
        }
        iNeed = NeedParm[iCurrNeedIndex];
        currReward = Reward[iCurrNeedIndex];
        iValue = 0;
        string value=iNeed.ToString();
        switch (Type)
        {
            case AchievementType.EPlayerLevel:
                iValue = 0;
                State = MissionStatus.ENotCompleted;
                strProgress = string.Format("<color=red>{0}</color>/{1}", iValue, iNeed);
                break;
            case AchievementType.EFinishCheckpoint:
                State = MissionStatus.ENotCompleted;
                // Checkpoint stages hold a scene id in iNeed, so the description shows the scene
                // name instead of the number.
                value = ChooseFubenGUI.GetSceneName(iNeed);
                strProgress = string.Format("<color=red>{0}</color>", value);
                break;
            default:
                 // Other types go through the Value setter, which writes the red or green progress
                 // text and the state; with iNeed 0 the mission starts out completed.
                 Value = iValue;
                 break;
        }

        // Example: with strInfo "{0} {1}", iNeed 5 and iLimitValue 3, the description reads "5 3";
        // without a limit only {0} is filled.
        if (iLimitValue > 0)
        {
            strDes = string.Format(strInfo, value, iLimitValue);
        }
        else
        {
            strDes = string.Format(strInfo, value);
        }
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="condition"></param>
    public void InitCondition(string condition)
    {
        if (condition == null)
        {
            return;
        }
        // Example: "10,3|20,4" yields NeedParm {10, 20} and Reward {info 3, info 4}; entries with
        // fewer than two fields are skipped.
        string[] conditions = condition.Split(new char[]{'|'});
        if (conditions == null || conditions.Length < 1)
        {
            return;
        }
        var tempList = new List<int>();
        var tempRewardList = new List<RewardInfo>();
        foreach (var v in conditions)
        {
            string[] contions = v.Split(new char[] { ',' });
            if (contions == null||contions.Length<2)
            {
                continue;
            }
            // The reward is added before the need, and only after both parses succeed, so a bad
            // entry adds to neither list and the two arrays keep the same length.
            try
            {
                int need = int.Parse(contions[0]);
                tempRewardList.Add(RewardManager.GetRewardInfo(int.Parse(contions[1])));
                tempList.Add(need);
            }
            catch (System.Exception e)
            {
                Debuger.LogError(e.ToString());
            }
        }
        NeedParm = tempList.ToArray();
        Reward = tempRewardList.ToArray();
        tempList.Clear();
        tempRewardList.Clear();
        tempList = null;
        tempRewardList = null;
    }

    /// <summary>
    /// 领取成就任务的奖励 即获取新的条件
    /// </summary>
    public override void HandleGetAward()
    {
        // The base call pays the current stage and marks it EHadGetReward; on the last stage
        // nothing else changes, so the achievement stays claimed.
        base.HandleGetAward();
        if (iCurrNeedIndex + 1 < NeedParm.Length)
        {
            this.iCurrNeedIndex++;
            // FreeIcon works on currReward, so it must run before currReward is swapped, and
            // LoadIcon must run after.
            FreeIcon();
            iNeed = NeedParm[iCurrNeedIndex];
            currReward = Reward[iCurrNeedIndex];
            LoadIcon();
            State = MissionStatus.ENotCompleted;
            string value = iNeed.ToString();
            switch (Type)
            {
                case AchievementType.EPlayerLevel:
                    // Level progress carries across stages: at level 15 with stages 10 and 20,
                    // claiming the first stage shows a red 15/20.
                    if (iValue >= iNeed)
                    {
                        State = MissionStatus.ECompleted;
                        strProgress = string.Format("<color=green>{0}</color>/{1}", iValue, iNeed);

                    }
                    else
                    {
                        State = MissionStatus.ENotCompleted;
                        strProgress = string.Format("<color=red>{0}</color>/{1}", iValue, iNeed);
                    }
                    break;
                case AchievementType.EFinishCheckpoint:
                    value = ChooseFubenGUI.GetSceneName(iNeed);
                    // Checkpoint stages ask ChooseFubenGUI whether the new scene is already
                    // finished, so a scene cleared earlier completes the stage at once.
                    if (ChooseFubenGUI.IsSceneFinish(iNeed))
                    {
                        iValue = iNeed;
                        State = MissionStatus.ECompleted;
                        strProgress = string.Format("<color=green>{0}</color>", ChooseFubenGUI.GetSceneName(iNeed));
                    }
                    else
                    {
                        State = MissionStatus.ENotCompleted;
                        strProgress = string.Format("<color=red>{0}</color>", ChooseFubenGUI.GetSceneName(iNeed));
                    }
                    break;
                default:
                    // Reapplies the accumulated count to the new threshold through the setter, so
                    // a count already past it completes the stage immediately.
                    Value = iValue;
                    break;
            }

            if (iLimitValue > 0)
            {
                strDes = string.Format(strInfo,value, iLimitValue);
            }
            else
            {
                strDes = string.Format(strInfo, value);
            }
        }
    }

    /// <summary>
    /// is_init suppresses the statistics report and the auto-claim, leaving only the progress
    /// update.
    /// </summary>
    public void CheckCondition(float value, int limit, bool is_init = false)
    {
        // With iLimitValue above zero, only calls whose limit equals it are counted; others are
        // ignored entirely.
        if (iLimitValue > 0)
        {
            if (iLimitValue != limit)
            {
                return;
            }
        }
        switch (Type)
        {
            case AchievementType.EPlayerLevel:
                // Only a higher value counts, so iValue holds the best level seen so far.
                if (value > iValue)
                {
                    iValue = value;
                    if (iValue >= iNeed)
                    {
                        strProgress = string.Format("<color=green>{0}</color>/{1}", iValue, iNeed);
                        if (State == MissionStatus.ENotCompleted)
                        {
                            State = MissionStatus.ECompleted;
                        }
                        
                    }
                    else
                    {
                        State = MissionStatus.ENotCompleted;
                        strProgress = string.Format("<color=red>{0}</color>/{1}", iValue, iNeed);
                    }
                }
                break;
            case AchievementType.EFinishCheckpoint:
                // A checkpoint stage completes only when the reported scene id equals iNeed, and
                // it is not re-evaluated once completed.
                if (State == MissionStatus.ENotCompleted)
                {
                    if (value == iNeed)
                    {
                        State = MissionStatus.ECompleted;
                        strProgress = string.Format("<color=green>{0}</color>", ChooseFubenGUI.GetSceneName(iNeed));
                        iValue = value;
                    }
                    else
                    {
                        State = MissionStatus.ENotCompleted;
                        strProgress = string.Format("<color=red>{0}</color>", ChooseFubenGUI.GetSceneName(iNeed));
                    }
                }
                break;
            default:
                // Other types add to the running total, so each value passed in is an increment,
                // not an absolute.
                Value += value;
                break;
        }
        // Runs on any non-init call that ends completed, including one where the stage was already
        // completed. With autoGetAward, only one stage is claimed per call, since HandleGetAward
        // does not call back here.
        if (!is_init && State == MissionStatus.ECompleted)
        {
            Statistics.OnMission(Statistics.MissionChallengeType.MISSION_DAY, string.Format("成就任务:{0}", strName));
            if (autoGetAward)
            {
                HandleGetAward();
            }
        }
    }
}
