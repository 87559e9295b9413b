/*
 * Queues web resource downloads and runs them one at a time through a JavaScript bridge, turning
 * the page's replies into smoothed progress events. AddDownloadWebResInfo enqueues a request and
 * starts the chain when idle; each step serializes the request to JSON and calls the page. Replies
 * arrive as "BeginDownloadWebResInfo" events, subscribed only when AppConst.IsUseWebGL is set.
 * Progress replies set a target that Update approaches gradually while dispatching
 * UPDATE_PROGRESS. A download finishes once that value reaches 1 and the cache-loaded reply is
 * stored; a failure reply moves straight to the next entry.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class WebDownloadManager : Manager
{
    private Queue<DownloadWebResInfo> m_AllDownloadWebResInfo = new Queue<DownloadWebResInfo>();

    private DownloadWebResInfo m_DownloadWebResInfo;

    /// <summary>
    /// True from the first enqueue until the queue is found empty, so AddDownloadWebResInfo starts
    /// the chain only once.
    /// </summary>
    private bool m_IsStartDownloadWebResInfo = false;

    /// <summary>
    /// Game IDs to skip when dequeued; an ID stays until a queued request with it comes up, so it
    /// can also skip a request added later.
    /// </summary>
    private List<int> m_CancelDownLoadGameIDList = new List<int>();

    private bool m_IsUpdateProgress = false;

    private float m_CurrentProgress = 0;
    private float m_ServerProgress = 0;

    private float m_NowTime = 0;
    private float m_IntervalTime = 1;
    private float m_Speed = 0;

    private JsonData m_MsgData_DownloadSuccess;
    public override void StartUp(System.Action cb)
    {
        base.StartUp(cb);
        AddEvent();
    }
    public override void ShutDown(System.Action cb)
    {
        base.ShutDown(cb);
        RemoveEvent();
    }

    void AddEvent()
    {
        if (AppConst.IsUseWebGL)
        {
            GlobalDispatcher.GetInstance().AddEventListener("BeginDownloadWebResInfo", HandleDownloadWebResInfoCallBack);
        }
    }
    void RemoveEvent()
    {
        if (AppConst.IsUseWebGL)
        {
            GlobalDispatcher.GetInstance().RemoveEventListener("BeginDownloadWebResInfo", HandleDownloadWebResInfoCallBack);
        }
    }

    void Update()
    {
        OnUpdate();
    }


    public void AddDownloadWebResInfo(DownloadWebResInfo resInfo)
    {
        m_AllDownloadWebResInfo.Enqueue(resInfo);
        if ( !m_IsStartDownloadWebResInfo )
        {
            m_IsStartDownloadWebResInfo = true;
            ExecuteNextDownloadWebResInfo();
        }
    }
    void ExecuteNextDownloadWebResInfo()
    {
        if( m_AllDownloadWebResInfo.Count <= 0 )
        {
            Debuger.Log("--- 当前队列不存在要下载的web资源");
            m_IsStartDownloadWebResInfo = false;
            return;
        }

        // Per-download state is reset but m_Speed is not, so the first second of a new download
        // runs at the previous speed, still capped at the server value.
        m_MsgData_DownloadSuccess = null;
        m_CurrentProgress = 0;
        m_ServerProgress = 0;
        m_NowTime = 0;

        m_DownloadWebResInfo = m_AllDownloadWebResInfo.Dequeue();
        // A cancelled entry is dropped and the method recurses, one call per skipped entry.
        if( m_CancelDownLoadGameIDList.Contains( m_DownloadWebResInfo.GameID) )
        {
            m_CancelDownLoadGameIDList.Remove(m_DownloadWebResInfo.GameID);
            ExecuteNextDownloadWebResInfo();
            return;
        }

        BeginDownloadWebResInfo(m_DownloadWebResInfo);
    }

    void BeginDownloadWebResInfo(DownloadWebResInfo info)
    {
        Debuger.Log("--- 开始下载 web 资源： GameID == " + info.GameID + "   HallVersion == " + info.HallVersion);

        GlobalDispatcher.GetInstance().DispatchEvent("DOWNLOAD_RES", m_DownloadWebResInfo.GameID, false);

        string resInfo = JsonMapper.ToJson(info);
        Debuger.Log("---   resInfo == " + resInfo);

        PhoneManager.Instance.MyUnityCallJs("BeginDownloadWebResInfo", resInfo);
    }

    public void HandleDownloadWebResInfoCallBack(EventContext context)
    {
        if (context == null || context.m_data == null)
        {
            return;
        }
        JsonData msgData = JsonMapper.ToObject(context.m_data[0].ToString());

        // The reply is JSON with a numeric "code"; the progress reply also carries "data", a
        // fraction where 1 means done. Other codes are ignored.
        int code = int.Parse(msgData["code"].ToString());
        if (code == (int)WebNetCode.Load_Webpage_Cache_Of_Local)
        {
            Debuger.Log("--- 下载到本地 web  缓存");
            m_MsgData_DownloadSuccess = msgData;
            return;
        }

        if (code == (int)WebNetCode.Update_Progress)
        {
            m_IsUpdateProgress = true;
            m_ServerProgress = float.Parse(msgData["data"].ToString());
            return;
        }

        if (code == (int)WebNetCode.Load_Webpage_Cache_Of_Local_Failed)
        {
            Debuger.Log("--- 下载失败 web  缓存");
            m_IsUpdateProgress = false;
            VersionUpdateManager.OnFailed_DownloadWebResInfo(msgData);
            ExecuteNextDownloadWebResInfo();
            return;
        }
    }

    void OnUpdate()
    {
        if( m_IsUpdateProgress)
        {
           m_NowTime +=  Time.deltaTime;

            if (m_NowTime >= this.m_IntervalTime )
            {
                m_NowTime = 0;
                // 重新计算速度
                m_Speed = (m_ServerProgress - m_CurrentProgress) / 1;

                if( m_ServerProgress >= 1 )
                {
                    m_Speed = 1;
                }
            }

            m_CurrentProgress += m_Speed * Time.deltaTime;
            // Clamping keeps the shown value from passing the last reported server value.
            if( m_CurrentProgress >= m_ServerProgress )
            {
                m_CurrentProgress = m_ServerProgress;
            }

            GlobalDispatcher.GetInstance().DispatchEvent("UPDATE_PROGRESS", m_CurrentProgress, this.m_DownloadWebResInfo.GameID);

            if ( m_CurrentProgress >= 1 && m_MsgData_DownloadSuccess != null )
            {
                Debuger.Log("--- web 下载完成 == " + m_CurrentProgress);
                m_IsUpdateProgress = false;

                VersionUpdateManager.OnSuccess_DownloadWebResInfo(m_MsgData_DownloadSuccess,false);
                ExecuteNextDownloadWebResInfo();
            }
        }
    }



    public void StopDownloadRes(int gameID)
    {
        // Cancelling the active download stops progress, asks the page to cancel and starts the
        // next entry; any other ID is marked for skipping.
        if(this.m_DownloadWebResInfo.GameID == gameID )
        {
            m_IsUpdateProgress = false;
            string resInfo = JsonMapper.ToJson(this.m_DownloadWebResInfo);
            Debuger.Log("---   resInfo == " + resInfo);

            PhoneManager.Instance.MyUnityCallJs("CancelDownloadWebResInfo", resInfo);
            ExecuteNextDownloadWebResInfo();
        }
        else
        {
            m_CancelDownLoadGameIDList.Add(gameID);
        }
    }
}
