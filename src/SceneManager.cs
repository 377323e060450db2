/*
 * Drives everything from entering a scene to the end of a level. LoginScene resets per-scene
 * state, rebuilds the shared static sceneCore and queues spawn data; FinishSceneLoad then starts
 * play once every gate is met. During a level, queued-but-unborn wave monsters plus living ones
 * decide when the next wave comes or the level is won, while tower and player health changes and
 * condition checks can also end it. FinishFuben sets the static hadFinishFuben flag, after which
 * no further win, loss, wave or death timers start. SetControlObject must run before LoginScene.
 */
using UnityEngine;
using System.Collections.Generic;
using ComponentEngine;

/// <summary>
/// 场景流程：进入主城或关卡、刷怪、关卡条件与胜负、相机跟随。
/// LoginScene 填好 sceneCore，排好本地玩家、第一波怪和塔的加载，再由 Control.SetLoadingScene 加载场景；
/// 场景与首批单位都加载完、且已开始游戏时，FinishSceneLoad 进入游戏循环：主城打开主界面，关卡开始战斗。
/// 怪物出生时（MilitaryBornSync）以 count=1、死亡时（引擎 DoAction）以 count=-1 调 RegisterMonster：一波清完刷下一波，最后一波清完通关。
/// 关卡里还有出战宠物、第 0 波的雕像（刷怪点的第 0 波不参与刷怪），后面几波的模型先预加载；主城的刷怪点是 NPC。
/// </summary>
public class SceneManager : MonoBehaviour
{
	private const short PLAYER_CAMP = 1;			//本地玩家阵营
	/// <summary>
	/// For example, a birth point at height 3 gives sceneCore.fAbsoluteHeight 53.
	/// </summary>
	private const float DROP_RAY_HEIGHT = 50f;		//掉落物落点射线的起点高于出生点
	private const int DIE_WAIT_TIME = 2000;			//死亡后多久提示复活或失败（毫秒）
	private const int FINISH_WAIT_TIME = 2000;		//通关后多久结算（毫秒）
	private const int FAILED_WAIT_TIME = 1000;		//失败后多久打开失败界面（毫秒）
	private const int BOSS_LOOK_TIME = 2000;		//首领出场镜头（毫秒）
	private const int WARNING_TIME = 20;			//剩余时间警告（秒）
	private const int STATUE_PARTITION = 0;			//刷怪点的第 0 波：雕像
	/// <summary>
	/// For example, pet id 12 becomes unit id 70000012.
	/// </summary>
	private const int PET_REAL_ID = 70000000;		//出战宠物的单位id = 它 + 宠物id
	private const string ANIMATION_BUNDLE = "{0}_ani";	//玩家动作包：模型名_ani

	public static DomeSceneCore sceneCore;

	public static bool hadFinishFuben = false;				//关卡已结束（通关或失败）
	public static bool hadFinishSceneStartCloseup = false;	//入场特写已结束，可以操作
	public static bool isTouchGUIButton = false;			//本帧触摸被界面按钮用掉

	//加载第一个场景时的小提示
	public static string DEFAULT_TIPS
	{
		get { return S._("连续攻击可以打出连击，连击越高奖励越好"); }
	}

	public bool FinishLoadBaseScene { get; set; }

	private Control control;
	private Scene currScene;

	//刷怪：已排队未出生的数量，活着的怪（单位id）
	private int iPendingMonster = 0;
	/// <summary>
	/// Keyed by unit id. A monster is tracked only if a matching actor was found when its birth was
	/// registered; otherwise its death is ignored.
	/// </summary>
	private Dictionary<int, DomeUnitCore> liveMonsters = new Dictionary<int, DomeUnitCore>();
	/// <summary>
	/// Each tower leaves this list on its first death report, so it counts toward the outcome once.
	/// </summary>
	private List<CombatPartComponent> towers = new List<CombatPartComponent>();
	private DomeUnitCore currBossUnit;
	/// <summary>
	/// OnMonsterDie chooses drop tables by the number of frames elapsed since this frame.
	/// </summary>
	private int iStartFrame;		//开战的帧
	private int iDieTime = 0;		//本关死亡次数
	/// <summary>
	/// Stops one death from starting more than one death timer while health stays at zero.
	/// </summary>
	private bool isPlayerDead = false;

	//相机
	private Camera sceneCamera;
	private Transform cameraTarget;
	private Vector3 cameraLookOffset;
	private float fCameraDist;
	private GameObject targetFlag;

	public void SetControlObject(Control ctrl)
	{
		control = ctrl;
	}

	public BaseCondition[] CurrCondition
	{
		get { return currScene != null ? currScene.finishCondition : null; }
	}

