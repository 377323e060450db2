// Stand-in of the analytics SDK: every call is a log line.
using System.Collections.Generic;
using UnityEngine;

public static class Statistics
{
	public enum MissionChallengeType
	{
		MISSION_DAY,
	}

	private const string DEVICE_ID_KEY = "statistics_device_id";

	/// <summary>
	/// 设备id：第一次生成 Guid 存进 PlayerPrefs，之后不变
	/// </summary>
	public static string GetDeviceID()
	{
		if (!PlayerPrefs.HasKey(DEVICE_ID_KEY))
		{
			PlayerPrefs.SetString(DEVICE_ID_KEY, System.Guid.NewGuid().ToString("N"));
		}
		return PlayerPrefs.GetString(DEVICE_ID_KEY);
	}

	public static void OnStart()
	{
		Debug.Log("Statistics.OnStart");
	}

	public static void OnEnd()
	{
		Debug.Log("Statistics.OnEnd");
	}

	public static void SetAccount(string id, string channel, string studio)
	{
		Debug.Log(string.Format("Statistics.SetAccount {0} {1} {2}", id, channel, studio));
	}

	public static void SetLevel(int level)
	{
		Debug.Log("Statistics.SetLevel " + level);
	}

	public static void OnEvent(string eventId, Dictionary<string, object> data)
	{
		List<string> pairs = new List<string>();
		if (data != null)
		{
			foreach (KeyValuePair<string, object> kv in data)
			{
				pairs.Add(kv.Key + "=" + kv.Value);
			}
		}
		Debug.Log(string.Format("Statistics.OnEvent {0} {1}", eventId, string.Join(",", pairs.ToArray())));
	}

	public static void OnMission(MissionChallengeType type, string name)
	{
		Debug.Log(string.Format("Statistics.OnMission {0} {1}", type, name));
	}

	public static void OnReward(int amount, string reason)
	{
		Debug.Log(string.Format("Statistics.OnReward {0} {1}", amount, reason));
	}

	public static void UseCoins(string item, int number, string currency, int amount)
	{
		Debug.Log(string.Format("Statistics.UseCoins {0} {1} {2} {3}", item, number, currency, amount));
	}

	public static void UseItem(string item, int number)
	{
		Debug.Log(string.Format("Statistics.UseItem {0} {1}", item, number));
	}
}
