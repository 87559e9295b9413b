/*
 * Runs game resource downloads one request at a time from a queue, and inside a request fetches
 * the files that still need it in batches of up to BranchDownloadCount. AddDownloadResInfo
 * enqueues and starts the chain, BeginDownloadResInfo checks files already on disk by MD5 and sums
 * the bytes still needed, and BranchDownloadResInfo starts one batch through DownLoadFile.
 * OnSuccess_DownloadResInfo then tracks per-file progress, verifies each finished file's MD5,
 * starts the next batch and detects completion. Completion, failure and stopping all end in
 * ExecuteNextDownloadResInfo, so the queue keeps moving after any outcome, and separate methods
 * fetch a hall executable or APK and hand it to the platform.
 */
using System;
using System.IO;
using System.Collections.Generic;
using myWebDownLoad;
using UnityEngine;

/// <summary>
/// 游戏热更下载(并行数量限制)
/// </summary>
public class DownloadManager : Manager
{
    /// <summary>
    /// Requests waiting their turn; only the one held in m_DownloadResInfo is active, and every
    /// callback below reads that field rather than an argument.
    /// </summary>
    private Queue<DownloadResInfo> m_AllDownloadResInfo = new Queue<DownloadResInfo>();//当前总共下载的队列

    private DownloadResInfo m_DownloadResInfo; //当前正在下载的游戏资源

    /// <summary>
    /// True from the first enqueue until ExecuteNextDownloadResInfo finds the queue empty; while
    /// true, AddDownloadResInfo only enqueues.
    /// </summary>
    private bool m_IsStartDownloadResInfo;  //当前是否开启队列

    /// <summary>
    /// Game IDs stopped before their request became active; each entry skips one matching request
    /// when it is dequeued.
    /// </summary>
    private List<int> m_CancelDownLoadGameIDList = new List<int>();//要取消下载的游戏资源

    private Dictionary<string, long> currentProgressDict = new Dictionary<string, long>();//当前资源的下载进度 key为下载资源的路径 value为已下载的大小


    /// <summary>
    /// Keyed by the download path returned from GetServicePath, so OnSuccess_DownloadResInfo can
    /// look up a finished file's size, SourcePath and expected MD5 from the path alone.
    /// </summary>
    private Dictionary<string, ABFileMD5Data> allResSizeDict = new Dictionary<string, ABFileMD5Data>(); //下载资源对应的文件信息 key为下载资源的路径

    private int BranchDownloadCount = 5; //最大下载资源的数量

    private long currentProgress; // 当前资源下载的总进度

    private long totalProgress;// 资源的总下载量

