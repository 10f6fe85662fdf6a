/// <summary>
/// The game's side of the connection: connects, sends, starts the login and raises GlobalEvent for what the
/// server answers.
/// </summary>
public class Network
{
    public bool Connect(string ip, int port)
    {
        return MComm.CommIns.Connect(ip, port);
    }

    public void SendMessage(object msg)
    {
        // Sends with waitRsp false, unlike the register and account-change requests in
        // NetworkProxy, which pass true.
        NetworkProxy.SendMsg(msg, false, false);
    }

    public void StartLoginProcedure(string name, string pwd, EPlatformType platform, string token)
    {
        // pwd goes unsent here: the request carries only the account, platform and token.
        SendMessage(new CGLoginReq { account = name, platform = platform, token = token });
    }

    /// <summary>
    /// Decodes one received line into a message object, picks the case by its runtime type and
    /// raises the matching GlobalEvent delegate with the fields listeners need. A type with no
    /// case, or a null decode, raises nothing, and ?.Invoke skips a delegate with no subscribers.
    /// </summary>
    public void OnReceived(string line)
    {
        GlobalEvent ev = GlobalEvent.Instance();
        switch (MsgHead.Decode(line))
        {
            case GCRandomStr m:
                ev.OnRandomStrCheck?.Invoke(m.playerID, m.randStr1, m.randStr2);
                break;
            case GCOnlineRst m:
                ev.OnOnlineRst?.Invoke(m.onlineRst, m.timeZone);
                break;
            case GCLoginSucceeded m:
                ev.OnLoginSucceeded?.Invoke(m.playerID);
                break;
            case GCLoginQueue m:
                ev.OnLoginQueue?.Invoke();
                break;
            case GCLoginAcquireActiveCodeRst m:
                ev.OnLoginAcquireActiveCode?.Invoke(m.errorCode);
                break;
            case GCLoginVerifyActiveCodeRst m:
                ev.OnLoginVerifyActiveCode?.Invoke(m.errorCode);
                break;
            case GCRegisterAccountRst m:
                // The register result goes to listeners whole rather than field by field.
                ev.OnRegisterAccountRst?.Invoke(m);
                break;
            case GCAlterAccountRst m:
                ev.OnAlterAccountRst?.Invoke(m.alterSucc, m.newname, m.newpasswd);
                break;
        }
    }
}
