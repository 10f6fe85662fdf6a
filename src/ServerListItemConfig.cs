/// <summary>
/// One server of data/serverlist.json.
/// </summary>
public class ServerListItemConfig
{
    public int index;
    public string name;
    public string state;
    public bool isMaintain;
    public string ip;
    public int port;
    public string domain;
    public int srvGroupID;
}
