/*
 * Loads the scene table into static registries (scenes by id, chapters in file order, tips,
 * conditions and per-scene events), restores each scene's progress from PlayerPrefs, and shows a
 * chapter-by-chapter level picker. Progress lives in Scene.iApp. ReadScene starts every scene at
 * -1, LoadSceneState overwrites the saved ones, and SettleScene raises stars and unlocks the next
 * scene in chapter order. The picker reads these statics: the constructor chooses the chapter,
 * Init totals stars and loads the icon, Window routes clicks through GUIEvent, and EnterScene
 * hands the scene to the scene manager, or first to a gift or power prompt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ComponentEngine;

/// <summary>
/// 选关界面：按章节列出关卡，点开启的关卡进入（战力不足时先提示提升战力）。
/// 静态部分是场景登记：场景表、关卡条件、小提示、通关状态（iApp：-1 未开启，0 未通关，≥1 通关星数）与通关结算。
/// </summary>
public class ChooseFubenGUI : IGUI
{
	/// <summary>
	/// The same id GUIManager.OpenGUIById uses to open this picker; CloseGUI, FindGUI and the gift
	/// UI refer to the picker by it.
	/// </summary>
	private const int GUI_ID = 11;
	private const int BTN_CLOSE = 0;
	private const int BTN_PREV = 1;
	private const int BTN_NEXT = 2;
	/// <summary>
	/// One event shared by every scene button; which scene was clicked travels separately in
	/// iClickIndex.
	/// </summary>
	private const int BTN_SCENE = 3;
	private const int SCENE_RECT = 7;		//关卡按钮的第一个矩形
	/// <summary>
	/// With SCENE_RECT 7, the twelve buttons use rects 7 through 18, so the layout must supply at
	/// least 19 rects. Scenes after the twelfth in a chapter are not drawn.
	/// </summary>
	private const int MAX_SCENE = 12;		//每章最多显示的关卡数

	public static int iMainScene;			//主城场景id
	public static int iGuideScene;			//新手关卡id

	private static Dictionary<int, Scene> allScenes = new Dictionary<int, Scene>();
	/// <summary>
	/// Kept in file order. iCurrChapter stores an index into this list, not iChapterID, and
	/// OpenNextScene walks chapters in this order.
	/// </summary>
	private static List<Chapter> allChapters = new List<Chapter>();
	private static Dictionary<int, string> allTips = new Dictionary<int, string>();
	/// <summary>
	/// Events are grouped by the scene id read in front of each event row.
	/// </summary>
	private static Dictionary<int, List<SceneEvent>> allSceneEvents = new Dictionary<int, List<SceneEvent>>();

	//本次通关的奖励与星数；null 表示还没结算
	private static List<Props> completeAwards = null;
	/// <summary>
	/// Set only by SettleScene and read together with completeAwards.
	/// </summary>
	private static int iCompleteStar;

	private GuiData gdata;
	private GUIResource guiRes;
	private int iCurrChapter = 0;	//allChapters 的下标
	private int iClickIndex = 0;	//点击的关卡下标

	#region 场景登记
	/// <summary>
	/// 场景表 ti_changjing.dat，依次为：
	/// 头：Int 主城场景id · Int 新手关卡id
	/// 章节（Short 行数）：Int iChapterID · String strName · String strIcon
	/// 条件（Short 行数）：Int id · Byte 种类(1 用时不超过 N 秒，2 连击达到 N，3 穿戴时装 "类型,品质"，4 携带宠物 "宠物id"，
	///   5 出战宠物数 "N") · String 显示文字 · String 计算参数(N 等) · String 达成时文字(空为不变)。
	///   失败条件须是进入关卡时即满足的（种类 1、3、4、5），不再满足时失败
	/// 小提示（Short 行数）：Int id · String 文字
	/// 场景（Short 行数）：Int iSceneID · Byte iBigType(ESceneType：0 主城，1 关卡) · Byte iSmallType(CheckpointType) ·
	///   Int iChapter(不在章节里的填 0) · String strName · String strTag · String strResource(场景包名与关卡名) · String strIcon ·
	///   String strBgMusic("音乐|音乐") · String strSpMusic(首领音乐) · Byte musicMode · Float fMusicInterval ·
	///   Float fCameraAngle · Float fCameraDist · Float fCameraHeight · Float fBossCameraAngle · Float fBossCameraDist ·
	///   Float fBossCameraHeight · Int iJingtouTexie · Int iStartPartition · Int iEndPartition · Float bornPos x · y · z ·
	///   Float bornDir(欧拉角) x · y · z · String strDes · Int iNeedTili · Int iNeedPower(建议战力) · String 小提示("id|id") ·
	///   String 完成条件("id|id") · Int 失败条件id(0 无) · Int iCompleteTime(限时秒，0 不限) ·
	///   Float fBornMonsterDuration(一波清完到下一波的秒数) · Int iReliveTime(可复活次数) · Int iReliveConsume · Int iRegenTime ·
	///   Int iMagicSkillId · String 镜头效果("threshold|intensity|blur") · Byte IsShowWarnEffect(1 是)
	///   章节内关卡按行的先后排列，通关后开启下一个
	/// 关卡奖励（Short 行数，SceneAward）：Int iScene · Int iFirstAward · Int iCompleteAward · Int iDropAward（ti_jiangli 的奖励id，-1 无）
	/// 场景物件（Short 行数，SceneEvent）：Int 场景id · Int iEventId · Int iPartition(第几波出现) · Byte eventType · String strModel ·
	///   String strParms · Float bornPos x · y · z · Float bornDir(欧拉角) x · y · z · Float scale x · y · z ·
	///   String strNextPartition · String strNextConvey · Float fTriggerRadius
	/// 之后按存档恢复通关状态。
	/// </summary>
	public static void LoadAllSceneDataFromDat()
	{
		// Everything is cleared first so a reload does not mix old and new rows. Conditions get a
		// fresh dictionary because the condition section fills it before any scene row is read.
		allScenes.Clear();
		allChapters.Clear();
		allTips.Clear();
		allSceneEvents.Clear();
		Scene.Conditions = new Dictionary<int, BaseCondition>();

		FileIO file = new FileIO("ti_changjing.dat", true);
		// If the file is missing, the registries stay empty. LoadSceneState still runs but finds
		// no scene to match.
		if (file.CheckFile())
		{
			// A read error is logged and stops parsing. Sections already read stay loaded, and the
			// file is closed either way.
			try
			{
				iMainScene = file.GetInt();
				iGuideScene = file.GetInt();

				// Sections must be read strictly in order, and each one begins with a short row
				// count.
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					Chapter chapter = new Chapter();
					chapter.iChapterID = file.GetInt();
					chapter.strName = file.GetString();
					chapter.strIcon = file.GetString();
					chapter.checkpoints = new List<Scene>();
					allChapters.Add(chapter);
				}

				count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					int id = file.GetInt();
					// An unknown kind yields null. Its three strings are still read so the stream
					// stays aligned, and the row is then dropped.
					BaseCondition condition = CreateCondition(file.GetByte());
					string show_parm = file.GetString();
					string calc_parm = file.GetString();
					string special_complete = file.GetString();
					if (condition != null)
					{
						condition.InitParm(show_parm, calc_parm, special_complete);
						Scene.Conditions[id] = condition;
					}
				}

				count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					int id = file.GetInt();
					allTips[id] = file.GetString();
				}

				count = file.GetShort();
				Debuger.Log("ti_changjing count = " + count);
				for (int i = 0; i < count; i++)
				{
					Scene scene = ReadScene(file);
					allScenes[scene.iSceneID] = scene;
					// A scene whose iChapter matches no chapter (e.g. 0 for the main city) is
					// reachable only by id. It never appears in the picker or in the unlock
					// sequence.
					Chapter chapter = allChapters.Find(c => c.iChapterID == scene.iChapter);
					if (chapter != null)
					{
						// Row order in the file becomes the order within a chapter, and therefore
						// the unlock order.
						chapter.checkpoints.Add(scene);
					}
				}

				count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					SceneAward award = new SceneAward();
					award.iScene = file.GetInt();
					award.iFirstAward = file.GetInt();
					award.iCompleteAward = file.GetInt();
					award.iDropAward = file.GetInt();
					Scene scene;
					// Award rows for scene ids that are not loaded are read and discarded.
					if (allScenes.TryGetValue(award.iScene, out scene))
					{
						scene.firstCompleteReward = RewardManager.GetRewardInfo(award.iFirstAward);
						scene.completeReward = RewardManager.GetRewardInfo(award.iCompleteAward);
						scene.dropReward = RewardManager.GetRewardInfo(award.iDropAward);
					}
				}

				count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					int scene_id = file.GetInt();
					SceneEvent e = new SceneEvent();
					e.iEventId = file.GetInt();
					e.iPartition = file.GetInt();
					e.eventType = (EEventType)file.GetByte();
					e.strModel = file.GetString();
					e.strParms = file.GetString();
					e.bornPos = MonsterManager.ReadVector3(file);
					e.bornDir = MonsterManager.ReadVector3(file);
					e.scale = MonsterManager.ReadVector3(file);
					e.strNextPartition = file.GetString();
					e.strNextConvey = file.GetString();
					e.fTriggerRadius = file.GetFloat();
					// The first event for a scene id creates its list; later events for that id
					// append to it.
					if (!allSceneEvents.ContainsKey(scene_id))
					{
						allSceneEvents.Add(scene_id, new List<SceneEvent>());
					}
					allSceneEvents[scene_id].Add(e);
				}
			}
			catch (Exception ex)
			{
				Debuger.LogError(ex.ToString());
			}
			file.Close();
		}

		// Saved progress is applied after all tables, even when parsing failed partway.
		LoadSceneState();
	}

	private static BaseCondition CreateCondition(byte kind)
	{
		// Kinds 1 and 2 share one class with different condition types. Any other byte returns
		// null, and the caller then skips the row.
		switch (kind)
		{
		case 1: return new FubenValueCondition(EConditionType.EInTime);
		case 2: return new FubenValueCondition(EConditionType.EBattleNumber);
		case 3: return new WithFashionCondition();
		case 4: return new WithPetCondition();
		case 5: return new WithPetCountConditon();
		}
		return null;
	}

	private static Scene ReadScene(FileIO file)
	{
		// Field order must match the file exactly. One field too many or too few shifts every
		// later field and every later row.
		Scene s = new Scene();
		s.iSceneID = file.GetInt();
		s.iBigType = (ESceneType)file.GetByte();
		s.iSmallType = file.GetByte();
		s.iChapter = file.GetInt();
		s.strName = file.GetString();
		s.strTag = file.GetString();
		s.strResource = file.GetString();
		s.strIcon = file.GetString();
		s.strBgMusic = file.GetString();
		s.strSpMusic = file.GetString();
		s.musicMode = file.GetByte();
		s.fMusicInterval = file.GetFloat();
		s.fCameraAngle = file.GetFloat();
		s.fCameraDist = file.GetFloat();
		s.fCameraHeight = file.GetFloat();
		s.fBossCameraAngle = file.GetFloat();
		s.fBossCameraDist = file.GetFloat();
		s.fBossCameraHeight = file.GetFloat();
		s.iJingtouTexie = file.GetInt();
		s.iStartPartition = file.GetInt();
		s.iEndPartition = file.GetInt();
		s.bornPos = MonsterManager.ReadVector3(file);
		s.bornDir = MonsterManager.ReadVector3(file);
		s.strDes = file.GetString();
		s.iNeedTili = file.GetInt();
		s.iNeedPower = file.GetInt();
		s.SetLoginTips(file.GetString());
		// C# evaluates arguments left to right, so the finish-condition string is read before the
		// fail-condition int, as in the layout.
		s.SetCondition(file.GetString(), file.GetInt());
		s.iCompleteTime = file.GetInt();
		s.fBornMonsterDuration = file.GetFloat();
		s.iReliveTime = file.GetInt();
		s.iReliveConsume = file.GetInt();
		s.iRegenTime = file.GetInt();
		s.iMagicSkillId = file.GetInt();
		s.SetCameraEffect(file.GetString());
		s.IsShowWarnEffect = file.GetByte() == 1;
		// Every scene starts locked whatever the file says. Only saved state or OpenNextScene
		// unlocks it.
		s.iApp = -1;
		return s;
	}

	//存档 scene_state："场景id,状态|…"（只存已开启的）
	public static void SaveSceneState()
	{
		// Locked scenes are not written and keep -1 on load; e.g. scene 101 at 2 stars and scene
		// 102 unlocked give "101,2|102,0".
		List<string> states = new List<string>();
		foreach (Scene scene in allScenes.Values)
		{
			if (scene.iApp >= 0)
			{
				states.Add(scene.iSceneID + "," + scene.iApp);
			}
		}
		PlayerPrefs.SetString(RecordId.SCENE_STATE, string.Join("|", states.ToArray()));
	}

	private static void LoadSceneState()
	{
		// Without a save record nothing is restored, and every scene keeps the -1 set by
		// ReadScene.
		if (!Control.isHadRecord)
		{
			return;
		}
		// An empty saved string splits into one empty entry that fails the length check. Malformed
		// pairs and unknown ids are skipped.
		foreach (string state in PlayerPrefs.GetString(RecordId.SCENE_STATE).Split('|'))
		{
			string[] v = state.Split(',');
			int id, app;
			if (v.Length == 2 && int.TryParse(v[0], out id) && int.TryParse(v[1], out app))
			{
				InitSceneApp(id, app);
			}
		}
	}

	public static string GetSceneName(int id)
	{
		Scene scene;
		return allScenes.TryGetValue(id, out scene) ? scene.strName : string.Empty;
	}

	public static string GetTips(int id)
	{
		string tips;
		return allTips.TryGetValue(id, out tips) ? tips : string.Empty;
	}

	//-1 未开启（或没有该场景），0 未通关，≥1 通关星数
	public static int GetSceneApp(int id)
	{
		Scene scene;
		// Returns -1 both for a locked scene and for an id not in the table.
		return allScenes.TryGetValue(id, out scene) ? scene.iApp : -1;
	}

	public static void InitSceneApp(int id, int app)
	{
		Scene scene;
		if (allScenes.TryGetValue(id, out scene))
		{
			scene.iApp = app;
		}
	}

	public static bool IsSceneFinish(int id)
	{
		// A value of 0 means unlocked but not cleared, so it counts as unfinished.
		return GetSceneApp(id) > 0;
	}

	public static List<SceneEvent> GetSceneEvents(int scene_id)
	{
		List<SceneEvent> list;
		// For a scene with no events, a new empty list is returned without being stored, so
		// changes to it are not kept.
		if (!allSceneEvents.TryGetValue(scene_id, out list))
		{
			list = new List<SceneEvent>();
		}
		return list;
	}

	public static void LoginMainScene()
	{
		// The dictionary indexer throws if the main scene id was not loaded.
		Control.sceneManager.LoginScene(allScenes[iMainScene]);
	}

	public static void LoginGuideScene()
	{
		Control.sceneManager.LoginScene(allScenes[iGuideScene]);
	}
	#endregion

	#region 通关与失败
	//通关：结算后打开通关界面
	public static void OnCompleteFubenGUI()
	{
		// Settling first fills completeAwards, which OpenSceneCompleteGUI then shows and resets.
		SettleScene();
		OpenSceneCompleteGUI();
	}

	//通关界面：关卡结束面板，其上显示星数与奖励（夜间礼包关闭后直接到这里，那时还没结算）
	public static void OpenSceneCompleteGUI()
	{
		// A null list means this completion has not been settled yet, so the panel settles it
		// before showing.
		if (completeAwards == null)
		{
			SettleScene();
		}
		string text = string.Format(S._("通关成功，获得{0}星！"), iCompleteStar);
		foreach (Props prop in completeAwards)
		{
			text += "\n" + prop.strName + " x" + prop.iCurrStack;
		}
		// Resetting to null makes the next completion settle again instead of reusing these
		// awards.
		completeAwards = null;
		// The activity screen is opened first so the result panel, added later, sits on top and
		// has focus.
		Control.guiManager.OpenGUI(new ActivityMainGUI());
		Control.guiManager.OpenGUI(new ShowInfoGUI(true, text, S._("通关成功")));
	}

	//失败界面：关卡结束面板（变强、重玩、闯关、回城），有失败礼包时弹出
	public static void OpenFailedFubenGUI()
	{
		SceneManager.hadFinishFuben = true;
		Control.guiManager.OpenGUI(new ActivityMainGUI());
		Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("挑战失败，提升战力再来吧！")));
		// The gift trigger is looked up by the current scene id as a string.
		GiftTip tip = MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EFailScene, SceneManager.sceneCore.iBaseId.ToString());
		MyGiftTipManager.OpenGiftGUI(S._("挑战失败"), tip);
	}

	/// <summary>
	/// 结算当前关卡：星数（1 + 达成的完成条件数，保留最好成绩）、开启下一关、
	/// 奖励（首次通关奖励、通关奖励、掉落奖励）入包、成就、存档
	/// </summary>
	private static void SettleScene()
	{
		// The indexer throws if the current base id is not in the scene table.
		Scene scene = allScenes[SceneManager.sceneCore.iBaseId];
		completeAwards = new List<Props>();
		// The first-clear reward applies only while iApp is below 1, and it is checked before iApp
		// is raised below.
		if (scene.iApp < 1)
		{
			AddAward(scene.firstCompleteReward);
		}
		AddAward(scene.completeReward);
		AddAward(scene.dropReward);

		// Stars are 1 plus each finish condition that is done; e.g. two conditions with one done
		// give 2 stars.
		iCompleteStar = 1;
		if (scene.finishCondition != null)
		{
			foreach (BaseCondition condition in scene.finishCondition)
			{
				if (condition.IsDone)
				{
					iCompleteStar++;
				}
			}
		}
		// The best result is kept: a scene at 3 stars cleared now with 2 stays at 3.
		if (iCompleteStar > scene.iApp)
		{
			scene.iApp = iCompleteStar;
		}
		OpenNextScene(scene);

		// Props are handed to PropsManager only after all three rewards are collected. The panel
		// later lists the same objects.
		foreach (Props prop in completeAwards)
		{
			PropsManager.HandleGetProps(prop, false);
		}
		RewardManager.CheckAchieveMiisionCondition(AchievementType.EFinishCheckpoint, scene.iSceneID);
		Control.playerManager.SaveAllPlayerData();
	}

	private static void AddAward(RewardInfo reward)
	{
		// A missing reward, or a table that returns null, adds nothing. An empty list from failed
		// rolls also adds nothing.
		if (reward == null)
		{
			return;
		}
		List<Props> props = reward.GetAward();
		if (props != null)
		{
			completeAwards.AddRange(props);
		}
	}

	//开启章节顺序中的下一关
	private static void OpenNextScene(Scene scene)
	{
		// All chapters are scanned as one sequence, so clearing a chapter's last scene unlocks the
		// next chapter's first scene. A scene already unlocked keeps its value. Clearing the last
		// scene of the last chapter, or a scene in no chapter, unlocks nothing.
		bool found = false;
		foreach (Chapter chapter in allChapters)
		{
			foreach (Scene s in chapter.checkpoints)
			{
				if (found)
				{
					if (s.iApp < 0)
					{
						s.iApp = 0;
					}
					return;
				}
				// Uses reference comparison. Once it matches, the next scene visited is unlocked
				// and the loop returns at once.
				found = s == scene;
			}
		}
	}
	#endregion

	#region 界面
	/// <summary>
	/// scene：关卡id（显示它所在的章节）；为 -1 时显示最新开启的章节
	/// </summary>
	public ChooseFubenGUI(int chapter = -1, int scene = -1)
	{
		// Every chapter is checked and the last match wins. With scene -1 that is the last chapter
		// holding any unlocked scene; with a scene id, it is the chapter containing that scene. If
		// nothing matches, the picker stays on chapter 0.
		for (int i = 0; i < allChapters.Count; i++)
		{
			Chapter c = allChapters[i];
			bool pick;
			if (scene >= 0)
			{
				pick = c.checkpoints.Exists(s => s.iSceneID == scene);
			}
			else
			{
				pick = c.checkpoints.Exists(s => s.iApp >= 0);
			}
			if (pick)
			{
				iCurrChapter = i;
			}
		}
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("ChooseFubenGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;

		// Totals are recomputed on each Init, with locked scenes counted as 0; e.g. -1, 0, 3 and 2
		// total 5.
		foreach (Chapter chapter in allChapters)
		{
			chapter.iCurStar = 0;
			foreach (Scene s in chapter.checkpoints)
			{
				chapter.iCurStar += Mathf.Max(0, s.iApp);
			}
		}
		// Only the current chapter's icon is loaded. Each load is paired with a release on page
		// change or Close.
		LoadChapterIcon(true);
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		// The icon is freed before the layout. Clearing gdata marks this screen closed for
		// GUIManager.
		LoadChapterIcon(false);
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
	}

	//当前章节的图标：load 为 false 时释放
	private void LoadChapterIcon(bool load)
	{
		// Guards against an empty chapter list, where no icon exists to load or free.
		if (iCurrChapter >= allChapters.Count)
		{
			return;
		}
		Chapter chapter = allChapters[iCurrChapter];
		if (load)
		{
			chapter.icon = Resource.GetIcon(chapter.strIcon, 128, 128);
		}
		else
		{
			Resource.FreeIcon(chapter.strIcon);
			chapter.icon = null;
		}
	}

	public void Action()
	{ }

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			Window();
			GUI.EndGroup();
		}
	}

	void Window()
	{
		GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
		GUI.Label(guiRes.rects[1], S._("选择关卡"), CommonText.str30middleStyles[0]);
		if (GUI.Button(guiRes.rects[2], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(BTN_CLOSE);
			return;
		}
		// With no chapters, only the frame, title and close button are drawn.
		if (iCurrChapter >= allChapters.Count)
		{
			return;
		}
		Chapter chapter = allChapters[iCurrChapter];
		// The arrows appear only when a neighbouring chapter exists. That keeps iCurrChapter in
		// range, since GUIEvent just adds or subtracts 1.
		if (iCurrChapter > 0 && GUI.Button(guiRes.rects[3], "<", CommonStyle.orangeSquareBtnStyle))
		{
			// Each handler returns immediately, because GUIEvent may have closed this screen or
			// changed the chapter.
			GUIEvent(BTN_PREV);
			return;
		}
		if (chapter.icon != null)
		{
			GUI.DrawTexture(guiRes.rects[4], chapter.icon);
		}
		GUI.Label(guiRes.rects[5], string.Format(S._("{0}（{1}星）"), chapter.strName, chapter.iCurStar), CommonText.str24middleStyles[0]);
		if (iCurrChapter < allChapters.Count - 1 && GUI.Button(guiRes.rects[6], ">", CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(BTN_NEXT);
			return;
		}

		for (int i = 0; i < chapter.checkpoints.Count && i < MAX_SCENE; i++)
		{
			Scene scene = chapter.checkpoints[i];
			string state;
			if (scene.iApp < 0)
			{
				state = S._("未开启");
			}
			else if (scene.iApp == 0)
			{
				state = S._("未通关");
			}
			else
			{
				state = string.Format(S._("{0}星"), scene.iApp);
			}
			// Locked scenes stay clickable with a gray style; EnterScene answers them with a tip.
			GUIStyle style = scene.iApp < 0 ? CommonStyle.buttonGrayStyle : CommonStyle.greenSquareBtnStyle;
			if (GUI.Button(guiRes.rects[SCENE_RECT + i], scene.strName + "\n" + state, style))
			{
				iClickIndex = i;
				GUIEvent(BTN_SCENE);
				return;
			}
		}
	}

	public void GUIEvent(int eventType)
	{
		// Clicks are ignored unless this screen is open, focused and the input manager allows
		// input.
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		// The event is recorded before the guide check, so it is stored even when the guide then
		// blocks the action.
		Control.guiManager.currentGUIEventType = eventType;
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		switch (eventType)
		{
		case BTN_CLOSE:
			Control.guiManager.CloseGUI(GUI_ID);
			break;
		case BTN_PREV:
		case BTN_NEXT:
			// The old chapter's icon is freed before moving and the new one loaded after, keeping
			// one icon alive.
			LoadChapterIcon(false);
			iCurrChapter += eventType == BTN_PREV ? -1 : 1;
			LoadChapterIcon(true);
			break;
		case BTN_SCENE:
			// iClickIndex was set by Window in the same frame, just before this call.
			EnterScene(allChapters[iCurrChapter].checkpoints[iClickIndex]);
			break;
		}
	}

	//进入关卡；有进入关卡的礼包提示时先弹礼包，战力低于建议战力时先打开提升战力（关掉它们即进入）
	private void EnterScene(Scene scene)
	{
		// A locked scene shows a tip and leaves the picker open.
		if (scene.iApp < 0)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("请先通关前面的关卡")));
			return;
		}
		// The picker closes before any follow-up. A gift prompt takes precedence, then the power
		// check; e.g. score 900 against a need of 1000 opens RaiseForceGUI instead of entering.
		Control.guiManager.CloseGUI(GUI_ID);
		GiftTip tip = MyGiftTipManager.CheckTriggerGift(GiftTip.ETrigger.EEnterScene, scene.iSceneID.ToString());
		if (tip != null)
		{
			tip.OpenGiftUI(GUIDef.GetGuiNameById(GUI_ID), scene);	//关闭礼包即进入关卡
		}
		else if (PlayerManager.player.EuqipTotalScore < scene.iNeedPower)
		{
			Control.guiManager.OpenGUI(new RaiseForceGUI(scene));
		}
		else
		{
			Control.sceneManager.LoginScene(scene);
		}
	}

	public void SetFoucs(bool ok)
	{
		// gdata exists only between Init and Close; GUIManager calls this after Init.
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
	{ }
	#endregion
}
