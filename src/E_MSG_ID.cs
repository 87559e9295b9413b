/// <summary>
/// 消息ID (old login protocol). A platform message ID is its entity FE * 100 + a sub ID:
/// 1136 belongs to E_EntityFE.FE_OPENLOGIN_SERVER (11).
/// </summary>
public enum E_MSG_ID
{
    MSG_ID_SC_USER_INFO = 1136,     //登录返回用户信息 (ServerManager registers it)
}
