using UnityEngine;
using System;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
/// <summary>
/// 客户端到服务器的连接
/// </summary>
public class GMClientConnection{

    // 客户端 
    public GMSocketBase socket;
    public GMClientType clientType;

    //如果客户端要发送数据到服务器,那么客户端需要向服务器提供相应的消息头.例如玩家姓名,服务器知道你是谁.
    private CCSHead s_stCSHead;  //客户端发送信息都使用这个包头
    private CMsgHead m_stHead;
    private float m_TimeCount_Back;
    private int SendBuffLen = 20480; //客户端一次最多送多少位长度，单位为字节
    public Queue<byte[]> MsgQueue = new Queue<byte[]>(); //消息缓存队列
    private float m_Frequency_Back = 7f;

    public GMClientConnection(GMClientType clientType)
    {
        this.clientType = clientType;

        if (AppConst.IsUseWebSocket)
        {
            socket = new GMWebSocket();
            socket.socketName = "WebScoket " + clientType.ToString();
        }
        else
        {
            socket = new GMSocket();
            socket.socketName = "Scoket " + clientType.ToString();
        }

        socket.connectCallback = OnConnectCallback;
        socket.msgHandleCallback = OnMsgHandleCallback;
        if (s_stCSHead == null)
        {
            s_stCSHead = CCSHead.CreateNew();
        }
        s_stCSHead.Init();
        if (m_stHead == null)
        {
            m_stHead = CMsgHead.CreateNew();
        }
        m_stHead.Init();
    }

    //帧处理接受到的消息队列
    public void OnUpdate()
    {
        if(socket != null && socket.IsConnect())
        {
            lock (MsgQueue)
            {
                for (int i = 0, count = MsgQueue.Count; i < count; i++)
                {
                    if (MsgQueue.Count == 0)
                    {
                        return;
                    }
                    byte[] buff = MsgQueue.Dequeue();
                    if (buff == null)
                    {
                        break;
                    }
                    try
                    {
                        HandleData(buff);
                    }
                    catch (Exception ex)
                    {
                        Debuger.LogError("--- 解析消息异常:" + ex.ToString());
                    }
                }
            }
        }        
    }


    public void SetCloseFlag()
    {
        s_stCSHead.SetCloseFlag();
    }

    public void Connect(ServerAddressInfo addressInfo)
    {
        lock (MsgQueue)
        {
            MsgQueue.Clear();
        }
        socket.Connect(addressInfo);
    }

    /// <summary>
    /// 关闭socket
    /// </summary>
    public void DisConnent()
    {
        lock (MsgQueue)
        {
            MsgQueue.Clear();
        }
        socket.Close();
    }

    void OnConnectCallback()
    {
        if(clientType == GMClientType.Hall)
        {
            LuaHelperUtil.GetServerManager().ConnectGameServerSuccess(); //连接大厅成功回调
        }
        else if(clientType == GMClientType.Broadcast)
        {
            LuaHelperUtil.GetServerManager().ConnectBroadcastServerSuccess(); //连接广播服务器成功
        }
    }

    private void OnSendCallback()
    {
        Debuger.Log("发送消息");
    }

    private void OnReceiveCallback()
    {
        Debuger.Log(socket.socketName + "  --- 服务器接收消息");
    }

    private void OnMsgHandleCallback(byte[] msgBuffer)
    {
        lock (MsgQueue)
        {
            MsgQueue.Enqueue(msgBuffer);
        }
    }

