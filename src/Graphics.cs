/*
 * Static IMGUI drawing helpers. They draw fixed login and progress images from the shared Resource
 * layouts, plus effects: gray tint, flashing, scaling, shaking, nine-slice borders and numbers
 * made of digit images. The helpers that change GUI.color or GUI.matrix save the old value and
 * restore it after one draw, so the caller's state is left as it was. DrawShockTexture only moves
 * if UpdateRotateAroundTime advances its timer every frame.
 */
using UnityEngine;

/// <summary>
/// 游戏自己的绘制辅助（同名遮住 UnityEngine.Graphics）
/// 登录背景与 logo 用布局 Resource.loginRes（0 背景，1 logo），进度条用 Resource.tipsRes（1/2 场景条，6/7 安装条）
/// </summary>
public static class Graphics
{
	const float SHOCK_TIME = 0.5f;		//每轮抖动时长（秒）

	private static float fRotateAroundTime = 0f;	//抖动计时
	private static Texture2D blackTex;

	/// <summary>
	/// 每帧推进抖动计时
	/// </summary>
	public static void UpdateRotateAroundTime()
	{
		fRotateAroundTime += Time.deltaTime;
	}

	/// <summary>
	/// 带材质绘制
	/// </summary>
	public static void DrawTexture(Rect rect, Texture tex, Material mat)
	{
		UnityEngine.Graphics.DrawTexture(rect, tex, mat);
	}

	public static void DrawBGImage()
	{
		GUI.DrawTexture(Resource.loginRes.rects[0], Resource.loginRes.images[0]);
	}

	public static void DrawLogoImage()
	{
		GUI.DrawTexture(Resource.loginRes.rects[1], Resource.loginRes.images[1]);
	}

	/// <summary>
	/// 横贯屏幕的黑条上居中写字
	/// </summary>
	public static void DrawBlackSideString(float y, float height, string text)
	{
		// The 1x1 black texture is created on the first call and reused after that.
		if (blackTex == null)
		{
			blackTex = new Texture2D(1, 1);
			blackTex.SetPixels(new Color[] { Color.black });
			blackTex.Apply();
		}
		Rect rect = new Rect(0, y, Screen.width, height);
		Color old = GUI.color;
		// The strip is drawn in black at 60% alpha. The old color is restored before the label, so
		// the text keeps its own style color.
		GUI.color = new Color(0f, 0f, 0f, 0.6f);
		GUI.DrawTexture(rect, blackTex);
		GUI.color = old;
		GUI.Label(rect, text, CommonText.str22middleStyles[0]);
	}

	/// <summary>
	/// 场景加载进度条
	/// </summary>
	public static void DrawLoadingSceneBar(float value, float max)
	{
		DrawBar(1, 2, value, max);
	}

	/// <summary>
	/// 资源安装进度条
	/// </summary>
	public static void DrawLoadingResBar(float value, float max)
	{
		DrawBar(6, 7, value, max);
	}

	static void DrawBar(int back, int fill, float value, float max)
	{
		GUIResource res = Resource.tipsRes;
		GUI.DrawTexture(res.rects[back], res.images[back]);
		Rect r = res.rects[fill];
		// The fill width scales by value/max, clamped to 0..1. Example: value 30 and max 120 give
		// a quarter-width fill; a max of 0 draws an empty fill instead of dividing.
		r.width *= max > 0 ? Mathf.Clamp01(value / max) : 0f;
		GUI.DrawTexture(r, res.images[fill]);
	}

	/// <summary>
	/// 灰色图
	/// </summary>
	public static void DrawGrayTexture(Rect rect, Texture2D tex)
	{
		Color old = GUI.color;
		GUI.color = Color.gray;
		GUI.DrawTexture(rect, tex);
		GUI.color = old;
	}

	/// <summary>
	/// 闪烁图（红点），每秒闪一次
	/// </summary>
	public static void DrawFlashTexture(Rect rect, Texture2D tex)
	{
		Color old = GUI.color;
		Color c = old;
		// The factor 0.6 + 0.4·cos(2πt) swings between 1.0 and 0.2 once per second. It multiplies
		// the current alpha, so any outer fade still applies.
		c.a = old.a * (0.6f + 0.4f * Mathf.Cos(Time.time * Mathf.PI * 2f));
		GUI.color = c;
		GUI.DrawTexture(rect, tex);
		GUI.color = old;
	}

