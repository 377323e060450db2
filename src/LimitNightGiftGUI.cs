/*
 * Shows the current time-limited store item as a popup with a pulsing flag, a pulsing action
 * button and a close button that appears late. Init reads the layout and the item from
 * StoreManager.CurrTimeLimitBuyStore and loads its large icon. Open shows the window and reports a
 * statistics event. Each focused frame, Action moves the animations forward and turns raw clicks
 * into events. Clicks and drawn buttons both go through GUIEvent, which checks focus, input state
 * and the guide before it closes the window, buys or opens another GUI. FinishBuy takes the next
 * item after a purchase, and Close releases the layout and the icon.
 */
using UnityEngine;
// 每日限购礼包
public class LimitNightGiftGUI : IGUI , IPropModify
{
	private GUIResource guiRes;
	private GuiData gdata;
	/// <summary>
	/// The item on display; FinishBuy replaces it after a purchase, and every use outside FinishBuy
	/// is guarded against null.
	/// </summary>
	StoreData currStoreData = null;
	Vector2 clickBgPivot;
	Vector2 clickFlagPivot;
	/// <summary>
	/// Start of the current flag pulse cycle; Action resets it to the current time each time a 0.5
	/// s cycle ends.
	/// </summary>
	float fFlagScaleStartTime = 0;
	/// <summary>
	/// A value of -1 means no background pulse is running; Action starts a pulse at the flag's
	/// midpoint and sets -1 again after 0.25 s.
	/// </summary>
	float fBgScaleStartTime = 0;
	float fClickBgScale = 1;
	float fFlagScale = 1;
	float fFlagScaleDuration = 0.5f;
	float fClickScaleDuration = 0.25f;
	GUIStyle textStyle;
	Vector2 scaleScreenMousePs;
	/// <summary>
	/// Seconds of focused time before the close button is drawn; Action counts it down only while
	/// the window has focus.
	/// </summary>
	float fHideCloseButton = 3;
	
