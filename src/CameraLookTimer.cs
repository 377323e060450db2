using UnityEngine;

public class CameraLookTimer : EventTimer {
    private float lastDis;

    /// <summary>
    /// When lookAt is null the camera is not moved, and OnTimeUp resets it at its current distance.
    /// </summary>
    public CameraLookTimer(int endTime, bool isRemove, Transform lookAt, float dis)
        : base(endTime, isRemove) {
            lastDis = Control.sceneManager.GetCameraDist();
            if (lookAt != null)
            {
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
