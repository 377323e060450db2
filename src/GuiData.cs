/// <summary>
/// 界面状态
/// </summary>
public class GuiData
{
	public int id;
	public float x;
	public float y;
	public float width;
	public float height;
	public bool isShow;				//显示
	public bool isFocus;			//焦点（最上层）
	public bool isShowBlack;		//背后压暗
	public bool isDrawEconomic;		//显示货币栏
	public bool ForceShowScene;		//界面下仍显示场景
	public int filterEvent = -1;	//只接受该事件，-1 不过滤
}
