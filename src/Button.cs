/*
 * Touch button for the fight screen. Update does the hit test for the frame and stores the pressed
 * state. Draw then picks the down or up texture from that stored state, so Update has to run
 * before Draw in the same frame for the right texture to show.
 */
using UnityEngine;

/// <summary>
/// 战斗界面的触摸按钮：在 FightGUI.Update 里检查点击，在 Draw 里画按下/抬起的图。
/// isHold 为 true（普通攻击）时按住就一直算点击。
/// </summary>
public class Button
{
	private Texture2D upTex;
	private Texture2D downTex;
	private bool isHold;
	private bool isDown = false;

	public Button(int id, Texture2D up, Texture2D down, bool hold)
	{
		upTex = up;
		downTex = down;
		isHold = hold;
	}

	public void SetTex(Texture2D up, Texture2D down)
	{
		upTex = up;
		downTex = down;
	}

	//本帧在 rect 内点击（或按住）时返回 true
	public bool Update(Rect rect)
	{
		// Cleared first so that any early return leaves the button drawn up.
		isDown = false;
		if (!Control.inputManager.GetState())
		{
			return false;
		}
		if (!rect.Contains(Control.inputManager.ScaledScreenMousePosition))
		{
			return false;
		}
		// Non-hold buttons fire only on the frame the press starts; hold buttons also fire on
		// every frame the mouse button stays down.
		isDown = Control.inputManager.GetMouseButtonDown(0) || (isHold && Input.GetMouseButton(0));
		return isDown;
	}

	public void Draw(Rect rect, string text)
	{
		Texture2D tex = isDown ? downTex : upTex;
		if (tex != null)
		{
			GUI.DrawTexture(rect, tex);
		}
		// An empty string skips the label, so icon-only buttons draw just their texture.
		if (text != string.Empty)
		{
			GUI.Label(rect, text, CommonText.str20middleStyles[0]);
		}
	}

	//图片属于界面布局，由布局释放
	public void Free()
	{
		upTex = null;
		downTex = null;
	}
}
