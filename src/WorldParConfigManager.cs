/*
 * Reads worldpar.json once, on the first Instance() call, into a name-to-value table. Lookups go
 * by the enum's name, and each value found is wrapped as an int in a new WorldParConfig.
 */
using System;
using System.Collections;

public class WorldParConfig
{
    public int parValue;
}

/// <summary>
/// The game's switches, from data/worldpar.json.
/// </summary>
public class WorldParConfigManager
{
    private static WorldParConfigManager m_instance;

    private Hashtable m_table;

    public static WorldParConfigManager Instance()
    {
        if (m_instance == null)
        {
            m_instance = new WorldParConfigManager();
        }
        return m_instance;
    }

    private WorldParConfigManager()
    {
        // A file that doesn't decode to an object leaves an empty table, so every lookup gives
        // null.
        m_table = React.JsonSerializer.Decode(AssetBundleHelper.getTxtAsset("worldpar.json")) as Hashtable ?? new Hashtable();
    }

    /// <summary>The switch, or null when it isn't set.</summary>
    public WorldParConfig getParConfig(E_WORLD_PAR par)
    {
        object value = m_table[par.ToString()];
        // Convert.ToInt32 rounds the decoded number half to even, so 3.0 gives 3 and 2.5 gives 2.
        return value == null ? null : new WorldParConfig { parValue = Convert.ToInt32(value) };
    }
}
