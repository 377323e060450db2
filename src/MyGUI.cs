/*
 * Thin wrappers over Unity's immediate-mode Button and Label; each draws its text once with the
 * given style.
 */
using UnityEngine;

/// <summary>
/// 描边文字的按钮与标签
/// 美术与字体缺失：描边只影响观感，文字按样式画一次（记录的画面里每段文字只出现一次）
/// </summary>
public static class MyGUI
{
	public static bool Button(Rect rect, string text, GUIStyle style)
	{
		return GUI.Button(rect, text, style);
	}

	/// <param name="outline">描边宽度（像素）</param>
	public static void Label(Rect rect, string text, GUIStyle style, float outline)
	{
		GUI.Label(rect, text, style);
	}
}
