/// <summary>
/// 启动设置（Control.LoadStart 读取）
/// </summary>
public static class Config
{
	public static bool enableInstall = true;	//启动时解压安装资源包
	public static bool enableUpdate = true;	//启动时检查版本
	public static bool EXTERNAL_RES = true;	//true：资源包为外部文件（WWW 读取）；false：Resources 内的 TextAsset
	public static bool isDebugLog = false;		//屏幕日志
	public static bool isCastShadow = false;	//换装后的模型是否投射阴影

	//语言：[0] 中文（源字符串），[1] 英文
	public static string[] LANGUAGES = { "zh_CN", "en" };
	public static string language = LANGUAGES[0];

	public static string DEVICE_ID = string.Empty;	//玩家/设备标识（发给服务器）
	public static string CHANNEL_NO = "hw_en";		//渠道号

	//服务器地址（必须以 '/' 结尾）
	public static string SERVER_URL = "http://127.0.0.1:8931/";

	public static void InitSystem()
	{
		DEVICE_ID = Statistics.GetDeviceID();

		//非源语言时载入译文（Resources/Lang/<语言>.po）
		if (language != LANGUAGES[0])
		{
			S.LoadLanguage(language + ".po");
		}

		//网络地址加上服务器前缀（netManager 刚在 LoadStart 中创建，只拼接这一次）
		Control.netManager.A_IU(SERVER_URL);
	}
}
