/*
 * Shows the results of a batch of digs as a scrolling grid of prizes. Each prize is uncovered in
 * turn with a short frame animation, and afterwards the window offers buttons to dig once or ten
 * times. The constructor and ResetGoods build a highlight material for every prize of Orange
 * quality or above. Init and ResetGoods load the icons and start the reveal at the first prize.
 * While the window has focus, Action advances the reveal timer and the highlight sweep each frame,
 * and Draw renders through Window and DrawAward. Clicks go to GUIEvent, which checks the focus
 * flag set by SetFoucs; Close frees the layout, releases the icons and destroys the materials.
 */
using System;
using UnityEngine;

///<summary>
///挖宝结果界面
///</summary>
public class TenDigAwardGUI : IGUI
{
    /// <summary>
    /// Reveal rate in animation frames per second. Action doubles it for prizes below Orange, so a
    /// plain prize's 5 frames take 0.5 s and an Orange-or-higher prize takes 1 s.
    /// </summary>
    private const float DIG_SPEED = 5;  // 挖宝速度
    /// <summary>
    /// Also the modulo for iShowTexIndex, so CommonTexture2.DigShowTexs is indexed 0 to 4 only.
    /// </summary>
    private const int DIG_TEX_COUNT = 5;    // 挖宝动画帧数
    /// <summary>
    /// Count of empty cells DrawAward shows when there are no prizes: two rows of COUNT_PET_LINE.
    /// </summary>
    private const int MIN_COUNT = 10;   // 最小显示数量
    private const int COUNT_PET_LINE = 5;   // 每行显示数量

	private GUIResource guiRes;
	private GuiData gdata;

    private Goods tenDigPresent;
    /// <summary>
    /// Prizes in grid order. Index i here matches index i in digMaterials.
    /// </summary>
    private Goods[] digProps;
	/// <summary>
	/// Runs parallel to digProps. The entry stays null for prizes below Orange quality, which tells
	/// DrawAward to use plain GUI drawing instead of the highlight shader.
	/// </summary>
	private Material[] digMaterials;

    // 显示挖宝结果
    private bool finishShow;
    /// <summary>
    /// Reveal timer in frame units. Its integer part picks the animation frame, and reaching
    /// DIG_TEX_COUNT ends the current prize.
    /// </summary>
    private float fShowInter;
    private int iShowTexIndex;
    /// <summary>
    /// Index of the prize being revealed. Cells before it are shown and cells after it stay
    /// covered. Init leaves it at -1 when digProps is null, which stops Action from animating.
    /// </summary>
    private int iShowDigIndex;

    private Slide slide;

    /// <summary>
    /// Whether the prize at iShowDigIndex is Orange or higher. It selects the slower reveal rate
    /// and the sound.
    /// </summary>
    private bool isHighQualityProp;

    /// <summary>
    /// Highlight colour, assigned only in the constructor and reused when ResetGoods rebuilds the
    /// materials.
    /// </summary>
    private Color color;

    /// <summary>
    /// Prize last clicked in the grid, read by the DigProp case of GUIEvent.
    /// </summary>
    private Goods currGoods;

    public TenDigAwardGUI(Goods[] props, Goods present)
    {
        digProps = props;
        tenDigPresent = present;

		// Each Orange-or-higher prize gets its own Material instance from the highlight shader.
		// Action moves each one's _LightPos every frame.
		if (null != digProps && digProps.Length > 0)
		{
            color = new Color(219f / 255, 212f / 255, 7f / 255, 1);
			digMaterials = new Material[digProps.Length];
			for (int i = 0; i < digProps.Length; i++)
			{
                if (digProps[i].bQuality < (int)EmPropsQuality.Orange)
				{
					continue;
				}

				digMaterials[i] = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
				digMaterials[i].SetFloat("_LightWidth", 0.5f);
				digMaterials[i].SetFloat("_LightPower", 1.5f);
				digMaterials[i].SetFloat("_LightAngel", -30.2f);
                digMaterials[i].SetColor("_LightColor", color);
			}
		}
    }

