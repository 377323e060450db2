/*
 * Tracks a mouse drag inside a screen area along one axis and turns it into a scroll offset.
 * Update must be called every frame: a press inside the area starts a drag, each held frame adds
 * the pointer movement, and the release decides whether it was a click. Each enabled Update clamps
 * the offset so the content cannot scroll past either end.
 */
using UnityEngine;

/// <summary>
/// 拖动滚动区：在区域内按下后拖动，CurrSlidePos 在 0 到 -(MaxLength - 区域长度) 之间移动
/// </summary>
public class Slide
{
	const float CLICK_DISTANCE = 10f;	//移动不超过该距离的松开算点击

	private Rect area;				//屏幕坐标（设计像素）
	private InputManager input;
	private int button;				//鼠标键
	private SlideType type;
	private float currSlidePos;
	private bool dragging;
	private float lastPos;
	private float moved;
	private bool isClick = true;

	public float MaxLength { get; set; }	//内容总长度
	public bool Enable { get; set; }
	public float CurrSlidePos { get { return currSlidePos; } }
	public bool IsClick { get { return isClick; } }	//最近一次松开是点击而不是拖动

	/// <param name="touch">鼠标键，-1 为左键</param>
	public Slide(Rect rect, InputManager inputManager, int touch, SlideType slideType, float maxLength = 1000f)
	{
		area = rect;
		input = inputManager;
		// Negative touch values map to mouse button 0.
		button = touch < 0 ? 0 : touch;
		type = slideType;
		MaxLength = maxLength;
		Enable = true;
	}

	public void Update()
	{
		if (!Enable)
		{
			dragging = false;
			return;
		}

		Vector2 mouse = input.ScaledScreenMousePosition;
		float pos = type == SlideType.LeftRight ? mouse.x : mouse.y;

		// A drag starts only on the press frame and only while the input manager accepts input;
		// later frames follow the pointer even outside the area.
		if (Input.GetMouseButtonDown(button) && area.Contains(mouse) && input.GetState())
		{
			dragging = true;
			lastPos = pos;
			moved = 0f;
		}
		if (dragging && Input.GetMouseButton(button))
		{
			float delta = pos - lastPos;
			lastPos = pos;
			moved += Mathf.Abs(delta);
			currSlidePos += delta;
		}
		if (dragging && Input.GetMouseButtonUp(button))
		{
			dragging = false;
			// Total path length is compared, not net distance: 6 right then 6 back adds up to 12,
			// which counts as a drag.
			isClick = moved <= CLICK_DISTANCE;
		}

		float view = type == SlideType.LeftRight ? area.width : area.height;
		// The lower bound is view length minus content length, for example 400 - 1000 = -600;
		// content shorter than the view pins the offset at 0.
		float min = Mathf.Min(0f, view - MaxLength);
		if (currSlidePos < min)
			currSlidePos = min;
		if (currSlidePos > 0f)
			currSlidePos = 0f;
	}

	/// <summary>
	/// 矩形平移
	/// </summary>
	public static Rect OffsetRect(Rect rect, Vector2 offset)
	{
		return new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
	}

	/// <summary>
	/// 矩形平移，再加格子偏移 (dx, dy)
	/// </summary>
	public static Rect OffsetRect(Rect rect, Vector2 offset, float dx, float dy)
	{
		return new Rect(rect.x + offset.x + dx, rect.y + offset.y + dy, rect.width, rect.height);
	}
}
