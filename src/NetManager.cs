/*
 * Sends two kinds of POST requests to a server: redeem-code exchanges and event logs. A_E starts a
 * background thread that posts the code, parses the JSON reply into a NetReq and enqueues it.
 * Update, polled on the main thread, drains that queue, and HandleExchangeResult closes the wait
 * panel and then grants items or picks a message. A_SL builds a signed log body through Log and
 * posts it from a separate thread. A_IU has to run before either request so both relative paths
 * carry the server base URL.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Security.Cryptography;
using LitJson;

public class NetManager
{
    /// <summary>
    /// Relative path; each A_IU call prepends the base again, so two calls put the base in twice.
    /// </summary>
    public string EXCHANGE_URL = "use_sncode/";
    public string SEND_LOG_URL = "send_log/";
    /// <summary>
    /// Multiplier used in every mixing step of MurmurHash2 below.
    /// </summary>
    private const uint FS_STR_SIGN_SEED = 1540483477;

    /// <summary>
    /// Computed once when the class loads by hashing a fixed string with seed 0; Log uses it as the
    /// seed for its signature hash.
    /// </summary>
    public static uint str_sign_seed = MurmurHash2(Encoding.UTF8.GetBytes("www.vendor.example"), 0u);

    /// <summary>
    /// True only when the SDK JSON has a NightFlag key whose value converts to 1; null data, an
    /// empty object or a missing key give false.
    /// </summary>
    public static bool InNight
    {
        get
        {
            string data = DeviceInterface.GetSDKData();
            Debuger.LogError(" DeviceInterface.GetSDKData() ==  " + data);

            if (null != data)
            {
                JsonData json = JsonMapper.ToObject(data);
                if (null != json && json.Keys.Count > 0)
                {
                    if (json.Keys.Contains("NightFlag"))
                    {
                        int NightFlag = Convert.ToInt32(json["NightFlag"].ToString());
                        Debuger.LogError("NightFlag = " + NightFlag);
                        return NightFlag == 1 ? true : false;
                    }
                }
                else
                    Debuger.LogError(" data == null || data.Keys.Count <= 0 ");
            }

            return false;
        }
    }

    /// <summary>
    /// Set by A_E and cleared by Update once the queue is drained, so a second exchange is ignored
    /// while one is pending.
    /// </summary>
    public bool isReq;
    private Thread processThread;
    private string currKey;
    private int reset_flag;
    private string curContent;

    public NetManager()
    {
        netReqs = new Queue<NetReq>();
    }

    #region 接口路径(拼接部分)
    /// <summary>
    /// 拼接URL
    /// </summary>
    /// <param name="url"></param>
    public void A_IU(string url)
    {
        EXCHANGE_URL = string.Format("{0}{1}", url, EXCHANGE_URL);
        SEND_LOG_URL = string.Format("{0}{1}", url, SEND_LOG_URL);
    }
    #endregion

    #region 请求线程
    public void Update()
    {
        // Returns every frame until the worker has enqueued its result; on the first frame after
        // that, the queue is drained and isReq resets, which lets A_E run again.
        if (isReq == false || netReqs.Count <= 0)
            return;

        while (netReqs.Count > 0)
        {
            A_HCB(netReqs.Dequeue());
        }
        isReq = false;
    }

    /// <summary>
    /// Dispatches on iType, and only EXCHANGE is handled; a non-empty message from the handler
    /// opens an info panel.
    /// </summary>
    public void A_HCB(NetReq req)
    {
        if (req == null)
            return;

        string info = string.Empty;
        switch (req.iType)
        {
            case NetReq.EXCHANGE:
                {
                    HandleExchangeResult(req, ref info);
                }
                break;
        }

        if (info != string.Empty)
            Control.guiManager.OpenGUI(new ShowInfoGUI(false, info, S._("提示")));
    }

    public void A_E(string key)
    {
        if (isReq)
            return;

        currKey = key;
        isReq = true;
        processThread = new Thread(ExchangeThread);
        processThread.Start();
    }

    //因为网络进程不需要处理的那么实时。所以可以通过定时Update的方式来读取完成数据  并处理  我想这也应该是来游戏的处理方式。
    Queue<NetReq> netReqs = new Queue<NetReq>();
    private void ExchangeThread()
    {
        // The body is one form field, kwargs, holding JSON with the code, the device id and a
        // fixed empty_bags value.
        string json = "kwargs={\"sncode\":\"" + currKey + "\",\"playerid\":\"" + Config.DEVICE_ID + "\",\"empty_bags\":\"" + 20000 + "\"}";
        Control.guiManager.OpenGUI(new WaitForReqGUI(WaitForReqGUI.EWait.NET, null));
        string data = GetResponseData(json, EXCHANGE_URL);
        NetManager.NetReq netReq = new NetReq(NetReq.EXCHANGE);
        try
        {
            JsonData createJson = JsonMapper.ToObject(data);
            // Nonzero codes pass through with an empty props map; HandleExchangeResult turns them
            // into messages.
            netReq.iResult = (int)createJson["result"];
            netReq.props = new Dictionary<int, int>();
            Debuger.Log("Exange Result= " + netReq.iResult);
            if (netReq.iResult == 0)
            {
                // jiang_lis maps item ids, as string keys, to counts; a key that fails to parse, a
                // duplicate id or a non-integer value is caught and skipped, so {"101":2,"x":1}
                // yields props {101:2}.
                ICollection<string> keys = createJson["jiang_lis"].Keys;
                foreach (string key in keys)
                {
                    Debuger.LogError("key= " + key + "  value= " + createJson["jiang_lis"][key]);
                    try
                    {
                        netReq.props.Add(int.Parse(key), (int)createJson["jiang_lis"][key]);
                    }
                    catch (Exception e)
                    {
                        Debuger.LogError(e.ToString());
                    }
                }
            }

            netReqs.Enqueue(netReq);
        }
        catch (Exception ex)
        {
            // No answer or an unreadable one: Update closes the wait panel and shows a request error.
            netReq.iResult = -1;
            netReqs.Enqueue(netReq);
            Debuger.LogError(ex.ToString());
        }
    }



    /// <summary>
    /// 不能终止正在进行的进程...所以等下次Update回来再做
    /// </summary>
    private void HandleExchangeResult(NetReq req, ref string info)
    {
        //主线程中  等待网络的面板收到回应  关闭该等待面板
        WaitForReqGUI newGui = (WaitForReqGUI)Control.guiManager.FindGUI(GUIType.WAIT_FOR_REQ);
        // The panel closes before the switch, so it closes on errors too.
        if (newGui != null)
            newGui.CallBack(WaitForReqGUI.EWait.NET);
        // Codes -1 to -7 set a localized message; any other value leaves info empty, so nothing is
        // shown.
        switch (req.iResult)
        {
            case 0:
                // Each entry goes to PropsManager with the same rewardProps array; a success with
                // no items shows nothing.
                if (req.props != null && req.props.Count > 0)
                {
                    Props[] rewardProps = null;
                    foreach (var prop in req.props)
                    {
                        //反复的获得每一项
                        PropsManager.HandleGetProps(ref rewardProps, prop.Key, prop.Value, false, string.Empty, 1, false);
                    }
                }
                break;
            case -1:
                info = S._("请求错误");
                break;
            case -2:
                info = S._("服务器错误");
                break;
            case -3:
                info = S._("该兑换码未激活或已被使用");
                break;
            case -4:
                info = S._("该兑换码已过期");
                break;
            case -5:
                info = S._("该类型兑换码使用次数已用完");
                break;
            case -6:
                info = S._("无效兑换码");
                break;
            case -7:
                info = S._("背包空闲位置不足!");
                break;
        }
    }
    #endregion

    #region SendLog

    /// <summary>
    /// Log fills st first, and the thread receives st's current value as its start argument.
    /// </summary>
    public void A_SL(LogType type, int time = 0, byte cost_type = 1, float cost_value = 1, string cost_content = "")
    {
        Log(type, time, cost_type, cost_value, cost_content);
        Thread processThread = new Thread(SendLogThread);
        processThread.Start(st);
    }

    /// <summary>
    /// Every call makes a fresh GUID token, so the JSON key name (reg) and its value (log) both
    /// change from one send to the next. reg is an MD5 of the type number, the token and one
    /// derived string. log is a MurmurHash2 of an MD5 over the device id, the token and a second
    /// derived string, with a third derived string appended.
    /// </summary>
    private void Log(LogType type, int time = 0, byte cost_type = 1, float cost_value = 1, string cost_content = "")
    {
        string reghead = Method_A.A_B(aTemp);
        string loghead = Method_A.A_B(bTemp);
        string logend = Method_A.A_B(cTemp);
        string token = System.Guid.NewGuid().ToString();
        string reg = GetMd5((int)type + token + reghead);
        // An MD5 hex string is 32 characters; this keeps the 9 characters at indices 9 to 17.
        reg = reg.Substring(9, 9);
        string log = GetMd5(Config.DEVICE_ID + token + loghead) + logend;
        // Format "x" gives lowercase hex without padding, so 1 to 8 characters.
        log = Hash(Encoding.UTF8.GetBytes(log), str_sign_seed).ToString("x");

        // type is written as its byte value, and cost_content goes in as it is.
        st = "kwargs={\"type\":\"" + (byte)type + "\",\"str_playerid\":\"" + Config.DEVICE_ID + "\",\"str_qudao\":\"" + Config.CHANNEL_NO + "\",\"shi_chang\":\"" + time + "\",\"xiaofei_type\":\"" + cost_type + "\",\"xiaofei_value\":\"" + cost_value + "\",\"str_des\":\"" + cost_content + "\",\"token\":\"" + token + "\",\"" + reg + "\":\"" + log + "\"}";
    }

    private string st = string.Empty;
    string aTemp = "p42z4PiNOoELxOrxoDBwzIG8y+HFGGhJKHJaLTqVRJKQQiFSmNgFh60Bax8uogf2";
    string bTemp = "+cRbdacZPbYPv6y5zJzjfKg2yNPXE7MWNzf7INx8GfdrDUmt0HSCnma1i3bZ2FrZ";
    string cTemp = "0lEC9HxB1og8AKiZUbaKaV0GZVlZDjOoOSIyeZgerCoCJlYeJOtRwsQtSPdS0Nu62duEWxXHp92DUTGn5E/9sQ==";
    // Each send takes its own copy of st, so a later Log cannot overwrite or clear it.
    private void SendLogThread(object log)
    {
        // Uses a 4000 ms timeout in place of the 9000 ms default; the response is ignored.
        GetResponseData((string)log, SEND_LOG_URL, 4000);
        st = string.Empty;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes and writes each of the 16 digest bytes as two lowercase hex digits,
    /// giving 32 characters.
    /// </summary>
    private static string GetMd5(string content)
    {
        string cl = content;
        string md5_content = string.Empty;
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
        for (int i = 0; i < bytes.Length; i++)
        {
            md5_content += bytes[i].ToString("x2");
        }

        return md5_content;
    }

    private static UInt32 Hash(byte[] key, UInt32 seed)
    {
        UInt32 a = MurmurHash2(key, seed);
        return a;
    }

    /// <summary>
    /// Unchecked uint arithmetic wraps on overflow. For a 6-byte key: remainder 2 and multiple 4,
    /// so one block covers bytes 0 to 3, case 2 folds in bytes 4 and 5, then the final shifts mix.
    /// An empty key skips both loop and tail and only gets the final mix of seed.
    /// </summary>
    private static UInt32 MurmurHash2(byte[] key, UInt32 seed)
    {
        UInt32 length = (UInt32)key.Length;
        UInt32 remainder = length % 4;
        UInt32 h = seed ^ length;
        UInt32 multiple = length - remainder;
        for (UInt32 i = 0; i < multiple; i += 4)
        {
            // Assembles each 4-byte block little-endian.
            UInt32 k = (UInt32)(key[i]
                    | key[i + 1] << 8
                    | key[i + 2] << 16
                    | key[i + 3] << 24);
            k *= FS_STR_SIGN_SEED;
            k ^= k >> 24;
            k *= FS_STR_SIGN_SEED;
            h *= FS_STR_SIGN_SEED;
            h ^= k;
        }

        // Folds in the last 1 to 3 bytes that did not fill a whole block.
        switch (remainder)
        {
            case 3:
                h ^= (UInt32)key[multiple + 2] << 16;
                h ^= (UInt32)key[multiple + 1] << 8;
                h ^= (UInt32)key[multiple];
                h *= FS_STR_SIGN_SEED;
                break;
            case 2:
                h ^= (UInt32)key[multiple + 1] << 8;
                h ^= (UInt32)key[multiple];
                h *= FS_STR_SIGN_SEED;
                break;
            case 1:
                h ^= key[multiple];
                h *= FS_STR_SIGN_SEED;
                break;
        }

        h ^= h >> 13;
        h *= FS_STR_SIGN_SEED;
        h ^= h >> 15;
        return h;
    }

    #endregion

    /// <summary>
    /// 返回内容
    /// </summary>
    /// <returns>The response data.</returns>
    /// <param name="JSONData">Json数据.</param>
    /// <param name="Url">地址.</param>
    private string GetResponseData(string JSONData, string Url, int timeout = 9000)
    {
        // Any failure, such as connecting, a timeout or an HTTP error status raised by
        // GetResponse, is logged, and the method returns null.
        string reStr = null;
        try
        {
            byte[] bs = Encoding.UTF8.GetBytes(JSONData);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
            req.Method = "POST";
            req.ContentLength = bs.Length;
            req.ContentType = "application/x-www-form-urlencoded";
            Stream reqStream = req.GetRequestStream();
            if (reqStream != null)
            {
                reqStream.Write(bs, 0, bs.Length);
                req.Timeout = timeout;
                req.Headers.Set("Pragma", "no-cache");
                HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();
                Stream rspStream = rsp.GetResponseStream();
                Encoding encode = System.Text.Encoding.UTF8;
                StreamReader rspStreamReader = new StreamReader(rspStream, encode);
                reStr = rspStreamReader.ReadToEnd();
                rspStream.Dispose();
                rspStreamReader.Dispose();
            }
        }
        catch (Exception ex)
        {
            Debuger.LogError(ex.ToString());
        }

        return reStr;
    }

    /// <summary>
    /// ACTION and ONLINE_TIME are aliases with the same values as ELogin and EExit, so the same
    /// byte is sent for each pair.
    /// </summary>
    public enum LogType : byte
    {
        ENull = 0,
        ERegister = 1,
        ELogin = 2,
        EExit = 3,
        EPay = 4,
        ACTION = ELogin,
        ONLINE_TIME = EExit,
    }

    /// <summary>
    /// Carries one result from the worker thread to Update; props stays null if parsing fails
    /// before it is assigned.
    /// </summary>
    public class NetReq
    {
        public const int EXCHANGE = 1;
        public int iType;
        public Dictionary<int, int> props;

        public NetReq(int type)
        {
            iType = type;
        }

        public int iResult;
    }
}
