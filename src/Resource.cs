/*
 * Holds asset locations, an id-to-name table read from a data file, and a reference-counted cache
 * of icon textures. ReadConfig rewrites the bundle directories from the external-resource setting,
 * so paths read before it use the default relative values. Icons are shared by name: each GetIcon
 * call adds a holder and each FreeIcon call removes one. A texture is unloaded only when its count
 * reaches zero and it was never marked resident.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 资源路径、资源名表与图标缓存
/// </summary>
public static class Resource
{
	//外部资源目录（安装包解压到这里）
	public static string EXTERNAL_DIR
	{
		// Rebuilt from the platform's persistent data path on every read, and always ends with a
		// slash.
		get { return Application.persistentDataPath + "/res/"; }
	}

	public static string S_DIR = "Bundles/";		//角色、特效资源包目录（以 '/' 结尾）
	public static string SCENE_DIR = "Scenes/";		//场景资源包目录（以 '/' 结尾）

	public static string curLoadingTips = string.Empty;	//加载场景时的小提示

	public static GUIResource tipsRes;	//加载界面布局
	public static GUIResource loginRes;	//登录界面布局

	private static Dictionary<int, string> resNames = new Dictionary<int, string>();	//资源id -> 资源名

	private class Icon
	{
		public Texture2D tex;
		public int count;		//持有者数量
		public bool resident;	//计数为0时也不释放
	}
	private static Dictionary<string, Icon> icons = new Dictionary<string, Icon>();

	/// <summary>
	/// 创建数据目录
	/// </summary>
	public static void CheckDir()
	{
		Directory.CreateDirectory(EXTERNAL_DIR);
	}

	/// <summary>
	/// 资源目录：外部资源在安装目录下，否则为 Resources 内的相对路径；并读入登录界面布局
	/// </summary>
	public static void ReadConfig()
	{
		// With external resources off, the root is empty and the directories stay relative, for
		// example "Bundles/".
		string root = Config.EXTERNAL_RES ? EXTERNAL_DIR : string.Empty;
		S_DIR = root + "Bundles/";
		SCENE_DIR = root + "Scenes/";

		loginRes = new GUIResource("LoginGUI");
	}

	/// <summary>
	/// 资源名表 ti_ziyuan.dat：行数，之后每行 Int id · String 资源名
	/// </summary>
	public static void LoadAllResNameFromDat()
	{
		resNames.Clear();
		FileIO file = new FileIO("ti_ziyuan.dat", true);
		if (file.CheckFile())
		{
			try
			{
				// The row count is read as a short. If reading throws partway through, the rows
				// already added stay and the rest are skipped; the file is closed in both cases.
				int count = file.GetShort();
				Debuger.Log("ti_ziyuan = " + count);
				for (int i = 0; i < count; i++)
				{
					int id = file.GetInt();
					string name = file.GetString();
					// A repeated id keeps its first name.
					if (!resNames.ContainsKey(id))
					{
						resNames.Add(id, name);
					}
				}
			}
			catch (Exception ex)
			{
				Debuger.LogError(ex.ToString());
			}
			file.Close();
		}
	}

	public static string GetResourceName(int id)
	{
		string name;
		if (resNames.TryGetValue(id, out name))
		{
			return name;
		}
		return string.Empty;
	}

	/// <summary>
	/// 取图标（引用计数）：每次调用多一个持有者，用 FreeIcon 释放
	/// </summary>
	/// <param name="width">图缺失时占位图的宽</param>
	/// <param name="height">图缺失时占位图的高</param>
	/// <param name="resident">常驻：计数归零也不卸载</param>
	/// <param name="readable">需要读取像素（占位图总是可读）</param>
	public static Texture2D GetIcon(string name, int width, int height, bool resident = false, bool readable = false)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		Icon icon;
		if (!icons.TryGetValue(name, out icon))
		{
			icon = new Icon();
			icon.tex = Resources.Load("Icon/" + name, typeof(Texture2D)) as Texture2D;
			// A missing image becomes a blank texture of the given size and is cached under the
			// same name, so later calls get this placeholder whatever size they pass.
			if (icon.tex == null)
			{
				icon.tex = new Texture2D(width, height);
				icon.tex.name = name;
			}
			icons.Add(name, icon);
		}
		icon.count++;
		// Once any caller asks for resident, the icon stays resident.
		icon.resident |= resident;
		return icon.tex;
	}

	/// <summary>
	/// 释放一个持有者；没加载过的名字不处理
	/// </summary>
	public static void FreeIcon(string name)
	{
		Icon icon;
		if (string.IsNullOrEmpty(name) || !icons.TryGetValue(name, out icon))
		{
			return;
		}
		// The count never drops below zero. For example, two GetIcon calls followed by two
		// FreeIcon calls unload a non-resident icon on the second free.
		if (icon.count > 0)
		{
			icon.count--;
		}
		if (icon.count == 0 && !icon.resident)
		{
			icons.Remove(name);
			Resources.UnloadAsset(icon.tex);
		}
	}

	/// <summary>
	/// 读取 Resources/UI 下的界面资源（用 Resources.UnloadAsset 释放）
	/// </summary>
	public static UnityEngine.Object LoadUI(string name, Type type)
	{
		return Resources.Load("UI/" + name, type);
	}
}