	public BaseCondition CurrFailedCondition
	{
		get { return currScene != null ? currScene.faiedCondition : null; }
	}

	//当前关卡的复活价格（元宝）
	public int CurrReliveConsume
	{
		get { return currScene != null ? currScene.iReliveConsume : 0; }
	}

	//首领出场：镜头看首领一会儿
	public DomeUnitCore Curr_Boss_Unit
	{
		get { return currBossUnit; }
		set
		{
			// A non-null boss needs currScene, because the look timer reads its boss camera
			// distance. Null only clears the field.
			currBossUnit = value;
			if (value != null)
			{
				Control.eventTimerManager.AddTimer(new CameraLookTimer(BOSS_LOOK_TIME, true, value.Transform, currScene.fBossCameraDist));
			}
		}
	}

	#region 进入场景
	/// <summary>
	/// 进入场景（主城或关卡）
	/// </summary>
	public void LoginScene(Scene scene)
	{
		// Set first, because the spawn builders and BornPartition below read currScene.
		currScene = scene;
		//离开主城：关掉主城的界面（选关从它们打开）
		Control.guiManager.CloseGUI(GUIDef.MainGUI);
		Control.guiManager.CloseGUI(GUIType.ACTIVITY);
		Control.guiManager.CloseGUI(GUIType.GUI_AWARD);
		Control.eventTimerManager.ClearTimers();
		PlayerManager.IsInFuben = scene.iSceneID != ChooseFubenGUI.iMainScene;
		hadFinishFuben = false;
		hadFinishSceneStartCloseup = false;
		iPendingMonster = 0;
		liveMonsters.Clear();
		towers.Clear();
		currBossUnit = null;
		iDieTime = 0;
		isPlayerDead = false;
		cameraTarget = null;

		// Rebuilt on every entry, including a restart; other code reads it through the static
		// field.
		sceneCore = new DomeSceneCore();
		sceneCore.iBaseId = scene.iSceneID;
		sceneCore.strResources = scene.strResource;
		sceneCore.eSceneType = scene.iBigType;
		sceneCore.bSmallType = scene.iSmallType;
		sceneCore.bornPos = scene.bornPos;
		sceneCore.fAbsoluteHeight = scene.bornPos.y + DROP_RAY_HEIGHT;
		sceneCore.iCurrPartition = scene.iStartPartition;
		sceneCore.iEndPartition = scene.iEndPartition;
		sceneCore.LocalPlayerId = PlayerManager.player.iActorId;
		DomeSceneCore.fightManager.Actors.Clear();
		MilitaryBornSync.needFindMaster.Clear();

		PlayerManager.playerState = null;
		PlayerManager.playerPos = null;
		PlayerManager.playerFightAttr = null;
		PlayerManager.playerGameObject = null;

		Resource.curLoadingTips = scene.GetLoginTips();

		// Earlier loads and queued spawns are dropped before this scene's spawns are queued, with
		// the local player queued first.
		Control.assetManager.FreeAssetLoad();
		Control.assetManager.ClearBornQueue();
		Control.assetManager.SetLocalPlayerAsset(CreatePlayerSync());
		PetManager.pets.Clear();
		if (PlayerManager.IsInFuben)
		{
			// The starting wave goes into the first-born queue and is counted as pending. Statues,
			// towers and pets are first-born too, but they are not added to iPendingMonster.
			BornPartition(scene.iStartPartition, true);
			BornPlacedUnits(STATUE_PARTITION, EUnitType.EStatue);
			foreach (SceneTower st in Control.towerManager.GetSceneTowers(scene.iSceneID))
			{
				BaseTower bt = Control.towerManager.GetTower(st.iTemplateId);
				if (bt != null)
				{
					Control.assetManager.SetFirstBornAsset(CreateTowerSync(st, bt));
				}
			}
			BornPets();
			PreloadPartitions(scene.iStartPartition);
		}
		else
		{
			// In the main city every spawn point is placed as an NPC, whatever its wave.
			BornPlacedUnits(-1, EUnitType.ENpc);
		}

		control.SetLoadingScene(scene.strResource);
	}

