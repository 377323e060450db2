/*
 * A popup with a title, a text and a close button. Init builds the GuiData from the ShowDesGUI
 * layout and must run before Open, Draw or SetFoucs. Draw runs the IMGUI group each frame and
 * sends a close-button click to GUIEvent, which closes the window by its fixed id and then calls
 * the optional handler's ProcessOK. Close frees the layout resource and drops the GuiData, after
 * which Draw and GUIEvent do nothing.
 */
using UnityEngine;

/// <summary>
/// 说明框：标题、说明文字和关闭按钮。关闭后若有处理者则调用其 ProcessOK。
/// </summary>
public class ShowDesGUI : IGUI
{
	private const int GUI_ID = 5;

	private GuiData gdata;
	private GUIResource guiRes;
	private string strTitle;
	private string strText;
	private IGUIEvent handler;

	public ShowDesGUI(string title, string text, IGUIEvent handler)
	{
		strTitle = title;
		strText = text;
		this.handler = handler;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("ShowDesGUI");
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
			GUI.Label(guiRes.rects[1], strTitle, CommonText.str24middleStyles[0]);
			GUI.Label(guiRes.rects[2], strText, CommonText.str20leftStyles[0]);
			if (GUI.Button(guiRes.rects[3], string.Empty, CommonStyle.closeBtnStyle))
			{
				GUIEvent(0);
			}
			GUI.EndGroup();
		}
	}

	public void GUIEvent(int eventType)
	{
		// Clicks count only while this window has focus and the input manager reports a usable
		// state.
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		// The window is closed before the handler runs; with no handler the click only closes it.
		Control.guiManager.CloseGUI(GUI_ID);
		if (handler != null)
		{
			handler.ProcessOK();
		}
	}

	public void SetFoucs(bool ok)
	{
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
