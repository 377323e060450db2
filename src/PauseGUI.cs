/*
 * Pause menu with three buttons. Open raises the shared Control.Pause counter, and Close lowers it
 * once, guarded by gdata, which Close also clears. Clicks pass through GUIEvent only while the
 * menu has focus and input is not blocked. Restart and leave first store an EndFubenQuestion, then
 * open a confirmation box that calls back into ProcessOK or ProcessCancel. On OK the menu closes
 * first, restoring the pause count, and only then does the stored question act.
 */
using UnityEngine;

/// <summary>
/// 暂停菜单：继续游戏、重新开始、退出关卡。打开时 Control.Pause 加一，关闭时减一。
/// 重新开始和退出关卡先用提示框询问（EndFubenQuestion），确定后先关闭暂停菜单再执行。
/// </summary>
public class PauseGUI : IGUI, IGUIEvent
{
	private const int GUI_ID = 6;
	private const int BTN_CONTINUE = 0;
	private const int BTN_RESTART = 1;
	private const int BTN_LEAVE = 2;

	private GuiData gdata;
	private GUIResource guiRes;
	private EndFubenQuestion question;

	public PauseGUI()
	{ }

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("PauseGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
	}

	public void Open()
	{
		gdata.isShow = true;
		// The counter lets several pausing screens stack; each must be matched by one decrement.
		Control.Pause++;
	}

	public void Close()
	{
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		if (gdata != null)
		{
			// gdata is cleared below, so a second Close does not lower the pause counter again.
			Control.Pause--;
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
		GUI.Label(guiRes.rects[1], S._("暂停"), CommonText.str30middleStyles[0]);
		if (GUI.Button(guiRes.rects[2], S._("继续游戏"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_CONTINUE);
			// Returning stops drawing after the event, since closing the menu frees guiRes and
			// later rects would no longer be there.
			return;
		}
		if (GUI.Button(guiRes.rects[3], S._("重新开始"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(BTN_RESTART);
			return;
		}
		if (GUI.Button(guiRes.rects[4], S._("退出关卡"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(BTN_LEAVE);
		}
	}

	public void GUIEvent(int eventType)
	{
		// Besides the focus check, the confirmation box takes focus once open, so the menu ignores
		// clicks until it closes.
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		switch (eventType)
		{
			case BTN_CONTINUE:
				Control.guiManager.CloseGUI(GUI_ID);
				break;
			case BTN_RESTART:
				// 0 asks to restart and 1 asks to leave. The stored question is what ProcessOK and
				// ProcessCancel act on later.
				question = new EndFubenQuestion(0);
				Control.guiManager.OpenGUI(new ShowInfoGUI(this, S._("确定要重新开始本关卡吗？"), S._("提示")));
				break;
			case BTN_LEAVE:
				question = new EndFubenQuestion(1);
				Control.guiManager.OpenGUI(new ShowInfoGUI(this, S._("确定要退出本关卡吗？"), S._("提示")));
				break;
		}
	}

	//提示框确定：关闭暂停菜单，再重开或退出关卡（EndFubenQuestion 关闭提示框）
	public void ProcessOK()
	{
		// The menu closes first so the pause count drops before the level restarts or exits.
		Control.guiManager.CloseGUI(GUI_ID);
		question.ProcessOK();
	}

	public void ProcessCancel()
	{
		// Cancelling leaves the pause menu open; only the question handles the dialog.
		question.ProcessCancel();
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
