/*
 * Carries the length-prefixed packet stream over a plain TCP socket using the Begin/End async
 * pattern. Connect drops any earlier socket and starts a connect. ConnectCb arms the first
 * receive. ReceiveCb then grows the shared readBuff from GMSocketBase, lets DismantleData cut out
 * whole packets and re-arms itself. Sends are blocking and reach SendMsg through the base class's
 * SendMessage.
 */
using System;
using System.Net;
using UnityEngine;
using System.Net.Sockets;

public class GMSocket : GMSocketBase
{
    private Socket socket;
    private IPEndPoint ipEndPoint;

    public GMSocket()
    {
        BUFF_SIZE = 1024 * 80;
        msgMinLen = 52;  //就是客户端发送信息最小的缓冲包的大小（52位）这个值是CcsHead值的长度, CcsHead加上 MsgHead 就是空的信息了
        msgLenOffsetPos = 0;
        msgLenType = 1;  //ushort类型的数据
        readBuff = new byte[BUFF_SIZE]; //数据的内存池
    }

    //连接
    public override void Connect(ServerAddressInfo addressInfo)
    {
        try
        {
            Close(); // a socket still open from an earlier Connect would otherwise stay connected
            // The socket's address family has to agree with IP_Address, so IsIPv4 decides between
            // an IPv6 and an IPv4 TCP socket.
            if (!addressInfo.IsIPv4)  //如果不是纯ipv4的ip
            {
                socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);// 建立连接
            }
            else
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);// 建立连接
            }
            ipEndPoint = new IPEndPoint(addressInfo.IP_Address, addressInfo.Port);//连接指定的ip和端口
            // Emptied before the connect starts so bytes left from the last connection are never
            // prefixed to this one's first packet.
            ClearSocketCache();//每次连接都是全新的内存池
            // Returns at once; the result arrives in ConnectCb on a callback thread, so later
            // connect errors are caught there, not here.
            socket.BeginConnect(ipEndPoint, ConnectCb, null);
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + "服务器连接失败: " + ex.Message);
        }
    }

    #region 回调
    //连接回调
    private void ConnectCb(IAsyncResult ar)
    {
        // The receive is armed before connectCallback runs, writing into the free tail of readBuff
        // after buffCount and passing the socket as state for ReceiveCb's check.
        try
        {
            // EndConnect throws if the connect failed; the failure is logged, receiving never
            // starts and connectCallback is not called.
            socket.EndConnect(ar);  //必须是使用了BeginConnect方法才能调用

            //开始接收数据
            socket.BeginReceive(readBuff, buffCount, readBuff.Length - buffCount, SocketFlags.None, ReceiveCb, socket);

            //通知连接上
            if (connectCallback != null)
            {
                connectCallback();
            }
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + "服务器连接失败: " + ex.Message);
        }
    }

    //接收回调
    private void ReceiveCb(IAsyncResult ar)
    {
        try
        {
            if (socket == null || ar.AsyncState != socket) // a closed socket's late callback must not end a receive on its successor
            {
                return; //为空防止空指针异常
            }
            // EndReceive has already placed count bytes in readBuff at buffCount, so only the
            // counter moves below.
            int count = socket.EndReceive(ar); //获取刚收到数据的长度
            // Zero means the peer closed the stream; returning without BeginReceive ends reading
            // on this socket.
            if (count <= 0)
            {
                Debuger.LogError(socketName + " ReceiveCb  接收到的数据小于等于0");
                return;
            }

            if(buffCount +count > BUFF_SIZE)
            {
                Debuger.LogError(socketName + " 数据异常  buffCount + count == " + (buffCount + count) + "  BUFF_SIZE == " + BUFF_SIZE);
                return;
            }
            //收到数据后添加到缓冲池
            buffCount += count;

            //通知接收完数据
            if (receiveCallback != null)
            {
                receiveCallback();
            }

            // A partial packet left at the front by DismantleData is completed by the next
            // receive, which appends at the new buffCount.
            DismantleData();//拆包
            socket.BeginReceive(readBuff, buffCount, readBuff.Length - buffCount, SocketFlags.None, ReceiveCb, socket); //重复挂起
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + " 接收数据异常: " + ex.Message);
        }
    }
    #endregion

    #region 发送消息
    public override void SendMsg(byte[] buffData,int msgLength)
    {
        try
        {
            // Blocking send of the first msgLength bytes; the base class's lock is held around
            // this call.
            if (socket.Send(buffData, msgLength, SocketFlags.None) == 0)
            {
                Debuger.LogError(socketName + " 服务器断开连接");
            }

            //发送回调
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
    #endregion

    public override bool IsConnect()
    {
        if (socket == null)
        {
            return false;
        }

        // Connected reflects the last I/O operation, so it can stay true after the peer drops
        // until a send or receive fails.
        return socket.Connected;
    }

    public override bool Close()//关闭连接
    {
        try
        {
            if (socket != null)
            {
                if (socket.Connected) // Shutdown throws on a socket whose connect failed or is still pending
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
                socket.Close();
            }
            socket = null;
            return true;
        }
        catch (Exception ex)
        {
            Debuger.LogError(socketName + " 关闭失败: " + ex.Message);
            socket = null;
            return false;
        }
        
    }
}
