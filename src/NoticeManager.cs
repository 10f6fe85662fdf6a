/*
 * Fills a shared singleton with the login-screen notices each time parseNotice runs: notice.json
 * is decoded as an array of objects, and each object becomes a PopupData with its title and
 * content.
 */
using System.Collections;

/// <summary>
/// The notices shown on the login screen, from data/notice.json.
/// </summary>
public class NoticeManager
{
    private static NoticeManager m_instance;

    public PopupData[] NoticePopUpData;

    public static NoticeManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = new NoticeManager();
        }
        return m_instance;
    }

    public void parseNotice()
    {
        var list = React.JsonSerializer.Decode(AssetBundleHelper.getTxtAsset("notice.json")) as ArrayList;
        // Text that doesn't decode to an array gives an empty array, not null. A missing title or
        // content stays null through "as".
        NoticePopUpData = new PopupData[list == null ? 0 : list.Count];
        for (int i = 0; i < NoticePopUpData.Length; i++)
        {
            var ht = (Hashtable)list[i];
            NoticePopUpData[i] = new PopupData { title = ht["title"] as string, content = ht["content"] as string };
        }
    }
}
