/*
 * Base for missions. Progress is held in iValue against the target iNeed, and a coloured progress
 * string is kept in step with it. Setting Value drives State, and State asks RewardManager to
 * recheck all award states on completion; HandleGetAward pays currReward and marks the mission
 * claimed. LoadIcon and FreeIcon load and release the reward icons.
 */
using UnityEngine;

public class Mission
{
    /// <summary>
    /// 任务编号
    /// </summary>
    public int iMissionId;
    /// <summary>
    /// 任务名字
    /// </summary>
    public string strName;
    /// <summary>
    /// 任务品质
    /// </summary>
    public byte bQuality;
    /// <summary>
    /// 任务简介
    /// </summary>
    public string strInfo;
    /// <summary>
    /// 任务描述
    /// </summary>
    public string strDes;

    MissionStatus iState = MissionStatus.ENotCompleted;
    /// <summary>
    /// Every assignment of ECompleted, even a repeated one, triggers
    /// RewardManager.CheckAllAwardState.
    /// </summary>
    public MissionStatus State
    {
        get
        {
            return iState;
        }
        set
        {
            iState = value;
            if (iState == MissionStatus.ECompleted)
            {
                RewardManager.CheckAllAwardState();
            }
        }
    }
    /// <summary>
    /// 当前的任务进度
    /// </summary>
    protected float iValue;
    /// <summary>
    /// Compares against iNeed, so iNeed must be set first. Example: with iNeed 10, Value 12 gives a
    /// green "12/10" and completes; Value 7 gives a red "7/10" and resets to ENotCompleted, even
    /// from EHadGetReward.
    /// </summary>
    public float Value 
    {
        get
        {
            return iValue;
        }
        set
        {
            iValue = value;
            if (iValue >= iNeed)
            {
                strProgress = string.Format("<color=green>{0}</color>/{1}", iValue, iNeed);
                // Only a not-completed mission is promoted, so a claimed mission whose value stays
                // above target stays claimed.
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
    }

    public int iNeed;
    /// <summary>
    /// 任务进度的简略说明
    /// </summary>
    public string strProgress;
    /// <summary>
    /// 和此任务对应的奖励
    /// </summary>
    public RewardInfo currReward;

    public virtual void HandleGetAward()
    {
        if (currReward != null)
        {
            // GetAward rolls randomly on each call and may return null or an empty list, in which
            // case nothing is handed out.
            System.Collections.Generic.List<Props> props = currReward.GetAward();
            if (props != null)
            {
                foreach (Props prop in props)
                {
                    PropsManager.HandleGetProps(prop);
                }
            }
        }
        State = MissionStatus.EHadGetReward;
        RewardManager.CheckAllAwardState();
    }
    /// <summary>
    /// 加载图标
    /// </summary>
    public void LoadIcon()
    {
        if (currReward != null && currReward.allAwardShows != null)
        {
            for (int i = 0; i < currReward.allAwardShows.Length; i++)
            {
                // Icons are loaded at 60 by 60 and kept on each AwardShow until FreeIcon releases
                // them by their path.
                currReward.allAwardShows[i].icon = Resource.GetIcon(currReward.allAwardShows[i].strIcon, 60, 60);
            }
        }
    }
    /// <summary>
    /// 释放图标
    /// </summary>
    public void FreeIcon()
    {
        if (currReward != null && currReward.allAwardShows != null)
        {
            for (int i = 0; i < currReward.allAwardShows.Length; i++)
            {
                Resource.FreeIcon(currReward.allAwardShows[i].strIcon);
            }
        }
    }
}
