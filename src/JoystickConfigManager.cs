/// <summary>
/// Static joystick switch, off until something sets it.
/// </summary>
public static class JoystickConfigManager
{
    public static bool ms_JoystickEnabled = false;
}
