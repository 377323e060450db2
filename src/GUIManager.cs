/*
 * Keeps open screens in a list whose last live entry is the top, the only one with focus, and
 * drives each open screen's Action from Update and Draw from OnGUI. Changes and lookups take
 * guiLock. Update, OnGUI and prop events walk a snapshot and recheck each screen, so a screen may
 * close itself or open another mid-pass. A screen counts as closed once GetGUIData returns null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 界面管理：打开的界面按打开顺序排列，最后一个在最上层并拥有焦点
/// OpenGUI 也会在网络线程调用（NetManager），列表加锁
/// </summary>
public class GUIManager : MonoBehaviour
{
	public int currentEventType;		//最近的界面事件（剧情界面）
	public int currentGUIEventType;		//最近的界面事件（引导用）
	public List<GUIResource> guiResources = new List<GUIResource>();

	private Control control;
	private List<IGUI> guis = new List<IGUI>();
	private readonly object guiLock = new object();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);	//切换场景时保留
	}

	public void SetControlObject(Control ctrl)
	{
		control = ctrl;
	}

	/// <summary>
	/// 打开界面：Init、SetGUIResourceList、Open，原最上层失去焦点，新的最上层获得焦点
	/// 在 Open 之前入列：Open 里再打开的界面（十连抽的赠品）在它上面
	/// </summary>
	public void OpenGUI(IGUI gui)
	{
		// C# lock is reentrant on one thread, so a nested OpenGUI from Open does not deadlock.
		lock (guiLock)
		{
			gui.Init();
			gui.SetGUIResourceList();
			IGUI prev = Top();	//Init 里可能关掉了旧界面（提示替换提示）
			guis.Add(gui);
			gui.Open();
			if (prev != null)
			{
				// The old top loses focus first, and then the current top, possibly a screen
				// opened inside Open, gains it.
				prev.SetFoucs(false);
			}
			IGUI top = Top();
			if (top != null)
			{
				top.SetFoucs(true);
			}
		}
	}

	public void CloseGUI(int id)
	{
		lock (guiLock)
		{
			IGUI gui = FindGUI(id);
			if (gui == null)
				return;

			// Close runs before removal so the screen can free its layout, which the next line
			// then drops.
			gui.Close();
			guis.Remove(gui);
			guiResources.RemoveAll(r => r == null || r.images == null);	//已释放的布局
			IGUI top = Top();
			if (top != null)
			{
				top.SetFoucs(true);
			}
		}
	}

	// 最上层的打开界面（跳过已关闭的）
	private IGUI Top()
	{
		// Entries whose data is null are skipped, so a screen that closed itself cannot be treated
		// as top.
		for (int i = guis.Count - 1; i >= 0; i--)
		{
			if (guis[i].GetGUIData() != null)
				return guis[i];
		}
		return null;
	}

	/// <summary>
	/// 按编号找打开的界面（最上层优先），没有返回 null
	/// </summary>
	public IGUI FindGUI(int id)
	{
		lock (guiLock)
		{
			// Searching from the end returns the newest screen with that id.
			for (int i = guis.Count - 1; i >= 0; i--)
			{
				GuiData data = guis[i].GetGUIData();
				if (data != null && data.id == id)
					return guis[i];
			}
			return null;
		}
	}

	/// <summary>
	/// 是否有界面打开（战斗界面不算）
	/// </summary>
	public bool IsHaveOpenGUI()
	{
		lock (guiLock)
		{
			foreach (IGUI gui in guis)
			{
				if (gui.GetGUIData() != null)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 按数据里的界面编号打开界面（礼包的消费类型 >= 10 时为界面编号）
	/// </summary>
	public void OpenGUIById(int id, object arg, string from)
	{
		switch (id)
		{
		case (int)EGUIType.eStoreGUI:
			OpenGUI(new StoreGUI(EStoreType.EGift));
			break;
		case 11:
			OpenGUI(new ChooseFubenGUI());
			break;
		case 12:
			OpenGUI(new DigGUI());
			break;
		case GUIType.GUI_AWARD:
			OpenGUI(new AwardGUI());
			break;
		case 8:		//死亡引导打开的复活：免费
			OpenGUI(new ReliveGUI(true));
			break;
		default:
			// Unknown ids open nothing and are logged together with the caller's tag.
			Debug.LogError("OpenGUIById: 未知界面 " + id + " (" + from + ")");
			break;
		}
	}

	/// <summary>
	/// 道具变化：通知打开的界面和战斗界面的技能消耗
	/// </summary>
	public void SendPropModifyEvent()
	{
		foreach (IGUI gui in Snapshot())
		{
			if (gui is IPropModify && IsOpen(gui))
				((IPropModify)gui).PropModifyEvent();
		}
		if (Control.fightGUI != null)
			Control.fightGUI.ResetSkillUseNeed();
	}

	private IGUI[] Snapshot()
	{
		lock (guiLock)
		{
			return guis.ToArray();
		}
	}

	// 界面可能在逻辑或绘制中关闭自己：遍历副本，跳过已关闭的（已移出或 gdata 已清空）
	private bool IsOpen(IGUI gui)
	{
		lock (guiLock)
		{
			return guis.Contains(gui) && gui.GetGUIData() != null;
		}
	}

	void Update()
	{
		foreach (IGUI gui in Snapshot())
		{
			if (IsOpen(gui))
				gui.Action();
		}
	}

	void OnGUI()
	{
		// Draw order puts the control UI first, then the fight UI during the game loop, then
		// screens, so screens appear on top.
		if (control != null)
			control.DrawUI();

		if (Control.gameStatus == Control.STATUS_GAMELOOP && Control.fightGUI != null)
			Control.fightGUI.Draw();

		foreach (IGUI gui in Snapshot())
		{
			if (IsOpen(gui))
				gui.Draw();
		}
	}
}
