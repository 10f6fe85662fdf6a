/*
 * Drives a native Android layer for platform login, achievement sharing, Google purchases and
 * analytics. Outgoing calls go through Call, which invokes a named activity method with one
 * string. Values come back through public one-string methods such as LoginSuccess and
 * GooglePaySuccess, or are read from static string fields of the activity. A purchase runs
 * GooglePay, then GooglePaySuccess or the GooglePaySuccessOther recheck, which sends the order and
 * token in chunks and then a balance request. Consume comes last and uses m_payType to pick its
 * path; IsBuyItem and m_payType carry state between these steps.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThailandFaceBook : MonoBehaviour
{
    /// <summary>
    /// Set by BindPlatform so that the next LoginSuccess is handled as a bind rather than a plain
    /// login.
    /// </summary>
    public bool isBindPlatform = false;
    public static ThailandFaceBook instance;
    public bool IsBind = false;//是否已经绑定过（登录过）
    private string m_productID;//泰国的支付ID
    /// <summary>
    /// Set after GooglePaySuccessOtherDelay sends a pending purchase and cleared by GoogleConsume;
    /// while it is true, CheckResendBuyItem sends again.
    /// </summary>
    private bool IsBuyItem = false;//购买失败需要发送重新请求是否购买成功

    /// <summary>
    /// Selects the branch in Consume; both consume paths reset it to None, so a second Consume
    /// without a new purchase does nothing.
    /// </summary>
    private PayType m_payType = PayType.None;
    enum PayType
    {
        None = -1,
        GooglePay = 0,
        MOLPay = 1,
    }
    public string FBID = string.Empty;//FACEBOOK ID
    public string FBToken = string.Empty;//FACEBOOK access token or session key
    private string m_shareInfoDes = string.Empty;//分享的成就描述

    //android 的基本信息
    public string AndroidIMEI = string.Empty;
    public string AndroidModeol = string.Empty;
    public string AndroidVersion = string.Empty;

    //FaceBook 的名称
    public static string FBIDName = "FB_UID";
    public string FBName = string.Empty;

    public string m_sendDataURL = string.Empty;

    public string m_gameid = string.Empty;
    public string m_cid = string.Empty;
    public string m_version = string.Empty;
    public string m_model = string.Empty;
    public string m_pmodel = string.Empty;
    public string m_channel = string.Empty;

    /// <summary>
    /// Rejects null, empty or whitespace-only names without touching IsBind; the trim is what
    /// exposes whitespace-only names. Otherwise it records the flag, calls the native Login and
    /// stores the trimmed name as FBName.
    /// </summary>
    public void SetBind(bool isBind, string bindID, string fbName)
    {
        if (string.IsNullOrEmpty(fbName) || fbName == string.Empty)
        {
            if (Logger.ms_bEnabled)
                Logger.Log("FBName is null!");
            return;
        }
        fbName = fbName.Trim();
        if (string.IsNullOrEmpty(fbName) || fbName == string.Empty)
        {
            if (Logger.ms_bEnabled)
                Logger.Log("FBName is null!");
            return;
        }
        IsBind = isBind;
        // The trimmed name, not the raw argument, is what reaches the native side.
        Login(fbName);
        if (string.IsNullOrEmpty(fbName)) return;
        FBName = string.IsNullOrEmpty(fbName) ? string.Empty : fbName;
        Logger.Log(IsBind + "/" + FBName);

    }

    void Awake()
    {
        instance = this;
    }

    public void CompletedBarrier(int chanpter, int stage)
    {

    }

    /// <summary>
    /// 获取安卓的基本信息
    /// </summary>
    /// <param name="content"></param>
    public void SetAndroidInfo(string content)
    {
        Logger.Log("AndroidInfo: " + content);
        // A payload that is not a JSON object makes ht null, and the next line throws. These
        // fields feed ThailandSDKManager.getAccoutMsg and stay empty until this method runs.
        var ht = React.JsonSerializer.Decode(content) as Hashtable;
        AndroidIMEI = ht["AndroidIMEI"] as string;
        AndroidModeol = ht["AndroidModeol"] as string;
        AndroidVersion = ht["AndroidVersion"] as string;
    }

    #region Android
    /// <summary>
    /// 登录泰国平台
    /// </summary>
    /// <param name="account"></param>
    public void Login(string account)
    {
        Call("Login", account);
        Logger.Log(account);
    }

    /// <summary>
    /// Binding platform
    /// </summary>
    public void BindPlatform()
    {
        // The flag is set before Login so that the following LoginSuccess sees it.
        isBindPlatform = true;
        Login("FB");
    }

    /// <summary>
    /// login Success
    /// </summary>
    /// <param name="account"></param>
    public void LoginSuccess(string account)
    {
        // The returned account becomes FBID, and the token is cleared rather than taken from the
        // payload.
        FBID = account;
        FBToken = string.Empty;
        IsBind = true;
        if (isBindPlatform)
        {
            Logger.Log("开始绑定FB");
            BindPlatformSuccess();
            // Reset after use so that later logins are plain logins again.
            isBindPlatform = false;
        }
        else
        {
            GameInfo.ENABLE_BIND_ACCOUNT = false;
        }

        // Both branches report a completed login to the UI.
        GUIGlobalEventHandler.Instance().RegisterAccountRet(LOGINUISTATE.LOGIN);
    }

    /// <summary>
    /// Binding FACEBOOK
    /// </summary>
    public void BindPlatformSuccess()
    {
        GameInfo.ENABLE_BIND_ACCOUNT = true;
    }

    /// <summary>
    /// 分享成就到FACEBOOK
    /// </summary>
    /// <param name="acheivement"></param>
    public void ShareInfo(string acheivement)
    {
        this.m_shareInfoDes = acheivement;
        Hashtable ht = new Hashtable();
        ht.Add("acheivement", acheivement);
        // Entry 6 of the URL config supplies the shared link; if the entry is missing or its URL
        // is empty, a fixed page link is used instead.
        var evalutionURL = EvalutionURLManager.Instance().GetURLConfigFromCSV(6);
        string url = string.Empty;
        if (evalutionURL == null || evalutionURL.URL == null || string.IsNullOrEmpty(evalutionURL.URL))
        {
            url = "https://www.facebook.com/SampleGamePage";
        }
        else
        {
            url = evalutionURL.URL;
        }
        ht.Add("httpURL", url);
        string data = React.JsonSerializer.Encode(ht);
        // The method name and the JSON key both use the acheivement spelling as written; changing
        // either changes what the native side receives.
        Call("ShareAcheivement", data);
    }

    //泰国支付
    public void pay(string item, string payType, string payCount)
    {
        // Always takes the Google flow, and payType is forwarded as MoneyType.
        GooglePay(item, payType, payCount);
    }

    /// <summary>
    /// ShareAcheivementSuccess
    /// </summary>
    /// <param name="acheivement"></param>
    public void ShareAcheivementSuccess(string acheivement)
    {
    }

    /// <summary>
    /// Google支付
    /// </summary>
    /// <param name="item"></param>
    public void GooglePay(string item, string MoneyType, string MoneyCount)
    {
        Hashtable ht = new Hashtable();
        string roleId = MyPlayerInfo.Instance().RoleID.ToString();
        string accname = MyPlayerInfo.Instance().Account;
        ht.Add("roleId", roleId);
        ht.Add("account", accname);
        ht.Add("productId", item.ToString());
        ht.Add("MoneyType", MoneyType);
        ht.Add("MoneyCount", MoneyCount);
        string data = React.JsonSerializer.Encode(ht);
        Call("GooglePay", data);
        // Recorded after the native call so that Consume later takes the Google branch;
        // m_productID keeps the requested product.
        m_payType = PayType.GooglePay;
        this.m_productID = item;
    }

    /// <summary>
    /// GooglePaySuccess
    /// </summary>
    /// <param name="item"></param>
    public void GooglePaySuccess(string item)
    {
        Logger.Log("item...." + item);
        // item must be a JSON object with packagename, orderid, token and productId; anything else
        // makes ht null, and the next line throws.
        var ht = React.JsonSerializer.Decode(item) as Hashtable;
        string packagename = ht["packagename"] as string;
        string orderid = ht["orderid"] as string;
        string token = ht["token"] as string;
        this.m_productID = ht["productId"] as string;
        Logger.Log("orderid:" + orderid + "/packagename:" + packagename + "/token：" + token + "/m_productID:" + m_productID);
        // The order ID and then the token go out first, each split into pieces of at most 250
        // bytes, and only after them the balance request built below.
        CutOrderMsg(orderid);
        CutSignatureMsg(token);

        var msg = new CGRefreshBalanceReq();
        msg.orderID = string.Empty;
        msg.cardID = 0;
        msg.cardType = 0;
        msg.paymentType = "Google Pay";
        msg.nonce = string.Empty;
        // The product ID travels in paymentSeq and the package name in signature. orderID and
        // signData stay empty because the order and token were already sent through CutOrderMsg
        // and CutSignatureMsg.
        msg.paymentSeq = this.m_productID;
        msg.signData = string.Empty;
        msg.signature = packagename;
        msg.paymentPlatform = 17;
        this.m_payType = PayType.GooglePay;
        NetworkProxy.SendMsg(msg, false, true);
        Logger.Log("orderid:" + orderid + "/packagename:" + packagename + "/token：" + token + "/m_productID:" + m_productID);
    }
    /// <summary>
    /// Runs the pending-purchase check again only while IsBuyItem is set, that is, after a send
    /// that no GoogleConsume has cleared yet; the log line is written either way.
    /// </summary>
    public void CheckResendBuyItem()
    {
        if (IsBuyItem)
        {
            GooglePaySuccessOther(string.Empty);
        }
        if (Logger.ms_bEnabled)
            Logger.Log("重新发送购买信息");
    }
    /// <summary>
    /// Google支付补单
    /// </summary>
    public void GooglePaySuccessOther(string item)
    {
        // Runs as a coroutine, so this component must be active, and the read happens at the end
        // of the current frame.
        StartCoroutine(GooglePaySuccessOtherDelay(item));
    }

    IEnumerator GooglePaySuccessOtherDelay(string item)
    {
        //之所以会等到EndOfFrames结束，在继续的原因是当这个函数运行时，可能已经执行了一段很长的时间了，
        //在调用另一个函数之前再等待一帧是必要的，这样在这一帧执行的逻辑都是在主循环运行之前
        yield return new WaitForEndOfFrame();

        Logger.Log("item...." + item);
        // The argument is overwritten here and only reaches the log line above; the purchase data
        // always comes from the activity's GooglePayInfo field.
        item = GetGooglePayString();

        // A null or empty field means nothing is pending, and the coroutine ends without sending
        // anything or setting IsBuyItem.
        if (!string.IsNullOrEmpty(item) && item != string.Empty)
        {
            Logger.Log("item....无效");

            Logger.Log("item...." + item);
            var ht = React.JsonSerializer.Decode(item) as Hashtable;
            string packagename = ht["packagename"] as string;
            string orderid = ht["orderid"] as string;
            string token = ht["token"] as string;
            this.m_productID = ht["productId"] as string;

            Logger.Log("orderid:" + orderid + "/packagename:" + packagename + "/token：" + token + "/m_productID:" + m_productID);

            CutOrderMsg(orderid);
            CutSignatureMsg(token);
            var msg = new CGRefreshBalanceReq();
            msg.orderID = string.Empty;
            msg.cardID = 0;
            msg.cardType = 0;
            msg.paymentType = "Google Pay";
            msg.nonce = string.Empty;
            msg.paymentSeq = this.m_productID;
            msg.signData = string.Empty;
            msg.signature = packagename;
            msg.paymentPlatform = 17;
            this.m_payType = PayType.GooglePay;
            NetworkProxy.SendMsg(msg, false, true);
            Logger.Log("orderid:" + orderid + "/packagename:" + packagename + "/token：" + token + "/m_productID:" + m_productID);
            // Marks a purchase as sent but not yet consumed, which lets CheckResendBuyItem send it
            // again.
            IsBuyItem = true;

        }
    }

    /// <summary>
    /// 消费
    /// </summary>
    /// <param name="item"></param>
    public void Consume(string item)
    {
        // When m_payType is None, as after a finished consume, nothing happens.
        if (this.m_payType == PayType.GooglePay)
        {
            GoogleConsume(item);
        }
        else if (this.m_payType == PayType.MOLPay)
        {
            MolConsume(item);
        }
    }

    /// <summary>
    /// Google消费
    /// </summary>
    /// <param name="item"></param>
    private void GoogleConsume(string item)
    {
        // After the native consume, m_payType and IsBuyItem are cleared and the pending check runs
        // again, so a purchase still held in GooglePayInfo is sent next.
        Call("consumePurchases", item);
        this.m_payType = PayType.None;
        IsBuyItem = false;
        GooglePaySuccessOther(string.Empty);
    }

    /// <summary>
    /// MOL消费
    /// </summary>
    /// <param name="item"></param>
    private void MolConsume(string item)
    {
        // The MOL path only resets the type and makes no native call.
        this.m_payType = PayType.None;
    }

    /// <summary>
    /// google方式支付接口
    /// </summary>
    public string GetGooglePayString()
    {
        Logger.Log("获取字符串");
        using (var javaPackage = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = javaPackage.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // GetStatic on the activity object reads a static field of the activity's class.
            var ret = activity.GetStatic<string>("GooglePayInfo");
            Logger.Log(ret);
            return ret;
        }
    }

    /// <summary>
    /// 获取安卓字段的字符串
    /// </summary>
    public string GetAndroidFieldString(string fieldName)
    {
        Logger.Log("获取字符串" + fieldName);
        using (var javaPackage = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = javaPackage.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // fieldName must name a static String field of the activity's class, or the JNI lookup
            // fails.
            var ret = activity.GetStatic<string>(fieldName);
            Logger.Log(ret);
            return ret;
        }
    }

    public void Call(string method, string _params)
    {
        // A null or empty parameter is replaced by a fixed non-empty text, so the Java method
        // always gets a non-empty string. Calls that carry no real argument, such as
        // GetAllGameInfo and GetUnconsumes, pass their own name instead.
        if (string.IsNullOrEmpty(_params) || _params == string.Empty)
        {
            _params = "空字符！";
        }
        Logger.Log("分享信息：" + _params + "/" + method);
        using (var javaPackage = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = javaPackage.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            activity.Call(method, _params);
        }
        Logger.Log("分享信息：" + _params + "/" + method);
        return;
    }

    /// <summary>
    /// 查询未完成的交易
    /// </summary>
    public void GetUnConsume()
    {
        StartCoroutine(GetUnConsumeDelay());
    }

    /// <summary>
    /// Waits for the end of the frame and asks the native side for unconsumed purchases. It then
    /// waits for one more frame end and runs the GooglePayInfo check, which waits another frame
    /// before reading.
    /// </summary>
    IEnumerator GetUnConsumeDelay()
    {
        //之所以会等到EndOfFrames结束，在继续的原因是当这个函数运行时，可能已经执行了一段很长的时间了，
        //在调用另一个函数之前再等待一帧是必要的，这样在这一帧执行的逻辑都是在主循环运行之前
        yield return new WaitForEndOfFrame();
        Call("GetUnconsumes", "GetUnconsumes");
        yield return new WaitForEndOfFrame();
        GooglePaySuccessOther(string.Empty);
    }

    /// <summary>
    /// 传送泰国订单号到后台
    /// </summary>
    /// <param name="orderInfo"></param>
    public void CutOrderMsg(string orderInfo)
    {
        // A null orderInfo throws in GetBytes; the length checked below is the UTF-8 byte count,
        // not the character count.
        var bytes = System.Text.Encoding.UTF8.GetBytes(orderInfo);
        int length = bytes.Length;
        if (length <= 250)
        {
            var msg = new CGPIPGoogleOrderInfo();
            msg.orderInfo = orderInfo;
            NetworkProxy.SendMsg(msg, false, true);
        }
        else
        {
            // Example: 600 bytes gives subNumber 2 and lastLength 100, raised to 3 pieces of 250,
            // 250 and 100. 500 bytes gives lastLength 0, so it stays 2 pieces with the last set to
            // 250.
            int subNumber = length / 250;
            int lastLength = length % 250;
            if (lastLength != 0)
            {
                subNumber++;
            }
            else
            {
                lastLength = 250;
            }

            // Pieces are sent in order, each decoded back to a string before it is sent.
            for (int i = 0; i < subNumber; i++)
            {
                if (i == subNumber - 1)
                {
                    var bs = new byte[lastLength];
                    Array.Copy(bytes, i * 250, bs, 0, lastLength);
                    string orderinfo2 = System.Text.Encoding.UTF8.GetString(bs);
                    var msg = new CGPIPGoogleOrderInfo();
                    msg.orderInfo = orderinfo2;
                    NetworkProxy.SendMsg(msg, false, true);
                }
                else
                {
                    var bs = new Byte[250];
                    Array.Copy(bytes, i * 250, bs, 0, 250);
                    string orderinfo2 = System.Text.Encoding.UTF8.GetString(bs);
                    var msg = new CGPIPGoogleOrderInfo();
                    msg.orderInfo = orderinfo2;
                    NetworkProxy.SendMsg(msg, false, true);
                }
            }
        }
    }
    /// <summary>
    /// 传送签名到后台
    /// </summary>
    /// <param name="signature"></param>
    public void CutSignatureMsg(string signature)
    {
        // Uses the same 250-byte splitting as CutOrderMsg (see the trace there), with each piece
        // sent as a signature message.
        var bytes = System.Text.Encoding.UTF8.GetBytes(signature);
        int length = bytes.Length;
        if (length <= 250)
        {
            var msg = new CGPIPGoogleSignature();
            msg.signature = signature;
            NetworkProxy.SendMsg(msg, false, true);
        }
        else
        {
            int subNumber = length / 250;
            int lastLength = length % 250;
            if (lastLength != 0)
            {
                subNumber++;
            }
            else
            {
                lastLength = 250;
            }

            for (int i = 0; i < subNumber; i++)
            {
                if (i == subNumber - 1)
                {
                    var bs = new byte[lastLength];
                    Array.Copy(bytes, i * 250, bs, 0, lastLength);
                    string signature2 = System.Text.Encoding.UTF8.GetString(bs);
                    var msg = new CGPIPGoogleSignature();
                    msg.signature = signature2;
                    NetworkProxy.SendMsg(msg, false, true);
                }
                else
                {
                    var bs = new Byte[250];
                    Array.Copy(bytes, i * 250, bs, 0, 250);
                    string signature2 = System.Text.Encoding.UTF8.GetString(bs);
                    var msg = new CGPIPGoogleSignature();
                    msg.signature = signature2;
                    NetworkProxy.SendMsg(msg, false, true);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// 获得游戏的基本所有信息
    /// </summary>
    public void GetAllGameInfo()
    {
        // The six fields are read only after the native GetAllGameInfo call returns, and each read
        // is a separate JNI lookup of a static field.
        Call("GetAllGameInfo", "GetAllGameInfo");
        m_gameid = GetAndroidFieldString("m_gameid");
        m_cid = GetAndroidFieldString("m_cid");
        m_version = GetAndroidFieldString("m_version");
        m_model = GetAndroidFieldString("m_model");
        m_pmodel = GetAndroidFieldString("m_pmodel");
        m_channel = GetAndroidFieldString("m_channel");
    }


    /// <summary>
    /// 数据统计
    /// </summary>
    /// <param name="actionType"></param>
    public void SendThailandData(ActionDataType actionType)
    {

        // The enum's numeric value is sent as decimal text.
        string actionTypeValue = ((int)actionType).ToString();

        Call("SendThailandData", actionTypeValue);
    }
    public IEnumerator SendHttpData(string url)
    {
        WWW httpData = new WWW(url);
        yield return httpData;
        if (httpData.error != null)
        {
            Logger.LogError("泰国数据统计上传失败：" + url);
        }
        else
        {
            Logger.Log("泰国数据统计上传成功：" + url);
        }
    }

    /// <summary>
    /// 升级的时候调用
    /// </summary>
    /// <param name="Playerlevel"></param>
    public void UpgradeLevel(int Playerlevel)
    {
        Call("UpgradeLevel", Playerlevel.ToString());
    }
}
