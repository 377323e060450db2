/*
 * Describes one placed scene object and loads it. SceneEventAsset hands the event's model path to
 * its IAssetEvent base. When the asset arrives, it instantiates the asset at the event's position,
 * Euler rotation and scale. A failed load does nothing.
 */
using UnityEngine;
using System;
using ComponentEngine;

/// <summary>
/// 场景事件
/// </summary>
public sealed class SceneEvent
{
	public int iEventId;

	public int iPartition = 1;

	public EEventType eventType;

	public string strModel;

	public string strParms;

	public Vector3 bornPos;

	public Vector3 bornDir;

	public Vector3 scale;

	public string strNextPartition;

	public string strNextConvey;		
	//触发范围
	public float fTriggerRadius;
};


public sealed class SceneEventAsset : IAssetEvent
{
	public SceneEventAsset(SceneEvent data):base(data.strModel){
		  this.data = data;
	}
	public override bool OnAssetLoad(Asset asset)
	{
		GameObject go = UnityEngine.Object.Instantiate(asset.main_asset) as GameObject;
		
		go.transform.position = data.bornPos;
		go.transform.localEulerAngles = data.bornDir;
		go.transform.localScale = data.scale;
		return true;
	}
	public override void OnAssetLoadFailed(string error)
	{
	}
	public SceneEvent data;
}
