/// <summary>
/// The messages between the client and the game server; MsgHead writes each as one line.
/// </summary>
public class CGAccountNamePassword
{
    /// <summary>
    /// Data travels in public fields: MsgHead turns on IncludeFields, so each field name becomes a
    /// JSON key exactly as written, such as "name" and "password".
    /// </summary>
    public string name;
    public string password;
    public string diveceID;
    public string clientVersion;
    public string model;
}

public class CGLoginReq
{
    public string account;
    /// <summary>
    /// MsgHead's options set no enum converter, so this is written as a number, E_PT_TG as 1.
    /// </summary>
    public EPlatformType platform;
    public string token;
}

public class GCRandomStr
{
    public uint playerID;
    /// <summary>
    /// System.Text.Json writes byte arrays as Base64 strings.
    /// </summary>
    public byte[] randStr1;
    public byte[] randStr2;
}

public class VisitorInfo
{
    public string visitorAccount;
    public string visitorPasswd;
    public bool bindFlag;
}

public class CGChkStr
{
    public byte[] chkStr;
    public VisitorInfo visitorAccountToBind;
}

public class GCOnlineRst
{
    public int onlineRst;
    public int timeZone;
}

public class GCLoginSucceeded
{
    public uint playerID;
}

/// <summary>
/// With no fields this encodes as "GCLoginQueue {}".
/// </summary>
public class GCLoginQueue
{
}

public class GCLoginAcquireActiveCodeRst
{
    public uint errorCode;
}

public class CGMobileVerifyActiveCodeReq
{
    public string active_code;
}

public class GCLoginVerifyActiveCodeRst
{
    public int errorCode;
}

public class CGRegisterAccountReq
{
}

/// <summary>
/// Decode matches a line's first word to a top-level class name in this assembly, so renaming a
/// class changes its wire name.
/// </summary>
public class GCRegisterAccountRst
{
    public bool registerSucc;
    public string account;
    public string passwd;
}

public class CGAlterAccountReq
{
    public bool alterpasswd;
    public string oldName;
    public string oldpasswd;
    public string newname;
    public string newpasswd;
}

public class GCAlterAccountRst
{
    public bool alterSucc;
    public string newname;
    public string newpasswd;
}

public class CGRefreshBalanceReq
{
    public string orderID;
    public uint cardID;
    public uint cardType;
    public string paymentType;
    public string nonce;
    public string paymentSeq;
    public string signData;
    public string signature;
    public int paymentPlatform;
}

public class CGPIPGoogleOrderInfo
{
    public string orderInfo;
}

public class CGPIPGoogleSignature
{
    public string signature;
}
