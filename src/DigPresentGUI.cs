/*
 * Popup with id 13 for the extra reward from a ten-dig. Init loads the present's icon and grants
 * the present straight away, so the item is given as soon as the window opens, not when the button
 * is pressed. Draw shows the quality background, the icon, the name and the count. The button
 * closes the window through GUIManager, and Close frees the layout and calls LoadIcon(true) on the
 * present.
 */
using UnityEngine;

/// <summary>
/// 十次挖宝的额外奖励：打开时发放，显示图标、名字和数量，领取按钮关闭。
/// </summary>
public class DigPresentGUI : IGUI
{
	private const int GUI_ID = 13;

	private GuiData gdata;
	private GUIResource guiRes;
	private Goods present;

	public DigPresentGUI(Goods present)
	{
		this.present = present;
	}

	//与挖宝结果界面一样，显示即发放
	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("DigPresentGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		// The icon has to be loaded here because Draw uses present.icon from the first frame.
		present.LoadIcon();
		Props[] ret = null;
		// Each window grants its present once, and the array passed by reference is not read
		// afterwards.
		present.HandleGetGoods(ref ret, 1);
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
		// This LoadIcon(true) call is paired with the LoadIcon call made in Init.
		present.LoadIcon(true);
	}

	public void Action()
	{ }

	public void Draw()
	{
		if (gdata != null && gdata.isShow)
		{
			GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
			GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
			GUI.Label(guiRes.rects[1], S._("十次挖宝额外奖励"), CommonText.str24middleStyles[0]);
			// bQuality is used directly as the index into PropsColorBGSquare, so it must be within
			// that array's bounds.
			GUI.DrawTexture(guiRes.rects[2], CommonTexture2.PropsColorBGSquare[present.bQuality]);
			GUI.DrawTexture(guiRes.rects[2], present.icon);
			GUI.Label(guiRes.rects[3], present.strName, CommonText.str20middleStyles[0]);
			GUI.Label(guiRes.rects[4], "X" + present.NeedCount, CommonText.str20middleStyles[0]);
			if (GUI.Button(guiRes.rects[5], S._("领    取"), CommonStyle.greenSquareBtnStyle))
			{
				GUIEvent((int)Buttons.CLOSE);
			}
			GUI.EndGroup();
		}
	}

	public void GUIEvent(int eventType)
	{
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		Control.guiManager.CloseGUI(GUI_ID);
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
