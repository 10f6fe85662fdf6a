/// <summary>
/// The gamepad cursor panel.
/// </summary>
public class GamepadUI : BaseUI
{
}
