/// <summary>
/// 消息类型, sent in CMsgHead.MsgType.
/// </summary>
public enum E_MSG_TYPE
{
    Request = 0,
    Response = 1,
}
