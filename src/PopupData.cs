/// <summary>
/// One notice of data/notice.json.
/// </summary>
public class PopupData
{
    public string title;
    public string content;
}
