/*
 * Treasure-dig entry window with id 12. Init builds the layout from "DigGUI". Each frame, Draw
 * reads prices and counters straight from DigManager's static fields, so the window holds no dig
 * state and shows new free counts as soon as a dig changes them. Button clicks go through
 * GUIEvent, which either closes the window through GUIManager or calls DigManager.OneDig or
 * TenDig. GUIEvent ignores clicks unless the window has focus, input is enabled and the guide
 * allows UI events.
 */
using UnityEngine;

/// <summary>
/// 挖宝入口：显示单次、十次挖宝的价格或剩余免费次数，按钮进行挖宝（结果界面由 DigManager 打开）。
/// </summary>
public class DigGUI : IGUI
{
	private const int GUI_ID = 12;

	private GuiData gdata;
	private GUIResource guiRes;

	public DigGUI()
	{ }

	public void Init()
	{
		gdata = new GuiData();
		// The window stays hidden until GUIManager calls Open after Init, because Draw checks
		// isShow.
		gdata.isShow = false;
		gdata.id = GUI_ID;
		gdata.isDrawEconomic = true;
		guiRes = new GUIResource("DigGUI");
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
		// Clearing gdata is how GUIManager's Top, FindGUI and IsOpen know this window is closed,
		// and Draw returns early once it is null.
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
		GUI.Label(guiRes.rects[1], S._("挖宝"), CommonText.str30middleStyles[0]);
		GUI.Label(guiRes.rects[3], S._("挖宝一次"), CommonText.str24middleStyles[0]);
		GUI.Label(guiRes.rects[4], S._("挖宝十次"), CommonText.str24middleStyles[0]);
		DrawPrice(5, 7, DigManager.iOneDigTime, DigManager.iFreeOneDigTime, DigManager.iOneDigPrice);
		DrawPrice(6, 8, DigManager.iTenDigTime, DigManager.iFreeTenDigTime, DigManager.iTenDigPrice);
		if (GUI.Button(guiRes.rects[2], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent((int)Buttons.CANCEL);
			// Returning here matters because closing sets guiRes to null, and the remaining button
			// code would index it.
			return;
		}
		if (GUI.Button(guiRes.rects[9], S._("挖一次"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent((int)Buttons.ONE_DIG);
			return;
		}
		if (GUI.Button(guiRes.rects[10], S._("挖十次"), CommonStyle.bigGreenSquareBtnStyle))
		{
			GUIEvent((int)Buttons.TEN_DIG);
		}
	}

	//免费次数未用完显示剩余免费次数，否则显示元宝图标和价格
	void DrawPrice(int iconRect, int textRect, int used, int free, int price)
	{
		// Example: with 1 used and 3 free the label shows 2 free digs left; once used reaches
		// free, the label is replaced by the economic icon at index 1 and the price.
		if (used < free)
		{
			GUI.Label(guiRes.rects[textRect], string.Format(S._("免费{0}次"), free - used), CommonText.str22middleStyles[0]);
		}
		else
		{
			GUI.DrawTexture(guiRes.rects[iconRect], CommonTexture2.EconomicIcon[1]);
			GUI.Label(guiRes.rects[textRect], price.ToString(), CommonText.str22middleStyles[0]);
		}
	}

	public void GUIEvent(int eventType)
	{
		// A click counts only while GUIManager has given this window focus (it is top-most) and
		// input is enabled.
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		switch ((Buttons)eventType)
		{
			case Buttons.CANCEL:
				Control.guiManager.CloseGUI(GUI_ID);
				break;
			case Buttons.ONE_DIG:
				DigManager.OneDig();
				break;
			case Buttons.TEN_DIG:
				DigManager.TenDig();
				break;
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
