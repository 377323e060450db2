/*
 * Shows the store with one tab per currency or gift type, four item rows per page, each with a
 * price and a buy button. Init loads the rows of the starting tab and their 60x60 icons; switching
 * tabs frees those icons and loads the new tab, and Close frees them too. Draw maps tab, row and
 * paging clicks to GUIEvent codes, and a row's buy hands the item to StoreData.DoBuy with
 * FinishBuy as the callback, which then refreshes every row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城：元宝、铜钱、礼包三个页签，每页列出该页签的商品（图标、名字、内容、价格、购买按钮），分页翻看。
/// </summary>
public class StoreGUI : IGUI
{
	private const int ROW_COUNT = 4;	//每页行数
	private const int BTN_CLOSE = -1;
	private const int BTN_PREV = -2;
	private const int BTN_NEXT = -3;
	/// <summary>
	/// A tab click sends 100 plus the tab index, for example 101 for the second tab.
	/// </summary>
	private const int BTN_TAB = 100;	//BTN_TAB + 页签
	//其余事件为本页行号：购买该行商品

	private static readonly EStoreType[] TABS = { EStoreType.EIngot, EStoreType.ECoins, EStoreType.EGift };

	private GuiData gdata;
	private GUIResource guiRes;
	private EStoreType showTab;
	private List<StoreData> rows = new List<StoreData>();
	/// <summary>
	/// Parallel to rows: icons[i] belongs to rows[i].
	/// </summary>
	private Texture2D[] icons = new Texture2D[0];
	private int iPage;
	private string[] strTabs;

	public StoreGUI(EStoreType tab)
	{
		showTab = tab;
	}

	public void Init()
	{
		gdata = new GuiData();
		gdata.isShow = false;
		gdata.id = (int)EGUIType.eStoreGUI;
		gdata.isDrawEconomic = true;
		guiRes = new GUIResource("StoreGUI");
		gdata.width = guiRes.width;
		gdata.height = guiRes.height;
		gdata.x = guiRes.ox;
		gdata.y = guiRes.oy;
		strTabs = new string[] { S._("元宝"), S._("铜钱"), S._("礼包") };
		LoadRows();
	}

	//切换页签
	public void SetShowTab(EStoreType tab)
	{
		// Selecting the current tab again keeps the loaded rows, icons and page.
		if (tab == showTab)
		{
			return;
		}
		showTab = tab;
		FreeIcons();
		LoadRows();
	}

	void LoadRows()
	{
		// Matching items are Reset as they are listed and keep the table's order; every load
		// returns to page 0.
		rows.Clear();
		foreach (StoreData sd in StoreManager.allStore)
		{
			//消费类型 >= 10 的是前往其他界面的礼包，不在商城出售
			if (sd.bigType == showTab && (byte)sd.ConsumeType < 10)
			{
				sd.Reset();
				rows.Add(sd);
			}
		}
		icons = new Texture2D[rows.Count];
		for (int i = 0; i < rows.Count; i++)
		{
			// Icons are loaded by name here and released by the same names in FreeIcons, so each
			// LoadRows is paired with a FreeIcons before the rows change.
			icons[i] = Resource.GetIcon(rows[i].strIcon, 60, 60);
		}
		iPage = 0;
	}

	void FreeIcons()
	{
		// Freeing also empties rows, which LoadRows then refills.
		for (int i = 0; i < rows.Count; i++)
		{
			Resource.FreeIcon(rows[i].strIcon);
		}
		rows.Clear();
		icons = new Texture2D[0];
	}

	//购买完成：刷新价格与可购状态
	void FinishBuy(StoreData store)
	{
		// All rows are reset, not only the bought one, so price text and sold-out state refresh
		// across the tab.
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].Reset();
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
		FreeIcons();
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
		GUI.Label(guiRes.rects[1], S._("商城"), CommonText.str30middleStyles[0]);
		if (GUI.Button(guiRes.rects[2], string.Empty, CommonStyle.closeBtnStyle))
		{
			GUIEvent(BTN_CLOSE);
			return;
		}
		for (int i = 0; i < TABS.Length; i++)
		{
			// The selected tab is drawn orange and the others gray; index i matches both TABS and
			// strTabs.
			GUIStyle style = TABS[i] == showTab ? CommonStyle.orangeSquareBtnStyle : CommonStyle.buttonGrayStyle;
			if (GUI.Button(guiRes.rects[3 + i], strTabs[i], style))
			{
				GUIEvent(BTN_TAB + i);
				return;
			}
		}
		for (int i = 0; i < ROW_COUNT; i++)
		{
			int index = iPage * ROW_COUNT + i;
			if (index >= rows.Count)
			{
				break;
			}
			// Row offsets step by the height of layout rect 6; rects 6 to 11 make up one row.
			if (DrawRow(rows[index], icons[index], i * guiRes.rects[6].height))
			{
				GUIEvent(i);
				return;
			}
		}
		// Ceiling division with at least one page: 9 items at 4 rows per page give 3 pages.
		int pages = Mathf.Max(1, (rows.Count + ROW_COUNT - 1) / ROW_COUNT);
		GUI.Label(guiRes.rects[14], string.Format("{0}/{1}", iPage + 1, pages), CommonText.str20middleStyles[0]);
		if (iPage > 0 && GUI.Button(guiRes.rects[12], S._("上一页"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_PREV);
			return;
		}
		if (iPage < pages - 1 && GUI.Button(guiRes.rects[13], S._("下一页"), CommonStyle.greenSquareBtnStyle))
		{
			GUIEvent(BTN_NEXT);
		}
	}

	//画一行商品，返回是否点了购买
	bool DrawRow(StoreData sd, Texture2D icon, float dy)
	{
		GUI.DrawTexture(Row(6, dy), guiRes.images[6]);
		GUI.DrawTexture(Row(7, dy), CommonTexture2.PropsColorBGSquare[sd.bQuality]);
		GUI.DrawTexture(Row(7, dy), icon);
		GUI.Label(Row(8, dy), sd.strName, CommonText.str22leftStyles[0]);
		GUI.Label(Row(9, dy), sd.strGoods, CommonText.str18leftStyles[0]);
		GUI.Label(Row(10, dy), PriceText(sd), CommonText.str20middleStyles[sd.iMoneyColor]);
		// A limit of -1 means unlimited; once the bought count reaches the limit, a sold-out label
		// replaces the button.
		if (sd.iMaxBuyTime != -1 && sd.iHadBuyTime >= sd.iMaxBuyTime)
		{
			GUI.Label(Row(11, dy), S._("已售完"), CommonText.str20middleStyles[0]);
			return false;
		}
		return GUI.Button(Row(11, dy), S._("购买"), CommonStyle.orangeSquareBtnStyle);
	}

	Rect Row(int index, float dy)
	{
		Rect r = guiRes.rects[index];
		r.y += dy;
		return r;
	}

	static string PriceText(StoreData sd)
	{
		// The currency name is appended by consume type; any other type, ERmb included, shows the
		// bare final price text.
		switch (sd.ConsumeType)
		{
			case EComsumeType.EIngot:
				return sd.strFinalPrice + S._("元宝");
			case EComsumeType.ECoins:
				return sd.strFinalPrice + S._("铜钱");
			case EComsumeType.EBossMoney:
				return sd.strFinalPrice + S._("世界BOSS币");
			case EComsumeType.EAthleticsMoney:
				return sd.strFinalPrice + S._("竞技币");
		}
		return sd.strFinalPrice;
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
		// Checked before the switch because only tab codes are 100 or above.
		if (eventType >= BTN_TAB)
		{
			SetShowTab(TABS[eventType - BTN_TAB]);
			return;
		}
		switch (eventType)
		{
			case BTN_CLOSE:
				Control.guiManager.CloseGUI(gdata.id);
				break;
			case BTN_PREV:
				iPage--;
				break;
			case BTN_NEXT:
				iPage++;
				break;
			default:
				// The row number becomes a list index on the current page, for example row 3 on
				// page 2 is index 11; the window name from GUIDef goes along with the purchase.
				rows[iPage * ROW_COUNT + eventType].DoBuy(GUIDef.GetGuiNameById(gdata.id), FinishBuy);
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
