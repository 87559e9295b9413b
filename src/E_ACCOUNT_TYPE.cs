/// <summary>
/// 登录账号类型. The int value goes to the server as CReqOpenLoginMsgPara.m_unType.
/// </summary>
public enum E_ACCOUNT_TYPE
{
    /// <summary>
    /// Sent to the server as an int, so each existing value must keep its number, and client and
    /// server must agree on every one.
    /// </summary>
    E_ACCOUNT_TYPE_NORMAL = 0,                                   //正常登录
    E_ACCOUNT_TYPE_AUTO = 1,                                     //自动登录
    E_ACCOUNT_TYPE_THIRD_WEIXIN = 2,                             //微信登录

    E_ACCOUNT_TYPE_NORMAL_WITH_INVITE_CODE = 3,                  //正常登录 推荐码来自分享页面
    E_ACCOUNT_TYPE_AUTO_WITH_INVITE_CODE = 4,                    //自动登录 推荐码来自分享页面
    E_ACCOUNT_TYPE_THIRD_WEIXIN_WITH_INVITE_CODE = 5,            //微信登录 推荐码来自分享页面

    E_ACCOUNT_TYPE_AUTO_WITH_BIND_ID = 6,                        //自动登录 绑定代理关系
    E_ACCOUNT_TYPE_THIRD_WEIXIN_WITH_BIND_ID = 7,                //微信登录 绑定代理关系

    E_ACCOUNT_TYPE_AUTO_WITH_BIND_ID_NOT_FOLLOW_AGENT = 8,       //自动登录 绑定代理关系，但是玩家不跟随代理
    E_ACCOUNT_TYPE_THIRD_WEIXIN_WITH_BIND_ID_NOT_FOLLOW_AGENT = 9,//微信登录 绑定代理关系，但是玩家不跟随代理

    E_ACCOUNT_TYPE_API_NORMAL_WITH_PROMOTER_ID = 10,             //API 正常登录 参数中带推广员ID
    E_ACCOUNT_TYPE_API_AUTO_WITH_PROMOTER_ID = 11,               //API 自动登录 参数中带推广员ID
    E_ACCOUNT_TYPE_API_THIRD_WEIXIN_WITH_PROMOTER_ID = 12,       //API 微信登录 参数中带推广员ID
}
