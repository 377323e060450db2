using UnityEngine;

/// <summary>
/// One placement of a tower template within a scene.
/// </summary>
public class SceneTower {
	public int	iSceneId;
	public int	iTemplateId;
	//怪物模板ID
	public int	iGuid;
	//怪物在场景中的ID	 这里可以不需要
	public Vector3 bornPos;
	//出生点
	public Vector3 bornDir;
	//npc进场景后，初始朝向
	public float fScale;
	//缩放比：一般用于给怪物配置不同大小
	public Vector3[] navigate_points;
	//巡逻点
}
