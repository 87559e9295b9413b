using System;

/// <summary>
/// 消息参数接口: a message body with its header fields and its binary form.
/// </summary>
public interface IMsgPara
{
    short GetMsgType();

    int GetMsgID();

    byte GetDstFE();

    /// <summary>
    /// Writes the body at iStartLength and returns the offset past it, or -1 on failure.
    /// </summary>
    int Encode(byte[] szBuffer, int iStartLength);

    /// <summary>
    /// Reads the body at iStartLength and returns the offset past it, or -1 on failure.
    /// </summary>
    int Decode(byte[] szBuffer, int iStartLength);
}