	/// <summary>
	/// 场景与首批单位加载完（AssetManager）、开始游戏（Control.BeginGame、剧情结束）时调用，两者都满足才进入游戏循环
	/// </summary>
	public void FinishSceneLoad()
	{
		// This is called from several places. Whichever call arrives once all gates are met
		// enters, and the game-loop status check blocks a second entry.
		if (!Control.isHadBeginGame || !FinishLoadBaseScene || !Control.assetManager.isFinishLoadFirstBorn
			|| Control.gameStatus == Control.STATUS_GAMELOOP)
		{
			return;
		}
		Control.gameStatus = Control.STATUS_GAMELOOP;
		SetBgMusic();
		if (PlayerManager.IsInFuben)
		{
			//条件先重置：FreeScene 清连击时就会检查条件（失败条件未重置时即判失败）
			ResetConditions();
		}
		Control.fightGUI.FreeScene();
		if (PlayerManager.IsInFuben)
		{
			StartFuben();
		}
		else
		{
			Control.guiManager.OpenGUI(new MainGUI());
		}
	}

	//加载场景时收起战斗界面和摇杆（加载完由 Control 打开战斗界面）
	public void SetLoadingScene(bool loading)
	{
		if (loading)
		{
			Control.fightGUI.Close();
			Control.inputManager.SetJoystickObject(false);
		}
	}

	//重新开始本关
	public void ResetFuben()
	{
		// Runs the full entry again with the same scene data, so every counter, spawn and timer
		// starts over.
		LoginScene(currScene);
	}

	//离开关卡回主城
	public void ExistFuben()
	{
		ChooseFubenGUI.LoginMainScene();
	}

