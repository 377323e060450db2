/*
 * Runs the in-dungeon combat HUD as an immediate-mode Unity GUI: player and boss bars, up to five
 * quick-skill slots with cooldown masks, partner portraits, a sliding stage-condition panel, a
 * combo counter, banner warnings and a fight clock. Init builds every rect and button by index
 * from one GUIResource, and the rest of the class reads those arrays. Each frame Update drives
 * FubenUpdate, which polls the skill buttons, ticks timers and cooldowns, and slides the condition
 * panel; Draw then renders from the same fields. Clicks go through GUIEvent, which filters them
 * and hands them to the scene, player, pet, prop and GUI managers. Quick skills are loaded by
 * ResetCurrSkillItem and then one AddCurrSkillItem per slot, so the order of adding fixes the slot
 * index shared by skill_buttons, skillMarks, ColdSkill and GetSkillSurColdTime.
 */
using UnityEngine;


using System.Collections.Generic;

using ComponentEngine;



/// <summary>
/// 战斗界面。
/// </summary>
public class FightGUI : MonoBehaviour
{
    /// <summary>
    /// Seconds without a new hit before FubenUpdate resets the combo; it is compared with
    /// Time.realtimeSinceStartup, so it counts real time and is not slowed by time scale.
    /// </summary>
    private const int BATTLE_INTER = 4;

    /// <summary>
    /// Pixels per second the condition panel moves between closeConditionX and showConditionX; at
    /// 60 fps that is about 6.7 px per frame.
    /// </summary>
    private const float SHOW_SPEED = 400f;
    
    /// <summary>
    /// Seconds the condition panel stays open after ResetConditionShow before FubenUpdate starts
    /// sliding it shut.
    /// </summary>
    private const float AUTO_HIDE_TIME = 4f;
	
	// 界面数据。
	private GuiData gdata = null;
	/// <summary>
	/// Source of every image and rect index used below; Update and Draw read it without a null
	/// check, so Init must have run and Free must not have.
	/// </summary>
	private GUIResource guiRes = null;
	/// <summary>
	/// Only the active background is set, so the AI toggle is invisible until pressed.
	/// </summary>
	private GUIStyle vipStyle = null;

    //伙伴的头像区域
    private Rect[] petIconRects;

    //存储当前点击的索引，用于替换伙伴
    private int iClickIndex = 0;

    //当前激活的伙伴索引
    private int iCurrPetIndex = 0;

    //存储当前点击使用的技能数据
    private SkillItem clickSkillData = null;
	
	//技能按钮
	private Button[] skill_buttons = null;
    
    //换武器
    private Button changeWeaponButton = null;
    
    private Rect changeWeaponRect;
	
	//按钮区域
	private Rect[] skillButtonRects;
	
	// 冷却遮罩
	private SkillMark[] skillMarks = null;
	
	/// <summary>
	/// Its material draws skill icons in the locked look, both when attack is disabled and for a
	/// locked slot 3.
	/// </summary>
	private SkillMark enableAttackMark = null;
	
	// 伙伴血量显示
	private SkillMark petHpMark = null;
	
	//当前快捷栏技能
	private List<SkillItem> CurrQuickSkillItems = null;
	
	// 描述技能学习。
	private string strGetSkill = string.Empty;

    /// <summary>
    /// Full-screen overlay that Draw blinks while isCloseToDeath is true.
    /// </summary>
    private Texture2D deathWarning = null;

    private bool isCloseToDeath = false;

    //Boss来啦警告
    private float fShowBossWarning = -1;

    private Rect bossWarningRect;

    private Texture2D bossWarningTex;

    /// <summary>
    /// When true, Draw fades the banner in and out instead of drawing it steadily.
    /// </summary>
    private bool bossWarningFlashFlag = false;
	
	// 时间相关。
	private float fFightTime = -1;
	
	// 连击相关。
	private int iBattleCount = 0;
	
	/// <summary>
	/// Real time of the last counted hit, read against BATTLE_INTER.
	/// </summary>
	private float lastHitTime = 0;
	
	//连击伤害
	private BattleNumberMsg battleNumber;
	
	//副本条件状态显示相关
	
	private float fAutoHideCondition = 0f;
	
	/// <summary>
	/// X of the condition panel when fully open, taken from rects[18] in Init.
	/// </summary>
	private float showConditionX;
	
	/// <summary>
	/// X of the panel when fully slid shut, taken from rects[8].
	/// </summary>
	private float closeConditionX;
	
	/// <summary>
	/// Copy of rects[18] whose x is moved each frame while the panel slides.
	/// </summary>
	private Rect conditonBgRect;
	
	private ConditionShowState conditionState = ConditionShowState.EShow;
	
	/// <summary>
	/// Stage time limit in seconds; zero or less means no limit and the clock counts up.
	/// </summary>
	private float fLimitTime = 0f;
	
	/// <summary>
	/// Three icon and three label rects cap the condition panel at three entries.
	/// </summary>
	private Rect[] conditionIconRect;
	
	private Rect[] conditionLabelRect;
	
	//当前战斗伙伴信息
	private Rect[] petIconRect;
	
	//当前局景的目标分数
	private int iShowTotalScroe = 0;
	
	/// <summary>
	/// When false, FubenUpdate polls no skill or weapon button and Draw shows every slot in the
	/// locked look.
	/// </summary>
	public bool EnabeAttack = true;
	
	/// <summary>
	/// Set in FreeScene from the guide-scene app value; hides the AI and pause buttons when false.
	/// </summary>
	public bool showAiAndPause = true;
	
	//特殊警告提示
	private List<WarningType> hadDoneSpecialWarning = new List<WarningType>();
	
	/// <summary>
	/// Init returns at once if gdata and guiRes already exist, so calling it again later does
	/// nothing.
	/// </summary>
	public FightGUI()
	{
		Init();
	}
	
	/// <summary>
	/// Only sets the flag that Draw checks; Update runs whether or not the HUD is shown.
	/// </summary>
	public void Open()
	{
		if (gdata != null)
		{
			gdata.isShow = true;
		}
	}
	
