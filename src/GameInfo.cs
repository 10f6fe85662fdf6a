/// <summary>
/// What the client knows of the game it is in: the server, the level and the time zone.
/// </summary>
public class GameInfo
{
    private static GameInfo m_instance;

    public static bool ENABLE_BIND_ACCOUNT = false;

    public int ServerIndex;
    public ServerListItemConfig[] ServerList;
    public bool EnteredGame;
    public bool Queuing;
    public int SERVER_GROUP_ID;
    public int LevelID;
    public int TimeZone;

    public static GameInfo Instance()
    {
        if (m_instance == null)
        {
            m_instance = new GameInfo();
        }
        return m_instance;
    }

    public void UpdateTimeZone(int timeZone)
    {
        TimeZone = timeZone;
    }
}
