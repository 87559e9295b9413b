/*
 * Holds account login details and binds message IDs to a parameter type and a handler. RegMessage
 * builds a fresh parameter object on each read and passes it to the handler, logging when either
 * part is missing.
 */
#region Http常规消息

using System;

public class LoginInfo
{
   public string LoginName;
   public string Password;
   public E_ACCOUNT_TYPE LoginType;
   public int nLoginType;
   public string NickName;

    /// <summary>
    /// nLoginType keeps the numeric copy of type, which serializers handle more simply than an
    /// enum.
    /// </summary>
    public void Init(string loginName, string password, E_ACCOUNT_TYPE type, string nickName)
    {
        LoginName = loginName;
        Password = password;
        LoginType = type;
        nLoginType = (int)type;
        NickName = nickName;
    }
}
#endregion Http常规消息






[Serializable]
public class RegMessage
{
    public int mMsgID;
    public Type mIMsgPara;
    public Action<IMsgPara> mMessageHandle;

    /// <summary>
    /// Each read builds a new instance through the type's parameterless constructor; a type that
    /// does not implement IMsgPara yields null from the as cast.
    /// </summary>
    public IMsgPara GetIMsgPara
	{
        get
        {

            if (mIMsgPara == null)
            {
                Debuger.LogError("消息类型为空 消息ID ： " + mMsgID);
                return null;
            }
            return Activator.CreateInstance(mIMsgPara) as IMsgPara;
        }
	}

    public void ExcuteMessage(IMsgPara msgpara)
    {
        if (mMessageHandle != null )
        {
            mMessageHandle(msgpara);
            return;
        }

        Debuger.LogError("消息处理函数为空 消息ID ： " + mMsgID);
    }
}
