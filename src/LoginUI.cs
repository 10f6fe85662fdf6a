/// <summary>
/// The login panel: what GUIGlobalEvent hands it to show.
/// </summary>
public class LoginUI : BaseUI
{
    public string[] serverNames;
    public string[] serverStates;
    public bool[] serverIsMaintain;
    public int selectedServer;
    public string userName;
    public string password;
    public string serverUrl;
    public string registerAccount;
    public string registerPassword;
    public bool showActiveCode;
    public int verifyResult = -1;
    public bool alterFailed;
    public string tencentNickName;
}
