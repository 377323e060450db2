/*
 * An EventTimer that resolves a player death on expiry: if the EPlayerDie guide does not trigger,
 * it offers revival while revivals remain, or else opens the failure screen.
 */
using UnityEngine;

public class HandlePlayerDieTimer : EventTimer {
    private int iCurrReliveTime;
    private int iHadReliveTime;

    public HandlePlayerDieTimer(int curr_time,int had_time,int endTime,bool isRemove)
        : base(endTime, isRemove) {
        iCurrReliveTime = curr_time;
        iHadReliveTime = had_time;
    }

    public override void OnTimeUp() {
        if (!Control.myGuideManager.TriggerGuide(MyGuide.ETrigger.EPlayerDie, SceneManager.sceneCore.iBaseId.ToString(), null))
        {
            // Example: iCurrReliveTime 2 and iHadReliveTime 3 open ReliveGUI; 3 and 3 end the run.
            if (iCurrReliveTime < iHadReliveTime)
            {
                Control.guiManager.OpenGUI(new ReliveGUI(false));
            }
            else
            {
                ChooseFubenGUI.OpenFailedFubenGUI();
            }
        }
    }
}