    public override void StartUp(Action cb)
    {
        base.StartUp(cb);
    }

    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);
    }

    /// <summary>
    /// 添加游戏资源下载
    /// </summary>
    public void AddDownloadResInfo(DownloadResInfo resInfo)
    {
        m_AllDownloadResInfo.Enqueue(resInfo);

        // Only an add made while idle starts the chain; later adds wait until the running request
        // finishes, fails or is stopped.
        if (!m_IsStartDownloadResInfo)
        {
            m_IsStartDownloadResInfo = true;
            ExecuteNextDownloadResInfo();
        }
    }

    /// <summary>
    /// 执行下一个下载资源下载
    /// </summary>
    private void ExecuteNextDownloadResInfo()
    {
        if (m_AllDownloadResInfo.Count <= 0)
        {
            Debuger.Log("--- 当前队列不存在要下载的资源");
            m_IsStartDownloadResInfo = false;
            return;
        }
        // A matching cancel entry is removed once, so cancelling a game once skips one queued
        // request for it, and the recursion then tries the next request.
        m_DownloadResInfo = m_AllDownloadResInfo.Dequeue();
        if (m_CancelDownLoadGameIDList.Contains(m_DownloadResInfo.GameID))
        {
            m_CancelDownLoadGameIDList.Remove(m_DownloadResInfo.GameID);
            ExecuteNextDownloadResInfo();
        }
        else
        {
            BeginDownloadResInfo(m_DownloadResInfo);
        }
    }

    /// <summary>
    /// 开始下载资源
    /// </summary>
    private void BeginDownloadResInfo(DownloadResInfo resInfo)
    {
        Debuger.Log("--- 开始下载资源： GameID == " + resInfo.GameID + "   HallVersion == " + resInfo.HallVersion + "   IsServerRes == " + resInfo.IsServerRes + "   IsIncrementUpdate == " + resInfo.IsIncrementUpdate);

        //赋值当前状态下载前为正常状态  下载过程中的状态进行赋值 用于判断是否完整下载
        resInfo.UpdateState = AppUpdateState.NORMAL;

        //赋值进度下载
        currentProgressDict.Clear();
        // Progress state belongs to a single request, so it is reset here before the new totals
        // are built.
        allResSizeDict.Clear();
        totalProgress = 0;

        string gameNamePath = PathDefine.GetGameNamePath(resInfo.GameID);

        // Full downloads go to the download folder and incremental updates write into the asset
        // bundle folder; BranchDownloadResInfo and OnSuccess_DownloadResInfo repeat this choice
        // and must stay in step with it.
        string targetFolderPath = PathDefine.AssetBundleDownPath() + "/" + gameNamePath;

        if (resInfo.IsIncrementUpdate)
        {
            targetFolderPath = PathDefine.AssetBundlePath() + "/" + gameNamePath;
        }

        // A file already on disk with the expected MD5 is taken back out of the total and marked
        // as not needed; one with a different MD5 is deleted and fetched again. Example: files of
        // 100, 200 and 300 bytes where only the 200-byte one matches leave totalProgress at 400.
        foreach (var item in resInfo.ResInfoDict)
        {
            //计算需要下载文件总大小
            totalProgress += item.Value.Size;

            item.Value.IsNeedUpdate = true;

            //替换为正式路径
            string targetPath = targetFolderPath + "/" + item.Value.SourcePath;

            if (File.Exists(targetPath))
            {
                string fileMD5 = FileUtil.GetMD5FromFile(targetPath);

                string fileMD5Version = item.Value.FileMd5;

                if (fileMD5 != fileMD5Version)
                {
                    Debuger.Log("--- 下载前校验 MD5 不一样删除重新下载\n" + item.Value.SourcePath + " --->  " + fileMD5 + " : " + fileMD5Version);
                    File.Delete(targetPath);
                }
                else
                {
                    //不需要重新下载
                    totalProgress -= item.Value.Size;
                    item.Value.IsNeedUpdate = false;
                }
            }
        }

        // A zero total means there is nothing to fetch, so the request completes at once without
        // the DOWNLOAD_RES event.
        if (totalProgress > 0)
        {
            GlobalDispatcher.GetInstance().DispatchEvent("DOWNLOAD_RES", new object[] { resInfo.GameID, resInfo.IsIncrementUpdate });
            BranchDownloadResInfo(resInfo);
        }
        else
        {
            Debuger.Log("---  没有发现需要下载资源,可以直接下载完成");
            OnComplete_DownloadResInfo();
        }
    }

    /// <summary>
    /// 分步下载资源
    /// </summary>
    private void BranchDownloadResInfo(DownloadResInfo resInfo)
    {
        // 记录当前下载管理的数量
        int curLoadNum = 0;

        // 记录下载成功的数量
        NowBranchDownloadCount = 0;

        string gameNamePath = PathDefine.GetGameNamePath(resInfo.GameID);

        string relativePath = PathDefine.GetRelativePathByGameID(resInfo.GameID);

        string targetFolderPath = PathDefine.AssetBundleDownPath() + "/" + gameNamePath;

        if (resInfo.IsIncrementUpdate)
        {
            targetFolderPath = PathDefine.AssetBundlePath() + "/" + gameNamePath;
        }

        // Each call starts files still marked IsNeedUpdate; the flag is cleared in the
        // GetServicePath callback, so a later call moves on to files not yet started.
        foreach (var item in resInfo.ResInfoDict)
        {
            if (m_DownloadResInfo.UpdateState == AppUpdateState.MD5_EOORR)
            {
                return;
            }
            if (m_DownloadResInfo.UpdateState == AppUpdateState.NETWORK_ERROR)
            {
                return;
            }
            if (m_DownloadResInfo.UpdateState == AppUpdateState.CANCEL_DOWNLOAD)
            {
                return;
            }

            //过滤当前游戏资源需要更改的文件
            if (item.Value.IsNeedUpdate)
            {
                //拼接断点下载的文件路径
                string tempSourcePath = relativePath + "/" + item.Value.SourcePath;

                if (resInfo.IsServerRes)
                {
                    // Server resources come from a per-version folder: relative path r,
                    // HallVersion 3 and SourcePath ui/a.ab give r/version_3/ui/a.ab.
                    tempSourcePath = relativePath + "/version_" + resInfo.HallVersion + "/" + item.Value.SourcePath;
                }

                string savePath = targetFolderPath;
                // For incremental updates the save target is the file's own directory: folder A/g
                // and SourcePath ui/a.ab give A/g/ui/a.ab, cut back to A/g/ui. Full downloads pass
                // the game folder itself.
                if (resInfo.IsIncrementUpdate)
                {
                    savePath = targetFolderPath + "/" + item.Value.SourcePath;
                    savePath = savePath.Substring(0, savePath.LastIndexOf("/"));
                }

                VersionUpdateManager.GetServicePath(tempSourcePath, !resInfo.IsServerRes, (downPath) =>
                {
                    // 记录当前资源的下载进度和当前资源文件的大小  后面集中计算在进行显示
                    Debuger.Log($"--- downPath == {downPath}");
                    Debuger.Log($"--- savePath == {savePath}");
                    // Dictionary.Add throws on a repeated key, so each download path must be
                    // unique within one request.
                    currentProgressDict.Add(downPath, 0);
                    allResSizeDict.Add(downPath, item.Value);

                    //标记是否下载
                    item.Value.IsNeedUpdate = false;

                    myWebDownLoad.DownLoadFile.Instance.DownLoadRes(resInfo.GameID, downPath, savePath, OnSuccess_DownloadResInfo, OnFailed_DownloadResInfo);
                });

                //当下载资源达到 最大下载数量中断
                curLoadNum++;
                // The count rises when a start is requested, not when the file finishes; the
                // following batch is started from OnSuccess_DownloadResInfo.
                if (curLoadNum >= BranchDownloadCount)
                {
                    Debuger.Log("--- 达到最大下载个数，跳出循环");
                    break;
                }
            }
        }
    }

    private long progress_Temp;

    private int NowBranchDownloadCount;

    /// <summary>
    /// Turns a progress fraction into bytes of that file, truncated: size 1000 at 0.4567 gives 456.
    /// At exactly 1 the full size is stored, so float rounding cannot leave the byte sum short of
    /// totalProgress and keep the completion check from passing.
    /// </summary>
    private void SetCurrentProgressDict(string downPath, float progress)
    {
        //修正为当前资源的精度并且下载完成 丢弃小数
        progress_Temp = (long)(progress * allResSizeDict[downPath].Size);
        if (progress == 1)
        {
            progress_Temp = allResSizeDict[downPath].Size;
        }

        //重新赋值
        currentProgressDict[downPath] = progress_Temp;
    }

    /// <summary>
    /// 资源下载成功
    /// </summary>
    private void OnSuccess_DownloadResInfo(float p, string downPath)
    {
        // Called for progress updates as well as the finish; p is the file's fraction done and
        // downPath is the key stored in BranchDownloadResInfo.
        SetCurrentProgressDict(downPath, p);

        float progress;

        //表示单个文件下载完成
        if (p == 1)
        {
            SetCurrentProgressDict(downPath, 1f);
            Debuger.Log($"---   下载完成: {downPath}");

            string gameNamePath = PathDefine.GetGameNamePath(m_DownloadResInfo.GameID);

            string targetFolderPath = PathDefine.AssetBundleDownPath() + "/" + gameNamePath;

            if (m_DownloadResInfo.IsIncrementUpdate)
            {
                targetFolderPath = PathDefine.AssetBundlePath() + "/" + gameNamePath;
            }

            string fileMD5 = FileUtil.GetMD5FromFile($"{targetFolderPath}/{allResSizeDict[downPath].SourcePath}");
            string fileMD5Version = allResSizeDict[downPath].FileMd5;
            if (fileMD5 != fileMD5Version)
            {
                Debuger.LogError($"--- MD5 校验失败:  SourcePath: {allResSizeDict[downPath].SourcePath}\n{fileMD5} != {fileMD5Version}");
                // A mismatch stops every download for the game, reports the failure and moves on
                // to the next queued request.
                m_DownloadResInfo.UpdateState = AppUpdateState.MD5_EOORR;

                //中断下载连接
                HandleDownLoadResInfoFailed();
                return;
            }
            else
            {
                // NowBranchDownloadCount counts verified files of the current batch; reaching
                // BranchDownloadCount starts the next batch, which resets it to zero.
                NowBranchDownloadCount++;
                //-----------------继续分布下载
                if (NowBranchDownloadCount >= BranchDownloadCount)
                {
                    Debuger.Log("--- 分布下载完成，继续分布下载");
                    BranchDownloadResInfo(m_DownloadResInfo);
                }
            }
        }

        // Callbacks still arriving after a failure or stop end here, so they neither report
        // progress nor complete the request.
        if (m_DownloadResInfo.UpdateState == AppUpdateState.MD5_EOORR)
        {
            return;
        }
        if (m_DownloadResInfo.UpdateState == AppUpdateState.NETWORK_ERROR)
        {
            return;
        }
        if (m_DownloadResInfo.UpdateState == AppUpdateState.CANCEL_DOWNLOAD)
        {
            return;
        }

        //*************************************************************** 统一计算显示进度
        //计算当前下载的总进度
        currentProgress = 0;
        // Progress is the byte sum of all started files over the bytes needed: 100 and 150 bytes
        // done of 400 give 0.625.
        foreach (var item in currentProgressDict)
        {
            currentProgress += item.Value;
        }

        //进度
        progress = currentProgress * 1f / totalProgress;

        //进度派发全局
        GlobalDispatcher.GetInstance().DispatchEvent("UPDATE_PROGRESS", new object[] { progress, m_DownloadResInfo.GameID });

        //*************************************************************** 下载完成
        if (currentProgress == totalProgress)
        {
            // Completion needs every needed file to have reported 1, because only then do the
            // stored sizes add up exactly to totalProgress.
            Debuger.Log("---  全部下载完成");
            OnComplete_DownloadResInfo();
        }
    }

    /// <summary>
    /// 资源下载失败
    /// </summary>
    private void OnFailed_DownloadResInfo(string downPath)
    {
        Debuger.Log("---  文件下载失败:" + downPath);
        // Set before HandleDownLoadResInfoFailed so FailFunc receives NETWORK_ERROR as its code.
        m_DownloadResInfo.UpdateState = AppUpdateState.NETWORK_ERROR;

        //中断下载连接
        HandleDownLoadResInfoFailed();
    }

    /// <summary>
    /// 资源下载完成
    /// </summary>
    private void OnComplete_DownloadResInfo()
    {
        GlobalDispatcher.GetInstance().DispatchEvent("DOWNLOAD_RES_COMPLETE", new object[] { m_DownloadResInfo.GameID });

        if (m_DownloadResInfo.SuccessFunc != null)
        {
            m_DownloadResInfo.SuccessFunc(m_DownloadResInfo.GameID, m_DownloadResInfo.IsServerRes);
        }

        //清理下载进度
        currentProgressDict.Clear();
        allResSizeDict.Clear();

        ExecuteNextDownloadResInfo();
    }

    /// <summary>
    /// 资源下载失败处理
    /// </summary>
    private void HandleDownLoadResInfoFailed()
    {
        // StopDownLoad is keyed by game ID, so it ends all of this request's downloads still
        // running.
        myWebDownLoad.DownLoadFile.Instance.StopDownLoad(m_DownloadResInfo.GameID);

        if (m_DownloadResInfo.FailFunc != null)
        {
            m_DownloadResInfo.FailFunc(m_DownloadResInfo.GameID, m_DownloadResInfo.IsServerRes, (int)m_DownloadResInfo.UpdateState);
        }

        ExecuteNextDownloadResInfo();
    }

    /// <summary>
    /// 停止下载资源
    /// </summary>
    public void StopDownloadRes(int gameID)
    {
        // Only the active request is stopped directly, with neither SuccessFunc nor FailFunc
        // called; any other ID is remembered and skipped when dequeued.
        if (m_DownloadResInfo.GameID == gameID)
        {
            m_DownloadResInfo.UpdateState = AppUpdateState.CANCEL_DOWNLOAD;
            myWebDownLoad.DownLoadFile.Instance.StopDownLoad(gameID);

            ExecuteNextDownloadResInfo();
        }
        else
        {
            m_CancelDownLoadGameIDList.Add(gameID);
        }
    }

    /// <summary>
    /// 下载大厅Exe
    /// </summary>
    public void UpdateExeByService(string url)
    {
        // Any earlier UpdateApplication folder is removed first, then the file is downloaded there
        // under ID 0.
        AppViewManager.ShowLoadingLoadPanel(MILEFEN.LocalizationManager.Get("Update_App_Loading", "0"), 0);
        //下载到ExeUpdate目录
        string desFile = PathDefine.AssetBundleDownPath() + "/UpdateApplication";
        Debuger.Log("desFile: " + desFile);
        if (Directory.Exists(desFile))
            Directory.Delete(desFile, true);
        myWebDownLoad.DownLoadFile.Instance.DownLoadRes(0, url, desFile, OnSuccess_UpdateExe, OnFailed_UpdateExe);
    }

    private void OnSuccess_UpdateExe(float p, string downPath)
    {
        AppViewManager.SetLoadingSlider(p);
        // On finish the file name is the last segment of the URL; the local file is opened through
        // Application.OpenURL, and the app quits even when the file is missing.
        if (p == 1)
        {
            AppViewManager.ShowLoadingLoadPanel(MILEFEN.LocalizationManager.Get("Update_App_LoadSuccess", "0"), 1);
            string[] parts = downPath.Split('/');
            string fileName = parts[parts.Length - 1];
            string exeFile = PathDefine.AssetBundleDownPath() + "/UpdateApplication/" + fileName;
            if (File.Exists(exeFile))
            {
                Application.OpenURL(exeFile);
            }

            Debug.Log("更新程序路径 : " + exeFile);
            Application.Quit();
        }
    }

    private void OnFailed_UpdateExe(string downPath)
    {
        Debuger.LogError("----  UpdateExe failed: " + downPath);

        string title = MILEFEN.LocalizationManager.Get("Tips", "0");
        string content = MILEFEN.LocalizationManager.Get("Update_App_LoadFailed", "0");
        AppViewManager.ShowMsgBox(title, content, Application.Quit, null, false);
    }


    /// <summary>
    /// 下载大厅App
    /// </summary>
    public void UpdateApkByService(string url)
    {
        AppViewManager.ShowLoadingLoadPanel(MILEFEN.LocalizationManager.Get("Update_App_Loading", "0"), 0);
        //下载到ExeUpdate目录
        string desFile = PathDefine.AssetBundleDownPath() + "/UpdateApplication";
        Debuger.Log("desFile: " + desFile);
        // Unlike the Exe path, the folder is not cleared before downloading.
        myWebDownLoad.DownLoadFile.Instance.DownLoadRes(0, url, desFile, OnSuccess_UpdateApp, OnFailed_UpdateApp);
    }

    private void OnSuccess_UpdateApp(float p, string downPath)
    {
        AppViewManager.SetLoadingSlider(p);
        if (p == 1)
        {
            AppViewManager.ShowLoadingLoadPanel(MILEFEN.LocalizationManager.Get("Update_App_LoadSuccess", "0"), 1);
            // At 1 the APK is handed to PhoneManager for install; the app is not quit here.
            string fileName = Path.GetFileName(downPath);
            string filePath = PathDefine.AssetBundleDownPath() + "/UpdateApplication/" + fileName;
            Debug.Log("更新程序路径 : " + filePath);

            PhoneManager.Instance.InstallApk(filePath);
        }
    }

    private void OnFailed_UpdateApp(string downPath)
    {
        Debuger.LogError("----  UpdateApp failed: " + downPath);

        string title = MILEFEN.LocalizationManager.Get("Tips", "0");
        string content = MILEFEN.LocalizationManager.Get("Update_App_LoadFailed", "0");
        AppViewManager.ShowMsgBox(title, content, Application.Quit, null, false);
    }
}
