/*
 * Exercises ThailandFaceBook and ThailandSDKManager. Native callbacks are sent as messages to the
 * "ThailandSDKManager" object. Calls into Java are read from activity.calls or AppsFlyer.calls.
 * What reaches the game server is found by matching the captured console through Received or
 * Output. Tests that need the server call Register first, so that a connection is open.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ThailandSDKTests : Scene
{
    static ThailandFaceBook facebook
    {
        get { return ThailandFaceBook.instance; }
    }

    static GameObject native
    {
        get { return GameObject.Find("ThailandSDKManager"); }
    }

    /// <summary>
    /// In the payment tests, orderid travels as the order info, token as the signature and
    /// productId as paymentSeq.
    /// </summary>
    const string Receipt = "{\"packagename\":\"pkg\",\"orderid\":\"order1\",\"token\":\"tok1\",\"productId\":\"item1\"}";

    [Fact]
    public void DeviceInfoIsCarriedByTheNextLogin()
    {
        // The keys are used as they stand. The values reach the login message as diveceID from
        // AndroidIMEI, clientVersion from AndroidVersion and model from AndroidModeol.
        native.SendMessage("SetAndroidInfo", "{\"AndroidIMEI\":\"imei1\",\"AndroidModeol\":\"m1\",\"AndroidVersion\":\"v1\"}");
        Run(0.05f);
        // One frame first enters Login. The test only needs the account and password message to go
        // out, not a successful login.
        GUIGlobalEventHandler.Instance().OnStartBtnClick("nobody", "x");
        RunUntil(() => Received("CGAccountNamePassword") == 1);
        Assert.Contains("\"diveceID\":\"imei1\",\"clientVersion\":\"v1\",\"model\":\"m1\"", Output);
    }

    [Fact]
    public void FacebookSignInAsksTheActivityAndASuccessBindsAndLogsIn()
    {
        Run(0.05f);
        // BindPlatform asks the activity to log in with FB. The LoginSuccess message then stores
        // the id, marks the account bound, turns on account binding, clears isBindPlatform and
        // leads to a CGLoginReq.
        facebook.BindPlatform();
        Assert.Equal("Login(FB)", LastCall("Login"));

        native.SendMessage("LoginSuccess", "fb42");
        Assert.Equal("fb42", facebook.FBID);
        Assert.True(facebook.IsBind);
        Assert.True(GameInfo.ENABLE_BIND_ACCOUNT);
        Assert.False(facebook.isBindPlatform);
        RunUntil(() => Received("CGLoginReq") == 1);
    }

    [Fact]
    public void SetBindTrimsTheNameAndABlankOneChangesNothing()
    {
        // A name that is blank or only spaces changes nothing and calls no Java. " Bob " is
        // trimmed to "Bob" before it is stored and passed to Login.
        facebook.SetBind(true, "1", "   ");
        facebook.SetBind(true, "1", string.Empty);
        Assert.False(facebook.IsBind);
        Assert.Empty(activity.calls);

        facebook.SetBind(true, "1", " Bob ");
        Assert.True(facebook.IsBind);
        Assert.Equal("Bob", facebook.FBName);
        Assert.Equal("Login(Bob)", LastCall("Login"));
    }

    [Fact]
    public void ShareSendsTheTextAndTheUrlOfEntry6()
    {
        // The text is sent as acheivement, and the share url is checked against a fixed value.
        facebook.ShareInfo("Level 10 cleared");
        string call = LastCall("ShareAcheivement");
        Assert.Contains("\"acheivement\":\"Level 10 cleared\"", call);
        Assert.Contains("\"httpURL\":\"https://example.com/share\"", call);
    }

    [Fact]
    public void GooglePaySendsTheOrderAndAReceiptReachesTheServer()
    {
        MyPlayerInfo.Instance().Account = "acc";
        // RoleID is not set in this test, so it goes out as 0, and the money fields are passed as
        // given.
        facebook.pay("item1", "THB", "35");
        string call = LastCall("GooglePay");
        foreach (string field in new[] { "\"roleId\":\"0\"", "\"account\":\"acc\"", "\"productId\":\"item1\"", "\"MoneyType\":\"THB\"", "\"MoneyCount\":\"35\"" })
            Assert.Contains(field, call);

        Register();
        // The regex also fixes the order: order info first, then the signature, then a balance
        // refresh of type Google Pay with an empty nonce and the productId as paymentSeq.
        native.SendMessage("GooglePaySuccess", Receipt);
        RunUntil(() => Received("CGRefreshBalanceReq") == 1);
        Assert.Matches("(?s)CGPIPGoogleOrderInfo {\"orderInfo\":\"order1\"}.*CGPIPGoogleSignature {\"signature\":\"tok1\"}.*CGRefreshBalanceReq .*\"paymentType\":\"Google Pay\",\"nonce\":\"\",\"paymentSeq\":\"item1\"", Output);
    }

    [Fact]
    public void OrderAndSignatureAreCutInto250BytePieces()
    {
        Register();
        // 250 characters make one piece, 251 make 250 and 1, and 500 make 250 and 250. This gives
        // five messages of each kind in the order checked below.
        foreach (int length in new[] { 250, 251, 500 })
        {
            facebook.CutOrderMsg(new string('a', length));
            facebook.CutSignatureMsg(new string('b', length));
        }
        RunUntil(() => Received("CGPIPGoogleSignature") == 5);
        // Collects the length of each captured run, in the order the messages were printed.
        int[] Pieces(string pattern) => Regex.Matches(Output, pattern).Select(m => m.Groups[1].Length).ToArray();
        Assert.Equal(new[] { 250, 250, 1, 250, 250 }, Pieces("orderInfo\":\"(a+)\""));
        Assert.Equal(new[] { 250, 250, 1, 250, 250 }, Pieces("signature\":\"(b+)\""));
    }

    [Fact]
    public void PendingReceiptIsSentAndConsumedAfterTheGooglePurchase()
    {
        Register();
        // The pending receipt is set where GetUnConsume reads it. The call asks the activity for
        // GetUnconsumes and sends the receipt, which gives one balance refresh.
        activity.SetStatic("GooglePayInfo", Receipt);
        facebook.GetUnConsume();
        RunUntil(() => Received("CGRefreshBalanceReq") == 1);
        Assert.Contains("GetUnconsumes(GetUnconsumes)", activity.calls);

        // Sending the same receipt again gives a second refresh, after which Consume passes the
        // token to consumePurchases.
        facebook.CheckResendBuyItem();
        RunUntil(() => Received("CGRefreshBalanceReq") == 2);
        facebook.Consume("tok1");
        Assert.Equal("consumePurchases(tok1)", LastCall("consumePurchases"));
    }

    [Fact]
    public void ConsumeWithNoPurchaseAsksNothing()
    {
        // With no purchase made, Consume makes no Java call at all.
        facebook.Consume("tok1");
        Assert.Empty(activity.calls);
    }

    [Fact]
    public void GameInfoIsReadBackFromTheActivity()
    {
        // Each static field on the activity is set to its name plus "1". GetAllGameInfo is
        // expected to copy the values into the public fields of the same names, which are read
        // back by reflection.
        string[] fields = { "m_gameid", "m_cid", "m_version", "m_model", "m_pmodel", "m_channel" };
        foreach (string field in fields)
            activity.SetStatic(field, field + "1");
        facebook.GetAllGameInfo();
        Assert.Contains("GetAllGameInfo(GetAllGameInfo)", activity.calls);
        foreach (string field in fields)
            Assert.Equal(field + "1", typeof(ThailandFaceBook).GetField(field).GetValue(facebook));
    }

    [Fact]
    public void AnalyticsReachTheActivityAndTheUrlFetchIsLogged()
    {
        // ActionDataType.LoginUI reaches Java as 0.
        facebook.SendThailandData(ActionDataType.LoginUI);
        facebook.UpgradeLevel(12);
        Assert.Equal(new[] { "SendThailandData(0)", "UpgradeLevel(12)" }, activity.calls);

        var http = new HttpListener();
        // A listener bound to port 0 gets a free port from the system and is stopped at once, so
        // that HttpListener can take that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        http.Prefixes.Add(url);
        http.Start();
        // The listener answers a single request by closing the response; the success line must
        // then be logged.
        http.BeginGetContext(result => http.EndGetContext(result).Response.Close(), null);
        facebook.StartCoroutine(facebook.SendHttpData(url));
        RunUntil(() => Output.Contains("泰国数据统计上传成功：" + url));
        http.Stop();
        // With the listener stopped, the same fetch must log the failure line.
        facebook.StartCoroutine(facebook.SendHttpData(url));
        RunUntil(() => Output.Contains("泰国数据统计上传失败：" + url));
    }

    [Fact]
    public void AppsFlyerStartsAndBit0IsDebugAndBit1Sandbox()
    {
        ThailandSDKManager manager = ThailandSDKManager.instance;
        manager.initAppsFlyer();
        Assert.Equal(6, AppsFlyer.calls.Count);
        AppsFlyer.calls.Clear();
        // The argument is read as bits: "1" sets bit 0 only, giving debug on and sandbox off, and
        // "2" sets bit 1 only, giving debug off and sandbox on.
        manager.switchAppsFlyerSet("1");
        manager.switchAppsFlyerSet("2");
        Assert.Equal(new[] { "setIsDebug(True)", "setIsSandbox(False)", "setIsDebug(False)", "setIsSandbox(True)" }, AppsFlyer.calls);
    }

    [Fact]
    public void BothManagersSendTheGameParams()
    {
        PlayerPrefs.SetInt("ver", 3);
        MyPlayerInfo.Instance().Account = "acc";
        GameInfo.Instance().LevelID = 5;
        ThailandSDKManager.instance.setGameParams();
        SDKManager_Tw.instance.setGameParams();
        // Both managers build the same text from the "ver" preference, the account and the LevelID
        // after " Level:".
        Assert.Equal(new[] { "setGameParams(3, acc,  Level:5)", "setGameParams(3, acc,  Level:5)" }, activity.calls);
    }
}
