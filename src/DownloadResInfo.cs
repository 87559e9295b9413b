using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 需要本地检查Md5 并下载服务器上的 AB包
/// </summary>
public class DownloadResInfo
{
    /// <summary>
    /// 游戏ID
    /// </summary>
    public int GameID;

    /// <summary>
    /// 热更版本号
    /// </summary>
    public int HallVersion;

    /// <summary>
    /// 下载 服务器的资源 还是 本地的增量资源
    /// </summary>
    public bool IsServerRes;

    /// <summary>
    /// 是否进行增量更新
    /// </summary>
    public bool IsIncrementUpdate;

    //更新时的任务状态
    public AppUpdateState UpdateState;

    //需要检查Md5、并在有需要时进行下载的 AB包 资源
    public Dictionary<string, ABFileMD5Data> ResInfoDict;

    /// <summary>
    /// Called when the task ends. The meaning of each argument is set by the caller.
    /// </summary>
    public System.Action<int, bool> SuccessFunc;
    public System.Action<int, bool, int> FailFunc;

    public DownloadResInfo()
    {
        // A GameID of -1 means no game is set; 0 is the hall, as in PathDefine.
        GameID = -1;
        HallVersion = 0;
        // The default is server resources with a full, non-incremental update.
        IsServerRes = true;
        IsIncrementUpdate = false;
        UpdateState = AppUpdateState.NORMAL;

        ResInfoDict = new Dictionary<string, ABFileMD5Data>();
    }
}
