/*
 * An EventTimer that, when it runs out, opens the failure screen through
 * ChooseFubenGUI.OpenFailedFubenGUI.
 */
using UnityEngine;

public class FubenFailedTimer : EventTimer {
    public FubenFailedTimer(int endTime, bool isRemove)
        : base(endTime, isRemove) {

    }

    public override void OnTimeUp() {
        ChooseFubenGUI.OpenFailedFubenGUI();
    }
}
