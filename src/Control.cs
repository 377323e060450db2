/*
 * Drives the game's startup and scene-loading flow as a persistent MonoBehaviour, and holds the
 * managers in static fields so other code can reach them. Update advances an integer state
 * machine: first-frame setup, a device check, an optional install and version update, then login,
 * where a coroutine loads all static data and either reads or creates the save record.
 * SetLoadingScene later moves to the loading states, which swap in an empty "Null" scene, load the
 * target scene from an asset bundle and finish when OnSceneWasLoaded runs. DrawUI paints the
 * screen for the current state, and the two DeviceCallback methods turn delimited strings into
 * init, purchase and exit handling.
 */
using UnityEngine;
using System.Collections;


public class Control : MonoBehaviour
{
	public static InstallManager		installManager;
	public static UpdateManager			updateManager;

	public static AssetManager			assetManager;
	public static SceneManager			sceneManager;

	public static MonsterManager		monsterManager;

	public static TowerManager			towerManager;

	public static PlayerManager			playerManager;

	public static AudioManager			audioManager;

	public static SkillManager			skillManager;

	public static PropsManager			propsManager;

	public static CameraAnimationManager cameraAnimationManager;

	public static GUIManager			guiManager;

	public static InputManager			inputManager;
	
	public static ShowFps				fps;
	public static FightGUI				fightGUI;

	public static EventTimerManager		eventTimerManager;	
	public static NetManager			netManager;
	public static GameObject			guiManagerGameObject;
	public static MyGuideManager		myGuideManager;
	public static ErrorReporter			errorReporter;

	/// <summary>
	/// The status values are compared only with == and != in this class, so each number just needs
	/// to be distinct; the gaps between them carry no meaning here.
	/// </summary>
	public static int STATUS_INIT			= 10;
	public static int STATUS_INIT2			= 11;
	public static int STATUS_CHECK_COA		= 12;
    public static int STATUS_NOT_COA		= 9999;
	public static int STATUS_LOGO			= 20;
	public static int STATUS_LOGIN			= 30;
	public static int STATUS_CREATE_CHAR	= 40;
	public static int STATUS_START_LOAD		= 50;
	public static int STATUS_LOADING_DATA	= 60;
	public static int STATUS_GAMELOOP		= 70;
	public static int STATUS_INSTALL		= 100;
	public static int STATUS_CHECKVER		= 101;
	public static int STATUS_UPDATEVER		= 102;
	
	/// <summary>
	/// Current state of the machine in Update and DrawUI; it starts at STATUS_INIT in Awake.
	/// </summary>
	public static int gameStatus;

	/// <summary>
	/// Holds the state that was active when SetLoadingScene switched to STATUS_START_LOAD.
	/// </summary>
	public static int iLastGameStatus;

	public static int LOADTYPE_SCENE=1;
	public static int LOADTYPE_PLAYER=2;
	public static int LOADTYPE_ACTOR=3;
	public static int LOADTYPE_CREATE_ACTOR=4; //该读怪物数据又角色数据创造怪物
	/// <summary>
	/// Checked in STATUS_START_LOAD: only LOADTYPE_SCENE swaps through the Null scene, and other
	/// values go straight to STATUS_LOADING_DATA.
	/// </summary>
	public int iLoadType= 0;


	public static bool isHadRecord=false;//是否拥有存档
	
	/// <summary>
	/// Set to true only at the end of LoadRecord or CreateRecord; until then STATUS_START_LOAD
	/// waits and BeginGame returns early, and afterwards LoadAllStaticDataFromDat skips its work.
	/// </summary>
	private static bool hadAllStaticData=false;//静态数据是否已经全部加载

	public static bool isHadBeginGame = false;//是否开始游戏
	
	/// <summary>
	/// Marks that the next OnLevelWasLoaded comes from the Null scene, so only that load starts the
	/// bundle coroutine.
	/// </summary>
	private bool isLoadNullScene=false;
	private static AsyncOperation async_operation=null;

	public static SceneInfo current_scene_info;

	private static bool isPause=false;
	private static int  iPauseNumber=0;
	public static bool IsPause
	{
		get
		{
			return isPause;
		}
	}
	