	public void Close()
	{
		if (gdata != null)
		{
			gdata.isShow = false;
		}
        // Emptying the list means no skill buttons are polled or drawn until AddCurrSkillItem
        // refills it.
        if (CurrQuickSkillItems != null){
            CurrQuickSkillItems.Clear();
        }
	}
	
	public void Init()
	{
		// Both fields are needed to skip; after Free nulls them, Init rebuilds everything.
		if (gdata != null && guiRes != null)
		{
			return;
		}
		
		gdata = new GuiData();
        gdata.isShow = false;
		gdata.x = 0;
		gdata.y = 0;
		// Screen size is read once here and not refreshed.
		gdata.width = Screen.width;
		gdata.height = Screen.height;
        // This id is passed to PropsManager.HandleToGetProps when a skill lacks materials.
        gdata.id = 50;
		
		guiRes = new GUIResource(
			"FightGUI",
			true, 
			0, 
			0, 
			true);
		
		// Slot order is fixed here; the same index picks the button, the cooldown mark and the
		// quick-skill item.
		skillButtonRects = new Rect[5];

        skillButtonRects[0] = guiRes.rects[25];
		skillButtonRects[1] = guiRes.rects[46];
		skillButtonRects[2] = guiRes.rects[82];
		skillButtonRects[3] = guiRes.rects[55];
        skillButtonRects[4] = guiRes.rects[81];
        
        changeWeaponRect = guiRes.rects[45];
        
        skill_buttons = new Button[5];
        // These textures stay until AddCurrSkillItem calls SetTex for an item that has up_tex.
        skill_buttons[0] = new Button(0, guiRes.images[46], guiRes.images[46], true);
        skill_buttons[1] = new Button(0, guiRes.images[57], guiRes.images[46], false);
        skill_buttons[2] = new Button(0, guiRes.images[57], guiRes.images[46], false);
        skill_buttons[3] = new Button(0, guiRes.images[6], guiRes.images[48], false);
        skill_buttons[4] = new Button(0, guiRes.images[6], guiRes.images[48], false);
        
        changeWeaponButton = new Button(0, null, guiRes.images[46], false);
		
		battleNumber = new BattleNumberMsg(guiRes.rects[54], guiRes.rects[27], guiRes.images[27]);
		
		petIconRects = new Rect[3];
		petIconRects[0] = guiRes.rects[50];
        petIconRects[1] = guiRes.rects[51];
        petIconRects[2] = guiRes.rects[52];
		
		deathWarning = (Texture2D)Resource.LoadUI("ui_fuben_jiaobao", typeof(Texture2D));
		
		// One cooldown mark per slot; all five exist from here on, so later loops can call them by
		// index.
		skillMarks = new SkillMark[5];
		for (int i = 0; i < skillMarks.Length; i++)
		{
			skillMarks[i] = new SkillMark(0f);
		}
		enableAttackMark = new SkillMark(1f);
		
		// Red with zero alpha; DrawPartnerHP sets its progress to the share of HP the lead partner
		// has lost.
		petHpMark = new SkillMark(10f);
		petHpMark.SetMode(1f);
		petHpMark.SetMarkColor(new Color(1f, 0f, 0f, 0f));
		
		conditionIconRect = new Rect[3];
		conditionLabelRect = new Rect[3];

        conditionIconRect[0] = guiRes.rects[11];
        conditionIconRect[1] = guiRes.rects[12];
        conditionIconRect[2] = guiRes.rects[13];
        
        conditionLabelRect[0] = guiRes.rects[84];
		conditionLabelRect[1] = guiRes.rects[14];
		conditionLabelRect[2] = guiRes.rects[15];
		
		conditonBgRect = guiRes.rects[18];

		// The two ends of the slide: closed position from rects[8], open position from rects[18].
		closeConditionX = guiRes.rects[8].x;
		showConditionX = guiRes.rects[18].x;

		petIconRect = new Rect[3];
		petIconRect[0] = guiRes.rects[50];
        petIconRect[1] = guiRes.rects[51];
        petIconRect[2] = guiRes.rects[52];
		
		vipStyle = new GUIStyle();
		vipStyle.active.background = guiRes.images[5];
		
		// AddCurrSkillItem indexes the five-slot arrays by list position, so at most five items
		// may be added.
		CurrQuickSkillItems = new List<SkillItem>();
	}
	
    /// <summary>
    /// When entering a dungeon it resets the score, banner, combo and death warning; anywhere else
    /// it closes the HUD. The list of special warnings is cleared either way, so each can show once
    /// per scene.
    /// </summary>
    public void FreeScene()
	{
		if (PlayerManager.IsInFuben)
		{
			iShowTotalScroe = PlayerManager.TotalScore;
			
			// A duration of -1 shrinks the banner rect to zero and returns before any texture is
			// picked.
			SetBossWarning(CheckpointType.ENormal, -1);
			
			EnabeAttack = true;
			// The -1 sentinel sets the combo to 0 and reports 0 to the EBattleNumber condition.
			LocalPlayerHitDelegate(-1);
			IsDeathWarning = false;
			
			//ai switch
			showAiAndPause = (ChooseFubenGUI.GetSceneApp(ChooseFubenGUI.iGuideScene) > 0 );
		}
		else
		{
			// Goes through the global Control.fightGUI reference rather than this instance.
			Control.fightGUI.Close();
		}
		hadDoneSpecialWarning.Clear();
	}
	
	public void Free()
	{
		// Free nulls both fields, so a second call returns here.
		if (gdata == null || guiRes == null)
		{
			return;
		}
        
        Resources.UnloadAsset(deathWarning);
		
		gdata = null;
		// guiRes is nulled right after, so Draw and Update must not run again until Init.
		guiRes.Free();
		guiRes = null;
		skillButtonRects = null;
		if (skill_buttons != null)
		{
			for (int i = 0; i < skill_buttons.Length; i++)
			{
				skill_buttons[i].Free();
				skill_buttons[i] = null;
			}
		}

		Resources.UnloadAsset(deathWarning);
		deathWarning = null;
		
		if (battleNumber != null)
		{
			battleNumber.Free();
		}
	}
	
