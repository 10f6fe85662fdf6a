/// <summary>
/// Small enums shared across the client; the names of E_LOCAL_DATA are the keys under which values
/// are saved in PlayerPrefs.
/// </summary>
public enum EGameState
{
    Login,
    Loading,
}

public enum LOGINUISTATE
{
    LOGIN,
    REGISTER,
    GUEST,
    GUESTLogin,
}

public enum EPlatformType
{
    E_PT_NULL,
    E_PT_TG,
}

public enum OnlineRst
{
    OnlineSuc,
    DupOnlineOther,
    PlatfromCheckError,
    AccountNotExist,
    PasswordError,
}

/// <summary>
/// The keys of the values saved in PlayerPrefs.
/// </summary>
public enum E_LOCAL_DATA
{
    account,
    password,
    /// <summary>
    /// LocalDataAccessor appends "_" and the group id to these two names, giving keys such as
    /// guest_account_3.
    /// </summary>
    guest_account,
    guest_password,
    server_idx,
    server_url,
    server_port,
    th_name,
    th_psw,
    ver,
}

public enum E_WORLD_PAR
{
    ENABLE_BIND_ACCOUNT,
}

public enum EStrCategory
{
    OperationFeedback,
}

public enum ActionDataType
{
    LoginUI,
}

public class SDKManager_Tencent
{
    public enum LoginTpye
    {
    }
}
