using UnityEngine;

/// <summary>
/// 界面接口：由 GUIManager 打开、更新、绘制、关闭
/// </summary>
public interface IGUI
{
	void Init();
	void SetGUIResourceList();
	void Open();
	void Close();
	void Action();
	void Draw();
	void SetFoucs(bool ok);
	void GUIEvent(int eventType);
	int CurrentClickButton();
	void DrawHintBox(Rect targetposition, bool showme, HintType type);
	GuiData GetGUIData();
}

/// <summary>
/// 对话框确定/取消处理
/// </summary>
public interface IGUIEvent
{
	void ProcessOK();
	void ProcessCancel();
}

/// <summary>
/// 道具变化时通知的界面
/// </summary>
public interface IPropModify
{
	void PropModifyEvent();
}
