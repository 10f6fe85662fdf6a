/*
 * Bridges the game to a native Android SDK by passing JSON-encoded requests, by method name, to
 * the current Unity activity. The requests cover login, role upload, payment, the help and
 * community pages, and an ad. Public methods that take one string, such as LoginSuccess and
 * HideLoading, handle the results. One instance is kept across scene loads. After Pay, a coroutine
 * keeps asking the game server to refresh the balance until OnRefreshBalanceRst stops it or ten
 * attempts have been sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SDKManager_Tw : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened component, and null until then.
    /// </summary>
    public static SDKManager_Tw instance = null;

    public string userId
    {
        get;
        set;
    }

    public string accessToken
    {
        get;
        set;
    }

    /// <summary>
    /// Invoked by LoginSuccess only after userId and accessToken are stored, so a handler can read
    /// both; when null, no handler runs.
    /// </summary>
    public Action LoginSuccessCallback;

    /// <summary>
    /// 创建的时候创建
    /// </summary>
    void Awake()
    {
        instance = this;
        // Keeps the object, and with it instance and any running balance poll, alive across scene
        // changes.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 打开登录画面
    /// </summary>
    public void Login()
    {
        Call("Login", string.Empty);
    }

    /// <summary>
    /// 显示登录等待画面
    /// </summary>
    /// <param name="content"></param>
    public void ShowLoading(string content)
    {
        // The content argument is not used; the loading UI is shown and given an end time of 10.
        ComponentSingleton<UILoadingUI>.Ins.Show();
        ComponentSingleton<UILoadingUI>.Ins.SetEndTime(10);
    }

    /// <summary>
    /// 隐藏登录等待画面
    /// </summary>
    /// <param name="content"></param>
    public void HideLoading(string content)
    {
        // Only clears the end time that ShowLoading set; content is ignored.
        ComponentSingleton<UILoadingUI>.Ins.ClearEndTime();
    }

    /// <summary>
    /// 登录成功，接收用户ID跟token
    /// </summary>
    /// <param name="content"></param>
    public void LoginSuccess(string content)
    {

        // content:
        // {
        //     "gid": yourUserId,
        //     "token": yourLoginToken
        // }
        var param = React.JsonSerializer.Decode(content) as Hashtable;
        // If decoding does not yield a Hashtable, nothing is stored and the callback is skipped.
        if (param != null)
        {
            // A missing key or a non-string value leaves the property null, but the callback still
            // fires.
            userId = param["gid"] as string;
            accessToken = param["token"] as string;

            if (LoginSuccessCallback != null)
            {
                LoginSuccessCallback();
            }
        }
    }

    /// <summary>
    /// 上传角色信息
    /// </summary>
    public void UploadInfo()
    {
        // Role and server IDs are read at call time, so the player info and server group must
        // already be loaded.
        string roleId = MyPlayerInfo.Instance().RoleID.ToString();
        string serverId = GameInfo.Instance().SERVER_GROUP_ID.ToString();

        // param:
        // {
        //     "roleId": yourRoleId,
        //     "serverId": yourServerId
        // }
        Hashtable ht = new Hashtable();
        ht.Add("roleId", roleId);
        ht.Add("serverId", serverId);
        string data = React.JsonSerializer.Encode(ht);

        Call("UploadInfo", data);
    }

    /// <summary>
    /// 打开支付对话框
    /// </summary>
    public void Pay(string productId, int price)
    {
        string roleId = MyPlayerInfo.Instance().RoleID.ToString();
        string serverId = GameInfo.Instance().SERVER_GROUP_ID.ToString();

        // param:
        // {
        //     "roleId": your roleId,
        //     "serverId": your serverId,
        //     "productId":productid
        // }
        Hashtable ht = new Hashtable();
        ht.Add("roleId", roleId);
        ht.Add("serverId", serverId);
        ht.Add("productId", productId);
        string data = React.JsonSerializer.Encode(ht);

        Call("Pay", data);
        // Stops any earlier polling loop first so repeated purchases never run two loops; this
        // stops every coroutine on this component.
        StopAllCoroutines();
        StartCoroutine(_ContinueCheckBalanceReq(string.Empty));
    }

    /// <summary>
    /// Sends a refresh right away and then every 5 seconds, ten sends in all (at 0, 5, ..., 45 s).
    /// It ends 5 s after the last send unless OnRefreshBalanceRst stops it sooner. content is
    /// passed through unchanged, and Pay passes an empty string.
    /// </summary>
    IEnumerator _ContinueCheckBalanceReq(string content)
    {
        int endTimes = 10;
        int nowTimes = 0;
        while (true)
        {
            if (nowTimes >= endTimes)
            {
                yield break;
            }
            NetworkProxy.SendCGRefreshBalanceReq(content, 0u, 0u, "Tw");
            nowTimes++;
            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// 支付完成回调
    /// </summary>
    public void PaySuccess()
    {
    }

    /// <summary>
    /// 服务器验证并返还点数给玩家端成功
    /// </summary>
    public void OnRefreshBalanceRst()
    {
        // Ends the polling loop that Pay started; if no loop is running, this does nothing.
        StopAllCoroutines();
    }

    /// <summary>
    /// 打开客服画面
    /// </summary>
    public void ShowHelpPage()
    {
        string roleId = MyPlayerInfo.Instance().RoleID.ToString();
        string serverId = GameInfo.Instance().SERVER_GROUP_ID.ToString();

        // param:
        // {
        //     "roleId": your roleId,
        //     "serverId": your serverId
        // }
        Hashtable ht = new Hashtable();
        ht.Add("roleId", roleId);
        ht.Add("serverId", serverId);
        string data = React.JsonSerializer.Encode(ht);

        Call("ShowHelpPage", data);
    }



    /// <summary>
    /// 打开社群画面
    /// </summary>
    public void ShowCommunityPage(string inviteCode)
    {
        string roleId = MyPlayerInfo.Instance().RoleID.ToString();
        string serverId = GameInfo.Instance().SERVER_GROUP_ID.ToString();

        // param:
        // {
        //     "roleId": your roleId,
        //     "serverId": your serverId,
        //	   "inviteCode":your inviteCode
        // }
        Hashtable ht = new Hashtable();
        ht.Add("roleId", roleId);
        ht.Add("serverId", serverId);
        ht.Add("inviteCode", inviteCode);
        string data = React.JsonSerializer.Encode(ht);

        Call("ShowCommunityPage", data);
    }

    /// <summary>
    /// 开启iAd
    /// </summary>
    public void OpenTW_AD()
    {
        // Opens the ad only when the level is exactly 10; at any other level, higher ones
        // included, the call does nothing.
        if (MyPlayerInfo.Instance().Level == 10)
        {
            Call("OpenIAd", string.Empty);
        }
    }

    /// <summary>
    /// Invokes the named Java method on the current Unity activity with one string argument; the
    /// using blocks release both JNI references afterwards. It works only where the Android Java
    /// bridge is present.
    /// </summary>
    private void Call(string function, string parameter)
    {
        using (var javaPackage = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = javaPackage.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            activity.Call(function, parameter);
        }
    }

    /// <summary>
    /// 设置游戏的参数
    /// </summary>
    public void setGameParams()
    {
        using (var javaPackage = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = javaPackage.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // PlayerPrefs.GetInt returns 0 for a key that was never saved, so ver is then "0".
            string ver = PlayerPrefs.GetInt(E_LOCAL_DATA.ver.ToString()).ToString();
            // Call<string> expects a string back, and the result is discarded; the third argument
            // is " Level:" followed by LevelID.
            activity.Call<string>("setGameParams", ver, MyPlayerInfo.Instance().Account, " Level:" + GameInfo.Instance().LevelID);
        }
    }



    public void enableLog(string content)
    {
        // Switches logging on globally; the content argument is ignored here and in disableLog.
        Logger.ms_bEnabled = true;
    }

    public void disableLog(string content)
    {
        Logger.ms_bEnabled = false;
    }


    public void informUnity(string content)
    {
        // The first character is a flag ("1" gives true, anything else false) and the rest is the
        // text, so "1abc" logs isE:True h:abc. An empty string makes Substring throw, so content
        // needs at least one character.
        bool b = content.Substring(0, 1) == "1";
        string txt = content.Substring(1);
        Logger.Log("informUnity isE:" + b + " h:" + txt);
    }
}
