/*
 * Lists every pet in PetManager.allPets, four rows per page, and lets owned ones switch between
 * battle and rest. Init loads one icon per pet in list order, and the page arithmetic in Window
 * and GUIEvent relies on that order. Rows are drawn from the template rectangles 3 to 8, shifted
 * down by multiples of row 3's height. Button events use negative ids for close and paging and 0
 * to 3 for the row clicked. A row click maps back to a pet through the current page and then
 * toggles its state, saves it and rechecks the pets with CheckAllNeed. Close frees each icon by
 * the same pet name it was loaded with.
 */
using UnityEngine;

/// <summary>
/// 伙伴界面：列出全部伙伴（头像、名字、说明、状态），已拥有的可设为出战或休息（最多 PetManager.MAX_BATTLE_PET 个）。
/// 嵌在活动主界面里时（embedded）画在父界面的组内（与独立打开时同一位置，不压住父界面的页签），没有关闭按钮。
/// </summary>
public class PetGUI : IGUI, IPropModify
{
	private const int GUI_ID = 14;
	private const int ROW_COUNT = 4;	//每页行数
	private const int BTN_CLOSE = -1;
	private const int BTN_PREV = -2;
	private const int BTN_NEXT = -3;
	//其余事件为本页行号：切换该伙伴出战

	private GuiData gdata;
	private GUIResource guiRes;
	private bool isEmbedded;
	private Texture2D[] icons;
	private int iPage;

	public PetGUI(bool embedded)
	{
		isEmbedded = embedded;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = GUI_ID;
		guiRes = new GUIResource("PetGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		// The icon count is fixed at Init, and it sets how many rows and pages exist while the
		// screen is open.
		icons = new Texture2D[PetManager.allPets.Count];
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = Resource.GetIcon(PetManager.allPets[i].strIcon, 60, 60);
		}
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
		for (int i = 0; i < icons.Length; i++)
		{
			// Icons are released by pet name, one per pet, matching the loads in Init.
			Resource.FreeIcon(PetManager.allPets[i].strIcon);
		}
		icons = new Texture2D[0];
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
		GUI.Label(guiRes.rects[1], S._("伙伴"), CommonText.str30middleStyles[0]);
		// The count is read each frame, so a toggle shows at once.
		GUI.Label(guiRes.rects[12], string.Format(S._("出战 {0}/{1}"), PetManager.BattlePetCount, PetManager.MAX_BATTLE_PET), CommonText.str20middleStyles[0]);
		if (!isEmbedded && GUI.Button(guiRes.rects[2], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(BTN_CLOSE);
			return;
		}
		for (int i = 0; i < ROW_COUNT; i++)
		{
			// Page 2 (iPage 1), row 2 gives pet index 6.
			int index = iPage * ROW_COUNT + i;
			if (index >= icons.Length)
			{
				break;
			}
			// Each row uses the row-0 template rectangles moved down by i row heights.
			if (DrawRow(PetManager.allPets[index], icons[index], i * guiRes.rects[3].height))
			{
				// Only the first clicked row is handled. Drawing stops there because the page or
				// state may have changed.
				GUIEvent(i);
				return;
			}
		}
		// This rounds up: 9 pets give (9+3)/4 = 3 pages, and no pets still shows 1 page.
		int pages = Mathf.Max(1, (icons.Length + ROW_COUNT - 1) / ROW_COUNT);
		GUI.Label(guiRes.rects[11], string.Format("{0}/{1}", iPage + 1, pages), CommonText.str20middleStyles[0]);
		// Paging buttons are drawn only when their target page exists, which keeps iPage between 0
		// and pages-1.
		if (iPage > 0 && GUI.Button(guiRes.rects[9], S._("上一页"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_PREV);
			return;
		}
		if (iPage < pages - 1 && GUI.Button(guiRes.rects[10], S._("下一页"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_NEXT);
		}
	}

	//画一行伙伴，返回是否点了出战/休息
	bool DrawRow(PetData pet, Texture2D icon, float dy)
	{
		GUI.DrawTexture(Row(3, dy), guiRes.images[3]);
		GUI.DrawTexture(Row(4, dy), CommonTexture2.PropsColorBGSquare[pet.bQuality]);
		GUI.DrawTexture(Row(4, dy), icon);
		GUI.Label(Row(5, dy), pet.strName, CommonText.str22leftStyles[0]);
		GUI.Label(Row(6, dy), pet.strDes, CommonText.str18leftStyles[0]);
		if (!pet.isHad)
		{
			GUI.Label(Row(7, dy), S._("未获得"), CommonText.str20middleStyles[0]);
			// Unowned pets get no button, so row events always refer to owned pets.
			return false;
		}
		GUI.Label(Row(7, dy), pet.isBattle ? S._("出战中") : S._("休息中"), CommonText.str20middleStyles[0]);
		return GUI.Button(Row(8, dy), pet.isBattle ? S._("休息") : S._("出战"), CommonStyle.orangeSquareBtnStyle);
	}

	Rect Row(int index, float dy)
	{
		Rect r = guiRes.rects[index];
		r.y += dy;
		return r;
	}

	public void GUIEvent(int eventType)
	{
		if (gdata == null || !gdata.isFocus || !Control.inputManager.GetState())
		{
			return;
		}
		// Clicks are refused while a guide is running and this screen is not the guide's focused
		// interface.
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
		Control.audioManager.PlaySound("ui/anjian");
		switch (eventType)
		{
			case BTN_CLOSE:
				Control.guiManager.CloseGUI(GUI_ID);
				break;
			case BTN_PREV:
				iPage--;
				break;
			case BTN_NEXT:
				iPage++;
				break;
			default:
				// This uses the same page formula as Window, so the row number maps to the pet
				// that was drawn.
				ChangeBattle(PetManager.allPets[iPage * ROW_COUNT + eventType]);
				break;
		}
	}

	//出战与休息切换，出战已满时提示
	void ChangeBattle(PetData pet)
	{
		// Sending a pet to rest is always allowed; only a new battle pet is checked against the
		// limit.
		if (!pet.isBattle && PetManager.BattlePetCount >= PetManager.MAX_BATTLE_PET)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(S._("最多{0}个伙伴出战!"), PetManager.MAX_BATTLE_PET)));
			return;
		}
		pet.isBattle = !pet.isBattle;
		// The new state is saved before the requirement check, so that check sees the change.
		PetManager.SavePetState();
		PetManager.CheckAllNeed();
	}

	public void PropModifyEvent()
	{
		PetManager.CheckAllNeed();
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
