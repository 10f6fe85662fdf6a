/// <summary>
/// The notices panel.
/// </summary>
public class PopupUI : BaseUI
{
    public PopupData[] popupData;
    public bool isNotice;
}
