/*
 * Keeps two server connections, one to a game server and one to a broadcast server, and routes the
 * game server's login reply to its handler. Each connect call picks an address from a configured
 * list, saving the chosen index in PlayerPrefs, and moves on to the next address once too many
 * attempts have been made without a confirmed login. Success callbacks only set flags under a
 * lock; Update, run every frame, turns those flags into dispatched events and sends the login
 * message once the game socket is up. BeginLogin must store the credentials before connecting,
 * because the login message is built from them later in Update. A table maps message IDs to a
 * payload type and a handler, filled once by RegisterAllMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using System.Net.Sockets;
using UnityEngine.Events;

public class ServerManager : Manager
{
    #region 服务器连接系统 

    //游戏服务器List列表下标
    private int m_CurrentIndex_GameServer = 0;
    //当前服务器连接次数
    private int m_CurrentConnectTimes = 0;
    //改变连接服务器的连接次数
    private int m_ChangeConnectTimes = 1;

    /// <summary>
    /// Created in Initialize; every connect, disconnect and login method dereferences it without a
    /// null check, so StartUp must have run first.
    /// </summary>
    public GMClientConnection gameClient;

    //线程锁对象
    UnityEngine.Object obj_lock = new UnityEngine.Object();

    //是否已经连接游戏服务器成功
    private bool IsConnectGameServerSuccess;
    //是否允许登录
    private bool IsAllowLogin;
    //是否已经登录成功
    private bool IsLoginSuccess;

    //是否已经通知过连接服务器状态
    private bool IsHasNotifyConnectGameServerSuccess = true;

    #endregion

    #region 广播服务器连接系统 

    //广播服务器List列表下标
    private int m_CurrentIndex_BroadcastServer = 0;
    //当前连接服务器的连接次数
    private int m_CurrentConnectTimes_Broadcast = 0;
    //改变连接广播服务器的连接次数
    private int m_ChangeConnectTimes_Broadcast = 1;

    /// <summary>
    /// Its message header is set from the game server's login reply in HandleLoginMessage.
    /// </summary>
    public GMClientConnection broadcastClient;

    //是否已经连接广播服务器成功
    private bool IsConnectBroadcastServerSuccess;
    //是否已经通知过连接服务器状态
    private bool IsHasNotifyConnectBroadcastServerSuccess  = true;

    #endregion

    //登录数据
    private LoginInfo m_LoginInfo = new LoginInfo();

    /// <summary>
    /// Public so callers can set it; the value it holds when Update sends the login is the one
    /// passed as the last argument of LoginMsg.
    /// </summary>
    public int MyRecomendCode;

    //消息字典
    Dictionary<int, RegMessage> mMessageHandleDic = new Dictionary<int, RegMessage>();

  
    public override void StartUp(Action cb)
    {
        base.StartUp(cb);
        // Runs after the base startup, so the clients exist and the handlers are registered before
        // any connect call.
        Initialize();
    }

    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);
        GlobalDispatcher.GetInstance().RemoveEventListener("LOGINBroadcast_SUCCESS", LoginBroadcastSuccess); // added again by StartUp

        // The null checks let ShutDown run even when StartUp never created the clients.
        if (gameClient!=null)
        {
            gameClient.DisConnent();
        }

        if (broadcastClient != null)
        {
            broadcastClient.DisConnent();
        }
    }

    private void Initialize()
    {
        gameClient = new GMClientConnection(GMClientType.Game);

        broadcastClient = new GMClientConnection(GMClientType.Broadcast);

        // A saved index can be larger than a list that has since shrunk; ConnectGameServer clamps
        // it before reading the list.
        m_CurrentIndex_GameServer = PlayerPrefs.GetInt("Key_CurrentIndex_GameServer", 0);
        m_CurrentIndex_BroadcastServer = PlayerPrefs.GetInt("Key_CurrentIndex_BroadcastServer", 0);

        RegisterAllMessage();
    }

    /// <summary>
    /// Success callbacks only raise flags; events are dispatched here, and each notify flag is set
    /// back to true so its event fires once per connection.
    /// </summary>
    void Update()
    {
        #region 游戏服务器连接

        if (IsConnectGameServerSuccess && !IsHasNotifyConnectGameServerSuccess)
        {
            IsHasNotifyConnectGameServerSuccess = true;
            GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_ConnectServerSuccess");
        }

        // ConnectGameServer sets IsAllowLogin, and clearing it here means the login message is
        // sent once per connection attempt.
        if (IsConnectGameServerSuccess && IsAllowLogin)
        {
            IsAllowLogin = false;
            SendLoginGameServerMessage();
        }

        if (gameClient!=null)
        {
            // The client is pumped every frame, whatever state the flags are in.
            gameClient.OnUpdate();
        }

        #endregion

        #region 广播服务器连接

        if (IsConnectBroadcastServerSuccess && !IsHasNotifyConnectBroadcastServerSuccess)
        {
            IsHasNotifyConnectBroadcastServerSuccess = true;
            GlobalDispatcher.GetInstance().DispatchEvent("ConentBroadcastSuccess");
        }

        if (broadcastClient!=null)
        {
            broadcastClient.OnUpdate();
        }

        #endregion
    }

    #region 游戏服务器连接

    public void SetGameServerCloseFlag()
    {
        gameClient.SetCloseFlag();
    }

    /// <summary>
    /// With m_ChangeConnectTimes at 1, the first call stays on the saved server, and every later
    /// call made before LoginSuccess resets the counter moves to the next one; for example, with
    /// index 2 and three servers, the second call wraps to index 0.
    /// </summary>
    public void ConnectGameServer()
    {

        if (ConfigInfoManager.GameServerInfoList.Count <= 0)
        {
            Debuger.LogError("服务器地址列表错误");
            return;
        }

        if (m_CurrentConnectTimes >= m_ChangeConnectTimes)
        {
            m_CurrentConnectTimes = 0;

            m_CurrentIndex_GameServer++;
            // Wraps past the end; for example, a count of 3 takes index 2 to 3 and then back to 0.
            m_CurrentIndex_GameServer = m_CurrentIndex_GameServer >= ConfigInfoManager.GameServerInfoList.Count ? 0 : m_CurrentIndex_GameServer;
            PlayerPrefs.SetInt("Key_CurrentIndex_GameServer", m_CurrentIndex_GameServer);
        }

        m_CurrentConnectTimes++;

        // The old socket is closed before the flags are reset and the new address is used.
        DisConnectGameServer();
        Debuger.Log("--- 连接服务器 " + m_CurrentIndex_GameServer);

		GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_ConnectingServer");
        IsConnectGameServerSuccess = false;
        IsLoginSuccess = false;
        // Lets Update send the login as soon as ConnectGameServerSuccess reports the socket as
        // connected.
        IsAllowLogin = true;

        // Covers an index loaded from PlayerPrefs that the switch branch above did not touch.
        m_CurrentIndex_GameServer = m_CurrentIndex_GameServer >= ConfigInfoManager.GameServerInfoList.Count ? 0 : m_CurrentIndex_GameServer;
        // Published on ConfigInfoManager so other code that reads GameServerInfo sees the server
        // in use.
        ConfigInfoManager.GameServerInfo = ConfigInfoManager.GameServerInfoList[m_CurrentIndex_GameServer];

        gameClient.Connect(ConfigInfoManager.GameServerInfo);
    }

    public void DisConnectGameServer()
    {
        gameClient.DisConnent();
    }

    public bool IsConnectGameServer()
    {
        // Reads the socket state directly, so the result can differ from the success flags that
        // Update acts on.
        return gameClient.socket.IsConnect();
    }

    /// <summary>
    /// Both flags change inside obj_lock; Update then dispatches CSTOLUA_ConnectServerSuccess and
    /// sends the login on its next frame.
    /// </summary>
    public void ConnectGameServerSuccess()
    {
        lock (obj_lock)
        {
            IsConnectGameServerSuccess = true;
            IsHasNotifyConnectGameServerSuccess = false;
        }
    }

    private void SendLoginGameServerMessage()
    {
        Debuger.Log("--- 去登陆游戏服务器");
        // Uses whatever BeginLogin last stored in m_LoginInfo.
        gameClient.LoginMsg(m_LoginInfo.LoginName, m_LoginInfo.Password, m_LoginInfo.LoginType, m_LoginInfo.NickName, MyRecomendCode);
    }

    //开始登陆
    public void BeginLogin(E_ACCOUNT_TYPE type, string account, string password, string nickName)
    {
        // Credentials are stored first because the login message is sent from Update only after
        // the connection succeeds.
        m_LoginInfo.Init(account, password, type,nickName);
        ConnectGameServer();
    }
    
    /// <summary>
    /// Registered for the login reply ID, so the cast relies on the payload type registered with
    /// it; a result ID of 0 means success, and any other value is sent out with LOGIN_FAIL.
    /// </summary>
    private void HandleLoginMessage(IMsgPara msg)
    {
        CRspOpenLoginMsgPara backResult = (CRspOpenLoginMsgPara)msg;
      

        Debuger.Log("登录返回："+ backResult.m_sResultID + "  Uin " + backResult.m_unUin);

        if (backResult.m_sResultID==0)
        {
            // Resets the attempt counter, so a later reconnect tries this same server first.
            LoginSuccess();
            gameClient.HandleLoginMessage(backResult);
            broadcastClient.SetBroadcastHead(backResult);
            GlobalDispatcher.GetInstance().DispatchEvent("LOGIN_SUCCESS");
        }
        else
        {
            LoginFail();
            GlobalDispatcher.GetInstance().DispatchEvent("LOGIN_FAIL",backResult.m_sResultID);
        }
    }

    public void LoginSuccess()
    {
        IsLoginSuccess = true;
        m_CurrentConnectTimes = 0;
    }

    public void LoginFail()
    {
        IsLoginSuccess = false;
    }

    #endregion
    

    #region 广播服务器连接

    public void SetBroadcastServerCloseFlag()
    {
        broadcastClient.SetCloseFlag();
    }

    /// <summary>
    /// Uses the same rotation as ConnectGameServer, with its own counter and saved index;
    /// LoginBroadcastSuccess, reached through the LOGINBroadcast_SUCCESS event, resets the counter.
    /// </summary>
    public void ConnectBroadcastServer()
    {
        if (ConfigInfoManager.BroadcastServerInfoList.Count <= 0)
        {
            Debuger.LogError("广播服务器地址列表错误");
            return;
        }


        if (m_CurrentConnectTimes_Broadcast >= m_ChangeConnectTimes_Broadcast)
        {
            m_CurrentConnectTimes_Broadcast = 0;

            m_CurrentIndex_BroadcastServer++;
            m_CurrentIndex_BroadcastServer = m_CurrentIndex_BroadcastServer >= ConfigInfoManager.BroadcastServerInfoList.Count ? 0 : m_CurrentIndex_BroadcastServer;
            PlayerPrefs.SetInt("Key_CurrentIndex_BroadcastServer", m_CurrentIndex_BroadcastServer);
        }

        m_CurrentConnectTimes_Broadcast++;

        DisConnectBroadcastServer();
        Debuger.Log("--- 连接广播服务器 " + m_CurrentIndex_BroadcastServer);

		GlobalDispatcher.GetInstance().DispatchEvent("ConnectingBroadcast");
		IsConnectBroadcastServerSuccess = false;

        m_CurrentIndex_BroadcastServer = m_CurrentIndex_BroadcastServer >= ConfigInfoManager.BroadcastServerInfoList.Count ? 0 : m_CurrentIndex_BroadcastServer;
        ConfigInfoManager.BroadcastServerInfo = ConfigInfoManager.BroadcastServerInfoList[m_CurrentIndex_BroadcastServer];

        broadcastClient.Connect(ConfigInfoManager.BroadcastServerInfo);
    }

    public void DisConnectBroadcastServer()
    {
        broadcastClient.DisConnent();
    }
    
    public bool IsConnectBroadcastServer()
    {
        return broadcastClient.socket.IsConnect();
    }

    public void ConnectBroadcastServerSuccess()
    {
        lock (obj_lock)
        {
            IsConnectBroadcastServerSuccess = true;
            IsHasNotifyConnectBroadcastServerSuccess = false;
        }
    }

    public void BeginLoginBroadcast(Byte[] SendBuf, int iSendLength, int msgID, Int16 dstFE, Int16 msgType)
    {
        // The buffer and header values are passed unchanged to the broadcast client.
        broadcastClient.LoginBroadcastMsg(SendBuf, iSendLength,msgID, dstFE, msgType);
    }

    public void LoginBroadcastSuccess()
    {
        m_CurrentConnectTimes_Broadcast = 0;
    }
    #endregion

    private void RegisterAllMessage()
    {
        // The protocol switch picks which ID the login reply arrives under; only one of the two is
        // registered.
        if (EncryDataDefine.UseNewLoginProtocol)
        {
            RegisterMessage(EncryDataDefine.NEW_MSG_ID_SC_USER_INFO, typeof(CRspOpenLoginMsgPara), HandleLoginMessage);
        }
        else
        {
            RegisterMessage((int)E_MSG_ID.MSG_ID_SC_USER_INFO, typeof(CRspOpenLoginMsgPara), HandleLoginMessage);
        }
        

        // Removed again in ShutDown.
        GlobalDispatcher.GetInstance().AddEventListener("LOGINBroadcast_SUCCESS", LoginBroadcastSuccess);
    }

    //消息注册
    private void RegisterMessage(int msgID, Type type, Action<IMsgPara> msgHandle)
    {
        // For a duplicate ID the first registration is kept and the new one is only logged.
        if (!mMessageHandleDic.ContainsKey(msgID))
        {
            RegMessage msg = new RegMessage();
            msg.mMsgID = msgID;
            msg.mIMsgPara = type;
            msg.mMessageHandle = msgHandle;
            mMessageHandleDic.Add(msgID, msg);
        }
        else
        {
            Debuger.LogError("注册消息失败，消息已经存在 msgID" + msgID);
        }
    }
    //获取消息参数
    public IMsgPara GetIMsgPara(int msgID)
    {
        // Returns the registered entry's GetIMsgPara, or null for an unknown ID.
        if (mMessageHandleDic.ContainsKey(msgID))
        {
            return mMessageHandleDic[msgID].GetIMsgPara;
        }
        return null;
    }

    //执行消息
    public void ExecuteMessage(int msgID, IMsgPara msgpara)
    {
        // Messages with no registered handler are logged and dropped.
        if (mMessageHandleDic.ContainsKey(msgID))
        {
            mMessageHandleDic[msgID].ExcuteMessage(msgpara);
        }
        else
        {
            Debuger.LogError("未注册的消息处理 消息ID ： " + msgID);
        }
    }
}
