/*
 * Shows a five-tab window for weapon, head, cloth, skill and pet, where each tab lazily creates
 * its own sub GUI beside a rendered preview of the player model. The constructor builds the layout
 * and tab styles from the "ActivityMainGUI" resource. Init opens the first tab, requests the
 * player's actor asset and switches off the scene lights. Each frame, Action and Draw forward only
 * to the sub GUI picked by currentAct, while focus and property-change notices go to every sub GUI
 * created so far. Clicks store their target and then pass through GUIEvent, which acts only while
 * the window has focus and input is accepted.
 */
using UnityEngine;

public class ActivityMainGUI : IGUI, IPropModify
{
	enum ActEnum
	{
		EWeapon = 0,
		EHead = 1,
		ECloth = 2,
		ESkill = 3,
		EPet = 4,
	}
	
	/// <summary>
	/// MAX_TAB sizes the tab arrays, and the five ActEnum values index them, so adding a tab means
	/// changing both.
	/// </summary>
	const int	MAX_TAB	= 5;
	GUIResource	guiRes = null;
	GuiData		gdata;
	
	public FashionGUI	clothGUI	= null;
	public FashionGUI	headGUI 	= null;
	public FashionGUI	weaponGUI	= null;
	public SkillGUI		skillGUI	= null;
	public PetGUI		petGUI		= null;
	GameObject player;
	/// <summary>
	/// clickedAct holds the tab pressed in the current GUI pass, and currentAct is the tab whose
	/// sub GUI is drawn and updated. Both hold ActEnum values stored as int.
	/// </summary>
	public int	clickedAct	= 0;
	public int	currentAct	= 0;
	
	/// <summary>
	/// Renders the player model into an offscreen 512 by 512 target, which MainWindow draws as a
	/// texture.
	/// </summary>
	ModelView	modelView = null;
	
	Rect[]		tagTexRect;
	Texture2D[]	tagActiveTex = null;
	GUIStyle[]	tagStyle	= null;
	
	public ActivityMainGUI()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIType.ACTIVITY;
		
		guiRes	= new GUIResource("ActivityMainGUI");
		
		gdata.x = (int)guiRes.ox;
		gdata.y = (int)guiRes.oy;
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.isShowBlack = true;
		
		// The resource rect is relative to the window, so it is shifted by the window origin here
		// for ModelView. MainWindow draws the same rects[91] unshifted because GUI.BeginGroup
		// already translates it.
		Rect rect = guiRes.rects[91];
		rect.x += gdata.x;
		rect.y += gdata.y;
		modelView = new ModelView(rect, null, 0.5f, 1.5f, ViewMode.RenderBufferMode, 0.7f, 512, 512, 0);
		
		tagTexRect = new Rect[MAX_TAB];
		Texture2D[] tagNormalTex = new Texture2D[MAX_TAB];
		tagStyle = new GUIStyle[MAX_TAB];
		tagTexRect[0] = guiRes.rects[3];
		tagTexRect[1] = guiRes.rects[5];
		tagTexRect[2] = guiRes.rects[6];
		tagTexRect[3] = guiRes.rects[7];
		tagTexRect[4] = guiRes.rects[8];
		
		tagNormalTex[0] = guiRes.images[3];
		tagNormalTex[1] = guiRes.images[6];
		tagNormalTex[2] = guiRes.images[5];
		tagNormalTex[3] = guiRes.images[7];
		tagNormalTex[4] = guiRes.images[8];
		
		tagActiveTex = new Texture2D[MAX_TAB];
		
		tagActiveTex[0] = guiRes.images[13];
		tagActiveTex[1] = guiRes.images[11];
		tagActiveTex[2] = guiRes.images[12];
		tagActiveTex[3] = guiRes.images[10];
		tagActiveTex[4] = guiRes.images[9];
		
