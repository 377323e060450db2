/*
 * Plays a timed intro sequence in which six text rows are revealed one at a time, each row's
 * clipping group growing rightward until the full width of the row shows, while a three-frame
 * sword animation loops over layered backgrounds and two cloud strips drawn with material effects.
 * Action runs, in turn, a 1.5-second start delay, the row reveal, the sword frame and, after the
 * last row, a five-second auto-close; WordIndexAdd steps to the next row and arms that timer.
 * Window draws the state Action left. Both the close button and the timer go through GUIEvent,
 * which closes the view, marks the game as begun and finishes the scene load.
 */
using System;
using UnityEngine;

public class StoryGUI_EN : IGUI
{
    /// <summary>
    /// Reveal rate in multiples of rects[21].width per second.
    /// </summary>
    private const float WORD_SPEED = 2.5f;
    private const float SWORD_SPEED = 1;
    private const float AUTO_CLOSE_TIME = 5;
    private const int SWORD_TEX_COUNT = 3;

    private GuiData gdata;
    private GUIResource guiRes;

    /// <summary>
    /// Clipping group per row; its width starts at 0 and grows in Action, uncovering the row from
    /// its left edge.
    /// </summary>
    private Rect[] groupRect;
    /// <summary>
    /// Row texture rectangles, zeroed at x and y so each texture draws at its group's origin.
    /// </summary>
    private Rect[] wordRect;
    private Texture2D[] wordTex;
    /// <summary>
    /// -1 before the first row starts, and equal to the row count once all rows are revealed.
    /// </summary>
    private int iWordIndex;
    private float fWordStart;

    public Rect bigCloudRect;
    private Rect smallCloudRect;
    private float fToCloseTime = -1;

    private Texture2D[] swordTex;
    private int iSwordIndex;
    /// <summary>
    /// Sword animation time; its whole part modulo SWORD_TEX_COUNT picks the frame.
    /// </summary>
    private float fSwordInter;

    private Material bigClundMaterial;
    private Material smallClundMaterial;

    public StoryGUI_EN()
    { }

    /// <summary>
    /// 视图初始化
    /// </summary>
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = (int)GUIENUM.StoryGUI_EN;

        // Loads the resource named "StoryGUI"; its rects and images 10 to 15 become the six rows,
        // and images 7 to 9 the sword frames.
        guiRes = new GUIResource("StoryGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        gdata.ForceShowScene = true;

        // Rect is a struct, so groupRect and wordRect hold separate copies, and the zeroing below
        // changes neither guiRes.rects nor the other array.
        groupRect = new Rect[6];
        groupRect[0] = guiRes.rects[10];
        groupRect[1] = guiRes.rects[11];
        groupRect[2] = guiRes.rects[12];
        groupRect[3] = guiRes.rects[13];
        groupRect[4] = guiRes.rects[14];
        groupRect[5] = guiRes.rects[15];

        wordRect = new Rect[6];
        wordRect[0] = guiRes.rects[10];
        wordRect[1] = guiRes.rects[11];
        wordRect[2] = guiRes.rects[12];
        wordRect[3] = guiRes.rects[13];
        wordRect[4] = guiRes.rects[14];
        wordRect[5] = guiRes.rects[15];

        // Zero-width groups hide every row at start; since GUI.BeginGroup makes coordinates
        // relative to the group, zero x and y put each texture at its group's top-left.
        for (int i = 0; i < groupRect.Length; i++)
        {
            groupRect[i].width = 0;
            wordRect[i].x = 0;
            wordRect[i].y = 0;
        }

        wordTex = new Texture2D[6];
        wordTex[0] = guiRes.images[10];
        wordTex[1] = guiRes.images[11];
        wordTex[2] = guiRes.images[12];
        wordTex[3] = guiRes.images[13];
        wordTex[4] = guiRes.images[14];
        wordTex[5] = guiRes.images[15];

        swordTex = new Texture2D[3];
        swordTex[0] = guiRes.images[7];
        swordTex[1] = guiRes.images[8];
        swordTex[2] = guiRes.images[9];
        iSwordIndex = 0;

        // -1 lets the first Action after the delay call WordIndexAdd to begin row 0.
        iWordIndex = -1;
        fWordStart = 1.5f;

        bigCloudRect = guiRes.rects[5];
        bigCloudRect.width = Screen.width;

        // Each cloud strip has its own material, with _Speed x values of opposite sign; Free
        // destroys both on Close.
        bigClundMaterial = new Material(Shader.Find("TalraLia/UI Effect/Repeat"));
        bigClundMaterial.SetVector("_Speed", new Vector3(0.25f, 0, 1));
        smallClundMaterial = new Material(Shader.Find("TalraLia/UI Effect/Repeat"));
        smallClundMaterial.SetVector("_Speed", new Vector3(-0.1f, 0, 1));
    }

    private void Free()
    {
        UnityEngine.Object.Destroy(bigClundMaterial);
        UnityEngine.Object.Destroy(smallClundMaterial);
    }

    /// <summary>
    /// 视图打开
    /// </summary>
    public void Open()
    {
        gdata.isShow = true;
        Control.audioManager.SetSceneMusics(null, null, EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM, 0);
    }

    /// <summary>
    /// 视图关闭
    /// </summary>
    public void Close()
    {
        gdata.isShow = false;

        // Materials are freed before gdata is cleared, and Action does nothing once gdata is null.
        Free();

        gdata = null;

        if (null != guiRes)
        {
            guiRes.Free();
            guiRes = null;
        }
    }