	/// <summary>
	/// Unity calls this on quit, so resources are released there too.
	/// </summary>
	private void OnApplicationQuit()
	{
		Free();
	}
	
	

	
    public void Update()
	{
		// Outside the game loop nothing ticks, not even the rotation timer.
		if (Control.gameStatus != Control.STATUS_GAMELOOP)
		{
			return;
		}

        // Updated on every game-loop frame, inside or outside a dungeon.
        Graphics.UpdateRotateAroundTime();

        if (PlayerManager.IsInFuben)
		{
			FubenUpdate();
		}
	}
	
	/// <summary>
	/// The order matters: button polling, combo timeout, banner timer and panel sliding run even
	/// while paused; cooldowns come only after the pause check, and the fight clock stops too once
	/// the dungeon is finished.
	/// </summary>
	private void FubenUpdate()
	{
        if (EnabeAttack)
        {
            for (int i = 0; i < skill_buttons.Length; i++)
            {
                //判断当前场景内不够5个技能，更新按钮防止越界
                if (i == 4 && SceneManager.sceneCore.eSceneType != ESceneType.ECheckpoint)
                {
                    // Slot 4 is only active in checkpoint scenes; in other scenes it is skipped
                    // but the loop goes on.
                    continue;
                }
                if (i >= CurrQuickSkillItems.Count)
                {
                    // Slots past the filled items are never polled.
                    break;
                }
                if (skill_buttons[i].Update(skillButtonRects[i]))
                {
                    // Set before the cooldown check, so a tap on a cooling slot is still marked as
                    // taken by the GUI even though no skill fires.
                    SceneManager.isTouchGUIButton = true;
                    //冷却中无效
                    if (skillMarks[i] != null && skillMarks[i].ColdDown)
                    {
                        continue;
                    }
                    clickSkillData = CurrQuickSkillItems[i];
                    // GUIEvent uses this to send 0 to ReceiveAttackInput for slot 0 and 1 for any
                    // other slot.
                    clickSkillData.iPosition = i;
                    strGetSkill = CurrQuickSkillItems[i].strGet;
                    GUIEvent((int)GUIEventType.SKILL);

                    continue;
                }
            }
            if (PlayerManager.CanEquipWeapon != null)
            {
                // The weapon button is polled only while PlayerManager.CanEquipWeapon is non-null,
                // matching when Draw shows it.
                if (changeWeaponButton.Update(changeWeaponRect))
                {
                    SceneManager.isTouchGUIButton = true;
                    GUIEvent((int)GUIEventType.CHANGE_WEAPON_EQUIPMENT);
                }
            }
        }
		
		//处理连击，超过4秒消失
		if (Time.realtimeSinceStartup - lastHitTime > BATTLE_INTER)
		{
			// Resets only once; after the count is 0 this is skipped, so ModifyValue is not called
			// each frame. Example: last hit at 10.0 s, reset at the first frame after 14.0 s.
			if (iBattleCount > 0)
			{
				iBattleCount = 0;
				battleNumber.ModifyValue(iBattleCount);
			}
		}
		battleNumber.Action();
		
		//处理Boss来啦
		if (fShowBossWarning > 0)
		{
			// The banner countdown freezes while a guide runs or another GUI is open, and uses
			// scaled deltaTime.
			if (!Control.myGuideManager.IsGuiding && !Control.guiManager.IsHaveOpenGUI())
			{
                fShowBossWarning -= Time.deltaTime;
				if (fShowBossWarning <= 0)
				{
					fShowBossWarning = -1;
				}
			}
		}

		//处理副本条件状态显示
		if (fAutoHideCondition > 0f)
		{
			// Once this reaches zero the panel starts closing; it then stays at or below zero, so
			// the auto-hide fires once per ResetConditionShow.
			fAutoHideCondition -= Time.deltaTime;
			if (fAutoHideCondition <= 0f)
			{
				conditionState = ConditionShowState.EShowToClose;
			}
		}
		switch (conditionState)
		{
		case ConditionShowState.EShowToClose:
			// Moves left and clamps at closeConditionX; from x 200 to 0 at 400 px/s the slide
			// takes 0.5 s.
			conditonBgRect.x -= Time.deltaTime * SHOW_SPEED;
			if (conditonBgRect.x <= closeConditionX)
			{
				conditonBgRect.x = closeConditionX;
				conditionState = ConditionShowState.EClose;
			}
			break;
		case ConditionShowState.ECloseToShow:
			// Mirror of the closing case, moving right and clamping at showConditionX.
			conditonBgRect.x += Time.deltaTime * SHOW_SPEED;
			if (conditonBgRect.x >= showConditionX)
			{
				conditonBgRect.x = showConditionX;
				conditionState = ConditionShowState.EShow;
			}
			break;
		}
		
		// Everything below is frozen while paused: cooldowns and the fight clock.
		if (Control.IsPause)
		{
			return;
		}
		
		//处理技能CD
		for (int i = 0; i < skillMarks.Length; i++)
		{
			if (skillMarks[i] != null)
			{
				skillMarks[i].Update();
			}
		}
		
		if (SceneManager.hadFinishFuben)
		{
			return;
		}
		// Countdown mode reports time used, not time left; with a 60 s limit and 45 s left, 15 is
		// checked. It stops once fFightTime drops to zero or just below.
		if (fLimitTime > 0)
		{
			if (fFightTime > 0)
			{
				fFightTime -= Time.deltaTime;
                Control.sceneManager.CheckCondition(EConditionType.EInTime, fLimitTime - fFightTime);
			}
		}
		else
		{
			// Without a limit the clock counts up and the total elapsed time is checked.
			fFightTime += Time.deltaTime;
            Control.sceneManager.CheckCondition(EConditionType.EInTime, fFightTime);
		}
	}
	
	/// <summary>
	/// 特殊警告提示
	/// </summary>
	public void SetSpecialWarning(WarningType type, float duration = 4)
	{
		//值显示一次
		if (hadDoneSpecialWarning.Contains(type))
		{
			// Each warning type shows once until FreeScene clears the list.
			return;
		}
		
		// Shares the boss banner timer and texture, so a special warning replaces any boss banner
		// on screen.
		fShowBossWarning = duration;
		hadDoneSpecialWarning.Add(type);
		
		// A type with no case here still starts the timer but keeps the previous texture and rect.
		switch (type)
		{
		case WarningType.ETwenty:
			bossWarningTex = guiRes.images[79];
			bossWarningRect = guiRes.rects[79];
			bossWarningFlashFlag = true;
			break;
		case WarningType.EKillLastMonster:
			bossWarningTex = guiRes.images[78];
			bossWarningRect = guiRes.rects[78];
			bossWarningFlashFlag = true;
			break;
		}
	}
	
