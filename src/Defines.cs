/// <summary>
/// The game server the client connects to.
/// </summary>
public static class Defines
{
    public static string SERVER_IP = string.Empty;
    public static int SERVER_PORT;
    public static string SERVER_DOMAIN = string.Empty;
}
