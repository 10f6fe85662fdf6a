/*
 * A lazily made singleton holding one public delegate per player action, each null until a handler
 * is assigned.
 */
using System;

/// <summary>
/// The events the UI raises for what the player does.
/// </summary>
public class GUIGlobalEventHandler
{
    private static GUIGlobalEventHandler m_instance;

    public Action<string, string> OnLoginAccount;
    public Action<string, string> OnRegistAccount;
    public Action<string, string> OnStartBtnClick;
    public Action<string> OnVerifyBtOnClick;
    public Action OnShowInputUI;
    public Action OnSDKEnterGameDelegate;
    public Action<SDKManager_Tencent.LoginTpye> OnTencentLoginDelegate;
    public Action OnTencentLoginOutEventDelegate;
    public Action<LOGINUISTATE> OnRegisterAccountRet;
    public Action<bool, string, string, string, string> OnAlterAccountRet;

    public static GUIGlobalEventHandler Instance()
    {
        if (m_instance == null)
        {
            m_instance = new GUIGlobalEventHandler();
        }
        return m_instance;
    }

    /// <summary>
    /// Raises the event only when a handler is set; with none the call does nothing.
    /// </summary>
    public void RegisterAccountRet(LOGINUISTATE state)
    {
        if (OnRegisterAccountRet != null)
            OnRegisterAccountRet(state);
    }
}
