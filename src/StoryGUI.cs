/*
 * Plays a timed intro sequence: after a short delay, eleven text rows are revealed one at a time
 * by growing each row's clipping group downward, and some rows start a named sound as they begin.
 * Meanwhile a three-frame sword animation loops over layered backgrounds and two cloud strips
 * drawn with material effects. Action advances the delay, the reveal, the sword frame and the
 * close timer each frame, WordIndexAdd steps to the next row and arms a five-second auto-close
 * after the last, and Window draws whatever state Action left. Both the close button and the timer
 * end in GUIEvent, which closes the view, marks the game as begun, finishes the scene load and
 * stops the last row sound.
 */
using System;
using UnityEngine;

public class StoryGUI : IGUI
{
    /// <summary>
    /// Reveal rate in multiples of rects[21].height per second: at 2.5 a row grows by two and a
    /// half such heights each second.
    /// </summary>
    private const float WORD_SPEED = 2.5f;
    /// <summary>
    /// With a rate of 1, fSwordInter gains one whole unit per second, so the sword frame changes
    /// once a second.
    /// </summary>
    private const float SWORD_SPEED = 1;
    private const float AUTO_CLOSE_TIME = 5;
    private const int SWORD_TEX_COUNT = 3;
    
    private GuiData gdata;
	private GUIResource guiRes;

    /// <summary>
    /// Clipping group per text row; its height starts at 0 and grows in Action, so only the
    /// uncovered top part of the row's texture shows.
    /// </summary>
    private Rect[] groupRect;
    /// <summary>
    /// Row texture rectangles with x and y zeroed in Init, so each texture is drawn at its group's
    /// origin.
    /// </summary>
    private Rect[] wordRect;
    /// <summary>
    /// Sound name per row; an empty entry means that row starts no sound.
    /// </summary>
    private string[] wordAudioRect;
    private Texture2D[] wordTex;
    /// <summary>
    /// Row being revealed: -1 before the first row starts, and equal to the row count once all are
    /// done.
    /// </summary>
    private int iWordIndex;
    /// <summary>
    /// Seconds left before the first row starts.
    /// </summary>
    private float fWordStart;

    public Rect bigCloudRect;
    private Rect smallCloudRect;
    private float fToCloseTime = -1;

    private Texture2D[] swordTex;
    private int iSwordIndex;
    /// <summary>
    /// Accumulated sword animation time; its whole part modulo SWORD_TEX_COUNT picks the frame.
    /// </summary>
    private float fSwordInter;

    private Material bigClundMaterial;
    private Material smallClundMaterial;

    /// <summary>
    /// Value returned by the last row sound started, passed to StopSound in the Close event.
    /// </summary>
    private int iCurrSoundIndex;

    public StoryGUI()
    { }

    /// <summary>
	/// 视图初始化
	/// </summary>
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = (int)GUIENUM.StoryGUI;

		guiRes = new GUIResource("StoryGUI", true, 0, 0);
		gdata.width = (int)guiRes.width;
		gdata.height = (int)guiRes.height;
		gdata.x = (int)guiRes.ox;
		gdata.y = (int)guiRes.oy;
        gdata.ForceShowScene = true;

        // Groups and row rectangles both start as copies of rects 10 to 20; Rect is a struct, so
        // editing one array changes neither the other nor guiRes.rects.
        groupRect = new Rect[11];
        groupRect[0] = guiRes.rects[10];
        groupRect[1] = guiRes.rects[11];
        groupRect[2] = guiRes.rects[12];
        groupRect[3] = guiRes.rects[13];
        groupRect[4] = guiRes.rects[14];
        groupRect[5] = guiRes.rects[15];
        groupRect[6] = guiRes.rects[16];
        groupRect[7] = guiRes.rects[17];
        groupRect[8] = guiRes.rects[18];
        groupRect[9] = guiRes.rects[19];
        groupRect[10] = guiRes.rects[20];

        wordRect = new Rect[11];
        wordRect[0] = guiRes.rects[10];
        wordRect[1] = guiRes.rects[11];
        wordRect[2] = guiRes.rects[12];
        wordRect[3] = guiRes.rects[13];
        wordRect[4] = guiRes.rects[14];
        wordRect[5] = guiRes.rects[15];
        wordRect[6] = guiRes.rects[16];
        wordRect[7] = guiRes.rects[17];
        wordRect[8] = guiRes.rects[18];
        wordRect[9] = guiRes.rects[19];
        wordRect[10] = guiRes.rects[20];

        wordAudioRect = new string[11];
        wordAudioRect[0] = "piantou1";
        wordAudioRect[1] = string.Empty;
        wordAudioRect[2] = "piantou2";
        wordAudioRect[3] = string.Empty;
        wordAudioRect[4] = string.Empty;
        wordAudioRect[5] = string.Empty;
        wordAudioRect[6] = string.Empty;
        wordAudioRect[7] = string.Empty;
        wordAudioRect[8] = "piantou3";
        wordAudioRect[9] = string.Empty;
        wordAudioRect[10] = string.Empty;

        // Zero-height groups hide every row at start; zeroing a row's x and y places its texture
        // at the top-left of its group, since GUI.BeginGroup makes positions relative to the
        // group.
        for (int i = 0; i < groupRect.Length; i++)
        {
            groupRect[i].height = 0;
            wordRect[i].x = 0;
            wordRect[i].y = 0;
        }