	/// <summary>
	/// Works as a counter, so nested pauses stack: two Pause += 1 calls followed by one Pause -= 1
	/// leave the count at 1 and IsPause still true. A value below zero is clamped, so Pause = -1
	/// stores 0 and clears IsPause.
	/// </summary>
	public static int Pause
	{
		get
		{
			return iPauseNumber;
		}
		set
		{
			iPauseNumber=value;
			if(iPauseNumber<0)
				iPauseNumber=0;
			
			if (iPauseNumber>0)
			{
				isPause=true;				
			}
			else
			{
				isPause=false;
			}
		}
	}

	void Awake ()
	{
		// Keeps this object and its added manager components alive through Application.LoadLevel,
		// which the loading flow relies on when it loads the Null scene and then the target scene.
		DontDestroyOnLoad(this);

		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 30;

		Shader.WarmupAllShaders();

		QualitySettings.vSyncCount = 0; 

		gameStatus = STATUS_INIT;

		// This subscription is how scenes that own a SceneInfo report completion; LoadSceneFromWWW
		// calls OnSceneWasLoaded directly for the other cases.
		SceneInfo.OnSceneLoadDone += OnSceneWasLoaded;
	}
	
	private static System.DateTime time;
	private static float startTime;
	
	public static bool hadInitSDK = false;

	/// <summary>
	/// Runs once from Update while the state is STATUS_INIT. The final assignment to
	/// STATUS_CHECK_COA stops it from running again on the next frame.
	/// </summary>
	void LoadStart()
	{
		startTime = Time.realtimeSinceStartup;
		netManager = new NetManager();

		
		//数据初始化
		Resource.CheckDir();//检查是否存在目录
		Resource.ReadConfig();
		
		Statistics.OnStart();
		Statistics.SetAccount(Statistics.GetDeviceID(),"hw_en","samplestudio");
		
		Utils.InitScreenScale(1280,720);
		Utils.InitImageScale();
		Utils.InitFightGUIScale(1280,720);

        Config.InitSystem();
		if(Config.isDebugLog)
		{
			gameObject.AddComponent<UnityGuiConsole>();
		}
		
		//物体，控制管理者初始化
		guiManagerGameObject = new GameObject("GUIManager");
		// GUIManager and ShowFps sit on their own GameObject, while the other components are added
		// to this one.
		guiManager = guiManagerGameObject.AddComponent<GUIManager>();
		guiManager.SetControlObject(this);

		sceneManager = gameObject.AddComponent<SceneManager>();
		//		InputManager						
		inputManager = gameObject.AddComponent<InputManager>();

		//		AudioManager								
		audioManager = gameObject.AddComponent<AudioManager>();

		//		AssetManager					
		assetManager = gameObject.AddComponent<AssetManager>();
		sceneManager.SetControlObject(this);

		fightGUI = gameObject.AddComponent<FightGUI>();

		//		EventTimerManager							
		eventTimerManager = gameObject.AddComponent<EventTimerManager>();

		fps = guiManagerGameObject.AddComponent<ShowFps>();
		fps.IsShowFPS = true;
				
		//		安装升级管理者
		installManager = gameObject.AddComponent<InstallManager>();
		updateManager = gameObject.AddComponent<UpdateManager>();

		//		动画管理器
		cameraAnimationManager = gameObject.AddComponent<CameraAnimationManager>();
		
		playerManager = new PlayerManager();

		monsterManager = new MonsterManager();

		towerManager = new TowerManager();

		skillManager = new SkillManager();

		propsManager = new PropsManager();

		myGuideManager = new MyGuideManager();

		errorReporter = new ErrorReporter();
		
		// Creates Resource.tipsRes, whose rects and images DrawUI indexes on the loading and
		// install screens.
		LoadTexResource();
		
		gameStatus=STATUS_CHECK_COA;
	}