	//设置副本战提示
	public void SetBossWarning(CheckpointType scene_type, float duration = 3)
	{	
		// The timer is set first and the rect shrunk to zero, so a stale texture draws nothing;
		// each case below copies a full rect back from guiRes.
		fShowBossWarning = duration;
		
		float width = 0f;
		bossWarningRect.width = width;
		bossWarningRect.height = width;
		if (duration == -1)
		{
			return;
		}

		// Only EBoss flashes; an unlisted type leaves a zero-size rect, so its timer runs with
		// nothing visible.
		switch (scene_type)
		{
        case CheckpointType.ENormal:
            bossWarningTex = guiRes.images[77];
            bossWarningRect = guiRes.rects[77];
            bossWarningFlashFlag = false;
		    break;
        case CheckpointType.EDestroyTower:
            bossWarningTex = guiRes.images[69];
            bossWarningRect = guiRes.rects[69];
            bossWarningFlashFlag = false;
            break;
        case CheckpointType.EGuardTower:
            bossWarningTex = guiRes.images[68];
            bossWarningRect = guiRes.rects[68];
            bossWarningFlashFlag = false;
            break;
        case CheckpointType.EBoss:
            bossWarningTex = guiRes.images[30];
            bossWarningRect = guiRes.rects[30];
            bossWarningFlashFlag = true;
            break;
        case CheckpointType.EEscort:
            bossWarningTex = guiRes.images[73];
            bossWarningRect = guiRes.rects[73];
            bossWarningFlashFlag = false;
            break;
		default:
			width = 0f;
			bossWarningRect.width = width;
			bossWarningRect.height = width;
			break;
		}
	}
	
	// 在副本中的时间。
	public float LimitTime
	{
		// A positive value starts a countdown from that value; zero or less makes the clock count
		// up from 0. Either way the condition panel reopens.
		set
		{
			fLimitTime = value;
			if (fLimitTime > 0)
			{
				fFightTime = fLimitTime;
			}
			else
			{
				fFightTime = 0;
			}
			
			ResetConditionShow();
		}
	}
	
	/// <summary>
	/// Reopens the panel at once and restarts the AUTO_HIDE_TIME countdown.
	/// </summary>
	private void ResetConditionShow()
	{
		conditionState = ConditionShowState.EShow;
		conditonBgRect.x = showConditionX;
		fAutoHideCondition = AUTO_HIDE_TIME;
	}
	
    /// <summary>
    /// Later draws land on top, so the draw order below sets the layering; nothing is drawn outside
    /// a dungeon or while hidden.
    /// </summary>
    public void Draw()
	{
		if (gdata == null || !gdata.isShow)
		{
			return;
		}
		
		if (!PlayerManager.IsInFuben)
		{
			return;
		}

		DrawPlayerHPMP(PlayerManager.playerFightAttr);
		DrawSkillAndOperateButton(CurrQuickSkillItems);
		
		if (PetManager.hadBattlePet)
		{
			DrawPartnerHP(PetManager.pets);
		}
		
		DrawFubenCondition(Control.sceneManager.CurrCondition, Control.sceneManager.CurrFailedCondition);

		DrawBossHp(SceneManager.sceneCore.NearestBoss);

		//Boss警告显示，闪烁类型时渐隐渐显
		if (fShowBossWarning > 0)
		{
			if (!Control.myGuideManager.IsGuiding)
			{
				if (bossWarningFlashFlag)
				{
                    Color prevColor = GUI.color;
                    // Alpha follows the cosine of ten times real time, repeating about every 0.63
                    // s; the old GUI.color is put back so later draws are not faded.
                    GUI.color = new Color(1, 1, 1, Mathf.Cos(Time.realtimeSinceStartup * 10f));
                    GUI.DrawTexture(bossWarningRect, bossWarningTex);
                    GUI.color = prevColor;
				}
				else
				{
					GUI.DrawTexture(bossWarningRect, bossWarningTex);
				}
			}
		}
		
		//绘制濒死警告
        if (isCloseToDeath && deathWarning != null && Utils.GetSystemMillisecond() % 1000 < 300){
            // Drawn only in the first 300 ms of each second, giving 0.3 s on and 0.7 s off.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), deathWarning);
        }
		
		if (battleNumber != null)
		{
			battleNumber.Draw();
		}
		
		GUI.DrawTexture(guiRes.rects[58], guiRes.images[58]);
		
		// 波数。
		GUI.Label(
			guiRes.rects[59],
			string.Format(S._("波数{0}/{1}"), SceneManager.sceneCore.iCurrPartition, SceneManager.sceneCore.iEndPartition),
			CommonText.str16middleStyles[11]);
		
		// Shows fFightTime, the time left or the time spent depending on fLimitTime.
		GUI.Label(
			guiRes.rects[10],
			Utils.GetTimeFormat(fFightTime, 1),
			CommonText.str16rightStyles[(int)ETextStyle.Yellow]);

		// 最后5秒。
		if (fLimitTime > 0
			&& fFightTime >= 0f
			&& fFightTime <= 5.4f)
		{
			// The cast truncates, so 5.3 s shows 5 and 0.9 s shows 0; the 5.4 s bound starts the
			// count at 5.
			Graphics.DrawBattleNumber(
				(int)fFightTime, 
				1f, 
				guiRes.rects[85].x, 
				guiRes.rects[85].y, 
				guiRes.rects[85].width, 
				guiRes.rects[85].height, 
				CommonTexture2.NumberStyle11);
		}

		if (showAiAndPause)
		{
			//AI
			if (PlayerManager.playerState != null)
			{
				// One hit area toggles AI: with AI on it sends stop, with AI off it sends start.
				if (PlayerManager.playerState.IsAiControl)
				{
					GUI.DrawTexture(guiRes.rects[47], guiRes.images[47]);
					
					if (GUI.Button(guiRes.rects[5], string.Empty, vipStyle))
					{
						GUIEvent((int)GUIEventType.AI_CONTROL_STOP);
					}
				}
				else
				{
                    // Without auto-fight the icon shakes, and a tap opens the gift store in
                    // GUIEvent.
                    if (PlayerManager.currRecord.canAutoFight)
                    {
                        GUI.DrawTexture(guiRes.rects[49], guiRes.images[49]);
                    }
                    else
                    {
                        //VIP显示
                        Graphics.DrawShockTexture(guiRes.rects[49], guiRes.images[49], 1.5f, 10f);
                    }
					
					if (GUI.Button(guiRes.rects[5], string.Empty, vipStyle))
					{
						GUIEvent((int)GUIEventType.AI_CONTROL_START);
					}
				}
			}
			
			//暂停
			if (GUI.Button(guiRes.rects[22], string.Empty, CommonStyle.pauseBtnStyle))
			{
				GUIEvent((int)GUIEventType.PAUSE);
				return;
			}
		}
    }
    
