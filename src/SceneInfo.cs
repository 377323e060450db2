using UnityEngine;

/// <summary>
/// 放在关卡场景里，按区域加载场景（Control 用 FindObjectOfType 找到）。
/// 场景的区域都在场景包里，没有需要再加载的：第一次 SetScene 即加载完成。
/// </summary>
public class SceneInfo : MonoBehaviour
{
	public delegate void SceneLoadDone();

	//区域加载完成
	public static event SceneLoadDone OnSceneLoadDone;

	private float fProgress = 0f;

	//加载进度 0..1
	public float Progress
	{
		get { return fProgress; }
	}

	//跟随目标加载其周围的区域
	public void SetScene(Transform target, SceneLoadMode mode, int radius)
	{
		SetScene(target.position, mode, radius);
	}

	//加载 center 周围 radius 内的区域
	public void SetScene(Vector3 center, SceneLoadMode mode, int radius)
	{
		if (fProgress >= 1f)
		{
			return;
		}
		fProgress = 1f;
		if (OnSceneLoadDone != null)
		{
			OnSceneLoadDone();
		}
	}
}
