/*
 * Describes one extraction job: the game ID, its state, the files to extract keyed by string, and
 * success and fail callbacks. The constructor sets game ID -1, state NORMAL and an empty file map.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 把本地压缩包 解压出来
/// </summary>
public class ExtractResInfo
{
    /// <summary>
    /// 游戏ID
    /// </summary>
    public int GameID;

    //解压时的任务状态
    public AppUpdateState ExtractState;

    //压缩包中需要解压的对应的 AB包 文件信息
    public Dictionary<string, ExtractFileData> FileInfoDict;

    public System.Action<int> SuccessFunc;
    public System.Action<int, int> FailFunc;

    public ExtractResInfo()
    {
        GameID = -1;
        ExtractState = AppUpdateState.NORMAL;

        FileInfoDict = new Dictionary<string, ExtractFileData>();
    }
}
