/*
 * Builds shared UI resources: texture arrays, a font, text style families and button styles.
 * CommonTexture2.Load is the entry point. It loads the textures, then runs CommonFont, CommonText
 * and CommonStyle in that order, because the text and button styles read commonFont and use Scale
 * when they are created. Calling Load(false) nulls the text and button style fields and recomputes
 * the font sizes.
 */
using UnityEngine;

/// <summary>
/// 公用按钮样式（美术缺失：背景为空白贴图）
/// </summary>
public static class CommonStyle
{
	public static GUIStyle loginBtnStle;			//登录
	public static GUIStyle closeBtnStyle;			//关闭
	public static GUIStyle pauseBtnStyle;			//暂停
	public static GUIStyle buttonGrayStyle;			//灰色按钮
	public static GUIStyle bigGrayBtnStyle;			//灰色大按钮
	public static GUIStyle greenSquareBtnStyle;		//绿色按钮
	public static GUIStyle bigGreenSquareBtnStyle;	//绿色大按钮
	public static GUIStyle orangeSquareBtnStyle;	//橙色按钮

	/// <param name="load">true 创建，false 释放</param>
	public static void Load(bool load)
	{
		if (load)
		{
			// Size 0 goes through Scale as 0, which GUIStyle treats as the font's default size;
			// these are the icon-only buttons.
			loginBtnStle			= Create("btn_login", 0);
			closeBtnStyle			= Create("btn_close", 0);
			pauseBtnStyle			= Create("btn_pause", 0);
			buttonGrayStyle			= Create("btn_gray", 20);
			bigGrayBtnStyle			= Create("btn_big_gray", 24);
			greenSquareBtnStyle		= Create("btn_green", 20);
			bigGreenSquareBtnStyle	= Create("btn_big_green", 24);
			orangeSquareBtnStyle	= Create("btn_orange", 20);
		}
		else
		{
			// Clearing only drops the references; nothing else is done here.
			loginBtnStle = closeBtnStyle = pauseBtnStyle = buttonGrayStyle = null;
			bigGrayBtnStyle = greenSquareBtnStyle = bigGreenSquareBtnStyle = orangeSquareBtnStyle = null;
		}
	}

	// 按钮贴图 UI/<name>（常态）与 UI/<name>_down（按下）
	static GUIStyle Create(string name, int fontSize)
	{
		GUIStyle style = new GUIStyle();
		// Resources.Load returns null for a missing texture, which leaves that state without a
		// background.
		style.normal.background = (Texture2D)Resources.Load("UI/" + name, typeof(Texture2D));
		style.active.background = (Texture2D)Resources.Load("UI/" + name + "_down", typeof(Texture2D));
		style.normal.textColor = Color.white;
		style.active.textColor = Color.white;
		style.alignment = TextAnchor.MiddleCenter;
		// commonFont is read at creation time, so CommonFont.Load must run first or the style gets
		// whatever font is current then.
		style.font = CommonFont.commonFont;
		style.fontSize = CommonFont.Scale(fontSize);
		return style;
	}
}

/// <summary>
/// 公用文字样式：str<字号><对齐>Styles[颜色下标]
/// 颜色下标 0..2 同道具品质（白、绿、橙），ETextStyle 与 CommonTextColor 也是下标
/// </summary>
public static class CommonText
{
	public enum CommonTextColor
	{
		White = 0,
	}

	// 颜色表（17 种）
	static readonly Color[] colors =
	{
		new Color(1f, 1f, 1f),			//0 白
		new Color(0.2f, 0.9f, 0.2f),	//1 绿
		new Color(1f, 0.55f, 0f),		//2 橙
		new Color(0.75f, 0.3f, 1f),		//3 紫
		new Color(1f, 0.8f, 0.1f),		//4 金
		new Color(1f, 0.92f, 0.02f),	//5 黄
		new Color(1f, 0.1f, 0.1f),		//6 红
		new Color(1f, 0.95f, 0.6f),		//7 浅黄
		new Color(0.6f, 1f, 0.6f),		//8 浅绿
		new Color(0.2f, 0.5f, 1f),		//9 蓝
		new Color(0.6f, 0.6f, 0.6f),	//10 灰
		new Color(0.6f, 0.85f, 1f),		//11 浅蓝
		new Color(1f, 0.5f, 0.75f),		//12 粉
		new Color(1f, 1f, 0.3f),		//13 亮黄
		new Color(0.6f, 0f, 0f),		//14 暗红
		new Color(0f, 0f, 0f),			//15 黑
		new Color(0.85f, 0.7f, 0.5f),	//16 浅棕（说明文字）
	};

	public static GUIStyle[] str16leftStyles;
	public static GUIStyle[] str16middleStyles;
	public static GUIStyle[] str16rightStyles;
	public static GUIStyle[] str18leftStyles;
	public static GUIStyle[] str18middleStyles;
	public static GUIStyle[] str18rightStyles;
	public static GUIStyle[] str20leftStyles;
	public static GUIStyle[] str20middleStyles;
	public static GUIStyle[] str20rightStyles;
	public static GUIStyle[] str20lowermiddleStyles;	//支持 <color> 富文本
	public static GUIStyle[] str22leftStyles;
	public static GUIStyle[] str22middleStyles;
	public static GUIStyle[] str22rightStyles;
	public static GUIStyle[] str24leftStyles;
	public static GUIStyle[] str24middleStyles;
	public static GUIStyle[] str26middleStyles;
	public static GUIStyle[] str30middleStyles;
	public static GUIStyle[] str30rightStyles;

