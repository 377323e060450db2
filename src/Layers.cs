/*
 * Holds the boss monster layer and a helper that gives a GameObject and, recursively, every
 * descendant one layer.
 */
using UnityEngine;

/// <summary>
/// 层设置
/// </summary>
public static class Layers
{
	//首领、大首领怪物层（其他怪物在 10 层）
	public const int LAYER_NB_MONSTER = 13;

	/// <summary>
	/// 物体及其全部子物体设为同一层
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		Transform trans = go.transform;
		for (int i = 0; i < trans.childCount; i++)
		{
			SetLayer(trans.GetChild(i).gameObject, layer);
		}
	}
}
