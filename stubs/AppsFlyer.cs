// Stand-in for the AppsFlyer attribution SDK (a native SDK, not available here): records and prints each call.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    /// <summary>Each call as "method(arg)", in order.</summary>
    public static readonly List<string> calls = new List<string>();

    static void Record(string call)
    {
        calls.Add(call);
        Console.WriteLine("[AppsFlyer] " + call);
    }

    public static void setAppsFlyerKey(string key)
    {
        Record("setAppsFlyerKey(" + key + ")");
    }

    public static void setAppID(string appID)
    {
        Record("setAppID(" + appID + ")");
    }

    public static void setIsDebug(bool isDebug)
    {
        Record("setIsDebug(" + isDebug + ")");
    }

    public static void setIsSandbox(bool isSandbox)
    {
        Record("setIsSandbox(" + isSandbox + ")");
    }

    public static void getConversionData()
    {
        Record("getConversionData()");
    }

    public static void trackAppLaunch()
    {
        Record("trackAppLaunch()");
    }
}
