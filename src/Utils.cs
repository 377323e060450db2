/*
 * Static helpers used across the game. They cover reading id-to-count pairs from PlayerPrefs,
 * scale factors derived from a design resolution, time formatting, snapping positions to the
 * ground with a downward raycast, and bulk changes to a model's child renderers and materials. The
 * scale fields start from a 1280 by 720 design when the class loads, and the Init methods replace
 * them. InitImageScale depends on InitScreenScale having set the X and Y factors first.
 */
using System;
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// 通用工具
/// </summary>
public static class Utils
{
	/// <summary>
	/// 存档串 "Id,次数|…" 读成 Id→次数（礼包提示、引导的每日次数）
	/// </summary>
	public static Dictionary<int, int> LoadIdCounts(string key)
	{
		// A missing key reads as an empty string and gives an empty map. Entries without exactly
		// two integer fields are skipped, and a repeated id keeps its last count: "3,2|5,1" gives
		// 3→2 and 5→1.
		Dictionary<int, int> counts = new Dictionary<int, int>();
		foreach (string item in PlayerPrefs.GetString(key).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] temp = item.Split(',');
			int id, time;
			if (temp.Length == 2 && int.TryParse(temp[0], out id) && int.TryParse(temp[1], out time))
			{
				counts[id] = time;
			}
		}
		return counts;
	}

	//界面缩放（设计分辨率 -> 屏幕），未初始化时按 1280x720 设计计算
	public static float screenScaleX = Screen.width / 1280f;
	public static float screenScaleY = Screen.height / 720f;
	public static float imageScale = Mathf.Min(screenScaleX, screenScaleY);	//图片等比缩放
	public static float fightGUIScale = imageScale;							//战斗界面等比缩放

	private const float RAY_START_HEIGHT = 50f;	//贴地射线的起点高度
	private const string SKIN_SHADER = "TalraLia/RimLight";

	public static void InitScreenScale(int designWidth, int designHeight)
	{
		screenScaleX = (float)Screen.width / designWidth;
		screenScaleY = (float)Screen.height / designHeight;
	}

	public static void InitImageScale()
	{
		// Reads screenScaleX and screenScaleY, so InitScreenScale must run first. A 1920 by 1080
		// screen with a 1280 by 720 design gives 1.5 for both, and so 1.5 here.
		imageScale = Mathf.Min(screenScaleX, screenScaleY);
	}

	public static void InitFightGUIScale(int designWidth, int designHeight)
	{
		// Computed straight from the screen, independent of the other scale fields; taking the
		// smaller ratio keeps the aspect ratio.
		fightGUIScale = Mathf.Min((float)Screen.width / designWidth, (float)Screen.height / designHeight);
	}

	/// <summary>
	/// 毫秒时钟
	/// </summary>
	public static long GetSystemMillisecond()
	{
		// Local-time ticks converted to milliseconds counted from the start of year 1, so it is
		// useful for differences between calls.
		return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}

	/// <summary>
	/// 秒数转文本：1 战斗计时 "mm:ss"，2 倒计时 "hh:mm:ss"
	/// </summary>
	public static string GetTimeFormat(float seconds, int mode)
	{
		// Negative input counts as 0 and fractions are truncated. 3725 seconds gives "01:02:05" in
		// mode 2, while any other mode leaves minutes uncapped and gives "62:05".
		int total = Mathf.Max(0, (int)seconds);
		if (mode == 2)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, total / 60 % 60, total % 60);
		}
		return string.Format("{0:D2}:{1:D2}", total / 60, total % 60);
	}

	/// <summary>
	/// 位置贴到地面（默认层）；射线没打到时位置不变
	/// </summary>
	public static void GetTerrainPos(ref Vector3 pos)
	{
		RaycastHit hit;
		// Layer mask 1 limits the ray to layer 0. The ray starts 50 units above pos, so ground
		// slightly above the point is still found.
		if (Physics.Raycast(pos + Vector3.up * RAY_START_HEIGHT, -Vector3.up, out hit, Mathf.Infinity, 1))
		{
			pos.y = hit.point.y;
		}
	}

	/// <summary>
	/// 单位出生贴地：射线起点随单位大小抬高，大体型单位不会从自身内部起射
	/// </summary>
	public static void GetTerrainPos(ref Vector3 pos, float scale, EUnitType type)
	{
		RaycastHit hit;
		// The start height grows with scale but never drops below 50: scale 3 casts from 150 above
		// pos.
		if (Physics.Raycast(pos + Vector3.up * (RAY_START_HEIGHT * Mathf.Max(1f, scale)), -Vector3.up, out hit, Mathf.Infinity, 1))
		{
			pos.y = hit.point.y;
		}
	}

	public static void SetLayer(GameObject go, int layer)
	{
		Layers.SetLayer(go, layer);
	}

	public static void ZoomGameObject(Transform trans, float size)
	{
		trans.localScale = new Vector3(size, size, size);
	}

	/// <summary>
	/// 播放物体（或子物体）上的动作
	/// </summary>
	public static void PlayAniamtion(GameObject go, string clip)
	{
		if (go == null)
		{
			return;
		}
		Animation anim = go.GetComponentInChildren<Animation>();
		if (anim != null)
		{
			anim.Play(clip);
		}
	}

	/// <summary>
	/// 按名字找子孙物体（骨骼、挂件 "xxx(Clone)"），找不到返回 null
	/// </summary>
	public static GameObject GetBodyBone(GameObject root, string name)
	{
		if (root == null)
		{
			return null;
		}
		Transform trans = root.transform;
		// Depth-first: each child's name is compared before its own subtree is searched, and the
		// root itself is never matched.
		for (int i = 0; i < trans.childCount; i++)
		{
			GameObject child = trans.GetChild(i).gameObject;
			if (child.name == name)
			{
				return child;
			}
			GameObject found = GetBodyBone(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// 名字颜色：自己绿色，敌方红色，首领橙色，NPC 黄色，其他白色
	/// </summary>
	public static Color GetNameColor(bool isLocal, EUnitType type, EMonsterType monsterType, bool sameCamp, int camp)
	{
		// The checks run in order, so the local player overrides everything else and a boss is
		// orange even when it is in another camp.
		if (isLocal)
		{
			return Color.green;
		}
		if (type == EUnitType.EMonster && monsterType == EMonsterType.EBoss)
		{
			return new Color(1f, 0.5f, 0f);
		}
		if (!sameCamp)
		{
			return Color.red;
		}
		if (type == EUnitType.ENpc)
		{
			return Color.yellow;
		}
		return Color.white;
	}

	/// <summary>
	/// 角色皮肤换成边缘光着色器
	/// </summary>
	public static void ChangeActorSkinShader(GameObject go)
	{
		foreach (Renderer render in go.GetComponentsInChildren<Renderer>())
		{
			// Renderer.materials returns per-renderer material instances, so the change does not
			// alter the shared material assets.
			foreach (Material mat in render.materials)
			{
				mat.shader = Shader.Find(SKIN_SHADER);
			}
		}
	}

	public static void ChangeSkinColor(GameObject go, Color color)
	{
		foreach (Renderer render in go.GetComponentsInChildren<Renderer>())
		{
			foreach (Material mat in render.materials)
			{
				mat.SetColor("_Color", color);
			}
		}
	}

	public static void ChangeSkinTexture(GameObject go, Texture2D tex)
	{
		foreach (Renderer render in go.GetComponentsInChildren<Renderer>())
		{
			foreach (Material mat in render.materials)
			{
				mat.mainTexture = tex;
			}
		}
	}

	/// <summary>
	/// 灰度副本（图为空时返回 null）
	/// </summary>
	public static Texture2D Color2Gray(Texture2D tex)
	{
		if (tex == null)
		{
			return null;
		}
		// GetPixels needs a readable texture. Each pixel becomes a luminance-weighted gray with
		// its alpha kept, written to a new texture so the source stays unchanged.
		Color[] pixels = tex.GetPixels();
		for (int i = 0; i < pixels.Length; i++)
		{
			float gray = pixels[i].r * 0.299f + pixels[i].g * 0.587f + pixels[i].b * 0.114f;
			pixels[i] = new Color(gray, gray, gray, pixels[i].a);
		}
		Texture2D grayTex = new Texture2D(tex.width, tex.height);
		grayTex.SetPixels(pixels);
		grayTex.Apply();
		return grayTex;
	}
}