	/// <summary>
	/// 以矩形中心缩放绘制
	/// </summary>
	public static void DrawScaleTexture(Rect rect, Vector2 scale, Texture2D tex)
	{
		Matrix4x4 old = GUI.matrix;
		// ScaleAroundPivot changes GUI.matrix, which is why the old matrix is saved and restored.
		GUIUtility.ScaleAroundPivot(scale, new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f));
		GUI.DrawTexture(rect, tex);
		GUI.matrix = old;
	}

	/// <summary>
	/// 抖动图：每 interval 秒绕中心左右摆动一次，最大 angle 度
	/// </summary>
	public static void DrawShockTexture(Rect rect, Texture2D tex, float interval, float angle)
	{
		// Example with interval 3 and angle 10: t runs from 0 to 3. For the first 0.5 s the angle
		// is 10·sin(t/0.5·4π), which makes two full left-right swings. For the remaining 2.5 s the
		// image is drawn still. An interval of 0 or less keeps t at 0, which gives angle 0.
		float t = interval > 0 ? fRotateAroundTime % interval : 0f;
		if (t >= SHOCK_TIME)
		{
			GUI.DrawTexture(rect, tex);
			return;
		}
		float a = angle * Mathf.Sin(t / SHOCK_TIME * Mathf.PI * 4f);
		Vector3 pivot = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, 0f);
		Matrix4x4 old = GUI.matrix;
		// Moves the pivot to the origin, rotates about z, and moves it back. This is composed with
		// the existing GUI matrix, which is restored after the draw.
		GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(new Vector3(0f, 0f, a)), Vector3.one)
			* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * old;
		GUI.DrawTexture(rect, tex);
		GUI.matrix = old;
	}

	/// <summary>
	/// 九宫格绘制：四角保持 border 像素不拉伸
	/// </summary>
	public static void DrawTextureWithPixBorder(Rect rect, Texture2D tex, int border)
	{
		if (tex == null)
			return;
		// The screen border is capped at half of the rect's shorter side, and the texture border
		// at half of the texture, so the corners never overlap.
		float b = Mathf.Min(border, Mathf.Min(rect.width, rect.height) * 0.5f);
		float u = tex.width > 0 ? Mathf.Min(0.5f, border / (float)tex.width) : 0f;
		float v = tex.height > 0 ? Mathf.Min(0.5f, border / (float)tex.height) : 0f;
		float[] xs = { rect.x, rect.x + b, rect.x + rect.width - b, rect.x + rect.width };
		float[] ys = { rect.y, rect.y + b, rect.y + rect.height - b, rect.y + rect.height };
		float[] us = { 0f, u, 1f - u, 1f };
		float[] vs = { 1f, 1f - v, v, 0f };	//纹理坐标 y 向上
		for (int row = 0; row < 3; row++)
		{
			for (int col = 0; col < 3; col++)
			{
				Rect pos = new Rect(xs[col], ys[row], xs[col + 1] - xs[col], ys[row + 1] - ys[row]);
				// Slices that collapse to zero, such as the middle when the border fills half the
				// rect, are skipped.
				if (pos.width <= 0 || pos.height <= 0)
					continue;
				// Texture rects are built from the bottom up: row 0 samples v from 1-v to 1, which
				// is the top strip of the image.
				Rect coords = new Rect(us[col], vs[row + 1], us[col + 1] - us[col], vs[row] - vs[row + 1]);
				GUI.DrawTextureWithTexCoords(pos, tex, coords);
			}
		}
	}

	/// <summary>
	/// 图片数字（digits[0..9]），在 (x, y, w, h) 处居中，每位宽 w*scale
	/// </summary>
	public static void DrawBattleNumber(int number, float scale, float x, float y, float w, float h, Texture2D[] digits)
	{
		// The sign is dropped, so a negative number draws as its absolute value. Example: 125 with
		// w 40 and scale 0.5 gives 20-wide digits, 60 wide in total, starting 10 left of x.
		string text = Mathf.Abs(number).ToString();
		float dw = w * scale;
		float dh = h * scale;
		float sx = x + (w - dw * text.Length) * 0.5f;
		float sy = y + (h - dh) * 0.5f;
		for (int i = 0; i < text.Length; i++)
		{
			GUI.DrawTexture(new Rect(sx + i * dw, sy, dw, dh), digits[text[i] - '0']);
		}
	}
}
