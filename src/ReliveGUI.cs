/*
 * Shows the death dialog for the local player and handles its two buttons. Draw draws it on each
 * GUI pass while it is shown, and each button goes through GUIEvent: giving up opens the failure
 * screen, and reviving refills the player's health after any ingot cost is paid. Init must run
 * before Open and Draw because it builds gdata and guiRes. Close frees both, and Draw then draws
 * nothing.
 */
using UnityEngine;
using ComponentEngine;

/// <summary>
/// 复活界面（玩家阵亡时打开）：复活恢复全部生命，放弃则挑战失败。
/// 不免费时复活花费元宝，不足时提示并前往商城。
/// </summary>
public class ReliveGUI : IGUI
{
	private const int GUI_ID = 8;
	private const int BTN_RELIVE = 0;
	private const int BTN_GIVE_UP = 1;

	private GuiData gdata;
	private GUIResource guiRes;
	private bool isFree;
	private int iPrice;		//复活价格（元宝），当前关卡的复活消耗

	public ReliveGUI(bool free)
	{
		isFree = free;
		// The price is read once when the dialog is built and is not refreshed while it stays
		// open.
		iPrice = Control.sceneManager.CurrReliveConsume;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		gdata.isShowBlack = true;
		guiRes = new GUIResource("ReliveGUI");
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
			Window();
			GUI.EndGroup();
		}
	}

	void Window()
	{
		GUI.DrawTexture(guiRes.rects[0], guiRes.images[0]);
		GUI.Label(guiRes.rects[1], S._("你已阵亡"), CommonText.str30middleStyles[0]);
		GUI.Label(guiRes.rects[2], isFree ? S._("可以免费复活，复活后生命全满。") : string.Format(S._("花费{0}元宝复活，复活后生命全满。"), iPrice), CommonText.str20middleStyles[0]);
		if (GUI.Button(guiRes.rects[3], S._("复活"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_RELIVE);
			// Returning here skips the give-up button in the pass where relive was handled,
			// because GUIEvent may have just asked the GUI manager to close this window.
			return;
		}
		if (GUI.Button(guiRes.rects[4], S._("放弃"), CommonStyle.orangeSquareBtnStyle))
		{
			GUIEvent(BTN_GIVE_UP);
		}
	}

	public void GUIEvent(int eventType)
	{
		// Clicks are ignored unless this window has focus and the input manager reports a true
		// state.
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		if (eventType == BTN_GIVE_UP)
		{
			Control.guiManager.CloseGUI(GUI_ID);
			ChooseFubenGUI.OpenFailedFubenGUI();
			return;
		}
		if (!isFree)
		{
			// With too few ingots, this opens the shop for item id 1 with the full price as the
			// needed count. It charges nothing and leaves this dialog open.
			if (PlayerManager.currRecord.Ingot < iPrice)
			{
				Goods ingot = new Goods();
				ingot.iPropId = 1;
				ingot.NeedCount = iPrice;
				ingot.GotoBuy();
				return;
			}
			PlayerManager.currRecord.ModifyIngot(-iPrice, false, false, S._("复活"), 1);
		}
		Control.guiManager.CloseGUI(GUI_ID);
		Relive();
	}

	//本地玩家生命回满（通知血量变化，场景管理据此取消阵亡状态）
	static void Relive()
	{
		DomeUnitCore player = PlayerManager.playerState;
		if (player == null || player.CombatPart == null)
		{
			return;
		}
		CombatPartComponent attr = player.CombatPart;
		// This adds the missing amount rather than setting a value: a maximum of 1000 and a
		// current value of 0 give +1000, which ends at full health.
		attr.ChangeAttribute(EnumAttrType.iCurrHp, attr.iMaxHp - attr.iCurrHp, true);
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
