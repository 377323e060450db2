using UnityEngine;

/// <summary>
/// 关卡中点击位置的反馈框：按下处显示一个方框，随时间缩小消失。
/// </summary>
public class ClickBoxGUI
{
	/// <summary>
	/// One shared instance. Its Draw both detects a new press and draws the box, so clicks are
	/// noticed only in passes where Draw is called.
	/// </summary>
	public static readonly ClickBoxGUI Instance = new ClickBoxGUI();

	private const float SHOW_TIME = 0.3f;	//显示时长（秒）
	private const float BOX_SIZE = 60f;		//初始边长

	private Vector2 clickPos;
	private float fClickTime = -1f;

	public void Draw()
	{
		if (Control.inputManager.GetMouseButtonDown(0))
		{
			clickPos = Control.inputManager.ScaledScreenMousePosition;
			fClickTime = Time.time;
		}
		// -1 means no box is showing.
		if (fClickTime < 0f)
		{
			return;
		}
		float t = (Time.time - fClickTime) / SHOW_TIME;
		if (t >= 1f)
		{
			// After 0.3 s the box is hidden until the next press.
			fClickTime = -1f;
			return;
		}
		// The side shrinks linearly from 60 to 30; at 0.15 s, t is 0.5 and the side is 45,
		// centered on the press point.
		float size = BOX_SIZE * (1f - t * 0.5f);
		GUI.Box(new Rect(clickPos.x - size * 0.5f, clickPos.y - size * 0.5f, size, size), string.Empty);
	}
}
