/// <summary>
/// 服务器实体FE, the destination written in CMsgHead.DstFE (as a byte through Convert.ToByte).
/// </summary>
public enum E_EntityFE
{
    FE_OPENLOGIN_SERVER = 11,       //登录服务器 (its messages are 11xx, e.g. MSG_ID_SC_USER_INFO 1136)
}
