using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The connection to the game server: a TCP connect that reports from the per-frame pump, and lines sent and
/// received.
/// </summary>
public class MComm
{
    private static MComm m_instance;

    public static MComm CommIns
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new MComm();
            }
            return m_instance;
        }
    }

    public Action<bool> ConnectedHandler;

    private TcpClient m_client;
    private Task m_connecting;
    private StreamWriter m_writer;
    private ConcurrentQueue<string> m_received = new ConcurrentQueue<string>();
    private string m_dnsName;
    private float m_waitRspSince = -1f;

    /// <summary>Connects to the DNS name when one is set, else to the IP; false when it can't start.</summary>
    public bool Connect(string ip, int port)
    {
        ResetCommStat();
        try
        {
            m_client = new TcpClient();
            m_connecting = m_client.ConnectAsync(string.IsNullOrEmpty(m_dnsName) ? ip : m_dnsName, port);
            return true;
        }
        catch (Exception e)
        {
            Logger.LogError("Connect " + ip + ":" + port + " failed: " + e.Message);
            return false;
        }
    }

    public void SetSrvDnsName(string name)
    {
        m_dnsName = name;
    }

    /// <summary>Closes the connection and forgets what is pending.</summary>
    public void ResetCommStat()
    {
        if (m_client != null)
            m_client.Close();
        m_client = null;
        m_connecting = null;
        m_writer = null;
        m_received = new ConcurrentQueue<string>();
        m_waitRspSince = -1f;
    }

    /// <summary>A request that awaits its answer has had none for 10 seconds.</summary>
    public bool IsAsnycOpTooLongNoReturn()
    {
        return m_waitRspSince >= 0f && Time.time - m_waitRspSince > 10f;
    }

    public void Send(string line, bool waitRsp)
    {
        try
        {
            m_writer.WriteLine(line);
        }
        catch (Exception)
        {
            Logger.LogWarning("Not connected, not sent: " + line, GetType());
            return;
        }
        if (waitRsp && m_waitRspSince < 0f)
            m_waitRspSince = Time.time;
    }

    /// <summary>Run each frame: reports a finished connect, then hands on each line received.</summary>
    public void Pump(Action<string> onLine)
    {
        if (m_connecting != null && m_connecting.IsCompleted)
        {
            bool connected = m_connecting.IsCompletedSuccessfully;
            m_connecting = null;
            if (connected)
            {
                NetworkStream stream = m_client.GetStream();
                m_writer = new StreamWriter(stream) { AutoFlush = true };
                ConcurrentQueue<string> received = m_received;
                var reader = new StreamReader(stream);
                Task.Run(() =>
                {
                    try
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                            received.Enqueue(line);
                    }
                    catch (Exception)
                    {
                        // The connection was closed.
                    }
                });
            }
            if (ConnectedHandler != null)
                ConnectedHandler(connected);
        }
        string next;
        while (m_received.TryDequeue(out next))
        {
            m_waitRspSince = -1f;
            onLine(next);
        }
    }
}
