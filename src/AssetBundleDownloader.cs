/*
 * Loads data/serverlist.json once, on the first Instance() call, into the recommended server
 * index, the apk version and link, and one ServerListItemConfig per entry of the servers array,
 * kept in file order; later calls return the same object.
 */
using System;
using System.Collections;

/// <summary>
/// The server list, read from data/serverlist.json.
/// </summary>
public class AssetBundleDownloader
{
    private static AssetBundleDownloader m_instance;

    public ServerListItemConfig[] serverConfigList;
    public int recommend;
    public string apkVersion;
    public string apkUrl;

    public static AssetBundleDownloader Instance()
    {
        if (m_instance == null)
        {
            m_instance = new AssetBundleDownloader();
        }
        return m_instance;
    }

    private AssetBundleDownloader()
    {
        var ht = React.JsonSerializer.Decode(AssetBundleHelper.getTxtAsset("serverlist.json")) as Hashtable;
        // Convert.ToInt32 turns a missing key's null into 0.
        recommend = Convert.ToInt32(ht["recommend"]);
        apkVersion = ht["apkVersion"] as string;
        apkUrl = ht["apkUrl"] as string;
        // The cast throws when servers is missing or is not an array.
        var servers = (ArrayList)ht["servers"];
        serverConfigList = new ServerListItemConfig[servers.Count];
        for (int i = 0; i < servers.Count; i++)
        {
            var s = (Hashtable)servers[i];
            serverConfigList[i] = new ServerListItemConfig
            {
                index = Convert.ToInt32(s["index"]),
                name = s["name"] as string,
                state = s["state"] as string,
                isMaintain = true.Equals(s["isMaintain"]),
                ip = s["ip"] as string,
                port = Convert.ToInt32(s["port"]),
                domain = s["domain"] as string,
                srvGroupID = Convert.ToInt32(s["srvGroupID"]),
            };
        }
    }
}
