/*
 * Sends each message to the Unity console and to the on-screen log, and prefixes errors with
 * "[Error]".
 */
using UnityEngine;

/// <summary>
/// 日志：写到引擎日志，并记入屏幕日志（UnityGuiConsole）
/// </summary>
public static class Debuger
{
	public static void Log(string s)
	{
		Debug.Log(s);
		UnityGuiConsole.AddLine(s);
	}

	public static void LogError(string s)
	{
		Debug.LogError(s);
		UnityGuiConsole.AddLine("[Error] " + s);
	}
}
