/// <summary>
/// 每日限购礼包（白天版），与夜间版同一界面。
/// </summary>
public class LimitGiftGUI : LimitNightGiftGUI
{
	public LimitGiftGUI()
	{ }
}
