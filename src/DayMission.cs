using UnityEngine;

/// <summary>
/// Daily mission whose progress is accumulated by CheckCondition.
/// </summary>
public class DayMission:Mission
{
    public DayMissionType Type;
    public void CheckCondition(int value)
    {
         Value += value;
         // Logged on every call while completed, not just the one that completed it.
         if (State == MissionStatus.ECompleted)
         {
             Statistics.OnMission(Statistics.MissionChallengeType.MISSION_DAY, string.Format("每日任务:{0}", strName));
         }
    }
    public override void HandleGetAward()
    {
        base.HandleGetAward();
    }
}
