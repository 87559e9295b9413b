/// <summary>
/// 客户端连接类型. ServerManager names its game-server connection Game, while GMClientConnection
/// tests Hall for that same connection (connect callback, message registry): one value, two names.
/// </summary>
public enum GMClientType
{
    Game = 0,           //游戏服务器(大厅)
    Hall = Game,
    Broadcast = 1,      //广播服务器
}
