/// <summary>
/// 关卡小类型（值 = Scene.iSmallType = sceneCore.bSmallType）
/// </summary>
public enum CheckpointType : byte
{
	ENormal = 0,		//普通关卡：清完最后一波怪
	EBoss = 1,			//首领关卡：击杀首领
	EDestroyTower = 2,	//摧毁塔：塔全部被摧毁
	EGuardTower = 3,	//守护塔：限时内塔不倒
	EEscort = 4,		//护送
}

/// <summary>
/// 战斗界面的特殊警告（每关各一次）
/// </summary>
public enum WarningType
{
	ETwenty,			//剩余20秒
	EKillLastMonster,	//只剩最后一只怪
}

/// <summary>
/// 场景区域加载方式
/// </summary>
public enum SceneLoadMode
{
	BaseArea,
}

/// <summary>
/// 资源包种类：切换场景时只释放 ENormal
/// </summary>
public enum EAssetType
{
	ENormal = 0,	//场景资源
	ECommon,		//公共资源
	EPersonal,		//角色资源
}
