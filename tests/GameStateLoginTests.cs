/*
 * Drives the login game state against GameServer over loopback. Each test seeds PlayerPrefs or
 * GameServer's static switches, fires the login handlers, advances frames with Run or RunUntil,
 * then checks the panel, the message box, prefs, player info and what the server received. The
 * server flow relied on is: CGLoginReq is answered by a GCRandomStr challenge, and CGChkStr by
 * GCOnlineRst and GCLoginSucceeded. An account-missing, queue or active-code answer takes the
 * challenge's place.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class GameStateLoginTests : Scene
{
    static GameDirector director
    {
        get { return GameDirector.Instance(); }
    }

    /// <summary>
    /// Runs frames until the director is in Loading, the state a full login reaches.
    /// </summary>
    void LogIn(string name, string password)
    {
        GUIGlobalEventHandler.Instance().OnStartBtnClick(name, password);
        RunUntil(() => director.CurGameState == EGameState.Loading);
    }

    [Fact]
    public void OpeningShowsServersSavedAccountNoticesAndBindPrompt()
    {
        // server_idx holds the server's index plus one, so 2 here selects index 1, "Server 2".
        PlayerPrefs.SetInt("server_idx", 2);
        PlayerPrefs.SetString("account", "saved");
        PlayerPrefs.SetString("password", "pw");
        PlayerPrefs.SetString("th_name", "visitor1");
        Run(0.05f);

        Assert.Equal(new[] { "Server 1", "Server 2" }, loginUI.serverNames);
        Assert.Equal(1, loginUI.selectedServer);
        Assert.Equal("saved", loginUI.userName);
        Assert.Equal("pw", loginUI.password);
        Assert.Equal("Welcome", ComponentSingleton<PopupUI>.Ins.popupData[0].title);
        // The Android activity stub records each call, so this checks that the call with argument
        // 0 reached the activity.
        Assert.Contains("SendThailandData(0)", activity.calls);
        Assert.True(msgBox.gameObject.activeSelf);
        Assert.Contains("visitor1", msgBox.text);
    }

    [Fact]
    public void WithoutAUsableLastServerTheRecommendedThenTheLastIsSelected()
    {
        Run(0.05f);
        Assert.Equal(0, loginUI.selectedServer);

        // Worked case with two servers: server_idx 3 means index 2, which is past the end, and
        // recommend 99 is past it too, so the selection falls back to the last server, index 1.
        PlayerPrefs.SetInt("server_idx", 3);
        AssetBundleDownloader.Instance().recommend = 99;
        director.ChangeGameState(EGameState.Login);
        Assert.Equal(1, loginUI.selectedServer);
    }

    [Fact]
    public void ChoosingAServerPointsAtItAndRestoresItsGroupsGuest()
    {
        Run(0.05f);
        LocalDataAccessor.saveGuestAccPassByGroupId("2", "guest2", "gpw");
        // Selecting index 1 (Server 2, group 2) points the connection at the test server's port,
        // stores server_idx as 2 and copies group 2's saved guest into guest_account.
        GUIGlobalEvent.Instance().OnSelectServer(1);

        Assert.Equal(server.port, Defines.SERVER_PORT);
        Assert.Equal("localhost", Defines.SERVER_DOMAIN);
        Assert.Equal("Server 2", GameConfig.SERVER_NAME);
        Assert.Equal(2, GameInfo.Instance().SERVER_GROUP_ID);
        Assert.Equal(2, PlayerPrefs.GetInt("server_idx"));
        Assert.Equal("guest2", PlayerPrefs.GetString("guest_account"));
    }

    [Fact]
    public void RegisterShowsTheNewAccount()
    {
        string[] account = Register();
        // GameServer names new accounts "user" plus a counted id and gives each an eight-hex-digit
        // password.
        Assert.StartsWith("user", account[0]);
        Assert.False(string.IsNullOrEmpty(account[1]));
    }

    [Fact]
    public void LoginAnswersTheChallengeSavesTheAccountAndMovesToLoading()
    {
        string[] account = Register();
        LogIn(account[0], account[1]);

        // One CGChkStr means the challenge was answered once and accepted.
        Assert.Equal(1, Received("CGChkStr"));
        Assert.Equal(account[0], PlayerPrefs.GetString("account"));
        Assert.Equal(account[0], MyPlayerInfo.Instance().Account);
        Assert.NotEqual(0u, MyPlayerInfo.Instance().ID);
        Assert.Equal(GameServer.TimeZone, GameInfo.Instance().TimeZone);
        Assert.False(loginUI.gameObject.activeSelf);
    }

    [Fact]
    public void LoginFailuresShowTheirStringAndAnEmptyNameDoesNothing()
    {
        string[] account = Register();
        // A wrong password gets past CGLoginReq and fails at CGChkStr with PasswordError. An
        // unknown name fails at CGLoginReq with AccountNotExist.
        GUIGlobalEventHandler.Instance().OnStartBtnClick(account[0], "wrong");
        RunUntil(() => msgBox.text == "Wrong password.");
        GUIGlobalEventHandler.Instance().OnStartBtnClick("nobody", "x");
        RunUntil(() => msgBox.text == "The account does not exist.");

        // An empty name must send nothing: after nine seconds there are still only the two earlier
        // CGLoginReq and no loading panel.
        GUIGlobalEventHandler.Instance().OnStartBtnClick(string.Empty, string.Empty);
        Run(9f);
        Assert.Equal(2, Received("CGLoginReq"));
        Assert.False(ComponentSingleton<UILoadingUI>.Ins.gameObject.activeSelf);
    }

    [Fact]
    public void GuestRegistersLogsInAndIsSavedForTheGroup()
    {
        Run(0.05f);
        // With no guest saved for group 1, the guest button registers a new account, logs in with
        // it and saves it as group 1's guest.
        GUIGlobalEventHandler.Instance().OnRegisterAccountRet(LOGINUISTATE.GUEST);
        RunUntil(() => director.CurGameState == EGameState.Loading);
        Assert.True(MyPlayerInfo.Instance().isGuest);
        Assert.Equal(MyPlayerInfo.Instance().Account, LocalDataAccessor.getGuestAccPassByGroupId("1")[0]);
    }

    [Fact]
    public void GuestReusesTheGroupsSavedGuest()
    {
        string[] account = Register();
        // Register already sent one CGRegisterAccountReq. The saved guest must be reused, so the
        // count stays at one.
        LocalDataAccessor.saveGuestAccPassByGroupId("1", account[0], account[1]);
        GUIGlobalEvent.Instance().OnSelectServer(0);
        GUIGlobalEventHandler.Instance().OnRegisterAccountRet(LOGINUISTATE.GUEST);
        RunUntil(() => director.CurGameState == EGameState.Loading);
        Assert.Equal(1, Received("CGRegisterAccountReq"));
        Assert.Equal(account[0], MyPlayerInfo.Instance().Account);
    }

    [Fact]
    public void ConnectFailureRetriesTwiceThenAsksAndOkRetriesAndCancelHides()
    {
        // Starting and then stopping a listener leaves a loopback port that refuses connections.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        PointServersAt(((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();
        Run(0.05f);

        GUIGlobalEventHandler.Instance().OnStartBtnClick("a", "b");
        RunUntil(() => msgBox.gameObject.activeSelf);
        // Three failed connects come before the prompt: the first try and two retries, and each
        // retry is logged by OnConnectFailed.
        Assert.Equal(2, Output.Split("OnConnectFailed m_iFailedCount").Length - 1);
        Assert.Equal(3, Output.Split("HandleConnectedHandler:False").Length - 1);
        Assert.Equal("Connect server failed. Try again?", msgBox.text);

        msgBox.delegateOnOK();
        RunUntil(() => Output.Split("HandleConnectedHandler:False").Length - 1 == 4);
        msgBox.delegateOnCancel();
        Assert.False(msgBox.gameObject.activeSelf);
    }

    [Fact]
    public void LoginWithNoAnswerTimesOut()
    {
        // The listener is started but never accepts, so the TCP connect succeeds and nothing ever
        // answers.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        PointServersAt(((IPEndPoint)silent.LocalEndpoint).Port);
        Run(0.05f);

        GUIGlobalEventHandler.Instance().OnStartBtnClick("a", "b");
        RunUntil(() => Output.Contains("HandleConnectedHandler:True"));
        // These checks place the login timeout between 4.5 and 5.5 seconds of frame time after the
        // connection.
        Run(4.5f);
        Assert.DoesNotContain("Login over time", Output);
        Run(1f);
        Assert.Contains("Login over time", Output);
        silent.Stop();
    }

    [Fact]
    public void FullServerQueuesAndRetriesUntilOkCancels()
    {
        string[] account = Register();
        // With Capacity 0, the server's online count is always at least the capacity, so every
        // CGLoginReq is answered with GCLoginQueue.
        GameServer.Capacity = 0;
        GUIGlobalEventHandler.Instance().OnStartBtnClick(account[0], account[1]);
        RunUntil(() => msgBox.text == "The server is full. You are in the queue.");
        Assert.Equal("Leave the queue", msgBox.okText);

        // The client repeats CGLoginReq while it is queued. OK ("Leave the queue") must stop this,
        // so six more seconds bring no third request.
        RunUntil(() => Received("CGLoginReq") == 2 && msgBox.gameObject.activeSelf);
        msgBox.delegateOnOK();
        Assert.False(msgBox.gameObject.activeSelf);
        Run(6f);
        Assert.Equal(2, Received("CGLoginReq"));
    }

    [Fact]
    public void ActiveCodeIsAskedAndVerifiedAndABlankOneIgnored()
    {
        string[] account = Register();
        // A set ActiveCode and an unverified account make the server answer CGLoginReq with
        // GCLoginAcquireActiveCodeRst.
        GameServer.ActiveCode = "1234";
        GUIGlobalEventHandler.Instance().OnStartBtnClick(account[0], account[1]);
        RunUntil(() => loginUI.showActiveCode);

        // A blank code sends nothing, so only "1234" reaches the server, which answers errorCode
        // 0.
        GUIGlobalEventHandler.Instance().OnVerifyBtOnClick("  ");
        GUIGlobalEventHandler.Instance().OnVerifyBtOnClick("1234");
        RunUntil(() => loginUI.verifyResult == 0);
        Assert.Equal(1, Received("CGMobileVerifyActiveCodeReq"));
    }

    [Fact]
    public void ChangeAccountFailsOnAWrongPasswordAndLogsInWithTheNewOne()
    {
        string[] account = Register();
        // With the wrong old password the server answers alterSucc false. With the right one it
        // renames the account and sets pw1, and the client then logs in under the new name and
        // saves both to prefs.
        GUIGlobalEventHandler.Instance().OnAlterAccountRet(true, account[0], "wrong", "x" + account[0], "pw1");
        RunUntil(() => loginUI.alterFailed);

        GUIGlobalEventHandler.Instance().OnAlterAccountRet(true, account[0], account[1], "x" + account[0], "pw1");
        RunUntil(() => director.CurGameState == EGameState.Loading);
        Assert.Equal("x" + account[0], PlayerPrefs.GetString("account"));
        Assert.Equal("pw1", PlayerPrefs.GetString("password"));
    }

    [Fact]
    public void BindPromptOkSignsInToFacebookAndTheNextLoginCarriesTheVisitor()
    {
        PlayerPrefs.SetString("th_name", "visitor1");
        string[] account = Register();
        LogIn(account[0], account[1]);
        director.ChangeGameState(EGameState.Login);

        msgBox.delegateOnOK();
        Assert.Equal("Login(FB)", activity.calls[activity.calls.Count - 1]);
        // Calls LoginSuccess with the Facebook ID by reflection on that object's components, since
        // the activity never calls back by itself.
        GameObject.Find("ThailandSDKManager").SendMessage("LoginSuccess", "777");
        RunUntil(() => director.CurGameState == EGameState.Loading);
        Assert.True(Received("CGChkStr") >= 2);
        // The server prints every line it reads, so the text after the last CGChkStr shows that
        // the second login carried the visitor to bind.
        Assert.Contains("\"visitorAccount\":\"visitor1\"", Output.Substring(Output.LastIndexOf("CGChkStr")));
        Assert.Equal("777", ThailandFaceBook.instance.FBID);
    }
}
