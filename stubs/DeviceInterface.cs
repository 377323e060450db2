// Stand-in of the device/SDK bridge (billing, exit, licence check, SDK data); answers through Control's callbacks.
using UnityEngine;

public static class DeviceInterface
{
	/// <summary>
	/// 测试用：下一次支付成功（游戏里没有地方设置它），用后清除
	/// </summary>
	public static bool NextPayPaid;

	/// <summary>
	/// 测试用：夜间标志（GetSDKData 的 NightFlag）
	/// </summary>
	public static int NightFlag;

	private static void Answer(string info)
	{
		((Control)Object.FindObjectOfType(typeof(Control))).DeviceCallback_HW(info);
	}

	/// <summary>
	/// 正版校验：1 为正版。替身总是拒绝
	/// </summary>
	public static int ReCrack()
	{
		Debug.Log("DeviceInterface.ReCrack -> 0");
		return 0;
	}

	public static bool GetNetworkConnect()
	{
		return true;
	}

	public static string GetSDKData()
	{
		return "{\"NightFlag\":" + NightFlag + "}";
	}

	/// <summary>
	/// 返回键/退出：SDK 回答 exit#1#，游戏弹出退出询问
	/// </summary>
	public static void ExitSDK()
	{
		Debug.Log("DeviceInterface.ExitSDK");
		Answer("exit#1#");
	}

	/// <summary>
	/// 真钱购买：默认回答失败 pay#-1#uuid，测试置 NextPayPaid 时回答成功 pay#0#uuid
	/// </summary>
	public static void Pay(int storeId, string uuid, float price)
	{
		Debug.Log(string.Format("DeviceInterface.Pay {0} {1} {2}", storeId, uuid, price));
		string code = NextPayPaid ? "0" : "-1";
		NextPayPaid = false;
		Answer("pay#" + code + "#" + uuid);
	}

	/// <summary>
	/// 查询商品价格：替身不回答，价格用本地的
	/// </summary>
	public static void GetSkuDetails()
	{
		Debug.Log("DeviceInterface.GetSkuDetails");
	}

	public static void GetEquipment(string itemName, int source)
	{
		Debug.Log(string.Format("DeviceInterface.GetEquipment {0} {1}", itemName, source));
	}

	public static void ConsumeEquipment(string itemName, int count)
	{
		Debug.Log(string.Format("DeviceInterface.ConsumeEquipment {0} {1}", itemName, count));
	}

	public static void PopupSale(string storeId)
	{
		Debug.Log("DeviceInterface.PopupSale " + storeId);
	}

	public static void ToMainView()
	{
		Debug.Log("DeviceInterface.ToMainView");
	}

	public static void ExitMainView()
	{
		Debug.Log("DeviceInterface.ExitMainView");
	}
}
