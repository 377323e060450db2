/*
 * Shows a reward window with up to three tabs: five-day login rewards, daily missions and
 * achievements. All of them read RewardManager's static lists and flags. Everything here, gdata
 * included, is created in Init, so Init must run before Open, SetFoucs or any drawing. MainWindow
 * draws the tabs listed in ShowAct, a flag per tab from the static AwardState, and the selected
 * tab's content. Mission lists scroll inside a clipped group, with one Slide per list. A click
 * stores its target in clickedAct, clickMission or clickAwardShow and then calls GUIEvent, which
 * acts only once focus, input state and the guide manager allow it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwardGUI : IGUI 
{
	public enum ActEnum
	{///活动类型
		ELogin = 0,///登录奖励
		EDayMission = 1,///日常任务
		EAchievement = 2,///成就任务
	}
	
	/// <summary>
	/// MAX_TAB sizes the tab arrays indexed by ActEnum values. MAX_LOGIN_DAY sizes the per-day rect
	/// arrays, so at most five login rewards can be laid out.
	/// </summary>
	const int	MAX_TAB	= 3;
	const int MAX_LOGIN_DAY = 5;
	GUIResource	guiRes = null;
	/// <summary>
	/// Holds the layout of one mission row and the scroll viewport, shared by the daily and
	/// achievement tabs.
	/// </summary>
	GUIResource missionRes = null;
	GuiData		gdata;

	Rect[]		tagTexRect;
	/// <summary>
	/// Positions of the per-tab flags, one for each visible tab slot.
	/// </summary>
	Rect[]		flagTexRect;
	Texture2D[]	tagActiveTex = null;
	GUIStyle[]	tagStyle	= null;

	public int	clickedAct	= 0;
	public int	currentAct	= 0;
	
	/// <summary>
	/// Maps a visible slot position to an ActEnum value, and holds 2 or 3 entries depending on
	/// whether the login tab is shown.
	/// </summary>
	private int[] ShowAct;
	
	/// <summary>
	/// Static, so every instance shares it. Keys 0 to 2 match ActEnum and must all exist, because
	/// MainWindow indexes the dictionary with each shown tab's value.
	/// </summary>
	public static Dictionary<int,bool> AwardState = new Dictionary<int, bool>()
	{///提示是否有未领取的东西 第二个参数代表 客户端红点判断
		{0,false},
		{1,false},
		{2,false}
	};
	
	Rect[] iconRect;
	Rect[] numberRect;
	Rect[] nameRect;
	Rect[] getRect;
	Rect[] dayRect;
	/// <summary>
	/// Set by a claim button during drawing and read by GUIEvent within the same call.
	/// </summary>
	Mission clickMission = null;
	
	
	Slide daySlide;
	Slide achieveSlide;
	/// <summary>
	/// good and awardShow are scratch fields reused by the drawing loops each frame. clickAwardShow
	/// keeps the clicked award for BTN_AWARD_INFO.
	/// </summary>
	Goods good;
	AwardShow awardShow;
	AwardShow clickAwardShow;
	
	public void	SetGUIResourceList()
	{
		Control.guiManager.guiResources.Add(guiRes);
	}
	
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIType.GUI_AWARD;
		
		guiRes	 = new GUIResource("MainAwardGUI");
		
		
		gdata.x = (int)guiRes.ox;
		gdata.y = (int)guiRes.oy;
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.isDrawEconomic = true;
		
		missionRes = new GUIResource("MissionGUI");
		
		////子GUI
		tagTexRect = new Rect[MAX_TAB];
		Texture2D[] tagNormalTex = new Texture2D[MAX_TAB];
		tagActiveTex = new Texture2D[MAX_TAB];
		tagStyle = new GUIStyle[MAX_TAB];
		flagTexRect = new Rect[MAX_TAB];
		
		// Tab and flag rects are indexed by slot position, while styles and active textures are
		// indexed by ActEnum value. So when the login tab is hidden, the daily mission tab is
		// drawn in slot 0 with its own textures.
		tagTexRect[0] = guiRes.rects[56];
		tagTexRect[1] = guiRes.rects[57];
		tagTexRect[2] = guiRes.rects[58];
		
		flagTexRect[0] = guiRes.rects[59];
		flagTexRect[1] = guiRes.rects[60];
		flagTexRect[2] = guiRes.rects[61];
		
		tagNormalTex[0] = guiRes.images[56];
		tagNormalTex[1] = guiRes.images[54];
		tagNormalTex[2] = guiRes.images[55];
		
		tagActiveTex[0] = guiRes.images[2];
		tagActiveTex[2] = guiRes.images[58];
		tagActiveTex[1] = guiRes.images[57];

		for(int i = 0; i < tagStyle.Length; i ++)
		{
			tagStyle[i] = new GUIStyle();
			tagStyle[i].normal.background = tagNormalTex[i];
			tagStyle[i].active.background = tagActiveTex[i];
		}
		
		// Entry i of each per-day table is the slot for the i-th login reward in
		// RewardManager.loginReward.
		iconRect = new Rect[MAX_LOGIN_DAY];
		numberRect = new Rect[MAX_LOGIN_DAY];
		nameRect = new Rect[MAX_LOGIN_DAY];
		getRect = new Rect[MAX_LOGIN_DAY];
		dayRect = new Rect[MAX_LOGIN_DAY];
		
		iconRect[0] = guiRes.rects[65];
		iconRect[1] = guiRes.rects[34];
		iconRect[2] = guiRes.rects[25];
		iconRect[3] = guiRes.rects[43];
		iconRect[4] = guiRes.rects[53];
		
		numberRect[0] = guiRes.rects[85];
		numberRect[1] = guiRes.rects[32];
		numberRect[2] = guiRes.rects[23];
		numberRect[3] = guiRes.rects[41];
		numberRect[4] = guiRes.rects[51];
		
		nameRect[0] = guiRes.rects[14];
		nameRect[1] = guiRes.rects[33];
		nameRect[2] = guiRes.rects[24];
		nameRect[3] = guiRes.rects[42];
		nameRect[4] = guiRes.rects[52];
		
		getRect[0] = guiRes.rects[10];
		getRect[1] = guiRes.rects[37];
		getRect[2] = guiRes.rects[28];
		getRect[3] = guiRes.rects[46];
		getRect[4] = guiRes.rects[49];
		
		dayRect[0] = guiRes.rects[12];
		dayRect[1] = guiRes.rects[35];
		dayRect[2] = guiRes.rects[26];
		dayRect[3] = guiRes.rects[44];
		dayRect[4] = guiRes.rects[20];



		// Both scroll controllers share one viewport rect. Their range is the mission count times
		// the row height, so 8 daily missions with rows 90 high give 720. The range is set only
		// here, so later changes to the list size do not update it.
		daySlide = new Slide(missionRes.rects[9], Control.inputManager, -1, SlideType.UpDown);
		achieveSlide = new Slide(missionRes.rects[9], Control.inputManager, -1, SlideType.UpDown);
		daySlide.MaxLength = RewardManager.allDayMission.Count * missionRes.rects[17].height;
		achieveSlide.MaxLength = RewardManager.allAchieveMission.Count * missionRes.rects[17].height;
			
		///加载图片资源
		RewardManager.LoadLoginAwardIcon();
		RewardManager.LoadDayMissonIcon();
		RewardManager.LoadAchieveMissonIcon();
		
		///设置每天显示的信息
		InitShowAct ();
	}
	
	//<summary> 设置当前显示的那几个按钮 </summary>
	private void InitShowAct()
	{
		// The login tab is dropped once the login day passes RewardManager.MAX_LOGIN_DAY. With a
		// maximum of 5, day 6 shows only the daily and achievement tabs, while day 5 still shows
		// all three.
		if (RewardManager.iCurrLoginDay > RewardManager.MAX_LOGIN_DAY)
		{///如果已经提前登陆了 显示另外的情况
			ShowAct = new int[] {(int)ActEnum.EDayMission,(int)ActEnum.EAchievement};
		}
		else
		{
			ShowAct = new int[] {(int)ActEnum.ELogin,(int)ActEnum.EDayMission,(int)ActEnum.EAchievement};
		}
		// The first visible tab becomes selected, so the window opens on login rewards whenever
		// they are shown.
		currentAct = ShowAct[0];
	}
	
	/// <summary>
	/// Releases both resources and calls the same RewardManager icon loaders Init used, now with
	/// true. Nulling gdata makes Action and Draw no-ops.
	/// </summary>
	private void Free()
	{
		if(guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
		missionRes.Free();
		RewardManager.LoadLoginAwardIcon(true);
		RewardManager.LoadDayMissonIcon(true);
		RewardManager.LoadAchieveMissonIcon(true);
	}
	
	public void Open()
	{
		gdata.isShow = true;
	}
	
	public void Close()
	{
		Free();
	}
	
	/// <summary>
	/// Both slides update while focused, including the one for the tab not shown.
	/// </summary>
	public void Action()
	{
		if(gdata != null && gdata.isFocus)
		{
			daySlide.Update();
			achieveSlide.Update();
		}
	}
	
	public void Draw()
	{
		if(gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			
			MainWindow(gdata.id);
			
			GUI.EndGroup();
		}
	}
	
	private void MainWindow(int windowID)
	{
		GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
		GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);

		// i is the slot position and ShowAct[i] is that tab's ActEnum value.
		for(int i = 0; i < ShowAct.Length; i ++)
		{
			if ( GUI.Button(tagTexRect[i], string.Empty, tagStyle[ShowAct[i]]) )
			{
				clickedAct = ShowAct[i];
				GUIEvent((int)GuiEvents.BTN_TAB_CHANGE);
			}
			
			if(currentAct == ShowAct[i])
			{
				GUI.DrawTexture(tagTexRect[i], tagActiveTex[ShowAct[i]]);
			}
			if(AwardState[ShowAct[i]])
			{
				GUI.DrawTexture(flagTexRect[i], guiRes.images[59]);
			}
		}
		
		// Content is chosen by ActEnum value, and currentAct is only ever set from ShowAct, so a
		// hidden tab's content is never drawn.
		switch(currentAct)
		{
		case (int)ActEnum.ELogin:
			DrawLoginAward(RewardManager.loginReward);
			break;
		case (int)ActEnum.EAchievement:
			DrawAchievementMission(RewardManager.allAchieveMission);
			break;
		case (int)ActEnum.EDayMission:
			DrawDayMission(RewardManager.allDayMission);
			break;
		}

		if (GUI.Button(guiRes.rects[79], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent((int)GuiEvents.BTN_CLOSE_CLICK);
		}

	}
	
	/// <summary>
	/// With no rewards, only the five day markers are drawn. Otherwise the i-th reward uses the
	/// i-th day slot, so the list must hold no more than five entries. Null entries leave their
	/// slot empty, and each reward shows only its first good.
	/// </summary>
	private void DrawLoginAward(List<LoginReward> logins)
	{
		GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
		GUI.DrawTexture(guiRes.rects[6], guiRes.images[5]);
		GUI.DrawTexture(guiRes.rects[7], guiRes.images[5]);
		GUI.DrawTexture(guiRes.rects[8], guiRes.images[5]);
		GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
		
		if(logins == null || logins.Count < 1)
		{
			GUI.DrawTexture(guiRes.rects[12],guiRes.images[12]);
			GUI.DrawTexture(guiRes.rects[26],guiRes.images[12]);
			GUI.DrawTexture(guiRes.rects[35],guiRes.images[12]);
			GUI.DrawTexture(guiRes.rects[44],guiRes.images[12]);
			GUI.DrawTexture(guiRes.rects[20],guiRes.images[12]);
		}
		else
		{
			for(int i = 0; i < logins.Count; i ++)
			{
				if(logins[i] == null)
				{
					continue;
				}
				
				good = logins[i].goods[0];
				
				// Props get a quality-coloured background, a frame overlay and a count, while
				// other rewards show just their icon and name.
				if(logins[i].isProps)
				{
					GUI.DrawTexture(iconRect[i],CommonTexture2.PropsColorBGSquare[(int)good.bQuality]);
					GUI.DrawTexture(iconRect[i],good.icon);
					
					GUI.DrawTexture(iconRect[i],guiRes.images[84]);
					
					GUI.Label(numberRect[i],good.NeedCount.ToString(),CommonText.str16middleStyles[0]);
					
					GUI.Label(nameRect[i],good.strName,CommonText.str16middleStyles[16]);
				}
				else
				{
					GUI.DrawTexture(iconRect[i],good.icon);
					
					GUI.Label(nameRect[i],good.strName,CommonText.str16middleStyles[16]);
				}

				// A day before the current login day is grayed as claimed, and later days are
				// grayed as unavailable. The current day offers the claim button until
				// hadGetCurrLoginAward is set. The results of the gray buttons are ignored, so
				// they act only as labels.
				if(logins[i].iDay < RewardManager.iCurrLoginDay)
				{
					Graphics.DrawGrayTexture(dayRect[i],guiRes.images[12]);
					
					MyGUI.Button(getRect[i],S._("已领取"),CommonStyle.bigGrayBtnStyle);
				}
				else if(logins[i].iDay == RewardManager.iCurrLoginDay)
				{
					GUI.DrawTexture(dayRect[i],guiRes.images[12]);
					
					if(RewardManager.hadGetCurrLoginAward)
					{
						MyGUI.Button(getRect[i],S._("已领取"),CommonStyle.bigGrayBtnStyle);
					}
					else
					{
						if(MyGUI.Button(getRect[i],S._("领  取"),CommonStyle.greenSquareBtnStyle))
						{
							GUIEvent((int)GuiEvents.BTN_GET_MISSION_AWARD);
						}
					}
				}
				else
				{
					Graphics.DrawGrayTexture(dayRect[i],guiRes.images[12]);
					
					MyGUI.Button(getRect[i],S._("未能领取"),CommonStyle.bigGrayBtnStyle);
				}
				
			}
		}
		
		// Day captions are drawn after the tiles, so they sit on top of them.
		MyGUI.Label(guiRes.rects[18],S._("第一天"),CommonText.str22middleStyles[0],1f);
		MyGUI.Label(guiRes.rects[36],S._("第二天"),CommonText.str22middleStyles[0],1f);
		MyGUI.Label(guiRes.rects[27],S._("第三天"),CommonText.str22middleStyles[0],1f);
		MyGUI.Label(guiRes.rects[45],S._("第四天"),CommonText.str22middleStyles[0],1f);
		MyGUI.Label(guiRes.rects[48],S._("第五天"),CommonText.str22middleStyles[0],1f);
	}

	/// <summary>
	/// Draws nothing for a null or empty list.
	/// </summary>
	private void DrawDayMission(List<DayMission> missions)
	{
		if(missions == null || missions.Count < 1)
		{
			return;
		}
		
		// The offset cancels the template row's own position and adds the scroll position, so row
		// i lands i row-heights below the scrolled top. For example, with the template at y 40,
		// height 100 and scroll 0, the offset y is -40 for row 0 and 60 for row 1.
		Vector2 slide = new Vector2(-missionRes.rects[17].x,daySlide.CurrSlidePos - missionRes.rects[17].y);
		// The group clips rows to the viewport and makes the offset rects relative to it.
		GUI.BeginGroup(missionRes.rects[9]);
		for(int i = 0; i < missions.Count; i ++)
		{
			Graphics.DrawTextureWithPixBorder(Slide.OffsetRect(missionRes.rects[5],slide),missionRes.images[5],20);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[33],slide),missions[i].strName,
				CommonText.str24leftStyles[(int)missions[i].bQuality]);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[42],slide),S._("进度："),CommonText.str20rightStyles[16]);
			GUI.Label(Slide.OffsetRect(missionRes.rects[85],slide),missions[i].strProgress,CommonText.str20leftStyles[0]);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[23],slide),missions[i].strDes,CommonText.str16leftStyles[16]);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[22],slide),S._("奖励："),CommonText.str18leftStyles[0]);
			if(missions[i].currReward != null)
			{
				DrawAwardShow(Slide.OffsetRect(missionRes.rects[43],slide),Slide.OffsetRect(missionRes.rects[41],slide),missions[i].currReward.allAwardShows);
			}
			
			// Only EAlreadyOK missions get a working claim button; every other state draws a gray
			// button whose click is ignored.
			if(missions[i].State == MissionStatus.EHadGetReward)
			{
				GUI.Button(Slide.OffsetRect(missionRes.rects[37],slide),S._("已领取"),CommonStyle.bigGrayBtnStyle);
			}
			else if(missions[i].State == MissionStatus.EAlreadyOK)
			{
				if(GUI.Button(Slide.OffsetRect(missionRes.rects[37],slide),S._("领  取"),CommonStyle.greenSquareBtnStyle))
				{
					clickMission = missions[i];
					GUIEvent((int)GuiEvents.BTN_AWARD_MISSION);
				}
			}
			else
			{
				GUI.Button(Slide.OffsetRect(missionRes.rects[37],slide),S._("未能领取"),CommonStyle.bigGrayBtnStyle);
			}
			
			slide.y += missionRes.rects[17].height; 
		}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Lays the award icons out left to right, stepping both rects by the width of guiRes.rects[48]
	/// from the main layout. Rect is a struct, so the caller's rects are left unchanged. An
	/// invisible button over each icon opens that award's info window.
	/// </summary>
	private void DrawAwardShow(Rect	icon_rect,Rect number_rect, AwardShow[] show)
	{
		if(show == null || show.Length < 1)
		{
			return;
		}
		
		for(int i = 0; i < show.Length; i ++)
		{
			awardShow = show[i];
			GUI.DrawTexture(icon_rect,CommonTexture2.PropsColorBGSquare[awardShow.iQuality]);
			GUI.DrawTexture(icon_rect,awardShow.icon);
		
			GUI.DrawTexture(icon_rect,missionRes.images[40]);
			
			GUI.Label(number_rect,awardShow.iCount.ToString(),CommonText.str16middleStyles[0]);
			
			if(GUI.Button(icon_rect,string.Empty,GUIStyle.none))
			{
				clickAwardShow = awardShow;
				GUIEvent((int)GuiEvents.BTN_AWARD_INFO);
			}
			icon_rect.x += guiRes.rects[48].width;
			number_rect.x += guiRes.rects[48].width;
		}
	}
	
	/// <summary>
	/// Uses the same row layout as the daily list, but scrolls with the achievement slide.
	/// </summary>
	private void DrawAchievementMission(List<AchievementMission> missions)
	{
		if(missions == null || missions.Count < 1)
		{
			return;
		}
		
		Vector2 slide = new Vector2(-missionRes.rects[17].x,achieveSlide.CurrSlidePos - missionRes.rects[17].y);
		GUI.BeginGroup(missionRes.rects[9]);
		for(int i = 0; i < missions.Count; i ++)
		{
			Graphics.DrawTextureWithPixBorder(Slide.OffsetRect(missionRes.rects[5],slide),missionRes.images[5],20);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[33],slide),missions[i].strName,
				CommonText.str24leftStyles[(int)missions[i].bQuality]);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[42],slide),S._("进度："),CommonText.str20rightStyles[16]);
			GUI.Label(Slide.OffsetRect(missionRes.rects[85],slide),missions[i].strProgress,CommonText.str20leftStyles[0]);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[23],slide),missions[i].strDes,CommonText.str16leftStyles[16]);
			
			GUI.Label(Slide.OffsetRect(missionRes.rects[22],slide),S._("奖励："),CommonText.str18leftStyles[0]);
			if(missions[i].currReward != null)
			{
				DrawAwardShow(Slide.OffsetRect(missionRes.rects[43],slide),Slide.OffsetRect(missionRes.rects[41],slide),missions[i].currReward.allAwardShows);
			}
			
			if(missions[i].State == MissionStatus.EHadGetReward)
			{
				GUI.Button(Slide.OffsetRect(missionRes.rects[37],slide),S._("已领取"),CommonStyle.bigGrayBtnStyle);
			}
			else if(missions[i].State == MissionStatus.EAlreadyOK)
			{
				if(GUI.Button(Slide.OffsetRect(missionRes.rects[37],slide),S._("领  取"),CommonStyle.greenSquareBtnStyle))
				{
					clickMission = missions[i];
					GUIEvent((int)GuiEvents.BTN_AWARD_MISSION);
				}
			}
			else
			{
				GUI.Button(Slide.OffsetRect(missionRes.rects[37],slide),S._("未能领取"),CommonStyle.bigGrayBtnStyle);
			}
			
			slide.y += missionRes.rects[17].height; 
		}
		GUI.EndGroup();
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
		// The event type is stored with the GUI manager before the focus, input and guide checks
		// run.
		Control.guiManager.currentGUIEventType = eventType;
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
				Control.guiManager.CloseGUI(gdata.id);
				break;
			case GuiEvents.BTN_GET_MISSION_AWARD:
				// The current login day is 1-based, so day 3 reads loginReward[2] and needs at
				// least three entries. The flag below is set whether or not an entry was handled.
				if(RewardManager.iCurrLoginDay >= 0 && RewardManager.loginReward != null
					&& RewardManager.loginReward.Count > (RewardManager.iCurrLoginDay - 1))
				{
					RewardManager.loginReward[RewardManager.iCurrLoginDay - 1].HandleGetProps();//只用来处理领取物品
				}
				
				RewardManager.hadGetCurrLoginAward = true;
				RewardManager.CheckAllAwardState();//检测下一次进来的时候还有没有任务可以领取 同时发送给服务器标识领取了登陆奖励
				break;
			case GuiEvents.BTN_AWARD_INFO:
				if(clickAwardShow != null)
				{
					Control.guiManager.OpenGUI(new PropsInfoGUI(clickAwardShow.icon,clickAwardShow.strDes,clickAwardShow.strName,(short)clickAwardShow.iQuality));
				}
				break;
			case GuiEvents.BTN_TAB_CHANGE:
				// Switching tabs only changes which content MainWindow draws.
				if(clickedAct != currentAct)
				{
					currentAct = clickedAct;
				}
				break;
			case GuiEvents.BTN_ENTER_FUBEN:
				Control.guiManager.OpenGUI(new ChooseFubenGUI());
				break;
			case GuiEvents.BTN_AWARD_MISSION:
				// clickMission stays set after handling, so it always refers to the last mission
				// clicked.
				if(clickMission != null)
				{
					clickMission.HandleGetAward();
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Focus also enables or disables both scroll controllers.
	/// </summary>
	public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
		achieveSlide.Enable = ok;
		daySlide.Enable = ok;
	}
}
