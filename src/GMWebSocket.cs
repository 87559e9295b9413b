/*
 * Carries the same length-prefixed packets over a BestHTTP WebSocket. Connect drops any earlier
 * socket, clears the buffer, builds a WebSocket for Address_WebSocket, attaches handlers and opens
 * it; OnOpen reports success through connectCallback. Each binary frame is appended to readBuff
 * and split by DismantleData, so a packet may span frames and a frame may hold several packets.
 * Text frames are only logged, and close or error detaches every handler.
 */
using System;
using System.Net.Sockets;
using BestHTTP.WebSocket;
using UnityEngine;

public class GMWebSocket : GMSocketBase
{
    private WebSocket webSocket;//Socket对象

    public GMWebSocket()
    {
        BUFF_SIZE = 1024 * 80;
        msgMinLen = 52;  //就是客户端发送信息最小的缓冲包的大小（52位）这个值是CcsHead值的长度, CcsHead加上 MsgHead 就是空的信息了
        msgLenOffsetPos = 0;
        msgLenType = 1;  //ushort类型的数据
        readBuff = new byte[BUFF_SIZE]; //数据的内存池
    }

    /// <summary>
    /// 连接服务器
    /// </summary>
    /// <param name="addressInfo">服务器地址</param>
    public override void Connect(ServerAddressInfo addressInfo)
    {
        try
        {
            Close(); // a socket still open from an earlier Connect would go on appending its frames to readBuff
            ClearSocketCache(); //数据缓冲池清空
            // Opening is asynchronous; IsConnect stays false until the library reports the socket
            // open.
            webSocket = new WebSocket(new Uri(addressInfo.Address_WebSocket));//WebSocket对象初始化
            InitHandle();//websocket的回调函数处理
            webSocket.Open(); //创建WebSocket实例后调用Open方法
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + "服务器连接失败: " + ex.Message);
        }
    }

    //websocket的回调函数处理
    private void InitHandle()
    {
        //移除
        RemoveHandle(); //先移除原来的监听函数
        // Old handlers were just removed, so reattaching never leaves a method subscribed twice.
        webSocket.OnOpen += OnOpen;
        webSocket.OnMessage += OnMessageRecv;
        webSocket.OnBinary += OnBinaryRecv;
        webSocket.OnClosed += OnClosed;
        webSocket.OnError += OnError;
    }

    private void RemoveHandle()
    {
        if (webSocket == null)
        {
            return;
        }
        // Assigning null drops every subscriber of each event at once, not only this class's
        // methods.
        webSocket.OnOpen = null;
        webSocket.OnMessage = null;
        webSocket.OnBinary = null;
        webSocket.OnClosed = null;
        webSocket.OnError = null;
    }


    #region 连接回调
    //websocket的回调函数处理
    private void OnOpen(WebSocket ws)
    {
        Debuger.Log(socketName + " OnOpen");
        if (connectCallback != null)
        {
            // The only signal that the connection is up; GMClientConnection uses it to notify the
            // server manager.
            connectCallback();
        }
    }

    //websocket的回调函数处理
    private void OnMessageRecv(WebSocket ws, string message)
    {
        Debuger.Log(socketName + " OnMessageRecv: msg = " + message);
    }

    //websocket的回调函数处理
    //收到的数据只要小于　BUFF_SIZE(80*1024=81920)  都会进来
    private void OnBinaryRecv(WebSocket ws, byte[] data)
    {
        try
        {
            int count = data.Length;
            if (count <= 0)
            {
                Debuger.LogError(socketName + " OnBinaryRecv  接收到的数据小于等于0");
                return;
            }

            // A frame that does not fit after the buffered bytes is dropped whole, leaving earlier
            // data intact: with BUFF_SIZE 81920, 81000 buffered bytes plus a 1000-byte frame is
            // rejected.
            if (buffCount + count > BUFF_SIZE)
            {
                Debuger.LogError(socketName + " 数据异常  buffCount + count == " + (buffCount + count) + "  BUFF_SIZE == " + BUFF_SIZE);
                return;
            }
            // Unlike the TCP path, where the socket writes straight into readBuff, the frame
            // arrives in its own array and must be appended here.
            System.Array.Copy(data, 0, readBuff, buffCount, count);
            buffCount += count;

            //通知接收完数据
            if (receiveCallback != null)
            {
                receiveCallback();
            }

            DismantleData();
        }
        catch (Exception e)
        {
            Debuger.Log(socketName + " network recreive data erroe " + e.ToString());
        }
        
    }

    //websocket的回调函数处理．当WebSocket实例得出结论，需要关闭连接时被调用
    private void OnClosed(WebSocket ws, UInt16 code, string message)
    {
        Debuger.Log(socketName + " OnClosed: code=" + code + ",  msg=" + message);
        //清理掉引用,以便GC清理对象.
        RemoveHandle();
    }

    //websocket的回调函数处理
    private void OnError(WebSocket ws, Exception ex)
    {
        Debuger.LogError(socketName + " OnError: error occured:" + (ex != null ? ex.Message : "Unknown Error ") + "  socketName:" + socketName);
        RemoveHandle();
    }
    #endregion

    /// <summary>
    /// 发送消息
    /// </summary>
    ///<param name="buffData">byte[]缓冲池，里面是发送的消息</param> 
    ///<param name="msgLength">发送消息的实际长度</param>
    public override void SendMsg(byte[] buffData,int msgLength)
    {
        try
        {
            // Sends only the first msgLength bytes of buffData as one binary frame, so the unused
            // tail of the caller's buffer is not transmitted.
            webSocket.Send(buffData, 0, (ulong)msgLength);

            if (sendCallback != null)
            {
                sendCallback();
            }
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + " 发送消息失败: " + ex.Message);
        }
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public override bool Close()
    {
        try
        {
            if (webSocket != null)
            {
                RemoveHandle(); // the closed socket's late OnClosed would otherwise strip the next socket's handlers
                webSocket.Close();
            }
            // Cleared on both paths, so IsConnect reports false afterwards even if Close threw.
            webSocket = null;
            return true;
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + " 关闭失败: " + ex.Message);
            webSocket = null;
            return false;
        }
    }

    public override bool IsConnect()
    {
        if (webSocket == null)
        {
            return false;
        }

        return webSocket.IsOpen;
    }
}
