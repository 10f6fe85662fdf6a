using System.Collections;

/// <summary>
/// The texts the game shows, by category and id, from data/strings.json.
/// </summary>
public static class StringTable
{
    private static Hashtable ms_table;

    /// <summary>The text, or null when there is none.</summary>
    public static string GetString(EStrCategory category, int id)
    {
        if (ms_table == null)
            ms_table = React.JsonSerializer.Decode(AssetBundleHelper.getTxtAsset("strings.json")) as Hashtable;
        var texts = ms_table[category.ToString()] as Hashtable;
        return texts == null ? null : texts[id.ToString()] as string;
    }
}
