/*
 * A lazily made singleton that copies login-state data straight into fields of the scene's LoginUI
 * or PopupUI, each fetched through ComponentSingleton, which makes the panel's GameObject and
 * component on first use. The methods only write fields; showing or refreshing the panel is left
 * to the panel. OnSelectServer is a public delegate that stays null until a handler is assigned.
 */
using System;

/// <summary>
/// Hands the login state's data to the panel that shows it; OnSelectServer is raised by the server list.
/// </summary>
public class GUIGlobalEvent
{
    private static GUIGlobalEvent m_instance;

    public Action<int> OnSelectServer;

    public static GUIGlobalEvent Instance()
    {
        if (m_instance == null)
        {
            m_instance = new GUIGlobalEvent();
        }
        return m_instance;
    }

    public void RefreshServerList(string[] serverNames, string[] serverStates, bool[] serverIsMaintain, int selected)
    {
        LoginUI ui = ComponentSingleton<LoginUI>.Ins;
        ui.serverNames = serverNames;
        ui.serverStates = serverStates;
        ui.serverIsMaintain = serverIsMaintain;
        ui.selectedServer = selected;
    }

    public void PopupDataToUI(PopupData[] popupData, object userData, bool isNotice)
    {
        PopupUI ui = ComponentSingleton<PopupUI>.Ins;
        ui.popupData = popupData;
        ui.isNotice = isNotice;
    }

    /// <summary>
    /// Each call replaces all three values, nulls included.
    /// </summary>
    public void SetInputData(string userName, string password, string serverUrl)
    {
        LoginUI ui = ComponentSingleton<LoginUI>.Ins;
        ui.userName = userName;
        ui.password = password;
        ui.serverUrl = serverUrl;
    }

    public void ShowRegisterUI(string account, string passwd)
    {
        LoginUI ui = ComponentSingleton<LoginUI>.Ins;
        ui.registerAccount = account;
        ui.registerPassword = passwd;
    }

    public void SetAcquireActiveCode()
    {
        ComponentSingleton<LoginUI>.Ins.showActiveCode = true;
    }

    public void SetVerifyActiveCodeRst(int errorCode)
    {
        // Replaces the -1 that LoginUI starts with, so a stored 0 is a real result.
        ComponentSingleton<LoginUI>.Ins.verifyResult = errorCode;
    }

    public void AlterAccountFailure()
    {
        ComponentSingleton<LoginUI>.Ins.alterFailed = true;
    }

    public void SetOnTencentUserInfo(string nickName)
    {
        ComponentSingleton<LoginUI>.Ins.tencentNickName = nickName;
    }
}
