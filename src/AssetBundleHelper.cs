using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads the game's files from the data folder.
/// </summary>
public static class AssetBundleHelper
{
    private const int APK_UPDATE_STR_ID = 1000030;

    /// <summary>The file's text, or null when it is missing.</summary>
    public static string getTxtAsset(string path)
    {
        string file = Path.Combine(Application.persistentDataPath, path);
        return File.Exists(file) ? File.ReadAllText(file) : null;
    }

    /// <summary>A texture of the file's bytes, or null when it is missing.</summary>
    public static Texture2D getPicAsset(string path)
    {
        string file = Path.Combine(Application.persistentDataPath, path);
        if (!File.Exists(file))
            return null;
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(File.ReadAllBytes(file));
        return tex;
    }

    public static int getRecommendServerIndex()
    {
        return AssetBundleDownloader.Instance().recommend;
    }

    /// <summary>
    /// When this build is older than the server list's apkVersion, asks the player to fetch the new one.
    /// </summary>
    public static void checkApkVersion()
    {
        AssetBundleDownloader downloader = AssetBundleDownloader.Instance();
        if (new Version(Application.version) >= new Version(downloader.apkVersion))
            return;
        Helper.showOpMsg(APK_UPDATE_STR_ID);
        ComponentSingleton<MSGBoxUI>.Ins.delegateOnOK = () => Application.OpenURL(downloader.apkUrl);
    }
}
