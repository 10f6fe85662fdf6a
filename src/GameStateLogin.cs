/*
 * Runs the login screen as a game state. OnEnter subscribes its handlers to global, GUI and
 * network events, and OnExit removes the same set. Choosing a server writes the target endpoint
 * into Defines, and a login, start, register or retry request ends in _TryConnect, either at once
 * or after a three-second coroutine delay. When the connection result arrives, m_LoginUIState
 * decides whether to start a login or send a registration request. Update times each attempt.
 * Server replies then save credentials, answer the password challenge, retry, or move on to the
 * Loading state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStateLogin : GameStateBase
{
    public override EGameState GetGameState()
    {
        return EGameState.Login;
    }

    /// <summary>
    /// Seconds a login attempt may run before Update treats it as failed. OnEnter sets it to 5,
    /// each automatic retry in OnConnectFailed adds 2, and it is capped at 10.
    /// </summary>
    private int LOGIN_TIMEOUT = 5;
    private string m_strUserName;
    private string m_strPassWord;
    /// <summary>
    /// Filled by MsgHead.hash_passwd whenever credentials are chosen. HandleOnRandomStrCheck reads
    /// it to answer the server's challenge, so a hash must exist before that message arrives.
    /// </summary>
    private string m_hashedPwd;
    private ServerListItemConfig[] m_serverList;
    private int m_curServerIdx;
    private bool m_bRetry;
    private bool m_bConnectFailed;
    /// <summary>
    /// Timer for the current attempt. A negative value means no attempt is being timed, and zero or
    /// more is the unscaled seconds since the attempt started. OnEnter resets it to -1, so the
    /// field initialiser only matters before the first entry.
    /// </summary>
    private float m_loginElapsedTime = -10.0f;
    private float m_fConnectFailedElapsed;

    /// <summary>
    /// Counts automatic retries in OnConnectFailed. It is reset only by OnEnter and _RetryConnect.
    /// </summary>
    private int m_iFailedCount;

    /// <summary>
    /// Login mode shared by all handlers. It decides which PlayerPrefs keys get the credentials and
    /// whether a successful connection logs in or registers.
    /// </summary>
    private LOGINUISTATE m_LoginUIState;

    private EPlatformType m_platformType;

    public bool AutoLogin = true;

    private string m_token = string.Empty;
    private string m_openId = string.Empty;
    private bool m_IsLoginMsgBack = true;

    /// <summary>
    /// The param is read as a bool retry flag. GameStateLogin_OnLoginQueue passes true through
    /// _QueueRetryConnect so the login is restarted without showing the notice popup.
    /// </summary>
    public override void OnEnter(object param = null)
    {
        // Every subscription here has a matching removal in OnExit. A handler added to one list
        // and not the other would stay attached after the state is left, or would fire twice on
        // the next entry.
        GlobalEvent.Instance().OnLoginAcquireActiveCode += OnLoginAcquireActiveCodeRst;
        GlobalEvent.Instance().OnLoginVerifyActiveCode += OnLoginVerifyActiveCodeRst;
        GlobalEvent.Instance().OnOnlineRst += HandleOnOnlineRst;
        GlobalEvent.Instance().OnLoginQueue += GameStateLogin_OnLoginQueue;
        GlobalEvent.Instance().OnRegisterAccountRst += RegisterAccountRst;
        MComm.CommIns.ConnectedHandler += HandleConnectedHandler;
        GUIGlobalEvent.Instance().OnSelectServer += HandleOnSelectedServer;
        GUIGlobalEventHandler.Instance().OnLoginAccount += HandleOnLoginAccount;
        GUIGlobalEventHandler.Instance().OnRegistAccount += HandleOnRegistAccount;
        GUIGlobalEventHandler.Instance().OnStartBtnClick += HandleOnDirectStart;
        GUIGlobalEventHandler.Instance().OnVerifyBtOnClick += HandleOnVerifyBtOnClick;
        GUIGlobalEventHandler.Instance().OnShowInputUI += HandleOnShowInputUI;
        GUIGlobalEventHandler.Instance().OnSDKEnterGameDelegate += OnSDKEnterGame;
        GUIGlobalEventHandler.Instance().OnTencentLoginDelegate += OnTencentLogin;
        GUIGlobalEventHandler.Instance().OnTencentLoginOutEventDelegate += OnTencentLoginout;
        GUIGlobalEventHandler.Instance().OnRegisterAccountRet += OnRegisterAccountRet;
        GUIGlobalEventHandler.Instance().OnAlterAccountRet += OnAlterAccountReq;
        GlobalEvent.Instance().OnAlterAccountRst += OnAlterAccountRst;
        GlobalEvent.Instance().OnRandomStrCheck += HandleOnRandomStrCheck;
        GlobalEvent.Instance().OnLoginSucceeded += HandleonLoginSucceeded;

        ComponentSingleton<MSGBoxUI>.Ins.Hide(true);
        ComponentSingleton<LoginUI>.Ins.Show();

        // Resets the retry budget and the timeout so each entry begins with two automatic retries
        // at a 5-second limit.
        LOGIN_TIMEOUT = 5;
        m_bRetry = false;
        m_bConnectFailed = false;
        m_fConnectFailedElapsed = 0f;
        m_iFailedCount = 0;
        m_LoginUIState = LOGINUISTATE.LOGIN;
        m_loginElapsedTime = -1;
        if (param != null)
        {
            m_bRetry = (bool)param;
        }
        m_serverList = AssetBundleDownloader.Instance().serverConfigList;

        // 选择上次登录的服务器
        int lastServerIdx = getPrevServerIndex();
        
        // Selecting the remembered server first writes its IP, port, domain and guest credentials
        // into the globals that _TryConnect and the guest path read.
        this.HandleOnSelectedServer(lastServerIdx);   
        GameInfo.Instance().ServerIndex = m_serverList[lastServerIdx].index;

        int srvSize = m_serverList.Length;
        string[] serverNames = new string[srvSize];
        string[] serverStates = new string[srvSize];
        bool[] serverIsMaintain = new bool[srvSize];
        // Builds parallel name, state and maintenance arrays in list order, so an index chosen in
        // the UI maps back to the same m_serverList position in HandleOnSelectedServer.
        for (int e = 0; e < srvSize; e++)
        {
            serverNames[e] = m_serverList[e].name;
            serverStates[e] = m_serverList[e].state;
            serverIsMaintain[e] = m_serverList[e].isMaintain;
        }
        GameInfo.Instance().ServerList = m_serverList;
        GUIGlobalEvent.Instance().RefreshServerList(serverNames, serverStates, serverIsMaintain, lastServerIdx);

        m_IsLoginMsgBack = true;
        // The notice popup is shown only on a normal entry. A retry skips it so the automatic
        // reconnect is not interrupted.
        if (!m_bRetry)
        {
            showAllServerBillboard();
        }
        HandleOnShowInputUI();

        OnTencentAutoLogin();

        GameInfo.Instance().EnteredGame = false;
        // On a retry the stored username and password are reused. HandleOnDirectStart does not
        // connect if the username is empty.
        if (m_bRetry)
            HandleOnDirectStart(m_strUserName, m_strPassWord);

        // The gamepad UI is shown only when the joystick config and the simulated cursor are both
        // enabled.
        if (JoystickConfigManager.ms_JoystickEnabled && GlobalJoystickHandler.EnableSimCursor)
        {
            ComponentSingleton<GamepadUI>.Ins.Show();
            UICamera.useGamepad = true;
        }
        GameDirector.CheckBlacklistProcess();
        AssetBundleHelper.checkApkVersion();

        //泰国Facebook 绑定
        WorldParConfig parConfig1 = WorldParConfigManager.Instance().getParConfig(E_WORLD_PAR.ENABLE_BIND_ACCOUNT);
        // Binding applies only when the world parameter exists and equals 1. A stored name
        // containing "fb" or "FB" counts as already bound and clears GameInfo.ENABLE_BIND_ACCOUNT
        // instead of prompting.
        if( parConfig1 != null  && parConfig1.parValue == 1)
        {
            string facebookName = PlayerPrefs.GetString(E_LOCAL_DATA.th_name.ToString());
            if (! string.IsNullOrEmpty(facebookName) && !facebookName.Contains("fb") && !facebookName.Contains("FB"))
            {

                // The first callback runs when the player accepts and starts the "FB" login with
                // isBindPlatform set. The second runs on decline and only clears the flag.
                Helper.ShowOpMsgWithOkAndCancel(1000029, 
                    () => {
                        ThailandFaceBook.instance.isBindPlatform = true;
                        if (Logger.ms_bEnabled) Logger.Log("Choose Bind !+Thailland_FBOnClick");
                        if(ThailandFaceBook.instance != null)ThailandFaceBook.instance.Login("FB");
                    }, 
                    () => { 
                        ThailandFaceBook.instance.isBindPlatform = false;
                        if (Logger.ms_bEnabled) { Logger.Log("Choose not Bind !"); }                        
                }, facebookName);
            }
            else
            {
                GameInfo.ENABLE_BIND_ACCOUNT = false;
            }

            // Runs whenever the bind parameter is enabled, whether or not the prompt was shown.
            ThailandFaceBook.instance.SendThailandData(ActionDataType.LoginUI);
        }
    }
    /// <summary>
    /// Called when the server places the player in a queue. It shows a one-button box, stops the
    /// login timer so Update does not count queueing as a timeout, and schedules a full re-entry of
    /// this state.
    /// </summary>
    void GameStateLogin_OnLoginQueue()
    {
        // A missing string-table entry falls back to showing the numeric id as text.
        string MsgText = StringTable.GetString(EStrCategory.OperationFeedback, 1007027);
        if (MsgText == null)
            MsgText = "1007027";
        string QueueBtText = StringTable.GetString(EStrCategory.OperationFeedback, 1007028);
        if (QueueBtText == null)
            QueueBtText = "1007028";
        
        ComponentSingleton<MSGBoxUI>.Ins.CreateMsgBox(MSGBoxUI.MSGTYPE.ONLY_OK, MsgText);
        ComponentSingleton<MSGBoxUI>.Ins.SetOkText(QueueBtText);
        ComponentSingleton<MSGBoxUI>.Ins.delegateOnOK = _CancelQueue;
        m_loginElapsedTime = -1;
        // StopAllCoroutines also cancels any pending _DelayTryConnect, so only the queue retry
        // stays scheduled.
        GameDirector.Instance().StopAllCoroutines();
        GameDirector.Instance().StartCoroutine(_QueueRetryConnect());
    }
    /// <summary>
    /// The OK button of the queue box. Stopping all GameDirector coroutines cancels the pending
    /// _QueueRetryConnect, so the player stays on the login screen.
    /// </summary>
    static void _CancelQueue()
    {
        ComponentSingleton<MSGBoxUI>.Ins.Hide(true);
        GameDirector.Instance().StopAllCoroutines();
    }
    /// <summary>
    /// Waits 5 seconds, then re-enters the Login state with true. OnEnter treats that as a retry
    /// and reconnects with the stored credentials.
    /// </summary>
    static IEnumerator _QueueRetryConnect()
    {
        yield return new WaitForSeconds(5);
        GameDirector.Instance().ChangeGameState(EGameState.Login, true);

    }
    void showAllServerBillboard()
    {
        // parseNotice runs first so NoticePopUpData holds the current notices. The popup opens
        // only when at least one entry exists.
        NoticeManager.Instance().parseNotice();

        PopupData[] noticeList = NoticeManager.Instance().NoticePopUpData;

        if (noticeList != null && noticeList.Length > 0)
        {
            ComponentSingleton<PopupUI>.Ins.Show();
            GUIGlobalEvent.Instance().PopupDataToUI(noticeList,null,true);
        }
        else
        {
            if (Logger.ms_bEnabled)
                Logger.Log("no pop up data");
        }
    }
    /// <summary>
    /// Sets the mode before connecting, because HandleConnectedHandler reads m_LoginUIState to
    /// choose between login and registration.
    /// </summary>
    private void OnRegisterAccountRet(LOGINUISTATE type)
    {
        m_LoginUIState = type;
        _TryConnect();
    }
    private void OnAlterAccountReq(bool alterpasswd, string oldName, string oldpasswd, string newname, string newpasswd)
    {
        NetworkProxy.SendAlterAccountReq(alterpasswd, oldName, oldpasswd, newname, newpasswd);
    }
    /// <summary>
    /// A successful change logs in straight away with the new name and password. A failed change
    /// only notifies the UI.
    /// </summary>
    private void OnAlterAccountRst(bool alterpasswd, string newname, string newpasswd)
    {
        if (alterpasswd)
            HandleOnLoginAccount(newname, newpasswd);
        else
            GUIGlobalEvent.Instance().AlterAccountFailure();
    }
    /// <summary>
    /// Returns a position in m_serverList, not a server id. The stored server_idx is a server's
    /// index field, and PlayerPrefs.GetInt gives 0 when the key is missing, which is treated as no
    /// previous server. For example, with ids [3, 7, 9], stored 7 gives position 1 and stored 4
    /// gives position 2, the last entry.
    /// </summary>
    private int getPrevServerIndex()
    {
        // The stored URL and port are only logged. The choice depends on server_idx alone.
        string lastUrl = PlayerPrefs.GetString(E_LOCAL_DATA.server_url.ToString());
        string lastPort = PlayerPrefs.GetString(E_LOCAL_DATA.server_port.ToString());

        if (Logger.ms_bEnabled)
        {
            Logger.Log("getPrevServerIndex url:" + lastUrl + " port:" + lastPort);
        }

        int lastServerIdx = PlayerPrefs.GetInt(E_LOCAL_DATA.server_idx.ToString());
        // 不存在上次服务器，则使用最后一个服务器
        if (lastServerIdx <= 0)
        {
            // With no saved server, the recommended id is used when it is positive and found in
            // the list. Otherwise the last entry is used.
            int recommendSrvId =  AssetBundleHelper.getRecommendServerIndex();
            if (recommendSrvId > 0)
            {
                ServerListItemConfig item1 = null;
                for (int e = 0; e < m_serverList.Length; e++)
                {
                    item1 = m_serverList[e];
                    if (item1.index == recommendSrvId)
                    {
                        return e;
                    }
                }
            }
                

            return m_serverList.Length - 1;
        }
        else
        {
            // 查找上次记录的服务器id 索引
            ServerListItemConfig item = null;
            for (int e = 0; e < m_serverList.Length; e++)
            {
                item = m_serverList[e];
                if (item.index == lastServerIdx)
                {
                    return e;
                }
            }
            return m_serverList.Length - 1;
        }

    }
    /// <summary>
    /// Counts only while an attempt is timed. Unscaled time keeps the timeout working when
    /// Time.timeScale is changed.
    /// </summary>
    public override void Update()
    {
        if (m_loginElapsedTime >= 0)
        {
            m_loginElapsedTime += Time.unscaledDeltaTime;
            // An attempt fails either after LOGIN_TIMEOUT seconds or when the comm layer reports a
            // stalled async operation, whichever happens first.
            if (m_loginElapsedTime >= LOGIN_TIMEOUT ||
                MComm.CommIns.IsAsnycOpTooLongNoReturn())
            {
                if (Logger.ms_bEnabled)
                {
                    Logger.Log("## Login over time. IsAsnycOpTooLongNoReturn:" + MComm.CommIns.IsAsnycOpTooLongNoReturn());
                    Logger.Log("m_loginElapsedTime:" + m_loginElapsedTime);
                }

                // The timer is cleared before OnConnectFailed so one stalled attempt produces
                // exactly one failure and not one per frame.
                m_loginElapsedTime = -1;
                OnConnectFailed();
            }
        }
    }
    void checkConnection()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {

                }
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {

                }
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {

                }
                break;
        }

    }
    /// <summary>
    /// Sets AutoLogin back to true, hides the login UI, clears the queue flag and removes every
    /// handler OnEnter added.
    /// </summary>
    public override void OnExit()
    {
        AutoLogin = true;

        ComponentSingleton<MSGBoxUI>.Ins.Hide(true);
        ComponentSingleton<LoginUI>.Ins.Hide(true);
        ComponentSingleton<PopupUI>.Ins.Hide(true);
        GameInfo.Instance().Queuing = false;
        GlobalEvent.Instance().OnLoginAcquireActiveCode -= OnLoginAcquireActiveCodeRst;
        GlobalEvent.Instance().OnLoginVerifyActiveCode -= OnLoginVerifyActiveCodeRst;
        GlobalEvent.Instance().OnOnlineRst -= HandleOnOnlineRst;
        GlobalEvent.Instance().OnLoginQueue -= GameStateLogin_OnLoginQueue;
        GlobalEvent.Instance().OnRegisterAccountRst -= RegisterAccountRst;
        MComm.CommIns.ConnectedHandler -= HandleConnectedHandler;
        GUIGlobalEvent.Instance().OnSelectServer -= HandleOnSelectedServer;
        GUIGlobalEventHandler.Instance().OnLoginAccount -= HandleOnLoginAccount;
        GUIGlobalEventHandler.Instance().OnRegistAccount -= HandleOnRegistAccount;
        GUIGlobalEventHandler.Instance().OnStartBtnClick -= HandleOnDirectStart;
        GUIGlobalEventHandler.Instance().OnVerifyBtOnClick -= HandleOnVerifyBtOnClick;
        GUIGlobalEventHandler.Instance().OnShowInputUI -= HandleOnShowInputUI;
        GUIGlobalEventHandler.Instance().OnSDKEnterGameDelegate -= OnSDKEnterGame;
        GUIGlobalEventHandler.Instance().OnTencentLoginDelegate -= OnTencentLogin;
        GUIGlobalEventHandler.Instance().OnTencentLoginOutEventDelegate -= OnTencentLoginout;
        GUIGlobalEventHandler.Instance().OnRegisterAccountRet -= OnRegisterAccountRet;
        GUIGlobalEventHandler.Instance().OnAlterAccountRet -= OnAlterAccountReq;
        GlobalEvent.Instance().OnAlterAccountRst -= OnAlterAccountRst;
        GlobalEvent.Instance().OnRandomStrCheck -= HandleOnRandomStrCheck;
        GlobalEvent.Instance().OnLoginSucceeded -= HandleonLoginSucceeded;
    }
    /// <summary>
    /// Answers the server's challenge. The stored hash is ASCII-encoded and combined with the two
    /// random strings by MsgHead.SimpleCrypt into Chk.chkStr. A saved th_name that is non-empty and
    /// does not contain lowercase "fb" is sent with bindFlag set, together with its saved password.
    /// </summary>
    private void HandleOnRandomStrCheck(uint uiPlayerID,
                                byte[] randStr1,
                                byte[] randStr2)
    {
        if (Logger.ms_bEnabled)
            Logger.Log("HandleOnRandomStrCheck");
        // Stores the player id from the challenge before replying, so later states can read
        // MyPlayerInfo.ID.
        MyPlayerInfo.Instance().ID = uiPlayerID;
        CGChkStr Chk = new CGChkStr();
        Chk.visitorAccountToBind = new VisitorInfo();

        string strFacebookName = PlayerPrefs.GetString(E_LOCAL_DATA.th_name.ToString());
        if (string.IsNullOrEmpty(strFacebookName) || strFacebookName.Contains("fb"))
        {
            Chk.visitorAccountToBind.visitorAccount = string.Empty;
            Chk.visitorAccountToBind.visitorPasswd = string.Empty;
            Chk.visitorAccountToBind.bindFlag = false;
        }
        else 
        {
            Chk.visitorAccountToBind.visitorAccount = strFacebookName;
            Chk.visitorAccountToBind.visitorPasswd = PlayerPrefs.GetString(E_LOCAL_DATA.th_psw.ToString());
            Chk.visitorAccountToBind.bindFlag = true;
        }

        byte[] pwd = System.Text.Encoding.ASCII.GetBytes(m_hashedPwd);
        MsgHead.SimpleCrypt(pwd, randStr1, randStr2, ref Chk.chkStr);


        GameDirector.Instance().Network.SendMessage(Chk);
    }
    void OnLoginAcquireActiveCodeRst(uint errorCode)
    {
        GUIGlobalEvent.Instance().SetAcquireActiveCode();
    }
    void OnLoginVerifyActiveCodeRst(int errorCode)
    {
        GUIGlobalEvent.Instance().SetVerifyActiveCodeRst(errorCode);
    }
    /// <summary>
    /// Handles the server's online result. Every branch updates the time zone, and the branches
    /// differ in whether credentials are saved, the player is told, or a retry starts.
    /// </summary>
    void HandleOnOnlineRst(int onlineRst, int timeZone)
    {
        m_IsLoginMsgBack = true;
        GameInfo.Instance().Queuing = false;
        OnlineRst rst = (OnlineRst)onlineRst;

        switch (rst)
        {
            // Guest modes save their credentials both in the shared guest keys and per server
            // group. This lets checkGuestAccount restore the right guest account when the player
            // switches to a server in another group.
            case OnlineRst.OnlineSuc:
                MyPlayerInfo.Instance().Account = m_strUserName;
                MyPlayerInfo.Instance().Password = m_strPassWord;
                switch (m_LoginUIState)
                {
                    case LOGINUISTATE.LOGIN:
                        GameInfo.ENABLE_BIND_ACCOUNT = false;
                        MyPlayerInfo.Instance().isGuest = false;
                        PlayerPrefs.SetString(E_LOCAL_DATA.account.ToString(), m_strUserName);
                        PlayerPrefs.SetString(E_LOCAL_DATA.password.ToString(), m_strPassWord);
                        break;
                    case LOGINUISTATE.REGISTER:
                        PlayerPrefs.SetString(E_LOCAL_DATA.account.ToString(), m_strUserName);
                        PlayerPrefs.SetString(E_LOCAL_DATA.password.ToString(), m_strPassWord);
                        break;
                    case LOGINUISTATE.GUEST:
                    case LOGINUISTATE.GUESTLogin:
                        PlayerPrefs.SetString(E_LOCAL_DATA.guest_account.ToString(), m_strUserName);
                        PlayerPrefs.SetString(E_LOCAL_DATA.guest_password.ToString(), m_strPassWord);
                        LocalDataAccessor.saveGuestAccPassByGroupId(GameInfo.Instance().SERVER_GROUP_ID.ToString(), m_strUserName, m_strPassWord);
                        MyPlayerInfo.Instance().isGuest = true;
                        break;
                }
                break;
            // A duplicate online session goes through the normal failure path, so it uses up an
            // automatic retry.
            case OnlineRst.DupOnlineOther:
                m_loginElapsedTime = -1;
                OnConnectFailed();
                break;
            // The timer is not stopped here, so unless another message arrives, Update will later
            // count this attempt as timed out.
            case OnlineRst.PlatfromCheckError:
                break;
            // Account and password errors stop the timer and show the message without retrying,
            // because reconnecting with the same credentials would fail again.
            case OnlineRst.AccountNotExist:
                m_loginElapsedTime = -1;
                ComponentSingleton<UILoadingUI>.Ins.Hide(true);
                Helper.showOpMsg(onlineRst);
                break;
            case OnlineRst.PasswordError:
                m_loginElapsedTime = -1;
                ComponentSingleton<UILoadingUI>.Ins.Hide(true);
                Helper.showOpMsg(onlineRst);
                break;
            default:
                // Deleting the guest account key makes the next guest connection in
                // HandleConnectedHandler register a new account instead of reusing the rejected
                // one.
                if (m_LoginUIState == LOGINUISTATE.GUEST)
                {
                    PlayerPrefs.DeleteKey(E_LOCAL_DATA.guest_account.ToString());
                }
                else
                {
                }

                m_loginElapsedTime = -1;
                OnConnectFailed();
                break;
        }
        GameInfo.Instance().UpdateTimeZone(timeZone);
    }
    /// <summary>
    /// Handles a registration reply. Only REGISTER and GUEST modes react, and a failed registration
    /// is ignored in both.
    /// </summary>
    void RegisterAccountRst(GCRegisterAccountRst data)
    {
        switch (m_LoginUIState)
        {
            case LOGINUISTATE.REGISTER:
                if (data.registerSucc)
                    GUIGlobalEvent.Instance().ShowRegisterUI(data.account, data.passwd);
                break;
            case LOGINUISTATE.GUEST:
                if (data.registerSucc)
                {
                    // A new guest account logs in immediately. Switching to GUESTLogin first makes
                    // HandleConnectedHandler start a login instead of registering again.
                    m_LoginUIState = LOGINUISTATE.GUESTLogin;
                    HandleOnLoginAccount(data.account, data.passwd);
                }
                break;
        }
    }

    /// <summary>
    /// The serverIndex is a position in m_serverList. It sets the globals that _TryConnect uses and
    /// saves the server's id for getPrevServerIndex on the next launch.
    /// </summary>
    private void HandleOnSelectedServer(int serverIndex)
    {
        ServerListItemConfig newSrvCfg = m_serverList[serverIndex];
        Defines.SERVER_IP = newSrvCfg.ip;
        Defines.SERVER_PORT = newSrvCfg.port;
        Defines.SERVER_DOMAIN = newSrvCfg.domain;
        GameConfig.SERVER_URL = newSrvCfg.ip;
        GameConfig.SERVER_NAME = newSrvCfg.name;
        

        PlayerPrefs.SetInt(E_LOCAL_DATA.server_idx.ToString(), newSrvCfg.index);
        GameInfo.Instance().ServerIndex = newSrvCfg.index;
        GameInfo.Instance().SERVER_GROUP_ID = newSrvCfg.srvGroupID;

        // Loads the guest account saved for this server group into the global guest keys, if one
        // exists, before any guest login reads them.
        checkGuestAccount(newSrvCfg.srvGroupID.ToString());
        
        // The DNS name is passed to the comm layer only when the config gives a domain.
        if (!string.IsNullOrEmpty(Defines.SERVER_DOMAIN))
        {
            MComm.CommIns.SetSrvDnsName(Defines.SERVER_DOMAIN);
        }
    }

    private void checkGuestAccount(string gid)
    {
        string[] guestAccPass = LocalDataAccessor.getGuestAccPassByGroupId(gid);
        if (guestAccPass != null)
        {
            string account = guestAccPass[0];
            string password = guestAccPass[1];
            PlayerPrefs.SetString(E_LOCAL_DATA.guest_account.ToString(), account);
            PlayerPrefs.SetString(E_LOCAL_DATA.guest_password.ToString(), password);
        }

    }
    void HandleOnRegistAccount(string name, string password)
    {

    }

    /// <summary>
    /// Normalises the mode: REGISTER becomes LOGIN, and either guest mode becomes GUESTLogin. Any
    /// other mode is left unchanged. The connection then starts through the 3-second delayed path.
    /// </summary>
    void HandleOnLoginAccount(string name, string password)
    {
        m_strUserName = name;
        m_strPassWord = password;
        if (m_LoginUIState == LOGINUISTATE.REGISTER)
        {
            m_LoginUIState = LOGINUISTATE.LOGIN;
        }
        else if (m_LoginUIState == LOGINUISTATE.GUEST || m_LoginUIState == LOGINUISTATE.GUESTLogin)
        {
            m_LoginUIState = LOGINUISTATE.GUESTLogin;
        }
        MsgHead.hash_passwd(m_strUserName, m_strPassWord, ref m_hashedPwd);
        if (!string.IsNullOrEmpty(m_strUserName))
        {
            GameDirector.Instance().StartCoroutine(_DelayTryConnect());
        }
        else
        {
            if (Logger.ms_bEnabled)
                Logger.Log("user name is null");
        }
    }
    /// <summary>
    /// Shows the loading UI and resets the comm stats at once. It then waits 3 seconds before
    /// connecting, giving the previous connection time to wind down.
    /// </summary>
    System.Collections.IEnumerator _DelayTryConnect()
    {
        ComponentSingleton<UILoadingUI>.Ins.Show();
        MComm.CommIns.ResetCommStat();
        yield return new WaitForSeconds(3);
        _TryConnect();
    }

    /// <summary>
    /// Connects at once without the delay and always in LOGIN mode. OnEnter uses this on a queue
    /// retry.
    /// </summary>
    void HandleOnDirectStart(string name, string password)
    {
        m_strUserName = name;
        m_strPassWord = password;
        MsgHead.hash_passwd(m_strUserName, m_strPassWord, ref m_hashedPwd);
        m_LoginUIState = LOGINUISTATE.LOGIN;
        if (!string.IsNullOrEmpty(m_strUserName))
        {
            _TryConnect();
        }
    }

    void HandleOnVerifyBtOnClick(string str)
    {
        // A code made only of whitespace is not sent.
        if (str.Trim() == string.Empty)
        {
            return;
        }
        NetworkProxy.SendMsg(new CGMobileVerifyActiveCodeReq { active_code = str }, true, false);
    }

    /// <summary>
    /// Fills the input fields from the saved account, password and server URL.
    /// </summary>
    void HandleOnShowInputUI()
    {
        string strUserName = PlayerPrefs.GetString(E_LOCAL_DATA.account.ToString());
        string strPassword = PlayerPrefs.GetString(E_LOCAL_DATA.password.ToString());
        string strServerUrl = PlayerPrefs.GetString(E_LOCAL_DATA.server_url.ToString());

        GUIGlobalEvent.Instance().SetInputData(strUserName, strPassword, strServerUrl);
    }

    void HandleOnRequestLogin(string strUserName, string strPassWord)
    {

    }

    /// <summary>
    /// 登录成功。进入游戏等待界面（loading界面）
    /// </summary>
    /// <param name="uiPlayerID">玩家ID</param>
    void HandleonLoginSucceeded(uint uiPlayerID)
    {
        switch (m_LoginUIState)
        {
            case LOGINUISTATE.LOGIN:
            case LOGINUISTATE.REGISTER:
                PlayerPrefs.SetString(E_LOCAL_DATA.account.ToString(), m_strUserName);
                PlayerPrefs.SetString(E_LOCAL_DATA.password.ToString(), m_strPassWord);
                break;
            case LOGINUISTATE.GUEST:
            case LOGINUISTATE.GUESTLogin:
                PlayerPrefs.SetString(E_LOCAL_DATA.guest_account.ToString(), m_strUserName);
                PlayerPrefs.SetString(E_LOCAL_DATA.guest_password.ToString(), m_strPassWord);
                LocalDataAccessor.saveGuestAccPassByGroupId(GameInfo.Instance().SERVER_GROUP_ID.ToString(), m_strUserName, m_strPassWord);
                break;
        }

        int lastLevelID = GameInfo.Instance().LevelID;
        GameDirector.Instance().ChangeGameState(EGameState.Loading, lastLevelID);

    }

    /// <summary>
    /// Runs when the connection result arrives. The platform type is always E_PT_TG, and the token
    /// is read from the ThailandFaceBook instance on every call.
    /// </summary>
    void HandleConnectedHandler(bool isConnSucceed)
    {
        EPlatformType platformtype = EPlatformType.E_PT_NULL;
        if (Logger.ms_bEnabled) Logger.Log("HandleConnectedHandler:" + isConnSucceed);

        platformtype = EPlatformType.E_PT_TG;
        m_token = ThailandFaceBook.instance.FBToken;
        if (isConnSucceed)
        {
            if (Logger.ms_bEnabled) Logger.Log("isConnSucceed m_LoginUIState:" + m_LoginUIState);
            // A normal or guest login starts the timer, sends the account message and begins the
            // login procedure with the stored credentials.
            if (m_LoginUIState == LOGINUISTATE.LOGIN || m_LoginUIState == LOGINUISTATE.GUESTLogin)
            {
                m_loginElapsedTime = 0;
                var msg = ThailandSDKManager.instance.getAccoutMsg();
                NetworkProxy.SendMsg(msg, false, true);
                GameDirector.Instance().Network.StartLoginProcedure(m_strUserName, m_strPassWord, platformtype, m_token);
                
            }
            else if (m_LoginUIState == LOGINUISTATE.GUEST)
            {
                string strGuestAccount = PlayerPrefs.GetString(E_LOCAL_DATA.guest_account.ToString());
                string strGuestPassword = PlayerPrefs.GetString(E_LOCAL_DATA.guest_password.ToString());

                var msg = ThailandSDKManager.instance.getAccoutMsg();
                NetworkProxy.SendMsg(msg, false, true);
                // A guest with saved credentials hashes and logs in with them. Without them the
                // timer stays off and a registration request is sent, whose reply reaches
                // RegisterAccountRst.
                if (!string.IsNullOrEmpty(strGuestAccount) && !string.IsNullOrEmpty(strGuestPassword))
                {
                    m_loginElapsedTime = 0;
                    m_strUserName = strGuestAccount;
                    m_strPassWord = strGuestPassword;
                    MsgHead.hash_passwd(m_strUserName, m_strPassWord, ref m_hashedPwd);
                    GameDirector.Instance().Network.StartLoginProcedure(m_strUserName, m_strPassWord, platformtype, m_token);
                }
                else
                {
                    m_loginElapsedTime = -1;
                    NetworkProxy.SendRegisterAccount();
                }
            }
            else
            {
                // Any other mode, such as REGISTER, asks the server to create an account instead
                // of logging in.
                m_loginElapsedTime = -1;
                NetworkProxy.SendRegisterAccount();
            }
        }
        else
        {
            OnConnectFailed();
        }
    }

    /// <summary>
    /// Sorts failures into automatic retries and a prompt. With the count at 0 and 1, it retries
    /// after the 3-second delay and raises the timeout to 7 and then 9 seconds. With the count at
    /// 2, it hides the loading UI and asks the player to retry.
    /// </summary>
    void OnConnectFailed()
    {
        if (Logger.ms_bEnabled)
        {
            if (Logger.ms_bEnabled) Logger.Log("### OnConnectFailed");
            if (Logger.ms_bEnabled) Logger.Log(StackTraceUtility.ExtractStackTrace());
        }

        if (m_iFailedCount < 2)
        {
            if (Logger.ms_bEnabled)
                Logger.Log("OnConnectFailed m_iFailedCount:" + m_iFailedCount);
            m_iFailedCount++;
            LOGIN_TIMEOUT += 2;
            if (LOGIN_TIMEOUT > 10)
                LOGIN_TIMEOUT = 10;
            GameDirector.Instance().StartCoroutine(_DelayTryConnect());
        }
        else
        {
            ComponentSingleton<UILoadingUI>.Ins.Hide(true);
            string strMsg = StringTable.GetString(EStrCategory.OperationFeedback, 1000006);
            if (string.IsNullOrEmpty(strMsg))
            {
                strMsg = "Connect server failed. Try again?";
            }

            ComponentSingleton<MSGBoxUI>.Ins.CreateMsgBox(MSGBoxUI.MSGTYPE.OK_AND_CANCEL, strMsg);
            
            if (Logger.ms_bEnabled)
                Logger.Log("OnConnectFailed show MSGBoxUI.");
            // OK clears the failure count and reconnects. Because LOGIN_TIMEOUT is not reset, the
            // next retry rises from 9 to 11, which is capped at 10.
            ComponentSingleton<MSGBoxUI>.Ins.delegateOnOK = _RetryConnect;
            ComponentSingleton<MSGBoxUI>.Ins.delegateOnCancel = delegate { ComponentSingleton<MSGBoxUI>.Ins.Hide(true); };
        }
    }
    void _RetryConnect()
    {
        m_iFailedCount = 0;
        GameDirector.Instance().StartCoroutine(_DelayTryConnect());
    }
    /// <summary>
    /// Shows the loading UI and starts the timer before connecting. The server IP and port are
    /// saved whether or not the connect call succeeds.
    /// </summary>
    bool _TryConnect()
    {
        ComponentSingleton<UILoadingUI>.Ins.Show();
        m_loginElapsedTime = 0;

        bool isConnect = GameDirector.Instance().Network.Connect(Defines.SERVER_IP, Defines.SERVER_PORT);
        PlayerPrefs.SetString(E_LOCAL_DATA.server_url.ToString(), Defines.SERVER_IP);
        PlayerPrefs.SetString(E_LOCAL_DATA.server_port.ToString(), Defines.SERVER_PORT.ToString());

        // An immediate connect failure stops the timer and goes to OnConnectFailed, so the retry
        // count rises without waiting for the timeout.
        if (!isConnect)
        {
            m_loginElapsedTime = -1;
            if (Logger.ms_bEnabled)
                Logger.LogWarning("Failed to connect server.", GetType());

            this.OnConnectFailed();
        }
        if(Logger.ms_bEnabled)Logger.Log(DateTime.Now + " connect result:" + isConnect);

        return isConnect;
    }

    #region  SDK
    void OnSDKEnterGame()
    {
    }

    void OnTencentAutoLogin()
    {
    }

    private void OnTencentLogin(SDKManager_Tencent.LoginTpye obj)
    {
    }

    private void OnTencentLoginout()
    {

    }
    void LoginTencentCallback()
    {
    }

    /// <summary>
    /// Forwards the nickname received from the SDK to the GUI.
    /// </summary>
    void TencentUserinfoCallback(string nickName)
    {
        GUIGlobalEvent.Instance().SetOnTencentUserInfo(nickName);
    }

    void SHG_LoginSuccessCallback()
    {

    }
    #endregion
}