	public void SetBgMusic()
	{
		Control.audioManager.SetSceneMusics(MusicList(currScene.strBgMusic), MusicList(currScene.strSpMusic), EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM, 0);
		Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_LOGIN);
	}

	//"音乐|音乐"
	private static List<string> MusicList(string musics)
	{
		List<string> list = new List<string>();
		// For example, "a||b|" gives a and b, because empty pieces are dropped.
		foreach (string music in musics.Split('|'))
		{
			if (music != string.Empty)
			{
				list.Add(music);
			}
		}
		return list;
	}

	private void StartFuben()
	{
		hadFinishSceneStartCloseup = true;
		// Frame zero for drop-table selection in OnMonsterDie.
		iStartFrame = Time.frameCount;
		Control.fightGUI.LimitTime = currScene.iCompleteTime;
		Control.fightGUI.SetBossWarning((CheckpointType)sceneCore.bSmallType);
		// Scene objects for the starting wave are placed only now, once the scene has loaded.
		LoadSceneEvents(sceneCore.iCurrPartition);
	}

	private void ResetConditions()
	{
		if (currScene.finishCondition != null)
		{
			foreach (BaseCondition condition in currScene.finishCondition)
			{
				condition.Reset();
			}
		}
		if (currScene.faiedCondition != null)
		{
			currScene.faiedCondition.Reset();
		}
	}
	#endregion

	#region 刷怪
	//刷第 partition 波怪（FubenSummonMonster 到点时）
	public void LoadPartitionMonster(int partition)
	{
		// Set before spawning so that RegisterMonster's last-wave check sees the new wave.
		sceneCore.iCurrPartition = partition;
		BornPartition(partition, false);
		LoadSceneEvents(partition);
	}

	private void BornPartition(int partition, bool first_born)
	{
		foreach (SceneMonster sm in Control.monsterManager.GetSceneMonsters(currScene.iSceneID))
		{
			if (sm.iPartition != partition)
			{
				continue;
			}
			BaseMonster bm = Control.monsterManager.GetMonster(sm.iTemplateId);
			// Missing templates are skipped before counting, so iPendingMonster counts only what
			// is actually queued.
			if (bm == null)
			{
				continue;
			}
			iPendingMonster++;
			// The starting wave waits in the first-born queue; later waves use the actor spawn
			// queue.
			if (first_born)
			{
				Control.assetManager.SetFirstBornAsset(CreateMonsterSync(sm, bm));
			}
			else
			{
				Control.assetManager.SetActorBornAsset(CreateMonsterSync(sm, bm));
			}
		}
	}

	//不参与刷怪的刷怪点（partition 为 -1 时全部）：关卡的雕像、主城的 NPC，随场景一起出现
	private void BornPlacedUnits(int partition, EUnitType type)
	{
		foreach (SceneMonster sm in Control.monsterManager.GetSceneMonsters(currScene.iSceneID))
		{
			BaseMonster bm = Control.monsterManager.GetMonster(sm.iTemplateId);
			// Any negative partition, not only -1, turns off the wave filter.
			if (bm == null || (partition >= 0 && sm.iPartition != partition))
			{
				continue;
			}
			MilitaryBornSync sync = CreateMonsterSync(sm, bm);
			sync.bigType = type;
			Control.assetManager.SetFirstBornAsset(sync);
		}
	}

	//出战宠物（最多 MAX_BATTLE_PET 个，试用的也出战）在玩家身边出生，宠物id 作小类型
	private void BornPets()
	{
		int count = 0;
		foreach (PetData data in PetManager.allPets)
		{
			BaseMonster bm = Control.monsterManager.GetMonster(data.iMonsterId);
			// Only battle or trial pets with a known template are placed. The rest are skipped
			// once the limit is reached.
			if ((!data.isBattle && !data.isTryUse) || bm == null || count >= PetManager.MAX_BATTLE_PET)
			{
				continue;
			}
			count++;
			SceneMonster sm = new SceneMonster();
			sm.iMonster = PET_REAL_ID + data.iPetId;
			sm.strName = data.strName;
			sm.strAiScript = string.Empty;
			sm.strPatrol = string.Empty;
			sm.strEvent = string.Empty;
			// count is already incremented here, so pets stand at x offsets 1, 2, … and z offset
			// -1 from the player's birth point.
			sm.bornPos = currScene.bornPos + new Vector3(count, 0f, -1f);
			MilitaryBornSync sync = CreateMonsterSync(sm, bm);
			sync.bigType = EUnitType.EPet;
			sync.smallType = data.iPetId;
			sync.iMaster = PlayerManager.player.iActorId;
			sync.iCamp = PLAYER_CAMP;
			sync.bornDir = currScene.bornDir;
			sync.isEulerAngles = true;
			sync.isTryUse = data.isTryUse;
			Control.assetManager.SetFirstBornAsset(sync);
		}
	}

	//后面几波怪的模型只预加载进缓存（不生成），刷到时不用再等
	private void PreloadPartitions(int start)
	{
		List<string> models = new List<string>();
		foreach (SceneMonster sm in Control.monsterManager.GetSceneMonsters(currScene.iSceneID))
		{
			BaseMonster bm = Control.monsterManager.GetMonster(sm.iTemplateId);
			// Only waves after the starting one are preloaded, and each model only once. For
			// example, two wave-3 spawns sharing a model preload it once.
			if (bm == null || sm.iPartition <= start || models.Contains(bm.strModel))
			{
				continue;
			}
			models.Add(bm.strModel);
			CreateRoleSyncState sync = new CreateRoleSyncState();
			sync.strModelName = bm.strModel;
			sync.isPreLoadAsset = true;
			Control.assetManager.SetFirstBornAsset(sync);
		}
	}

	//本波的场景物件（场景加载完后才放）
	private void LoadSceneEvents(int partition)
	{
		foreach (SceneEvent e in ChooseFubenGUI.GetSceneEvents(currScene.iSceneID))
		{
			if (e.iPartition == partition)
			{
				Control.assetManager.LoadAsset(new SceneEventAsset(e), Resource.SCENE_DIR);
			}
		}
	}

	/// <summary>
	/// 怪物出生（count > 0）或死亡（count < 0）
	/// </summary>
	public void RegisterMonster(int realId, int smallType, int count)
	{
		if (count > 0)
		{
			// On a birth, the pending count drops by count. If several actors share the unit id,
			// the last one found is kept.
			iPendingMonster -= count;
			foreach (DomeUnitCore unit in DomeSceneCore.fightManager.Actors)
			{
				if (unit.iRealId == realId)
				{
					liveMonsters[realId] = unit;
				}
			}
			return;
		}

		DomeUnitCore dead;
		// Any count not above zero is treated as a death. Ids that were never tracked are ignored.
		if (!liveMonsters.TryGetValue(realId, out dead))
		{
			return;
		}
		liveMonsters.Remove(realId);
		// Experience and drops are still given after the level has ended; only the outcome checks
		// below stop.
		OnMonsterDie(dead);
		if (hadFinishFuben)
		{
			return;
		}

		CheckpointType type = (CheckpointType)sceneCore.bSmallType;
		// In a boss level, killing a boss-type monster wins at once, whatever else is still alive.
		if (type == CheckpointType.EBoss && smallType == (int)EMonsterType.EBoss)
		{
			FinishFuben(true);
			return;
		}
		// For example, on the last wave with one monster alive and none pending, left is 1 and the
		// last-monster warning shows.
		int left = liveMonsters.Count + iPendingMonster;
		bool lastPartition = sceneCore.iCurrPartition >= sceneCore.iEndPartition;
		if (left == 1 && lastPartition)
		{
			Control.fightGUI.SetSpecialWarning(WarningType.EKillLastMonster);
		}
		if (left > 0)
		{
			return;
		}
		if (!lastPartition)
		{
			// The next wave is summoned after the scene's delay in seconds, converted to
			// milliseconds; for example, 1.5 becomes 1500.
			Control.eventTimerManager.AddTimer(new FubenSummonMonster(sceneCore.iCurrPartition + 1, (int)(currScene.fBornMonsterDuration * 1000), true));
		}
		else if (type != CheckpointType.EDestroyTower && type != CheckpointType.EGuardTower)
		{
			//塔的关卡由塔决定胜负
			FinishFuben(true);
		}
	}

	//怪物死亡：给经验，按战斗帧数取掉落表，掉落物直接入包并在死亡处显示
	private void OnMonsterDie(DomeUnitCore unit)
	{
		// Looked up by the dead unit's base id. An unknown template gives no experience and no
		// drops.
		BaseMonster bm = Control.monsterManager.GetMonster(unit.iBaseId);
		if (bm == null)
		{
			return;
		}
		if (bm.iUpdateExperience > 0)
		{
			Control.playerManager.ModifyExp(bm.iUpdateExperience, false);
		}
		RewardInfo reward = RewardManager.GetRewardInfo(bm.GetDropId(Time.frameCount - iStartFrame));
		if (reward == null)
		{
			return;
		}
		List<Props> props = reward.GetAward();
		if (props == null)
		{
			return;
		}
		foreach (Props prop in props)
		{
			PropsManager.HandleGetProps(prop, false);
			// Each prop is added to the bag first, then its drop model is loaded from the a/
			// subfolder of S_DIR at the death position.
			Control.assetManager.LoadAsset(new DropAssetEvent(prop.strModel, prop, unit.Transform.position), Resource.S_DIR + "a/");
		}
	}

	public void AddTowerHpChangeDelegate(CombatPartComponent tower)
	{
		// Only units registered here can decide a tower level; for any other unit, the Remove call
		// in UnitHpChangeDelegate fails.
		towers.Add(tower);
	}

	/// <summary>
	/// 本地玩家与塔的血量变化：玩家濒死警告、死亡；守护塔倒下失败，摧毁塔全倒通关
	/// </summary>
	public void UnitHpChangeDelegate(DomeUnitCore unit)
	{
		CombatPartComponent attr = unit.CombatPart;
		if (unit == PlayerManager.playerState)
		{
			// This warns below 20% health. With a maximum of 1000, a value of 199 gives 995 < 1000
			// and warns, while 200 gives 1000 and does not.
			Control.fightGUI.IsDeathWarning = attr.iCurrHp > 0 && attr.iCurrHp * 5 < attr.iMaxHp;
			if (attr.iCurrHp > 0)
			{
				// Any positive health, for example after a revival, rearms the death check.
				isPlayerDead = false;
			}
			else if (!isPlayerDead && !hadFinishFuben)
			{
				isPlayerDead = true;
				// The death count is passed before it is incremented, so the first death passes 0.
				Control.eventTimerManager.AddTimer(new HandlePlayerDieTimer(iDieTime, currScene.iReliveTime, DIE_WAIT_TIME, true));
				iDieTime++;
			}
			return;
		}
		// Remove fails for units that are not towers and for towers already counted, so each tower
		// decides the outcome at most once.
		if (attr.iCurrHp > 0 || !towers.Remove(attr) || hadFinishFuben)
		{
			return;
		}
		CheckpointType type = (CheckpointType)sceneCore.bSmallType;
		if (type == CheckpointType.EGuardTower)
		{
			// In a guard level, losing any single tower fails the level.
			FinishFuben(false);
		}
		else if (type == CheckpointType.EDestroyTower && towers.Count == 0)
		{
			FinishFuben(true);
		}
	}

	private void FinishFuben(bool success)
	{
		// Set before the timers so that later deaths, health changes and condition checks cannot
		// start a second outcome.
		hadFinishFuben = true;
		if (success)
		{
			Control.eventTimerManager.AddTimer(new FubenSlowMotionTimer(true, FINISH_WAIT_TIME, true));
		}
		else
		{
			Control.eventTimerManager.AddTimer(new FubenFailedTimer(FAILED_WAIT_TIME, true));
		}
	}
	#endregion

	#region 条件
	/// <summary>
	/// 把战斗数值送给本关条件；失败条件不再满足时失败。
	/// 限时关卡（Scene.iCompleteTime 秒）剩20秒时警告，到时守护塔通关、其他关卡失败。
	/// </summary>
	public void CheckCondition(EConditionType type, params double[] values)
	{
		if (!PlayerManager.IsInFuben || hadFinishFuben)
		{
			return;
		}
		if (currScene.finishCondition != null)
		{
			foreach (BaseCondition condition in currScene.finishCondition)
			{
				CheckCondition(condition, type, values);
			}
		}
		BaseCondition failed = currScene.faiedCondition;
		if (failed != null)
		{
			CheckCondition(failed, type, values);
			// The failure condition fails the level as soon as it is no longer done; for example,
			// an in-time failure condition fails once its limit is passed.
			if (!failed.IsDone)
			{
				FinishFuben(false);
				return;
			}
		}
		if (type == EConditionType.EInTime && currScene.iCompleteTime > 0)
		{
			// values[0] is elapsed seconds. With a 120-second limit, 100 leaves 20 and warns, and
			// 120 leaves 0 and ends the level.
			double left = currScene.iCompleteTime - values[0];
			if (left <= WARNING_TIME)
			{
				Control.fightGUI.SetSpecialWarning(WarningType.ETwenty);
			}
			if (left <= 0)
			{
				// Running out of time wins only in a guard-tower level; every other level type
				// fails.
				FinishFuben((CheckpointType)sceneCore.bSmallType == CheckpointType.EGuardTower);
			}
		}
	}

	//数值条件只收自己种类的数值；穿戴、宠物条件只在进入关卡时判断
	private static void CheckCondition(BaseCondition condition, EConditionType type, double[] values)
	{
		FubenValueCondition value = condition as FubenValueCondition;
		// Only value conditions of the same type take these numbers; all other conditions are left
		// untouched.
		if (value != null && value.eType == type)
		{
			value.Check(values);
		}
	}
	#endregion

	#region 单位数据
	private MilitaryBornSync CreatePlayerSync()
	{
		Player player = PlayerManager.player;
		MilitaryBornSync sync = new MilitaryBornSync();
		// The player uses its actor id as both unit id and base id.
		sync.iRealId = player.iActorId;
		sync.iBaseId = player.iActorId;
		sync.strName = player.strName;
		sync.strModelName = player.strBaseModel;
		sync.strAnimations = new List<string>();
		// For example, base model "hero" gives the animation bundle "hero_ani".
		sync.strAnimations.Add(string.Format(ANIMATION_BUNDLE, player.strBaseModel));
		sync.strIcon = player.strPhoto;
		sync.elements = player.elements;
		sync.bigType = EUnitType.EPlayer;
		sync.bornPos = currScene.bornPos;
		sync.bornDir = currScene.bornDir;
		sync.isEulerAngles = true;
		sync.iCamp = PLAYER_CAMP;
		sync.iLevel = player.Level;
		sync.strWeaponFlag = PlayerManager.CurrWeaponFlag;
		sync.iMaxHp = player.MaxHP;
		sync.iMaxEnergy = player.iMaxEnergy;
		sync.fRecoveryHp = player.RecoveryHP;
		sync.fRecoveryEnergy = player.fRecoveryEnergy;
		sync.iAttack = player.Attack;
		sync.iDefense = player.Defense;
		sync.fAttackInterval = player.fAttackInterval;
		sync.fMoveSpeed = player.fMoveSpeed;
		sync.iPoFang = player.iPoFang;
		sync.iHit = player.iHit;
		sync.iDodge = player.iDodge;
		sync.iCrit = player.iCrit;
		sync.fAttackRecHp = player.fAttackRecHp;
		sync.fAttackRecEnergy = player.fAttackRecEnergy;
		sync.fZeroSkillCold = player.fZeroSkillCold;
		sync.iTenacity = player.iTenacity;
		sync.fCritHurtRate = player.fCritHurtRate;
		sync.fReduceSkillCold = player.fReduceSkillCold;
		sync.fHarmAddRate = player.fHarmAddRate;
		sync.fHarmRedRate = player.fHarmRedRate;
		sync.iMaxArmor = player.iMaxArmor;
		sync.fArmorRecovery = player.fArmorRecovery;
		sync.iDodgeNeed = player.iDodgeNeed;
		sync.iCritNeed = player.iCritNeed;
		sync.iDefenseNeed = player.iDefenseNeed;
		sync.fAlertRange = player.fAlertRange;
		sync.fChaseRange = player.fChaseRange;
		return sync;
	}

	private static MilitaryBornSync CreateMonsterSync(SceneMonster sm, BaseMonster bm)
	{
		MilitaryBornSync sync = new MilitaryBornSync();
		// The unit id comes from the spawn point, and RegisterMonster tracks births and deaths by
		// it.
		sync.iRealId = sm.iMonster;
		sync.iBaseId = bm.iTemplateID;
		// The spawn point's name and AI script replace the template's when they are not empty.
		sync.strName = sm.strName != string.Empty ? sm.strName : bm.strName;
		sync.strModelName = bm.strModel;
		sync.strIcon = bm.strIcon;
		sync.bigType = EUnitType.EMonster;
		sync.smallType = (int)bm.Type;
		sync.bornPos = sm.bornPos;
		sync.bornDir = sm.dir;
		sync.eventName = sm.strEvent;
		sync.strAiScript = sm.strAiScript != string.Empty ? sm.strAiScript : bm.strAiScript;
		sync.patrols = MonsterManager.ParsePoints(sm.strPatrol);
		sync.skills = bm.skills;
		sync.iLevel = bm.iLevel;
		sync.iCamp = (short)bm.iCamp;
		sync.iBlindVisual = bm.iBlindVisual;
		sync.iBornVisual = bm.iBornVisual;
		sync.iBornAction = bm.iBornAction;
		sync.iHitVisual = bm.iHitVisual;
		sync.iNormalDeathVisual = bm.iNormalDeathVisual;
		sync.iCritDeathVisual = bm.iCritDeathVisual;
		sync.fSize = bm.fScale;
		sync.fVisualScale = bm.fVisualScale;
		sync.skinColor = bm.skilColor;
		sync.strSkinTex = bm.strSkinTex;
		sync.iMaxHp = bm.iMaxHp;
		sync.iMaxEnergy = bm.iMaxEnergy;
		sync.fRecoveryHp = bm.fRecoveryHp;
		sync.fRecoveryEnergy = bm.fRecoveryEnergy;
		sync.iAttack = bm.iAttack;
		sync.iDefense = bm.iDefense;
		sync.fAttackInterval = bm.fAttackInterval;
		sync.fMoveSpeed = bm.fMoveSpeed;
		sync.iPoFang = bm.iPoFang;
		sync.iHit = bm.iHit;
		sync.iDodge = bm.iDodge;
		sync.iCrit = bm.iCrit;
		sync.fAttackRecHp = bm.fAttackRecHp;
		sync.fAttackRecEnergy = bm.fAttackRecEnergy;
		sync.iTenacity = bm.iTenacity;
		sync.fCritHurtRate = bm.fCritHurtRate;
		sync.fReduceSkillCold = bm.fReduceSkillCold;
		sync.fHarmAddRate = bm.fHarmAddRate;
		sync.fHarmRedRate = bm.fHarmRedRate;
		sync.iUpdateExperience = bm.iUpdateExperience;
		sync.iMaxArmor = bm.iMaxArmor;
		sync.fArmorRecovery = bm.fArmorRecovery;
		sync.iDodgeNeed = bm.iDodgeNeed;
		sync.iCritNeed = bm.iCritNeed;
		sync.iDefenseNeed = bm.iDefenseNeed;
		sync.fAlertRange = bm.fAlertRange;
		sync.fChaseRange = bm.fChaseRange;
		return sync;
	}

	private static MilitaryBornSync CreateTowerSync(SceneTower st, BaseTower bt)
	{
		MilitaryBornSync sync = new MilitaryBornSync();
		// The unit id comes from the placed tower's guid. Its size comes from the placement, not
		// from the template.
		sync.iRealId = st.iGuid;
		sync.iBaseId = bt.iTemplateID;
		sync.strName = bt.strName;
		sync.strModelName = bt.strModel;
		sync.bigType = EUnitType.ETower;
		sync.bornPos = st.bornPos;
		sync.bornDir = st.bornDir;
		sync.strAiScript = bt.strAiScript;
		sync.patrols = st.navigate_points;
		sync.skills = bt.skills;
		sync.isShowName = bt.showName;
		sync.iCamp = (short)bt.iCamp;
		sync.iBlindVisual = bt.iBlindVisual;
		sync.iBornVisual = bt.iBornVisual;
		sync.iHitVisual = bt.iHitVisual;
		sync.iNormalDeathVisual = bt.iNormalDeathVisual;
		sync.iCritDeathVisual = bt.iCritDeathVisual;
		sync.fSize = st.fScale;
		sync.fVisualScale = bt.fVisualScale;
		sync.skinColor = bt.skilColor;
		sync.strSkinTex = bt.strSkinTex;
		sync.iMaxHp = bt.iMaxHp;
		sync.iMaxEnergy = bt.iMaxEnergy;
		sync.fRecoveryHp = bt.fRecoveryHp;
		sync.fRecoveryEnergy = bt.fRecoveryEnergy;
		sync.iAttack = bt.iAttack;
		sync.iDefense = bt.iDefense;
		sync.fAttackInterval = bt.fAttackInterval;
		sync.fMoveSpeed = bt.fMoveSpeed;
		sync.iPoFang = bt.iPoFang;
		sync.iHit = bt.iHit;
		sync.iDodge = bt.iDodge;
		sync.iCrit = bt.iCrit;
		sync.fAttackRecHp = bt.fAttackRecHp;
		sync.fAttackRecEnergy = bt.fAttackRecEnergy;
		sync.iTenacity = bt.iTenacity;
		sync.fCritHurtRate = bt.fCritHurtRate;
		sync.fReduceSkillCold = bt.fReduceSkillCold;
		sync.fHarmAddRate = bt.fHarmAddRate;
		sync.fHarmRedRate = bt.fHarmRedRate;
		sync.iUpdateExperience = bt.iUpdateExperience;
		sync.iMaxArmor = bt.iMaxArmor;
		sync.fArmorRecovery = bt.fArmorRecovery;
		sync.iDodgeNeed = bt.iDodgeNeed;
		sync.iCritNeed = bt.iCritNeed;
		sync.iDefenseNeed = bt.iDefenseNeed;
		sync.fAlertRange = bt.fAlertRange;
		sync.fChaseRange = bt.fChaseRange;
		return sync;
	}
	#endregion

	#region 相机
	public void GetCamera()
	{
		// Must run before the camera can follow anything; LateUpdate does nothing while no camera
		// is set.
		sceneCamera = Camera.main;
	}

	public float GetCameraDist()
	{
		return fCameraDist;
	}

	//跟随目标（本地玩家），用本关的镜头距离
	public void SetCameraTarget(Transform target)
	{
		SetCamera(target, currScene.fCameraDist, target.position);
	}

	//跟随 target，距离 dist，看向 lookPos（随 target 移动）
	public void SetCamera(Transform target, float dist, Vector3 lookPos)
	{
		cameraTarget = target;
		fCameraDist = dist;
		// Stored as an offset so that the look point moves with the target.
		cameraLookOffset = lookPos - target.position;
	}

	//镜头看向的目标处的标记
	public void SetTargetFlag(bool show)
	{
		if (targetFlag == null)
		{
			targetFlag = new GameObject("TargetFlag");
		}
		targetFlag.SetActive(show);
	}

	void LateUpdate()
	{
		// Cleared in every LateUpdate before the camera check, so it is reset even when there is
		// no camera.
		isTouchGUIButton = false;
		if (sceneCamera == null || cameraTarget == null)
		{
			return;
		}
		// 按本关的镜头角度（绕 y 轴）、高度和距离放在看点后上方
		Vector3 lookPos = cameraTarget.position + cameraLookOffset;
		// For example, angle 0, height 10 and distance 8 put the camera at the look point plus (0,
		// 10, -8), facing (0, -10, 8) back toward it.
		Vector3 offset = Quaternion.Euler(0f, currScene.fCameraAngle, 0f) * new Vector3(0f, currScene.fCameraHeight, -fCameraDist);
		sceneCamera.transform.position = lookPos + offset;
		sceneCamera.transform.rotation = Quaternion.LookRotation(-offset);
		if (targetFlag != null && targetFlag.activeSelf)
		{
			targetFlag.transform.position = lookPos;
		}
	}
	#endregion
}

