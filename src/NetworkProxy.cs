/// <summary>
/// Sends the game's requests over MComm.
/// </summary>
public static class NetworkProxy
{
    /// <summary>waitRsp marks a request awaiting its answer; the last flag is unused.</summary>
    public static void SendMsg(object msg, bool waitRsp, bool reserved)
    {
        MComm.CommIns.Send(MsgHead.Encode(msg), waitRsp);
    }

    public static void SendRegisterAccount()
    {
        SendMsg(new CGRegisterAccountReq(), true, false);
    }

    public static void SendAlterAccountReq(bool alterpasswd, string oldName, string oldpasswd, string newname, string newpasswd)
    {
        SendMsg(new CGAlterAccountReq { alterpasswd = alterpasswd, oldName = oldName, oldpasswd = oldpasswd, newname = newname, newpasswd = newpasswd }, true, false);
    }

    public static void SendCGRefreshBalanceReq(string orderID, uint cardID, uint cardType, string paymentType)
    {
        SendMsg(new CGRefreshBalanceReq { orderID = orderID, cardID = cardID, cardType = cardType, paymentType = paymentType }, false, false);
    }
}
