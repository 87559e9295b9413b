using UnityEngine;

public class RequestWebCacheVersionData
{
    /// <summary>
    /// 大厅资源包名字
    /// </summary>
    public string Name_Hall;

    /// <summary>
    /// 正在访问的游戏
    /// </summary>
    public int GameID;

    /// <summary>
    /// Agent ID sent with the version request.
    /// </summary>
    public int AgentID;

    /// <summary>
    /// 从本地获得的热更版本号
    /// </summary>
    public int HallVersion;

    /// <summary>
    /// 是否是加载 具体游戏资源压缩包 的本地地址
    /// </summary>
    public bool IsDirectDownload;

    /// <summary>
    /// Language folder key, as used by GetLanguagePath without the slash.
    /// </summary>
    public string LanguageKey;
}