	/// <summary>
	/// 视图初始化
	/// </summary>
	public void Init()
	{
		// The window starts hidden; Open sets isShow.
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = (int)GUIENUM.TenDigAwardGUI;

		// The layout resource supplies the window size and position. It also supplies every rects
		// and images index used below.
		guiRes = new GUIResource("TenDigAwardGUI", true, 0, 0);
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;

        iShowDigIndex = -1;

        // Scrolls within rects[21], the same region DrawAward uses as its group, so the slide's
        // position lines up with the grid.
        slide = new Slide(guiRes.rects[21], Control.inputManager, -1, SlideType.UpDown, 1000);

        // Passed by ref to each HandleGetGoods call; this class never reads the value afterwards.
        Props[] props = null;
        if (null != digProps)
        {
            for (int i = 0; i < digProps.Length; i++)
            {
                digProps[i].LoadIcon(false);
                digProps[i].HandleGetGoods(ref props, 1);
            }

            iShowDigIndex = 0;
            // The first prize's quality is set here because Action only re-evaluates quality when
            // it moves on to the next prize.
            isHighQualityProp = (digProps.Length > 0 && digProps[0].bQuality >= (int)EmPropsQuality.Orange);
            if (isHighQualityProp)
            {
                Control.audioManager.PlaySound("ui/wabao_huode_gaopin", 0, 0);
            }
        }
	}

	/// <summary>
	/// 视图打开
	/// </summary>
	public void Open()
	{
		gdata.isShow = true;
        // The present opens in a separate DigPresentGUI window.
        if (null != tenDigPresent)
        {
            Control.guiManager.OpenGUI(new DigPresentGUI(tenDigPresent));
        }
	}

	/// <summary>
	/// 视图关闭
	/// </summary>
	public void Close()
	{
		// Close undoes Init and the constructor. Icons loaded with false are loaded with true, and
		// materials made with new are destroyed.
		if (null != guiRes)
		{
			guiRes.Free();
			guiRes = null;
		}

		gdata = null;

        if (null != digProps)
        {
            for (int i = 0; i < digProps.Length; i++)
            {
                digProps[i].LoadIcon(true);
            }
        }

		if (digMaterials != null)
		{
			for (int i = 0; i < digMaterials.Length; i++)
			{
				if (digMaterials[i] != null)
				{
					// Materials built with new Material are not assets, so they are destroyed here
					// explicitly.
					UnityEngine.Object.DestroyImmediate(digMaterials[i]);
				}
			}
		}
	}

	/// <summary>
	/// 视图动作
	/// </summary>
	public void Action()
	{
		// The reveal and the highlight sweep both pause while the window lacks focus, for example
		// while another window is open over it.
		if (null != gdata && gdata.isFocus)
		{
            slide.Update();

            if (!finishShow && iShowDigIndex != -1)
            {
                fShowInter += Time.deltaTime * DIG_SPEED * (isHighQualityProp ? 1 : 2);
                // For example, a timer of 3.7 shows frame 3.
                iShowTexIndex = (int)fShowInter % DIG_TEX_COUNT;

                // When the frame counter reaches DIG_TEX_COUNT, the current prize is finished.
                // The next prize resets the counter, and after the last one finishShow stops the
                // reveal.
                if ((int)fShowInter >= DIG_TEX_COUNT)
                {
                    iShowDigIndex++;
                    if (iShowDigIndex < digProps.Length)
                    {
                        fShowInter = 0;
                        isHighQualityProp = (digProps[iShowDigIndex].bQuality >= (int)EmPropsQuality.Orange);
                        if (isHighQualityProp)
                        {
                            Control.audioManager.PlaySound("ui/wabao_huode_gaopin", 0, 0);
                        }
                    }
                    else
                    {
                        finishShow = true;
                    }
                }
            }

			if (digMaterials != null)
			{
				for (int i = 0; i < digMaterials.Length; i++)
				{
					if (digMaterials[i] != null)
					{
						// Every highlight material gets the same position from Time.time, so the
						// sweep moves in step across all prizes.
						digMaterials[i].SetFloat("_LightPos", Time.time * 0.5f);
					}
				}
			}
		}
	}

	/// <summary>
	/// 绘画视图
	/// </summary>
	public void Draw()
	{
		if (null != gdata && gdata.isShow)
		{
            // The group makes Window's rects relative to gdata.x and gdata.y.
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			Window(gdata.id);
			GUI.EndGroup();
		}
	}