    /// <summary>
    /// 服务器登录游戏
    /// </summary>
    public void LoginMsg(string account, string password,E_ACCOUNT_TYPE loginType,string nickName,int recomendCode)
    {
        s_stCSHead.Init();  //初始化发送的头文件
        if (string.IsNullOrEmpty(nickName))
        {
            nickName = "在家排行老六";
        }
        if (!string.IsNullOrEmpty(nickName) && nickName.Length > 6)
        {
            nickName = nickName.Substring(0, 6);
        }
        int recomendPromoterId = recomendCode > 0 ? recomendCode : int.Parse(PlayerPrefs.GetString("Key_RefererID_ShareLink", "0")); // 推广ID

        #region 判断推荐码使用类型
        switch (loginType)
        {
            case E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_AUTO:
                if (int.Parse(LuaHelperUtil.GetConfigInfoManager().AndroidIndependentCode) > 0) //本地配置打开 
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_API_AUTO_WITH_PROMOTER_ID; // API 自动登录 参数中带推广员ＩＤ
                }
                else if(recomendCode != 0)
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_AUTO_WITH_INVITE_CODE; //自动登录 推荐码来自分享页面
                }
                else if(LuaHelperUtil.GetConfigInfoManager().AgentID_General > 1)
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_AUTO_WITH_BIND_ID_NOT_FOLLOW_AGENT; //自动登录 绑定代理关系，但是玩家不跟随代理
                }
                else
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_AUTO_WITH_BIND_ID;  //自动登录 绑定代理关系
                }
                break;
            case E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_THIRD_WEIXIN:
                if (int.Parse(LuaHelperUtil.GetConfigInfoManager().AndroidIndependentCode) > 0) //本地配置打开
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_API_THIRD_WEIXIN_WITH_PROMOTER_ID;
                }
                else if(recomendCode != 0)
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_THIRD_WEIXIN_WITH_INVITE_CODE; //微信登录 推荐码来自分享页面
                    
                }
                else if (LuaHelperUtil.GetConfigInfoManager().AgentID_General > 1)
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_THIRD_WEIXIN_WITH_BIND_ID_NOT_FOLLOW_AGENT;
                }
                else
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_THIRD_WEIXIN_WITH_BIND_ID;  //微信登录
                }
                break;
            case E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_NORMAL:
                if (int.Parse(LuaHelperUtil.GetConfigInfoManager().AndroidIndependentCode) > 0) //本地配置打开
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_API_NORMAL_WITH_PROMOTER_ID;
                }
                else if (recomendCode != 0)
                {
                    loginType = E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_NORMAL_WITH_INVITE_CODE; //正常登录 推荐码来自分享页面
                }
                break;
        }
        #endregion

        Debuger.Log("account ==" + account + " //loginType==" + (int)loginType + "//nickName ==" + nickName );
        CReqOpenLoginMsgPara m_reqOpenLoginMsgPara = CReqOpenLoginMsgPara.CreateNew(); //IMsgPara完整包
        s_stCSHead.SetSZLoginState();  //设置登录状态
        s_stCSHead.InitUniqueIdentifier(PhoneManager.Instance.GetDeviceUniqueIdentifier()); //初始化客户端发送数据的唯一标识符 
        s_stCSHead.CheckNum_1 = GMUtil.GetRandomNum();  // CheckNum0,1 为随机生成的,用于进行服务器编码
        s_stCSHead.CheckNum_2 = (ushort)GMUtil.GetRandomNum();

        m_reqOpenLoginMsgPara.m_unType = (int)loginType; //这里直接传int型
        UTF8Encoding utf8 = new UTF8Encoding();
        utf8.GetBytes(account).CopyTo(m_reqOpenLoginMsgPara.m_szLoginName, 0);
        utf8.GetBytes(nickName).CopyTo(m_reqOpenLoginMsgPara.m_szNickName, 0);
        int checkTime = GMUtil.GetCurrentTimeStamp(); //当前时间
        m_reqOpenLoginMsgPara.m_unCheckTime = checkTime;
        string loginPassWordMd5 = GMUtil.GetMd5SDyLoginPasswd(password, checkTime, GMUtil.mLoginSalt);
        Encoding.Default.GetBytes(loginPassWordMd5).CopyTo(m_reqOpenLoginMsgPara.m_szLoginPasswd, 0);

        m_reqOpenLoginMsgPara.m_unAreaID = (ushort)LuaHelperUtil.GetConfigInfoManager().AreaID;
        short agentid = short.Parse(PlayerPrefs.GetString("Key_Agentid_ShareLink","1"));  //此处是推荐码优先级高于配置中的代理ＩＤ
        if (agentid > 1)
        {
            m_reqOpenLoginMsgPara.m_unAgentID = (ushort)agentid;
        }
        else
        {
            m_reqOpenLoginMsgPara.m_unAgentID = (ushort)LuaHelperUtil.GetConfigInfoManager().AgentID_General;  //设置代理ID 
        }
        m_reqOpenLoginMsgPara.m_usChannelID = (ushort)LuaHelperUtil.GetConfigInfoManager().ChannelID;
        m_reqOpenLoginMsgPara.m_unTime = recomendPromoterId;  //　推荐码
        Debuger.Log("推荐码：" + m_reqOpenLoginMsgPara.m_unTime);
        Debuger.Log("代理ID：" + m_reqOpenLoginMsgPara.m_unAgentID);

        GMUtil.GetCheckCode(account, checkTime, "new_login_secret").CopyTo(m_reqOpenLoginMsgPara.m_unCheckCode, 0); // 获得校验码  （整个登录数据的验证，双方一致性）
        GMUtil.StringToByteArray(AppConst.PlatformPath()).CopyTo(m_reqOpenLoginMsgPara.m_szDeviceOSType, 0);
        GMUtil.StringToByteArray(LuaHelperUtil.GetConfigInfoManager().AndroidIndependentCode).CopyTo(m_reqOpenLoginMsgPara.m_szDeviceOSVersion, 0);
        string phoneModel = PhoneManager.Instance.GetPhoneModel();
        Debuger.Log("手机型号为：" + phoneModel);
        GMUtil.StringToByteArray(phoneModel).CopyTo(m_reqOpenLoginMsgPara.m_szDeviceModel, 0);
        GMUtil.StringToByteArray("").CopyTo(m_reqOpenLoginMsgPara.m_szCountry, 0);
        GMUtil.StringToByteArray("").CopyTo(m_reqOpenLoginMsgPara.m_szProvience, 0);
        GMUtil.StringToByteArray(LuaHelperUtil.GetConfigInfoManager().PackCode).CopyTo(m_reqOpenLoginMsgPara.m_szPackCode, 0);  //母包登录和 马甲包登录区分的，如果要设置此字段，要服务器在后台同时配置才生效

        Debuger.Log("PackCode：" + LuaHelperUtil.GetConfigInfoManager().PackCode);
        SendData(m_reqOpenLoginMsgPara);
    }


    public void HandleLoginMessage(CRspOpenLoginMsgPara loginReply) {
        s_stCSHead.ResetMIDLength();
        loginReply.m_szLoginState.CopyTo(s_stCSHead.LoginState, 0);
        s_stCSHead.SaveLoginState(s_stCSHead.LoginState);
        s_stCSHead.Uin = (uint)loginReply.m_unUin;
    }

    public void SetBroadcastHead(CRspOpenLoginMsgPara loginReply)
    {
        s_stCSHead.Init();  //初始化发送的头文件
        s_stCSHead.SetSZLoginState();  //设置登录状态
        s_stCSHead.CheckNum_1 = GMUtil.GetRandomNum();  // CheckNum0,1 为随机生成的,用于进行服务器编码
        s_stCSHead.CheckNum_2 = (ushort)GMUtil.GetRandomNum();

        s_stCSHead.Uin = (uint)loginReply.m_unUin;
    }

    /// <summary>
    /// lua 发送广播消息
    /// </summary>
    /// <param name="SendBuf"></param>
    /// <param name="iSendLength"></param>
    /// <param name="msgID"></param>
    /// <param name="dstFE"></param>
    /// <param name="msgType"></param>
    public void LoginBroadcastMsg(byte[] SendBuf, int iSendLength, int msgID, short dstFE, short msgType)
    {
        SendData(SendBuf, iSendLength, msgID, dstFE, msgType);
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    private void SendData(IMsgPara iMsgPara)
    {
        if (iMsgPara == null)
        {
            return;
        }
        byte[] data = EncodeMsgPara(iMsgPara);
        m_stHead.MsgType = (ushort)iMsgPara.GetMsgType();
        m_stHead.MsgID = iMsgPara.GetMsgID();
        m_stHead.DstFE = iMsgPara.GetDstFE();
        s_stCSHead.SetCheckCode(ServerUtil.GetServiceCode(s_stCSHead.CheckNum_1, s_stCSHead.CheckNum_2));
        byte[] sendBuffer = new byte[SendBuffLen];
        int iSendLength = Encode(data, sendBuffer, 0);

        if (iSendLength < 0)
        {
            MsgErrorCode(iSendLength);
            return;
        }

        BeginSend(sendBuffer, iSendLength);
    }
    /// <summary>
    /// 发送平台类游戏数据
    /// </summary>
    /// <param name="SendBuf"></param>
    /// <param name="iSendLength"></param>
    /// <param name="msgID"></param>
    /// <param name="dstFE"></param>
    /// <param name="msgType"></param>
    /// <param name="roomID"></param>
    /// <param name="deskID"></param>
    public void SendPlatformGameData(byte[] SendBuf, int iSendLength, int msgID,short dstFE,short msgType,short roomID,short deskID)
    {
        m_stHead.SetSrcFE_ID((ushort)dstFE);
        m_stHead.SetSrcDstID((ushort)roomID, (ushort)deskID);
        SendData(SendBuf, iSendLength, msgID, dstFE, msgType);
    }

    /// <summary>
    ///  发送数据
    /// </summary>
    public void SendData(byte[] SendBuf, int iSendLength,int msgID, short dstFE,short msgType)
    {
        byte[] data =  DataParse.GetBytes(SendBuf, iSendLength);

        if(data == null)
        {
            Debuger.LogError("发送消息为空");
            return;
        }

        m_stHead.MsgType = (ushort)msgType;
        m_stHead.MsgID = msgID;
        m_stHead.DstFE = (ushort)dstFE;

        s_stCSHead.SetCheckCode(ServerUtil.GetServiceCode(s_stCSHead.CheckNum_1, s_stCSHead.CheckNum_2));

        byte[] sendBuffer = new byte[SendBuffLen];
        int encodedLength = Encode(data, sendBuffer, 0);
        if (encodedLength < 0)
        {
            MsgErrorCode(encodedLength);
            return;
        }

        BeginSend(sendBuffer, encodedLength);
    }

    /// <summary>
    /// 发送游戏数据
    /// </summary>
    public void SendGameData(byte[] SendBuf, int iSendLength,int mainId, int assistantID,short dstFE,short roomID,short deskID)
    {
        byte[] data = null;

        if (iSendLength == 0)
        {
            //空数据 避免下面空指针异常
            data = new byte[0];
        }
        else
        {
            data = DataParse.GetBytes(SendBuf, iSendLength);
        }
            

        if (data == null)
        {
            Debuger.LogError("发送消息为空");
            return;
        }

        m_stHead.SetDstFE_ID((ushort)dstFE);
        m_stHead.SetSrcDstID((ushort)roomID, (ushort)deskID);
        m_stHead.MsgType = 0;
        m_stHead.MsgID = dstFE * 100 + 10;

        s_stCSHead.SetCheckCode(ServerUtil.GetServiceCode(s_stCSHead.CheckNum_1, s_stCSHead.CheckNum_2));

        byte[] sendBuffer = new byte[SendBuffLen];
        int encodedLength = GameEncode(data, mainId, assistantID, sendBuffer, 0);//通过编码
        if (encodedLength < 0)
        {
            MsgErrorCode(encodedLength);
            return;
        }
        BeginSend(sendBuffer, encodedLength);
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    private void BeginSend(byte[] SendBuf, int iSendLength)
    {
        if(SendBuf == null || SendBuf.Length == 0 || iSendLength == 0 || socket == null)
        {
            Debuger.LogError("BeginSend 消息数据为空");
            return;
        }

        socket.SendMessage(SendBuf, iSendLength);
    }

    #region 编解码器

    /// <summary>
    /// 向服务器发送信息时对信息编码
    /// </summary>
    /// <param name="msgData">发送的信息</param>
    /// <param name="szBuffer">存储信息的字节数组</param>
    /// <param name="iStartLength">指针开始的位置</param>
    /// <returns>最后指针的位置</returns>
    /// 
    //将CCSHead,MsgHead,和msgData信息都写入一个字节数组中。
    private int Encode(byte[] msgData, byte[] szBuffer, int iStartLength)
    {
        if (msgData == null || msgData.Length == 0)
        {
            Debuger.LogError("发送消息错误");
            return -1;
        }

        short dataLength = (short)msgData.Length;

        short totalLength = (short)(s_stCSHead.GetLength() + m_stHead.GetLength() + dataLength);

        s_stCSHead.TotalLength = totalLength;//整条信息的长度

        int length = s_stCSHead.Encode(szBuffer, iStartLength); //对客户信息进行编码
        if (length < 0)
        {
            return -2;
        }

        iStartLength = length;
        length = m_stHead.Encode(szBuffer, iStartLength); //对大厅信息进行编码

        if (length < 0)
        {
            return -3;
        }

        iStartLength = length;

        Array.Copy(msgData, 0, szBuffer, iStartLength, dataLength);//拿到具体信息的长度
        iStartLength += dataLength;

        return iStartLength;
    }


    /// <summary>
    /// 解码服务器发送的信息头
    /// </summary>
    /// <param name="szBuffer">服务器发送的数据</param>
    /// <param name="iStartLength">指针开始的位置</param>
    /// <returns>最后指针的位置</returns>
    private int DecodeHead(byte[] szBuffer, int iStartLength)
    {
        int length = 0;
#if !NO_EXCEPTION
        try
        {
#endif
            if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
            {
                Debuger.Log("iStartLength error!  iStartLength:" + iStartLength);
                return -11;
            }
            length = s_stCSHead.Decode(szBuffer, iStartLength);
            if (length < 0)
            {
                return -12;
            }
            iStartLength = length;
            length = m_stHead.Decode(szBuffer, iStartLength);
            if (length < 0)
            {
                return -13;
            }
            iStartLength = length;

#if !NO_EXCEPTION
        }
        catch (Exception e)
        {
            Debuger.LogError("数据解析错误   msgID:" + m_stHead.MsgID + "   msgType:" + m_stHead.MsgType);
            Debuger.LogError("数据解析错误" + e.ToString());
            Debuger.Log(szBuffer);
            return -15; // a head that failed to decode must not be dispatched
        }
#endif
        return iStartLength;
    }

    /// <summary>
    /// 向服务器发送游戏数据编码
    /// </summary>
    /// <param name="mainMsg"></param>
    /// <param name="mainId"></param>
    /// <param name="assistantID"></param>
    /// <param name="szBuffer"></param>
    /// <param name="iStartLength"></param>
    /// <returns></returns>
    private int GameEncode(byte[] mainMsg, int mainId, int assistantID, byte[] szBuffer, int iStartLength)
    {
        if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
        {
            return -1;
        }
        if (s_stCSHead == null || m_stHead == null)
        {
            return -5;
        }
        NetMessageHead gameMsgHead = new NetMessageHead();

        int msgHeadLength = gameMsgHead.GetLength();
        int msgLength = 0;
        if (mainMsg != null)
        {
            msgLength = mainMsg.Length;
        }
        s_stCSHead.TotalLength = (short)(s_stCSHead.GetLength() + m_stHead.GetLength() + msgLength + msgHeadLength);

        int length = s_stCSHead.Encode(szBuffer, iStartLength); //对客户信息进行编码
        if (length <= 0)
        {
            return -3;
        }

        iStartLength = length;
        length = m_stHead.Encode(szBuffer, iStartLength); //对大厅信息进行编码

        if (length <= 0)
        {
            return -4;
        }

        iStartLength = length;

        gameMsgHead.dwMessageSize = (uint)(msgHeadLength + msgLength);
        gameMsgHead.dwMainID = (uint)mainId;
        gameMsgHead.dwAssistantID = (uint)assistantID;

        length = gameMsgHead.Encode(szBuffer, iStartLength); //对游戏包头信息进行编码

        if (length <= 0)
        {
            return -16;
        }

        iStartLength = length;

        if (0 < msgLength)
        {
            Array.Copy(mainMsg, 0, szBuffer, iStartLength, msgLength);
            iStartLength += msgLength;
        }

        return iStartLength;
    }

    /// <summary>
    /// 服务器发送的游戏数据解码
    /// </summary>
    /// <param name="szBuffer"></param>
    /// <param name="iStartLength"></param>
    /// <returns></returns>
    private int GameDecode(byte[] szBuffer, int iStartLength)
    {
        NetMessageHead gameMsgHead = new NetMessageHead();
        int length = gameMsgHead.Decode(szBuffer, iStartLength);
        if (length < 0)
        {
            return -16;
        }
        iStartLength = length;
        length = szBuffer.Length - iStartLength;
        if (length < 0)
        {
            return -16;
        }
        byte[] subMsg = new byte[length];
        System.Array.Copy(szBuffer, iStartLength, subMsg, 0, length);
        iStartLength += length;

        //------------ 游戏和大厅ＩＤ检查
        //lua 切换游戏ID
        LuaHelperUtil.GetConfigInfoManager().GameIDChange(m_stHead.SrcFE);

        if (subMsg.Length != 0)
        {
            GlobalDispatcher.GetInstance().DispatchEvent("GameNetDispatchData", gameMsgHead, subMsg,subMsg[0]);
        }
        else
        {
            GlobalDispatcher.GetInstance().DispatchEvent("GameNetDispatchData", gameMsgHead, subMsg, 0);
        }
        
        return iStartLength;
    }

    /// <summary>
    /// 客户端解析服务器发送消息解码(总入口)
    /// </summary>
    /// <param name="szBuffer"></param>
    private void HandleData(byte[] szBuffer)
    {
        if (!socket.IsConnect())
        {
            return;
        }
        int iStartLength = DecodeHead(szBuffer, 0);
        if (iStartLength < 0)
        {
            MsgErrorCode(iStartLength);
            return;
        }
        NetDispatchData(szBuffer, iStartLength); //分发数据
    }

    /// <summary>
    /// 收到数据整理派发（客户端分发服务器返回来的消息总入口）
    /// </summary>
    /// <param name="szBuffer"></param>
    /// <param name="iStartLength"></param>
    private void NetDispatchData(byte[] szBuffer, int iStartLength)
    {
#if !NO_EXCEPTION

        try{ 
#endif
            if (IsGameMessage(m_stHead.SrcFE, m_stHead.MsgID))
            {
                if (clientType == GMClientType.Broadcast)
                {
                    GlobalDispatcher.GetInstance().DispatchEvent("ReceiveBroadcastServerMessage");
                }
                else
                {
                    GlobalDispatcher.GetInstance().DispatchEvent("ReceiveServerMessage"); // 隐藏缓冲界面
                }
                int ret = GameDecode(szBuffer, iStartLength);  //解码游戏服务器回发的消息
                MsgErrorCode(ret);
            }
            else
            {
                if (clientType == GMClientType.Broadcast)
                {
                    GlobalDispatcher.GetInstance().DispatchEvent("ReceiveBroadcastServerMessage");
                }
                else
                {
                    GlobalDispatcher.GetInstance().DispatchEvent("ReceiveServerMessage"); // 隐藏缓冲界面
                }

                int realMsgID = m_stHead.MsgID;
                if (IsPlatformGameMessage((ushort)(m_stHead.MsgID / 100)))
                {
                    realMsgID = m_stHead.MsgID % 100; // 子游戏也会返回10101,10401这种消息
                }
                byte[] buffer = new byte[szBuffer.Length - iStartLength];
                Array.Copy(szBuffer, iStartLength, buffer, 0, buffer.Length);

                GlobalDispatcher.GetInstance().DispatchEvent("HallNetDispatchData", realMsgID, buffer);
                
                if(clientType == GMClientType.Hall)
                {
                    // 通用消息接收 通过消息ID注册
                    IMsgPara mpara = LuaHelperUtil.GetServerManager().GetIMsgPara(realMsgID);
                    if (mpara == null)
                    {
                        return;
                    }

                    if (mpara.Decode(szBuffer, iStartLength) == -1)
                    {
                        Debuger.LogError("消息解码异常");
                        return;
                    }
                    LuaHelperUtil.GetServerManager().ExecuteMessage(realMsgID, mpara);
                }
            }

#if !NO_EXCEPTION
        }
        catch (Exception e)
        {
            Debuger.LogError("NetDispatchData 数据解析错误   msgID:" + m_stHead.MsgID + "   msgType:" + m_stHead.MsgType);
            Debuger.LogError("NetDispatchData 数据解析错误" + e.ToString());
            Debuger.Log(szBuffer);
        }
#endif

    }

    /// <summary>
    /// 判断该消息是否为游戏消息(平台类的游戏)
    /// </summary>
    /// <returns></returns>
    bool IsGameMessage(ushort srcFE,int m_sMsgID)
    {
        bool isGameMsgID = false;

        if (m_stHead.MsgID % 100 == 10)
        {
            isGameMsgID = true;
        }

        return isGameMsgID && IsPlatformGameMessage(srcFE);
    }
    
    //判断该源ＦＥＩＤ是不是游戏ＦＥＩＤ(平台类的游戏)
    bool IsPlatformGameMessage(ushort srcFE)
    {
        //通过属性判断是不是游戏的通信服务器
        return LuaHelperUtil.GetConfigInfoManager().GameIDChange(srcFE) != 0;
    }

    #endregion

    #region  messageError

    void MsgErrorCode(int iErrorCode)
    {
        switch (iErrorCode)
        {
            case -1:
                Debuger.LogError("msg encode :szBuff 或者 iStartLength 异常");
                break;
            case -2:
                Debuger.LogError("msg encode : ccshead 编码失败");
                break;
            case -3:
                Debuger.LogError("msg encode : msgHead 编码失败");
                break;
            case -4:
                Debuger.LogError("msg encode : msg 编码失败");
                break;
            case -5:
                Debuger.LogError("msg encode : 消息头为空");
                break;
            case -11:
                Debuger.LogError("msg decode :szBuff 或者 iStartLength 异常");
                break;
            case -12:
                Debuger.LogError("msg decode :ccshead 解码失败");
                break;
            case -13:
                Debuger.LogError("msg decode :msgHead 解码失败");
                break;
            case -14:
                Debuger.LogError("msg decode :msg 类型为空");
                break;
            case -15:
                Debuger.LogError("msg decode :msg 解码失败");
                break;
            case -16:
                Debuger.LogError("msg gamedecode :gamemsg 解码失败 数据长度不对");
                break;
            case -6:
            case -7:
            case -8:
            case -9:
            case -10:
            default:
                break;
        }
    }

    #endregion

    #region 编码
    /// <summary>
    /// 将 发送的消息编码
    /// </summary>
    private byte[] EncodeMsgPara(IMsgPara iMsgPara)
    {
        if (iMsgPara == null)
        {
            return null;
        }

        byte[] buffer = new byte[2048];
        int startLength = 0;

        int length = iMsgPara.Encode(buffer, startLength);
        if (length < 0)
        {
            Debuger.LogError("大厅消息编码失败");
            return null;
        }

        byte[] msgBuffer = new byte[length];
        Array.Copy(buffer, 0, msgBuffer, 0, msgBuffer.Length);

        return msgBuffer;
    }


    #endregion
}
