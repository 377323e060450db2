/*
 * Measures frames per second over half-second windows of real time and, when IsShowFPS is set,
 * prints the value in the top-right corner.
 */
using UnityEngine;

/// <summary>
/// 帧率显示
/// </summary>
public class ShowFps : MonoBehaviour
{
	public bool IsShowFPS = false;

	private const float UPDATE_INTERVAL = 0.5f;	//统计间隔（秒）
	private float fLastTime = 0f;
	private int iFrames = 0;
	private float fFps = 0f;

	void Update()
	{
		iFrames++;
		float now = Time.realtimeSinceStartup;
		if (now - fLastTime >= UPDATE_INTERVAL)
		{
			// For example, 30 frames counted over 0.5 s gives 60.0; realtimeSinceStartup is not
			// affected by time scale.
			fFps = iFrames / (now - fLastTime);
			iFrames = 0;
			fLastTime = now;
		}
	}

	void OnGUI()
	{
		if (IsShowFPS)
		{
			GUI.Label(new Rect(Screen.width - 110f, 5f, 100f, 20f), "FPS:" + fFps.ToString("F1"));
		}
	}
}
