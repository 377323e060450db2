/*
 * Records one loaded asset bundle: its paths, the bundle, its main object, a reference count and a
 * resident flag. It also defines the abstract request that receives the outcome through
 * OnAssetLoad or OnAssetLoadFailed. SceneSharedAssetEvent is one such request: it tags itself
 * ECommon and marks the delivered asset resident.
 */
using UnityEngine;

/// <summary>
/// 已加载的资源包
/// </summary>
public class Asset
{
	public string asset_name;				//资源名（缓存键）
	public string location_dir;				//所在目录
	public string full_path;				//不带后缀的完整路径
	public AssetBundle assset_bundle;
	public UnityEngine.Object main_asset;
	public int reference_count;				//引用计数
	public bool is_reside;					//常驻：计数归零也不卸载
}

/// <summary>
/// 资源请求：AssetManager 加载完成（或命中缓存）时调 OnAssetLoad，失败时调 OnAssetLoadFailed
/// </summary>
public abstract class IAssetEvent
{
	public EAssetType file_type = EAssetType.ENormal;

	protected IAssetEvent(string asset_name)
	{
		AssetName = asset_name;
	}

	public string AssetName { get; private set; }

	//不带后缀的完整路径（目录 + 资源名）
	public string FullPath { get; set; }

	public string LoacationDir { get; set; }

	public abstract bool OnAssetLoad(Asset asset);

	public abstract void OnAssetLoadFailed(string error);
}

/// <summary>
/// 场景共用资源包（SharedSceneAssetBundle）：公共资源，常驻
/// </summary>
public class SceneSharedAssetEvent : IAssetEvent
{
	public SceneSharedAssetEvent(string asset_name) : base(asset_name)
	{
		// Shared scene requests carry ECommon; every other request keeps the default ENormal set
		// by the field initializer.
		this.file_type = EAssetType.ECommon;
	}

	/// <summary>
	/// Only sets the resident flag on the delivered asset; it always returns true and never touches
	/// reference_count.
	/// </summary>
	public override bool OnAssetLoad(Asset asset)
	{
		asset.is_reside = true;
		return true;
	}

	public override void OnAssetLoadFailed(string error)
	{
		Debuger.LogError("SharedSceneAssetBundle : " + error);
	}
}
