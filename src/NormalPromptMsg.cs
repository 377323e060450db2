/*
 * Turns a floating text into plain text plus a colour. Every Attr tag is stripped down to its
 * inner text, and the colour comes from the first tag's code.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 单位头顶飘字。文本可带属性标记："&lt;Attr Cy&gt;获得铜钱 + 10&lt;/Attr&gt;"（Cy 为颜色代号）
/// </summary>
public class NormalPromptMsg
{
	public string strText;		//去掉标记后的文本
	public Color color = Color.white;

	/// <summary>
	/// The lazy group stops at the nearest closing tag. A tag that spans a line break does not
	/// match, so the text stays raw and white.
	/// </summary>
	private static Regex attrTag = new Regex("<Attr\\s*(\\w*)>(.*?)</Attr>");

	public NormalPromptMsg(string msg)
	{
		Match m = attrTag.Match(msg);
		if (m.Success)
		{
			color = GetColor(m.Groups[1].Value);
			// A message with two tags keeps both inner texts, but only the first tag's colour is
			// used.
			strText = attrTag.Replace(msg, "$2");
		}
		else
		{
			strText = msg;
		}
	}

	//颜色代号：Cy 青，R 红，G 绿，Y 黄，其他白
	private static Color GetColor(string code)
	{
		// Codes are case-sensitive: "r" falls through to white.
		switch (code)
		{
		case "Cy":
			return new Color(0f, 1f, 1f);
		case "R":
			return Color.red;
		case "G":
			return Color.green;
		case "Y":
			return Color.yellow;
		default:
			return Color.white;
		}
	}
}
