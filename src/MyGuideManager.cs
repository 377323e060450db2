/*
 * Runs a daily-limited tutorial: each MyGuide row says which trigger and parameter start it, then
 * shows either text, an interface, or both. Loading reads the table, then restores today's counts
 * or, on a new day, saves zeros over them. TriggerGuide starts at most one guide at a time. While
 * a guide runs, CanTriggerUiEvent blocks clicks outside the guide's interface. Update must run
 * every frame to end the guide, either when that interface is gone or when the timer expires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导步骤（表中一行）
/// </summary>
public class MyGuide
{
	/// <summary>
	/// 触发类型（表中的数值）
	/// </summary>
	public enum ETrigger
	{
		EPlayerDie = 1,		//玩家死亡，参数为场景Id
	}

	public int iGuideId;
	public ETrigger Trigger;
	public string strTriggerParm;	//触发参数
	public string strText;			//提示文字（空为无）
	public int iGuiId;				//引导打开的界面Id（-1 无）：界面关闭时引导结束
	public float fTime;				//无界面时引导持续秒数
	public int iMaxTime;			//每日最多触发次数
	public int iCurrTime;			//今日已触发次数
}

/// <summary>
/// 新手引导：触发引导步骤，引导中只允许引导界面的操作
/// </summary>
public class MyGuideManager
{
	private List<MyGuide> allGuides = new List<MyGuide>();
	private MyGuide currGuide;
	private float fEndTime;

	/// <summary>
	/// True from a successful TriggerGuide until Update ends the guide.
	/// </summary>
	public bool IsGuiding
	{
		get { return currGuide != null; }
	}

	/// <summary>
	/// 加载引导表；sameDay 为假（换日）时触发次数清零
	/// </summary>
	public void LoadGuideDataFromDat(bool sameDay)
	{
		// Clearing first keeps a reload from duplicating guide steps.
		allGuides.Clear();
		// ti_yindao.dat：Short 行数，每行
		// Int 引导Id · Byte 触发类型(MyGuide.ETrigger) · String 触发参数 · String 提示文字 ·
		// Int 打开的界面Id(-1 无) · Float 持续秒数 · Int 每日最多次数
		FileIO file = new FileIO("ti_yindao.dat", true);
		if (file.CheckFile())
		{
			try
			{
				int count = file.GetShort();
				for (int i = 0; i < count; i++)
				{
					MyGuide guide = new MyGuide();
					guide.iGuideId = file.GetInt();
					guide.Trigger = (MyGuide.ETrigger)file.GetByte();
					guide.strTriggerParm = file.GetString();
					guide.strText = file.GetString();
					guide.iGuiId = file.GetInt();
					guide.fTime = file.GetFloat();
					guide.iMaxTime = file.GetInt();
					allGuides.Add(guide);
				}
			}
			catch (Exception ex)
			{
				Debuger.Log(ex.ToString());
			}
			file.Close();
		}

		// 存档格式 "引导Id,今日次数|…"；换日时清掉昨天的次数
		if (!sameDay)
		{
			// New rows start at zero, so on a new day this writes an empty record and drops
			// yesterday's counts.
			SaveGuideState();
			return;
		}
		Dictionary<int, int> counts = Utils.LoadIdCounts(RecordId.GUIDE_STATE);
		foreach (MyGuide guide in allGuides)
		{
			int time;
			if (counts.TryGetValue(guide.iGuideId, out time))
			{
				guide.iCurrTime = time;
			}
		}
	}

	private void SaveGuideState()
	{
		List<string> items = new List<string>();
		foreach (MyGuide guide in allGuides)
		{
			// Only used guides are stored. Guide 7 triggered twice is saved as "7,2".
			if (guide.iCurrTime > 0)
			{
				items.Add(guide.iGuideId + "," + guide.iCurrTime);
			}
		}
		PlayerPrefs.SetString(RecordId.GUIDE_STATE, string.Join("|", items.ToArray()));
	}

	/// <summary>
	/// 触发引导；有引导步骤接管时返回 true
	/// </summary>
	public bool TriggerGuide(MyGuide.ETrigger trigger, string param, object extra)
	{
		// Triggers that arrive while a guide runs are dropped, not queued.
		if (currGuide != null)
		{
			return false;
		}
		// The first row in table order whose trigger, exact parameter string and remaining daily
		// count all match is used.
		MyGuide guide = allGuides.Find(g => g.Trigger == trigger && g.strTriggerParm == param && g.iCurrTime < g.iMaxTime);
		if (guide == null)
		{
			return false;
		}
		// The count is raised and saved before anything opens, so the trigger counts even if the
		// interface later fails.
		guide.iCurrTime++;
		SaveGuideState();
		currGuide = guide;
		// The end time only matters for guides without an interface; Update ignores it otherwise.
		fEndTime = Time.time + guide.fTime;
		if (!string.IsNullOrEmpty(guide.strText))
		{
			// The tip text is shown for the guide's duration.
			Control.guiManager.OpenGUI(new TipsInfoGUI(guide.fTime, guide.strText, false));
		}
		if (guide.iGuiId >= 0)
		{
			Control.guiManager.OpenGUIById(guide.iGuiId, null, S._("引导"));
		}
		return true;
	}

	/// <summary>
	/// 引导中只有引导界面（有焦点时）可以响应操作；showTip 时被拦下会提示
	/// </summary>
	public bool CanTriggerUiEvent(bool showTip = true)
	{
		if (currGuide == null)
		{
			return true;
		}
		// A guide without an interface blocks every interface until its timer runs out.
		if (currGuide.iGuiId >= 0)
		{
			IGUI gui = Control.guiManager.FindGUI(currGuide.iGuiId);
			// The guide's interface must both be open and have focus. A dialog stacked on top of
			// it is therefore blocked as well.
			if (gui != null && gui.GetGUIData() != null && gui.GetGUIData().isFocus)
			{
				return true;
			}
		}
		if (showTip)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(1, S._("请先按引导操作!"), false));
		}
		return false;
	}

	/// <summary>
	/// 每帧：引导界面关闭或时间到时结束当前引导
	/// </summary>
	public void Update()
	{
		if (currGuide == null)
		{
			return;
		}
		bool over;
		if (currGuide.iGuiId >= 0)
		{
			// For an interface guide, closing that interface is the only way to end it; fTime
			// plays no part.
			over = Control.guiManager.FindGUI(currGuide.iGuiId) == null;
		}
		else
		{
			over = Time.time >= fEndTime;
		}
		if (over)
		{
			currGuide = null;
		}
	}
}
