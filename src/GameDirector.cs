using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start of the game: enters Login, pumps the network and runs the current state every frame.
/// </summary>
public class GameDirector : MonoBehaviour
{
    private static GameDirector m_instance;

    public Network Network = new Network();
    public EGameState CurGameState;

    private Dictionary<EGameState, GameStateBase> m_states = new Dictionary<EGameState, GameStateBase>();
    private GameStateBase m_curState;

    public static GameDirector Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        m_states[EGameState.Login] = new GameStateLogin();
    }

    void Start()
    {
        ChangeGameState(EGameState.Login);
    }

    void Update()
    {
        MComm.CommIns.Pump(Network.OnReceived);
        if (m_curState != null)
            m_curState.Update();
    }

    /// <summary>
    /// Leaves the current state and enters the new one; each state keeps one instance. Loading has no class
    /// here, so nothing runs in it.
    /// </summary>
    public void ChangeGameState(EGameState state, object param = null)
    {
        if (m_curState != null)
            m_curState.OnExit();
        CurGameState = state;
        m_states.TryGetValue(state, out m_curState);
        if (m_curState != null)
            m_curState.OnEnter(param);
    }

    /// <summary>
    /// Quits when a process named in data/blacklist.txt runs.
    /// </summary>
    public static void CheckBlacklistProcess()
    {
        string text = AssetBundleHelper.getTxtAsset("blacklist.txt");
        if (text == null)
            return;
        string[] names = text.Split('\n').Select(s => s.Trim()).Where(s => s != string.Empty).ToArray();
        foreach (Process process in Process.GetProcesses())
        {
            if (names.Contains(process.ProcessName, StringComparer.OrdinalIgnoreCase))
            {
                Logger.LogError("Blacklisted process: " + process.ProcessName);
                Application.Quit();
            }
        }
    }
}
