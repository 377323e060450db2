/*
 * Checks the game version against the server. ConnectServer starts a background thread that
 * fetches and parses the version and passes the result back through a lock-guarded flag and
 * string. Update handles each result once: a failed request or a matching version goes to login,
 * and a different version switches the game status so Draw shows the update message.
 */
using System;
using System.Net.Http;
using System.Threading;
using LitJson;
using UnityEngine;

/// <summary>
/// 版本检查：向服务器要版本号（GET version/，应答 {"version":"x"}），
/// 与游戏版本相同或出错时进入登录，不同时提示需要更新。
/// </summary>
public class UpdateManager : MonoBehaviour
{
	public const string VERSION = "1.0.0";	//游戏版本

	private const int TIMEOUT_SECONDS = 10;

	private Control control;
	private bool needUpdate = false;	//服务器版本与游戏不同
	private string serverVersion = string.Empty;

	//网络线程的结果，主线程在 Update 中处理
	private readonly object resultLock = new object();
	private bool hadResult = false;
	private string resultVersion;		//null 为出错

	/// <summary>
	/// 开始检查版本（网络线程）
	/// </summary>
	public void ConnectServer(Control ctrl)
	{
		control = ctrl;
		needUpdate = false;
		string url = Config.SERVER_URL + "version/";
		Thread thread = new Thread(() => RequestVersion(url));
		thread.IsBackground = true;
		thread.Start();
	}

	private void RequestVersion(string url)
	{
		string version = null;
		try
		{
			using (HttpClient client = new HttpClient())
			{
				client.Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS);
				// .Result blocks this background thread until the response arrives or the
				// 10-second timeout expires. Request and parse errors land in the catch and leave
				// version null, which Update treats like a match.
				string text = client.GetStringAsync(url).Result;
				version = JsonMapper.ToObject(text)["version"].ToString();
			}
		}
		catch (Exception ex)
		{
			Debuger.LogError("版本检查失败: " + ex.Message);
		}
		lock (resultLock)
		{
			resultVersion = version;
			hadResult = true;
		}
	}

	void Update()
	{
		string version;
		lock (resultLock)
		{
			if (!hadResult)
			{
				return;
			}
			// Clearing the flag under the lock means each result is acted on exactly once.
			hadResult = false;
			version = resultVersion;
		}

		if (version == null || version == VERSION)
		{
			control.IntoLoginStatus();
		}
		else
		{
			serverVersion = version;
			needUpdate = true;
			Control.gameStatus = Control.STATUS_UPDATEVER;
		}
	}

	/// <summary>
	/// 检查中/需要更新时的界面
	/// </summary>
	public void Draw()
	{
		Graphics.DrawBGImage();
		Graphics.DrawLogoImage();

		string text = needUpdate
			? string.Format(S._("发现新版本 {0}（当前版本 {1}），请更新游戏后再进入！"), serverVersion, VERSION)
			: S._("正在检查版本，请稍候...");
		Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, text);
	}
}
