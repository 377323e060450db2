/*
 * Re-dresses an existing root model when it loads. Unless strCategory is a non-skin category, it
 * rebuilds the skinned parts and sets their shadows. Then "all" attaches every non-skin element,
 * while a single non-skin category attaches only that element. A weapon change on the local player
 * plays the combat idle animation. Nothing happens when root is null.
 */
using System;
using UnityEngine;
using ComponentEngine;

public class ModifyElementsSync : BornSync
{
	
	#region 骨骼，外观信息
	
	public GameObject root;
	public DomeUnitCore unit;

	/// <summary>
	/// 类别
	/// </summary>
	public string strCategory = "all";
	
	#endregion
	
	public ModifyElementsSync()
	{
		
	}
	
	public override void OnCharacterLoad (UnityEngine.GameObject character)
	{
		if(root != null)
		{
			if(!CharacterElement.notSkinElement.Contains(strCategory))
			{
				CharacterDownloader.Generate(root,elements);

				SkinnedMeshRenderer[] skins = root.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(SkinnedMeshRenderer skin in skins)
				{
					skin.castShadows = Config.isCastShadow;
					skin.receiveShadows = false;
				}
			}


			if (strCategory == "all")
			{
				foreach(CharacterElement element in elements.Values)
				{
					if(!element.isSkinElement)
					{
						CharacterDownloader.GenerateModel(unit,root,element);
					}
				}
			}
			else if(CharacterElement.notSkinElement.Contains(strCategory))
			{
				CharacterDownloader.GenerateModel(unit,root,elements[strCategory]);
			}

			//武器
			if(strCategory == "wq" 
			   && unit != null 
			   && unit == PlayerManager.playerState)
			{
				//播放战斗准备状态
				unit.Action.PlaySpecifiedAnimation("zhandoudaiji",0, false, 1.0f, null);
			}
		}
	}
}
