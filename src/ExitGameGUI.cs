/*
 * Confirmation dialog with id 7, built on ShowInfoGUI. Setting ShowExitQuestion to true opens it
 * only if it is not already shown. OK quits the game and Cancel closes the dialog.
 */
using UnityEngine;

/// <summary>
/// 退出游戏询问框（SDK 的退出回调置 ShowExitQuestion）。确定退出游戏，取消关闭询问框。
/// </summary>
public class ExitGameGUI : ShowInfoGUI, IGUIEvent
{
	private const int GUI_ID = 7;
	private static bool showExitQuestion;

	//置为 true 时打开询问框（已打开时不重复打开）
	public static bool ShowExitQuestion
	{
		get
		{
			return showExitQuestion;
		}
		set
		{
			if (value && !showExitQuestion)
			{
				showExitQuestion = true;
				Control.guiManager.OpenGUI(new ExitGameGUI());
			}
			showExitQuestion = value;
		}
	}

	public ExitGameGUI()
		: base(null, S._("确定要退出游戏吗？"), S._("提示"))
	{
		iGUIId = GUI_ID;
		SetGUIEvent(this);
	}

	public override void Close()
	{
		base.Close();
		// Clearing the flag lets the next ShowExitQuestion = true open a new dialog.
		showExitQuestion = false;
	}

	public void ProcessOK()
	{
		Control.QuitGame();
	}

	public void ProcessCancel()
	{
		Control.guiManager.CloseGUI(GUI_ID);
	}
}
