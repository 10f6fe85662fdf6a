using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene as the start builds it, its servers pointed at a game server stand-in of the test's own, and
/// the console captured. Frames run on the test's call.
/// </summary>
public class Scene : IDisposable
{
    protected readonly GameServer server = new GameServer(0);
    protected readonly AndroidJavaObject activity =
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    readonly StringWriter m_output = new StringWriter();
    readonly TextWriter m_console = Console.Out;

    public Scene()
    {
        MComm.CommIns.ResetCommStat();
        foreach (Type type in typeof(GameDirector).Assembly.GetTypes())
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType == type && !f.IsInitOnly && !f.IsLiteral)
                    f.SetValue(null, null);
            }
        }
        Clear(typeof(GameObject), "s_all");
        Clear(typeof(PlayerPrefs), "s_prefs");
        activity.calls.Clear();
        activity.SetStatic<string>("GooglePayInfo", null);
        AppsFlyer.calls.Clear();
        GameServer.Capacity = 1000;
        GameServer.ActiveCode = string.Empty;
        GameInfo.ENABLE_BIND_ACCOUNT = false;
        Logger.ms_bEnabled = true;
        PointServersAt(server.port);
        Console.SetOut(TextWriter.Synchronized(m_output));

        new GameObject("GameDirector").AddComponent<GameDirector>();
        new GameObject("ThailandSDKManager").AddComponent<ThailandSDKManager>();
        new GameObject("SDKManager_Tw").AddComponent<SDKManager_Tw>();
    }

    static void Clear(Type type, string field)
    {
        object collection = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        collection.GetType().GetMethod("Clear").Invoke(collection, null);
    }

    /// <summary>Points every server of the list at the port, for the next time Login is entered.</summary>
    protected static void PointServersAt(int port)
    {
        foreach (ServerListItemConfig config in AssetBundleDownloader.Instance().serverConfigList)
            config.port = port;
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
    }

    protected string Output
    {
        get { return m_output.ToString(); }
    }

    /// <summary>How many lines the server printed for messages of that type.</summary>
    protected int Received(string messageType)
    {
        return Regex.Matches(Output, @"\[server " + server.port + "\\] " + messageType + " ").Count;
    }

    protected static LoginUI loginUI
    {
        get { return ComponentSingleton<LoginUI>.Ins; }
    }

    protected static MSGBoxUI msgBox
    {
        get { return ComponentSingleton<MSGBoxUI>.Ins; }
    }

    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f)
        {
            MonoBehaviour.RunFrame(0.05f);
            Thread.Sleep(1);
        }
    }

    /// <summary>Runs frames, giving the network time, until done; fails when it never is.</summary>
    protected static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
        {
            MonoBehaviour.RunFrame(0.05f);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    /// <summary>Enters Login and registers a new account as the login screen does, leaving the connection open.</summary>
    protected string[] Register()
    {
        Run(0.05f);
        GUIGlobalEventHandler.Instance().OnRegisterAccountRet(LOGINUISTATE.REGISTER);
        RunUntil(() => loginUI.registerAccount != null);
        return new[] { loginUI.registerAccount, loginUI.registerPassword };
    }

    protected string LastCall(string method)
    {
        return activity.calls.LastOrDefault(c => c.StartsWith(method + "("));
    }
}
