/*
 * An EventTimer that, on expiry, shows the completion screen only when the run was finished and
 * the player is still in a Fuben. At night, with chaoshen store data loaded, a matching
 * finish-scene gift first opens NightGiftGUI, and the completion screen is then deferred to
 * OpenFinishSceneGift, which the gift GUI receives as its close callback.
 */
using UnityEngine;

public class FubenSlowMotionTimer : EventTimer
{
    public bool hadFinishFuben = false;
    /// <summary>
    /// Carries the triggered gift from OnTimeUp to the OpenFinishSceneGift callback.
    /// </summary>
    public static GiftTip toOpenGiftWhenFinishScene;

    public FubenSlowMotionTimer(bool finish, int endTime, bool isRemove)
        : base(endTime, isRemove)
    {
        hadFinishFuben = finish;
    }

    public override void OnTimeUp()
    {
        if (hadFinishFuben && PlayerManager.IsInFuben)
        {
            if (NetManager.InNight && StoreManager.chaoshenStoreData != null)
            {
                toOpenGiftWhenFinishScene = MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFinishScene, SceneManager.sceneCore.iBaseId.ToString());
                if (toOpenGiftWhenFinishScene != null)
                {
                    Control.guiManager.OpenGUI(new NightGiftGUI(string.Empty, StoreManager.CHAOSHENG_GIFT, false, null,
                                                                                        new MyGiftTipManager.CloseGiftTip(OpenFinishSceneGift)));
                    return;
                }
            }
            ChooseFubenGUI.OnCompleteFubenGUI();
        }
    }

    public static void OpenFinishSceneGift()
    {
        ChooseFubenGUI.OpenSceneCompleteGUI();
        MyGiftTipManager.OpenGiftGUI(S._("通关成功"), toOpenGiftWhenFinishScene);
    }
}
