/*
 * Reads Unity mouse input for the interface layer and reports whether input is open at all. Mouse
 * positions are flipped into top-left GUI coordinates so they can be compared directly with layout
 * rectangles.
 */
using UnityEngine;

/// <summary>
/// 输入：点击、界面坐标下的鼠标位置、摇杆显示
/// </summary>
public class InputManager : MonoBehaviour
{
	private bool isShowJoystick = false;	//屏幕摇杆是否显示（副本中显示）

	/// <summary>
	/// 本帧按下
	/// </summary>
	public bool GetMouseButtonDown(int button)
	{
		return Input.GetMouseButtonDown(button);
	}

	/// <summary>
	/// 输入是否可用：等待网络应答时屏蔽
	/// </summary>
	public bool GetState()
	{
		// Returns true before the GUI manager exists. Once it exists, input is refused for as long
		// as the wait-for-reply screen can be found.
		return Control.guiManager == null || Control.guiManager.FindGUI(GUIType.WAIT_FOR_REQ) == null;
	}

	/// <summary>
	/// 鼠标位置，换算到界面坐标（y 向下）：布局矩形已按屏幕缩放（GUIResource），与之直接比较
	/// </summary>
	public Vector2 ScaledScreenMousePosition
	{
		get
		{
			Vector3 mouse = Input.mousePosition;
			// Unity puts the mouse origin at the bottom-left, but GUI rectangles grow downward
			// from the top. On a 720-pixel-high screen, mouse.y 700 becomes 20.
			return new Vector2(mouse.x, Screen.height - mouse.y);
		}
	}

	public void SetJoystickObject(bool show)
	{
		isShowJoystick = show;
	}
}