	public LimitNightGiftGUI()
	{
		
	}

    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }
	
	public void Init()
	{
    	gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.StateNightGiftPacketGUI;

        guiRes = new GUIResource(
                        "SGiftGUI",
                        true,
                        -1,-1
                        );
        gdata.x = (int)guiRes.ox;
        gdata.y= (int)guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height= guiRes.height;
        
		currStoreData = StoreManager.CurrTimeLimitBuyStore;
		// Centres of rects 8 and 12, so ScaleAroundPivot grows each element evenly about its
		// middle rather than its corner.
		clickBgPivot  = new Vector2( guiRes.rects[8].x + guiRes.rects[8].width * 0.5f,  guiRes.rects[8].y + guiRes.rects[8].height * 0.5f);
		clickFlagPivot  = new Vector2( guiRes.rects[12].x + guiRes.rects[12].width * 0.5f,  guiRes.rects[12].y + guiRes.rects[12].height * 0.5f);
		fClickBgScale = 1;
		// Only a starting value; the first focused Action call overwrites it in either branch.
		fFlagScale = 1.5f;
		textStyle = new GUIStyle();
		textStyle.font = CommonFont.commonFont;
		textStyle.fontSize = CommonFont.Size18 ;
		textStyle.alignment = TextAnchor.MiddleCenter;
		textStyle.wordWrap = true;
		textStyle.normal.textColor = new Color(0.43529412f,0.33333334f,0.27450982f);
		
		// The icon is loaded at 670x456 under strBigIcon, which is the same name FreeIcon later
		// releases.
		if(currStoreData != null)
		{
			currStoreData.Reset();
			currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon,670,456);
		}
	}
	
	
	private void FreeIcon()
	{
		if(currStoreData != null)
			Resource.FreeIcon(currStoreData.strBigIcon);
	}
	
	
	/// <summary>
	/// After gdata is set to null, Action and Draw do nothing because of their null checks.
	/// </summary>
	void Free()
	{
		if(guiRes != null)
		{
			guiRes.Free();
        	guiRes = null;
        }
        gdata = null;
        FreeIcon();
	}
	
	public void Open()
	{
		gdata.isShow = true;
		
		//  统计
		{
			var dictInfo = new System.Collections.Generic.Dictionary<string, object>();
			dictInfo["Open"] = S._("主界面");
			Statistics.OnEvent("限时购买", dictInfo);	
		}
		
		if(currStoreData!=null)
		{
			DeviceInterface.PopupSale(currStoreData.iGuid.ToString());
		}
	}
	
	
	public void Close()
	{
		Free();
	}
	
	
	public void Action()
	{
		if(gdata != null)
		{
			if(gdata.isFocus)
			{
				// 动画效果
				{
					// The flag pulse takes 0.5 s. In the first half the scale goes 1.1→1 over
					// ti/0.25, and in the second half it goes 1→1.1 over ti/0.25-1. For example,
					// ti=0.375 gives Lerp(1,1.1,0.5)=1.05.
					float ti = Time.time - fFlagScaleStartTime;
					float hd = fFlagScaleDuration * 0.5f;
					if(ti <= fFlagScaleDuration) // 动画执行时间
					{
						if(ti < hd)
						{
							fFlagScale = Mathf.Lerp(1.1f, 1f, ti / 0.25f);
						}
						else
						{
							// Starts the background pulse only once per flag cycle, because the
							// start time is set only while it is -1.
							if(fBgScaleStartTime == -1)
								fBgScaleStartTime = Time.time;
							fFlagScale = Mathf.Lerp(1f, 1.1f, ti / 0.25f - 1);
						}
					}
					else
					{
						fFlagScale = 1.1f;
						fFlagScaleStartTime = Time.time;
					}
					
					if(fBgScaleStartTime != -1)
					{
						// A 0.25 s pulse: di from 0 to 0.125 shrinks 1.1→1, then it grows back.
						// For example, di=0.0625 gives 1.05.
						float di = Time.time - fBgScaleStartTime;
						if(di <= fClickScaleDuration)
						{
							if(di < fClickScaleDuration * 0.5f)
							{
								fClickBgScale = Mathf.Lerp(1.1f, 1f, di / 0.125f);
							}
							else
							{
								fClickBgScale = Mathf.Lerp(1f, 1.1f, di / 0.125f - 1);	
							}
						}
						else
						{
							fBgScaleStartTime = -1;
						}
					}
					if(fHideCloseButton > 0)
					{
						fHideCloseButton-=Time.deltaTime;
					}
				}
				
				scaleScreenMousePs = Control.inputManager.ScaledScreenMousePosition;
				// A click outside picture rect 6 is ignored. Inside it, the close rect closes the
				// window, and anywhere except button rect 8 buys. Clicks on rect 8 are left to the
				// button drawn in MainWindow.
				if(Control.inputManager.GetMouseButtonDown(0))
				{
					if(!guiRes.rects[6].Contains(scaleScreenMousePs))
						return ;
						
					if(guiRes.rects[87].Contains(scaleScreenMousePs))
						GUIEvent(ButtonDef.GUI_GIFT_DETAIL_CLOSE);
					else if(!guiRes.rects[8].Contains(scaleScreenMousePs))
						GUIEvent(ButtonDef.GUI_GIFT_DETAIL_BUY);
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
				// All rects are relative to this group, so they follow the window position set
				// from guiRes.ox/oy.
				GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
				MainWindow(gdata.id);
				GUI.EndGroup();		
			}
		}
	}
	
	
	private void MainWindow(int windowID)
	{
		if(currStoreData != null)
		{
			GUI.DrawTexture(guiRes.rects[6], currStoreData.bitTexPhoto);
			// The matrix is saved so that each exit path can restore it; otherwise the button
			// scaling would carry over into later drawing.
			Matrix4x4 transform = GUI.matrix;
			GUIUtility.ScaleAroundPivot(new Vector2(fClickBgScale,fClickBgScale), clickBgPivot);
			// A ConsumeType below 10 claims the item directly. Any other value opens the GUI whose
			// id is that ConsumeType cast to byte, as GUIEvent does.
			if((byte)currStoreData.ConsumeType < 10)
			{
				if(MyGUI.Button(guiRes.rects[8],S._("领    取"),CommonStyle.bigGreenSquareBtnStyle))
				{
					GUIEvent(ButtonDef.GUI_GIFT_DETAIL_BUY);
					GUI.matrix = transform;
					return;
				}
			}
			else
			{
				if(MyGUI.Button(guiRes.rects[8],S._("前往获取"),CommonStyle.bigGreenSquareBtnStyle))
				{
					GUIEvent(ButtonDef.GUI_GIFT_OTHERGIFT);
					GUI.matrix = transform;
					return;
				}
			}
			GUI.matrix = transform;
			GUIUtility.ScaleAroundPivot(new Vector2(fFlagScale,fFlagScale), clickFlagPivot);
			GUI.DrawTexture(guiRes.rects[12], guiRes.images[12]);
			GUI.matrix = transform;
			// The font size is set again each frame because the close-button branch below sets
			// this shared style to Size30.
			textStyle.fontSize = CommonFont.Size18;
			GUI.Label(guiRes.rects[10],string.Format(S._("资费:{0}"),currStoreData.strFinalPrice),textStyle);
		}
		if(fHideCloseButton <= 0) // 如果按钮在3秒后依然没有显示出来，就强行显示出来
		{
			textStyle.fontSize = CommonFont.Size30;
			if(GUI.Button(guiRes.rects[87],string.Empty , CommonStyle.closeBtnStyle))
			{
				GUIEvent(ButtonDef.GUI_GIFT_DETAIL_CLOSE);
			}
		}
	}
	
	public int CurrentClickButton()
	{
		return (int)PageButton.NONE;
	}
	
    public void DrawHintBox(Rect targetposition, bool showme, HintType type){
    }
    
	public GuiData GetGUIData()
	{
		return gdata;
	}
	
	
	/// <summary>
	/// The event type is recorded before the checks, so it is stored even when the event is
	/// rejected. The popup GUI is closed and the sound is played only for events that pass the
	/// checks.
	/// </summary>
	public void GUIEvent(int eventType)
	{
		Control.guiManager.currentGUIEventType = eventType;
		
		if(!gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		
		if(!Control.myGuideManager.CanTriggerUiEvent(false))
		{
			return;
		}
		
		Control.guiManager.CloseGUI(GUIDef.PopUpGUI);
		Control.audioManager.PlaySound("ui/anjian", 0, 0);

		switch (eventType)
		{	
		case ButtonDef.GUI_GIFT_DETAIL_CLOSE :
			Control.guiManager.CloseGUI(gdata.id);
			break;
		case ButtonDef.GUI_GIFT_DETAIL_BUY :
			if(currStoreData != null)
				currStoreData.DoBuy(GUIDef.GetGuiNameById(gdata.id),new StoreManager.FinishBuy(FinishBuy));			
			break;
		case ButtonDef.GUI_GIFT_OTHERGIFT :// 礼包商店
			if(currStoreData != null)
				Control.guiManager.OpenGUIById((byte)currStoreData.ConsumeType,null,S._("礼包界面"));			
			break;
		}
	}
	
	/// <summary>
	/// Remembers the old guid and icon name before reading the manager's current item again. With
	/// no item left, it closes the window. With the same guid, it keeps the loaded icon. With a new
	/// item, it frees the old icon, loads the new one at the same size and calls Check.
	/// </summary>
	void FinishBuy(StoreData store)
	{
		// 如果在购买的过程中又刷新出新的商品的话，可能会引起一些表现问题
		// 修改之后可能还是会有局限性，因为当原始商品被购买之后，但是并没有完成购买的过程时，可能会刷新出来新的商品
		int iOldId = currStoreData.iGuid;
		string strOldPic = currStoreData.strBigIcon;
		currStoreData = StoreManager.CurrTimeLimitBuyStore;
		if(currStoreData == null)// 当前已经没有了进度礼包
		{
			Control.guiManager.CloseGUI(gdata.id);
			return;
		}
		if(currStoreData.iGuid == iOldId)// 并没有刷新出新的商品
			return;
		
		Resource.FreeIcon(strOldPic);
		currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon,670,456);
		
		currStoreData.Check();
	}
	
	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
	}
    
    /// <summary>
    /// Resets the displayed item when PropModifyEvent is called.
    /// </summary>
    public void PropModifyEvent()
	{
		if(currStoreData != null)
			currStoreData.Reset();
	}
}
