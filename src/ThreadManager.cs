/*
 * Runs queued background jobs on a worker thread, mainly unpacking downloaded resource archives,
 * and reports their state back through Update. AddThreadEvent queues an event under a static lock
 * and starts a worker if none is marked as running; the worker takes events until the queue is
 * empty, then clears that mark and shuts down. An extraction adds up the expected sizes, recreates
 * the target folder and hands each archive to FileUtil.UpzipFile, whose callbacks keep per-archive
 * byte counts and an overall ratio. Completion and failure call the ExtractResInfo callbacks and
 * set state fields that Update reads to dispatch EXTRACT_RES, UPDATE_PROGRESS and
 * EXTRACT_RES_COMPLETE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class ThreadManager : Manager
{
    Stopwatch m_Sw = new Stopwatch();

    /// <summary>
    /// Shared by AddThreadEvent and the worker, and touched only under m_LockObject.
    /// </summary>
    private Queue<ThreadEvent> m_AllEvents = new Queue<ThreadEvent>();
    private Thread m_Thread;
    /// <summary>
    /// Set by AddThreadEvent when it starts a worker, and cleared by the worker once the queue is
    /// empty.
    /// </summary>
    private bool m_IsStartUpThread = false;

    /// <summary>
    /// Maps each full archive path to the bytes unpacked so far, capped at that archive's expected
    /// size.
    /// </summary>
    private Dictionary<string, long> currentExtractSizeDict = new Dictionary<string, long>();
    /// <summary>
    /// Maps each full archive path to its file data, whose Size is the expected total for that
    /// archive.
    /// </summary>
    private Dictionary<string, ExtractFileData> allExtractFileSizeDict = new Dictionary<string, ExtractFileData>();
    private ExtractResInfo m_CurrentExtractResInfo;

    private long currentExtractSize = 0; //当前已经解压的大小
    private long totalExtractSize = 0;

    private AppUpdateState m_ExtractState = AppUpdateState.NORMAL;
    /// <summary>
    /// A value of 1 asks Update to dispatch EXTRACT_RES once.
    /// </summary>
    private int IsCanNotifyStartExtractState = 0;
    private float AppUpdateProgress = 0;

    static object m_LockObject = new object();

    public override void StartUp(Action cb)
    {
        // Starts a new thread on every call. AddThreadEvent prevents this while m_IsStartUpThread
        // is set.
        m_Thread = new Thread(OnThreadUpdate);
        m_Thread.Start();
    }
    public override void ShutDown(Action cb)
    {
        // Also called by the worker itself when the queue runs empty, which aborts that worker.
        if (m_Thread != null)
        {
            m_Thread.Abort();
        }
    }

    public void Update()
    {
        UpdateAppUpdateState();
    }

    /// <summary>
    /// Sends at most one event per frame, checked in this order; UPDATE_PROGRESS repeats every
    /// frame while EXTRACT_ING is set, and EXTRACT_Start sends nothing.
    /// </summary>
    private void UpdateAppUpdateState()
    {
        if (IsCanNotifyStartExtractState == 1)
        {
            GlobalDispatcher.GetInstance().DispatchEvent("EXTRACT_RES", m_CurrentExtractResInfo.GameID);
            IsCanNotifyStartExtractState = 0;
            return;
        }
        if (m_ExtractState == AppUpdateState.EXTRACT_COMPLETE)
        {
            Debuger.Log("----- 通知资源解压完成");
            GlobalDispatcher.GetInstance().DispatchEvent("EXTRACT_RES_COMPLETE", m_CurrentExtractResInfo.GameID);
            m_ExtractState = AppUpdateState.NORMAL;
            return;
        }
        if (m_ExtractState == AppUpdateState.EXTRACT_ING)
        {
            GlobalDispatcher.GetInstance().DispatchEvent("UPDATE_PROGRESS",AppUpdateProgress, m_CurrentExtractResInfo.GameID);
            return;
        }
    }

    public void AddThreadEvent(ThreadEvent ev)
    {
        lock (m_LockObject)
        {
            m_AllEvents.Enqueue(ev);

            if (!m_IsStartUpThread)
            {
                m_IsStartUpThread = true;
                // StartUp ignores its callback, so passing null is enough.
                StartUp(null);
            }
        }
    }

    private void OnThreadUpdate(System.Object obj)
    {
        while (true)
        {
            // The lock is held only to take an event, so AddThreadEvent never waits for an
            // extraction to finish.
            ThreadEvent ev = null;
            lock (m_LockObject)
            {
                if (m_AllEvents.Count > 0)
                {
                    ev = m_AllEvents.Dequeue();
                }
                else
                {
                    // Clearing the flag inside the lock means an event added afterwards starts a
                    // new worker rather than waiting for this one.
                    m_IsStartUpThread = false;
                    ShutDown(null);
                }
            }

            if (ev != null)
            {
                try
                {
                    // Unknown keys are ignored, and the download handler does nothing.
                    switch (ev.Key)
                    {
                        case "UPDATE_EXTRACT":
                            this.OnExtractFile(ev);
                            break;
                        case "UPDATE_DOWNLOAD":
                            this.OnDownLoadFile(ev);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Debuger.LogError("OnThreadUpdate:" + ex.Message);
                    // An extraction that throws outside an archive's own unpacking fails like one.
                    if (ev.Key == "UPDATE_EXTRACT" && m_CurrentExtractResInfo.ExtractState != AppUpdateState.EXTRACT_ERROR)
                    {
                        // Checking ExtractState first keeps FailFunc from firing a second time
                        // when UpzipFile has already reported the failure.
                        OnFailed_ExtractFileInfo(ex.Message);
                    }
                }
            }

            Thread.Sleep(1);
        }
    }

    private void OnDownLoadFile(ThreadEvent ev)
    {
    }

    private void OnExtractFile(ThreadEvent ev)
    {
        // The first parameter is stored in a shared field that Update and every extraction
        // callback read.
        m_CurrentExtractResInfo = (ExtractResInfo)ev.EvParams[0];

        BeginExtractFileInfo(m_CurrentExtractResInfo);
    }

    #region 解压文件

    //开始解压
    private void BeginExtractFileInfo(ExtractResInfo fileInfo)
    {
        Debuger.Log("---  解压文件: GameID == " + fileInfo.GameID + "   ");

        // 初始化 数据
        fileInfo.ExtractState = AppUpdateState.NORMAL;
        // Counts from any earlier run are cleared before the new totals are built.
        currentExtractSizeDict.Clear();
        allExtractFileSizeDict.Clear();
        totalExtractSize = 0;

        string zipExtractHead = PathDefine.GetGameNamePath(fileInfo.GameID);

        // AssetBundleDown + /ZipExtract/zipName 是压缩包下载到的路径 目标路径
        string DirPath = PathDefine.AssetBundleDownPath() + "/" + zipExtractHead;
        // AssetBundle + /ZipExtract/zipName 是解压到的路径 本地绑定读取路径
        string newDirPath = PathDefine.AssetBundlePath() + "/" + zipExtractHead;

        // 在解压之前，把AssetBundle相应的删除，因为下载的资源会重新覆盖过来，导致解压失败
        if (System.IO.Directory.Exists(newDirPath))
        {
            System.IO.Directory.Delete(newDirPath, true);
        }
        System.IO.Directory.CreateDirectory(newDirPath);

        //初始化数据
        foreach (var item in fileInfo.FileInfoDict)
        {
            // For example, archives of 300 and 700 give a total of 1000.
            totalExtractSize += item.Value.Size;
        }

        // With a total of zero nothing is unpacked, and completion is reported at once.
        if (totalExtractSize > 0)
        {
            IsCanNotifyStartExtractState = 1;
            m_ExtractState = AppUpdateState.EXTRACT_Start;

            foreach (var item in fileInfo.FileInfoDict)
            {
                // Stops starting new archives once an earlier one has failed; FailFunc has already
                // been called by then.
                if (m_CurrentExtractResInfo.ExtractState == AppUpdateState.EXTRACT_ERROR)
                {
                    // 如果解压抛出异常 及解压失败 及停止计算
                    return;
                }

                string zipFilePath = DirPath + "/" + item.Value.FilePath;
                Debuger.Log("--- zipFilePath == " + zipFilePath);
                // Add throws on a duplicate path. The worker loop catches that and fails the extraction.
                currentExtractSizeDict.Add(zipFilePath, 0);
                allExtractFileSizeDict.Add(zipFilePath, item.Value);
                FileUtil.UpzipFile(zipFilePath, newDirPath, OnSuccess_ExtractFileInfo, OnFailed_ExtractFileInfo);
            }
        }
        else
        {
            Debuger.Log("---  没有发现需要解压的资源,可以直接解压完成");
            OnComplete_ExtractFileInfo();
        }
    }

    private long extractSize_Temp = 0;
    /// <summary>
    /// Caps the reported size at the expected size, and state 1 forces it to the full size; with
    /// 700 expected, a report of 750 becomes 700, and state 1 with 650 also becomes 700.
    /// </summary>
    private void SetCurrentExtractProgressDict(int state,int size, string zipFilePath)
    {
        extractSize_Temp = size;
        if (extractSize_Temp >= allExtractFileSizeDict[zipFilePath].Size)
        {
            extractSize_Temp = allExtractFileSizeDict[zipFilePath].Size;
        }
        if (state == 1)
        {
            extractSize_Temp = allExtractFileSizeDict[zipFilePath].Size;
        }
        currentExtractSizeDict[zipFilePath] = extractSize_Temp;
    }

    /// <summary>
    /// Adds up every archive; for example, 300 done plus 350 of 700 gives 650 / 1000, or 0.65, and
    /// completion needs state 1 with that sum equal to the total.
    /// </summary>
    private void OnSuccess_ExtractFileInfo(int state,int size, string zipFilePath)
    {
        SetCurrentExtractProgressDict(state, size, zipFilePath);

        currentExtractSize = 0;
        foreach (var item in currentExtractSizeDict)
        {
            currentExtractSize += item.Value;
        }

        m_ExtractState = AppUpdateState.EXTRACT_ING;
        AppUpdateProgress = (currentExtractSize * 1.0f) / totalExtractSize;

        if (state == 1)
        {
            Debuger.Log("---   解压完成: " + zipFilePath);
            // 解压完成判断
            if (currentExtractSize == totalExtractSize)
            {
                Debuger.Log("---  全部解压完成");
                OnComplete_ExtractFileInfo();
            }
        }
    }

    /// <summary>
    /// Logs its argument, which is a path from UpzipFile or an exception message from the worker
    /// loop; setting the state back to NORMAL stops the progress events.
    /// </summary>
    private void OnFailed_ExtractFileInfo(string zipFilePath)
    {
        Debuger.Log("---  文件解压失败:" + zipFilePath);
        m_CurrentExtractResInfo.ExtractState = AppUpdateState.EXTRACT_ERROR;
        m_ExtractState = AppUpdateState.NORMAL;
        HandleExtractFileInfoFailed();
    }

    private void OnComplete_ExtractFileInfo()
    {
        currentExtractSizeDict.Clear();
        allExtractFileSizeDict.Clear();
        // Update dispatches EXTRACT_RES_COMPLETE once for this state and then sets it back to
        // NORMAL.
        m_ExtractState = AppUpdateState.EXTRACT_COMPLETE;

        if (m_CurrentExtractResInfo.SuccessFunc != null)
        {
            m_CurrentExtractResInfo.SuccessFunc(m_CurrentExtractResInfo.GameID);
        }
    }
    
    private void HandleExtractFileInfoFailed()
    {
        if(m_CurrentExtractResInfo.FailFunc!=null)
        {
            // The failure state is passed to FailFunc as an int, along with the GameID.
            m_CurrentExtractResInfo.FailFunc(m_CurrentExtractResInfo.GameID, (int)m_CurrentExtractResInfo.ExtractState);
        }
    }
    #endregion
}
