/*
 * Spawns a dropped item in the world once its model asset loads. DropAssetEvent places the model
 * at the drop position, attaches a DropState carrying the item data, and for template ids above
 * 1000 queues a DropEffectAssetEvent. That event's loaded effect is parented to the dropped object
 * at zero local offset.
 */
using UnityEngine;

public class DropAssetEvent : IAssetEvent {
	private Props dropData;
	private Vector3 dropPos;
	public DropAssetEvent(string asset,Props drop,Vector3 pos) : base(asset) {
		dropData = drop;
		dropPos = pos;
	}

    private static string[] drop_effect = new string[6] { "gx_baiguang", "gx_lvguang", "gx_languang", "gx_ziguang", "gx_chengguang", "gx_jinguang" };
	public override bool OnAssetLoad(Asset asset) {
		GameObject go = UnityEngine.Object.Instantiate(asset.main_asset, dropPos, Quaternion.identity) as GameObject;
		DropState ds = go.AddComponent<DropState>();
		ds.InitData(dropData,null);

        // iQuality indexes drop_effect directly, so it must be 0 to 5; a quality of 6 or more
        // throws before the effect load is queued.
        if (dropData.iTempleteId > 1000)
        {
            Control.assetManager.LoadAsset(new DropEffectAssetEvent(drop_effect[dropData.iQuality], go), Resource.S_DIR + "ef/sk/");
        }
	
		return true;
	}
	public override void OnAssetLoadFailed(string error) {
	}
}

public class DropEffectAssetEvent : IAssetEvent
{
    public GameObject root;
    public DropEffectAssetEvent(string asset, GameObject data) : base(asset)
    {
        root = data;
        
    }
    public override bool OnAssetLoad(Asset asset)
    {
        // The dropped object can be destroyed before its effect finishes loading; returning false
        // then spawns nothing.
        if (root == null)
        {
            return false;
        }
        GameObject go = UnityEngine.Object.Instantiate(asset.main_asset, root.transform.position, Quaternion.identity) as GameObject;
        go.transform.parent = root.transform;
        go.transform.localPosition = Vector3.zero;
        return true;
    }
    public override void OnAssetLoadFailed(string error)
    {
    }
}