    //提供给伤害飘血的委托，显示连击
    public void LocalPlayerHitDelegate(int value)
    {
        // -1 is the reset sentinel; any other value adds one hit whatever the damage, so hits of
        // 120 and 5 both count 1.
        if (value != -1)
        {
            iBattleCount += 1;
			lastHitTime = Time.realtimeSinceStartup;
        }
        else 
        {
            iBattleCount = 0;
        }
        
        // The condition checker is told the new count on every call, reset included.
        Control.sceneManager.CheckCondition(EConditionType.EBattleNumber, iBattleCount);
        battleNumber.ModifyValue(iBattleCount);
    }
    
    public GuiData GetGUIData()
	{
		return gdata;
	}

	public int CurrentClickButton()
	{
		// Always returns 1 and reads no state.
		return 1;
	}
	
	//gui事件，处理战斗界面点击事件
	public void GUIEvent(int eventType)
	{
		//过滤处理
		if (gdata.filterEvent != -1 && gdata.filterEvent != eventType)
		{
			// -1 means no filter; otherwise only the one allowed event type passes.
			return;
		}
		//另一个GUI界面存在，不处理
		if (Control.guiManager.IsHaveOpenGUI())
		{
			return;
		}
		//入场特效中不能操作
		if (!SceneManager.hadFinishSceneStartCloseup && !Control.myGuideManager.IsGuiding)
		{
			// Input is blocked during the opening close-up unless a guide is running.
			return;
		}
		
		// Every event but a skill tap plays the click sound, and it plays before the guide check
		// below.
		if (eventType != (int)GUIEventType.SKILL)
		{
			Control.audioManager.PlaySound("ui/anjian");
		}
        // The guide may veto the event; the touch flag is then left unchanged.
        if (!Control.myGuideManager.CanTriggerUiEvent(false))
        {
            return;
        }
		SceneManager.isTouchGUIButton = true;
		
		switch (eventType)
		{
		//退出游戏
		case (int)GUIEventType.EXIT_GAME:
			DeviceInterface.ExitSDK();
			break;
		//暂停
		case (int)GUIEventType.PAUSE:
            Control.guiManager.OpenGUI(new PauseGUI());
			break;
		//点击条件
		case (int)GUIEventType.CONDITION:
			// Taps only toggle from a resting state; taps during a slide are ignored, and the
			// auto-hide timer is not touched.
			if (conditionState == ConditionShowState.EShow)
			{
				conditionState = ConditionShowState.EShowToClose;
			}
			else if (conditionState == ConditionShowState.EClose)
			{
				conditionState = ConditionShowState.ECloseToShow;
			}
			break;
		//点击技能按钮
		case (int)GUIEventType.SKILL:
			if (clickSkillData != null)
			{
				//LOCK技能提示
				if (clickSkillData.iState == 0)
				{
                    Control.guiManager.OpenGUI(new TipsInfoGUI(2, strGetSkill, false));
				}
				//沉睡技能提示
				else if (clickSkillData.iState < 0)
				{
					break;
				}
				//判断技能使用材料是否足够，不足则跳转
				else if (clickSkillData.useNeed != null 
					&& clickSkillData.useNeed.HadCount < clickSkillData.useNeed.NeedCount)
				{
					PropsManager.HandleToGetProps(clickSkillData.useNeed.iPropId, gdata.id);
				}
				//可以使用
				else
				{
					SceneManager.sceneCore.ReceiveAttackInput(
						clickSkillData.iBaseSkillID, 
						clickSkillData.iPosition == 0 ? 0 : 1, 
						false);
				}
			}
			break;
		//点击金钱
		case (int)GUIEventType.COIN:
			break;
		//AI控制开始
		case (int)GUIEventType.AI_CONTROL_START:
			// Without auto-fight the VIP gift store opens instead of AI control.
			if (PlayerManager.currRecord.canAutoFight)
			{
				PlayerManager.playerState.StartAiControl(
					200f, null);
			}
			else
			{
				StoreManager.OpenGiftGUI(
					S._("战斗界面"), 
					StoreManager.VIP_GIFT);
			}
			break;
		//点击替换伙伴
		case (int)GUIEventType.CHANGE_PARTNER:
			// Index 0 is the current partner, so tapping it changes nothing.
			if (iClickIndex != 0)
			{
				PetManager.ChangeCurrBattlePet(iClickIndex);
			}
			break;
		//AI控制停止
		case (int)GUIEventType.AI_CONTROL_STOP:
			PlayerManager.playerState.EndAiControl();
			break;
            
        case (int)GUIEventType.CHANGE_WEAPON_EQUIPMENT:
            Control.playerManager.ChangeEquipWeapon();
            break;
			
		default:
			break;
		}
	}
	
