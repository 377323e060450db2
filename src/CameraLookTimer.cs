using UnityEngine;

public class CameraLookTimer : EventTimer {
    private float lastDis;

    /// <summary>
    /// When lookAt is null the camera is not moved, yet OnTimeUp still resets it, with lastDis at
    /// 0.
    /// </summary>
    public CameraLookTimer(int endTime, bool isRemove, Transform lookAt, float dis)
        : base(endTime, isRemove) {
            if (lookAt != null)
            {
                lastDis = Control.sceneManager.GetCameraDist();
                Control.sceneManager.SetCamera(lookAt, dis, lookAt.position);
                Control.sceneManager.SetTargetFlag(true);
            }
    }

    public override void OnTimeUp() {
        // Always returns the camera to the controlled player at the saved distance.
        Control.sceneManager.SetCamera(PlayerManager.CurrControlPlayerTrans, lastDis, PlayerManager.CurrControlPlayerTrans.position);
        Control.sceneManager.SetTargetFlag(false);
    }
}
