using UnityEngine;

public class SceneMonster {
	public SceneMonster(){
	}
	
	public int	iMonster;
	//怪物身份ID
	public string strName;
	//怪物身份通用名字字符串
	public int	iTemplateId;
	//怪物模板
	public int	iPartition;
	//怪物分区
	public int	iSerialNumber;
	//怪物ID，代表同一只怪物的身份转换
	public Vector3 bornPos;
	//初始位置
	public Vector3 dir;	//正前方位置
	public string strEvent;
	//事件
	public string strAiScript;
	//驱动脚本
	public string strPatrol;
	//巡逻路线
	public int	iRefreshTime;	//刷新时间
	/// <summary>
	/// Despite the i prefix this is a float.
	/// </summary>
	public float	iRefreshInter;
	//刷新间隔时间
	public bool isPartitionBoss = false;
};
