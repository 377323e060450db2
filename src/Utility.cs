/*
 * Shared runtime helpers. Method_A turns strings into Base64 ciphertext and back with one static
 * Rijndael instance whose key and IV come from fixed strings. SyncState and its subclasses carry
 * the data for spawning units and created roles. DropState animates a dropped item: InitData,
 * called after Awake, starts an arc to a raycast landing point in LateUpdate. The item then spins
 * in Update until five seconds pass or the local player comes within three units, arcs to the
 * player and destroys itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Object = UnityEngine.Object;
using ICSharpCode.SharpZipLib.Zip;

public class Method_A
{
    /// <summary>
    /// One shared instance whose Key and IV are reassigned on every A_A and A_B call.
    /// </summary>
    private static SymmetricAlgorithm service = new RijndaelManaged();
    private static String keySource = "KEY_PLACEHOLDER";

    private static byte[] CreateKey()
    {
        String B = keySource;
        // A key is generated only to learn the algorithm's key length in bytes; the key itself is
        // keySource cut or space-padded to that length and encoded as ASCII.
        service.GenerateKey();
        Byte[] keyarr = service.Key;
        int len = keyarr.Length;
        if (B.Length > len)
            B = B.Substring(0, len);
        else if (B.Length < len)
        {
            B = B.PadRight(len, ' ');
        }
        return System.Text.Encoding.ASCII.GetBytes(B);
    }
    private static byte[] CreateIV()
    {
        String A = "IV_PLACEHOLDER";
        // Same approach as CreateKey, using the IV length.
        service.GenerateIV();
        Byte[] ivarr = service.IV;
        int len = ivarr.Length;
        if (A.Length > len)
            A = A.Substring(0, len);
        else if (A.Length < len)
        {
            A = A.PadRight(len, ' ');
        }
        return System.Text.Encoding.ASCII.GetBytes(A);
    }

    public static String A_A(String Source)
    {
        // UTF-8 text is encrypted with the algorithm's default mode and padding and returned as
        // Base64; A_B reverses this and needs the same key and IV strings.
        Byte[] ByteArr = System.Text.Encoding.UTF8.GetBytes(Source);
        MemoryStream mStream = new MemoryStream();

        service.Key = CreateKey();
        service.IV = CreateIV();
        ICryptoTransform encryptor = service.CreateEncryptor();
        CryptoStream cStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write);
        cStream.Write(ByteArr, 0, ByteArr.Length);
        cStream.FlushFinalBlock();
        mStream.Close();
        byte[] returnBuf = mStream.ToArray();
        return Convert.ToBase64String(returnBuf);
    }

    public static String A_B(String Source)
    {
        // Input that is not Base64 throws FormatException, and damaged data makes decryption fail
        // while it is being read.
        Byte[] ByteArr = Convert.FromBase64String(Source);
        MemoryStream mStream = new MemoryStream(ByteArr, 0, ByteArr.Length);

        service.Key = CreateKey();
        service.IV = CreateIV();
        ICryptoTransform decryptor = service.CreateDecryptor();
        CryptoStream cStream = new CryptoStream(mStream, decryptor, CryptoStreamMode.Read);
        StreamReader reader = new StreamReader(cStream);

        return reader.ReadToEnd();
    }
}

public class SyncState
{
    public enum SyncDataType
    {
        Born,
        Attack,
        SkillMove,
        Die
    }

    public SyncDataType type;
    public bool isload;

    /// <summary>
    /// The parameterless form leaves type at its first value, Born.
    /// </summary>
    public SyncState()
    {
        isload = false;
    }
    public SyncState(SyncDataType syncType)
    {
        this.type = syncType;
    }
}

/// <summary>
///  创建角色时的同步数据
/// </summary>
public class CreateRoleSyncState : BornSync
{
    public int iRoleID;
    public int iProfession;

    public string strNickName;
    public string strProfessionName;
    public string baseModelName;

    public Vector3 position;
    public Vector3 scale;
    public Vector3 dir;

    public List<string>                 strAnimationModel;
    /// <summary>
    /// Created empty for each instance, unlike BornSync.elements, which stays null until assigned.
    /// </summary>
    public Dictionary<string, CharacterElement> extraElements = new Dictionary<string, CharacterElement>();
}

/// <summary>
/// 出生同步数据
/// </summary>
public class BornSync : SyncState
{
    public long                         id;
    public int                          iRealId;
    public string                       strName;
    public string					    strModelName;
    public ComponentEngine.EUnitType    bigType;
    public int                          smallType;
    public Dictionary<string, CharacterElement> 	             elements;
    public List<string>					 strAnimations;
    public Vector3						 bornDir;
    public Vector3						 bornPos;
    public bool							 isEulerAngles;
    public string strSkinTex;
    public bool isPreLoadAsset;
    public Color skinColor = Color.white;

    /// <summary>
    /// Empty hook that subclasses override to act on the loaded character object.
    /// </summary>
    virtual public void OnCharacterLoad(UnityEngine.GameObject character)
    {
        
    }
}

/// <summary>
/// 掉落物品的状态脚本
/// </summary>
public class DropState : MonoBehaviour
{
    /// <summary>
    /// Drop offset up to 2 units per axis, 0.5 seconds per arc, arc peak 1.5 units, and a 3-unit
    /// pick-up radius.
    /// </summary>
    const float DROP_RANGE = 2f;
    const float DROP_TIME = 0.5f;
    const float DROP_HEIGHT = 1.5f;
    const float FLY_TO_PLAYER_RADIUS = 3;
    
    private Vector3 endPos;
    private Vector3 startPos;
    private float startTime;
    
    private Transform       trans;
    private bool            isStart = false;
    private bool            isDrop = false;
    private bool            isFlyToPlayer = false;
    private bool            isFinishFlyToPlayer=false;
    private Props           dropData;
    
    /// <summary>
    /// Caches the transform and the rotation restored on landing, and turns off every child
    /// collider; layer 13 is set on the root object only.
    /// </summary>
    private void Awake()
    {
        trans = transform;
        quaternion = trans.rotation;
        gameObject.layer = 13;
        
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        if(colliders != null && colliders.Length>0)
        {
            foreach(var collider in colliders)
            {
                collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Seconds of spinning on the ground before the item flies to the player on its own.
    /// </summary>
    float fDuration = 5;
    private void Update()
    {
        // Nothing happens until the landing arc ends and sets isStart; the item then turns 2
        // degrees per second.
        if(isStart == false) return;
        
        trans.Rotate(Vector3.up, Time.deltaTime*2);

        fDuration -= Time.deltaTime;
        
        if(isFlyToPlayer) return;

        if(fDuration <= 0)
        {
            BeginToFly();
        }

        if(localPlayer != null)
        {
            float distance = Vector3.Distance(localPlayer.position, trans.position);
            if(distance < FLY_TO_PLAYER_RADIUS)
            {
                BeginToFly();
            }
        }
    }

    Quaternion quaternion;
    float per;
    private void LateUpdate()
    {
        if(isDrop)
        {
            // Both arcs share this shape: per runs from 0 to 1 over DROP_TIME, ground motion is
            // linear, and the height 4p(1-p)*DROP_HEIGHT is 0 at both ends and peaks at 1.5 at p =
            // 0.5; at p = 0.25 it is 1.125.
            per = (Time.time - startTime) / DROP_TIME;
            if(per <= 1)
            {
                float heigth = (-4 * per * per + 4 * per) * DROP_HEIGHT;
                
                Vector3 pos = startPos + (endPos - startPos) * per;
                pos.y += heigth;
                trans.position = pos;
            }
            else
            {
                isDrop = false;
                // Landing restores the rotation saved in Awake and starts the ground phase.
                trans.rotation = quaternion;
                isStart = true;
            }
        }
        else if(isFlyToPlayer&&!isFinishFlyToPlayer)
        {
            per = (Time.time - startTime) / DROP_TIME;
            if(per <= 1)
            {
                float heigth = (-4 * per * per + 4 * per) * DROP_HEIGHT;
                
                Vector3 pos = startPos + (endPos - startPos) * per;
                pos.y += heigth;
                trans.position = pos;
            }
            else
            {
                isFinishFlyToPlayer = true;

                // At the end of the flight the position is snapped to the terrain and the object
                // is destroyed.
                Vector3 tempPos = trans.position;
                Utils.GetTerrainPos(ref tempPos);
                trans.position = tempPos;
                //移动到指定拾取点，自动拾取
                PickUpProp();
            }
        }
    }

    void PickUpProp()
    {
        Destroy(gameObject);
    }    

    Transform localPlayer;
    GameObject fly;
    private void BeginToFly()
    {
        // Guarded so the countdown and the distance check cannot restart a flight already under
        // way.
        if (isFlyToPlayer) return;

       if (fly != null)
       {
           //停止掉落特效的动画
           Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
           foreach (Transform transform in transforms)
           {
               if (transform == trans)
               {
                   continue;
               }
               transform.gameObject.SetActive(false);
           }

           //播放飞行特效
           fly.SetActive(true);
       }

        startTime = Time.time;
        startPos = trans.position;
        // Aims one unit above the player's position when the flight starts; later player movement
        // is not followed.
        endPos = localPlayer.position + Vector3.up;

        isFlyToPlayer = true;
    }

	public void DestroySelf()
	{
		Destroy(gameObject);
	}

    /// <summary>
    /// 初始化该掉落物品的数据
    /// </summary>
    /// <param name="data">掉落物品的数据</param>
    public void InitData(Props data,Object effect)
    {
        // trans comes from Awake, so this must run after it; startPos is the current spot and
        // endPos a nearby ground point snapped to the terrain.
        dropData = data;
        startPos = trans.position;
        endPos = GetDropPos();
        Utils.GetTerrainPos(ref endPos);
        startTime = Time.time;
        //播放特效
        if (effect)
        {
            // The effect is instantiated and parented to the drop at its local origin.
            GameObject tempEffect = (GameObject)Instantiate(effect);
            if (effect)
            {
                tempEffect.transform.parent = transform;
                tempEffect.transform.localPosition = Vector3.zero;
            }
        }
        //播放降落动画
        isDrop = true;
        // Needs PlayerManager.playerGameObject to exist; the fly child is found by name and kept
        // hidden until BeginToFly.
        localPlayer = PlayerManager.playerGameObject.transform;
        fly = GetChildrenGameObject(gameObject, "xishou");
        if (fly != null) fly.SetActive(false);
    }

    /// <summary>
    /// 递归查找对象
    /// </summary>
    /// <param name="go">父对象</param>
    /// <param name="name">关键字</param>
    /// <returns></returns>
    GameObject GetChildrenGameObject(GameObject go,string name)
    {
        if (go == null) return null;
        Transform[] transforms = go.GetComponentsInChildren<Transform>();
        if (transforms == null) return null;
        GameObject tempGameObject=null;
        foreach (Transform transform in transforms)
        {
            // An exact name match returns at once; otherwise the last partial match in traversal
            // order wins, and the search includes go itself.
            if (transform.name == name) 
            {
                return transform.gameObject;
            }
            if (transform.name.Contains(name))
            {
                tempGameObject = transform.gameObject;
            }
        }
        return tempGameObject;
    }

    /// <summary>
    /// 获得降落点
    /// </summary>
    /// <returns>降落点</returns>
    Vector3 GetDropPos()
    {
        // Picks a random offset within ±DROP_RANGE on x and z and casts down from the scene's
        // absolute height against layer mask 1.
        float x = UnityEngine.Random.Range(-1f, 1f) * DROP_RANGE;
        float z = UnityEngine.Random.Range(-1f, 1f) * DROP_RANGE;
        Vector3 dir = new Vector3(x, 0, z);
        dir.Normalize();
        Vector3 pos = new Vector3(startPos.x + x, SceneManager.sceneCore.fAbsoluteHeight, startPos.z + z);

        int failTime = 0;

        bool findPos = false;
        while (failTime<4)
        {
            RaycastHit hit;
            if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, 1))
            {
                // A hit counts only within DROP_HEIGHT of the start height; otherwise the point
                // steps 0.5 units back toward the start and tries again, up to 4 times, after
                // which the start position is used.
                if (Mathf.Abs(hit.point.y - startPos.y) < DROP_HEIGHT)
                {
                    pos.y = hit.point.y;
                    findPos = true;
                    break;
                }
                else
                {
                    pos -= dir * 0.5f;
                    failTime++;
                }
            }
            else
            {
                pos -= dir * 0.5f;
                failTime++;
            }
        }

        if(!findPos)
        {
            pos = startPos;
        }

        return pos;
    }
}
