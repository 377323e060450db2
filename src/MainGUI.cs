/*
 * Draws the main hub screen: a 3D player preview, a left column of optional gift buttons, fixed
 * function buttons, flashing highlights and a repeating countdown. Init builds the layout, the
 * button styles and a ModelView preview. If no player object exists yet, it requests the player
 * model asset. It also fills the static highlight tables once and sets the countdown. Each focused
 * frame, Action updates the preview, the pulse scales, the logo light and the countdown, and
 * Window then draws everything. Every button sends an integer code to GUIEvent. GUIEvent checks
 * focus, input state and the guide, then opens the matching GUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainGUI : IGUI, IPropModify
{
	/// <summary>
	/// The countdown period in seconds (30 minutes); the displayed timer wraps back to this value.
	/// </summary>
	const float LIMIT_BUY_TIME = 1800;
	
    private GUIResource guiRes;
	private GuiData gdata;
	private ModelView modelView;
    
	private GUIStyle leftBtnStyle;    
	private GUIStyle rightBtnStyle;    
	private GUIStyle bottomBtnStyle;
	private GUIStyle fightBtnStyle;     

    
    private Vector2   scale;
    
    /// <summary>
    /// Static, so the tables are shared by all instances and survive Close. ModifySystemState
    /// accepts only keys that InitSystemState registered.
    /// </summary>
    private static  Dictionary<int,bool> systemState = new Dictionary<int, bool>();
   	private static  Dictionary<int,Rect> systemRect = new Dictionary<int, Rect>();
    
    
    // 3D Preview  
    public static GameObject player = null;
    
    // 菜单按钮
    private Rect[] leftRect;
    /// <summary>
    /// The next free slot in leftRect. Window resets it each frame, so optional buttons push later
    /// buttons down.
    /// </summary>
    private int leftRectIndex;
    
    private static Material logoEffectMat;
    
    // 限时购买
    private Vector2 limitBuyPivot;
    private Vector2 limitBuyScale;
    /// <summary>
    /// A static reference time; Init works out the countdown phase from it, so new instances stay
    /// in step with earlier ones.
    /// </summary>
    private static float limitBuyRecordTime = Time.time;
    private float limitBuyTime;
	
	public void Init()
	{
    	gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.MainGUI; 
                
        guiRes = new GUIResource(
                        "MainGUI",
                        true
                        );
        
        gdata.width     = guiRes.width  ;
        gdata.height    = guiRes.height  ;
        gdata.x         = guiRes.ox;
        gdata.y         = guiRes.oy;
        gdata.ForceShowScene    = true;
        gdata.isDrawEconomic    = true;

        leftBtnStyle  = new GUIStyle();
        leftBtnStyle.active.background    = guiRes.images[25];

        rightBtnStyle = new GUIStyle();
        rightBtnStyle.active.background    = guiRes.images[21];

        bottomBtnStyle = new GUIStyle();
        bottomBtnStyle.active.background    = guiRes.images[32];
        
        fightBtnStyle = new GUIStyle();
        fightBtnStyle.normal.background = guiRes.images[23];
        fightBtnStyle.active.background = guiRes.images[24];
        
        // The preview rect is shifted by the window origin before it goes to ModelView, while
        // Window draws rects[42] unshifted inside a group placed at 0,0.
        Rect previewRect = guiRes.rects[42];
        previewRect.x += gdata.x;
        previewRect.y += gdata.y;
        modelView = new ModelView(previewRect, player, 0.5f, 1.5f,ViewMode.RenderBufferMode, 0.7f, 1024, 512,0.00f);
        // An existing player object is scaled and used at once. Otherwise the asset manager gets
        // the player's name, model, elements, this GUI id and the same size of 1.35.
        if(PlayerManager.playerGameObject != null)
        {
	        Utils.ZoomGameObject(PlayerManager.playerGameObject.transform, 1.35f);
	        SetModel(PlayerManager.playerGameObject);
        }
        else
        {
	        ModelViewSync modelViewSync = new ModelViewSync();
	        modelViewSync.strName       = PlayerManager.player.strName;
	        modelViewSync.strModelName  = PlayerManager.player.strBaseModel;
	        modelViewSync.elements      = PlayerManager.player.elements;
	        modelViewSync.iInGUI        = gdata.id;
	        modelViewSync.fSize         = 1.35f;
	        Control.assetManager.SetActorBornAsset(modelViewSync);
        }
        
        
        // Four slots that are filled in order by the gift button, the VIP button and the role
        // button.
        leftRect = new Rect[4];
        leftRect[0] = guiRes.rects[14];
        leftRect[1] = guiRes.rects[15];
        leftRect[2] = guiRes.rects[25];
        leftRect[3] = guiRes.rects[17];
        leftRectIndex = 0;
        
        
        scale = new Vector2(1.0f, 1.0f);
        
        limitBuyScale = new Vector2(1.0f, 1.0f);
        // The pivot is the bottom centre of rect 3, so the vertical stretch keeps the bottom edge
        // fixed and grows upward.
        limitBuyPivot = new Vector2(guiRes.rects[3].x + guiRes.rects[3].width * 0.5f, guiRes.rects[3].y + guiRes.rects[3].height);
        
        InitSystemState(guiRes);
        
        if(logoEffectMat == null)
        {
        	logoEffectMat = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
			logoEffectMat.SetFloat("_LightWidth", 0.5f);
			logoEffectMat.SetFloat("_LightPower", 1.5f);
			logoEffectMat.SetFloat("_LightAngel", -30.2f);
        }
        
		
		// Remaining time is 1800 minus the elapsed time mod 1800. For example, 2000 s elapsed
		// leaves 2000%1800=200, so 1600 s remain; 0 s elapsed gives 1800.
		limitBuyTime = Time.time - limitBuyRecordTime;
		limitBuyTime = LIMIT_BUY_TIME - limitBuyTime % LIMIT_BUY_TIME;
		
    	PetManager.CheckAllNeed();
    	FashionManagr.CheckAllFashionNeed();
    	SkillGUI.CheckAllNeed();
	}

	/// <summary>
	/// Runs only once, because a filled systemRect returns early. px/py is the offset of flash rect
	/// 2 from pet rect 26, and it is applied to each button's position. Because Rect is a struct,
	/// each Add stores a copy with rect 2's size. For example, rect 2 at (100,50) and rect 26 at
	/// (90,60) place each flash 10 right and 10 up of its button. All states start false.
	/// </summary>
	private static void InitSystemState(GUIResource res)
	{
		if(systemRect.Count>0)
		{
			return;	
		}

		systemRect = new Dictionary<int, Rect>();
		systemState = new Dictionary<int, bool>();
	
        float px = res.rects[2].x - res.rects[26].x;
        float py = res.rects[2].y - res.rects[26].y;
		
		
		Rect r = res.rects[2];
        r.x = res.rects[25].x + px;
        r.y = res.rects[25].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_CHOUJIANG,r);
		
		
		r.x = res.rects[17].x + px;
        r.y = res.rects[17].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_ONLINE,r);
		
		r.x = res.rects[26].x + px;
        r.y = res.rects[26].y + py;
		systemRect.Add(ButtonDef.GUI_PET_MAIN,r);
		
		r.x = res.rects[28].x + px;
        r.y = res.rects[28].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_SKILL,r);
		r.x = res.rects[29].x + px;
        r.y = res.rects[29].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_WEAPON,r);
		r.x = res.rects[30].x + px;
        r.y = res.rects[30].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_CLOTH,r);
		r.x = res.rects[31].x + px;
        r.y = res.rects[31].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_HEAD,r);
		
		r.x = res.rects[19].x + px;
        r.y = res.rects[19].y + py;
		systemRect.Add(ButtonDef.GUI_TYPE_PAIHANG,r);
		
		r.x = res.rects[20].x + px;
        r.y = res.rects[20].y + py;
        systemRect.Add(ButtonDef.GUI_TYPE_HAOYOU,r);
		
		r.x = res.rects[21].x + px;
        r.y = res.rects[21].y + py;
        systemRect.Add(ButtonDef.GUID_FUBEN_MAIN,r);
        
        foreach(KeyValuePair<int,Rect> pair in systemRect)
        {
        	systemState.Add(pair.Key,false);
        }
		
		RewardManager.CheckAllAwardState();
	}
	
	/// <summary>
	/// Unknown ids are ignored instead of being added.
	/// </summary>
	public static void ModifySystemState(int gui_id,bool state)
	{
		if(systemState.ContainsKey(gui_id))
			systemState[gui_id] = state;
	}

	
	public void Open()
	{
        gdata.isShow = true;
        
        Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_LOGIN);

		DeviceInterface.ToMainView();
	}
	
	/// <summary>
	/// Destroys the static player as well, so a later instance must get its model through SetModel
	/// again.
	/// </summary>
	public void Close()
	{
		if(guiRes != null)
		{
			guiRes.Free();
        	guiRes = null;
        }
        gdata = null;
        
        modelView.Free();
        
        GameObject.Destroy(player);
        
        DeviceInterface.ExitMainView();
	}
	
	
	public void Action()
	{
		if(gdata != null)
		{
			if(gdata.isFocus)
			{
				modelView.Update();
				
				// 旋转动态
                scale.x = scale.y =1.0f + (1.0f - Mathf.Cos(Time.time / 1.5f * Mathf.PI * 2)) * 0.25f;
                
                logoEffectMat.SetFloat("_LightPos", Time.time * 0.5f);
				
                // Only the height pulses, which matches the bottom-anchored pivot.
                limitBuyScale.y = 1.0f + (1.0f- Mathf.Cos(Time.time / 1.5f * Mathf.PI * 2)) * 0.25f;
				// Counts down by frame time and wraps to a full period when it reaches zero.
				limitBuyTime -= Time.deltaTime;
				if(limitBuyTime <= 0)
				{
					limitBuyTime = LIMIT_BUY_TIME;					
				}
			}
		}
	}
	
	public void Draw()
	{
		if(gdata != null)
		{
			if(gdata.isShow)
			{
				GUI.BeginGroup(new Rect(0, 0, Screen.width+10, Screen.height+10));
					Window(gdata.id);
				GUI.EndGroup();		
			}
		}
	}
	
	
	private void Window(int windowID)
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width+10, Screen.height+10),guiRes.images[1]);
		
		leftRectIndex = 0;
		
		// 礼包功能
		if(StoreManager.timeLimitGift.Count > 0)
		{
			// The gift button is present only when there are time-limited gifts, and then it takes
			// the first slot.
			Graphics.DrawScaleTexture(leftRect[leftRectIndex],scale,guiRes.images[14]);
			if(GUI.Button(leftRect[leftRectIndex],string.Empty , leftBtnStyle))
			{
				GUIEvent(14);
			}
			leftRectIndex ++;
		}
		// 每日限购
		if(StoreManager.ExistTimeLimitBuyStore)
		{
			// The pulse is built from identity and then multiplied onto the saved matrix, so any
			// existing GUI scaling stays. The label is drawn after the matrix is restored, so it
			// does not pulse.
			Matrix4x4 transform = GUI.matrix;
			GUI.matrix = Matrix4x4.identity;
			GUIUtility.ScaleAroundPivot(limitBuyScale,limitBuyPivot);
			GUI.matrix = transform * GUI.matrix;
			GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
			if(GUI.Button(guiRes.rects[3],string.Empty , leftBtnStyle))
			{
				GUIEvent(15);
			}
			GUI.matrix = transform;
			GUI.Label(guiRes.rects[10], Utils.GetTimeFormat(limitBuyTime, 2), CommonText.str20middleStyles[7]);
		}
		
		// VIP礼包
		if(StoreManager.vipStoreData != null)
		{
			// Shown when purchases are unlimited (-1) or below the cap; for example, a cap of 3
			// with 3 bought hides it.
			if(StoreManager.vipStoreData.iMaxBuyTime == -1 || StoreManager.vipStoreData.iHadBuyTime < StoreManager.vipStoreData.iMaxBuyTime)
			{
				Graphics.DrawShockTexture(leftRect[leftRectIndex],guiRes.images[15],1.5f,10f);
				if(GUI.Button(leftRect[leftRectIndex],string.Empty,leftBtnStyle))
				{
					GUIEvent(13);
				}
				leftRectIndex ++;
			}
		}
		
		// 角色功能
			
		GUI.DrawTexture(leftRect[leftRectIndex],guiRes.images[17]);
		// The role button always takes the next free slot: slot 0 with no optional buttons, slot 2
		// with both.
		if(GUI.Button(leftRect[leftRectIndex],string.Empty , leftBtnStyle))
		{
			GUIEvent(11);
		}
		
		
		
		// 排行
		GUI.DrawTexture(guiRes.rects[19],guiRes.images[19]);
		if(GUI.Button(guiRes.rects[19],string.Empty , rightBtnStyle))
		{
			GUIEvent(10);
		}
		
		// 好友&夫妻
		GUI.DrawTexture(guiRes.rects[20],guiRes.images[20]);
		if(GUI.Button(guiRes.rects[20],string.Empty , rightBtnStyle))
		{
			GUIEvent(9);
		}
		
		// 摇钱树
		GUI.DrawTexture(guiRes.rects[22], guiRes.images[22]);
		if(GUI.Button(guiRes.rects[22], string.Empty, rightBtnStyle))
		{
			GUIEvent(8);
		}
		
		
		
		// 坐骑
		GUI.DrawTexture(guiRes.rects[27],guiRes.images[27]);
		
		// 宠物
		GUI.DrawTexture(guiRes.rects[26],guiRes.images[26]);
		if(GUI.Button(guiRes.rects[26],string.Empty , bottomBtnStyle))
		{
			GUIEvent(7);
		}
		// 技能
		GUI.DrawTexture(guiRes.rects[28],guiRes.images[28]);
		if(GUI.Button(guiRes.rects[28],string.Empty , bottomBtnStyle))
		{
			GUIEvent(6);
		}
		// 翅膀
		GUI.DrawTexture(guiRes.rects[29],guiRes.images[29]);
		if(GUI.Button(guiRes.rects[29],string.Empty , bottomBtnStyle))
		{
			GUIEvent(5);
		}
		// 衣服
		GUI.DrawTexture(guiRes.rects[30],guiRes.images[30]);
		if(GUI.Button(guiRes.rects[30],string.Empty , bottomBtnStyle))
		{
			GUIEvent(4);
		}
		// 光环
		GUI.DrawTexture(guiRes.rects[31],guiRes.images[31]);
		if(GUI.Button(guiRes.rects[31],string.Empty , bottomBtnStyle))
		{
			GUIEvent(3);
		}
		
		
		// 出战按钮
		if(GUI.Button(guiRes.rects[23],string.Empty , fightBtnStyle))
		{
			GUIEvent(1);
		}
		
		// Flashes are drawn for systems flagged true, at the rects worked out in InitSystemState.
		foreach(KeyValuePair<int,bool> pair in systemState)
		{
			if(pair.Value)
			{
			  Graphics.DrawFlashTexture(systemRect[pair.Key],guiRes.images[2]);
			}
		}
		
		// The preview is drawn only once ModelView has a render target.
		if(modelView.RenderTarget != null)
		{
			GUI.DrawTexture(guiRes.rects[42], modelView.RenderTarget);
		}
	}
	
	
	public void SetModel(GameObject model)
	{
		player = model;
		modelView.SetModel(player, 0.5f, 1.5f);
	}
	
	
	/// <summary>
	/// Every code sent from Window is below 101, so each accepted click plays the sound.
	/// </summary>
	public void GUIEvent(int eventType)
	{
		if(!gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		
		if(!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}
		
		if(eventType < 101)
			Control.audioManager.PlaySound("ui/anjian",0,0);
		
		switch (eventType)
		{
		case 1 :
			Control.guiManager.OpenGUI(new ChooseFubenGUI(-1,-1));
            break;
		case 3 :
            Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EHead, false));
            break;
		case 4 :
            Control.guiManager.OpenGUI(new FashionGUI(EFashionType.ECloth, false));
            break;			
		case 5 :
            Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EWeapon, false));
            break;
		case 6 :
			Control.guiManager.OpenGUI(new SkillGUI());
			break;
		case 7 :
			Control.guiManager.OpenGUI(new PetGUI(false));
			break;
		case 8 :
			Control.guiManager.OpenGUI(new TipsInfoGUI(2,S._("暂未开放,敬请期待!"),false,null));
			break;
		case 9 :
			Control.guiManager.OpenGUI(new TipsInfoGUI(2,S._("暂未开放,敬请期待!"),false,null));
			break;
		case 10 :
			Control.guiManager.OpenGUI(new AwardGUI());
			break;
		case 11 :// 礼包商店
            Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EGift));
			break;
		case 12 :
        	Control.guiManager.OpenGUI(new DigGUI());
			break;
		case 13 :
			StoreManager.OpenGiftGUI(GUIDef.GetGuiNameById(gdata.id),StoreManager.VIP_GIFT,false);
			break;
		case 14 :
			StoreManager.OpenGiftGUI(GUIDef.GetGuiNameById(gdata.id),-1,false);
			break;
		// Opens the night or the day variant of the limit gift window depending on
		// NetManager.InNight.
		case 15 :
			if(NetManager.InNight)
				Control.guiManager.OpenGUI(new LimitNightGiftGUI());
			else
				Control.guiManager.OpenGUI(new LimitGiftGUI());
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
	
    public void DrawHintBox(Rect targetposition, bool showme, HintType type){
    }
    
	public GuiData GetGUIData(){
        return gdata;
	}
	
    public void SetGUIResourceList()
    {//设置该界面的GUIResource到控制类那里去
    }
    
    /// <summary>
    /// Runs the same three checks as the end of Init.
    /// </summary>
    public void PropModifyEvent()
	{
    	PetManager.CheckAllNeed();
    	FashionManagr.CheckAllFashionNeed();
    	SkillGUI.CheckAllNeed();
	}
}
