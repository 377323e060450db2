/*
 * Shows the reward of a single dig. Action first runs a short frame animation from
 * CommonTexture2.DigShowTexs, then Window reveals the goods with their quality background, name
 * and count and enables the one-dig and ten-dig buttons. Each button is free while its use counter
 * in DigManager is below its free count. Goods of Orange quality or higher play a sound and are
 * drawn through a highlight material whose light position Action moves each frame. ResetGoods
 * swaps in new goods and restarts the animation without rebuilding the window, a ten dig or cancel
 * closes it, and Close releases the icon and material.
 */
using UnityEngine;


public class OneDigAwardGUI : IGUI
{
    /// <summary>
    /// Frames per second of the reveal animation for high-quality goods; ordinary goods run at
    /// twice this rate.
    /// </summary>
    private const float DIG_SPEED = 5f;
    /// <summary>
    /// Number of animation frames; the reveal ends after one pass through them.
    /// </summary>
    private const int DIG_TEX_COUNT = 5;

    private GUIResource guiRes;
    private GuiData gdata;
    private Goods toGetGoods;
    private bool finishShow;
    private float fShowInter;
    private int iShowIndex;
    private bool isHighQualityProp;
    /// <summary>
    /// Created only when high-quality goods appear, and kept until Close destroys it.
    /// </summary>
    private Material digMaterials;
    private Color color;

    public OneDigAwardGUI(Goods good)
    {
        toGetGoods = good;
        color = new Color(219f / 255f, 212f / 255f, 7f / 255f, 1f);
        if (toGetGoods != null)
        {
            // Quality at or above EmPropsQuality.Orange selects the slower animation, the
            // highlight material and the special sound.
            isHighQualityProp = toGetGoods.bQuality >= (int)EmPropsQuality.Orange;
            if (isHighQualityProp)
            {
                digMaterials = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
                digMaterials.SetFloat("_LightWidth", 0.5f);
                digMaterials.SetFloat("_LightPower", 1.5f);
                digMaterials.SetFloat("_LightAngel", -30.2f);
                digMaterials.SetColor("_LightColor", color);
                Control.audioManager.PlaySound("ui/wabao_huode_gaopin");
            }
        }
    }

    #region IGUI implementation
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.OneDigAwardGUI;
        guiRes = new GUIResource("OneDigAwardGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        if (toGetGoods != null)
        {
            toGetGoods.LoadIcon();
            Props[] ret = null;
            // HandleGetGoods is called with a count of 1 and a null array passed by ref; any array
            // it fills is not used afterwards.
            toGetGoods.HandleGetGoods(ref ret, 1);
        }
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
        // The goods icon is handed back through LoadIcon(true). The material is destroyed
        // explicitly because Unity does not reclaim materials created with new Material.
        if (toGetGoods != null)
        {
            toGetGoods.LoadIcon(true);
        }
        if(digMaterials != null)
        {
            UnityEngine.Object.DestroyImmediate(digMaterials);
        }
    }