	/// <summary>
	/// 创造并绘画视图内容
	/// </summary>
	/// <param name="windowID"></param>
	private void Window(int windowID)
	{
        // 背景图片
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);
        // Returns at once after the close event, so nothing else is drawn in this pass.
        if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent((int)GUIEventTypeEnum.Close);
            return;
        }
        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);

        DrawAward();

        // Until the reveal finishes, both buttons are drawn gray and their return values are
        // discarded, so clicks do nothing.
        if (finishShow)
        {
            // Once the used count reaches the free allowance, the button shows a price; below it,
            // the button reads free. For example, a used count of 0 against an allowance of 1
            // shows free.
            if (DigManager.iOneDigTime >= DigManager.iFreeOneDigTime)
            {
                if (GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.orangeSquareBtnStyle))
                {
                    GUIEvent((int)GUIEventTypeEnum.OneDig);
                    return;
                }
                GUI.DrawTexture(guiRes.rects[13], guiRes.images[13]);
                GUI.Label(guiRes.rects[15], DigManager.iOneDigPrice.ToString(), CommonText.str30rightStyles[(int)CommonText.CommonTextColor.White]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[11], S._("免费"), CommonStyle.orangeSquareBtnStyle))
                {
                    GUIEvent((int)GUIEventTypeEnum.OneDig);
                    return;
                }
            }

            if (DigManager.iTenDigTime >= DigManager.iFreeTenDigTime)
            {
                if (GUI.Button(guiRes.rects[12], string.Empty, CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent((int)GUIEventTypeEnum.TenDig);
                }
                GUI.DrawTexture(guiRes.rects[14], guiRes.images[13]);
                GUI.Label(guiRes.rects[16], DigManager.iTenDigPrice.ToString(), CommonText.str30rightStyles[(int)CommonText.CommonTextColor.White]);
                GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[12], S._("免费"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent((int)GUIEventTypeEnum.TenDig);
                }
            }
        }
        else
        {
            GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.bigGrayBtnStyle);
            GUI.DrawTexture(guiRes.rects[13], guiRes.images[13]);
            GUI.Label(guiRes.rects[15], DigManager.iOneDigPrice.ToString(), CommonText.str30rightStyles[(int)CommonText.CommonTextColor.White]);

            GUI.Button(guiRes.rects[12], string.Empty, CommonStyle.bigGrayBtnStyle);
            GUI.DrawTexture(guiRes.rects[14], guiRes.images[13]);
            GUI.Label(guiRes.rects[16], DigManager.iTenDigPrice.ToString(), CommonText.str30rightStyles[(int)CommonText.CommonTextColor.White]);
            GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
        }

        GUI.Label(guiRes.rects[44], S._("挖宝一次"), CommonText.str24middleStyles[0]);
        GUI.Label(guiRes.rects[45], S._("挖宝十次"), CommonText.str24middleStyles[0]);
	}

    private void DrawAward()
    {
        // With no prizes, the grid shows MIN_COUNT empty cells, and the scroll length is two rows.
        if (null == digProps || digProps.Length <= 0)
        {
            GUI.BeginGroup(guiRes.rects[21]);

            Rect rect = new Rect(guiRes.rects[5]);
            for (int i = 0; i < MIN_COUNT; i++)
            {
                rect.x = (i % COUNT_PET_LINE) * guiRes.rects[33].width;
                // Adding CurrSlidePos makes the cells follow the scroll.
                rect.y = (i / COUNT_PET_LINE) * guiRes.rects[33].height + slide.CurrSlidePos;
                GUI.DrawTexture(rect, guiRes.images[5]);
            }
            slide.MaxLength = (guiRes.rects[33].height * 2);

            GUI.EndGroup();

            return;
        }

        // The offset moves layout rects so that rects[33] marks the first cell, shifted by the
        // scroll. offsetX and offsetY then add the column and row; for example, i = 7 gives column
        // 2, row 1.
        Vector2 offset = new Vector2(-guiRes.rects[33].x, slide.CurrSlidePos - guiRes.rects[33].y);
        float offsetX = 0;
        float offsetY = 0;

        GUI.BeginGroup(guiRes.rects[21]);
        Rect r = guiRes.rects[5];
        for (int i = 0; i < digProps.Length; i++)
        {
            offsetX = (i % COUNT_PET_LINE) * guiRes.rects[33].width;
            offsetY = (i / COUNT_PET_LINE) * guiRes.rects[33].height;

            // A cell is animating, revealed or still covered, depending on where it sits relative
            // to iShowDigIndex.
            if (i == iShowDigIndex)
            {
                GUI.DrawTexture(
                Slide.OffsetRect(guiRes.rects[6], offset, offsetX, offsetY),
                CommonTexture2.DigShowTexs[iShowTexIndex]);
            }
            else if (i < iShowDigIndex)
            {
                r = Slide.OffsetRect(guiRes.rects[5], offset, offsetX, offsetY);
                GUI.DrawTexture(r,
                        CommonTexture2.PropsColorBGSquare[digProps[i].bQuality]);
				if (null == digMaterials[i])
				{
                    GUI.DrawTexture(r, digProps[i].icon);
				}
				else
				{
                    // Graphics.DrawTexture is used here because it can apply the highlight
                    // material, which GUI.DrawTexture cannot.
                    Graphics.DrawTexture(r, digProps[i].icon, digMaterials[i]);
				}
				GUI.DrawTexture(r, guiRes.images[84]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[40], offset, offsetX, offsetY),
                    digProps[i].NeedCount.ToString(), CommonText.str16middleStyles[(int)CommonText.CommonTextColor.White]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[19], offset, offsetX, offsetY),
                        digProps[i].strName, CommonText.str16middleStyles[digProps[i].bQuality]);
                // slide.IsClick must also hold, so a press that scrolled the grid does not open
                // the prize details.
                if (GUI.Button(r, string.Empty, GUIStyle.none) && slide.IsClick)
                {
                    currGoods = digProps[i];
                    GUIEvent((int)GUIEventTypeEnum.DigProp);
                }
            }
            else
            {
                GUI.DrawTexture(
                    Slide.OffsetRect(guiRes.rects[6], offset, offsetX, offsetY),
                    guiRes.images[6]);
            }
        }
        // Counts rows of COUNT_PET_LINE rounded up, times one cell height. For example, 12 prizes
        // give 3 × the height.
        slide.MaxLength = (((digProps.Length / COUNT_PET_LINE) + ((digProps.Length % COUNT_PET_LINE) > 0 ? 1 : 0)) * guiRes.rects[33].height);
        GUI.EndGroup();
    }

	/// <summary>
	/// 处理视图事件
	/// </summary>
	/// <param name="eventType">事件类型</param>
	public void GUIEvent(int eventType)
	{
        // Events are ignored unless the window has focus, the input manager's state allows it and
        // the guide manager permits UI events.
        if (!gdata.isFocus || !Control.inputManager.GetState())
        {
            return;
        }
		if (!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}

		// The button sound plays only for event ids below FuncBtnStart.
		if (eventType < (int)GUIEventTypeEnum.FuncBtnStart)
		{
			Control.audioManager.PlaySound("ui/anjian", 0, 0);
		}

		switch (eventType)
		{
            case (int)GUIEventTypeEnum.Close:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case (int)GUIEventTypeEnum.OneDig:
                DigManager.OneDig();
                // A single dig closes this window. TenDig below leaves it open, and ResetGoods can
                // later fill it with new results.
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case (int)GUIEventTypeEnum.TenDig:
                DigManager.TenDig();
                break;
            case (int)GUIEventTypeEnum.DigProp:
                if (null != currGoods)
                {
                    Control.guiManager.OpenGUI(new PropsInfoGUI(currGoods.icon,
                        currGoods.strDes, currGoods.strName, currGoods.bQuality));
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
		// This flag gates both Action and GUIEvent.
		gdata.isFocus = ok;
	}

	/// <summary>
	/// 当前点击的按钮
	/// 用于新手引导功能和重绘界面控制
	/// </summary>
	/// <returns></returns>
	public int CurrentClickButton()
	{
		// Always reports no button.
		return (int)PageButton.NONE;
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

	public void SetGUIResourceList()
	{
	}

	public void ResetGoods(Goods[] awards, Goods present)
	{
		// Old prizes release their icons before the array is replaced.
		if (null != digProps)
		{
			for (int i = 0; i < digProps.Length; i++)
			{
                digProps[i].LoadIcon(true);
			}
		}

		digProps = awards;

        tenDigPresent = present;

		if (null != digProps)
		{
            Props[] props = null;
			for (int i = 0; i < digProps.Length; i++)
			{
				digProps[i].LoadIcon(false);
                digProps[i].HandleGetGoods(ref props, 1);
			}
		}

		if (null != tenDigPresent)
		{
			Control.guiManager.OpenGUI(new DigPresentGUI(tenDigPresent));
		}

		// 显示挖宝结果
		finishShow = false;
		fShowInter = 0;
		iShowDigIndex = 0;
		isHighQualityProp = (digProps[0].bQuality >= (int)EmPropsQuality.Orange);
		if (isHighQualityProp)
		{
			Control.audioManager.PlaySound("ui/wabao_huode_gaopin", 0, 0);
		}

		// Old materials are destroyed because their indices refer to the previous prize list. They
		// are then rebuilt to match the new one.
		if (digMaterials != null)
		{
			for (int i = 0; i < digMaterials.Length; i++)
			{
				if (digMaterials[i] != null)
				{
					UnityEngine.Object.DestroyImmediate(digMaterials[i]);
				}
			}
			digMaterials = null;
		}

		if (null != digProps && digProps.Length > 0)
		{
			digMaterials = new Material[digProps.Length];
			for (int i = 0; i < digProps.Length; i++)
			{
                if (digProps[i].bQuality < (int)EmPropsQuality.Orange)
                {
                    continue;
                }

                digMaterials[i] = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
                digMaterials[i].SetFloat("_LightWidth", 0.5f);
                digMaterials[i].SetFloat("_LightPower", 1.5f);
                digMaterials[i].SetFloat("_LightAngel", -30.2f);
                digMaterials[i].SetColor("_LightColor", color);
			}
		}
	}
}
