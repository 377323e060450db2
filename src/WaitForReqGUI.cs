/*
 * A modal wait box. Init lays it out from the WaitForReqGUI resource with the background darkened,
 * and Open shows it. Draw paints a frame and a fixed waiting label until CallBack asks the GUI
 * manager to close WAIT_FOR_REQ. Close frees the resource and drops gdata, after which Draw does
 * nothing.
 */
using UnityEngine;

/// <summary>
/// 等待请求的遮挡框（如兑换码请求）。请求返回时 CallBack 关闭它。
/// </summary>
public class WaitForReqGUI : IGUI
{
	public enum EWait
	{
		NET,	//网络请求
	}

	private GuiData gdata;
	private GUIResource guiRes;

	public WaitForReqGUI(EWait wait, IGUIEvent handler)
	{
	}

	//等待结束：关闭
	public void CallBack(EWait wait)
	{
		Control.guiManager.CloseGUI(GUIType.WAIT_FOR_REQ);
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIType.WAIT_FOR_REQ;
		gdata.isShowBlack = true;
		guiRes = new GUIResource("WaitForReqGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public void Close()
	{
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
	}

	public void Action()
	{ }

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
			GUI.Label(guiRes.rects[1], S._("请稍候..."), CommonText.str24middleStyles[0]);
			GUI.EndGroup();
		}
	}

	public void GUIEvent(int eventType)
	{ }

	public void SetFoucs(bool ok)
	{
		// gdata is null before Init and after Close, so this may only be called while the box
		// exists.
		gdata.isFocus = ok;
	}

	public int CurrentClickButton()
	{
		return (int)PageButton.NONE;
	}

	public void DrawHintBox(Rect targetposition, bool showme, HintType type)
	{ }

	public GuiData GetGUIData()
	{
		return gdata;
	}

	public void SetGUIResourceList()
	{ }
}
