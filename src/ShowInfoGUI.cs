/*
 * A confirmation popup with a title, a message and either OK and Cancel or a lone OK button. Init
 * must run before Open and Draw; Draw lays out the ShowInfoGUI resource each frame and sends
 * button presses to GUIEvent. With an IGUIEvent set, OK and Cancel call ProcessOK or ProcessCancel
 * and leave closing to that handler; without one, any button closes the popup by its id. Close
 * frees the layout and clears the GuiData, so Draw and GUIEvent then do nothing.
 */
using UnityEngine;

/// <summary>
/// 提示框：标题、文字和确定（取消）按钮。
/// 有事件时按钮交给事件处理（是否关闭由事件决定），没有事件时按钮直接关闭提示框。
/// </summary>
public class ShowInfoGUI : IGUI
{
	private const int BTN_OK = 0;
	private const int BTN_CANCEL = 1;

	/// <summary>
	/// Protected and copied into the GuiData by Init; GUIEvent closes by the GuiData id, not by
	/// reading this field.
	/// </summary>
	protected int iGUIId = 1;
	private GuiData gdata;
	private GUIResource guiRes;
	private IGUIEvent guiEvent;
	private string strText;
	private string strTitle;
	private bool onlyOk;

	public ShowInfoGUI(IGUIEvent e, string text, string title)
	{
		guiEvent = e;
		strText = text;
		strTitle = title;
	}

	//only_ok: 只显示确定按钮
	public ShowInfoGUI(bool only_ok, string text, string title)
	{
		// This constructor leaves guiEvent null until SetGUIEvent is called, so until then the
		// buttons close the popup directly.
		onlyOk = only_ok;
		strText = text;
		strTitle = title;
	}

	public void SetGUIEvent(IGUIEvent e)
	{
		guiEvent = e;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = iGUIId;
		guiRes = new GUIResource("ShowInfoGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
	}

	public void Open()
	{
		gdata.isShow = true;
	}

	public virtual void Close()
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
			Window();
			GUI.EndGroup();
		}
	}

	void Window()
	{
		GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
		// A null or empty title leaves the title slot blank.
		if (!string.IsNullOrEmpty(strTitle))
		{
			GUI.Label(guiRes.rects[1], strTitle, CommonText.str24middleStyles[0]);
		}
		GUI.Label(guiRes.rects[2], strText, CommonText.str20middleStyles[0]);
		if (onlyOk)
		{
			if (GUI.Button(guiRes.rects[5], S._("确定"), CommonStyle.greenSquareBtnStyle))
			{
				GUIEvent(BTN_OK);
			}
			return;
		}
		if (GUI.Button(guiRes.rects[3], S._("确定"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_OK);
			// Returning after OK means Cancel is neither drawn nor handled in that pass.
			return;
		}
		if (GUI.Button(guiRes.rects[4], S._("取消"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(BTN_CANCEL);
		}
	}

	public void GUIEvent(int eventType)
	{
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		if (guiEvent == null)
		{
			Control.guiManager.CloseGUI(gdata.id);
		}
		else if (eventType == BTN_OK)
		{
			guiEvent.ProcessOK();
		}
		else
		{
			guiEvent.ProcessCancel();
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
