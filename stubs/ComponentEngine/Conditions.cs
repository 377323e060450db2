// Stand-in of the separate combat engine (ComponentEngine): stage condition base.

namespace ComponentEngine
{
	/// <summary>
	/// 关卡条件：strComplete 条件说明，strProgress 进度文字（HUD 显示）
	/// </summary>
	public abstract class BaseCondition
	{
		public string strComplete = string.Empty;
		public string strProgress = string.Empty;

		// 达成时显示的文字（配置里的 special_complete，空则不变）
		protected string strSpecialComplete = string.Empty;

		private bool isDone;

		public bool IsDone
		{
			get { return isDone; }
			set
			{
				isDone = value;
				if (isDone && !string.IsNullOrEmpty(strSpecialComplete))
				{
					strProgress = strSpecialComplete;
				}
			}
		}

		/// <summary>
		/// show_parm 显示文字，calc_parm 计算参数（子类解析），special_complete 达成文字
		/// </summary>
		public virtual void InitParm(string show_parm, string calc_parm, string special_complete)
		{
			strComplete = show_parm ?? string.Empty;
			strSpecialComplete = special_complete ?? string.Empty;
			strProgress = string.Empty;
		}

		/// <summary>
		/// 进入关卡时重置
		/// </summary>
		public virtual void Reset()
		{
			strProgress = string.Empty;
			IsDone = false;
		}

		/// <summary>
		/// 战斗中按 EConditionType 送来的数值检查
		/// </summary>
		public abstract void Check(double[] parm);
	}
}
