/*
 * Shows timed one-line tips as rows stacked downward, with the static current field pointing at
 * the one instance that is in charge. Init copies the pending tips out of the current instance,
 * clears that instance's list, asks the GUI manager to close GUI_ID and then makes itself current.
 * Open stamps the new tip's end time and appends it below the inherited rows. Each Action removes
 * the rows whose end time has passed and closes the GUI once none remain, while Draw sizes its
 * group to the row count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时提示：显示一行文字，到时关闭。
/// 同时只开一个提示界面：新提示打开时接过旧提示还没到时的文字，一行一行往下排，各自到时消失。
/// </summary>
public class TipsInfoGUI : IGUI
{
	public delegate void TipsEnd();

	private const int GUI_ID = 2;

	private class Tip
	{
		public string text;
		public float time;
		public float endTime;
	}

	private static TipsInfoGUI current;	//打开中的提示界面

	private GuiData gdata;
	private GUIResource guiRes;
	private Tip tip;
	private List<Tip> tips = new List<Tip>();

	//show_black: 背后压暗
	public TipsInfoGUI(float time, string text, bool show_black = false, TipsEnd end = null)
	{
		tip = new Tip();
		tip.text = text;
		tip.time = time;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("TipsInfoGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		if (current != null)
		{
			// Copy the old tips before clearing them: they keep their own end times, so they still
			// expire on their original schedule.
			tips.AddRange(current.tips);
			current.tips.Clear();
			Control.guiManager.CloseGUI(GUI_ID);
		}
		current = this;
	}

	public void Open()
	{
		gdata.isShow = true;
		// The end time is set when the tip is shown, not when it is constructed, so the countdown
		// starts at Open.
		tip.endTime = Time.time + tip.time;
		tips.Add(tip);
	}

	public void Close()
	{
		if (guiRes != null)
		{
			guiRes.Free();
			guiRes = null;
		}
		gdata = null;
		// Only the current instance resets the static, so closing an older instance that has been
		// replaced leaves the newer one registered.
		if (current == this)
		{
			current = null;
		}
		tips.Clear();
	}

	//到时的文字移除；全部到时后关闭
	public void Action()
	{
		if (gdata == null)
		{
			return;
		}
		List<Tip> ended = tips.FindAll(t => Time.time >= t.endTime);
		if (ended.Count == 0)
		{
			return;
		}
		tips.RemoveAll(t => ended.Contains(t));
		if (tips.Count == 0)
		{
			Control.guiManager.CloseGUI(GUI_ID);
		}
	}

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			// The group grows with the row count. For example, with a row height of 40 and 3 tips
			// the group is 120 high, and row i is drawn 40*i lower.
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height * tips.Count));
			for (int i = 0; i < tips.Count; i++)
			{
				float dy = gdata.height * i;
				GUI.DrawTexture(new Rect(guiRes.rects[0].x, guiRes.rects[0].y + dy, guiRes.rects[0].width, guiRes.rects[0].height), guiRes.images[0]);
				GUI.Label(new Rect(guiRes.rects[1].x, guiRes.rects[1].y + dy, guiRes.rects[1].width, guiRes.rects[1].height), tips[i].text, CommonText.str22middleStyles[0]);
			}
			GUI.EndGroup();
		}
	}

	public void GUIEvent(int eventType)
	{ }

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