	void LoadTexResource()
	{
		//公用资源
		CommonTexture2.Load(true);
		
		Resource.tipsRes = new GUIResource("LoadingGUI", true, -1, -1, false);
	}

	
	void Update ()
	{
		if(Time.frameCount % 30 ==0){
			System.GC.Collect();
		}
		
		if(gameStatus==STATUS_INIT)//初始化游戏
		{
			LoadStart();
		}
		else if (gameStatus == STATUS_CHECK_COA)
		{
			// Any result other than 1 shows a message whose event exits the game and parks the
			// machine in STATUS_NOT_COA, which DrawUI draws as logo only.
			int ret=DeviceInterface.ReCrack();

			if (ret != 1)
			{
				ShowInfoGUI sg = new ShowInfoGUI(null,S._("你运行的是破解版游戏，请支持正版游戏！(") + ret + ")",string.Empty);
				sg.SetGUIEvent(new ExitGameEvent());
				guiManager.OpenGUI(sg);
				gameStatus = STATUS_NOT_COA;
			}
			else
			{
				gameStatus = STATUS_INIT2;
			}
		}
		else if (gameStatus == STATUS_INIT2)//初始化游戏
		{
			bool isNormal = true;
			// When Install returns false the machine waits in STATUS_INSTALL, polling the manager
			// every frame until it reports STATUS_FINISH.
			if (Config.enableInstall)//安装程序包
			{
				if (!installManager.Install())
				{
					isNormal = false;
					gameStatus=STATUS_INSTALL;
				}
			}

			if (isNormal)
			{
				// Without network access, or with updates disabled, the version check is skipped
				// and login starts at once.
				if (Config.enableUpdate && DeviceInterface.GetNetworkConnect())//更新程序包
				{
					gameStatus=STATUS_CHECKVER;
					updateManager.ConnectServer(this);
				}
				else
				{
					IntoLoginStatus();
				}
			}
		}
		else if (gameStatus == STATUS_INSTALL)
		{
			if (installManager.GetStatus() == InstallManager.STATUS_FINISH)
			{
				if (Config.enableUpdate && DeviceInterface.GetNetworkConnect())
				{
					gameStatus = STATUS_CHECKVER;
					updateManager.ConnectServer(this);
				}
				else
				{
					IntoLoginStatus();
				}
			}
		}
		else if (gameStatus == STATUS_START_LOAD)
		{
			// Waits here each frame until the login coroutine has finished loading static data.
			if (!hadAllStaticData)
				return;

			if (iLoadType == LOADTYPE_SCENE)
			{
				LoadNullScene();
			}
			
			gameStatus = STATUS_LOADING_DATA;
			UpdateLoadProgress();
		}
		else if (gameStatus == STATUS_LOADING_DATA)//判断是否可以开始游戏
		{
			UpdateLoadProgress();
		}
		
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// The Escape key is ignored during install and version checks and while
				// inputManager.GetState() is false.
				if (gameStatus != STATUS_INSTALL &&
				  gameStatus != STATUS_UPDATEVER &&
				  gameStatus != STATUS_CHECKVER &&
				  inputManager.GetState())
				{
					DeviceInterface.ExitSDK();
				}
			}
		}
		
		netManager.Update();
		myGuideManager.Update();
	}
	
	/// <summary>
	/// Maps loading progress to a 0–100 bar. While the target scene's SceneInfo is loading, 0.4
	/// progress gives 0.4*75+25 = 55. Before that, async progress 0.5 gives 12.5 until the base
	/// scene is marked finished, then 50.
	/// </summary>
	void UpdateLoadProgress()
	{
		if(current_scene_info!=null)
		{
			CURR_BAR_VALUE=current_scene_info.Progress*75+25;
		}
		else if(async_operation!=null)
		{
			CURR_BAR_VALUE=async_operation.progress*25;
			
			if(sceneManager.FinishLoadBaseScene)
			{
				CURR_BAR_VALUE=async_operation.progress*100;
			}
		}
	}
	
	private float CURR_BAR_VALUE = 0;
	
	/// <summary>
	/// Uses GUI calls, so it has to run inside an OnGUI pass.
	/// </summary>
	public void DrawUI()
	{
		if(gameStatus==STATUS_START_LOAD || gameStatus==STATUS_LOADING_DATA)
		{
			if(!isHadBeginGame)//开始游戏
			{
				// The start button is hidden while the story GUI is open, so that screen is not
				// covered.
				if(guiManager.FindGUI((int)GUIENUM.StoryGUI)==null)
				{
					Graphics.DrawBGImage();
					
					Graphics.DrawLogoImage();
					
					if(GUI.Button(Resource.loginRes.rects[4], string.Empty, CommonStyle.loginBtnStle))
					{
						audioManager.PlaySound("ui/anjian", 0f, 0f);
						BeginGame();
					}
				}
			}
			else
			{
				GUI.DrawTexture(Resource.tipsRes.rects[5],Resource.tipsRes.images[5]);
				
				GUI.Label(Resource.tipsRes.rects[4],  string.Format(S._("小提示：{0}"),Resource.curLoadingTips), CommonText.str24middleStyles[0]);
				
				Graphics.DrawLoadingSceneBar(CURR_BAR_VALUE,100);
			}
		}
		else if(gameStatus==STATUS_NOT_COA)
		{
			Graphics.DrawBGImage();

			Graphics.DrawLogoImage();
		}
		else if(gameStatus==STATUS_INIT ||
				gameStatus==STATUS_INIT2 ||
				gameStatus==STATUS_CHECK_COA)
		{
			Graphics.DrawBGImage();

			Graphics.DrawLogoImage();

			GUI.Label(Resource.loginRes.rects[4], S._("加载中，请稍后..."), CommonText.str26middleStyles[2]);
		}
		else if(gameStatus==STATUS_LOGIN)
		{
			if(isHadBeginGame && !hadAllStaticData)
			{
				GUI.DrawTexture(Resource.tipsRes.rects[5],Resource.tipsRes.images[5]);
				
				GUI.Label(Resource.tipsRes.rects[4],  string.Format(S._("小提示：{0}"),SceneManager.DEFAULT_TIPS), CommonText.str24middleStyles[0]);
				
				// Shows the bar that LoadAllStaticDataFromDat fills in steps of 20 or 40, drawn
				// against a maximum of 200.
				Graphics.DrawLoadingSceneBar(CURR_BAR_VALUE,200);
			}
			else
			{
				//预留登入界面
				Graphics.DrawBGImage();
				
				Graphics.DrawLogoImage();

				if(GUI.Button(Resource.loginRes.rects[4], string.Empty, CommonStyle.loginBtnStle))
				{
					audioManager.PlaySound("ui/anjian", 0f, 0f);
					BeginGame();
				}
			}		
		}	
		else if(gameStatus==STATUS_INSTALL)
		{
			//预留登入界面
			Graphics.DrawBGImage();
			
			Graphics.DrawLogoImage();

			Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, S._("正在安装资源，不会产生网络流量，请稍候..."));

			GUI.Label(Resource.tipsRes.rects[9], string.Format(S._("安装：{0}M / {1}M"), installManager.GetCurrentInstallSizeString(), installManager.GetMaxInstallSizeString()), CommonText.str22leftStyles[2]);
			
			// The percentage label casts to int, so 42.9 shows as 42%.
			float progress=(float)(installManager.GetCurrentInstallSize()/installManager.GetMaxInstallSize()*100);

			Graphics.DrawLoadingResBar(progress,100);

			GUI.Label(Resource.tipsRes.rects[10], (int)progress + "%", CommonText.str22rightStyles[2]);
		}	
		else if(gameStatus==STATUS_UPDATEVER || gameStatus == STATUS_CHECKVER)
		{
			updateManager.Draw();
		}	

		if(PlayerManager.IsInFuben)
			ClickBoxGUI.Instance.Draw();
	}
	
	/// <summary>
	/// Static data loads in a coroutine, so login screens draw before the data is ready;
	/// hadAllStaticData tells them when it has finished.
	/// </summary>
	public void IntoLoginStatus()
	{
		gameStatus=STATUS_LOGIN;
	
		assetManager.SetAssetDir();
		isHadRecord=PlayerPrefs.HasKey(RecordId.IS_EXIST_RECORD);

		
		audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_LOGIN);
		
		if(!isHadRecord)
		{
			StartCoroutine(CreateRecord());
		}
		else
		{
			StartCoroutine(LoadRecord());
		}
		
		audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_LOGIN);
	}
	
	IEnumerator LoadRecord()
	{
		// Yielding one frame lets the login screen draw before the heavy synchronous loading
		// starts.
		yield return 0;
		
		LoadAllStaticDataFromDat();//加载所有静态数据
		playerManager.LoadRecordData();//加载存档数据
		playerManager.InitPlayersData();
		

		ChooseFubenGUI.LoginMainScene();

		hadAllStaticData=true;
	}
	
	IEnumerator CreateRecord()
	{
		yield return null;
		
		LoadAllStaticDataFromDat();
		
		
		playerManager.CreateRecord();//创建存档
		
		// Opens the story screen here only when the player pressed start before this record was
		// created.
		if(isHadBeginGame)
			EnterStoryShow();

		ChooseFubenGUI.LoginGuideScene();
		
		hadAllStaticData=true;
	}	
	
	/// <summary>
	/// Must run before the record is read or created, because those steps use the tables it loads.
	/// The return at the top keeps a second call from loading everything twice.
	/// </summary>
	private void LoadAllStaticDataFromDat()
	{
		if(hadAllStaticData)
		{
			return;
		}

		bool isSameDay = false;
		if(isHadRecord && PlayerPrefs.HasKey(RecordId.LAST_EXIT_TIME))
		{
			string last_time = PlayerPrefs.GetString(RecordId.LAST_EXIT_TIME);
			if(last_time!=null && last_time!=string.Empty)
			{
				// isSameDay is true only when the saved exit time falls on today's local calendar
				// date; it is passed to the mission and guide loaders.
				System.DateTime lastTime=System.DateTime.Parse(last_time);
				System.DateTime today = System.DateTime.Now;
				
				isSameDay = today.Year==lastTime.Year && today.Month==lastTime.Month && today.Day==lastTime.Day;
			}
		}

		Resource.LoadAllResNameFromDat();

		CURR_BAR_VALUE += 20;

		SetupGUI.LoadSetupInfo();

		propsManager.LoadPropsFromDat();
		CURR_BAR_VALUE += 20;
		
		RewardManager.LoadAllRewardInfo();
		CURR_BAR_VALUE += 20;

		ChooseFubenGUI.LoadAllSceneDataFromDat();
		CURR_BAR_VALUE += 40;

		RewardManager.LoadMissionInfo(isSameDay);
		StoreManager.LoadAllStoreDataFromDat();
		CURR_BAR_VALUE += 20;
		skillManager.LoadSkillInfosFromDat();
		CURR_BAR_VALUE += 20;
		FashionManagr.LoadDataFromDat();
		
		CURR_BAR_VALUE += 20;
		monsterManager.LoadAllMonsterFromDat();

		towerManager.LoadAllTowerFromDat();
		CURR_BAR_VALUE += 20;
	
		PetManager.LoadAllPetDataFromDat();
		CURR_BAR_VALUE += 20;

		playerManager.LoadPlayerData();
		CURR_BAR_VALUE += 20;

		DigManager.LoadDigDataFromDat();
		CURR_BAR_VALUE += 20;

		CameraAnimationManager.LoadCloseUpData();
		
		MyGiftTipManager.LoadGuideDataFromDat(isSameDay);
		myGuideManager.LoadGuideDataFromDat(isSameDay);
	}	
	
	public static void QuitGame()
	{
		Application.Quit();
	}
	
	void BeginGame()
	{
		// The action is logged on every press, even when the early return below follows.
		netManager.A_SL(NetManager.LogType.ACTION,0,1,1,string.Empty);

		if(!hadAllStaticData)
		{
			return;
		}
		
		// A returning player goes straight into the scene, while a new player first sees the story
		// screen.
		if(isHadRecord)
		{
			isHadBeginGame = true;
			
			sceneManager.FinishSceneLoad();
		}
		else
		{
			EnterStoryShow();
		}
	}
	
	void EnterStoryShow()
	{
		// The second entry of Config.LANGUAGES selects the English story screen; any other
		// language uses the default one.
		if(Config.language!=Config.LANGUAGES[1])
		{
			guiManager.OpenGUI(new StoryGUI());
		}
		else
		{
			guiManager.OpenGUI(new StoryGUI_EN());
		}
	}
	

	public void SetLoadingScene(string name)
	{
		iLoadType = LOADTYPE_SCENE;
		
		iLastGameStatus = gameStatus;
		
		gameStatus = STATUS_START_LOAD;
		// Resetting the bar and FinishLoadBaseScene makes UpdateLoadProgress start again from the
		// 25% scale for the new scene.
		CURR_BAR_VALUE = 0;
		if(isHadBeginGame)
			sceneManager.SetLoadingScene(true);
		sceneManager.FinishLoadBaseScene=false;
	}

	void LoadNullScene()
	{
		// Clearing both progress sources keeps the bar from showing the previous scene's values
		// while the Null scene loads.
		async_operation=null;
		current_scene_info=null;
		isLoadNullScene=true;
		Application.LoadLevel("Null");

	}
	
	/// <summary>
	/// This also fires for the target scene loaded by the coroutine, but the flag is already false
	/// by then, so the coroutine starts only once.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if(isLoadNullScene)
		{
			isLoadNullScene=false;
			StartCoroutine(LoadSceneFromWWW());
		}
	}

	//进入游戏有一个轮询的GUI.
	IEnumerator LoadSceneFromWWW()
	{
		if (Config.EXTERNAL_RES)
		{
			var url = "file://" + Resource.SCENE_DIR + SceneManager.sceneCore.strResources;

			WWW www = new WWW(url);
			yield return www;
			if (www.error == null)
			{
				AssetBundle ab = www.assetBundle;
				if(ab == null)
				{
					Debuger.LogError("场景加载出错 : " + SceneManager.sceneCore.strResources);
				}
				else
				{
					// The bundle is unloaded with false after the level finishes, which frees the
					// bundle while keeping the objects already loaded from it.
					async_operation = Application.LoadLevelAsync(SceneManager.sceneCore.strResources);
					yield return async_operation;
					
					if (ab != null)
						ab.Unload(false);
				}
			}
			else 
			{
				Debuger.LogError(www.error);
			}

			url = null;
			www.Dispose();
			www = null;
		}
		else
		{
			var url = Resource.SCENE_DIR + SceneManager.sceneCore.strResources;
			TextAsset data = Resources.Load(url, typeof(TextAsset)) as TextAsset;
			if (data != null)
			{
				// In this branch the bundle bytes come from a TextAsset in Resources, and the
				// asset is released as soon as the bundle has been created.
				AssetBundleCreateRequest abRequest = AssetBundle.CreateFromMemory(data.bytes);
				yield return abRequest;
				Resources.UnloadAsset(data);
				data = null;
				AssetBundle ab = abRequest.assetBundle;
				if (ab != null)
				{
					async_operation = Application.LoadLevelAsync(SceneManager.sceneCore.strResources);
					yield return async_operation;
					
					if (ab != null)
						ab.Unload(false);
				}
				else
				{
					Debuger.LogError("场景加载出错 : " + SceneManager.sceneCore.strResources);
				}
			}
			data = null;
		}
		
		// The main scene, and any scene without a SceneInfo, finishes at once; otherwise SetScene
		// loads the area and the OnSceneLoadDone event finishes it later.
		if(SceneManager.sceneCore.iBaseId!=ChooseFubenGUI.iMainScene)
		{
			current_scene_info=(SceneInfo)FindObjectOfType(typeof(SceneInfo));	
			if(current_scene_info)
			{
				current_scene_info.SetScene(SceneManager.sceneCore.bornPos,SceneLoadMode.BaseArea,150);
			}
			else
			{
				OnSceneWasLoaded();
			}
		}
		else
		{
			OnSceneWasLoaded();
		}
	}

	/// <summary>
	/// Ends a scene load: the camera is fetched again for the new scene, the loading screen is
	/// turned off, and in a stage the fight GUI is opened.
	/// </summary>
	void OnSceneWasLoaded()
	{
		sceneManager.GetCamera();
		
		RenderSettings.ambientLight=Color.white;

		sceneManager.SetLoadingScene(false);
		sceneManager.FinishLoadBaseScene=true;
		if(PlayerManager.IsInFuben)
		{
			fightGUI.Open();
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		// On pausing during a stage with no other GUI open and no guide running, a pause screen is
		// opened so play does not resume on its own.
		if(pause)
		{
			if(PlayerManager.IsInFuben && !guiManager.IsHaveOpenGUI() && !myGuideManager.IsGuiding)
			{
                guiManager.OpenGUI(new PauseGUI());
			}

			time = System.DateTime.Now;
		}

		// Player data is saved both when the app pauses and when it resumes.
		if(playerManager!=null)
			playerManager.SaveAllPlayerData();

		Debuger.LogError(" -------OnApplicationPause----------");
	}
	
	void OnApplicationQuit()
	{
		
		// Reports session length in whole seconds: 3600.7 seconds since startup minus a startTime
		// of 0.5 gives 3600.
		netManager.A_SL(NetManager.LogType.ONLINE_TIME,(int)(Time.realtimeSinceStartup-startTime),1,1,string.Empty);

		if(playerManager!=null)
			playerManager.SaveAllPlayerData();

		CommonStyle.Load(false);

		Statistics.OnEnd();
		
		Debuger.LogError(" -------OnApplicationQuit-----------");
	}
	

	
	//华为SDK 线程回调消息
	public void DeviceCallback(string info)
	{
		Debuger.Log("DeviceCallback=" + info);	
		// Expects exactly three fields, as in "12:pay:ok"; any other field count is ignored. For a
		// successful payment the first field must parse as an int store id, or int.Parse throws.
		string[] strInfo = info.Split(':');
		if(strInfo!=null && strInfo.Length==3)
		{
			Debuger.Log("s1=" + strInfo[0]);
			Debuger.Log("s2=" + strInfo[1]);
			Debuger.Log("s3=" + strInfo[2]);	
			
			if(strInfo[1].Equals("init"))
			{
				if(strInfo[2].Equals("fail"))
				{
					guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买初始化失败！"),null));
				}	
				else
				{
					hadInitSDK = true;
				}
			}
			else if(strInfo[1].Equals("pay"))
			{
				if(strInfo[2].Equals("ok"))
				{
					int id = int.Parse(strInfo[0]);
					StoreData sd = StoreManager.GetStoreById(id);
					if(sd != null)
					{
						StoreManager.FinishBuyStore(sd ,1);
					}	
					playerManager.SaveAllPlayerData();
					
					guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买成功！"),null));
				}
				else if(strInfo[2].Equals("fail"))
				{
					// A failed payment carries no usable id, so the store id of the current
					// purchase is used instead.
					StoreData sd = StoreManager.GetStoreById(StoreManager.CurrBuyStoreId);
					if(sd != null)
					{
						StoreManager.FailedBuyStore(sd);
					}	

					guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买失败！"),null));
				}
				else if(strInfo[2].Equals("notfinish"))
				{
					guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买还在处理中，请稍后！"),null));
				}
				else if(strInfo[2].Equals("cancel"))
				{
					guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买取消了！"),null));
				}
			}
			else if(strInfo[1].Equals("exit"))
			{
				// "true" shows the exit question once; any other value quits at once.
				if(strInfo[2].Equals("true"))
				{
					if(!ExitGameGUI.ShowExitQuestion)
					{
						ExitGameGUI.ShowExitQuestion = true;
					}
				}
				else
				{
					Control.QuitGame();
				}
			}
		}	
	}

	//华为SDK 线程回调消息
	public void DeviceCallback_HW(string info)
	{
		Debuger.Log("DeviceCallback_HW=" + info);
		
		// Expects "kind#code#payload" with exactly three parts; for "pay" and "queryPayment" the
		// payload is the order uuid and the code a numeric result.
		string[] strs = info.Split('#');
		if(strs != null && strs.Length == 3)
		{
			switch(strs[0])
			{
				case "init":
					if(strs[1] == "0")
					{
						DeviceInterface.GetSkuDetails();
					Debuger.Log(string.Format("init : {0}",strs[2]));
						hadInitSDK = true;
					}
					else
					{
						ShowInfoGUI showErrorGUI=new ShowInfoGUI(null,S._("支付系统初始化失败,将无法购买商品!请确保网络正常后重试!"),string.Empty);
						guiManager.OpenGUI(showErrorGUI);				
					}
					break;
				case "pay":
					if(strs[2] != string.Empty)
					{
						StoreData sd = StoreManager.GetStoreByUuid(strs[2]); 
						// A non-numeric code makes int.Parse throw. Codes 0 to -3 each open a
						// message, and unknown codes only mark the store as failed. Every code
						// ends with DelQueryPayment(uuid, false).
						switch(int.Parse(strs[1]))
						{
							case 0://成功	
								if(sd != null)
								{
									StoreManager.FinishBuyStore(sd ,1);
								}	
								playerManager.SaveAllPlayerData();
								
								guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买成功！"),null));
								break;
							case -1://支付错误
								if(sd != null)
								{
									StoreManager.FailedBuyStore(sd);
								}	

								guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买失败！"),null));
								break;
							case -2://用户中途取消
								if(sd != null)
								{
									StoreManager.FailedBuyStore(sd);
								}	
							
								guiManager.OpenGUI(new ShowInfoGUI(true,S._("购买取消了！"),null));
								break;
							case -3://其他原因
								if(sd != null)
								{
									StoreManager.FailedBuyStore(sd);
								}	

								guiManager.OpenGUI(new ShowInfoGUI(true,S._("其它错误！请稍后重试!"),null));
								break;
							default:
								if(sd != null)
								{
									StoreManager.FailedBuyStore(sd);
								}	
								break;
						}
						StoreManager.DelQueryPayment(strs[2],false);														
					}
					break;
				case "queryPayment":
					if(strs[2] != string.Empty)
					{
						StoreData sd = StoreManager.GetStoreByUuid(strs[2]); 
						// Unlike "pay", this path opens no message. Codes -4 and -5, and any code
						// without a case, skip DelQueryPayment, so that uuid's query entry is not
						// deleted here.
						switch(int.Parse(strs[1]))
						{
							case 0://成功
								if(sd != null)
								{
									StoreManager.FinishBuyStore(sd ,1);
								}	
								playerManager.SaveAllPlayerData();
								StoreManager.DelQueryPayment(strs[2],true);														
								Debuger.Log("queryPayment result=0 " + strs[2]);
								break;
							case -1://支付错误
								StoreManager.DelQueryPayment(strs[2],true);														
								Debuger.Log("queryPayment result=-1 " + strs[2]);
								break;
							case -2://用户中途取消
								StoreManager.DelQueryPayment(strs[2],true);														
								Debuger.Log("queryPayment result=-2 " + strs[2]);
								break;
							case -3://其他原因
								StoreManager.DelQueryPayment(strs[2],true);														
								Debuger.Log("queryPayment result=-3 " + strs[2]);
								break;
							case -4://用户信息出错
								break;
							case -5://订单信息出错	
								break;
						}
					}
					break;
				case "log":
					Debuger.Log(strs[2]);
				break;
				case "exit":
				// Code "0" quits at once; any other code shows the exit question.
				if(strs[1] == "0")
				{
					Control.QuitGame();
				}
				else
				{
					if(!ExitGameGUI.ShowExitQuestion)
					{
						ExitGameGUI.ShowExitQuestion = true;
					}
				}
				break;
				case "skudetail":
					int ret = int.Parse(strs[1]);
					if(ret == 0)
					{
						// The payload is read as "storeId,price": "5,$0.99" sets store 5's shown
						// price to "$0.99". Extra fields are ignored, and a non-numeric id throws
						// in int.Parse.
						string[] strResult = strs[2].Split(',');
						if(strResult != null && strResult.Length >= 2)
						{
                            StoreManager.SetStoreShowPrice(int.Parse(strResult[0]), strResult[1]);
						}
					}
					else
					{
					Debuger.Log(string.Format("getSkudetail : {0}",strs[2]));
					}
					break;
			}			
		}
	}
}
