using UnityEngine;

/// <summary>
/// 界面/主城中的角色待机：按手持武器切换待机动作
/// </summary>
public class IdleSwitch : MonoBehaviour
{
	private const string DEFAULT_IDLE = "daiji1";	//无武器标记时的待机动作

	/// <summary>
	/// weaponFlag 为武器的待机标记（"-1" 或空为默认），待机动作名为 "标记_daiji1"
	/// </summary>
	public void Init(string weaponFlag)
	{
		string idle = DEFAULT_IDLE;
		if (!string.IsNullOrEmpty(weaponFlag) && weaponFlag != "-1")
		{
			idle = weaponFlag + "_" + DEFAULT_IDLE;
		}
		Utils.PlayAniamtion(gameObject, idle);
	}
}
