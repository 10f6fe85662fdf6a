/*
 * Drives SDKManager_Tw as native code would. Some tests call a manager method and read the last
 * recorded activity call through LastCall. Others send a message to the "SDKManager_Tw" object.
 * The tests cover sign-in and the loading indicator, the role info pages, payment with balance
 * polling, the level-10 ad and the log switches.
 */
using UnityEngine;
using Xunit;

public class SDKManagerTwTests : Scene
{
    static SDKManager_Tw tw
    {
        get { return SDKManager_Tw.instance; }
    }

    static GameObject loading
    {
        get { return ComponentSingleton<UILoadingUI>.Ins.gameObject; }
    }

    [Fact]
    public void SignInShowsAndHidesLoadingAndAGoodPayloadRunsTheCallback()
    {
        tw.Login();
        Assert.Equal("Login()", LastCall("Login"));
        tw.ShowLoading(string.Empty);
        // Still shown after 9.9 s and gone after 10.1 s, so the indicator hides itself about 10 s
        // after ShowLoading.
        Run(9.9f);
        Assert.True(loading.activeSelf);
        Run(0.2f);
        Assert.False(loading.activeSelf);
        tw.ShowLoading(string.Empty);
        tw.HideLoading(string.Empty);
        Assert.False(loading.activeSelf);

        int called = 0;
        tw.LoginSuccessCallback = () => called++;
        // The second payload is not JSON. userId, accessToken and the callback count still hold
        // what the first payload set, so a bad payload does not run the callback.
        GameObject.Find("SDKManager_Tw").SendMessage("LoginSuccess", "{\"gid\":\"42\",\"token\":\"t\"}");
        GameObject.Find("SDKManager_Tw").SendMessage("LoginSuccess", "oops");
        Assert.Equal("42", tw.userId);
        Assert.Equal("t", tw.accessToken);
        Assert.Equal(1, called);
    }

    [Fact]
    public void RoleInfoHelpAndCommunityPagesCarryRoleAndServer()
    {
        MyPlayerInfo.Instance().RoleID = 7;
        GameInfo.Instance().SERVER_GROUP_ID = 2;
        tw.UploadInfo();
        tw.ShowHelpPage();
        tw.ShowCommunityPage("INV1");
        foreach (string method in new[] { "UploadInfo", "ShowHelpPage", "ShowCommunityPage" })
        {
            Assert.Contains("\"roleId\":\"7\"", LastCall(method));
            Assert.Contains("\"serverId\":\"2\"", LastCall(method));
        }
        Assert.Contains("\"inviteCode\":\"INV1\"", LastCall("ShowCommunityPage"));
    }

    [Fact]
    public void PayAsksTheActivityAndPollsTheBalanceEvery5sUntilAnswered()
    {
        // Register opens a server connection so that the balance requests can reach the server.
        Register();
        tw.Pay("gem", 30);
        Assert.Contains("\"productId\":\"gem\"", LastCall("Pay"));
        // Three requests within 11 s fit a poll every 5 s.
        Run(11f);
        RunUntil(() => Received("CGRefreshBalanceReq") == 3);
        Assert.Contains("\"paymentType\":\"Tw\"", Output);
        // Answering the balance stops the polling: 10 more seconds add no request.
        tw.OnRefreshBalanceRst();
        Run(10f);
        Assert.Equal(3, Received("CGRefreshBalanceReq"));

        // A second Pay starts polling again; ten more requests arrive, taking the total from 3 to
        // 13.
        tw.Pay("gem", 30);
        Run(60f);
        RunUntil(() => Received("CGRefreshBalanceReq") == 13);
    }

    [Fact]
    public void AdIsAskedAtLevel10Only()
    {
        // Level 11 asks nothing of the activity, and level 10 asks OpenIAd.
        MyPlayerInfo.Instance().Level = 11;
        tw.OpenTW_AD();
        Assert.Null(LastCall("OpenIAd"));
        MyPlayerInfo.Instance().Level = 10;
        tw.OpenTW_AD();
        Assert.Equal("OpenIAd()", LastCall("OpenIAd"));
    }

    [Fact]
    public void NativeSwitchesTurnTheLogOffAndOnAndInformUnityLogsTheText()
    {
        tw.disableLog(string.Empty);
        Assert.False(Logger.ms_bEnabled);
        tw.enableLog(string.Empty);
        Assert.True(Logger.ms_bEnabled);
        // The leading 1 comes out as isE:True, and the rest is logged as the text.
        tw.informUnity("1hello there");
        Assert.Contains("informUnity isE:True h:hello there", Output);
    }
}
