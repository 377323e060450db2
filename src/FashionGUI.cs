/*
 * Shows the fashion items of one type (cloth, head or weapon) and lets the player equip, unequip,
 * level up, star up, unlock or buy them. Init must run first: it loads the item list and summed
 * attributes from FashionManagr, clones the player's character elements into a preview set, picks
 * the starting selection and builds the slides, styles and model view. Each frame, Action drives
 * scrolling and the model view while focused, and Draw renders the window through Window and its
 * Draw* helpers. Every button stores its target in a field (iClickTab, iClickIndex,
 * selectedUpNeed, clickGoods) and then calls GUIEvent with an int id, which changes the shared
 * selectFashion, list state and player data. Close frees resources and nulls gdata, which turns
 * Draw and Action into no-ops.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 时装GUI
/// </summary>
public class FashionGUI : IGUI,IPropModify
{
    /// <summary>
    /// Values stored in iSelectTab and iClickTab; SetCurrUpAttr shows next-level attributes only
    /// for TAB_LEVEL and next-star attributes for anything else.
    /// </summary>
    public const int TAB_STAR = 0; //星
    public const int TAB_LEVEL = 1;//等级

    /// <summary>
    /// Number of star slots DrawStar paints, so a star count above 4 still shows only four filled
    /// stars.
    /// </summary>
    const int MAX_STAR = 4; //时装最大星数
    /// <summary>
    /// Sizes the three attribute rect arrays, caps the summed attributes drawn in Window at five,
    /// and is also the item count above which Action scrolls the fashion list.
    /// </summary>
    const int MAX_FASHION_ATTR = 5; //最多5个属性值
    /// <summary>
    /// The upgrade-attribute list scrolls only with more than 4 entries, and SetCurrUpAttr moves
    /// its clip rect down one row when there are fewer than 4.
    /// </summary>
    const int SLIDE_ATTR_COUNT = 4; //保留数量

    /// <summary>
    /// Layout rects and textures, indexed by casting EFashionRect and EFashionGUI values; Close
    /// frees it and sets it to null, so drawing after Close would fail.
    /// </summary>
    GUIResource guiRes;
    #region 一般GUI对象
    /// <summary>
    /// GUI配置数据
    /// </summary>
    private GuiData gdata;
    /// <summary>
    /// Chosen in the constructor; it picks the window id and data set, hides the tab buttons for
    /// EHead, and switches equip and unequip to the weapon rules.
    /// </summary>
    private EFashionType ShowType = EFashionType.ECloth; //当前显示类型
    #endregion

    #region 滚动条 属性
    /// <summary>
    /// Horizontal scroller for the fashion icon strip.
    /// </summary>
    Slide fashionSlide;
    /// <summary>
    /// Vertical scroller for the upgrade-attribute list.
    /// </summary>
    Slide attrSlide;
    /// <summary>
    /// Group rect for DrawUpAttr, set only in SetCurrUpAttr when the selected item has attributes
    /// to show.
    /// </summary>
    Rect attrSlideRect; //属性列表截取位置
    #endregion

    #region 时装相关
    /// <summary>
    /// Items of ShowType; this class writes to their onStatus, iLevel, iStar and check flags
    /// directly.
    /// </summary>
    List<Fashion> currShowFashionList;
    /// <summary>
    /// Summed attributes for ShowType, fetched again after every equip, unequip, level, star, buy
    /// or unlock.
    /// </summary>
    AffectAttr[] currFashionAttr;
    /// <summary>
    /// Null only when the list is null; Window and SetCurrUpAttr check this before drawing
    /// selection data.
    /// </summary>
    Fashion selectFashion; //选中的时装
    /// <summary>
    /// Index in currShowFashionList of selectFashion, also used to mark the highlighted icon and to
    /// skip the selected item in equip scans.
    /// </summary>
    int iSelectedIndex; //选中的下标
    /// <summary>
    /// Written by a list icon button just before GUIEvent(ClickList) reads it.
    /// </summary>
    int iClickIndex; //点击的下标
    /// <summary>
    /// Horizontal step between star slots, derived in Init from two layout rects.
    /// </summary>
    float fStarWidth; //星的宽度
    #endregion

    #region 界面Tab
    /// <summary>
    /// Starts at TAB_STAR; for EHead no tab buttons are drawn, so it never changes.
    /// </summary>
    int iSelectTab; //当前选中的Tab
    /// <summary>
    /// Written by a tab button just before GUIEvent(Tab) compares it with iSelectTab.
    /// </summary>
    int iClickTab; //点击的Tab
    #endregion

    #region 模型显示
    /// <summary>
    /// Null when isSunGUI is true; Action, Window, SetModel and Close all check this before using
    /// it.
    /// </summary>
    ModelView modelView;
    /// <summary>
    /// Preview GameObject passed in through SetModel; ClickList and StarUp restyle it, and Close
    /// destroys it only when modelView exists.
    /// </summary>
    GameObject player;
    #endregion

    #region 界面矩形
    /// <summary>
    /// Per-slot rects for the summed attribute rows, filled in Init from the Attr1 to Attr5 layout
    /// entries.
    /// </summary>
    Rect[] fashinAttrNameRect;
    Rect[] fashinAttrValueRect;
    Rect[] fashinAttrBgRect;
    #endregion

    #region 道具点击tips
    /// <summary>
    /// The goods drawn most recently by DrawLevelData, DrawStarData or DrawGetData; each one
    /// overwrites it on every frame.
    /// </summary>
    Goods goods;
    /// <summary>
    /// Copied from goods when the cost icon is clicked; GUIEvent(Goods) opens its info window.
    /// </summary>
    Goods clickGoods;
    /// <summary>
    /// The need (level, star or unlock) behind the last cost button pressed, read by the ToGetNeed
    /// event.
    /// </summary>
    UpNeed selectedUpNeed;
    #endregion

    #region 角色元素  用于切换性感 妹子
    /// <summary>
    /// Preview element set built from CharacterElement.Clone of the player's elements; selection
    /// and star-up edit this set, while equipping edits PlayerManager.player.elements through the
    /// player manager.
    /// </summary>
    Dictionary<string, CharacterElement> currElements; //主角色element数据
    #endregion

    #region 是否是性感坊
    /// <summary>
    /// When true, Init creates no model view and sends no actor request.
    /// </summary>
    bool isSunGUI;
    #endregion

    /// <summary>
    /// Attribute label and value pairs for the selected item at its next level or next star, chosen
    /// by SetCurrUpAttr.
    /// </summary>
    Dictionary<string, string> currFashionUpAttr;

    /// <summary>
    /// Button styles for the clickable tab; each swaps its normal and active textures relative to
    /// the other.
    /// </summary>
    private GUIStyle levelUpStyle;
    private GUIStyle starUpStyle;

    /// <summary>
    /// Only stores the settings; everything else is loaded in Init, which must be called before
    /// Open, Draw or GUIEvent.
    /// </summary>
    public FashionGUI(EFashionType Type, bool sun_gui = false)
    {
        ShowType = Type;
        isSunGUI = sun_gui; 
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //界面基本信息
        gdata = new GuiData();
        // Created hidden; Open sets isShow later.
        gdata.isShow = false;
        // Each fashion type gets its own window id, which GUIEvent uses to close the window and
        // passes on when showing where to get materials; any other type leaves the id at its
        // default.
        switch (ShowType)
        {
            case EFashionType.ECloth:
                gdata.id = (int)EGUIWindow.FashionCloth;
                break;
            case EFashionType.EHead:
                gdata.id = (int)EGUIWindow.FashionHead;
                break;
            case EFashionType.EWeapon:
                gdata.id = (int)EGUIWindow.FashionWeapon;
                break;
        }
        guiRes = new GUIResource("FashionGUI", true, 0, 0, false);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        gdata.isDrawEconomic = true;

        //Tab
        iSelectTab = TAB_STAR;

        //Star
        fStarWidth = guiRes.rects[(int)EFashionRect.StarShadow].x - guiRes.rects[(int)EFashionRect.StarLoc].x;

        //Slide
        fashionSlide = new Slide(guiRes.rects[(int)EFashionRect.ListSlideIn], Control.inputManager, -1
            , SlideType.LeftRight, 1000f);
        // Its clip rect and length are set later by SetCurrUpAttr.
        attrSlide = new Slide(guiRes.rects[(int)EFashionRect.UpAttrOut], Control.inputManager, -1
            , SlideType.UpDown, 1000f);

        //Fashion
        currShowFashionList = FashionManagr.GetFashionAttr(ShowType);
        // Summed affect attributes for this type, listed under the model in Window.
        currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);

        //fashion attr name
        fashinAttrNameRect = new Rect[MAX_FASHION_ATTR];
        fashinAttrNameRect[0] = guiRes.rects[(int)EFashionRect.Attr1Name];
        fashinAttrNameRect[1] = guiRes.rects[(int)EFashionRect.Attr2Name];
        fashinAttrNameRect[2] = guiRes.rects[(int)EFashionRect.Attr3Name];
        fashinAttrNameRect[3] = guiRes.rects[(int)EFashionRect.Attr4Name];
        fashinAttrNameRect[4] = guiRes.rects[(int)EFashionRect.Attr5Name];

        //fashion attr value
        fashinAttrValueRect = new Rect[MAX_FASHION_ATTR];
        fashinAttrValueRect[0] = guiRes.rects[(int)EFashionRect.Attr1Value];
        fashinAttrValueRect[1] = guiRes.rects[(int)EFashionRect.Attr2Value];
        fashinAttrValueRect[2] = guiRes.rects[(int)EFashionRect.Attr3Value];
        fashinAttrValueRect[3] = guiRes.rects[(int)EFashionRect.Attr4Value];
        fashinAttrValueRect[4] = guiRes.rects[(int)EFashionRect.Attr5Value];

        //fashion att  bg
        fashinAttrBgRect = new Rect[MAX_FASHION_ATTR];
        fashinAttrBgRect[0] = guiRes.rects[(int)EFashionRect.Attr1ValueBG];
        fashinAttrBgRect[1] = guiRes.rects[(int)EFashionRect.Attr2ValueBG];
        fashinAttrBgRect[2] = guiRes.rects[(int)EFashionRect.Attr3ValueBG];
        fashinAttrBgRect[3] = guiRes.rects[(int)EFashionRect.Attr4ValueBG];
        fashinAttrBgRect[4] = guiRes.rects[(int)EFashionRect.Attr5ValueBG];

		// Cloned so the preview model can show another item's look without touching the player's
		// own elements.
		currElements = new Dictionary<string, CharacterElement>();
		if (PlayerManager.player.elements != null)
		{
			foreach (var item in PlayerManager.player.elements)
			{
				currElements.Add(item.Key, CharacterElement.Clone(item.Value));
			}
		}

        // A null list leaves selectFashion and currFashionUpAttr null, and every draw path checks
        // for that.
        if (currShowFashionList != null)
        {
            // Scroll length is item count times the FashionSlide rect height; for example 8 items
            // at 100 give 800.
            fashionSlide.MaxLength = currShowFashionList.Count * guiRes.rects[(int)EFashionRect.FashionSlide].height;

            // Starts at index 0, and then each equipped item found later in the loop replaces it,
            // so the last item with onStatus set wins; for example, weapons equipped at indices 1
            // and 4 select index 4.
            iSelectedIndex = 0;
            selectFashion = currShowFashionList[iSelectedIndex];
            for (int i = 0; i < currShowFashionList.Count; ++i)
            {
                if (currShowFashionList[i].onStatus)
                {
                    iSelectedIndex = i;
                    selectFashion = currShowFashionList[i];
                }
                // Loads each icon, matched by LoadIcon(true) in Close; CheckNeed sets the per-item
                // flags drawn as hints and is run again by PropModifyEvent.
                currShowFashionList[i].LoadIcon(false);
                currShowFashionList[i].CheckNeed();
            }

			// Applies the selected item's model and rim color to the preview elements before the
			// actor request below reads them.
			CharacterDownloader.ModifyCharacterElement(ref currElements, selectFashion.strModel, selectFashion.rimColor, "");

            // Needs selectFashion and iSelectTab to be set, which is why it runs after the loop.
            SetCurrUpAttr();
        }

        // In the star tab the level-tab button uses starUpStyle, and in the level tab the star-tab
        // button uses levelUpStyle, so each button shows its own art.
        levelUpStyle = new GUIStyle();
        levelUpStyle.normal.background = guiRes.images[(int)EFashionGUI.LevelUpTabGray];
        levelUpStyle.active.background = guiRes.images[(int)EFashionGUI.LevelUpTabAry];

        starUpStyle = new GUIStyle();
        starUpStyle.normal.background = guiRes.images[(int)EFashionGUI.StarUpTabAry];
        starUpStyle.active.background = guiRes.images[(int)EFashionGUI.StarUpTabGray];

        //模型显示
        if (isSunGUI == false)
        {
            // Moved from window-local to absolute coordinates by adding the window origin, because
            // ModelView gets its rect here and is not drawn inside the BeginGroup in Draw.
            Rect r = guiRes.rects[(int)EFashionRect.ModelView];
            r.x += gdata.x;
            r.y += gdata.y;

            modelView = new ModelView(r, null, 0.5f, 1.5f);

            // The request carries the player's name and base model, the cloned preview elements
            // and this window id, so the built actor wears the preview look.
            ModelViewSync sync = new ModelViewSync();
            sync.strName = PlayerManager.player.strName;
            sync.strModelName = PlayerManager.player.strBaseModel;
            sync.elements = currElements;
            sync.iInGUI = gdata.id;
            sync.fSize = 1.35f;
            Control.assetManager.SetActorBornAsset(sync);
        }		
    }

    /// <summary>
    /// Only shows the window; it needs Init to have created gdata.
    /// </summary>
    public void Open()
    {
        gdata.isShow = true;
    }

    /// <summary>
    /// Each step is guarded or just assigns, so calling it twice is harmless; after it, gdata is
    /// null and Draw and Action do nothing, but GUIEvent would dereference null.
    /// </summary>
    public void Close()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        // Releases the icons loaded in Init.
        if (currShowFashionList != null)
        {
            for (int i = 0; i < currShowFashionList.Count; ++i)
            {
                currShowFashionList[i].LoadIcon(true);
            }
        }
        
        if(modelView != null)
        {
            modelView.Free();

            Object.DestroyImmediate(player);
        }

        levelUpStyle = null;
        starUpStyle = null;
        
        gdata = null;
    }

    /// <summary>
    /// Runs only while the window has focus; the slides skip updates when their content fits, for
    /// example 5 icons do not scroll but 6 do.
    /// </summary>
    public void Action()
    {
        if (gdata != null && gdata.isFocus == true)
        {
            //时装滚动条
            if (currShowFashionList != null && currShowFashionList.Count > MAX_FASHION_ATTR)
            {
                fashionSlide.Update();
            }

            //属性滚动条
            if (currFashionUpAttr != null && currFashionUpAttr.Count > SLIDE_ATTR_COUNT)
            {
                attrSlide.Update();
            }

            if(modelView != null)
            {
                modelView.Update();
            }
        }
    }

    /// <summary>
    /// All window rects are relative to the group placed at the window origin.
    /// </summary>
    public void Draw()
    {
        if (gdata != null && gdata.isShow == true)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            Window(gdata.id);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// IMGUI paints in call order, so later textures cover earlier ones: background, tabs, list,
    /// attributes, selected item, model, summed attributes, then the close button.
    /// </summary>
    private void Window(int windowID)
    {
        bool guiLastEnable = GUI.enabled;

        GUI.DrawTexture(guiRes.rects[(int)EFashionRect.BG], guiRes.images[(int)EFashionGUI.BG]);

        //tab
        if (ShowType != EFashionType.EHead)
        {
            // Only the tab that is not selected is a button; clicking it records the target tab
            // and sends it through GUIEvent.
            if (iSelectTab == TAB_STAR)
            {
                if(GUI.Button(guiRes.rects[(int)EFashionRect.LevelTabArea], "",starUpStyle))
                {
                    iClickTab = TAB_LEVEL;
                    GUIEvent((int)EEventType.Tab);
                }
                // These fixed textures are drawn over the button, so the button's own style shows
                // underneath them.
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.LevelTabArea], guiRes.images[(int)EFashionGUI.LevelUpTabGray]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.StarTabArea], guiRes.images[(int)EFashionGUI.StarUpTabGray]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[(int)EFashionRect.StarTabArea], "", levelUpStyle))
                {
                    iClickTab = TAB_STAR;
                    GUIEvent((int)EEventType.Tab);
                }
                
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.StarUpTabAry], guiRes.images[(int)EFashionGUI.StarUpTabAry]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.LevelUpTabGray], guiRes.images[(int)EFashionGUI.LevelUpTabAry]);
            }
        }

        DrawFashionList();
        DrawUpAttr();
        // Everything below depends on a selected item, which exists only when the list loaded.
        if (selectFashion != null)
        {
			// Current star count; the tab views may draw the next star count again at TopStarLoc.
			DrawStar(guiRes.rects[(int)EFashionRect.StarLoc], fStarWidth, selectFashion.iStar, MAX_STAR);
            //common data
            GUI.Label(guiRes.rects[(int)EFashionRect.Name], selectFashion.strName, CommonText.str18leftStyles[selectFashion.bQuality]);
            GUI.Label(guiRes.rects[(int)EFashionRect.Level], "Lv." + selectFashion.iLevel, CommonText.str18leftStyles[0]);
            GUI.Label(guiRes.rects[(int)EFashionRect.Des], selectFashion.strDes, CommonText.str16middleStyles[0]);
            // Owned items show equip state and the upgrade tabs, while locked items show unlock
            // and buy options.
            if(selectFashion.HadGet)  //拥有这件装备
            {
                if (selectFashion.onStatus)  //穿戴
                {
                    // Only weapons can be unequipped here; an equipped cloth or head item shows a
                    // grey button with no action, and is replaced only by equipping another.
                    if (ShowType == EFashionType.EWeapon)
                    {
                        //可以卸下的 卸下功能
                        if (MyGUI.Button(guiRes.rects[(int)EFashionRect.EquipBtn], S._("卸  下"), CommonStyle.greenSquareBtnStyle))
                        {
                            GUIEvent((int)EEventType.UnEquip);
                        }
                    }
                    else
                    {
                        //当前有效果的状态
                        MyGUI.Button(guiRes.rects[(int)EFashionRect.EquipBtn], S._("已装备"), CommonStyle.buttonGrayStyle);
                    }
                }
                else  //不穿戴
                {
                    if (MyGUI.Button(guiRes.rects[(int)EFashionRect.EquipBtn], S._("装  备"), CommonStyle.greenSquareBtnStyle))
                    {
                        GUIEvent((int)EEventType.Equip);
                    }
                }

                //可升星升级提示
                if (iSelectTab == TAB_LEVEL)
                {
                    //升级tab
                    if (selectFashion.canStarUp == true)
                    {
                        // A null limit counts as met, the same rule DrawFashionUpState uses.
                        if (selectFashion.starUpLimit == null || selectFashion.starUpLimit.isMeetConditions == true)
                        {
                            GUI.DrawTexture(guiRes.rects[(int)EFashionRect.LevelTap], guiRes.images[(int)EFashionGUI.NewHint]);
                        }
                    }
                    
                    DrawLevelData();
                }
                else if (iSelectTab == TAB_STAR)
                {
                    DrawStarData();
                }
            }
            else
            {
                //升级Tab
                if (iSelectTab == TAB_LEVEL)
                {
                    //升级tab
                    GUI.Label(guiRes.rects[(int)EFashionRect.TopLevLoc], "Lv." + selectFashion.iLevel + "", CommonText.str20middleStyles[13]);
                }
                else if (iSelectTab == TAB_STAR)
                {
					DrawStar(guiRes.rects[(int)EFashionRect.TopStarLoc], fStarWidth, selectFashion.iStar, MAX_STAR);
                }

                //不拥有
                MyGUI.Button(guiRes.rects[(int)EFashionRect.EquipBtn], S._("未解锁"), CommonStyle.buttonGrayStyle);
                DrawGetData();                
            }
        }
        //绘制模型
        if (modelView != null && modelView.RenderTarget != null)
        {
            GUI.DrawTexture(guiRes.rects[(int)EFashionRect.ModelView], modelView.RenderTarget);
        }

        // Shows at most five summed attributes, one per rect slot.
        if (currFashionAttr != null)
        {
            for (int i = 0; i < currFashionAttr.Length; ++i)
            {
                if (i >= MAX_FASHION_ATTR) break;

                //属性
                GUI.Label(fashinAttrNameRect[i], currFashionAttr[i].strAffectAttr, CommonText.str16middleStyles[(int)ETextStyle.Yellow]);
                GUI.DrawTexture(fashinAttrBgRect[i], guiRes.images[(int)EFashionGUI.AttrValueBg]);
                GUI.Label(fashinAttrValueRect[i], currFashionAttr[i].strAffectValue, CommonText.str16middleStyles[0]);
            }
        }

        //关闭
        if (GUI.Button(guiRes.rects[(int)EFashionRect.Close], "", CommonStyle.closeBtnStyle))
        {
            GUIEvent((int)EEventType.Close);
        }
    }

    /// <summary>
    /// 绘制时装图标显示状态
    /// </summary>
    void DrawFashionUpState(Fashion fashion, Rect rect, bool selected)
    {
        //未被选中
        if (selected != true)
        {
            //可强化或升级
            if (fashion.canStarUp == true)
            {
                if (fashion.starUpLimit == null || fashion.starUpLimit.isMeetConditions == true)
                {
                    GUI.DrawTexture(rect, guiRes.images[(int)EFashionGUI.NewHint]);
                }
            }
        }
    }

    /// <summary>
    /// 绘制时装列表
    /// </summary>
    private void DrawFashionList()
    {
        // An empty or null list draws nothing and opens no group.
        if (currShowFashionList == null || currShowFashionList.Count <= 0) return;

        //滑动位置
        Vector2 listViewPostion = new Vector2(fashionSlide.CurrSlidePos - guiRes.rects[(int)EFashionRect.FashionSlide].x
                        , -guiRes.rects[(int)EFashionRect.FashionSlide].y);
		GUI.BeginGroup(guiRes.rects[(int)EFashionRect.ListSlideIn]);

		for (int i = 0; i < currShowFashionList.Count; ++i)
		{
			// Each item reuses the same FashionBackRect moved by the running offset; with a width
			// of 90, item 3 sits 270 to the right of item 0.
			Rect r = Slide.OffsetRect(guiRes.rects[(int)EFashionRect.FashionBackRect], listViewPostion, 0, 0);
			GUI.DrawTexture(r, CommonTexture2.PropsColorBGSquare[currShowFashionList[i].bQuality]);
			// Three states: locked (icon plus mask), equipped (OnStatus frame under the icon) and
			// owned but not equipped.
			if (currShowFashionList[i].HadGet == false)
			{
				GUI.DrawTexture(r, currShowFashionList[i].icon);
				GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[(int)EFashionRect.icon_mask], listViewPostion, 0, 0), guiRes.images[(int)EFashionGUI.icon_mask]);
				// A locked item that can be unlocked gets a hint unless it is the one selected.
				if (i != iSelectedIndex && currShowFashionList[i].canGet == true)
				{
					GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[(int)EFashionRect.FashionUpTip], listViewPostion, 0, 0), guiRes.images[(int)EFashionGUI.NewHint]);
				}
			}
			else if (currShowFashionList[i].onStatus)
			{
				GUI.DrawTexture(r, guiRes.images[(int)EFashionGUI.OnStatus]);
				GUI.DrawTexture(r, currShowFashionList[i].icon);

				DrawFashionUpState(currShowFashionList[i], Slide.OffsetRect(guiRes.rects[(int)EFashionRect.FashionUpTip], listViewPostion, 0, 0)
						, i == iSelectedIndex);
			}
			else
			{
				GUI.DrawTexture(r, currShowFashionList[i].icon);
				DrawFashionUpState(currShowFashionList[i], Slide.OffsetRect(guiRes.rects[(int)EFashionRect.FashionUpTip], listViewPostion, 0, 0)
						, i == iSelectedIndex);
			}

			if (i == iSelectedIndex)
			{
				GUI.DrawTexture(r, guiRes.images[(int)EFashionGUI.Select]);
			}

			// An invisible button over each icon; a click counts only while fashionSlide.IsClick
			// is true.
			if (GUI.Button(r, "", GUIStyle.none) == true)
			{
				if (fashionSlide.IsClick == true)
				{
					iClickIndex = i;
					GUIEvent((int)EEventType.ClickList);
				}
			}


			listViewPostion.x += guiRes.rects[(int)EFashionRect.FashionSlide].width;
		}
		GUI.EndGroup();
    }

    /// <summary>
    /// 绘制升级需求
    /// </summary>
    private void DrawLevelData()
    {
        // When existLevelUpData is false the item is at max level and gets the grey full-level
        // button instead.
        if (selectFashion.existLevelUpData == true)
        {
            //更新等级
            GUI.Label(guiRes.rects[(int)EFashionRect.TopLevLoc], "Lv." + (selectFashion.iLevel + 1), CommonText.str20middleStyles[13]);

			//升级消耗
			GUI.Label(guiRes.rects[(int)EFashionRect.UpLevelTitle], S._("升级消耗:"), CommonText.str16leftStyles[0]);
            if (selectFashion.levelUpNeed != null && selectFashion.levelUpNeed.goods != null)
            {
                // Kept in the field so the cost-icon button at the end of this branch can hand it
                // to clickGoods.
                goods = selectFashion.levelUpNeed.goods;
				GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoods], CommonTexture2.PropsColorBGSquare[goods.bQuality]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoodsMask], guiRes.images[(int)EFashionGUI.UpGoodsMask]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoods], goods.icon);
                GUI.Label(guiRes.rects[(int)EFashionRect.UpGoodsCount], goods.strCount, CommonText.str18middleStyles[0]);

                // canLevelUp decides between the level-up button and the get-materials button.
                if (selectFashion.canLevelUp == true)
                {
                    // At the star limit level the level-up button is shown grey and does
                    // nothing.
                    if (selectFashion.iLevel >= selectFashion.iStarLimitLevel)
                    {
                        if (ShowType != EFashionType.EHead)
                        {
                            GUI.Label(guiRes.rects[(int)EFashionRect.UpStarPrompt], S._("(已达当前星等最高等级)"), CommonText.str16middleStyles[(int)ETextStyle.Red]);
                        }
                        MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("升   级"), CommonStyle.bigGrayBtnStyle);
                    }
                    else
                    {
                        //可以显示提升星级显示的
                        if (ShowType != EFashionType.EHead)
                        {
                            // Shows iStarLimitLevel as the highest level the current stars allow;
                            // head items leave out this prompt.
                            GUI.Label(guiRes.rects[(int)EFashionRect.UpStarPrompt], string.Format(S._("(可提升最高等级:{0})"), selectFashion.iStarLimitLevel), CommonText.str16middleStyles[(int)ETextStyle.Yellow]);
                        }

                        //可升级
                        if (MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("升   级"), CommonStyle.orangeSquareBtnStyle))
                        {
                            GUIEvent((int)EFashionGUIEvent.LevelUp);
                        }

                        //可升级条件
                        if (selectFashion.levelUpLimit == null || selectFashion.levelUpLimit.isMeetConditions == true)
                        {
                            GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoodsPoint], guiRes.images[(int)EFashionGUI.Point]);
                        }
                    }
                }
                else
                {
                    //不可升级
                    if (MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("获取材料"), CommonStyle.orangeSquareBtnStyle))
                    {
                        selectedUpNeed = selectFashion.levelUpNeed;
                        GUIEvent((int)EFashionGUIEvent.ToGetNeed);
                    }
                }
                // Invisible button drawn over the cost icon after it, so clicking the icon opens
                // its item info.
                if (GUI.Button(guiRes.rects[(int)EFashionRect.UpGoods], "", GUIStyle.none))
                {
                    clickGoods = goods;
                    GUIEvent((int)EEventType.Goods);
                }
            }
        }
        else
        {
            //更新等级
            GUI.Label(guiRes.rects[(int)EFashionRect.TopLevLoc], "Lv." + (selectFashion.iLevel), CommonText.str20middleStyles[13]);
            //满级
            GUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("已满级"), CommonStyle.bigGrayBtnStyle);
        }        
    }
    
    /// <summary>
    /// 绘制升星需求
    /// </summary>
    private void DrawStarData()
    {
        // When existStarUpData is false the item is at max stars; that branch redraws the current
        // stars and a grey button.
        if (selectFashion.existStarUpData == true)
        {
            //更新Star
   			DrawStar(guiRes.rects[(int)EFashionRect.TopStarLoc], fStarWidth, selectFashion.iStar + 1, MAX_STAR);

			//升星消耗
			GUI.Label(guiRes.rects[(int)EFashionRect.UpLevelTitle], S._("升星消耗:"), CommonText.str16leftStyles[0]);
            if (selectFashion.starUpNeed != null && selectFashion.starUpNeed.goods != null)
            {
                goods = selectFashion.starUpNeed.goods;
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoods], CommonTexture2.PropsColorBGSquare[goods.bQuality]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoodsMask], guiRes.images[(int)EFashionGUI.UpGoodsMask]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoods], goods.icon);
                GUI.Label(guiRes.rects[(int)EFashionRect.UpGoodsCount], goods.strCount, CommonText.str18middleStyles[0]);
                if (ShowType != EFashionType.EHead)
                {
                    GUI.Label(guiRes.rects[(int)EFashionRect.UpStarPrompt], string.Format(S._("(星等限制最高等级:{0})"), selectFashion.iStarLimitLevel), CommonText.str16middleStyles[(int)ETextStyle.Yellow]);
                }
                
                // canStarUp chooses between the star-up button and the get-materials button; both
                // store starUpNeed in selectedUpNeed.
                if (selectFashion.canStarUp == true)
                {
                    if (MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("升   星"), CommonStyle.orangeSquareBtnStyle))
                    {
                        selectedUpNeed = selectFashion.starUpNeed;
                        GUIEvent((int)EFashionGUIEvent.StarUp);
                    }

                    //可升星条件
                    if (selectFashion.starUpLimit == null || selectFashion.starUpLimit.isMeetConditions == true)
                    {
                        GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoodsPoint], guiRes.images[(int)EFashionGUI.Point]);
                    }
                }
                else
                {
                    if (MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("获取材料"), CommonStyle.orangeSquareBtnStyle))
                    {
                        selectedUpNeed = selectFashion.starUpNeed;
                        GUIEvent((int)EFashionGUIEvent.ToGetNeed);
                    }                    
                }

                // Same info click as in DrawLevelData, using the star cost goods.
                if (GUI.Button(guiRes.rects[(int)EFashionRect.UpGoods], "", GUIStyle.none))
                {
                    clickGoods = goods;
                    GUIEvent((int)EEventType.Goods);
                }
            }
        }
        else
        {
            //更新Star
   			DrawStar(guiRes.rects[(int)EFashionRect.TopStarLoc], fStarWidth, selectFashion.iStar, MAX_STAR);

            MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("满   级"), CommonStyle.bigGrayBtnStyle);
        }        
    }

    /// <summary>
    /// 绘制顶部星
    /// </summary>
	private void DrawStar(Rect startRect, float width, int star, int max)
    {
		// Paints a shadow in each of the max slots and a filled star in the first star of them;
		// star 2 with max 4 fills slots 0 and 1. Rect is a struct, so moving startRect here leaves
		// the caller's rect unchanged.
		for (int i = 0; i < max; ++i)
		{
			GUI.DrawTexture(startRect, guiRes.images[(int)EFashionGUI.StarShadow]);
			if (star > i)
			{
				GUI.DrawTexture(startRect, guiRes.images[(int)EFashionGUI.Star]);
			}

			startRect.x = startRect.x + width;
		}
    }

    /// <summary>
    /// 绘制如何获取需求
    /// </summary>
    private void DrawGetData()
    {
        // Unlock requirements for a locked item; the buy section below is separate, so both can
        // appear together.
        if (selectFashion.toGetNeed != null && selectFashion.toGetNeed.goods != null)
        {
            goods = selectFashion.toGetNeed.goods;

            // Prop ids from 11 to 999 show the item's strGet text and a grey, inactive unlock
            // button; any other id, such as 5 or 1000, shows a goods cost with working buttons.
            if (goods.iPropId < 1000 && goods.iPropId > 10)
            {
                //文字描述形式 通关关卡
                GUI.Label(guiRes.rects[(int)EFashionRect.StarUpPrompt], selectFashion.strGet, CommonText.str16middleStyles[0]);
                MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("解   锁"), CommonStyle.bigGrayBtnStyle);
            }
            else
            {
                //需求道具形式 购买符石
                GUI.Label(guiRes.rects[(int)EFashionRect.UpLevelTitle], S._("解锁消耗:"), CommonText.str16leftStyles[0]);

                goods = selectFashion.toGetNeed.goods;
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoods], CommonTexture2.PropsColorBGSquare[goods.bQuality]);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoods], goods.icon);
                GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoodsMask], guiRes.images[(int)EFashionGUI.UpGoodsMask]);
                GUI.Label(guiRes.rects[(int)EFashionRect.UpGoodsCount], goods.strCount, CommonText.str18middleStyles[0]);
                // canGet picks between the unlock button, which stores toGetNeed and sends
                // GetFashion, and the get-materials path.
                if (selectFashion.canGet)
                {
                    if (MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("解   锁"), CommonStyle.orangeSquareBtnStyle))
                    {
                        selectedUpNeed = selectFashion.toGetNeed;
                        GUIEvent((int)EFashionGUIEvent.GetFashion);
                    }
                    GUI.DrawTexture(guiRes.rects[(int)EFashionRect.UpGoodsPoint], guiRes.images[(int)EFashionGUI.Point]);
                }
                else
                {
                    if (MyGUI.Button(guiRes.rects[(int)EFashionRect.UpBtn], S._("获取材料"), CommonStyle.orangeSquareBtnStyle))
                    {
                        selectedUpNeed = selectFashion.toGetNeed;
                        GUIEvent((int)EFashionGUIEvent.ToGetNeed);
                    }
                }

                if (GUI.Button(guiRes.rects[(int)EFashionRect.UpGoods], "", GUIStyle.none))
                {
                    clickGoods = goods;
                    GUIEvent((int)EEventType.Goods);
                }                
            }
        }
        //可购买
        if (selectFashion.buyNeed != null && selectFashion.buyNeed.goods != null)
        {
            goods = selectFashion.buyNeed.goods;
            if (MyGUI.Button(guiRes.rects[(int)EFashionRect.Buy], "", CommonStyle.bigGreenSquareBtnStyle))
            {
                GUIEvent((int)EEventType.Buy);
            }
            // Uses a smaller font for the prompt when the language is LANGUAGES[1], and the larger
            // one otherwise.
            if (Config.language != Config.LANGUAGES[1])
            {
				MyGUI.Label(guiRes.rects[(int)EFashionRect.BuyPrompt], S._("立即解锁"), CommonText.str30middleStyles[0], 1f);
            }
            else
            {
                MyGUI.Label(guiRes.rects[(int)EFashionRect.BuyPrompt], S._("立即解锁"), CommonText.str20middleStyles[0], 1f);
            }
            // Shows the goods' NeedCount next to its icon as the buy price.
            GUI.Label(guiRes.rects[(int)EFashionRect.BuyCount], goods.NeedCount.ToString(), CommonText.str18rightStyles[0]);
            GUI.DrawTexture(guiRes.rects[(int)EFashionRect.BuyIcon], goods.icon);
        }
    }

    /// <summary>
    /// 绘制属性文本
    /// </summary>
    private void DrawUpAttr()
    {
        // Nothing to draw when the selected item has no next-level or next-star attributes.
        if (currFashionUpAttr == null || currFashionUpAttr.Count <= 0) return;

        //滑动位置
        Vector2 listViewPostion = new Vector2(-guiRes.rects[(int)EFashionRect.AttrItem].x, attrSlide.CurrSlidePos - guiRes.rects[(int)EFashionRect.AttrItem].y);

		// attrSlideRect, set by SetCurrUpAttr, clips the rows and may be shifted down one row for
		// short lists.
		GUI.BeginGroup(attrSlideRect);
		foreach (var item in currFashionUpAttr)
		{
			Rect bgRect = Slide.OffsetRect(guiRes.rects[(int)EFashionRect.AttrValueBG], listViewPostion, 0, 0);

			GUI.Label(Slide.OffsetRect(guiRes.rects[(int)EFashionRect.AttrItemName], listViewPostion, 0, 0), item.Key, CommonText.str16rightStyles[16]);
			GUI.DrawTexture(bgRect, guiRes.images[(int)EFashionGUI.AttrValueBg]);
			GUI.Label(Slide.OffsetRect(guiRes.rects[(int)EFashionRect.AttrItemValue], listViewPostion, 0, 0), item.Value, CommonText.str16leftStyles[0]);

			listViewPostion.y += guiRes.rects[(int)EFashionRect.AttrItem].height;
		}
		GUI.EndGroup();
    }

    /// <summary>
    /// 设置显示数据
    /// </summary>
    /// <param name="model"></param>
    public void SetModel(GameObject model)
    {
        //只有加载了需要的panelcharacter再启动  
        player = model;
        if (modelView != null)
        {
            // The numbers passed match those given to the ModelView constructor in Init.
            modelView.SetModel(player, 0.5f, 1.5f, 0);
        }
    }

    /// <summary>
    /// 设置当前需要显示的属性
    /// </summary>
    private void SetCurrUpAttr()
    {
        // Leaves the previous currFashionUpAttr unchanged when nothing is selected.
        if (selectFashion == null) return;

        //属性更新
        if (iSelectTab == TAB_LEVEL)
        {
            currFashionUpAttr = selectFashion.strNextLevelAttr;
        }
        else
        {
            currFashionUpAttr = selectFashion.strNextStarAttr;
        }

        // A null set keeps the earlier clip rect and slide length, but DrawUpAttr then returns
        // early.
        if (currFashionUpAttr != null)
        {
            //滚动条滚动高度
            attrSlideRect = guiRes.rects[(int)EFashionRect.UpAttrOut];
            // Scroll length is entries times row height; for example 6 entries at 30 give 180.
            attrSlide.MaxLength = currFashionUpAttr.Count * guiRes.rects[(int)EFashionRect.AttrItem].height;
            // With fewer than 4 entries the clip rect starts one row lower; 3 entries at a row
            // height of 30 shift it down 30. Exactly 4 entries neither shift nor scroll.
            if(currFashionUpAttr.Count < SLIDE_ATTR_COUNT)
            {
                attrSlideRect.y += guiRes.rects[(int)EFashionRect.AttrItem].height;
            }
        }
    }

    /// <summary>
    /// GUI事件
    /// </summary>
    /// <param name="eventType"></param>
    public void GUIEvent(int eventType)
    {
        // Each event is dropped unless the window has focus, the input manager is active and the
        // guide manager allows UI events; gdata must not be null here.
        if (gdata.isFocus == false) return;
        if (!Control.inputManager.GetState()) return; //输入控制器不处于激活状态时 禁止
        if (!Control.myGuideManager.CanTriggerUiEvent()) return;

        // Only ids below EEventType.Exclude play the click sound.
        if (eventType < (int)EEventType.Exclude)
        {
            Control.audioManager.PlaySound("ui/anjian");
        }

        // EEventType and EFashionGUIEvent ids share this one int switch, so their case values must
        // stay distinct for the switch to compile.
        switch (eventType)
        {
            case (int)EEventType.Close:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case (int)EEventType.Tab:
                //切换Tab
                if (iSelectTab != iClickTab)
                {
                    iSelectTab = iClickTab;
                    SetCurrUpAttr();
                }
                break;
            case (int)EEventType.ClickList:
                //切换选中时装
                if (iClickIndex != iSelectedIndex)
                {
                    iSelectedIndex = iClickIndex;
                    selectFashion = currShowFashionList[iSelectedIndex];
					CharacterDownloader.ModifyCharacterElement(ref currElements, selectFashion.strModel, selectFashion.rimColor, "");
					CharacterDownloader.ChangeCharacterElement(null, player, currElements, "all");

                    if (selectFashion.Type == EFashionType.EWeapon)
                    {
                        IdleSwitch sitch = player.GetComponent<IdleSwitch>();
                        if (sitch != null)
                        {
                            sitch.Init(selectFashion.strWeaponFlag);
                        }
                    }
                    SetCurrUpAttr();
                }
                break;
            case (int)EEventType.Equip:
                // Weapons allow two equipped at once: scanning from the end, the first other
                // equipped weapon found is kept and any further ones are cleared. For example,
                // with weapons equipped at 1 and 4, equipping index 2 keeps 4, clears 1, and
                // leaves 2 and 4 equipped.
                if (ShowType == EFashionType.EWeapon)
                {
                    int oldWeaponIndex = -1;
                    for (int i = currShowFashionList.Count - 1; i >= 0; --i)
                    {
                        if (i != iSelectedIndex)
                        {
                            if (currShowFashionList[i].onStatus)
                            {
                                if (oldWeaponIndex == -1)
                                {
                                    oldWeaponIndex = i;
                                }
                                else
                                {
                                    currShowFashionList[i].onStatus = false;  //至多两个武器
                                }
                            }

                        }
                    }                   
                }
                else
                {
                    // Other types are exclusive: every other item in the list is unequipped.
                    for (int i = 0; i < currShowFashionList.Count; ++i)
                    {
                        if (i != iSelectedIndex)
                        {
                            currShowFashionList[i].onStatus = false;
                        }
                    }
                }

                selectFashion.onStatus = true;

                //替换
                Control.playerManager.ModifyCharacterElement(selectFashion);
				CharacterDownloader.ChangeCharacterElement(null, MainGUI.player, PlayerManager.player.elements, "all");

                if (selectFashion.Type == EFashionType.EWeapon && MainGUI.player != null)
                {
                    IdleSwitch sitch = MainGUI.player.GetComponent<IdleSwitch>();                    
                    if(sitch != null)
                    {                        
                        sitch.Init(selectFashion.strWeaponFlag);
                    }                    
                }

                //计算所有时装属性
                FashionManagr.CalcSingleFashionSumAttr(selectFashion.Type);
                FashionManagr.SumAllFashionSumAttr();

                //更新玩家属性
                Control.playerManager.CalcPlayersAttr();
                currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);
                break;
            case (int)EEventType.UnEquip:
                //检查其他是否有武器
                Fashion unEquipWeapon = null;
                for (int i = currShowFashionList.Count - 1; i >= 0; --i)
                {
                    if (i != iSelectedIndex)
                    {
                        if (currShowFashionList[i].onStatus)
                        {
                            unEquipWeapon = currShowFashionList[i];
                        }
                    }
                }

                // A lone equipped weapon cannot be removed; a tip is shown and nothing changes.
                if (unEquipWeapon == null)
                {
                    //失败提示
                    Control.guiManager.OpenGUI(new TipsInfoGUI(2f, "装备多把武器时才可进行卸下操作!", false, null));
                    return;
                }

                //卸下主武器  则替换成  副武
                if(selectFashion == PlayerManager.player.mainWeapon)
                {
                    Control.playerManager.ModifyCharacterElement(unEquipWeapon);
                    if (MainGUI.player != null)
                    {
						CharacterDownloader.ChangeCharacterElement(null, MainGUI.player, PlayerManager.player.elements, "all");
                        IdleSwitch sitch = MainGUI.player.GetComponent<IdleSwitch>();
                        if (sitch != null)
                        {
                            sitch.Init(unEquipWeapon.strWeaponFlag);
                        }
                    }
                }

                // The flag is cleared before the player manager unequips the weapon and the totals
                // are recalculated.
                selectFashion.onStatus = false; //卸下武器
                PlayerManager.player.UnEquipWeapon(selectFashion);
                //计算所有时装属性
                FashionManagr.CalcSingleFashionSumAttr(selectFashion.Type);
                FashionManagr.SumAllFashionSumAttr();

                Control.playerManager.CalcPlayersAttr();
                currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);
                break;
            case (int)EFashionGUIEvent.LevelUp:
                // Checks in order: the level-up limit, then the star cap, then the player's level;
                // each failure shows a message and changes nothing.
                if (selectFashion == null) return;

                if (!selectFashion.levelUpLimit.isMeetConditions)
                {
                    Control.guiManager.OpenGUI(new ShowDesGUI(S._("升级需求"), selectFashion.levelUpLimit.strNotMeetConditions ,null));
                    return;
                }

                // The level is capped by stars; at iLevel 20 with iStarLimitLevel 20 the player is
                // sent to star up instead.
                if (selectFashion.iLevel >= selectFashion.iStarLimitLevel)
                {
                    Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("装备等级，不能超过星等限制等级，请移步升星界面"), false, null));
                }
                else
                {
                    // An item cannot reach the player's level; an item at 30 with a player at 30
                    // is refused.
                    if (selectFashion.iLevel >= PlayerManager.player.Level)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("装备等级无法超过角色等级"), false, null));
                    }
                    else
                    {
                        //升级
                        if (selectFashion.levelUpNeed != null)
                        {
                            // The cost is consumed and its icon released before the level changes,
                            // then the icon is reloaded and canLevelUp is recomputed from
                            // levelUpNeed.Check for the new level.
                            selectFashion.levelUpNeed.HandleUseGoods();

                            //卸载
                            selectFashion.levelUpNeed.LoadIcon(true);
                        }

                        selectFashion.iLevel++;
                        selectFashion.CalcCurrAttr();

                        if (selectFashion.levelUpNeed != null)
                        {
                            //重新加载
                            selectFashion.levelUpNeed.LoadIcon(false);
                            selectFashion.canLevelUp = selectFashion.levelUpNeed.Check();
                        }
                        selectFashion.levelUpLimit.Check();
                        Control.audioManager.PlaySound("ui/shengjichenggong2");

                        //计算所有时装属性
                        FashionManagr.CalcSingleFashionSumAttr(selectFashion.Type);
                        FashionManagr.SumAllFashionSumAttr();

                        Control.playerManager.CalcPlayersAttr();
                        currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);

                        //升级任务
                        RewardManager.CheckDayMiisionCondition(DayMissionType.ELevelUpEquipment, 1);
                        // The achievement check gets the new level after the increment.
                        RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentLevel, 1, selectFashion.iLevel);

                        //升级成功
                        Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("升级成功"), false, null));

                        //重新检查强化和升级情况
                        FashionManagr.CheckAllFashionNeed();
                    }
                }
                break;
            case (int)EFashionGUIEvent.StarUp:
                if (selectFashion == null) return;

                // Unlike the drawn hints, this reads starUpLimit without a null check, so it
                // relies on the item having a star-up limit.
                if (!selectFashion.starUpLimit.isMeetConditions)
                {
                    Control.guiManager.OpenGUI(new ShowDesGUI(S._("升星需求"), selectFashion.starUpLimit.strNotMeetConditions,null));
                    return;
                }
                // The star is raised before the cost is consumed, and the icon is reloaded and
                // canStarUp recomputed after CalcCurrAttr.
                selectFashion.iStar++;
                if (selectFashion.starUpNeed != null)
                {
                    selectFashion.starUpNeed.HandleUseGoods();

                    //卸载
                    selectFashion.starUpNeed.LoadIcon(true);
                }
                selectFashion.CalcCurrAttr();

                if (selectFashion.starUpNeed != null)
                {
                    //重新加载
                    selectFashion.starUpNeed.LoadIcon(false);
                    selectFashion.canStarUp = selectFashion.starUpNeed.Check();
                }
                selectFashion.starUpLimit.Check();
                Control.audioManager.PlaySound("ui/shengjichenggong2");

                //计算所有时装属性
                FashionManagr.CalcSingleFashionSumAttr(selectFashion.Type);
                FashionManagr.SumAllFashionSumAttr();

                Control.playerManager.CalcPlayersAttr();
                currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);

                //更新模型
                CharacterDownloader.ModifyCharacterElement(ref currElements, selectFashion.strModel, selectFashion.rimColor, "");
				CharacterDownloader.ChangeCharacterElement(null, player, currElements, "all");

                if (selectFashion.onStatus == true)
                {
                    Control.playerManager.ModifyCharacterElement(selectFashion);
					CharacterDownloader.ChangeCharacterElement(null, MainGUI.player, PlayerManager.player.elements, "all");
                }

                //升级任务
                RewardManager.CheckAchieveMiisionCondition(AchievementType.EEquipmentStar, 1, selectFashion.iStar);

                //升级成功
                Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("升星成功"), false, null));

                //重新检查强化和升级情况
                FashionManagr.CheckAllFashionNeed();
                break;
            case (int)EFashionGUIEvent.ToGetNeed:
                //打开获取道具途径界面
                if (selectedUpNeed != null)
                {
                    selectedUpNeed.HandleToGetGoods(gdata.id);
                }
                break;
            case (int)EEventType.Buy:
                // When direct buying is not possible, the player is sent to buy the goods and
                // nothing is consumed.
                if (selectFashion.canBuy == false)
                {
                    //不可直接购买 前往购买
                    selectFashion.buyNeed.goods.GotoBuy();
                    return;
                }
                //获得时装
                selectFashion.buyNeed.HandleUseGoods();
                // Passed by ref, so HandleGetFashion can replace selectFashion itself; attributes
                // and hints are refreshed afterwards.
                FashionManagr.HandleGetFashion(ref selectFashion);

                Control.playerManager.CalcPlayersAttr();
                currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);

                //重新检查强化和升级情况
                FashionManagr.CheckAllFashionNeed();
                break;
            case (int)EFashionGUIEvent.GetFashion:
                //获得时装
                selectFashion.toGetNeed.HandleUseGoods();
                FashionManagr.HandleGetFashion(ref selectFashion);

                Control.playerManager.CalcPlayersAttr();
                currFashionAttr = FashionManagr.GetFashionAffectAttr(ShowType);

                //重新检查强化和升级情况
                FashionManagr.CheckAllFashionNeed();
                break;
            case (int)EEventType.Goods:
                // Opens an info window built from the clicked goods' icon, description, name and
                // quality.
                if (clickGoods != null)
                {
                    Control.guiManager.OpenGUI(new PropsInfoGUI(clickGoods.icon, clickGoods.strDes, clickGoods.strName, clickGoods.bQuality));
                }
                break;
        }
    }

    #region 实现接口
    /// <summary>
    /// Focus gates both slides and, through gdata.isFocus, both Action and GUIEvent.
    /// </summary>
    public void SetFoucs(bool ok)
    { 
        gdata.isFocus = ok;
        fashionSlide.Enable = ok;
        attrSlide.Enable = ok;
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
        
    }

    /// <summary>
    /// Returns null after Close.
    /// </summary>
    public GuiData GetGUIData()
    {
        return gdata;
    }

    public void SetGUIResourceList()
    {
        
    }
    #endregion

    //有属性值变化的道具
    public void PropModifyEvent()
    {
        // Runs again each item's CheckNeed when a prop changes, so hints and button states match
        // the new item counts.
        if (currShowFashionList != null)
        {
            for (int i = 0; i < currShowFashionList.Count; ++i)
            {
                currShowFashionList[i].CheckNeed();
            }
        }
    }
}
