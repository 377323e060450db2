/*
 * Shows a gift offer window in one of two modes. With a store id it displays that single
 * StoreData; with the default id of -1 it shows the shared time-limited gift list as a column of
 * tabs, one of which is current. Init builds the resources and lays out the tabs, and Open logs a
 * statistics event. Action runs the pulsing scale animations and turns taps on the gift picture
 * into buy or close events, while MainWindow draws the picture, action button, price and close
 * button. Every button goes through GUIEvent, and a purchase reports back through FinishBuy, which
 * drops sold-out gifts or closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightGiftGUI : IGUI, IPropModify
{
    private GUIResource guiRes;
    private GuiData gdata;
    /// <summary>
    /// A value of -1 selects list mode over StoreManager.timeLimitGift; any other value shows only
    /// the store with that id.
    /// </summary>
    private int iStoreId = -1;
    /// <summary>
    /// Holds the same List object as StoreManager.timeLimitGift, so entries removed in FinishBuy
    /// are removed from StoreManager's list too.
    /// </summary>
    private List<TimeLimitGift> timeLimitGift;
    private StoreData currStoreData;
    /// <summary>
    /// Index into timeLimitGift of the tab being shown; iClickIndex holds the tab just pressed in
    /// MainWindow until GUIEvent handles TITLE.
    /// </summary>
    private int iCurrIndex;
    private int iClickIndex;
    private bool isTryUse;
    /// <summary>
    /// Passed to sceneManager.LoginScene when the window is closed through the CLOSE event.
    /// </summary>
    private Scene clickScene;

    private Vector2 clickBgPivot;
    private Vector2 clickFlagPivot;
    /// <summary>
    /// Scale factors applied around clickBgPivot and clickFlagPivot; Action rewrites them each
    /// focused frame and MainWindow applies them to the action button and the flag image.
    /// </summary>
    private float fClickBgScale = 1f;
    private float fFlagScale = 1f;
    private float fFlagScaleDuration = 0.5f;
    private float fClickScaleDuration = 0.25f;
    /// <summary>
    /// Action treats a value of -1 as meaning that no button pulse is running.
    /// </summary>
    private float fFlagScaleStartTime;
    private float fBgScaleStartTime;
    /// <summary>
    /// Seconds left before MainWindow draws the close button. Action counts it down only while the
    /// window has focus, so the 3-second delay pauses while another window holds focus.
    /// </summary>
    private float fHideCloseButton = 3f;
    private string strOrigionGUI;
    private MyGiftTipManager.CloseGiftTip closeEvent;
    private GUIStyle textStyle;
    /// <summary>
    /// When this is set, the price label and close button are not drawn, and taps on the close area
    /// are ignored.
    /// </summary>
    private bool isChaoShenGift;
    private Vector2 scaleScreenMousePs;

    public NightGiftGUI(string origionGUI, int storeId = -1, bool tryuse = false, Scene scene = null, MyGiftTipManager.CloseGiftTip closeEvent = null)
    {
        this.iStoreId = storeId;
        this.isTryUse = tryuse;
        this.clickScene = scene;
        this.strOrigionGUI = origionGUI;
        this.closeEvent = closeEvent;
    }

    #region IGUI implementation
    public void SetGUIResourceList()
    {
        // Adds whatever guiRes currently holds, which stays null until Init has run.
        Control.guiManager.guiResources.Add(guiRes);
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.NightGiftGUI;
        guiRes = new GUIResource("SGiftGUI");
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        // Single mode also sets isChaoShenGift by comparing the id with
        // StoreManager.CHAOSHENG_GIFT.
        if (iStoreId != -1)
        {
            currStoreData = StoreManager.GetStoreById(iStoreId);
            currStoreData.Reset();
            isChaoShenGift = iStoreId == StoreManager.CHAOSHENG_GIFT;
        }
        else
        {
            timeLimitGift = StoreManager.timeLimitGift;
            // An empty list leaves currStoreData null, so MainWindow draws no picture or action
            // button and a BUY from Action is dropped by the null check in GUIEvent.
            if (timeLimitGift.Count > 0)
            {
                iCurrIndex = 0;
                currStoreData = timeLimitGift[iCurrIndex].storeData;
            }
            for (int i = 0; i < timeLimitGift.Count; i++)
            {
                timeLimitGift[i].storeData.Reset();
            }
        }
        // The pivots are the centers of the action button (rects[8]) and the flag image
        // (rects[12]), so each pulse grows in place rather than from the group's corner.
        clickBgPivot = new Vector2(guiRes.rects[8].x + guiRes.rects[8].width * 0.5f, guiRes.rects[8].y + guiRes.rects[8].height * 0.5f);
        clickFlagPivot = new Vector2(guiRes.rects[12].x + guiRes.rects[12].width * 0.5f, guiRes.rects[12].y + guiRes.rects[12].height * 0.5f);
        fClickBgScale = 1f;
        // The flag starts at 1.5 and is overwritten by the pulse on the first focused Action.
        fFlagScale = 1.5f;
        LoadIcon();
        textStyle = new GUIStyle();
        textStyle.font = CommonFont.commonFont;
        textStyle.fontSize = CommonFont.Size18;
        textStyle.alignment = TextAnchor.MiddleCenter;
        textStyle.wordWrap = true;
        textStyle.normal.textColor = new Color(111f / 255f, 85f / 255f, 70f / 255f);
        if (currStoreData != null)
        {
            currStoreData.Reset();
        }
    }

    private void LoadIcon()
    {
        if (iStoreId == -1)
        {
            if (timeLimitGift != null)
            {
                for (int i = 0; i < timeLimitGift.Count; i++)
                {
                    timeLimitGift[i].LoadIcon();
                    // Tabs stack downward from rects[2], one rects[4].height per entry; for
                    // example, the third entry (i = 2) sits 2 × rects[4].height below the first.
                    timeLimitGift[i].rect = guiRes.rects[2];
                    timeLimitGift[i].rect.y += guiRes.rects[4].height * i;
                }
            }
        }
        else if (currStoreData != null)
        {
            // Single mode loads the large photo at 670 by 456, and FreeIcon releases it by the
            // same strBigIcon name.
            currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon, 670, 456);
        }
    }

    private void FreeIcon()
    {
        if (iStoreId == -1)
        {
            if (timeLimitGift != null)
            {
                for (int i = 0; i < timeLimitGift.Count; i++)
                {
                    timeLimitGift[i].FreeIcon();
                }
            }
        }
        else if (currStoreData != null)
        {
            Resource.FreeIcon(currStoreData.strBigIcon);
        }
    }

    /// <summary>
    /// Releases the layout, style and icons; afterwards gdata is null, which makes Action and Draw
    /// return early.
    /// </summary>
    private void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
        textStyle = null;
        FreeIcon();
    }

    public void Open()
    {
        gdata.isShow = true;
        if (iStoreId == -1)
        {
            // List mode reports under a fixed event name and single mode under the store's name;
            // both carry the opening GUI's name under the SOpen key.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["SOpen"] = strOrigionGUI;
            Statistics.OnEvent("所有礼包", dic);
        }
        else
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["SOpen"] = strOrigionGUI;
            Statistics.OnEvent(currStoreData.strName, dic);
            DeviceInterface.PopupSale(iStoreId.ToString());
        }
    }

    public void Close()
    {
        Free();
        // The callback is cleared after its one call, so a repeated Close cannot run it twice.
        if (closeEvent != null)
        {
            closeEvent();
            closeEvent = null;
        }
    }

    public void Action()
    {
        if (gdata == null || gdata.isFocus == false)
        {
            return;
        }
        // The flag pulse is a 0.5 s cycle that eases from 1.1 down to 1 in the first 0.25 s and
        // back up to 1.1 in the second. For example, at 0.375 s the factor is Lerp(1, 1.1, 0.5) =
        // 1.05; past 0.5 s the cycle restarts.
        float fDeltaTime = Time.time - fFlagScaleStartTime;
        if (fDeltaTime <= fFlagScaleDuration)
        {
            if (fDeltaTime < fFlagScaleDuration * 0.5f)
            {
                fFlagScale = Mathf.Lerp(1.1f, 1f, fDeltaTime / 0.25f);
            }
            else
            {
                // Entering the second half of the flag cycle starts one button pulse, unless one
                // is already running.
                if (fBgScaleStartTime == -1f)
                {
                    fBgScaleStartTime = Time.time;
                }
                fFlagScale = Mathf.Lerp(1f, 1.1f, fDeltaTime / 0.25f - 1f);
            }
        }
        else
        {
            fFlagScale = 1.1f;
            fFlagScaleStartTime = Time.time;
        }
        // The button pulse has the same shape over 0.25 s with 0.125 s halves; for example, at
        // 0.1875 s it gives Lerp(1, 1.1, 0.5) = 1.05. When it ends, the start time goes back to
        // -1.
        if (fBgScaleStartTime != -1)
        {
            fDeltaTime = Time.time - fBgScaleStartTime;
            if (fDeltaTime <= fClickScaleDuration)
            {
                if (fDeltaTime < fClickScaleDuration * 0.5f)
                {
                    fClickBgScale = Mathf.Lerp(1.1f, 1f, fDeltaTime / 0.125f);
                }
                else
                {
                    fClickBgScale = Mathf.Lerp(1f, 1.1f, fDeltaTime / 0.125f - 1f);
                }
            }
            else
            {
                fBgScaleStartTime = -1;
            }
        }
        if (fHideCloseButton > 0f)
        {
            fHideCloseButton -= Time.deltaTime;
        }
        scaleScreenMousePs = Control.inputManager.ScaledScreenMousePosition;
        if (Control.inputManager.GetMouseButtonDown(0))
        {
            // Presses on a tab are left to that tab's GUI.Button in MainWindow.
            if (iStoreId == -1)
            {
                for (int i = 0; i < timeLimitGift.Count; i++)
                {
                    if (timeLimitGift[i].rect.Contains(scaleScreenMousePs))
                    {
                        return;
                    }
                }
            }
            // Presses outside the gift picture (rects[6]) do nothing here. Inside it, the close
            // area is checked first, and every other spot except the action button, which has its
            // own GUI.Button, counts as BUY.
            if (guiRes.rects[6].Contains(scaleScreenMousePs) == false)
            {
                return;
            }
            if (guiRes.rects[87].Contains(scaleScreenMousePs))
            {
                if (isChaoShenGift == false)
                {
                    GUIEvent((int)Buttons.CLOSE);
                }
            }
            else if (guiRes.rects[8].Contains(scaleScreenMousePs) == false)
            {
                GUIEvent((int)Buttons.BUY);
            }
        }
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            MainWindow(gdata.id);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Runs inside the group begun in Draw, so every rect is relative to gdata.x and gdata.y.
    /// </summary>
    void MainWindow(int windowID)
    {
        if (iStoreId == -1)
        {
            for (int i = 0; i < timeLimitGift.Count; i++)
            {
                if (GUI.Button(timeLimitGift[i].rect, string.Empty, timeLimitGift[i].style))
                {
                    iClickIndex = i;
                    GUIEvent((int)Buttons.TITLE);
                }
                // The current tab gets activeIcon drawn over its button.
                if (i == iCurrIndex)
                {
                    GUI.DrawTexture(timeLimitGift[i].rect, timeLimitGift[i].activeIcon);
                }
            }
        }
        if (currStoreData != null)
        {
            GUI.DrawTexture(guiRes.rects[6], currStoreData.bitTexPhoto);
            // GUI.matrix is saved before scaling and must be restored on every exit. The early
            // returns below restore it themselves because they skip the restore that follows the
            // button.
            Matrix4x4 matrix = GUI.matrix;
            GUIUtility.ScaleAroundPivot(new Vector2(fClickBgScale, fClickBgScale), clickBgPivot);
            if (isTryUse)
            {
                if (MyGUI.Button(guiRes.rects[8], S._("免费试用"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent((int)Buttons.TRY_USE);
                    GUI.matrix = matrix;
                    return;
                }
            }
            else
            {
                // ConsumeType values below 10 are claimed directly through BUY; larger values go
                // through TOGET, which opens the GUI whose id is that same value.
                if ((byte)currStoreData.ConsumeType < 10)
                {
                    if (MyGUI.Button(guiRes.rects[8], S._("领    取"), CommonStyle.bigGreenSquareBtnStyle))
                    {
                        GUIEvent((int)Buttons.BUY);
                        GUI.matrix = matrix;
                        return;
                    }
                }
                else if (MyGUI.Button(guiRes.rects[8], S._("前往获取"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent((int)Buttons.TOGET);
                }
            }
            GUI.matrix = matrix;
            // The flag is scaled from the restored matrix, so the button pulse and the flag pulse
            // do not compound.
            GUIUtility.ScaleAroundPivot(new Vector2(fFlagScale, fFlagScale), clickFlagPivot);
            GUI.DrawTexture(guiRes.rects[12], guiRes.images[12]);
            GUI.matrix = matrix;
            if (isChaoShenGift == false)
            {
                // The font size is set back each draw because the close-button branch below sets
                // it to 30.
                textStyle.fontSize = CommonFont.Size18;
                GUI.Label(guiRes.rects[10], string.Format(S._("资费:{0}"), currStoreData.strFinalPrice), textStyle);
            }
        }
        // The close button appears only after the fHideCloseButton delay, and never in try-use or
        // ChaoShen mode.
        if(isTryUse == false && fHideCloseButton <= 0f && isChaoShenGift == false)
        {
            textStyle.fontSize = CommonFont.Size30;
            if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
            {
                GUIEvent((int)Buttons.CLOSE);
            }
        }
    }

    public int CurrentClickButton()
    {
        return (int)PageButton.NONE;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    { }

    public GuiData GetGUIData()
    {
        return gdata;
    }

    public void GUIEvent(int eventType)
    {
        // The event type is recorded with the GUI manager even when the checks below drop the
        // event.
        Control.guiManager.currentGUIEventType = eventType;
        if (!gdata.isFocus || !Control.inputManager.GetState())
        {
            return;
        }
        if (Control.myGuideManager.CanTriggerUiEvent() == false)
        {
            return;
        }
        // Any PopUpGUI is closed and the key sound played before each handled button.
        Control.guiManager.CloseGUI(GUIDef.PopUpGUI);
        Control.audioManager.PlaySound("ui/anjian");
        switch ((Buttons)eventType)
        {
            case Buttons.CLOSE:
                if (clickScene != null)
                {
                    Control.sceneManager.LoginScene(clickScene);
                }
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case Buttons.TITLE:
                // Pressing the current tab does nothing; a different tab becomes current and its
                // store data is reset.
                if (iClickIndex != iCurrIndex)
                {
                    iCurrIndex = iClickIndex;
                    currStoreData = timeLimitGift[iCurrIndex].storeData;
                    if (currStoreData != null)
                    {
                        currStoreData.Reset();
                    }
                }
                break;
            case Buttons.BUY:
                if (currStoreData != null)
                {
                    // The purchase is given this window's GUI name and FinishBuy, which decides
                    // whether the window stays open.
                    currStoreData.DoBuy(GUIDef.GetGuiNameById(gdata.id), FinishBuy);
                }
                break;
            case Buttons.TRY_USE:
                if (currStoreData != null)
                {
                    currStoreData.HandleTryUse();
                    Control.guiManager.CloseGUI(gdata.id);
                }
                break;
            case Buttons.TOGET:
                if (currStoreData != null)
                {
                    // The byte value of ConsumeType is used as the id of the GUI to open, with a
                    // localized label naming this window as the source.
                    Control.guiManager.OpenGUIById((byte)currStoreData.ConsumeType, null, S._("礼包界面"));
                }
                break;
        }
    }

    // Close runs closeEvent once this screen is freed, so a gift screen the callback opens is not
    // the one CloseGUI finds.
    private void CloseSelf()
    {
        Control.guiManager.CloseGUI(gdata.id);
    }

    private void FinishBuy(StoreData store)
    {
        // An iMaxBuyTime of -1 means no limit. Only a limited store whose iHadBuyTime has reached
        // the limit can be removed, and every other completed purchase closes the window.
        if (store.iMaxBuyTime != -1 && store.iHadBuyTime >= store.iMaxBuyTime)
        {
            if (iStoreId == -1)
            {
                int iDelIndex = -1;
                int iIndex = 0;
                // The remaining tabs are laid out again with iIndex counting only kept entries,
                // which closes the gap. For example, with three gifts and the middle one sold out,
                // the third moves to rects[2].y + 1 × rects[4].height.
                for (int i = 0; i < timeLimitGift.Count; i++)
                {
                    if (timeLimitGift[i].iStoreId == store.iGuid)
                    {
                        iDelIndex = i;
                    }
                    else
                    {
                        timeLimitGift[i].rect = guiRes.rects[2];
                        timeLimitGift[i].rect.y += guiRes.rects[4].height * iIndex;
                        iIndex++;
                    }
                }
                if (iDelIndex != -1)
                {
                    timeLimitGift.RemoveAt(iDelIndex);
                }
                // After a removal the first tab becomes current, whichever tab was bought; an
                // emptied list closes the window instead.
                if (timeLimitGift.Count > 0)
                {
                    iCurrIndex = 0;
                    currStoreData = timeLimitGift[iCurrIndex].storeData;
                }
                else
                {
                    CloseSelf();
                }
            }
            else
            {
                CloseSelf();
            }
        }
        else
        {
            CloseSelf();
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    /// <summary>
    /// Calls Reset on every store this window can show, following the mode chosen by iStoreId.
    /// </summary>
    public void PropModifyEvent()
    {
        if (iStoreId != -1)
        {
            currStoreData.Reset();
        }
        else
        {
            for (int i = 0; i < timeLimitGift.Count; i++)
            {
                timeLimitGift[i].storeData.Reset();
            }
        }
    }
    #endregion
}
