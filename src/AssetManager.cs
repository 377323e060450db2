/*
 * Loads asset bundles by name through a queue that Update drains once per frame, caches them, and
 * drives character creation from three queues of born requests. LoadAsset builds each request's
 * path and enqueues it. Update serves cached or already-failed names at once, then starts the Load
 * coroutine for the first name that needs loading, and doing_event holds further dequeuing until
 * that coroutine ends. Once the base scene has finished loading, Update serves the local-player
 * queue, then the first-born queue, then the actor queue through the static CharacterDownloader.
 * The downloader sends element, base-model and animation requests back through the same asset
 * queue, reports IsDone when its static caches hold them, then builds the character by merging
 * skin elements into one mesh and hanging the other elements under named bones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

/// <summary>
/// 资源管理类
/// 1.外部资源目录	(开发使用)
/// 2.打包内部资源路径	(程序发布使用)
/// </summary>
public class AssetManager : MonoBehaviour {	
	/// <summary>
	/// Searched in list order by GetAssetPath. The first directory holding a match wins.
	/// </summary>
	public List<string> asset_dirs = new List<string>();
	
	List<string> file_pool = new List<string>();
	
	/// <summary>
	/// Loaded assets keyed by asset name. Update checks it before loading anything, each request it
	/// serves adds one to reference_count, and UnLoadAsset takes one away.
	/// </summary>
	Dictionary<string,Asset> asset_cache = new Dictionary<string, Asset>();		
	/// <summary>
	/// Names that failed once. Later requests for the same name fail at once in Update and are not
	/// retried. Because only one load runs at a time, a name is already listed here before the next
	/// request for it is dequeued.
	/// </summary>
	List<string> failed_asset = new List<string>();
	/// <summary>
	/// FIFO of pending requests. LoadAsset fills it and only Update consumes it.
	/// </summary>
	Queue<IAssetEvent> event_list = new Queue<IAssetEvent>();
	/// <summary>
	/// Has priority over the other two born queues. While it is non-empty, Update serves nothing
	/// else.
	/// </summary>
	Queue<BornSync> localPlayerBornQueue = new Queue<BornSync>();  //角色创建的请求队列，
	/// <summary>
	/// Served only after isLocalPlayerLoaded is set. Draining it is what ends scene loading.
	/// </summary>
	Queue<BornSync> firstBornQueue = new Queue<BornSync>();  //首次出生队列，
	Queue<BornSync> actorBornQueue = new Queue<BornSync>();   //怪物出生队列
	
	/// <summary>
	/// The three visual-kit lists group each loaded name once by its file_type. Of the three,
	/// FreeAssetLoad reads only sceneVisualKit.
	/// </summary>
	List<string> commonVisualKit = new List<string>();    //CommonSceneAssetBundle 九州城资源、角色资源、商城资源、世界地图资源、方言资源
	List<string> sceneVisualKit = new List<string>();    //SceneAssetBundle
	List<string> personalVisualKit = new List<string>();	//PersonAssetBundle
	/// <summary>
	/// Set by FinishLoadLocalPlayer and cleared by FreeAssetLoad. It gates the first-born queue in
	/// Update.
	/// </summary>
	public bool isLocalPlayerLoaded = false;				//角色是否已经创建完成
	public bool isFinishLoadFirstBorn = false;			//首次出生的怪物资源已经加载完成
	
	/// <summary>
	/// Prefixed to FullPath when Config.EXTERNAL_RES selects WWW loading.
	/// </summary>
	public const string url_head = "file://";
	
	/// <summary>
	/// Non-null for the whole run of one Load coroutine. It limits loading to one bundle at a time.
	/// </summary>
	IAssetEvent doing_event = null;				//当前请求队列
	
	/// <summary>
	/// Shared by every AssetManager and created anew by each constructor. All born queues go
	/// through this single downloader, so only one character download is tracked at a time.
	/// </summary>
	public static CharacterDownloader characterDownloader = null;
	
	/// <summary>
	/// Unity builds MonoBehaviours itself. Whichever instance is constructed last becomes the
	/// static instance.
	/// </summary>
	public AssetManager(){
		instance = this;
		characterDownloader = new CharacterDownloader();
	}
	
	static AssetManager instance = null;
	
	/// <summary>
	/// Returns null until an AssetManager has been constructed.
	/// </summary>
	public static AssetManager Instance{
		get{ return AssetManager.instance; }
	}
	
	//增加资源到缓冲池
	public void AddAssetToCache(Asset asset)
	{
        // Replaces an existing entry in place, because Dictionary.Add would throw on a duplicate
        // key.
        if (asset_cache.ContainsKey(asset.asset_name))
        {
            asset_cache[asset.asset_name] = asset;
            return;
        }
        asset_cache.Add(asset.asset_name, asset);
	}
	
    //设置资源目录
    public void SetAssetDir()
    {
        // Queues a load of the shared scene bundle under Resource.SCENE_DIR. It does not change
        // asset_dirs.
        LoadAsset(new SceneSharedAssetEvent("SharedSceneAssetBundle"), Resource.SCENE_DIR);
    }
    
    //删除资源目录
    public void RemoveAssetDir(string dir) {
        // Removes only the first matching entry and does nothing if the directory is absent.
        asset_dirs.Remove (dir);
    }
    
    //获取资源路径
    public string GetAssetPath(string asset_name) {
        // asset_name is passed as a Directory.GetFiles search pattern, so wildcards apply and
        // subdirectories are searched. The result is the first file found in the first directory
        // with any match. An empty list or no match gives null, and exceptions from GetFiles reach
        // the caller.
        for (int i = 0;i < asset_dirs.Count; ++i) {					
            string[] files =  System.IO.Directory.GetFiles (asset_dirs[i] , asset_name , System.IO.SearchOption.AllDirectories);
            if (files.Length > 0) {
                return files[0];
            }	
        }
        return null;
    }
    /// <summary>
    /// 资源管理类的生命周期
    /// 角色资源加载流程：
    /// 1资源加载类的最新队列为：   AssetBundle是打包好的资源包，TestObject是unity5新生成东西（不用管具体是什么东西，即所需资源即可）
    /// 2.初始化基础场景后，根据edit的值选择加载怎么样角色资源
    /// 3A、如果edit为false，则加载基本角色的动作和模型后再由LocalPlayer的初始化方法加载衣服等
    /// 3B、如果edit为true，则加不加载任何内容，调用LocalPlayer的方法后在LocalPlayer的初始化方法里边加载模型、衣服、动作等
    /// </summary>
    void Update()
    {
        // Nothing runs until a scene manager exists, not even the asset queue.
        if (Control.sceneManager == null)
        {
            return;
        }
		// A load is still in flight, so every queued request waits for a later frame.
		if(doing_event != null)														//如果有请求队列，则返回
			return;
		// Serves requests in the same frame until one needs real loading. Example: queue [A
		// cached, B failed, C new, D cached] serves A, fails B, starts C and stops, so D waits
		// until C's coroutine has cleared doing_event.
		while(event_list.Count > 0){											//到此表示没有请求队列，则获取请求事件，1player_condition   2LoadPrefab     3ActionBuilder
            IAssetEvent e = event_list.Dequeue();
			if(asset_cache.ContainsKey(e.AssetName)){							//如果资源集合里有该请求的资产，则
				Asset a = asset_cache[e.AssetName];
                // Hands the request the cached asset's location and path, not the path AddAssetReq
                // built for this request.
                e.LoacationDir = a.location_dir;
                e.FullPath = a.full_path;//不带后缀的文件名
				e.OnAssetLoad(a);											//以前的异步加载现改成同步加载，则为执行ActionBuilder类里OnAssetLoad(Asset asset)方法，
				// Each served request adds one reference, so UnLoadAsset must be called once per
				// successful load before the asset can be released.
				a.reference_count ++;											//ActionBuilder类的引用自加
			}else if(failed_asset.Contains(e.AssetName)) {						//否则如果失败的下载资产集合里包含该请求的资产
				e.OnAssetLoadFailed(S._("资源不存在"));						//则执行ActionBuilder类的加载失败的方法（只死打印）
			}else{
				// StartCoroutine runs Load up to its first yield, and Load sets doing_event before
				// that. The break keeps this frame from starting a second load.
				StartCoroutine(Load(e));											//否则开启协同，以后新加载的资源都走这里（开启协同后会使代码继续向下执行）
                break;
			}
		}

        // The asset queue above keeps running before this point. Only the born queues wait for the
        // base scene.
        if (!Control.sceneManager.FinishLoadBaseScene)
        {
            return;
        }

        #region 角色资源下载 

        // Returning here means the first-born and actor queues get no service in any frame in
        // which this queue is non-empty.
        if (localPlayerBornQueue.Count > 0)
        {
            LoadCharacterBornQueue(localPlayerBornQueue);
            return;
        }

        // FinishLoadLocalPlayer ends scene loading itself when this queue is already empty.
        // Otherwise the drain below does it, so exactly one of the two paths calls
        // FinishSceneLoad.
        if (isLocalPlayerLoaded && firstBornQueue.Count > 0)
        {
            LoadCharacterBornQueue(firstBornQueue);
            if (firstBornQueue.Count <= 0)
            {
                isFinishLoadFirstBorn = true;                                              //首次出生的怪物资源已经加载完成
                Control.sceneManager.FinishSceneLoad();
            }
            return;
        }

        // Runs every frame in which the higher-priority queues are empty or still gated.
        if (actorBornQueue.Count > 0)
        {
            LoadCharacterBornQueue(actorBornQueue);													//否则获取出生的Actor队列并创建
        }
        #endregion
    }

    /// <summary>
    /// Works on the queue head across several frames. The first visit (isload false) sends download
    /// requests and marks the item. Later visits poll IsDone, then dequeue and either drop the
    /// prepared configuration or instantiate the character for OnCharacterLoad. Callers guarantee
    /// the queue is non-empty.
    /// </summary>
    void LoadCharacterBornQueue(Queue<BornSync> bornQueue)
    {
        
        BornSync sync = bornQueue.Peek();	
        if (!sync.isload)											//如果队列头的Actor不可用
        {
            // Two MilitaryBornSync cases finish with no download. Data for the local player is
            // copied onto PlayerManager.playerState, and a real id that DomeSceneCore already
            // knows is dropped.
            if (sync is MilitaryBornSync)
            {
               
                MilitaryBornSync msync = (MilitaryBornSync)sync;												//如果的确是MilitaryBornSync
                if (msync != null && msync.isSetLocalPlayerData && msync.iRealId == SceneManager.sceneCore.LocalPlayerId)		//如果保存的主角数据部位空，而且MilitaryBornSync里的RealId等于主角的Id，即如果是主角
                {
                    MilitaryBornSync.SetUnitData(ref PlayerManager.playerState, msync);				//出生的Actor不到主角时，不作为主角处理，并把MilitaryBornSync里的数据设置到主角身上，并把主角数据放在PlayerMGR里
                    PlayerManager.playerState.ModifyComponent();
                    bornQueue.Dequeue();																	//删除首个未加载的Actor
                    return;
                }
                else if (ComponentEngine.DomeSceneCore.Instance.HadExistRealId(sync.iRealId))
                {
                    bornQueue.Dequeue();//非5310事件或者设置过附属主角数据。删除该事件，退出向下的方法，并回到Update方法内，到此完成角色赋值和创建角色队列剔除已创建角色
                    return;
                }
            }
            // ModifyElementsSync only swaps elements on an existing character. Every other sync
            // downloads base model, animations and elements.
            bool b = false;
            if (sync is ModifyElementsSync)				//如果MilitaryBornSync里边的内容和所需内容的类一致，主角创建完成前边那几个if不会被执行
            {
                b = characterDownloader.DownloadElements(sync.elements);
            }
            else
            {
                b = characterDownloader.DownloadCharacter(sync.strModelName, sync.strAnimations, sync.elements, sync.bornPos);//加载角色模型、衣服、动作等，第一次时内容部位空就不执行
            }
            // false comes from DownloadCharacter when the model name is null, empty or "-1". The
            // item is then dropped without waiting. DownloadElements always returns true.
            if (!b)
            {
                bornQueue.Dequeue();
            }
            sync.isload = true;																		//表示Actor已经加载完成资源，将其设置为可用的Actor
        }
        else if (characterDownloader.IsDone())														//如果Actor已经加载完成，则出队，根据sync判空，执行OnCharacterLoad()方法，否则执行FreeCurrLoadConfiguration()方法
        {
            bornQueue.Dequeue();																	//
            // A preload item only fills the static caches. Freeing the current configuration makes
            // sure nothing is instantiated for it.
            if (sync.isPreLoadAsset)
            {
                characterDownloader.FreeCurrLoadConfiguration();
            }
            else
            {
                // The created character goes to the sync. GetCurrCharacterObject returns null when
                // no base model is pending.
                sync.OnCharacterLoad(characterDownloader.GetCurrCharacterObject(sync.iRealId));
            }
        }
     }
    //加载资源
    IEnumerator Load(IAssetEvent asset_req){
		// Set before the first yield so that Update, in the frame that started this coroutine,
		// already sees the manager as busy.
		doing_event = asset_req;																		//当前正在加载资源 ,IAssetEvent接口类
		AssetBundle asset_bundle = null;
		
		if(Config.EXTERNAL_RES){																		//如果加载外部资源
			string path;
				
			path = url_head + asset_req.FullPath;
			
			WWW www = new WWW(path);																	//使用www加载，FullPath是当前版本下  放赛联网界面内存（内存中的东西当游戏切入后台后这些都会没有）
			yield return www;																		//yield会使当前线程停下，直到www的操作完成才往下执行
			// A non-null error means the download failed. Recording the name makes later requests
			// for it fail at once in Update.
			if(www.error != null){
                string error = string.Format(S._("无法加载资源文件:{0}"), www.error);								//如果www.error不是null，则打印网络错误
                Debuger.LogError(error);
				asset_req.OnAssetLoadFailed(error);
				www.Dispose();
				www = null;
				failed_asset.Add(asset_req.AssetName);											//将加载失败的asset的名字
			}else{
				// assetBundle can be null when the data is not a bundle. FinishLoadAsset reports
				// that case as a failure.
				asset_bundle = www.assetBundle;																//如果网络没问题则将www的资源赋值给asset_bundle
				FinishLoadAsset(asset_req,asset_bundle);													//如果执行到此处则表示已经加载玩
				www.Dispose();
				www = null;
			}

		}else{																							//否则加载Resources里的assetbundle资源
			// Resources.Load takes the path inside a Resources folder without its extension. The
			// bundle's raw bytes are stored there as a TextAsset.
			TextAsset data = (TextAsset)Resources.Load(asset_req.FullPath,typeof(TextAsset));			//TextAsset(文本资源),data是Resources里的assetbundle资源
			
			if(data == null){
				Debuger.LogError("空资源=" + asset_req.FullPath);
				asset_req.OnAssetLoadFailed(S._("无法找到资源"));
				failed_asset.Add(asset_req.AssetName);
			}else{
				// CreateFromMemory decodes the bytes asynchronously. The yield resumes once the
				// bundle is ready or has failed.
				AssetBundleCreateRequest abRequest = AssetBundle.CreateFromMemory(data.bytes);				//创建AssetBundleCreateRequest类的实例，加载资源
				yield return abRequest;
				
				asset_bundle = abRequest.assetBundle;
				
				FinishLoadAsset(asset_req,asset_bundle);
			}
			
			// The raw bytes are released whether or not the bundle was created; a missing resource
			// has nothing to release.
			if(data != null){
				Resources.UnloadAsset(data);
			}
			data = null;
		}
		// Cleared at the end of every branch. Update can then dequeue again in a later frame.
		doing_event = null;
	}
	
	/// <summary>
	/// Turns a loaded bundle into a cached Asset with one reference, lets the request read from it,
	/// then unloads the bundle. A null bundle, or any exception, is reported to the request as a
	/// failure.
	/// </summary>
	void FinishLoadAsset(IAssetEvent asset_req,AssetBundle asset_bundle){
		try{
			// UnityEngine.Object converts to false when null or destroyed.
			if(asset_bundle){
				Asset asset = new Asset();
				asset.asset_name = asset_req.AssetName;
				asset.location_dir = asset_req.LoacationDir;															//包名
				asset.full_path = asset_req.FullPath;																	//加载来源及路径
				asset.assset_bundle = asset_bundle;																	//不同的资源类。
				asset.main_asset = asset_bundle.mainAsset;															//support_Main
				// Add throws if the name is already cached. The catch below then reports the
				// request as failed.
				asset_cache.Add(asset_req.AssetName,asset);
				// Called while the bundle is still loaded, because OnAssetLoad implementations
				// call Load and LoadAll on it. After Unload those calls would find nothing.
				asset_req.OnAssetLoad(asset);																		//
				
				asset.reference_count ++;
                // Unload(false) frees the bundle itself but keeps objects already loaded from it,
                // such as main_asset, alive.
                asset_bundle.Unload(false);
				StatiusAssetType(asset_req.AssetName, asset_req.file_type);
			}else{
				string error = string.Format(S._("无法加载资源文件:{0}"),asset_req.AssetName);
				Debuger.LogError(error);
				asset_req.OnAssetLoadFailed(error);
				failed_asset.Add(asset_req.AssetName);
			}
		}catch (System.Exception ex){
			Debuger.LogError("++++++++++++++++++    " + ex.Message);
			if(asset_bundle){
				asset_bundle.Unload(false);
			}
            asset_req.OnAssetLoadFailed(ex.Message);
		}
	}
	/// <summary>
	/// Records the name once in the list for its type. Types outside these three cases are not
	/// recorded.
	/// </summary>
	void StatiusAssetType(string assetName, EAssetType file_type)
	{
		switch(file_type)
		{
		case EAssetType.ENormal:
		{
			if (!this.sceneVisualKit.Contains(assetName))
			{
				this.sceneVisualKit.Add(assetName);
			}
			break;
		}
		case EAssetType.ECommon:
		{
			if (!this.commonVisualKit.Contains(assetName))
			{
				this.commonVisualKit.Add(assetName);
			}
			break;
		}
		case EAssetType.EPersonal:
		{
			if (!this.personalVisualKit.Contains(assetName))
			{
				this.personalVisualKit.Add(assetName);
			}
			break;
		}
		}
	}
    //加载，增加资源请求
    bool AddAssetReq(ref IAssetEvent asset_req, Queue<IAssetEvent> target_list, string target_dir = null)
    {
        // Example: target_dir Resource.S_DIR + "a/" and AssetName "m01" give Resource.S_DIR +
        // "a/m01".
        asset_req.FullPath = target_dir + asset_req.AssetName;
        if (target_list != null)
        {
            target_list.Enqueue(asset_req);
        }
		return true;
	}
    /// <summary>
    /// Returns false only for a null or empty name. true means queued, not loaded: the result
    /// arrives later through OnAssetLoad or OnAssetLoadFailed.
    /// </summary>
    public bool LoadAsset(IAssetEvent asset_req, string target_dir = null)
    {
		if(asset_req.AssetName == null || asset_req.AssetName.Length == 0){
			return false;
		}
        return AddAssetReq(ref asset_req, this.event_list, target_dir);
    }

    /// <summary>
    /// Drops one reference. The asset is released only when it is not resident, no references
    /// remain and main_asset is still alive. Example: one load plus two cache hits give a count of
    /// 3, so three calls are needed. Returns true whenever the name is cached, whether or not it
    /// was released.
    /// </summary>
    public bool UnLoadAsset(string asset_name , bool need_gc = false)				//卸载资源。参数name asset;   need_gc = 需要手动释放资源 
	{
		if(asset_cache.ContainsKey(asset_name)){										//如果缓冲池(asset_cache)里有该资源（asset_name）(假如存在资源，每次加载一个新资源前会将其前边的资源释放)
            Asset a = asset_cache[asset_name];
            a.reference_count--;
            if (!a.is_reside && a.reference_count <= 0 && a.main_asset)
            {
                // The true argument lets DestroyImmediate destroy an asset object, not just a
                // scene instance.
                DestroyImmediate(a.main_asset, true);
                Resources.UnloadAsset(a.assset_bundle);
                asset_cache.Remove(asset_name);
                // Optional full sweep: unloads assets that nothing references and forces a managed
                // garbage collection. Both are costly, so callers ask for it explicitly.
                if (need_gc)
                {
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
			}
			return true;
		}
		return false;																				//会走到这个地方
	}
	
	/// <summary>
	/// Ignored while local-player requests are pending. Callers must call it again after that queue
	/// drains.
	/// </summary>
	public void FinishLoadLocalPlayer (){
		if(localPlayerBornQueue.Count > 0)
			return;
		
		isLocalPlayerLoaded = true;																	//角色真的已经创建完成
		// With nothing waiting to be born first, scene loading finishes here. Otherwise Update
		// finishes it once the first-born queue drains.
		if(firstBornQueue.Count <= 0)																//如果首个出生队列为真，首次出生LocalMonster的等创建完成
		{
			isFinishLoadFirstBorn = true;															//首次出生的怪物资源已经加载完成
			Control.sceneManager.FinishSceneLoad();													//首次出生的角色资源已经加载完毕
		}
	}
	
	
	/// <summary>
	/// The three Set methods only enqueue. Update serves the queues in local-player, first-born,
	/// actor order.
	/// </summary>
	public void SetLocalPlayerAsset(BornSync asset_req){//角色队列的头部加一个调用的加载asset的东西
		localPlayerBornQueue.Enqueue(asset_req);

	}
	
	public void SetFirstBornAsset(BornSync asset_req)
	{
		firstBornQueue.Enqueue(asset_req);
	}
	
	public void SetActorBornAsset(BornSync asset_req){
		actorBornQueue.Enqueue(asset_req);
	}
	
	
	/// <summary>
	/// Clears only the actor queue. It then destroys every cached scene-kit asset, ignoring
	/// reference counts and is_reside, and resets both loading flags. Names stay in sceneVisualKit,
	/// and the ContainsKey check skips those already removed.
	/// </summary>
	public void FreeAssetLoad()
	{
		actorBornQueue.Clear();
		
		foreach(string _asset in sceneVisualKit)
		{
			if(asset_cache.ContainsKey(_asset))
			{
				DestroyImmediate(asset_cache[_asset].main_asset, true);

				Resources.UnloadAsset(asset_cache[_asset].assset_bundle);
				asset_cache.Remove(_asset);
			}
		}
		
		isFinishLoadFirstBorn = false;
		isLocalPlayerLoaded = false;
	}
	
	/// <summary>
	/// Drops pending born requests. A download the downloader has already started keeps its current
	/// state.
	/// </summary>
	public void ClearBornQueue()
	{
		localPlayerBornQueue.Clear();
		firstBornQueue.Clear();
		actorBornQueue.Clear();
	}
	/// <summary>
	/// Gets the object from asset bundle.根据prefab的名字，加载本地资源文件
	/// 参考请求本地按钮，用的是同样的方法
	/// </summary>
	/// <returns>The object from asset bundle.</returns>
	/// <param name="prefabName">Prefab name.</param>	
	public UnityEngine.Object GetObjectFromAssetBundle(string prefabName)
	{
		// Reads main_asset from the cache without changing reference_count. Null or empty names
		// and uncached names give null.
		if(prefabName==null || prefabName==string.Empty)
		{
			return null;
		}
		if (asset_cache.ContainsKey(prefabName)) {						//如果cache里包含模型（无动作、无服饰）
			return asset_cache[prefabName].main_asset;					//返回模型
		}
		return null;
	}
	
}

/// <summary>
/// 说明：暂时放在这里，后期脱离AssetManager，因为考虑外网服务器角色数据
/// 关于CharacterDownloader及其调用含义说明：
/// 1、主角信息
///		1.1、主角模型、动作、服饰资源下载：在Control.FinishLoadScene()方法中，调用UnifyResManager对应方法，进行对应人物数据的下载
///		1.2、主角被激活，真正完成模型、动作、服饰的加载：调用如下新增的初始化方法，调用LocalPlayerManager的DomeAwake()方法
///		——》调用到 LocalPlayer 的DomeAwake()方法
///		——》调用 InitRenderGameObject()：Vector3虚拟摄像机的位置，Vector3 dir虚拟摄像机位置偏离的角度~~~
///		——》状态设为 NormalState
///		1.3、主角指定按钮（或指定功能）更换服饰：
///		1.4、主角指定按钮（或指定功能）带翅膀飞行
///	2、远程怪物 
///		2.1、角色创建(怪物出生，怪物创建后附带角色模型、动作下载创建)
///		
/// </summary>
[System.Serializable]
public class ElementAsset
{
    /// <summary>
    /// Set on a placeholder after a failed load. IsDone then treats the element as resolved, while
    /// Generate and GenerateModel skip it.
    /// </summary>
    public bool NotFountAsset = false;
	public string strBlindName = null;
	/// <summary>
	/// For skin elements this is the "rendererobject" GameObject from the bundle. For other
	/// elements it is the bundle's main asset.
	/// </summary>
	public UnityEngine.Object rendererObject = null;
    public bool isSkinElement = true;
    /// <summary>
    /// Bone names for the element's mesh. Generate maps them, in this order, to transforms found
    /// under the character root.
    /// </summary>
    public string[] bonenames = null;
    /// <summary>
    /// Materials from the element's bundle keyed by object name. GetSkinnedMeshRenderer picks one
    /// of them by name.
    /// </summary>
    public Dictionary<string, Material> materials = null;

    public ElementAsset(bool skinElement = true) { isSkinElement = true; }

    /// <summary>
    /// 获得装备的模型
    /// </summary>
    /// <returns></returns>
    public GameObject GetElementModel()
    {
        // Returns a new instance each call. The caller parents it and owns it. The result is null
        // if rendererObject is not a GameObject.
        return UnityEngine.Object.Instantiate(rendererObject) as GameObject;
    }
	/// <summary>
	/// 获得装备的网格渲染器
	/// </summary>
	/// <returns></returns>
	public SkinnedMeshRenderer GetSkinnedMeshRenderer(string material)
	{
        // Each call instantiates a fresh copy of the element. Generate takes its mesh and
        // materials and then destroys the copy.
        GameObject _go = null;
        try
        {
            _go = UnityEngine.Object.Instantiate(rendererObject) as GameObject;
            // A material name missing from the dictionary throws; it is logged, the instance is
            // destroyed and null is returned, which Generate skips.
            _go.renderer.material = materials[material];
            return _go.renderer as SkinnedMeshRenderer;
        }
        catch (System.Exception)
        {
            Debuger.LogError("   material=  " + material);
            UnityEngine.Object.Destroy(_go);
        }
        return null;
	}

    /// <summary>
    /// 获得骨骼名称
    /// </summary>
    /// <returns></returns>
    public string[] GetBoneNames()
    {
        return bonenames;
    }
}

[System.Serializable]
public class CharacterElement        //角色类
{
	/// <summary>
	/// These codes are the category keys of a configuration dictionary, so each character holds at
	/// most one element per category.
	/// </summary>
	public const string ELEMENT_TOUBU = "tb";      	//头部到头，FINDCONFING用到这个属性
	public const string ELEMENT_YIFU  = "yf";		//衣服
	public const string ELEMENT_WUQI  = "wq";		//武器
	public const string ELEMENT_CIBANG = "cb";		//翅膀
    public const string ELEMENT_XIANGYUN = "xy";		//像云

    public bool isSkinElement = true;
    public bool NotFoundAsset = false;
	public string strCategory; 	 //tb
	public string strMaterialName;       //具体的patch tb_lc_01 , tb_lc_02# JSON.XML
    public string strAssetBundleName;     //a1/tb_fs/skinbody_tb_fs_00  tb_fs/xzdj_tb_fs_01
	public string strBlindName = null;	//yf  tb/skinbody_tb_fs_00/body/spine/neck/hair
    public string strOldAsset = null;
	public Color rimColor;							//边缘颜色

    /// <summary>
    /// Categories listed here are not merged into the body mesh. They are instantiated as separate
    /// models under a named bone.
    /// </summary>
    public static List<string> notSkinElement = new List<string>()    //可通过传入的patch(如 tb_fs_0_val_skin)判断是否在这个范围内
        { "cb", "xy" };
    
    /// <summary>
    /// This order fixes the positions GetElementCategory maps, 1 through 5.
    /// </summary>
    public static string[] AllSkinElement = { ELEMENT_TOUBU, ELEMENT_YIFU, ELEMENT_XIANGYUN, ELEMENT_WUQI, ELEMENT_CIBANG };

    /// <param name="category">角色类型 对应 身体部位，如头部   [tb, yf, wq]</param>
    /// <param name="material"></param>
    /// <param name="bundle"></param>
	public CharacterElement(string category, string material, string bundle)
	{
        // Derived only from the category, so Clone and ModifyCharacterElement get it recomputed
        // rather than copied.
        isSkinElement = !notSkinElement.Contains(category);
		strCategory = category;
		strMaterialName = material;
		strAssetBundleName = bundle;
	}
    /// <summary>
    /// 获得某个部位的名称
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static string GetElementCategory(int pos)
    {
        // pos is 1-based. 1 gives "tb", 5 gives "cb", and 0 or 6 fall outside and give "all".
        pos--;
        if (pos < 0 || pos >= AllSkinElement.Length) return "all";
        return AllSkinElement[pos];
    }
    /// <summary>
    /// Copies every field but isSkinElement, which the constructor recomputes from the category. A
    /// null input gives null.
    /// </summary>
    public static CharacterElement Clone(CharacterElement element)
    {
        if (element == null) return null;
        return new CharacterElement(element.strCategory, element.strMaterialName, element.strAssetBundleName)
        {
            NotFoundAsset = element.NotFoundAsset,
            strBlindName = element.strBlindName,
            strOldAsset = element.strOldAsset,
            rimColor = element.rimColor
        };
    }
}
/// <summary>
/// 角色下载器(下载角色模型、方法及其装备的模型)
/// </summary>
public class CharacterDownloader 
{
    /// <summary>
    /// 角色基础数据
    /// </summary>
    static Dictionary<string, UnityEngine.Object> characterBase = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// 角色动作数据
    /// </summary>
    static Dictionary<string, UnityEngine.Object[]> characterAnimation = new Dictionary<string, UnityEngine.Object[]>();
    /// <summary>
    /// 角色装备数据（每个装备具体的模型、动作）
    /// </summary>
    //s1.dome.people.a000,s2.dome.people.a001,s3.dome.people.a002
    static Dictionary<string, ElementAsset> characterElementAssets = new Dictionary<string, ElementAsset>();

    /// <summary>
    /// Where GetCurrCharacterObject places the instance. Each DownloadCharacter call sets it; the
    /// default is the origin.
    /// </summary>
    Vector3 bornPos;   //定义出生位置，以便加载完后的角色在指定位置出现
    Vector3 bornDir;

    private GameObject instGameObject = null;	//实例化后的对象GameObject
    
    /// <summary>
    /// Name of the base model waiting to be built. Empty means nothing is pending, which IsDone
    /// counts as done and GetCurrCharacterObject answers with null.
    /// </summary>
    string currentCharacterBase = string.Empty;																// 将角色动作名字list加到了一起，就是下边显示的那一堆换角色可以看到

    /// <summary>
    /// Every animation the current character needs, cached or not, so IsDone can check them all.
    /// </summary>
    List<string> currentCharacterAnimation = new List<string>();											// 当前角色内容获取并加入cache

    Dictionary<string, CharacterElement> currentConfiguration = new Dictionary<string, CharacterElement>();//

    /// <summary>
    /// Clears the static caches that all downloaders share. Assets held by AssetManager are not
    /// released.
    /// </summary>
    public void FreeData()
    {
        characterBase.Clear();
        characterAnimation.Clear();
        characterElementAssets.Clear();
    }
	/// <summary>
	/// Dropping the pending base makes CurrentCharacterBaseDone true and GetCurrCharacterObject
	/// return null.
	/// </summary>
	public void FreeCurrLoadConfiguration()//
	{
		currentCharacterBase = string.Empty;
        currentConfiguration = null;
	}
	//加载角色资源
    public bool DownloadCharacter(string baseModel, List<string> animations, Dictionary<string, CharacterElement> elements,Vector3 pos = new Vector3(),Vector3 dir = new Vector3())		//加载角色模型、衣服、动作等
	{
		if(baseModel == null || baseModel == string.Empty || baseModel == "-1")//将加载的模型置为空，返回无法加载
		{
			return false;
		}

        bool b = true;
        currentCharacterBase = baseModel;//角色的模型ID的字符串
        currentCharacterAnimation.Clear();

        bornPos = pos;																	//初始位置
        bornDir = dir;																	//初始方向
        currentConfiguration = elements;													//保存服饰
        #region "下载角色服饰部分"
        // Bundle names already cached are skipped, failed placeholders included. LoadAsset rejects
        // only empty names, and marking those NotFoundAsset keeps IsDone from waiting on them.
        if (currentConfiguration != null && currentConfiguration.Count > 0)					//如果有服饰则下载没下载的服饰
        {
            foreach (KeyValuePair<string, CharacterElement> kv in elements)						//获取衣服等信息
            {
                if (!characterElementAssets.ContainsKey(kv.Value.strAssetBundleName))			//characterElementAssets是Dictionary<string, ElementAsset>，如果缓存里没有角色装备的模型,装备.utils.PlayAniamtion(_root, _ani);
                {
                    string path = Resource.S_DIR + "a/";         									//如果执行到此处，则意味着此处只有角色的模型，没有角色的动作和衣服、武器等装备，要读取的装备数据，默认是去掉后缀的，存在SOA sharedfileset里
                    // Elements under the "xy" key come from a different subdirectory. All others
                    // share the "a/" directory with models and animations.
                    if (kv.Key == "xy") { path = Resource.S_DIR + "ef/sk/"; } //像云	
                    b = AssetManager.Instance.LoadAsset(new CharacterElementAssetRequest(kv.Value.strMaterialName, kv.Value.strAssetBundleName, kv.Value.isSkinElement), path);					//加载装备的资源
                    if (!b)
                    {
                        kv.Value.NotFoundAsset = true;											//如果装备无法获取，就设置属性NotFoundAsset = true
                    }
                }

            }
        }
        #endregion
		
		if(!characterBase.ContainsKey(currentCharacterBase)){									//如果CharacterBase里没有当前角色基本数据，则加载角色基本数据
			// The "null" model is served at once with an empty GameObject. Returning here leaves
			// currentCharacterAnimation empty, so no animations are awaited.
			if(currentCharacterBase == "null"){
				characterBase.Add("null", new GameObject());									
				return true;
			}	
			b = AssetManager.Instance.LoadAsset(new CharacterBaseAssetRequest(currentCharacterBase, currentCharacterBase),Resource.S_DIR + "a/");			//使用这个获得
			if(!b){
				return false;
			}
		}
		#region  "下载角色动作部分"
		// Each animation is listed even when cached, so IsDone checks the full set. Only missing
		// ones are queued.
		if(animations != null){
			foreach(string ani in animations){													//如果有动作则下载没下载的动作
				currentCharacterAnimation.Add(ani);												//将角色的动作加入cache
				
				if(!characterAnimation.ContainsKey(ani)){										//CharacterAnimation缓存中没有动作，则加载资源 
					b = AssetManager.Instance.LoadAsset(new CharacterAnimationAssetRequest(ani,ani),Resource.S_DIR + "a/");				//如果执行到此处，则角色只有基本数据，没有动作。。。。。。暂时显示一些动作，后期放云端
				}						
											
			}
		}
        #endregion
		return true;
	}
    /// <summary>
    /// 下载角色的
    /// </summary>
    /// <param name="elements"></param>
    /// <returns></returns>
    public bool DownloadElements(Dictionary<string, CharacterElement> elements)
    {
        currentConfiguration = elements;
        if (currentConfiguration != null && currentConfiguration.Count > 0)					//如果有服饰则下载没下载的服饰
        {
            foreach (KeyValuePair<string, CharacterElement> kv in elements)						//获取衣服等信息
            {
                if (!characterElementAssets.ContainsKey(kv.Value.strAssetBundleName))			//characterElementAssets是Dictionary<string, ElementAsset>，如果缓存里没有角色装备的模型
                {
                    string path = Resource.S_DIR + "a/";         									//如果执行到此处，则意味着此处只有角色的模型，没有角色的动作和衣服、武器等装备，要读取的装备数据，默认是去掉后缀的，存在SOA sharedfileset里
                    if (kv.Key == "xy") { path = Resource.S_DIR + "ef/sk/"; } //像云
                    if (!AssetManager.Instance.LoadAsset(new CharacterElementAssetRequest(kv.Value.strMaterialName, kv.Value.strAssetBundleName, kv.Value.isSkinElement), path))					//加载装备的资源
                    {
                        kv.Value.NotFoundAsset = true;											//如果装备无法获取，就设置属性NotFoundAsset = true
                    }
                }

            }return true;
        }
        return true;
    }

    //加载角色预设置资源完成调用
    public Boolean IsDone()																		//
    {
        if (!CurrentCharacterBaseDone)															//如果当前角色的基本数据没被加载，则不完成
        {
            return false;
        }
        if (!CurrentCharacterAnimationDone)														//当前角色动作缓存为空，则不完成
        {
            return false;
        }
        if (currentConfiguration != null && currentConfiguration.Count > 0)						//其它情况为完成
        {
            foreach (CharacterElement element in currentConfiguration.Values)					//遍历装备（服饰）
            {
                if (!element.NotFoundAsset && !characterElementAssets.ContainsKey(element.strAssetBundleName))	//如果装备里有的以前没保存过资源，则返回false
                {
                    return false;
                }
            }
        }
        return true;
    }
    
    private bool CurrentCharacterBaseDone																			//当前角色的基本数据是否下载
    {
        get
        {
            if (currentCharacterBase == null || currentCharacterBase == string.Empty)										//如果当前角色ID字符串为空，则默认完成
                return true;
            if (characterBase.ContainsKey(currentCharacterBase))														//否则如果CharacterBase含有当前角色基本数据信息，则完成	
                return true;
            return false;																							//基础数据里不包含角色bundle资源则返回判断是否包含当前角色bundle资源
        }
    }
    
    private bool CurrentCharacterAnimationDone																		//缓存里边的动作是否下载完成
    {
        get
        {
            if (currentCharacterAnimation == null || currentCharacterAnimation.Count == 0)							//如果当前角色动作集合为空，则视为完成
                return true;
            foreach (string ani in currentCharacterAnimation)														//遍历当前角色的动作集合
            {
                if (!characterAnimation.ContainsKey(ani))																//不包含动作，则返回不完成
                {
                    return false;
                }
            }
            return true;																							//角色下载、装备下载、动作下载完成，则角色下载完成；
        }
    }

    //实例化角色模型相关内容
    public GameObject GetCurrCharacterObject(int realId)												//
    {
        if (currentCharacterBase == null || currentCharacterBase == string.Empty)						//如果没拿到角色的模型则视为完成，不处理
        {
            currentConfiguration = null;
            return null;
        }
        
        GameObject inst = UnityEngine.Object.Instantiate(characterBase[currentCharacterBase], bornPos, Quaternion.Euler(bornDir)) as GameObject;		//将角色的模型实例化
        // An empty child named "xy" under the root. GetBonesName skips children with this name, so
        // it never becomes a bone of the merged mesh.
        GameObject wing = new GameObject("xy");
        wing.transform.parent = inst.transform;
        wing.transform.localPosition = Vector3.zero;
        wing.transform.localRotation = Quaternion.identity;
        SkinnedMeshRenderer r = inst.GetComponent<SkinnedMeshRenderer>();
        if (r != null)
        {
            // Keeps the skinned mesh updating while off screen.
            r.updateWhenOffscreen = true;
        }
        #region 穿衣方法
        //穿衣服方法，如注释掉，除了icon，衣服等不显示，其它显示
        Generate(inst, currentConfiguration);																	//把角色的衣服饰品下到角色身上
        Utils.PlayAniamtion(inst, "daiji1");
        if (currentConfiguration != null)																	//放翅膀
        {
            foreach (CharacterElement element in currentConfiguration.Values)								//从value(currentConfiguration)里获取CharacterElement，是除了衣服之外的装备会挂到特定的部位，
            {
                if (!element.isSkinElement)
                {
                    // A null unit makes GenerateModel play the animation on the root itself.
                    GenerateModel(null, inst, element);													//将角色获取翅膀实例化（增加自己）
                }
            }
        }
        #endregion
        currentCharacterBase = string.Empty;															//设置角色数据为空，属性元素为空，代表加载已经完成
        currentConfiguration = null;																	//第一次并没有调用 PlayerAwake  默认player_conditionDemo
        return inst;
    }

    #region 按照类别筛选服饰方法
    /// <summary>
    /// 複製配置
    /// </summary>
    public static void CopyCharacterElement(ref Dictionary<string, CharacterElement> configuration ,Dictionary<string, CharacterElement> target)
    {
        if (target == null) return;
        configuration.Clear();
        foreach (KeyValuePair<string, CharacterElement> kv in target)
        {
            configuration.Add(kv.Key, CharacterElement.Clone(kv.Value));
        }
    }

    //下载角色的装备
    public static void ChangeCharacterElement(ComponentEngine.DomeUnitCore unit, GameObject parent, Dictionary<string, CharacterElement> currentConfiguration, string category = "all")
    {
        if (parent == null) return;
        ModifyElementsSync asset_req = new ModifyElementsSync();
        asset_req.elements = currentConfiguration;
        asset_req.root = parent;
        asset_req.strCategory = category;
        asset_req.unit = unit;
        Control.assetManager.SetActorBornAsset(asset_req);//放入装备到装备队列里
    }
	/// <summary>
	/// 修改角色装备部件
	/// </summary>
	/// <param name="material">装备名称</param>
    /// <param name="configuration">角色装备(如tb_fs_00)</param>
	public static void ModifyCharacterElement(ref Dictionary<string, CharacterElement> configuration, string material, Color rimColor , string _category = "")
	{
		string category = string.Empty;
		string assetName = string.Empty;
        string bodyname = string.Empty;

        if (_category == string.Empty)
        {
            // A "_cb_" or "_xy_" anywhere in the name picks that category. The material name is
            // then used unchanged as the bundle name, and the category also becomes the bone name.
            if (material.Contains("_cb_"))
            {									//此次用到的一个参数
                category = "cb";							//model
                assetName = material;
                bodyname = "cb";

            }
            else if (material.Contains("_xy_"))
            {
                category = "xy";							//model
                assetName = material;
                bodyname = "xy";
            }
            else
            {
                if (material == string.Empty)
                {
                    return;
                }
                string[] parts = material.Split('_');						//material就是ELEMENT_TOUBU tb，TB_FS_01的下一级body_patch
                // Names with fewer than three parts are left out. Parts after the third are
                // dropped from the bundle name, so "p_q_tb-01_x" gives "p_q_tb-01".
                if (parts.Length < 3)
                {
                    return;
                }

                string baseAsset = string.Format("{0}_{1}", parts[0], parts[1]);
                string data = parts[2];
                category = data.Split('-')[0];
                assetName = baseAsset + "_" + data;
            }
        }
        else
        {
            // With an explicit category nothing is derived. For skin categories the bundle name is
            // still rebuilt from the first three parts of the material.
            category = _category;
            assetName = material;
            if (category == "xy")
            {
                bodyname = "xy";
            }
            else if (category == "cb")
            {
                bodyname = "cb";
            }
            else
            {
                if (material == string.Empty)
                {
                    return;
                }
                string[] parts = material.Split('_');						//material就是ELEMENT_TOUBU tb，TB_FS_01的下一级body_patch
                if (parts.Length < 3)
                {
                    return;
                }

                string baseAsset = string.Format("{0}_{1}", parts[0], parts[1]);
                string data = parts[2];
                assetName = baseAsset + "_" + data;
            }

        }

		// The material name is kept for the material lookup and assetName becomes the bundle key.
		// For skin categories strBlindName stays empty.
		CharacterElement ce = new CharacterElement(category, material, assetName);
        ce.strBlindName = bodyname;
		ce.rimColor = rimColor;
		// Replacing keeps the previous bundle name in strOldAsset. GenerateModel uses it to remove
		// the child built from that bundle.
		if(configuration.ContainsKey(category)){
			ce.strOldAsset = configuration[category].strAssetBundleName;																															
			configuration[category] = ce;
		}else{
			configuration.Add(category,ce);
        }
	}
	#endregion
	/// <summary>
	/// 穿衣服方法模型
	/// </summary>
	/// <param name="root">模型</param>
	/// <param name="configuration">角色装备(如tb_fs_00)</param>
	/// 
	public static void Generate(GameObject root,Dictionary<string, CharacterElement> configuration){
		if(configuration == null || configuration.Count < 1)
            return;

		List<CombineInstance> combines = new List<CombineInstance>();											//CombineInstance模型组件，SkinnedMeshRenderer皮肤网格物体的mesh，subMeshIndex物体网格的索引，在顶点个数超过VertexLimit(64000)时，mesh需要被拆开
        List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();

		List<Transform> names = new List<Transform>();															//GenerateBones()  文件保存的asset_bundle包名
		
		// Collects every transform under the root except the "cb" and "xy" subtrees. Bone names
		// are matched against this list.
		GetBonesName(root.transform,ref names);																	//把身体的部件话名字装起来

		foreach(CharacterElement ce in configuration.Values){													//遍历取出角色衣服,取出遍历出的Values
			if(ce.NotFoundAsset)																				//如果读不了装备，则继续下次循环
				continue;

            if (!ce.isSkinElement)																				//如果检测到翅膀，则忽略
                continue;
            ElementAsset asset = characterElementAssets[ce.strAssetBundleName];//根据前边设置的哪些服饰
            if (asset.NotFountAsset)
            {
                continue;
            }
			
			// A material name missing from the element gives null, and that element is skipped.
			SkinnedMeshRenderer render = asset.GetSkinnedMeshRenderer(ce.strMaterialName);			
            if (render == null)
            {
                continue;
            }
            for (int i = 0; i < render.materials.Length; i++)
            {
                // Shader names containing "rimlight", matched case-insensitively, get the
                // element's rim colour.
                if (render.materials[i].shader.name.ToLower().Contains("rimlight"))
                {
                    render.materials[i].SetColor("_RimColor", ce.rimColor);
                }
                
            }
            
			materials.AddRange(render.materials);																//得到装备的渲染器材质属性
			
			// One combine entry per submesh, in the same order as the materials just added, so
			// submesh i lines up with material slot i.
			for(int i = 0 ; i < render.sharedMesh.subMeshCount ; i ++){
				CombineInstance combine = new CombineInstance();
				combine.mesh = render.sharedMesh;
				combine.subMeshIndex = i;
				
				combines.Add(combine);
			}
			string[] bonenames = asset.GetBoneNames();																//再次获取装备的骨骼名称列表
				
			// Each bone name binds the first transform with that name. Names with no match add
			// nothing.
			foreach(string name in bonenames){
				foreach(Transform b in names){																		//遍历身体的部件装备model的父节点
					if(b.name != name){
						continue;
					}
					bones.Add(b);
					break;
				}
				
			}
			// The copy is no longer needed once its mesh and materials are referenced in the
			// lists.
			UnityEngine.Object.Destroy(render.gameObject);
		}
		SkinnedMeshRenderer outRender = root.GetComponent<SkinnedMeshRenderer>();								//得到角色身体的渲染器
		
		// The root's existing mesh is destroyed and is not part of the combine, so the new mesh
		// holds only the element submeshes.
		UnityEngine.Object.DestroyImmediate(outRender.sharedMesh,true);															//清理内存 ：对于PC资源应该是被销毁掉的
		outRender.sharedMesh = new Mesh();																		//重新创建网格物体
        // mergeSubMeshes false keeps one submesh per material, and useMatrices false ignores the
        // copies' transforms.
        outRender.sharedMesh.CombineMeshes(combines.ToArray(),false,false);										//把衣服等网格物体和角色的身体模型合一起
        outRender.bones = bones.ToArray();																		//把之前的bones天际添加目前的bones
 
       // Every material then gets one of two rim-light shaders. Names containing "transparent" get
       // the transparent one, all others the opaque one.
       outRender.materials = materials.ToArray();																//赋值材质
        if (outRender.materials != null)
        {
            for (var i = 0; i < (outRender.materials.Length); i++)										//此处一定要有值，否则下边的代码找不到shader
            {
                if (outRender.materials[i].name.ToLower().Contains("transparent"))
                {
                    outRender.materials[i].shader = Shader.Find("TalraLia/Transparent/RimLight");

                }
                else
                {
                    outRender.materials[i].shader = Shader.Find("TalraLia/RimLight");
                }
            }
        }
    }
	/// <summary>
	/// 获取当前模型上边所有部件的名字
	/// </summary>
	/// <param name="bone">Bone.</param>
	/// <param name="names">Names.</param>
	static void GetBonesName(Transform tran,ref List<Transform> names){
		if(tran == null)
			return;
		if(names == null){
			names = new List<Transform>();
		}
		names.Add(tran);
		
		for(int i = 0 ;i < tran.childCount; i ++ ){
			Transform child = tran.GetChild(i);
			if(child.name.Equals("cb") || child.name.Equals("xy"))
			{
				continue;
			}
			GetBonesName(child,ref names);
		}
	}
    /// <summary>
	/// 把翅膀实例化（增加自己）
	/// </summary>
	/// <param name="root"></param>
	/// <param name="element"></param>
	/// <param name="separate"></param>
    public static void GenerateModel(ComponentEngine.DomeUnitCore unit, GameObject root, CharacterElement element)
    {
        if (root == null || element == null || element.isSkinElement)
            return;

        GameObject body = Utils.GetBodyBone(root,element.strBlindName);										//如果是_cb部件，则用这个，GetBodyBone。root是角色实例、_cb翅膀、身体部件   if CB

        if (body == null)
            return;

        // 1 means a new model was attached and -1 means only the old one was removed. Only 1
        // selects the "cbdj" animation.
        int ani = 0;
        if (element.strOldAsset != null && element.strOldAsset != string.Empty)								//遍历当前部件父节点的孩子（如tb），删除在孩子节点的弃用装备装备
        {
            for (int i = 0; i < body.transform.childCount; i++)
            {
                if (body.transform.GetChild(i).name.Contains(element.strOldAsset))
                {
                    ani = -1;
                    // Destroy takes effect at the end of the frame. Only the first child whose
                    // name contains the old bundle name is removed.
                    UnityEngine.Object.Destroy(body.transform.GetChild(i).gameObject);									//如果此节点需要替换的话则销毁此节点
                    break;
                }
            }
        }
        GameObject model = null;

        if (!element.NotFoundAsset && characterElementAssets.ContainsKey(element.strAssetBundleName) && characterElementAssets[element.strAssetBundleName] != null)
        {
            ElementAsset asset = characterElementAssets[element.strAssetBundleName];

            if (asset.NotFountAsset)
            {
                return;
            }
            model = asset.GetElementModel();												//实例化模型（即将请求的装备）
           
            Utils.SetLayer(model, LayerMask.NameToLayer("UI"));
            if (model != null)
            {
                // Placed at the bone's origin with no rotation, so the model follows that bone.
                model.transform.parent = body.transform;								//将骨骼的父节点设置为它下边的子节点
                model.transform.localPosition = Vector3.zero;
                model.transform.localRotation = Quaternion.identity;
                ani = 1;
            }
        }
        //播放动画
        if (element.strCategory == CharacterElement.ELEMENT_CIBANG)
        {
            if (unit != null)
            {
                unit.SetWingStatus(model);
            }
            else
            {
                Utils.PlayAniamtion(root, ani == 1 ? "cbdj" : "daiji1");					//如果是ce.category== ELEMENT_CIBANG则播放cbdj动画，否则播放daiji1动画；//切换角色选择翅膀，播放翅膀动作
            }
            
        }
    }

    /// <summary>
    /// 角色请求基础类AssetReqBundle
    /// </summary>
    class CharacterBaseAssetRequest : IAssetEvent
    {
        /// <summary>
        /// Key under which the base model is cached. IsDone and GetCurrCharacterObject look it up
        /// there.
        /// </summary>
        string strAssetName = string.Empty;

        public CharacterBaseAssetRequest(string assetName,string dir) : base(dir)
        {
            strAssetName = assetName;
            // EPersonal files the name in personalVisualKit, so FreeAssetLoad never releases base
            // models.
            this.file_type = EAssetType.EPersonal;
        }
        public override bool OnAssetLoad(Asset asset)
        {
            // Stores the bundle's main asset. GetCurrCharacterObject instantiates it.
            characterBase.Add(strAssetName, asset.main_asset);
            return true;
        }
        public override void OnAssetLoadFailed(string error)
        {

        }
    }
	/// <summary>
	/// /角色请求资产类（用到）
	/// </summary>
    class CharacterAnimationAssetRequest : IAssetEvent						//角色请求动作类
    {
        string strAssetName = string.Empty;

        public CharacterAnimationAssetRequest(string assetName,string dir) : base(dir)
        {
            strAssetName = assetName;
        }
        public override bool OnAssetLoad(Asset asset)					//加载动画数据
        {
            // LoadAll returns every object in the bundle, and all of them are stored as this
            // animation's entry. It works because FinishLoadAsset calls OnAssetLoad before it
            // unloads the bundle.
            characterAnimation.Add(strAssetName, asset.assset_bundle.LoadAll());//LoadAll这是所有动作，assset_bundle只是一个动作
            return true;
        }
        public override void OnAssetLoadFailed(string error)
        {

        }
    }
	/// <summary>
	/// 角色请求资产元素类
	/// </summary>
    class CharacterElementAssetRequest : IAssetEvent
    {
        public bool isSkinElement = false;
        public string strAssetName = string.Empty;

        private Dictionary<string, CharacterElement> currConfiguration;
        /**
         * 角色元素请求参数
         * material 装备名称
         * bundleName 资源bundleName
         * skinElement 是否蒙皮
         * 
         */
        public CharacterElementAssetRequest(string material,string bundleName ,bool skinElement = true)//角色请求资源集类中的       site
            : base(bundleName)
        {
            // The bundle name is the key, the same one DownloadCharacter, IsDone and Generate use.
            strAssetName = bundleName;
            this.isSkinElement = skinElement;
            this.file_type = EAssetType.EPersonal;
        }

        /// <summary>
        /// 角色请求资源集类中的onassetload()方法，增加角色装备及具体模型
        /// </summary>
        /// <param name="asset">1</param>
        /// <returns></returns>
        public override bool OnAssetLoad(Asset asset)
        {
                // Skin elements load their renderer object, bone names and every Material, keyed
                // by name with the first one winning on duplicates. Other elements keep the main
                // asset as their model.
                ElementAsset element = new ElementAsset(isSkinElement);
                if (isSkinElement)
                {
                    element.rendererObject = asset.assset_bundle.Load("rendererobject", typeof(UnityEngine.GameObject));
                    StringHolder bonenames = asset.assset_bundle.Load("bonenames", typeof(StringHolder)) as StringHolder;
                    element.bonenames = bonenames.content;
                    element.materials = new Dictionary<string, Material>();
                    UnityEngine.Object[] objs = asset.assset_bundle.LoadAll();
                    foreach (UnityEngine.Object o in objs)
                    {
                        if (o is Material && !element.materials.ContainsKey(o.name))
                        {
                            element.materials.Add(o.name, o as Material);
                        }
                    }

                }
                else
                {
                    element.rendererObject = asset.main_asset;
                }
                // Once cached, IsDone no longer waits on this bundle name.
                characterElementAssets.Add(strAssetName, element);
                return true;
        }
        /// <summary>
        /// 角色请求资源集类中的onassetloasefailed方法，将第一个的NotFountAsset值置为真并把角色的包名及角色元素信息加在characterElementAssets里
        /// </summary>
        /// <param name="error"></param>
        public override void OnAssetLoadFailed(string error)
        {
            // The placeholder lets IsDone finish despite the failure, and its NotFountAsset flag
            // makes Generate and GenerateModel skip it.
            ElementAsset element = new ElementAsset(isSkinElement);
            element.NotFountAsset = true;
            characterElementAssets.Add(strAssetName, element);
        }
    }
}