	private void TurnToStore()
	{
		// Opens the store on its gift tab.
		Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EGift));
	}
	
    public void SetFoucs(bool ok)
	{
		gdata.isFocus = ok;
	}

	private void DrawPlayerHPMP(CombatPartComponent player)
	{
		if (player == null)
		{
			return;
		}

		GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
		GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
		// The group width is the full width times the HP share and the texture inside keeps full
		// width, so the bar is cropped, not stretched; 30 of 120 HP on a 200 px bar gives 50 px.
		GUI.BeginGroup(new Rect(
				guiRes.rects[2].x,
				guiRes.rects[2].y,
				guiRes.rects[2].width * ((float)player.iCurrHp / (float)player.iMaxHp),
				guiRes.rects[2].height));

        GUI.DrawTexture(new Rect(0, 0, guiRes.rects[2].width, guiRes.rects[2].height), guiRes.images[2]);
		GUI.EndGroup();
        
        GUI.DrawTexture(guiRes.rects[66], guiRes.images[66]);
        GUI.Label(
            guiRes.rects[4],
            iShowTotalScroe.ToString(),
            CommonText.str20leftStyles[0]);

        // A transparent button over the score icon sends COIN, which only plays the click sound
        // and marks the touch.
        if (GUI.Button(guiRes.rects[66], string.Empty, GUIStyle.none))
        {
            GUIEvent((int)GUIEventType.COIN);
        }
	}

	private void DrawBossHp(DomeUnitCore boss)
	{
		if (boss == null || boss.CombatPart == null)
		{
			return;
		}

		GUI.DrawTexture(guiRes.rects[35], guiRes.images[35]);

		// The bar drains toward its right edge: x moves right by the lost width and the texture is
		// shifted left by the same amount, so its right part stays shown. At 40% of a 300 px bar,
		// width is 120 and x moves 180.
		float width = guiRes.rects[36].width * 
            ((float)boss.CombatPart.iCurrHp / (float)boss.CombatPart.iMaxHp);
		float x = guiRes.rects[36].x + guiRes.rects[36].width - width;
		GUI.BeginGroup(new Rect(x, guiRes.rects[36].y, width, guiRes.rects[36].height));
        GUI.DrawTexture(new Rect(-guiRes.rects[36].width + width, 0, guiRes.rects[36].width, guiRes.rects[36].height), guiRes.images[36]);
		GUI.EndGroup();
		
		// The armor bar is drawn only when the boss has armor, which also keeps its ratio from
		// dividing by zero.
		if (boss.CombatPart.iMaxArmor <= 0)
		{
			return;
		}
        width = guiRes.rects[37].width * 
            ((float)boss.CombatPart.iCurrArmor / (float)boss.CombatPart.iMaxArmor);
        x = guiRes.rects[37].x + guiRes.rects[37].width - width;
        GUI.BeginGroup(new Rect(x, guiRes.rects[37].y, width, guiRes.rects[37].height));
        GUI.DrawTexture(new Rect(-guiRes.rects[37].width + width, 0, guiRes.rects[37].width, guiRes.rects[37].height), guiRes.images[37]);
        GUI.EndGroup();
	}

	private void DrawPartnerHP(List<BattlePet> pets)
	{
        if (pets == null || pets.Count < 1){
            return;
        }
		
		GUI.DrawTexture(guiRes.rects[40], guiRes.images[40]);
		
		// Portrait frames for the two reserve slots reuse images[50].
		GUI.DrawTexture(guiRes.rects[50], guiRes.images[50]);
		GUI.DrawTexture(guiRes.rects[41], guiRes.images[41]);
		
		GUI.DrawTexture(guiRes.rects[51], guiRes.images[50]);
        GUI.DrawTexture(guiRes.rects[52], guiRes.images[50]);
        
        // petIconRects has three entries, so the pet list must hold at most three.
        for (int i = 0; i < pets.Count; i++)
		{
            // The hit area is laid down before the portrait; iClickIndex carries the tapped slot
            // into GUIEvent.
            if (GUI.Button(petIconRects[i], string.Empty, GUIStyle.none))
            {
                //替换当前伙伴
                iClickIndex = i;
                GUIEvent((int)GUIEventType.CHANGE_PARTNER);
            }
            
            // A partner with no unit core or marked dead is shown in gray.
            if (pets[i].unitCore == null || pets[i].isDead)
            {
                Graphics.DrawGrayTexture(petIconRect[i], pets[i].texPhoto);
            }
            else
            {
                GUI.DrawTexture(petIconRect[i], pets[i].texPhoto);
            }
            if (i == 0 && pets[0].combatPart != null)
            {
                // Progress is the share of HP lost; 300 of 400 HP gives 0.25.
                petHpMark.SetProgress(1f - 
                                      (float)pets[i].combatPart.iCurrHp / (float)pets[i].combatPart.iMaxHp);
            
                GUI.DrawTexture(guiRes.rects[43], guiRes.images[43]);
                UnityEngine.Graphics.DrawTexture(guiRes.rects[42], guiRes.images[42], petHpMark.MarkMaterial);   
            }
		}
	}
	
	private void DrawFubenCondition(BaseCondition[] conditons, BaseCondition faied)
	{
		// The failed condition is drawn whatever state the panel is in.
		if (faied != null)
		{
			GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
			
			GUI.DrawTexture(guiRes.rects[28], guiRes.images[28]);
			GUI.Label(
				guiRes.rects[19],
				string.Format("{0}", faied.strComplete),
				CommonText.str16leftStyles[7]);
			GUI.Label(
				guiRes.rects[67],
				string.Format("{0}", faied.strProgress),
				CommonText.str16middleStyles[7]);
		}
		if (conditons != null)
		{
			// Open shows icons, text and the toggle; closed shows icons and the toggle; while
			// sliding, only icons are drawn and the panel cannot be tapped.
			switch (conditionState)
			{
			case ConditionShowState.EShow:
				GUI.DrawTexture(guiRes.rects[7], guiRes.images[7]);
				GUI.DrawTexture(conditonBgRect, guiRes.images[18]);
				for (int i = 0; i < conditons.Length; i++)
				{
                    if (i >= conditionIconRect.Length)
                    {
                        break;
                    }
					if (conditons[i].IsDone)
					{
						GUI.DrawTexture(conditionIconRect[i], guiRes.images[11]);
					}
					else
					{
						GUI.DrawTexture(conditionIconRect[i], guiRes.images[12]);
					}
					GUI.Label(conditionLabelRect[i], 
						string.Format("{0} {1}", conditons[i].strComplete, conditons[i].strProgress),
						CommonText.str16leftStyles[(int)ETextStyle.Yellow]);
				}
				
				if (GUI.Button(guiRes.rects[60], string.Empty, GUIStyle.none))
				{
					GUIEvent((int)GUIEventType.CONDITION);
				}
				break;
			case ConditionShowState.EClose:
				GUI.DrawTexture(guiRes.rects[60], guiRes.images[60]);
				GUI.DrawTexture(conditonBgRect, guiRes.images[18]);
				for (int i = 0; i < conditons.Length; i++)
				{
					if (i >= conditionIconRect.Length)
                    {
                        break;
                    }
					if (conditons[i].IsDone)
					{
						GUI.DrawTexture(conditionIconRect[i], guiRes.images[11]);
					}
					else
					{
						GUI.DrawTexture(conditionIconRect[i], guiRes.images[12]);
					}
				}
				
				if (GUI.Button(guiRes.rects[60], string.Empty, GUIStyle.none))
				{
					GUIEvent((int)GUIEventType.CONDITION);
				}
				break;
			case ConditionShowState.ECloseToShow:
			case ConditionShowState.EShowToClose:
				GUI.DrawTexture(conditonBgRect, guiRes.images[18]);
				for (int i = 0; i < conditons.Length; i++)
				{
					if (i >= conditionIconRect.Length)
                    {
                        break;
                    }
					if (conditons[i].IsDone)
					{
						GUI.DrawTexture(conditionIconRect[i], guiRes.images[11]);
					}
					else
					{
						GUI.DrawTexture(conditionIconRect[i], guiRes.images[12]);
					}
				}
				break;
			}
		}
	}

	private void DrawSkillAndOperateButton(List<SkillItem> quickSkillItems)
	{
		if (!EnabeAttack)
		{
			// With attack disabled slot 0 still shows its cooldown mask, and every slot is drawn,
			// slot 4 included, whatever the scene type.
			skill_buttons[0].Draw(skillButtonRects[0], string.Empty);
			if (skillMarks[0].ColdDown)
			{
				UnityEngine.Graphics.DrawTexture(skillButtonRects[0],
					guiRes.images[23],
					skillMarks[0].MarkMaterial);
			}
			
			for (int i = 1; i < skillButtonRects.Length; i++)
			{
				skill_buttons[i].Draw(skillButtonRects[i], string.Empty);
                
                if (i >= quickSkillItems.Count)
                {
                    continue;
                }
                
                // Icons go through enableAttackMark's material to get the locked look.
                if (quickSkillItems[i].texPicture != null)
                {
                    UnityEngine.Graphics.DrawTexture(skillButtonRects[i],
                        quickSkillItems[i].texPicture,
                        enableAttackMark.MarkMaterial);
                }
				
                if (quickSkillItems[i].useNeed != null)
                {
                    MyGUI.Label(skillButtonRects[i], quickSkillItems[i].useNeed.strCount, CommonText.str20lowermiddleStyles[0], 1f);
                }
			}
			return;
		}
			

        // Reads item 0 with no count check, so at least one skill must be added before Draw runs
        // with attack enabled.
        if (quickSkillItems[0].iState >= 0)
        {
            skill_buttons[0].Draw(skillButtonRects[0], string.Empty);
            if (skillMarks[0].ColdDown)
            {
                UnityEngine.Graphics.DrawTexture(skillButtonRects[0],
                    guiRes.images[23],
                    skillMarks[0].MarkMaterial);
            }
        }
        for (int i = 1; i < skillButtonRects.Length; i++)
        {
            if (i >= quickSkillItems.Count){
                break;
            }
            //判断当前场景内不够5个技能，更新按钮防止越界
            if (i == 4 && SceneManager.sceneCore.eSceneType != ESceneType.ECheckpoint)
            {
                continue;
            }
			// A negative state hides the slot entirely, button included.
			if (quickSkillItems[i].iState >= 0)
			{
				skill_buttons[i].Draw(skillButtonRects[i], string.Empty);
                
                // Slot 3 alone gets a locked overlay when its state is 0; other locked slots draw
                // normally.
                if (i == 3 && quickSkillItems[i].iState == 0)
                {
                    UnityEngine.Graphics.DrawTexture(skillButtonRects[i],
                        quickSkillItems[i].grayTexPicture,
                        enableAttackMark.MarkMaterial);
                    GUI.DrawTexture(guiRes.rects[74], guiRes.images[74]);
                    GUI.DrawTexture(skillButtonRects[i], guiRes.images[75]);
                }
                else
                {
                    // A ready slot shows the colour icon; a cooling slot shows the gray icon
                    // through its cooldown mark material.
                    if (skillMarks[i] == null || !skillMarks[i].ColdDown)
                    {
                        if (quickSkillItems[i].texPicture != null)
                        {
                            GUI.DrawTexture(skillButtonRects[i],
                                quickSkillItems[i].texPicture);
                        }
                    }
                    else
                    {
                        if (quickSkillItems[i].texPicture != null)
                        {
                            UnityEngine.Graphics.DrawTexture(skillButtonRects[i],
                                quickSkillItems[i].grayTexPicture,
                                skillMarks[i].MarkMaterial);
                        }
                    }
                
                    if (quickSkillItems[i].useNeed != null)
                    {
                        MyGUI.Label(skillButtonRects[i], quickSkillItems[i].useNeed.strCount, CommonText.str20lowermiddleStyles[0], 1f);
                    }
                    GUI.DrawTexture(skillButtonRects[i], guiRes.images[75]);
                }
			}
		}
        
        if (PlayerManager.CanEquipWeapon != null)
        {
            GUI.DrawTexture(guiRes.rects[56], guiRes.images[56]);
            changeWeaponButton.Draw(changeWeaponRect, string.Empty);
            // The weapon icon is the down texture of that weapon's first equip skill.
            GUI.DrawTexture(changeWeaponRect, PlayerManager.CanEquipWeapon.equipSkills[0].down_tex);
        }
	}

	public bool IsDeathWarning            
	{
		set
		{
            // Write-only; Draw reads the stored flag.
            this.isCloseToDeath = value;
		}
	}

	public void ResetSkillUseNeed()
	{
		for (int i = 0; i < CurrQuickSkillItems.Count; i++)
		{
			if (CurrQuickSkillItems[i].useNeed != null)
			{
				// Recounts the held materials so the counts drawn on each slot are current.
				CurrQuickSkillItems[i].useNeed.Check();
			}
		}
	}
	
	public void ResetCurrSkillItem()
	{
		// Button textures and cooldown marks are kept until the next AddCurrSkillItem overwrites
		// that slot.
		CurrQuickSkillItems.Clear();
	}
	
	public void AddCurrSkillItem(SkillItem item, SkillColdState state, float recordTime)
	{
		if (item == null)
		{
			return;
		}
        else if (item.useNeed != null)
		{
			item.useNeed.Check();
		}
		
		CurrQuickSkillItems.Add(item);
		// The new item's slot is its position in the list; the sixth add would index past the
		// arrays.
		int index = CurrQuickSkillItems.Count - 1;
		
		//技能按钮图标提取
        if (item.up_tex != null)
        {
            skill_buttons[index].SetTex(item.up_tex, item.down_tex);
        }
		
		if (state == null)
		{
			// Without saved state the slot starts ready.
			skillMarks[index].SetColdTime(0f, 0f);
			return;
		}
		
		if (state.fRecordProgress != -1)
		{
			// Adds the time passed since the save. Example: 10 s cooldown, progress 3 saved at
			// time 50; at time 55 progress is 8 and the mask resumes; at time 60 it is 13, at
			// least 10, so the slot is ready.
			state.fRecordProgress += Time.time - recordTime;
			if (state.fRecordProgress >= state.fRecordColdTime)
			{
				state.fRecordProgress = -1f;
			}
		}

		if (state.fRecordProgress != -1)
		{
			skillMarks[index].SetColdTime(state.fRecordColdTime, state.fRecordProgress);
		}
		else
		{
			skillMarks[index].SetColdTime(0f, 0f);
		}
	}

    public void GuideUseSkill(int skill)
    {
        SkillItem item = null;
        // The argument is taken as a slot index when it is below the item count, otherwise as a
        // skill id; with four items, 2 picks slot 2 and a larger value is searched by id.
        if (CurrQuickSkillItems.Count > skill)
        {
            item = CurrQuickSkillItems[skill];
            item.iPosition = skill;
        }
        else
        {
            for (int i = 0; i < CurrQuickSkillItems.Count; i++)
            {
                if (CurrQuickSkillItems[i].iBaseSkillID == skill)
                {
                    item = CurrQuickSkillItems[i];
                    item.iPosition = i;
                    break;
                }
            }
        }
        if (item != null)
        {
            SceneManager.sceneCore.ReceiveAttackInput(
                item.iBaseSkillID, 
                item.iPosition == 0 ? 0 : 1, false);
        }
    }
	
	//为服务端的技能操作接口提供
	public void SetSkillState(int skill_id, int state, int level = -1)
	{
		// Only the first item with this id is changed; a level of -1 keeps the current level.
		for (int i = 0; i < CurrQuickSkillItems.Count; i++)
		{
			if (CurrQuickSkillItems[i].iBaseSkillID == skill_id)
			{
				CurrQuickSkillItems[i].iState = state;
				if (level != -1)
				{
					CurrQuickSkillItems[i].iCurrLevel = level;
				}
				break;
			}
		}
	}
	
	// 重置技能冷却。
	public void ResetSkillCold()
	{
		for (int i = 0; i < skillMarks.Length; i++)
		{
			// The marks stay: every slot is made ready at once.
			skillMarks[i].SetColdTime(0f, 0f);
		}
	}
	
	/// 获取技能到当前为止还剩的冷却时间。
	public void GetSkillSurColdTime(ref SkillColdState[] items)
	{
        // Writes one entry per slot for a later AddCurrSkillItem: -1 in both fields means not
        // cooling, otherwise the mark's progress and duration. Entries past the array length are
        // left alone.
        if (items == null)
        {
            return;
        }
		for (int i = 0; i < skillMarks.Length; i++)
		{
            if (i >= items.Length)
            {
                break;
            }
			if (items[i] == null)
			{
				items[i] = new SkillColdState();
			}
			if (skillMarks[i] == null || !skillMarks[i].ColdDown)
			{
				items[i].fRecordProgress = -1f;
				items[i].fRecordColdTime = -1f;
				continue;
			}
			items[i].fRecordProgress = skillMarks[i].fColdDownProgress;
			items[i].fRecordColdTime = skillMarks[i].fColdDuration;
		}
	}

	/// 使用技能后的操作，服务端传入的冷却时间，type：0是平常冷却，-1提前冷却，1二次伤害技能cd
	public void ColdSkill(int index, float time, int type = 0)
	{
        // Out-of-range indexes are ignored. Type 0 uses up the skill's materials even when time is
        // zero or less, type -1 passes whether time equals -1 to ConsumeCold, and type 1 sets the
        // second-hit timer.
        if (skillMarks.Length > index && index >= 0)
        {
            switch (type)
            {
            case 0:
                //使用材料的还要递减，服务端不做技能材料管理
                if (CurrQuickSkillItems[index].useNeed != null)
                {
                    PropsManager.HandleUseProps(
                        CurrQuickSkillItems[index].useNeed.iPropId, 
                        CurrQuickSkillItems[index].useNeed.NeedCount);
                }
                if (time <= 0)
                {
                    break;
                }
                skillMarks[index].SetColdTime(time, 0);
                break;
            case -1:
                skillMarks[index].ConsumeCold(time == -1 ? true : false);
                break;
            case 1:
                if (time <= 0)
                {
                    break;
                }
                skillMarks[index].SetSecAttackTime(time);
                break;
            }
        }
	}

	/// <summary>
	/// The panel cycles EShow to EShowToClose to EClose to ECloseToShow and back to EShow.
	/// </summary>
	private enum ConditionShowState
	{
		EShow = 0,
		EClose = 1,
		ECloseToShow = 2,
		EShowToClose = 3,
	}
}
