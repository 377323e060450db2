/*
 * Pop-up showing one prop's icon over a quality-coloured square with its name and text, closing on
 * any click while focused. It registers under GUIDef.PopUpGUI, so closing goes through the GUI
 * manager by that id. Init must run before Open or Draw; Close frees the resource and nulls gdata,
 * after which Action and Draw do nothing.
 */
using UnityEngine;

/// <summary>
/// 道具信息弹框：图标、名字和说明，点击任意处关闭。
/// </summary>
public class PropsInfoGUI : IGUI
{
	private GuiData gdata;
	private GUIResource guiRes;
	private Texture2D icon;
	private string strDes;
	private string strName;
	private short bQuality;

	public PropsInfoGUI(Texture2D icon, string des, string name, short quality)
	{
		this.icon = icon;
		strDes = des;
		strName = name;
		bQuality = quality;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUIDef.PopUpGUI;
		guiRes = new GUIResource("PropsInfoGUI");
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

	//点击关闭
	public void Action()
	{
		if (gdata == null || !gdata.isFocus)
		{
			return;
		}
		// Needs the input manager enabled as well as focus, so a click while input is blocked is
		// ignored.
		if (Control.inputManager.GetState() && Control.inputManager.GetMouseButtonDown(0))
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
			// bQuality indexes the background table directly, and the icon is drawn in the same
			// rect on top of it.
			GUI.DrawTexture(guiRes.rects[1], CommonTexture2.PropsColorBGSquare[bQuality]);
			if (icon != null)
			{
				GUI.DrawTexture(guiRes.rects[1], icon);
			}
			GUI.Label(guiRes.rects[2], strName, CommonText.str22leftStyles[0]);
			GUI.Label(guiRes.rects[3], strDes, CommonText.str18leftStyles[0]);
			GUI.EndGroup();
		}
	}

	public void GUIEvent(int eventType)
	{
		Control.guiManager.CloseGUI(GUIDef.PopUpGUI);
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
