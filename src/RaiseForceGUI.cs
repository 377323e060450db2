/*
 * Window listing ways to grow stronger, each opening the matching GUI, with a close button that
 * continues into the given scene when there is one. Window draws the buttons and forwards clicks
 * to GUIEvent, which checks focus, input and the guide manager, closes this window and then opens
 * the target.
 */
using UnityEngine;

/// <summary>
/// 提升战力：列出变强途径（武器、技能、伙伴、挖宝），点击前往对应界面。
/// 从关卡入口打开时，直接关闭则继续进入该关卡。
/// </summary>
public class RaiseForceGUI : IGUI
{
	private const int GUI_ID = 10;
	/// <summary>
	/// Codes 1 to 4 follow the order of strWays, since Window passes BTN_WEAPON plus the list
	/// index.
	/// </summary>
	private const int BTN_CLOSE = 0;
	private const int BTN_WEAPON = 1;
	private const int BTN_SKILL = 2;
	private const int BTN_PET = 3;
	private const int BTN_DIG = 4;

	private GuiData gdata;
	private GUIResource guiRes;
	private Scene clickScene;
	private string[] strWays;

	public RaiseForceGUI(Scene scene)
	{
		clickScene = scene;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("RaiseForceGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		// Order must match BTN_WEAPON to BTN_DIG and rects 4 to 7.
		strWays = new string[] { S._("强化武器"), S._("升级技能"), S._("培养伙伴"), S._("挖宝寻宝") };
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
			Window();
			GUI.EndGroup();
		}
	}

	void Window()
	{
		GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
		GUI.Label(guiRes.rects[1], S._("提升战力"), CommonText.str30middleStyles[0]);
		if (clickScene != null)
		{
			// The recommended power line appears only when opened from a scene.
			GUI.Label(guiRes.rects[3], string.Format(S._("{0} 推荐战力:{1}"), clickScene.strName, clickScene.iNeedPower), CommonText.str20middleStyles[0]);
		}
		if (GUI.Button(guiRes.rects[2], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(BTN_CLOSE);
			// Drawing stops after a handled click, since GUIEvent may have closed this window.
			return;
		}
		for (int i = 0; i < strWays.Length; i++)
		{
			if (GUI.Button(guiRes.rects[4 + i], strWays[i], CommonStyle.greenSquareBtnStyle))
			{
				GUIEvent(BTN_WEAPON + i);
				return;
			}
		}
	}

	public void GUIEvent(int eventType)
	{
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		// Closing comes before the switch so the next GUI or scene takes over; when a guard above
		// fails nothing closes and the window stays open.
		Control.guiManager.CloseGUI(GUI_ID);
		switch (eventType)
		{
			case BTN_CLOSE:
				if (clickScene != null)
				{
					// Without a scene the close button only closes the window.
					Control.sceneManager.LoginScene(clickScene);
				}
				break;
			case BTN_WEAPON:
				Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EWeapon, false));
				break;
			case BTN_SKILL:
				Control.guiManager.OpenGUI(new SkillGUI());
				break;
			case BTN_PET:
				Control.guiManager.OpenGUI(new PetGUI(false));
				break;
			case BTN_DIG:
				Control.guiManager.OpenGUI(new DigGUI());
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
