/*
 * A lazily made singleton of public delegate fields, one per kind of server answer; each stays
 * null until a handler is assigned.
 */
using System;

/// <summary>
/// The events the network layer raises for what the server answers.
/// </summary>
public class GlobalEvent
{
    private static GlobalEvent m_instance;

    /// <summary>
    /// The argument types match GCRandomStr's fields: a uint player id and two byte arrays.
    /// </summary>
    public Action<uint, byte[], byte[]> OnRandomStrCheck;
    public Action<uint> OnLoginSucceeded;
    public Action<uint> OnLoginAcquireActiveCode;
    public Action<int> OnLoginVerifyActiveCode;
    public Action<int, int> OnOnlineRst;
    public Action OnLoginQueue;
    public Action<GCRegisterAccountRst> OnRegisterAccountRst;
    public Action<bool, string, string> OnAlterAccountRst;

    public static GlobalEvent Instance()
    {
        if (m_instance == null)
        {
            m_instance = new GlobalEvent();
        }
        return m_instance;
    }
}
