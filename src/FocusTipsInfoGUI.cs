/*
 * Tip popup with id 3 that shows one line of text. Open starts a countdown of the given seconds.
 * While the popup has focus, Action closes it when the time runs out, or on a left click when
 * input is enabled. GUIEvent then runs the end callback.
 */
using UnityEngine;

/// <summary>
/// 获得焦点的提示：显示一段文字，点击或到时后关闭，关闭后调用 end（如自动前往商城）。
/// </summary>
public class FocusTipsInfoGUI : IGUI
{
	public delegate void TipsEnd();

	private const int GUI_ID = 3;

	private GuiData gdata;
	private GUIResource guiRes;
	private float fShowTime;
	private float fEndTime;
	private string strText;
	private TipsEnd end;

	//show_black: 背后压暗
	public FocusTipsInfoGUI(float time, string text, bool show_black, TipsEnd end)
	{
		fShowTime = time;
		strText = text;
		this.end = end;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("FocusTipsInfoGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
	}

	public void Open()
	{
		gdata.isShow = true;
		// The countdown starts at Open rather than in the constructor, so time before GUIManager
		// opens the tip does not count.
		fEndTime = Time.time + fShowTime;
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
	{
		// A tip that another window covers does nothing; if its time ran out meanwhile, it closes
		// on the first frame after focus returns.
		if (gdata == null || !gdata.isFocus)
		{
			return;
		}
		if (Time.time >= fEndTime || (Control.inputManager.GetState() && Control.inputManager.GetMouseButtonDown(0)))
		{
			GUIEvent(0);
		}
	}

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
			GUI.Label(guiRes.rects[1], strText, CommonText.str22middleStyles[0]);
			GUI.EndGroup();
		}
	}

	//关闭，之后调用 end（只调用一次）
	public void GUIEvent(int eventType)
	{
		// end is cleared before closing, so a repeated GUIEvent cannot run the callback twice. The
		// callback runs after CloseGUI, so anything it opens goes on top of a stack that no longer
		// holds this tip.
		TipsEnd e = end;
		end = null;
		Control.guiManager.CloseGUI(GUI_ID);
		if (e != null)
		{
			e();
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
