/*
 * A daily mission whose progress is a running count added through the inherited Value setter, with
 * completion reported to Statistics.
 */
using UnityEngine;

public class DayMission:Mission
{
    public DayMissionType Type;
    public void CheckCondition(int value)
    {
         // State is captured before the add so the change to completed can be detected.
         bool completed = State == MissionStatus.ECompleted;
         Value += value;
         // Logged only by the call that completes it.
         if (!completed && State == MissionStatus.ECompleted)
         {
             Statistics.OnMission(Statistics.MissionChallengeType.MISSION_DAY, string.Format("每日任务:{0}", strName));
         }
    }
    public override void HandleGetAward()
    {
        base.HandleGetAward();
    }
}