		// Each tab button shows its normal texture at rest and its active texture while pressed,
		// and MainWindow also overlays the active texture on the selected tab.
		for(int i = 0; i < tagStyle.Length; i ++)
		{
			tagStyle[i] = new GUIStyle();
			tagStyle[i].normal.background = tagNormalTex[i];
			tagStyle[i].active.background = tagActiveTex[i];
		}
	}
	
	public void	SetGUIResourceList()
	{
		Control.guiManager.guiResources.Add(guiRes);
	}
	
	/// <summary>
	/// Selects the tab and, the first time that tab is chosen, creates, opens and focuses its sub
	/// GUI; later calls reuse the same instance. Sub GUIs of other tabs are not closed, so they
	/// keep receiving focus and property notices. An index outside 0 to 4 only changes currentAct,
	/// after which no sub GUI is drawn or updated.
	/// </summary>
	public void	OpenSonGUI(int index)
	{
		currentAct	= index;
		switch((ActEnum)index)
		{
		case ActEnum.ECloth:
			if(clothGUI == null)
			{
				clothGUI = new FashionGUI(EFashionType.ECloth, true); 
				clothGUI.Init();
				clothGUI.Open();
				clothGUI.SetFoucs(true);
				// The three fashion tabs receive the current player model, and SetModel passes any
				// later model on to them.
				clothGUI.SetModel(player);
			}
			break;
		case ActEnum.EHead:
			if(headGUI == null)
			{
				headGUI = new FashionGUI(EFashionType.EHead, true);
				headGUI.Init(); 
				headGUI.Open();
				headGUI.SetFoucs(true);
				headGUI.SetModel(player);
			}
			break;
		case ActEnum.EWeapon:
			if(weaponGUI == null)
			{
				weaponGUI = new FashionGUI(EFashionType.EWeapon, true);
				weaponGUI.Init(); 
				weaponGUI.Open();
				weaponGUI.SetFoucs(true);
				weaponGUI.SetModel(player);
			}
			break;
		case ActEnum.EPet:
			if(petGUI == null)
			{
				petGUI = new PetGUI(true);
				petGUI.Init();
				petGUI.Open();
				petGUI.SetFoucs(true);
			}
			break;
		case ActEnum.ESkill:
			if(skillGUI == null)
			{
				skillGUI = new SkillGUI();
				skillGUI.Init();
				skillGUI.Open();
				skillGUI.SetFoucs(true);
			}
			break;
		}
	}
	
	/// <summary>
	/// Closes and drops every created sub GUI, so the next OpenSonGUI for any tab builds a new one.
	/// </summary>
	public void	FreeSonGUI()
	{
		if(clothGUI != null)
		{
			clothGUI.Close();
			clothGUI = null;
		}
		if(headGUI != null)
		{
			headGUI.Close();
			headGUI = null;
		}
		if(weaponGUI != null)
		{
			weaponGUI.Close();
			weaponGUI = null;
		}
		if(petGUI != null)
		{
			petGUI.Close();
			petGUI = null;
		}
		if(skillGUI != null)
		{
			skillGUI.Close();
			skillGUI = null;
		}
	}
	
	/// <summary>
	/// Updates only the selected tab's sub GUI, and skips a tab that has not been opened yet.
	/// </summary>
	private void	ActionSonGUI(int index)
	{
		switch((ActEnum)index)
		{
		case ActEnum.ECloth:
			if(clothGUI != null)
			{
				clothGUI.Action();
			}
			break;
		case ActEnum.EHead:
			if(headGUI != null)
			{
				headGUI.Action();
			}
			break;
		case ActEnum.EWeapon:
			if(weaponGUI != null)
			{
				weaponGUI.Action();
			}
			break;
		case ActEnum.EPet:
			if(petGUI != null)
			{
				petGUI.Action();
			}
			break;
		case ActEnum.ESkill:
			if(skillGUI != null)
			{
				skillGUI.Action();
			}
			break;
		}
	}
	
	private void 	DrawSonGUI(int index)
	{
		switch((ActEnum)index)
		{
		case ActEnum.ECloth:
			if(clothGUI != null)
			{
				clothGUI.Draw();
			}
			break;
		case ActEnum.EHead:
			if(headGUI != null)
			{
				headGUI.Draw();
			}
			break;
		case ActEnum.EWeapon:
			if(weaponGUI != null)
			{
				weaponGUI.Draw();
			}
			break;
		case ActEnum.EPet:
			if(petGUI != null)
			{
				petGUI.Draw();
			}
			break;
		case ActEnum.ESkill:
			if(skillGUI != null)
			{
				skillGUI.Draw();
			}
			break;
		}
	}
	
	private void	SetSonGUIFoucs(bool ok)
	{
		if(clothGUI != null)
		{
			clothGUI.SetFoucs(ok);
		}
		if(headGUI != null)
		{
			headGUI.SetFoucs(ok);
		}
		if(weaponGUI != null)
		{
			weaponGUI.SetFoucs(ok);
		}
		if(petGUI != null)
		{
			petGUI.SetFoucs(ok);
		}
		if(skillGUI != null)
		{
			skillGUI.SetFoucs(ok);
		}
	}
	
	/// <summary>
	/// Returns rects[6] unshifted, which is the same rect the cloth tab button uses.
	/// </summary>
	public Rect	SonGUIRect
	{
		get
		{
			return guiRes.rects[6];
		}
	}
	
	/// <summary>
	/// Opens tab 0, which is EWeapon, then asks the asset manager to build the player's actor. The
	/// request is tagged with this window's id and a size of 1.35.
	/// </summary>
	public void Init()
	{
		currentAct = 0;
		OpenSonGUI(currentAct);
		//character init 
		ModelViewSync item = new ModelViewSync();
		item.strName = PlayerManager.player.strName;
		item.strModelName = PlayerManager.player.strBaseModel;
		item.elements = PlayerManager.player.elements;
		item.iInGUI = gdata.id;
		item.fSize = 1.35f;
		Control.assetManager.SetActorBornAsset(item);
		
		// Every Light found in the scene is disabled, and nothing in this class turns them back
		// on.
		Light[] sceneLights = (Light[])GameObject.FindObjectsOfType(typeof(Light));	
		
		if (sceneLights!=null)
		{
			for (int i=0;i<sceneLights.Length;i++)
			{
				sceneLights[i].enabled = false;
			}
			
			sceneLights = null;
		}
	}
	
	/// <summary>
	/// Passes the model to the preview and to whichever fashion sub GUIs exist; the pet and skill
	/// GUIs never receive it.
	/// </summary>
	public void	SetModel(GameObject model)
	{
		player = model;
		modelView.SetModel(player, 0.5f, 1.5f, 0);
		
		if(clothGUI != null)
		{
			clothGUI.SetModel(player);
		}
		
		if(weaponGUI != null)
		{
			weaponGUI.SetModel(player);
		}
		if(headGUI != null)
		{
			headGUI.SetModel(player);
		}
	}
	
	/// <summary>
	/// Nulling gdata turns later Action and Draw calls into no-ops. The player model object is
	/// destroyed here together with all sub GUIs.
	/// </summary>
	private void Free()
	{
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
		
		tagStyle = null;
		modelView.Free();
		GameObject.Destroy(player);
		FreeSonGUI();
	}
	
	public void Open()
	{
		gdata.isShow = true;
	}
	
	public void Close()
	{
		Free();
	}
	
	public void Action()
	{
		// Nothing updates while another window holds focus.
		if(gdata != null && gdata.isFocus)
		{
			ActionSonGUI(currentAct);
			modelView.Update();
		}
	}
	
	public void Draw()
	{
		if(gdata != null && gdata.isShow)
		{
			// The group makes every resource rect below relative to the window's top-left corner.
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			
			MainWindow(gdata.id);
			
			GUI.EndGroup();
		}
	}
	
	private void MainWindow(int windowID)
	{
		
		Graphics.DrawTextureWithPixBorder(guiRes.rects[4], guiRes.images[4], 10);
		
		///////////子窗体关闭按钮

		if (GUI.Button(guiRes.rects[76], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent((int)GuiEvents.BTN_CLOSE_CLICK);
			return; //如果关闭了UI 则按顺序一样 按存在下来会报错 需马上返回
		}

		for(int i = 0; i < tagTexRect.Length; ++ i)
		{
			if ( GUI.Button(tagTexRect[i], string.Empty, tagStyle[i]) )
			{
				// The clicked index is staged in clickedAct because GUIEvent receives only an event
				// type.
				clickedAct = i;
				GUIEvent((int)GuiEvents.BTN_TAB_CHANGE);
			}
			
			// A click earlier in this pass has already updated currentAct through GUIEvent before
			// this check, so the new tab is marked at once.
			if(currentAct == i)
			{
				GUI.DrawTexture(tagTexRect[i], tagActiveTex[i]);
			}
		}
		
		DrawSonGUI(currentAct);
		
		// The model preview is hidden on the pet tab and is also skipped until the render target
		// exists.
		if(currentAct != (int)ActEnum.EPet && modelView.RenderTarget != null)
		{
			GUI.DrawTexture(guiRes.rects[91], modelView.RenderTarget);
		}
		
		if (GUI.Button (guiRes.rects[58],S._("重  玩"),CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent((int)GuiEvents.BTN_RESTART_FUBEN);
			// Returning right after a restart skips the remaining button for this pass.
			return;
		}
		
		if (GUI.Button(guiRes.rects[61],S._("闯  关"),CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent((int)GuiEvents.BTN_ENTER_FUBEN);
		}
	}
	
	public int CurrentClickButton()
	{
		return 0;
	}
	
	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{
		
	}
	
	public GuiData GetGUIData()
	{
		return gdata;
	}
	
	public void GUIEvent(int eventType)
	{
		// The event type is recorded with the GUI manager even when the checks below reject it.
		Control.guiManager.currentGUIEventType = eventType;
		// Events act only while this window has focus, the input manager reports true and the
		// guide manager allows UI events. Each accepted event first closes any hint window and
		// plays the key sound.
		if(gdata.isFocus && Control.inputManager.GetState())
		{
			if(!Control.myGuideManager.CanTriggerUiEvent())
			{
				return;
			}
			Control.guiManager.CloseGUI(GUIType.GUI_HINT);
			
			Control.audioManager.PlaySound("ui/anjian");
			switch((GuiEvents)eventType)
			{
			case GuiEvents.BTN_CLOSE_CLICK:
				Control.sceneManager.ExistFuben();
				break;
			case GuiEvents.BTN_LEAVE_FUBEN:
				break;
			case GuiEvents.BTN_RESTART_FUBEN:
				Control.sceneManager.ResetFuben();
				break;
			case GuiEvents.BTN_TAB_CHANGE:
				// Clicking the tab that is already selected does nothing.
				if(clickedAct != currentAct)
				{
					OpenSonGUI(clickedAct);
				}
				break;
			case GuiEvents.BTN_ENTER_FUBEN:
				Control.guiManager.OpenGUI(new ChooseFubenGUI());
				break;
			
			}
		}
	}
	
	/// <summary>
	/// Focus is pushed to every created sub GUI, not only the visible one.
	/// </summary>
	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
		SetSonGUIFoucs(ok);
	}
	
	/// <summary>
	/// Property changes are forwarded to every created sub GUI, including tabs not currently shown.
	/// </summary>
	public void		PropModifyEvent()
	{
		if(clothGUI != null)
		{
			clothGUI.PropModifyEvent();
		}
		if(headGUI != null)
		{
			headGUI.PropModifyEvent();
		}
		if(weaponGUI != null)
		{
			weaponGUI.PropModifyEvent();
		}
		if(petGUI != null)
		{
			petGUI.PropModifyEvent();
		}
		if(skillGUI != null)
		{
			skillGUI.PropModifyEvent();
		}
	}
}
