/*
 * Keeps the last 20 log lines in a static list shared by every instance and draws them top to
 * bottom in OnGUI. Both paths lock the list because lines can arrive from other threads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 屏幕日志：保留最近的日志行并在 OnGUI 中显示（Config.isDebugLog 时加到 Control 上）
/// </summary>
public class UnityGuiConsole : MonoBehaviour
{
	private const int MAX_LINES = 20;		//保留的行数
	private const float LINE_HEIGHT = 20f;

	private static List<string> lines = new List<string>();

	/// <summary>
	/// 记一行（网络线程也会调用）
	/// </summary>
	public static void AddLine(string line)
	{
		lock (lines)
		{
			lines.Add(line);
			if (lines.Count > MAX_LINES)
			{
				lines.RemoveAt(0);
			}
		}
	}

	void OnGUI()
	{
		lock (lines)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				GUI.Label(new Rect(10f, 10f + i * LINE_HEIGHT, Screen.width - 20f, LINE_HEIGHT), lines[i]);
			}
		}
	}
}