/// <summary>
/// 数值条件（条件表种类 1、2）：
/// EInTime 用时不超过 calc_parm 秒（开始即满足，超时不满足），EBattleNumber 连击达到 calc_parm（达到后一直满足）
/// </summary>
public sealed class FubenValueCondition : BaseCondition
{
	public EConditionType eType;

	private int iNeed;
	private double fBest;

	public FubenValueCondition(EConditionType type)
	{
		eType = type;
	}

	public override void InitParm(string show_parm, string calc_parm, string special_complete)
	{
		base.InitParm(show_parm, calc_parm, special_complete);
		// calc_parm must be an integer string; int.Parse throws otherwise.
		iNeed = int.Parse(calc_parm);
	}

	public override void Reset()
	{
		fBest = 0;
		strProgress = string.Format("0/{0}", iNeed);
		// An in-time condition starts met, and a combo condition starts unmet.
		IsDone = eType == EConditionType.EInTime;
	}

	public override void Check(double[] parm)
	{
		if (eType == EConditionType.EInTime)
		{
			strProgress = string.Format("{0}/{1}", (int)parm[0], iNeed);
			// This can flip back to unmet: with a 90-second need, 91 elapsed seconds is not done.
			IsDone = parm[0] <= iNeed;
		}
		else if (!IsDone)
		{
			// Keeps the best combo seen; for example, a best of 30 with a need of 50 shows
			// "30/50". Once met, later checks are skipped, so it stays met.
			fBest = System.Math.Max(fBest, parm[0]);
			strProgress = string.Format("{0}/{1}", (int)fBest, iNeed);
			IsDone = fBest >= iNeed;
		}
	}
}
