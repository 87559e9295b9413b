using System;
using System.Net;
using UnityEngine;

/// <summary>
/// Holds the receive buffer and length-prefixed framing shared by the TCP and WebSocket transports.
/// A subclass sets BUFF_SIZE, msgMinLen, the length field's offset and type, and allocates
/// readBuff. Received bytes are appended at buffCount, then DismantleData cuts complete packets off
/// the front and hands each to msgHandleCallback. SendMessage is the public send entry and defers
/// the write to the subclass's SendMsg.
/// </summary>
public class GMSocketBase{
    protected int BUFF_SIZE;
    protected byte[] readBuff;
    protected int buffCount = 0;  //接受数据缓存区的大小，字节为单位
    protected int msgMinLen; //消息的最小长度
    protected int msgLenOffsetPos; //消息的长度位置
    /// <summary>
    /// Any value other than 1, 2 or 3 makes GetMsgLength return 0, which DismantleData treats as
    /// corrupt data.
    /// </summary>
    protected int msgLenType; //消息长度类型  1 ushort  2  int  3 long

    public string socketName = "";
    public Action connectCallback;
    public Action receiveCallback;
    public Action sendCallback;
    public Action<byte[]> msgHandleCallback;

    private object lockObject = new object();

    public virtual void Connect(ServerAddressInfo addressInfo) { }

    public virtual bool Close() { return false; }

    public virtual void SendMsg(byte[] buffData, int msgLength) { }

    public virtual bool IsConnect() { return false; }

    /// <summary>
    /// 发送消息
    /// </summary>
    ///<param name="sendBuff">byte[]缓冲池，里面是发送的消息</param> 
    ///<param name="msgLength">发送消息的实际长度</param>
    public void SendMessage(byte[] sendBuff,int msgLength)
    {
        // Serializes callers so packets from different threads never interleave; an exception is
        // logged and rethrown to the caller.
        lock (lockObject)
        {
            try
            {
                if (!IsConnect())
                {
                    Debuger.LogError(socketName + " 未连接，不可以发消息");
                    return;
                }
                if (sendBuff == null || msgLength < 0 || msgLength > sendBuff.Length)
                {
                    Debuger.LogError(socketName + " 发送内容有问题");
                    return;
                }

                SendMsg(sendBuff, msgLength);
            }
            catch (Exception ex)
            {
                Debuger.LogError(socketName + " 发送消息异常: " + ex.Message);
                throw;
            }
        }
    }

    #region 缓冲池清理、拆包
    /// <summary>
    /// 清空缓冲池
    /// </summary>
    protected void ClearSocketCache()
    {
        buffCount = 0;
        if (readBuff != null)
        {
            Array.Clear(readBuff, 0, readBuff.Length); //将该区域的第0个到最后的内容都给清空
        }
    }

    /// <summary>
    /// 拆包处理
    /// 一个完整数据包的结构：数据包长度＋数据内容 。
    /// 数据包长度按 msgLenType 从 msgLenOffsetPos 处读取。
    /// </summary>
    protected void DismantleData() {
        // Fewer than msgMinLen bytes cannot hold a full header, so the length field is not read
        // yet.
        if (buffCount < msgMinLen)
        {
            return; //当缓存池里面数据长度小于了头的最小长度，那么说明还没收到实际的数据
        }

        //拿到头部得数据，判断当前缓存池是不是收到了一整条消息
        int length = GetMsgLength();
        // The length counts the whole packet, header included, since that many bytes are copied
        // from offset 0. Example: buffCount 130 and length 60 copy bytes 0 to 59, shift the other
        // 70 to the front and leave buffCount at 70.
        if (buffCount < length)
        {
            return;  //说明还没有收到一整条数据
        }
        // A zero or negative length means the stream is out of step, so every buffered byte is
        // discarded.
        if (length <= 0 || length > BUFF_SIZE)
        {
            Debuger.LogError(socketName + " 数据异常  length == " + length + "  BUFF_SIZE == " + BUFF_SIZE);
            ClearSocketCache();
            return;
        }
        byte[] msg = new byte[length];  //根据长度创建一个byte的数组
        Array.Copy(readBuff, msg, length); //copy数据　　整个大的数据包括头部和体部

        //消息体的移动
        int count = buffCount - length; //包长去掉已经取走的一份还剩多少数据
        if (count > 0)
        {
            Array.Copy(readBuff, length, readBuff, 0, count);  //把数据往左边移位
        }

        buffCount = count;

        #region 分发解码数据
        //派发解码数据
        if (msgHandleCallback != null)
        {
            // Runs on the receiving thread; GMClientConnection's handler only enqueues under a
            // lock for OnUpdate to decode.
            msgHandleCallback(msg);
        }
        #endregion

        if (buffCount > 0)//还有可能多余
        {
            // Peels off each complete packet already buffered; a trailing partial packet stops at
            // the checks above and waits for more bytes.
            DismantleData();  //这一步是递归的
        }
    }

    /// <summary>
    /// 获取消息的长度
    /// </summary>
    /// <returns></returns>
    private int GetMsgLength()
    {
        int length = 0;
        if (msgLenType == 1)
        {
            length = DataParse.NetworkToHostOrderToUInt16(readBuff, msgLenOffsetPos);
        }
        else if (msgLenType == 2)
        {
            // Types 2 and 3 convert with IPAddress.NetworkToHostOrder, so their length field is
            // big-endian.
            length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(readBuff, msgLenOffsetPos));
        }
        else if (msgLenType == 3)
        {
            length = (int)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(readBuff, msgLenOffsetPos));
        }
        else
        {
            Debuger.LogError(socketName + " 未处理解析消息的长度类型");
        }

        return length;
    }
    #endregion
}
