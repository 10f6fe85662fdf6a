/// <summary>
/// Static server URL and name, both empty strings until assigned.
/// </summary>
public static class GameConfig
{
    public static string SERVER_URL = string.Empty;
    public static string SERVER_NAME = string.Empty;
}
