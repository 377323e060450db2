/*
 * Runs EventTimer objects once per frame. While the game is paused, every deadline moves back by
 * the frame time, so paused time does not count toward any timer. Otherwise, each due timer either
 * is removed (one-shot) or has its deadline moved forward (repeating), and only then does its
 * OnTimeUp run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 计时事件管理：每帧检查到点的 EventTimer。暂停时（Control.IsPause）到点时刻顺延。
/// </summary>
public class EventTimerManager : MonoBehaviour
{
	private List<EventTimer> timers = new List<EventTimer>();

	public void AddTimer(EventTimer timer)
	{
		timers.Add(timer);
	}

	//切换场景时丢掉没到点的计时
	public void ClearTimers()
	{
		timers.Clear();
	}

	void Update()
	{
		if (Control.IsPause)
		{
			foreach (EventTimer timer in timers)
			{
				timer.fEndTime += Time.deltaTime;
			}
			return;
		}

		// OnTimeUp 可能加入新计时或清空（如切换场景），按副本遍历，已被清掉的不再触发
		EventTimer[] list = timers.ToArray();
		foreach (EventTimer timer in list)
		{
			if (Time.time < timer.fEndTime || !timers.Contains(timer))
			{
				continue;
			}
			if (timer.isRemove)
			{
				timers.Remove(timer);
			}
			else
			{
				// The interval is added to the old deadline rather than to Time.time, so repeats
				// keep a fixed cadence.
				timer.fEndTime += timer.fInterval;
			}
			timer.OnTimeUp();
		}
	}
}