	/// <param name="load">true 创建，false 释放</param>
	public static void Load(bool load)
	{
		// Each family is an array with one style per color; the index chooses the color, so
		// str20middleStyles[0] is white, 20-point and centered.
		str16leftStyles			= load ? Create(16, TextAnchor.MiddleLeft) : null;
		str16middleStyles		= load ? Create(16, TextAnchor.MiddleCenter) : null;
		str16rightStyles		= load ? Create(16, TextAnchor.MiddleRight) : null;
		str18leftStyles			= load ? Create(18, TextAnchor.MiddleLeft) : null;
		str18middleStyles		= load ? Create(18, TextAnchor.MiddleCenter) : null;
		str18rightStyles		= load ? Create(18, TextAnchor.MiddleRight) : null;
		str20leftStyles			= load ? Create(20, TextAnchor.MiddleLeft) : null;
		str20middleStyles		= load ? Create(20, TextAnchor.MiddleCenter) : null;
		str20rightStyles		= load ? Create(20, TextAnchor.MiddleRight) : null;
		str20lowermiddleStyles	= load ? Create(20, TextAnchor.LowerCenter) : null;
		str22leftStyles			= load ? Create(22, TextAnchor.MiddleLeft) : null;
		str22middleStyles		= load ? Create(22, TextAnchor.MiddleCenter) : null;
		str22rightStyles		= load ? Create(22, TextAnchor.MiddleRight) : null;
		str24leftStyles			= load ? Create(24, TextAnchor.MiddleLeft) : null;
		str24middleStyles		= load ? Create(24, TextAnchor.MiddleCenter) : null;
		str26middleStyles		= load ? Create(26, TextAnchor.MiddleCenter) : null;
		str30middleStyles		= load ? Create(30, TextAnchor.MiddleCenter) : null;
		str30rightStyles		= load ? Create(30, TextAnchor.MiddleRight) : null;
	}

	static GUIStyle[] Create(int size, TextAnchor anchor)
	{
		// Array length follows the color table, so adding a color lengthens every family.
		GUIStyle[] styles = new GUIStyle[colors.Length];
		for (int i = 0; i < styles.Length; i++)
		{
			styles[i] = new GUIStyle();
			styles[i].font = CommonFont.commonFont;
			styles[i].fontSize = CommonFont.Scale(size);
			styles[i].alignment = anchor;
			styles[i].normal.textColor = colors[i];
			// Only MiddleLeft styles wrap; centered, right and LowerCenter styles do not.
			styles[i].wordWrap = anchor == TextAnchor.MiddleLeft;	//左对齐的说明文字换行
			// Rich text is on for every style, not only the lower-middle family.
			styles[i].richText = true;
		}
		return styles;
	}
}

/// <summary>
/// 公用贴图（美术缺失：空白贴图），Load(true) 同时创建公用字体、文字与按钮样式
/// </summary>
public static class CommonTexture2
{
	public static Texture2D[] PropsColorBGSquare;	//品质底框，按品质
	public static Texture2D[] EconomicIcon;			//货币图标，按道具 id（< 10）
	public static Texture2D[] DigShowTexs;			//挖宝动画帧
	public static Texture2D[] NumberStyle11;		//图片数字 0-9
	public static Texture2D[] militaryHpTexture;	//血条：0 底，1 敌方，2 友方，3 框，4 BOSS 底，5 BOSS 敌方，6 BOSS 友方
	public static Texture2D[] monsterFlagTexture;	//头顶标记：0 普通，1 BOSS，2 BOSS 箭头

	/// <param name="load">true 创建，false 释放</param>
	public static void Load(bool load)
	{
		if (load)
		{
			// Each count fixes the suffix range; for example, the quality frames load pinzhi_0 to
			// pinzhi_5.
			PropsColorBGSquare	= LoadArray("UI/pinzhi_", 6);
			EconomicIcon		= LoadArray("UI/huobi_", 10);
			DigShowTexs			= LoadArray("UI/wabao_", 5);
			NumberStyle11		= LoadArray("UI/shuzi11_", 10);
			militaryHpTexture	= LoadArray("UI/xuetiao_", 7);
			monsterFlagTexture	= LoadArray("UI/biaoji_", 3);
		}
		// Runs on both load and unload; the texture arrays above are assigned only when loading.
		CommonFont.Load(load);
		CommonText.Load(load);
		CommonStyle.Load(load);
	}

	// 贴图 <prefix>0 .. <prefix>(count-1)
	static Texture2D[] LoadArray(string prefix, int count)
	{
		Texture2D[] texs = new Texture2D[count];
		for (int i = 0; i < count; i++)
		{
			// A missing frame leaves a null at that index.
			texs[i] = (Texture2D)Resources.Load(prefix + i, typeof(Texture2D));
		}
		return texs;
	}
}

/// <summary>
/// 公用字体与字号（按屏幕高缩放）
/// </summary>
public static class CommonFont
{
	public static Font commonFont;
	public static int Size18 = 18;
	public static int Size30 = 30;

	public static void Load(bool load)
	{
		if (load)
		{
			// The font is made in code and given a name here; no glyph data is loaded in this
			// method.
			commonFont = new Font();
			commonFont.name = "common";
		}
		// Recomputed on every call with the current Screen.height, so calling Load again after a
		// resize updates these sizes.
		Size18 = Scale(18);
		Size30 = Scale(30);
	}

	/// <summary>
	/// 设计字号（720 高）换算到屏幕
	/// </summary>
	public static int Scale(int size)
	{
		// The product size * Screen.height is formed before dividing by DESIGN_HEIGHT; with a
		// design height of 720, a screen 1080 high turns size 20 into 30.
		return Mathf.RoundToInt(size * Screen.height / GUIResource.DESIGN_HEIGHT);
	}
}