        wordTex = new Texture2D[11];
        wordTex[0] = guiRes.images[10];
        wordTex[1] = guiRes.images[11];
        wordTex[2] = guiRes.images[12];
        wordTex[3] = guiRes.images[13];
        wordTex[4] = guiRes.images[14];
        wordTex[5] = guiRes.images[15];
        wordTex[6] = guiRes.images[16];
        wordTex[7] = guiRes.images[17];
        wordTex[8] = guiRes.images[18];
        wordTex[9] = guiRes.images[19];
        wordTex[10] = guiRes.images[20];

        // Images 7 to 9 are the sword frames, matching SWORD_TEX_COUNT.
        swordTex = new Texture2D[3];
        swordTex[0] = guiRes.images[7];
        swordTex[1] = guiRes.images[8];
        swordTex[2] = guiRes.images[9];
        iSwordIndex = 0;

        // -1 makes the first Action after the delay call WordIndexAdd, which starts row 0 and its
        // sound.
        iWordIndex = -1;
        fWordStart = 1.5f;

        bigCloudRect = guiRes.rects[5];
        // Stretched to screen width for Window.
        bigCloudRect.width = Screen.width;

        // Each cloud strip gets its own material from the shader found by name, with _Speed x
        // values of opposite sign; Free destroys both.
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
        Control.sceneManager.SetBgMusic();
	}

	/// <summary>
	/// 视图关闭
	/// </summary>
	public void Close()
	{
		gdata.isShow = false;

        // Materials are freed before gdata is cleared; once gdata is null, Action does nothing.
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
            // Counts down the start delay; at 60 frames per second, about 90 frames pass before
            // row 0 begins.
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
                    // Growth per frame is rects[21].height × deltaTime × WORD_SPEED; a height of
                    // 40 at 0.02 s per frame adds 2 pixels, so an 80-pixel row takes 40 frames.
                    groupRect[iWordIndex].height += guiRes.rects[21].height * Time.deltaTime * WORD_SPEED;
                    // Once the group is at least as tall as the row, the row is fully shown and
                    // the next one starts.
                    if (groupRect[iWordIndex].height >= wordRect[iWordIndex].height)
                    {
                        WordIndexAdd();
                    }
                }
            }

            fSwordInter += Time.deltaTime * SWORD_SPEED;
            // Frame index cycles 0, 1, 2; for example, fSwordInter 4.7 gives 4 % 3 = 1.
            iSwordIndex = (int)fSwordInter % SWORD_TEX_COUNT;

            // fToCloseTime stays -1 until the last row is finished, then counts down from
            // AUTO_CLOSE_TIME while the view has focus. It is set to 0 on expiry so Close fires
            // only once.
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

        // Reaching the row count arms the close timer and returns before wordAudioRect is indexed,
        // since that index would be out of range; it also ends the reveal branch in Action.
        if (iWordIndex == wordRect.Length)
        {
            fToCloseTime = AUTO_CLOSE_TIME;

            return;
        }

        if (wordAudioRect[iWordIndex] != string.Empty)
        {
            // Only the latest value is kept, so the Close event stops just the sound of the last
            // row that had one.
            iCurrSoundIndex = Control.audioManager.PlaySound(wordAudioRect[iWordIndex], 0, 0);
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
        // Layers are drawn back to front: background, the two material-driven cloud strips, image
        // 6, the current sword frame, then full-screen image 3 before the text rows and the close
        // button.
        GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10), guiRes.images[2]);

        // Graphics.DrawTexture takes a material and GUI.DrawTexture does not, so the cloud effects
        // need this call.
        Graphics.DrawTexture(guiRes.rects[4], guiRes.images[4], smallClundMaterial);
        Graphics.DrawTexture(bigCloudRect, guiRes.images[5], bigClundMaterial);
        GUI.DrawTexture(guiRes.rects[6], guiRes.images[6]);

        GUI.DrawTexture(guiRes.rects[7], swordTex[iSwordIndex]);

        GUI.DrawTexture(new Rect(0, 0, Screen.width + 10, Screen.height + 10), guiRes.images[3]);

        for (int i = 0; i < wordTex.Length; i++)
        {   
            // Each row is clipped to its group, so a row whose group height is zero draws nothing.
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
		// An unfocused screen ignores the event; the timer-driven close waits for focus.
		if (!gdata.isFocus)
		{
			return;
		}

		if (!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}

		if (eventType < (int)GUIEventTypeEnum.FuncBtnStart)
		{
			// Events numbered below FuncBtnStart get the button click sound.
			Control.audioManager.PlaySound("ui/anjian", 0, 0);
		}

		switch (eventType)
		{
            case (int)GUIEventTypeEnum.Close:
                {
                    Control.guiManager.CloseGUI(gdata.id);
                    // Besides closing the view, the event marks the game as begun and calls
                    // FinishSceneLoad; the stored row sound is stopped last.
                    Control.isHadBeginGame = true;
                    Control.audioManager.soundVolume = Control.audioManager.soundVolume;
                    Control.sceneManager.FinishSceneLoad();
                    Control.audioManager.StopSound(iCurrSoundIndex);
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
