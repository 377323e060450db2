using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game the way the host does: a fresh engine state with its own save folder, the object
/// that carries Control, and frames. Tests begin behind the licence check (STATUS_INIT2).
/// </summary>
public static class GameHost
{
	public static string DataPath;

	/// <summary>Awake and LoadStart only: the program stops at the licence check.</summary>
	public static Control Start(bool keepSave = false)
	{
		if (!keepSave || DataPath == null)
			DataPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Host.Reset(DataPath);
		Control control = new GameObject("Control").AddComponent<Control>();
		Host.Frame();
		return control;
	}

	/// <summary>Past the licence check, as a test may be: runs frames from STATUS_INIT2.</summary>
	public static Control Login(bool keepSave = false, int frames = 10)
	{
		Control control = Start(keepSave);
		Control.gameStatus = Control.STATUS_INIT2;
		Host.Run(frames);
		return control;
	}

	public static bool Shows(string text)
	{
		return Host.Texts().Exists(t => t.Contains(text));
	}
}
