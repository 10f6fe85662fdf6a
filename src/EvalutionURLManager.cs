using System.Collections.Generic;

public class EvalutionURLConfig
{
    public string URL;
}

/// <summary>
/// The pages the game links to, by id, from data/evalutionurl.csv ("id,URL" a line).
/// </summary>
public class EvalutionURLManager
{
    private static EvalutionURLManager m_instance;

    private Dictionary<int, EvalutionURLConfig> m_configs = new Dictionary<int, EvalutionURLConfig>();

    public static EvalutionURLManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = new EvalutionURLManager();
        }
        return m_instance;
    }

    private EvalutionURLManager()
    {
        string csv = AssetBundleHelper.getTxtAsset("evalutionurl.csv") ?? string.Empty;
        foreach (string line in csv.Split('\n'))
        {
            string[] cells = line.Trim().Split(',');
            int id;
            if (cells.Length >= 2 && int.TryParse(cells[0], out id))
                m_configs[id] = new EvalutionURLConfig { URL = cells[1] };
        }
    }

    /// <summary>The entry, or null when there is none.</summary>
    public EvalutionURLConfig GetURLConfigFromCSV(int id)
    {
        EvalutionURLConfig config;
        return m_configs.TryGetValue(id, out config) ? config : null;
    }
}
