/// <summary>
/// Static switch for the simulated cursor, off until something sets it.
/// </summary>
public static class GlobalJoystickHandler
{
    public static bool EnableSimCursor = false;
}
