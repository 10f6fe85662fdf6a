/// <summary>
/// The logged-in player.
/// </summary>
public class MyPlayerInfo
{
    private static MyPlayerInfo m_instance;

    public uint ID;
    public string Account;
    public string Password;
    public bool isGuest;
    public uint RoleID;
    public int Level;

    /// <summary>
    /// Creates the one shared instance on the first call and returns that same object after it, so
    /// every caller reads and writes the same login fields.
    /// </summary>
    public static MyPlayerInfo Instance()
    {
        if (m_instance == null)
        {
            m_instance = new MyPlayerInfo();
        }
        return m_instance;
    }
}
