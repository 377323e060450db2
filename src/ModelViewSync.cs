/*
 * Finishes a preview model once loading completes. It scales the model, starts the idle matching
 * the current weapon, and hands the model to the interface whose id was recorded. If that
 * interface is not one of the three that take a model, the object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 界面预览模型的出生数据：模型加载后交给等待它的界面
/// </summary>
public class ModelViewSync : BornSync
{
	public int iInGUI;			//等待模型的界面Id
	public float fSize = 1f;	//缩放

	public override void OnCharacterLoad(GameObject character)
	{
		if (character == null)
		{
			return;
		}
		Utils.ZoomGameObject(character.transform, fSize);
		character.AddComponent<IdleSwitch>().Init(PlayerManager.CurrWeaponFlag);

		// The interface is looked up by id at load time, so one closed while loading is not found,
		// and its model is destroyed.
		IGUI gui = Control.guiManager.FindGUI(iInGUI);
		if (gui is MainGUI)
		{
			((MainGUI)gui).SetModel(character);
		}
		else if (gui is ActivityMainGUI)
		{
			((ActivityMainGUI)gui).SetModel(character);
		}
		else if (gui is FashionGUI)
		{
			((FashionGUI)gui).SetModel(character);
		}
		else
		{
			// 界面已关闭
			Object.Destroy(character);
		}
	}
}
