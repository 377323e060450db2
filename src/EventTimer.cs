using UnityEngine;

/// <summary>
/// 计时事件：endTime 毫秒后由 EventTimerManager 调 OnTimeUp。
/// isRemove 为 true 时触发一次后移除，否则每隔 endTime 毫秒再触发。
/// </summary>
public abstract class EventTimer
{
	public float fInterval;		//间隔（秒）
	public float fEndTime;		//到点时刻（Time.time）
	public bool isRemove;

	protected EventTimer(int endTime, bool isRemove)
	{
		fInterval = endTime / 1000f;
		fEndTime = Time.time + fInterval;
		this.isRemove = isRemove;
	}

	public abstract void OnTimeUp();
}
