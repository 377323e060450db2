/*
 * Parses a text layout from Resources/GUI and scales it from the 1280x720 design size to the
 * current screen. The first line gives the window size; each later line gives one Rect. Windows
 * draw these rects inside a GUI group placed at (ox, oy) unless absolute was set. When load is
 * true, each rect gets a placeholder 8x8 texture, and Free destroys these textures.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// 界面布局：Resources/GUI/<name> 文本，首行窗口宽高，之后每行一个矩形 "x y w h"（1280x720 设计像素，相对窗口）
/// 美术资源缺失，images 为每个下标一张空白贴图
/// </summary>
public class GUIResource
{
	public const float DESIGN_WIDTH = 1280f;
	public const float DESIGN_HEIGHT = 720f;

	public float ox;		//窗口原点（屏幕坐标）
	public float oy;
	public float width;		//窗口大小
	public float height;
	public Rect[] rects;
	public Texture2D[] images;

	/// <param name="load">是否创建图片</param>
	/// <param name="x">-1 窗口水平居中，其他为设计坐标（0 靠左）</param>
	/// <param name="y">-1 窗口垂直居中，其他为设计坐标（0 靠上）</param>
	/// <param name="absolute">矩形加上窗口原点（直接按屏幕坐标绘制，不放在窗口组内）</param>
	public GUIResource(string name, bool load = true, int x = -1, int y = -1, bool absolute = false)
	{
		// Each axis scales independently. Example: on 1920x1080 both factors are 1.5, so a 400x300
		// window becomes 600x450 and its centred ox is (1920-600)/2 = 660.
		float sx = Screen.width / DESIGN_WIDTH;
		float sy = Screen.height / DESIGN_HEIGHT;

		TextAsset asset = (TextAsset)Resources.Load("GUI/" + name, typeof(TextAsset));
		if (asset == null)
		{
			Debug.LogError("GUIResource: 找不到布局 GUI/" + name);
			rects = new Rect[0];
			// With no layout, size and origin stay 0 and there are no rects, so any window that
			// reads a fixed rect index will throw.
			images = load ? new Texture2D[0] : null;
			return;
		}

		// Empty lines are dropped, so blank lines between rects do not shift the rect indexes.
		string[] lines = asset.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		float[] size = ReadNumbers(lines[0]);
		width = size[0] * sx;
		height = size[1] * sy;
		ox = x == -1 ? (Screen.width - width) / 2f : x * sx;
		oy = y == -1 ? (Screen.height - height) / 2f : y * sy;

		rects = new Rect[lines.Length - 1];
		for (int i = 0; i < rects.Length; i++)
		{
			float[] v = ReadNumbers(lines[i + 1]);
			// Only the first four numbers on a line are used; a line with fewer than four throws.
			rects[i] = new Rect(v[0] * sx, v[1] * sy, v[2] * sx, v[3] * sy);
			if (absolute)
			{
				rects[i].x += ox;
				rects[i].y += oy;
			}
		}

		if (load)
		{
			images = new Texture2D[rects.Length];
			for (int i = 0; i < images.Length; i++)
			{
				images[i] = new Texture2D(8, 8);
			}
		}
	}

	static float[] ReadNumbers(string line)
	{
		string[] parts = line.Split(new char[] { ' ', '\t', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
		float[] v = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			v[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return v;
	}

	/// <summary>
	/// 释放图片
	/// </summary>
	public void Free()
	{
		if (images == null)
			return;
		for (int i = 0; i < images.Length; i++)
		{
			if (images[i] != null)
				Object.Destroy(images[i]);
		}
		images = null;
	}
}
