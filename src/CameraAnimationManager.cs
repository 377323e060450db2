/*
 * Loads close-up records from ti_texie.dat into a static dictionary keyed by id. Each row keeps
 * only its id; the remaining fields are read and thrown away so the reader stays in step with the
 * row layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 镜头特写数据
/// </summary>
public class CloseUpData
{
	public int iId;
}

/// <summary>
/// 镜头动画（特写）管理
/// </summary>
public class CameraAnimationManager : MonoBehaviour
{
	public static Dictionary<int, CloseUpData> closeUps = new Dictionary<int, CloseUpData>();

	/// <summary>
	/// 特写表 ti_texie.dat：行数，之后每行 Int id · Int 场景id · String 镜头动画名 · Float 时长
	/// </summary>
	public static void LoadCloseUpData()
	{
		closeUps.Clear();
		FileIO file = new FileIO("ti_texie.dat", true);
		if (file.CheckFile())
		{
			try
			{
				// The row count is stored as a short.
				int count = file.GetShort();
				Debuger.Log("ti_texie = " + count);
				for (int i = 0; i < count; i++)
				{
					CloseUpData data = new CloseUpData();
					data.iId = file.GetInt();
					// Scene id, animation name and duration are read only to advance the reader;
					// dropping any of these reads would misalign every later row.
					file.GetInt();
					file.GetString();
					file.GetFloat();
					// With duplicate ids the first row wins.
					if (!closeUps.ContainsKey(data.iId))
					{
						closeUps.Add(data.iId, data);
					}
				}
			}
			catch (Exception ex)
			{
				// A read error ends the loop; rows read before it stay in closeUps, and the file
				// is still closed.
				Debuger.LogError(ex.ToString());
			}
			file.Close();
		}
	}
}