    public void Action()
    {
        if (gdata == null || gdata.isFocus == false)
        {
            return;
        }
        if (finishShow == false)
        {
            // Ordinary goods advance 10 units per second, so at 0.34 s fShowInter is 3.4 and frame
            // 3 is shown. The reveal ends at 0.5 s for ordinary goods and at 1 s for high-quality
            // goods.
            fShowInter += Time.deltaTime * (DIG_SPEED * (isHighQualityProp ? 1 : 2));
            // On the step that ends the reveal, the index wraps to 5 % 5 = 0, and that frame stays
            // on screen.
            iShowIndex = (int)fShowInter % DIG_TEX_COUNT;
            if ((int)(fShowInter) >= DIG_TEX_COUNT)
            {
                finishShow = true;
            }
        }
        if(digMaterials != null)
        {
            // The light position grows by 0.5 per second of game time, sweeping the highlight
            // across the icon continuously.
            digMaterials.SetFloat("_LightPos", Time.time * 0.5f);
        }
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            Window(gdata.id);
            GUI.EndGroup();
        }
    }

    void Window(int windowID)
    {
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);
        // The rest of this method reads guiRes, which Close sets to null, so drawing stops once
        // the cancel event fires.
        if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent((int)Buttons.CANCEL);
            return;
        }
        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[6], CommonTexture2.DigShowTexs[iShowIndex]);
        // Goods are shown only after the reveal has finished.
        if (toGetGoods != null && finishShow)
        {
            GUI.DrawTexture(guiRes.rects[5], CommonTexture2.PropsColorBGSquare[toGetGoods.bQuality]);
            // The material is kept across digs, so ordinary goods are drawn without it.
            if(digMaterials == null || !isHighQualityProp)
            {
                GUI.DrawTexture(guiRes.rects[5], toGetGoods.icon);
            }
            else
            {
                Graphics.DrawTexture(guiRes.rects[5], toGetGoods.icon, digMaterials);
            }
            GUI.DrawTexture(guiRes.rects[84], guiRes.images[84]);
            GUI.Label(guiRes.rects[37], toGetGoods.strName, CommonText.str16middleStyles[0]);
            GUI.Label(guiRes.rects[21], toGetGoods.NeedCount.ToString(), CommonText.str16middleStyles[0]);
        }
        if (finishShow)
        {
            // A dig is free while its counter is below the free allowance; for example, with
            // iFreeOneDigTime 1 and iOneDigTime 0 the button shows the free label. Otherwise it
            // shows the price next to the cost image.
            if (DigManager.iOneDigTime >= DigManager.iFreeOneDigTime)
            {
                if (GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.orangeSquareBtnStyle))
                {
                    GUIEvent((int)Buttons.ONE_DIG);
                }
                GUI.DrawTexture(guiRes.rects[13], guiRes.images[13]);
                GUI.Label(guiRes.rects[15], DigManager.iOneDigPrice.ToString(), CommonText.str30rightStyles[0]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[11], S._("免费"), CommonStyle.orangeSquareBtnStyle))
                {
                    GUIEvent((int)Buttons.ONE_DIG);
                }
            }
            if (DigManager.iTenDigTime >= DigManager.iFreeTenDigTime)
            {
                if (GUI.Button(guiRes.rects[12], string.Empty, CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent((int)Buttons.TEN_DIG);
                    // Returns right away because TEN_DIG closes this window.
                    return;
                }
                GUI.DrawTexture(guiRes.rects[14], guiRes.images[13]);
                GUI.Label(guiRes.rects[16], DigManager.iTenDigPrice.ToString(), CommonText.str30rightStyles[0]);
                GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[12], S._("免费"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent((int)Buttons.TEN_DIG);
                    return;
                }
            }
        }
        else
        {
            // During the reveal both buttons are drawn grey with their prices, and their results
            // are ignored, so presses do nothing.
            GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.bigGrayBtnStyle);
            GUI.DrawTexture(guiRes.rects[13], guiRes.images[13]);
            GUI.Label(guiRes.rects[15], DigManager.iOneDigPrice.ToString(), CommonText.str30rightStyles[0]);
            GUI.Button(guiRes.rects[12], string.Empty, CommonStyle.bigGrayBtnStyle);
            GUI.DrawTexture(guiRes.rects[14], guiRes.images[13]);
            GUI.Label(guiRes.rects[16], DigManager.iTenDigPrice.ToString(), CommonText.str30rightStyles[0]);
            GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
        }
        GUI.Label(guiRes.rects[19], S._("挖宝一次"), CommonText.str24middleStyles[0]);
        GUI.Label(guiRes.rects[20], S._("挖宝十次"), CommonText.str24middleStyles[0]);

    }

    public void GUIEvent(int eventType)
    {
        if (!gdata.isFocus || !Control.inputManager.GetState())
        {
            return;
        }
        if (Control.myGuideManager.CanTriggerUiEvent() == false)
        {
            return;
        }
        // Only events below Buttons.LEKAO play the key sound.
        if (eventType < (int)Buttons.LEKAO)
        {
            Control.audioManager.PlaySound("ui/anjian");
        }
        switch ((Buttons)eventType)
        {
            case Buttons.CANCEL:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case Buttons.ONE_DIG:
                // A single dig leaves this window open; ten digs close it after calling
                // DigManager.TenDig.
                DigManager.OneDig();
                break;
            case Buttons.TEN_DIG:
                DigManager.TenDig();
                Control.guiManager.CloseGUI(gdata.id);
                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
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

    public void SetGUIResourceList()
    {}
    #endregion

    /// <summary>
    /// Releases the previous goods' icon, loads and handles the new goods once with a count of 1,
    /// and restarts the reveal.
    /// </summary>
    public void ResetGoods(Goods goods)
    {
        if (toGetGoods != null)
        {
            toGetGoods.LoadIcon(true);
        }
        toGetGoods = goods;
        toGetGoods.LoadIcon();
        Props[] ret = null;
        toGetGoods.HandleGetGoods(ref ret, 1);
        finishShow = false;
        fShowInter = 0f;
        // isHighQualityProp is recomputed on each call, while the material is created only the
        // first time high-quality goods appear and is reused after that.
        if (toGetGoods != null)
        {
            isHighQualityProp = toGetGoods.bQuality >= (int)EmPropsQuality.Orange;
            if (isHighQualityProp)
            {
                Control.audioManager.PlaySound("ui/wabao_huode_gaopin");
                if(digMaterials == null)
                {
                    digMaterials = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
                    digMaterials.SetFloat("_LightWidth", 0.5f);
                    digMaterials.SetFloat("_LightPower", 1.5f);
                    digMaterials.SetColor("_LightColor", color);
                    digMaterials.SetFloat("_LightAngel", -30.2f);
                }
            }
        }
    }
}
