/// <summary>
/// Data for a single dropped item. Item details are copied in so it can be shown without a lookup.
/// </summary>
public class Drop
{
    public bool isShowCase;
	public long lLootRefid;			//物件唯一ID (由地图给) !!!!!!!!!!!!!!!!
	public int iDonorRefid;			//捐赠者玩家角色唯一ID
	public int iOwnerRefid;			//归属者玩家角色唯一ID
	public int iFrameNumber;		//第几帧产生的物件
	public int iAddtionCount;		//附加物

	public byte bIdType;			//类型1:货币 2:道具
	public int iItemId;				//物品对应id
	public int iItemCount;			//数量
    public string strItemName;      //道具名称
    public string strItemIcon;      //道具图标
    public byte bPinZhi;            //品质
    public int iLevel;              //等级限制
    public string strDes;  //描述
    public string strModel; //道具模型
    public UnityEngine.Vector3 pos;

    public byte bigType;
    public byte smallType;
    public byte bPos;
    public byte bPro;
}