    /// <summary>
    /// 视图动作
    /// </summary>
    public void Action()
    {
        if (null != gdata && gdata.isShow)
        {
            // Counts down the 1.5-second delay before row 0.
            if (fWordStart > 0)
            {
                fWordStart -= Time.deltaTime;
            }
            else if (iWordIndex < wordRect.Length)
            {
                if (iWordIndex == -1)
                {
                    WordIndexAdd();
                }
                else
                {
                    // Growth per frame is rects[21].width × deltaTime × WORD_SPEED; a width of 40
                    // at 0.02 s per frame adds 2 pixels, so a 300-pixel row needs 150 frames.
                    groupRect[iWordIndex].width += guiRes.rects[21].width * Time.deltaTime * WORD_SPEED;
                    if (groupRect[iWordIndex].width >= wordRect[iWordIndex].width)
                    {
                        WordIndexAdd();
                    }
                }
            }

            fSwordInter += Time.deltaTime * SWORD_SPEED;
            // Cycles 0, 1, 2 once per second; for example, fSwordInter 5.2 gives 5 % 3 = 2.
            iSwordIndex = (int)fSwordInter % SWORD_TEX_COUNT;

            // -1 until every row is revealed, then counts down from AUTO_CLOSE_TIME while the
            // view has focus. Clamped to 0 so the close fires only once.
            if (fToCloseTime > 0 && gdata.isFocus)
            {
                fToCloseTime -= Time.deltaTime;
                if (fToCloseTime <= 0)
                {
                    fToCloseTime = 0;
                    GUIEvent((int)GUIEventTypeEnum.Close);
                }
            }
        }
    }

    private void WordIndexAdd()
    {
        iWordIndex++;

        // After the sixth row the index equals the row count, which ends the reveal branch in
        // Action and starts the five-second close countdown.
        if (iWordIndex == wordRect.Length)
        {
            fToCloseTime = AUTO_CLOSE_TIME;

            return;
        }
    }

    /// <summary>
    /// 绘画视图
    /// </summary>
    public void Draw()
    {
        if (true == gdata.isShow)
        {
            // The group and the full-screen layers reach 10 pixels past the screen width and
            // height.
            GUI.BeginGroup(new Rect(0, 0, Screen.width + 10, Screen.height + 10));
            Window(gdata.id);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// 创造并绘画视图内容
    /// </summary>
    /// <param name="windowId"></param>
    private void Window(int windowId)
    {
        // Drawn back to front: background, the two cloud strips through their materials, image 6,
        // the sword frame, full-screen image 3, then the rows and the close button.
        GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10), guiRes.images[2]);

        // Graphics.DrawTexture takes a material, which GUI.DrawTexture does not, so the cloud
        // effects need it.
        Graphics.DrawTexture(guiRes.rects[4], guiRes.images[4], smallClundMaterial);
        Graphics.DrawTexture(bigCloudRect, guiRes.images[5], bigClundMaterial);
        GUI.DrawTexture(guiRes.rects[6], guiRes.images[6]);

        GUI.DrawTexture(guiRes.rects[7], swordTex[iSwordIndex]);

        GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10), guiRes.images[3]);

        for (int i = 0; i < wordTex.Length; i++)
        {
            // Each row is clipped to its group, so a zero-width group shows nothing.
            GUI.BeginGroup(groupRect[i]);
            GUI.DrawTexture(wordRect[i], wordTex[i]);
            GUI.EndGroup();
        }

        if (GUI.Button(guiRes.rects[22], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent((int)GUIEventTypeEnum.Close);
        }
    }

    /// <summary>
    /// 当前点击的按钮
    /// 用于新手引导功能和重绘界面控制
    /// </summary>
    /// <returns></returns>
    public int CurrentClickButton()
    {
        return -1;
    }

    /// <summary>
    /// 绘制提示框
    /// </summary>
    /// <param name="targetposition">要提示的按钮的位置</param>
    /// <param name="showme">确定显示或隐藏提示信息</param>
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    /// <summary>
    /// 获取视图信息
    /// </summary>
    /// <returns></returns>
    public GuiData GetGUIData()
    {
        return gdata;
    }

    /// <summary>
    /// 处理视图事件
    /// 视图上的所有的按钮的响应事件入口
    /// 新手引导的触发也只能通过这些事件
    /// </summary>
    /// <param name="eventType">事件类型</param>
    public void GUIEvent(int eventType)
    {
        // The event type is recorded before the focus and guide checks, so it is stored even when
        // the event is then ignored.
        Control.guiManager.currentEventType = eventType;
        // Returns early while unfocused; the auto-close timer waits for focus.
        if (!gdata.isFocus)
        {
            return;
        }

        if (!Control.myGuideManager.CanTriggerUiEvent(false))
        {
            return;
        }

        // Events below FuncBtnStart get the click sound.
        if (eventType < (int)GUIEventTypeEnum.FuncBtnStart)
        {
            Control.audioManager.PlaySound("ui/anjian", 0, 0);
        }

        switch (eventType)
        {
            case (int)GUIEventTypeEnum.Close:
                {
                    Control.guiManager.CloseGUI(gdata.id);
                    // After the view is closed, the event marks the game as begun and calls
                    // FinishSceneLoad.
                    Control.isHadBeginGame = true;
                    Control.audioManager.soundVolume = Control.audioManager.soundVolume;
                    Control.sceneManager.FinishSceneLoad();
                }
                break;
        }
    }

    /// <summary>
    /// 设置视图是否得到焦点事件
    /// </summary>
    /// <param name="ok"></param>
    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void SetGUIResourceList()
    {
    }
}
