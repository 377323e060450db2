using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Starts the game the way the host does: a fresh engine state with its own save folder, the object
/// that carries Control, and frames. Tests begin behind the licence check (STATUS_INIT2).
/// </summary>
public static class GameHost
{
	public static string DataPath;

	// The host's settings, kept from start to start: the build's Config and the SDK stand-ins.
	static readonly Type[] kept = { typeof(Config), typeof(DeviceInterface), typeof(Statistics) };

	/// <summary>Awake and LoadStart only: the program stops at the licence check.</summary>
	public static Control Start(bool keepSave = false)
	{
		if (!keepSave || DataPath == null)
			DataPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Host.Reset(DataPath);
		ResetGameStatics();
		Control control = new GameObject("Control").AddComponent<Control>();
		Host.Frame();
		return control;
	}

	/// <summary>Past the licence check, as a test may be: runs frames from STATUS_INIT2, through the
	/// install and the version check (its answer comes on another thread).</summary>
	public static Control Login(bool keepSave = false, int frames = 10)
	{
		Control control = Start(keepSave);
		Control.gameStatus = Control.STATUS_INIT2;
		for (int i = 0; i < 500 && (Control.gameStatus == Control.STATUS_INIT2 || Control.gameStatus == Control.STATUS_INSTALL || Control.gameStatus == Control.STATUS_CHECKVER); i++)
		{
			Host.Frame();
			System.Threading.Thread.Sleep(Control.gameStatus == Control.STATUS_CHECKVER ? 10 : 0);
		}
		Host.Run(frames);
		return control;
	}

	public static bool Shows(string text)
	{
		return Host.Texts().Exists(t => t.Contains(text));
	}

	/// <summary>Taps the login screen's button (it has no text: the art says it).</summary>
	public static void ClickLogin()
	{
		Rect r = Resource.loginRes.rects[4];
		Host.Click(r.x + r.width / 2, r.y + r.height / 2);
	}

	// Each start is a new process for the game: every static of its classes gets back the value it
	// had before any test ran (collections as copies of their first contents), but for the host's
	// settings. The runtime does not run a class initialiser twice, so the first values are kept.
	static readonly List<KeyValuePair<FieldInfo, object>> firstValues = new List<KeyValuePair<FieldInfo, object>>();

	[ModuleInitializer]
	internal static void KeepFirstValues()
	{
		foreach (Type t in typeof(Control).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition || t.IsEnum || Array.IndexOf(kept, t) >= 0)
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					firstValues.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		}
	}

	static void ResetGameStatics()
	{
		foreach (KeyValuePair<FieldInfo, object> v in firstValues)
			v.Key.SetValue(null, Copy(v.Value));
	}

	static object Copy(object value)
	{
		if (value is Array)
			return ((Array)value).Clone();
		if (value is IEnumerable && !(value is string))
		{
			try
			{
				return Activator.CreateInstance(value.GetType(), value);
			}
			catch (MissingMethodException)
			{
			}
		}
		return value;
	}
}
