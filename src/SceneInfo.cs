/*
 * Reveals a scene's child areas gradually. Awake hides all of them, SetScene queues hidden areas
 * near a point, and Update activates one queued area per frame, raising OnSceneLoadDone when the
 * queue is empty. Progress compares shown areas with all areas queued across every SetScene call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 放在关卡场景里，按区域加载场景（Control 用 FindObjectOfType 找到）。
/// 区域是它的子物体：开始时都隐藏，SetScene 把中心 radius 内的区域排队，每帧显示一个；
/// 排队的都显示后（没有要加载的也一样）通知 OnSceneLoadDone。
/// </summary>
public class SceneInfo : MonoBehaviour
{
	public delegate void SceneLoadDone();

	//区域加载完成
	public static event SceneLoadDone OnSceneLoadDone;

	private List<GameObject> pendingAreas = new List<GameObject>();
	private int iTotalArea = 0;			//排过队的区域数
	private int iLoadedArea = 0;		//已显示的区域数
	private bool isLoading = false;
	private bool hadLoaded = false;		//已完成过一次加载

	void Awake()
	{
		foreach (Transform area in transform)
		{
			area.gameObject.SetActive(false);
		}
	}

	//加载进度 0..1
	public float Progress
	{
		get
		{
			if (iTotalArea == 0)
			{
				return hadLoaded ? 1f : 0f;
			}
			// For example, 3 of 4 queued areas shown gives 0.75.
			return (float)iLoadedArea / iTotalArea;
		}
	}

	//跟随目标加载其周围的区域
	public void SetScene(Transform target, SceneLoadMode mode, int radius)
	{
		SetScene(target.position, mode, radius);
	}

	//加载 center 周围 radius 内的区域
	public void SetScene(Vector3 center, SceneLoadMode mode, int radius)
	{
		foreach (Transform area in transform)
		{
			GameObject go = area.gameObject;
			if (!go.activeSelf && !pendingAreas.Contains(go) && Vector3.Distance(area.position, center) <= radius)
			{
				pendingAreas.Add(go);
				iTotalArea++;
			}
		}
		// The first call starts loading even with nothing in range, so the done event still fires
		// on the next Update.
		if (pendingAreas.Count > 0 || !hadLoaded)
		{
			isLoading = true;
		}
	}

	void Update()
	{
		if (!isLoading)
		{
			return;
		}
		if (pendingAreas.Count > 0)
		{
			pendingAreas[0].SetActive(true);
			pendingAreas.RemoveAt(0);
			iLoadedArea++;
		}
		// This is checked right after activating, so the last area appears in the same frame as
		// the done event.
		if (pendingAreas.Count == 0)
		{
			isLoading = false;
			hadLoaded = true;
			if (OnSceneLoadDone != null)
			{
				OnSceneLoadDone();
			}
		}
	}
}
