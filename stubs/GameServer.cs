// Stand-in for the game's server (not available here): a plain server on 127.0.0.1 that answers the login
// procedure, registration, account change and active code, and prints each message it gets. Its accounts,
// Capacity, ActiveCode and TimeZone are shared by all its ports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class GameServer
{
    class Account
    {
        public string password;
        public uint id;
    }

    class Session
    {
        public TcpClient client;
        public StreamWriter writer;
        public string account = string.Empty;
        public byte[] randStr1;
        public byte[] randStr2;
    }

    /// <summary>How many may be online at once; a login beyond it is queued.</summary>
    public static int Capacity = 1000;
    /// <summary>When set, each account must verify this code once before it logs in.</summary>
    public static string ActiveCode = string.Empty;
    public static int TimeZone = 7;

    static readonly Dictionary<string, Account> s_accounts = new Dictionary<string, Account>();
    static readonly Dictionary<string, Session> s_online = new Dictionary<string, Session>();
    static readonly HashSet<string> s_verified = new HashSet<string>();
    static readonly object s_lock = new object();
    static uint s_lastId = 10000;

    public readonly int port;

    /// <summary>Listens on 127.0.0.1 at the port (0: a free one).</summary>
    public GameServer(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    void Serve(TcpClient client)
    {
        var s = new Session { client = client };
        try
        {
            NetworkStream stream = client.GetStream();
            s.writer = new StreamWriter(stream) { AutoFlush = true };
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                Console.WriteLine("[server " + port + "] " + line);
                lock (s_lock)
                    Handle(s, MsgHead.Decode(line));
            }
        }
        catch (Exception)
        {
            // The connection was closed.
        }
        lock (s_lock)
        {
            Session online;
            if (s_online.TryGetValue(s.account, out online) && online == s)
                s_online.Remove(s.account);
        }
        client.Close();
    }

    static void Send(Session s, object msg)
    {
        s.writer.WriteLine(MsgHead.Encode(msg));
    }

    static void Handle(Session s, object msg)
    {
        Account account;
        switch (msg)
        {
            case CGLoginReq req:
                s.account = req.account ?? string.Empty;
                if (!s_accounts.TryGetValue(s.account, out account))
                    Send(s, new GCOnlineRst { onlineRst = (int)OnlineRst.AccountNotExist });
                else if (s_online.Count >= Capacity)
                    Send(s, new GCLoginQueue());
                else if (!string.IsNullOrEmpty(ActiveCode) && !s_verified.Contains(s.account))
                    Send(s, new GCLoginAcquireActiveCodeRst());
                else
                {
                    s.randStr1 = RandomNumberGenerator.GetBytes(8);
                    s.randStr2 = RandomNumberGenerator.GetBytes(8);
                    Send(s, new GCRandomStr { playerID = account.id, randStr1 = s.randStr1, randStr2 = s.randStr2 });
                }
                break;
            case CGChkStr chk:
                Session other;
                if (!s_accounts.TryGetValue(s.account, out account) || s.randStr1 == null || chk.chkStr == null
                    || !chk.chkStr.SequenceEqual(ChkStr(s.account, account.password, s.randStr1, s.randStr2)))
                    Send(s, new GCOnlineRst { onlineRst = (int)OnlineRst.PasswordError });
                else if (s_online.TryGetValue(s.account, out other) && other != s)
                {
                    Send(s, new GCOnlineRst { onlineRst = (int)OnlineRst.DupOnlineOther });
                    s_online.Remove(s.account);
                    other.client.Close();
                }
                else
                {
                    s_online[s.account] = s;
                    if (chk.visitorAccountToBind != null && chk.visitorAccountToBind.bindFlag)
                        Console.WriteLine("[server] bound visitor " + chk.visitorAccountToBind.visitorAccount + " to " + s.account);
                    Send(s, new GCOnlineRst { onlineRst = (int)OnlineRst.OnlineSuc, timeZone = TimeZone });
                    Send(s, new GCLoginSucceeded { playerID = account.id });
                }
                break;
            case CGRegisterAccountReq req:
                account = new Account { id = ++s_lastId, password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant() };
                s_accounts["user" + account.id] = account;
                Send(s, new GCRegisterAccountRst { registerSucc = true, account = "user" + account.id, passwd = account.password });
                break;
            case CGAlterAccountReq req:
                if (s_accounts.TryGetValue(req.oldName ?? string.Empty, out account) && account.password == req.oldpasswd)
                {
                    s_accounts.Remove(req.oldName);
                    if (req.alterpasswd)
                        account.password = req.newpasswd;
                    s_accounts[req.newname] = account;
                    if (s_verified.Remove(req.oldName))
                        s_verified.Add(req.newname);
                    Send(s, new GCAlterAccountRst { alterSucc = true, newname = req.newname, newpasswd = account.password });
                }
                else
                    Send(s, new GCAlterAccountRst { alterSucc = false });
                break;
            case CGMobileVerifyActiveCodeReq req:
                bool right = req.active_code == ActiveCode;
                if (right)
                    s_verified.Add(s.account);
                Send(s, new GCLoginVerifyActiveCodeRst { errorCode = right ? 0 : 1 });
                break;
        }
    }

    /// <summary>What the client must answer to the challenge: its password hash crypted with the two strings.</summary>
    static byte[] ChkStr(string name, string password, byte[] randStr1, byte[] randStr2)
    {
        string hashed = null;
        MsgHead.hash_passwd(name, password, ref hashed);
        byte[] chk = null;
        MsgHead.SimpleCrypt(Encoding.ASCII.GetBytes(hashed), randStr1, randStr2, ref chk);
        return chk;
    }
}
