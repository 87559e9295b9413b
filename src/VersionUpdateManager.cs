/*
 * Drives the hot-update check for the hall (game ID 0) and for single games. It fetches a version
 * JSON from the current download URL and compares it with the bundled or on-disk version. From
 * that it either queues zip downloads, builds an incremental file list by comparing two
 * ComparisonInfo.dm listings, or on WebGL asks the page's JavaScript for cached data. Results come
 * back through callbacks set on DownloadResInfo, ExtractResInfo and the JS event; these write
 * version.json and ComparisonInfo.dm, then invoke the shared m_CallBack or dispatch
 * CSTOLUA_CheckGameResCB codes. m_ServerVersionInfo and m_CallBack are replaced by every new
 * check, so a check started before another finishes takes over the state the first one relies on;
 * extraction results are only flagged by their callbacks and handled later in Update.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;

/// <summary>
/// 版本更新管理器
/// </summary>
public class VersionUpdateManager : Manager
{
    /// <summary>
    /// Continuation for the current check. Each Start* entry point sets it, and
    /// StartCheckGameResVersion clears it. It is invoked when a stage finishes: server version
    /// decoded, no incremental update needed, extraction or increment done, or WebGL cache
    /// resolved. Retry methods reuse it, so it must still hold the caller's continuation when they
    /// run.
    /// </summary>
    private Action m_CallBack = null;
    /// <summary>
    /// Final continuation of the single-game chain started by StartCheckSingleGameResVersion; only
    /// StartLoadEnterGame invokes it.
    /// </summary>
    private Action m_SingleGameCallBack = null;

    /// <summary>
    /// Game whose single-game chain is in progress; the chain steps read it because they are passed
    /// around as parameterless Action continuations.
    /// </summary>
    private int m_SingleGameID = 0;
    /// <summary>
    /// 下载资源 
    /// </summary>
    private int m_CurrentIndex_ResDownload = 0;
    /// <summary>
    /// 服务器版本信息
    /// </summary>
    private ResVersionInfo m_ServerVersionInfo;

    /// <summary>
    /// Version decoded from the bundled StreamingAssets file; it is only assigned when that file is
    /// read and decoded. A non-null value lets StartCheckLocalPackageVersion unpack the bundled
    /// zips and makes GetHallVersionFail treat local data as present.
    /// </summary>
    private ResVersionInfo m_LocalVersionInfo;

    /// <summary>
    /// Version info per game ID, stored when a zip or incremental download is set up.
    /// StartExtractResPackage reads it, and WriteResversionInfo consumes and removes it once the
    /// files are in place, so it must be filled before extraction starts.
    /// </summary>
    private Dictionary<int, ResVersionInfo> m_resVersionDict = new Dictionary<int, ResVersionInfo>();

    private AppUpdateState m_ExtractState = AppUpdateState.NORMAL;//zip 解压状态

    /// <summary>
    /// Game ID that belongs to m_ExtractState; the extract callbacks write both together and
    /// UpdateAppUpdateState reads them.
    /// </summary>
    private int GameID_Extract = -1;

    /// <summary>
    /// 游戏lua 史低补丁配置文件
    /// key == gameid     value == 补丁配置内容
    /// </summary>
    private Dictionary<int, string> m_ComparisonInfoDict = new Dictionary<int, string>();

    /// <summary>
    /// 所有游戏服务器版本号
    /// </summary>
    private Dictionary<int, int> m_AllGameServerVersion = new Dictionary<int, int>();

    /// <summary>
    /// WebGL  缓存资源
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> m_WebVersionInfoDict = new Dictionary<int, Dictionary<string, string>>();

    /// <summary>
    /// Non-WebGL download jobs that are prepared but not yet queued, keyed by game ID.
    /// StartDownloadGameRes queues and removes them, and StartCheckGameResVersion discards any
    /// leftover one.
    /// </summary>
    private Dictionary<int, DownloadResInfo> m_DownloadResInfoDict = new Dictionary<int, DownloadResInfo>();
    /// <summary>
    /// WebGL counterpart of m_DownloadResInfoDict, filled by AddDownloadWebResInfo when the
    /// download is not direct.
    /// </summary>
    private Dictionary<int, DownloadWebResInfo> m_DownloadWebResInfoDict = new Dictionary<int, DownloadWebResInfo>();
    public override void StartUp(Action cb)
    {
        base.StartUp(cb);
        // Set before any version JSON is read; DecodeUpdateVersion overwrites it when a decoded
        // file carries an IsDebug field.
        AppConst.IsDebug = true;
        AddEvent();
        // Game ID 0 selects the hall version files, whose server name includes the agent ID.
        StartGetServerVersionInfo(cb, 0);
    }

    public override void ShutDown(Action cb)
    {
        // Listener removal mirrors AddEvent and uses the same WebGL condition, so it is paired
        // with the registration.
        base.ShutDown(cb);
        RemoveEvent();
    }

    private void AddEvent()
    {
        // The listener receives the JavaScript reply to StartCheckWebGLServerVersion; it is only
        // registered on WebGL, where the web cache path is used.
        if (AppConst.IsUseWebGL)
        {
            GlobalDispatcher.GetInstance().AddEventListener("StartCheckWebGLServerVersion", HandleWebGLServerVersionCallBack);
        }
    }

    private void RemoveEvent()
    {
        if (AppConst.IsUseWebGL)
        {
            GlobalDispatcher.GetInstance().RemoveEventListener("StartCheckWebGLServerVersion", HandleWebGLServerVersionCallBack);
        }
    }

    public void Update()
    {
        // The extraction callbacks only record a flag. Handling the flag here runs the version
        // write, the coroutine and the continuation on whichever thread calls Update.
        UpdateAppUpdateState();
    }

    //获取服务器版本信息
    public void StartGetServerVersionInfo(Action cb, int gameID)
    {
        // Stored before the early return, so the hot-update-off path and every later stage share
        // the same continuation.
        m_CallBack = cb;

        if (!AppConst.IsUseHotUpdate)
        {
            m_CallBack?.Invoke();
            return;
        }

        // Starts from the URL index that last answered, which GetServerVersionInfo saves in
        // PlayerPrefs after a successful fetch.
        m_CurrentIndex_ResDownload = PlayerPrefs.GetInt("Key_CurrentIndex_ResDownload", 0);

        // Clamps a stale index when the URL list has shrunk: a saved index of 2 with 2 URLs
        // configured becomes 0, while index 1 is kept.
        m_CurrentIndex_ResDownload = m_CurrentIndex_ResDownload >= ConfigInfoManager.DownResUrlLists.Count ? 0 : m_CurrentIndex_ResDownload;

        // GetServicePath prefixes DownResUrl to every remote path, so it must be set before any
        // request below.
        ConfigInfoManager.DownResUrl = ConfigInfoManager.DownResUrlLists[m_CurrentIndex_ResDownload];


        // WebGL skips the bundled-version read and goes straight to the server version. Other
        // platforms read the package version first, and that step continues to
        // GetServerVersionInfo in every case except a decode failure.
        if (AppConst.IsUseWebGL)
        {
            GetServerVersionInfo(gameID);
        }
        else
        {
            GetLocalPackageVersion(gameID);
        }
    }

    private void GetLocalPackageVersion(int gameID)
    {
        // -1 is treated as the hall (0) when building paths.
        gameID = gameID == -1 ? 0 : gameID;

        string versionRelativePath = PathDefine.GetRelativePathByGameID(gameID);

        // A version.json in persistent data means resources were already unpacked there, so the
        // bundled version is not read.
        string persistentVersion = $@"{PathDefine.GetPersistentDataPath()}/{versionRelativePath}/version.json";
        // The hall's bundled file is named per agent, so agent 7 gives version_7.json; games use a
        // plain version.json.
        string path = $@"{versionRelativePath}/version_{ConfigInfoManager.AgentID_General}.json";
        if (gameID != 0)
        {
            path = $@"{versionRelativePath}/version.json";
        }
        if (File.Exists(persistentVersion))
        {
            Debuger.Log("--- 本地存在资源  gameID == " + gameID);
            GetServerVersionInfo(gameID);
        }
        else
        {
            // true makes GetServicePath build a StreamingAssets URL instead of a remote one.
            GetServicePath(path, true,
                (url) =>
                {
                    GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Open", 81);
                    this.WebDataManager.BeginRequestByGet(url,
                        (handler) =>
                        {
                            GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");
                            // The BOM is stripped so the decoded string starts directly with the
                            // JSON content.
                            byte[] datas = GMUtil.RemoveBOM(handler.data);

                            string text = System.Text.Encoding.UTF8.GetString(datas);
                            if (string.IsNullOrEmpty(text))
                            {
                                // An empty bundled file is not treated as an error: the server
                                // version is still fetched, with m_LocalVersionInfo left as it
                                // was.
                                GetServerVersionInfo(gameID);
                                return;
                            }

                            Debuger.Log(gameID + " 获取本地版本 成功");
                            // On a parse failure DecodeUpdateVersion returns null and dispatches
                            // its own failure events, and the chain stops here without fetching
                            // the server version.
                            m_LocalVersionInfo = DecodeUpdateVersion(text, -1);//这个不需要写入map<游戏id,版本>
                            if (m_LocalVersionInfo != null)
                            {
                                GetServerVersionInfo(gameID);
                            }

                        }, () =>
                        {
                            // A failed read of the bundled file still continues to the server
                            // fetch.
                            Debuger.Log(gameID + " 获取本地版本 失败");
                            GetServerVersionInfo(gameID);

                        }, 10);
                }, () =>
                {
                    GetServerVersionInfo(gameID);
                });

        }
    }

    private void GetServerVersionInfo(int gameID)
    {
        gameID = gameID == -1 ? 0 : gameID;

        string versionRelativePath = PathDefine.GetRelativePathByGameID(gameID);

        // The v query value changes with the clock, so repeated requests use distinct URLs and are
        // less likely to be answered from a cache.
        string path = $@"{versionRelativePath}/version_{ConfigInfoManager.AgentID_General}.json?v={DateTime.Now.ToString("yymmddhhmmss")}";

        if (gameID != 0)
        {
            path = $@"{versionRelativePath}/version.json?v={DateTime.Now.ToString("yymmddhhmmss")}";
        }

        // false requests the remote URL, except when WebGL debug makes GetServicePath switch to
        // StreamingAssets.
        GetServicePath(path, false,
            (url) =>
            {
                GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Open", 82);
                this.WebDataManager.BeginRequestByGet(url,
                    (handler) =>
                    {
                        GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");
                        byte[] datas = GMUtil.RemoveBOM(handler.data);

                        string text = System.Text.Encoding.UTF8.GetString(datas);

                        // An empty body counts as a failure and moves on to the next URL through
                        // GetHallVersionFail.
                        if (string.IsNullOrEmpty(text))
                        {
                            GetHallVersionFail(gameID);
                            return;
                        }

                        Debuger.Log("获取服务器版本成功:" + m_CurrentIndex_ResDownload);

                        //优先下载成功的地址
                        PlayerPrefs.SetInt("Key_CurrentIndex_ResDownload", m_CurrentIndex_ResDownload);
                        // gameID is never -1 here, so the decoded HallVersion is recorded in
                        // m_AllGameServerVersion for GetGameServerVersion and the WebGL requests.
                        // A null result has already dispatched failure events, so the continuation
                        // is not called.
                        m_ServerVersionInfo = DecodeUpdateVersion(text, gameID);
                        if (m_ServerVersionInfo != null)
                        {
                            m_CallBack?.Invoke();
                        }
                    },
                    () =>
                    {
                        // A request failure also rotates to the next URL.
                        GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");
                        GetHallVersionFail(gameID);
                    }, 10);
            },
            () =>
            {
                Debuger.LogError("--- 这里回调不会触发，暂时不处理");
            });
    }

    //是否本地文件，否则走远程资源
    public void GetServicePath(string resourceName, bool IsDownLocalRes, System.Action<string> successBack, System.Action failBack = null)
    {
        //WebGL 本地调试情况下，网络配置下载本地资源
        if (AppConst.IsWebGLDebug && !IsDownLocalRes)
        {
            IsDownLocalRes = true;
        }

        // Only a URL string is built. Local paths become StreamingAssetsPath()/name and remote
        // ones DownResUrl/name, so <rel>/version.json becomes <DownResUrl>/<rel>/version.json.
        // successBack runs synchronously before this method returns.
        string requestUrl = "";
        if (IsDownLocalRes)
        {
            requestUrl = PathDefine.StreamingAssetsPath() + "/" + resourceName;
        }
        else
        {
            requestUrl = ConfigInfoManager.DownResUrl + "/" + resourceName;
        }

        successBack?.Invoke(requestUrl);
    }

    //获取大厅服失败
    private void GetHallVersionFail(int gameID)
    {
        int DownResUrlLists_Count = ConfigInfoManager.DownResUrlLists.Count;
        // Each failure advances to the next configured URL. With 3 URLs, failures at index 0 and 1
        // retry at 1 and 2; a failure at index 2 sets the index to 3 and falls through to the
        // failure events below. The index is not reset here; ReGetServerVersionInfo wraps it back
        // to 0.
        m_CurrentIndex_ResDownload++;

        if (m_CurrentIndex_ResDownload < DownResUrlLists_Count) //配置表source大于 0 就切换服务器继续下载
        {
            ConfigInfoManager.DownResUrl = ConfigInfoManager.DownResUrlLists[m_CurrentIndex_ResDownload];
            GetServerVersionInfo(gameID);
            return;
        }



        // Outside WebGL, either an unpacked hall version.json or a decoded bundled version selects
        // codes 2 and 62; otherwise 1 and 61 are sent. The persistent-file check uses the hall
        // path (game 0) whatever gameID failed.
        if (!AppConst.IsUseWebGL)
        {
            string versionRelativePath = PathDefine.GetRelativePathByGameID(0);

            string persistentVersion = $@"{PathDefine.GetPersistentDataPath()}/{versionRelativePath}/version.json";

            if (File.Exists(persistentVersion) || m_LocalVersionInfo != null)
            {
                //进入游戏，异常统一走这个方法
                GlobalDispatcher.GetInstance().DispatchEvent("Load_ServerVersion_Failed", gameID, 2);
                GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 62);
                return;
            }
        }

        //进入游戏，异常统一走这个方法
        GlobalDispatcher.GetInstance().DispatchEvent("Load_ServerVersion_Failed", gameID, 1);
        GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 61);
    }

    //重新请求服务器版本信息
    public void ReGetServerVersionInfo(int gameID)
    {
        // Wraps an index that GetHallVersionFail left past the end: after all 3 URLs failed the
        // index is 3 and becomes 0, so a retry starts again from the first URL.
        m_CurrentIndex_ResDownload = m_CurrentIndex_ResDownload >= ConfigInfoManager.DownResUrlLists.Count ? 0 : m_CurrentIndex_ResDownload;

        ConfigInfoManager.DownResUrl = ConfigInfoManager.DownResUrlLists[m_CurrentIndex_ResDownload];

        GetServerVersionInfo(gameID);
    }

    public void CancelGetServerVersionInfo1()
    {
        //取消重新连接
        Application.Quit();
    }

    /// <summary>
    /// Continues without server data. A new ResVersionInfo replaces the server info, so later
    /// checks compare against its default values instead of a null reference, and then the stored
    /// continuation runs.
    /// </summary>
    public void CancelGetServerVersionInfo2()
    {
        m_ServerVersionInfo = new ResVersionInfo();
        m_CallBack?.Invoke();
    }

    /// <summary>
    /// Builds a ResVersionInfo from the version JSON, reading each known key only when present, so
    /// missing keys keep the type's defaults. Values go through ToString before parsing, so JSON
    /// numbers and numeric strings both work. Any JSON or parse error returns null after
    /// dispatching DecodeUpdateVersion_Failed and code 60 with the given gameID, which is -1 for
    /// local files.
    /// </summary>
    private ResVersionInfo DecodeUpdateVersion(string text, int gameID = -1)
    {
        ResVersionInfo updateInfo = new ResVersionInfo();
        try
        {
            //版本控制信息
            JsonData versionList = LitJson.JsonMapper.ToObject(text);

            if (versionList.ContainsKey("HallVersion"))
            {

                string HallVersion = versionList["HallVersion"].ToString();

                updateInfo.HallVersion = int.Parse(HallVersion);

                // -1 marks a local file, whose value must not overwrite the recorded server
                // version for the game.
                if (gameID != -1)
                {
                    // Written as soon as HallVersion parses, so the entry stays even if a later
                    // field fails and null is returned.
                    m_AllGameServerVersion[gameID] = updateInfo.HallVersion;
                }
            }

            if (versionList.ContainsKey("ResVersion"))
            {

                string ResVersion = versionList["ResVersion"].ToString();

                updateInfo.ResVersion = int.Parse(ResVersion);
            }

            if (versionList.ContainsKey("ResMd5"))
            {

                string ResMd5 = versionList["ResMd5"].ToString();

                updateInfo.ResMd5 = ResMd5;
            }

            if (versionList.ContainsKey("ResSize"))
            {

                string ResSize = versionList["ResSize"].ToString();

                updateInfo.ResSize = long.Parse(ResSize);
            }


            if (versionList.ContainsKey("PhoneVersion"))
            {

                string PhoneVersion = versionList["PhoneVersion"].ToString();

                updateInfo.PhoneVersion = int.Parse(PhoneVersion);
            }

            if (versionList.ContainsKey("PhoneMd5"))
            {

                string PhoneMd5 = versionList["PhoneMd5"].ToString();

                updateInfo.PhoneMd5 = PhoneMd5;
            }

            if (versionList.ContainsKey("PhoneSize"))
            {

                string PhoneSize = versionList["PhoneSize"].ToString();

                updateInfo.PhoneSize = long.Parse(PhoneSize);
            }

            if (versionList.ContainsKey("IsDebug"))
            {
                string IsDebug = versionList["IsDebug"].ToString();

                // IsDebug is global: any decoded version file that contains it, local or server,
                // switches AppConst.IsDebug, and only the value 1 enables it.
                AppConst.IsDebug = int.Parse(IsDebug) == 1;
            }

            if (versionList.ContainsKey("IsForceUpdate"))
            {


                string IsForceUpdate = versionList["IsForceUpdate"].ToString();

                // Only 1 means forced; 0 or any other integer lets cancel continue normally in
                // CheckUpdateInstallationPackage.
                updateInfo.IsForceUpdate = int.Parse(IsForceUpdate) == 1;
            }

            if (versionList.ContainsKey("InstallPackVersion"))
            {


                string InstallPackVersion = versionList["InstallPackVersion"].ToString();

                updateInfo.InstallPackVersion = int.Parse(InstallPackVersion);
            }

            if (versionList.ContainsKey("UpdateTip"))
            {


                string UpdateTip = versionList["UpdateTip"].ToString();

                updateInfo.UpdateTip = UpdateTip;
            }
            if (versionList.ContainsKey("InstallPackageUrl"))
            {

                string InstallPackageUrl = versionList["InstallPackageUrl"].ToString();

                updateInfo.InstallPackageUrl = InstallPackageUrl;
            }


        }
        catch (Exception e)
        {
            Debuger.LogError("版本列表 ex:" + e.Message);
            updateInfo = null;
            //进入游戏，异常统一走这个方法
            GlobalDispatcher.GetInstance().DispatchEvent("DecodeUpdateVersion_Failed", gameID);
            GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 60);
        }
        return updateInfo;
    }

    #region  检查apk安装包更新

    /// <summary>
    /// 检查更新安装包
    /// </summary>
    /// <param name="back"></param>
    public void CheckUpdateInstallationPackage(Action back)
    {
        // When hot update is on, this requires m_ServerVersionInfo to be set, by
        // GetServerVersionInfo or CancelGetServerVersionInfo2. The package is outdated when the
        // app version is below InstallPackVersion: app 5 against server 6 shows the prompt, while
        // app 6 against 6 continues with back.
        if (!AppConst.IsUseHotUpdate)
        {
            if (back != null)
            {
                back.Invoke();
            }
            return;
        }

        //进入游戏，判断是否需要热更安装包，安装包版本小于服务器版本，就提示更新

        if (PhoneManager.Instance.GetApplicationVersion() >= m_ServerVersionInfo.InstallPackVersion)
        {
            Debuger.Log("不需要更新安装包");
            if (back != null)
            {
                back.Invoke();
            }
            return;
        }
        else
        {
            //检查更新安装包
            string downloadUrl = m_ServerVersionInfo.InstallPackageUrl;
            // The title comes from the localization table; the body is the server-supplied
            // UpdateTip.
            string title = MILEFEN.LocalizationManager.Get("Tips", "0");
            string content = m_ServerVersionInfo.UpdateTip;
            Action okCallback = () => UpdateInstallationPackage(downloadUrl);
            Action cancelCallback = null;
            // When the update is optional, cancelling continues the normal flow; when it is
            // forced, cancelling quits, so the user can only install or leave.
            if (!m_ServerVersionInfo.IsForceUpdate)
            {
                cancelCallback = back;
            }
            else
            {
                cancelCallback = Application.Quit;
            }

            AppViewManager.ShowMsgBox(title, content, okCallback, cancelCallback);
        }
    }
    private void UpdateInstallationPackage(string downloadUrl)
    {
        // The package URL is handed to DownloadManager; back is not invoked on this path.
        DownloadManager.UpdateExeByService(downloadUrl);
    }
    #endregion  检查apk安装包更新

    /// <summary>
    /// 开始检查资源更新这个本地资源存在，服务器资源没有的时候调用
    /// </summary>
    public void StartCheckLocalPackageVersion(Action back, int gameID = 0)
    {
        if (!AppConst.IsUseHotUpdate)
        {
            if (back != null)
            {
                back.Invoke();
            }
            return;
        }
        // Unpacks the bundled zips only when a bundled version was decoded and it is at least as
        // new as the server's HallVersion. Local 12 against server 11 or 12 unpacks; local 10
        // against server 12 goes straight to back. When m_LocalVersionInfo is non-null,
        // m_ServerVersionInfo must be set.
        if (m_LocalVersionInfo != null && m_LocalVersionInfo.HallVersion >= m_ServerVersionInfo.HallVersion)
        {
            // back is stored only on the unpack path, where it runs after extraction through
            // DelayNotiUpdateResAllComplete; the other path calls it directly.
            m_CallBack = back;

            // false builds the job from m_LocalVersionInfo, and direct mode queues it with
            // DownloadManager at once.
            AddDownloadResInfo_Zip(gameID, false, true);
        }
        else
        {
            Debuger.Log("--- 本地存在资源, 或者安装包不包含资源，或者安装包资源版本 < 服务器资源版本  gameID == " + gameID);
            if (back != null)
            {
                back.Invoke();
            }
        }
    }

    /// <summary>
    /// 开始检查资源更新这个服务器版本大于本地版本的时候调用
    /// </summary>
    public void StartCheckServerVersion(Action back, int gameID = 0)
    {
        if (!AppConst.IsUseHotUpdate)
        {
            if (back != null)
            {
                back.Invoke();
            }
            return;
        }
        // Stored before the null check, so ReStartCheckServerVersion still has it even when this
        // call stops because server info is missing.
        m_CallBack = back;
        if (m_ServerVersionInfo == null)
        {
            Debuger.LogError("Get server version info error");
            return;
        }

        if (AppConst.IsUseWebGL)
        {
            // WebGL asks the browser cache instead of comparing local files.
            StartCheckWebGLServerVersion(back, gameID, true);
        }
        else
        {
            string assetbundle_game = PathDefine.GetGameNamePath(gameID);
            // WriteResversionInfo writes this file after a finished update, so its presence
            // selects the incremental path and its absence selects the full zips.
            string localVersion = PathDefine.AssetBundlePath() + "/" + assetbundle_game + "/version.json";

            if (File.Exists(localVersion))
            {
                Debuger.Log("--- 读取本地版本文件信息,准备增量更新：gameID == " + gameID);
                //1. =  增量更新   
                string text = File.ReadAllText(localVersion);
                // A parse failure returns null and stops the chain here; DecodeUpdateVersion has
                // already dispatched the failure events.
                ResVersionInfo localResVersionInfo = DecodeUpdateVersion(text, -1);//这个不需要写入map<游戏id,版本>
                if (localResVersionInfo != null)
                {
                    AddDownloadResInfo_IncrementUpdate(gameID, localResVersionInfo);
                }
            }
            else
            {
                Debuger.Log("--- 本地版本文件信息不存在,zip更新：gameID == " + gameID);
                AddDownloadResInfo_Zip(gameID, true, true);
            }
        }
    }

    /// <summary>
    /// Builds a zip download job. The hall gets the hall phone zip plus resources.zip; a game gets
    /// the game phone zip only when PhoneSize is non-zero, plus resources.zip, so a game with
    /// PhoneSize 0 downloads only resources.zip. Sizes and MD5s come from the chosen version info,
    /// which is also saved in m_resVersionDict for extraction and the later version.json write.
    /// Direct jobs are queued now; others are parked for StartDownloadGameRes and reported with
    /// code 51.
    /// </summary>
    private void AddDownloadResInfo_Zip(int gameID, bool isServerRes, bool isDirectDownload)
    {
        ResVersionInfo updateVersionInfo;
        if (isServerRes)
        {
            updateVersionInfo = m_ServerVersionInfo;
        }
        else
        {
            updateVersionInfo = m_LocalVersionInfo;
        }

        DownloadResInfo dnInfo = new DownloadResInfo();
        dnInfo.GameID = gameID;
        dnInfo.HallVersion = updateVersionInfo.HallVersion;
        dnInfo.IsServerRes = isServerRes;
        dnInfo.IsIncrementUpdate = false;
        dnInfo.UpdateState = AppUpdateState.NORMAL;


        string sourceName;
        ABFileMD5Data mD5;

        if (gameID == 0)
        {
            sourceName = AppConst.WebPhoneZipName_Hall + ".zip";
            mD5 = new ABFileMD5Data();
            mD5.SourceName = sourceName;
            mD5.SourcePath = sourceName;
            mD5.FileMd5 = updateVersionInfo.PhoneMd5;
            mD5.Size = updateVersionInfo.PhoneSize;
            dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);
        }
        //判断是否需要更新游戏的zip包，防止从大厅进去服务器文件大小为空，全为大厅文件还下载游戏zip包再解压的情况
        else if (updateVersionInfo.PhoneSize != 0)
        {
            sourceName = AppConst.WebPhoneZipName_Game + ".zip";
            mD5 = new ABFileMD5Data();
            mD5.SourceName = sourceName;
            mD5.SourcePath = sourceName;
            mD5.FileMd5 = updateVersionInfo.PhoneMd5;
            mD5.Size = updateVersionInfo.PhoneSize;
            dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);
        }

        sourceName = "resources.zip";
        mD5 = new ABFileMD5Data();
        mD5.SourceName = sourceName;
        mD5.SourcePath = sourceName;
        mD5.FileMd5 = updateVersionInfo.ResMd5;
        mD5.Size = updateVersionInfo.ResSize;
        dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);

        dnInfo.SuccessFunc = OnSuccess_DownloadResInfo_Zip;
        dnInfo.FailFunc = OnFailed_DownloadResInfo_Zip;
        m_resVersionDict[gameID] = updateVersionInfo;

        if (isDirectDownload)
        {
            DownloadManager.AddDownloadResInfo(dnInfo);
        }
        else
        {
            m_DownloadResInfoDict[gameID] = dnInfo;
            GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 51);
        }
    }

    /// <summary>
    /// A finished download only starts extraction; the continuation waits until
    /// UpdateAppUpdateState sees the extraction result.
    /// </summary>
    private void OnSuccess_DownloadResInfo_Zip(int gameID, bool isServerRes)
    {
        Debuger.Log("--- zip资源下载成功,去解压 gameID:  " + gameID + "   isServerRes: " + isServerRes);
        StartExtractResPackage(gameID);
    }

    private void OnFailed_DownloadResInfo_Zip(int gameID, bool isServerRes, int errorCode)
    {
        Debuger.LogError("--- zip资源下载失败 gameID: " + gameID + "   isServerRes: " + isServerRes + "    errorCode: " + errorCode);

        //错误弹窗也一样，在后台重启热更新，提示用户前端提示消息，告诉用户进行重连，重新检测资源更新，重新访问服务器资源更新
        GlobalDispatcher.GetInstance().DispatchEvent("Down_Res_ServerPackage_Failed", gameID, isServerRes, errorCode);
        // No retry happens here; ReStartCheckServerPackageVersion takes the same gameID and
        // isServerRes to rerun the matching check.
        GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 63);
    }

    public void ReStartCheckServerPackageVersion(int gameID, bool isServerRes)
    {
        // Reruns whichever check produced the failed zip job (false for the bundled package, true
        // for the server one), reusing the current m_CallBack.
        if (!isServerRes)
        {
            StartCheckLocalPackageVersion(m_CallBack, gameID);
        }
        else
        {
            StartCheckServerVersion(m_CallBack, gameID);
        }
    }

    private void StartExtractResPackage(int gameID)
    {
        // Mirrors the file list of AddDownloadResInfo_Zip from the same m_resVersionDict entry, so
        // the two lists must stay in step. A missing entry throws KeyNotFoundException. The job is
        // posted to ThreadManager under the key UPDATE_EXTRACT, with the ExtractResInfo as its
        // only parameter.
        ResVersionInfo updateVersionInfo = m_resVersionDict[gameID];

        ExtractResInfo extrInfo = new ExtractResInfo();
        extrInfo.GameID = gameID;
        extrInfo.ExtractState = AppUpdateState.NORMAL;

        ExtractFileData fileData;
        string filePath;

        if (gameID == 0)
        {
            filePath = AppConst.WebPhoneZipName_Hall + ".zip";
            fileData = new ExtractFileData();
            fileData.FileName = filePath;
            fileData.FilePath = filePath;
            fileData.Size = updateVersionInfo.PhoneSize;
            extrInfo.FileInfoDict.Add(fileData.FilePath, fileData);
        }
        //判断是否需要解压游戏的zip包，防止从大厅进去服务器文件大小为空，全为大厅文件还下载游戏zip包再解压的情况
        else if (updateVersionInfo.PhoneSize != 0)
        {
            filePath = AppConst.WebPhoneZipName_Game + ".zip";
            fileData = new ExtractFileData();
            fileData.FileName = filePath;
            fileData.FilePath = filePath;
            fileData.Size = updateVersionInfo.PhoneSize;
            extrInfo.FileInfoDict.Add(fileData.FilePath, fileData);
        }

        filePath = "resources.zip";
        fileData = new ExtractFileData();
        fileData.FileName = filePath;
        fileData.FilePath = filePath;
        fileData.Size = updateVersionInfo.ResSize;
        extrInfo.FileInfoDict.Add(fileData.FilePath, fileData);

        ThreadEvent ev = new ThreadEvent();
        ev.Key = "UPDATE_EXTRACT";
        ev.EvParams.AddRange(new object[] { extrInfo });
        extrInfo.SuccessFunc = OnSuccess_ExtractPackage;
        extrInfo.FailFunc = OnFailed_ExtractPackage;
        ThreadManager.AddThreadEvent(ev);

    }

    private void OnSuccess_ExtractPackage(int gameID)
    {
        Debuger.Log("--- zip 资源解压成功  gameID:  " + gameID);
        // Only the ID and a state flag are written here; the actual handling happens in
        // UpdateAppUpdateState.
        GameID_Extract = gameID;
        m_ExtractState = AppUpdateState.EXTRACT_COMPLETE;
    }

    private void OnFailed_ExtractPackage(int gameID, int errorCode)
    {
        Debuger.LogError("--- zip 资源解压失败 gameID: " + gameID + "    errorCode: " + errorCode);
        GameID_Extract = gameID;
        // The error code is stored as the state itself; UpdateAppUpdateState acts only when it
        // equals EXTRACT_ERROR, and any other value stays until overwritten.
        m_ExtractState = (AppUpdateState)errorCode;
    }

    private void UpdateAppUpdateState()
    {
        // Each handled flag is reset to NORMAL, so each handler runs once per result.
        if (m_ExtractState == AppUpdateState.EXTRACT_COMPLETE)
        {
            HandleSuccess_ExtractPackage(GameID_Extract);
            m_ExtractState = AppUpdateState.NORMAL;
        }
        else if (m_ExtractState == AppUpdateState.EXTRACT_ERROR)
        {
            HandleFailed_ExtractPackage(GameID_Extract, m_ExtractState);
            m_ExtractState = AppUpdateState.NORMAL;
        }

    }

    private void HandleSuccess_ExtractPackage(int gameID)
    {
        Debuger.Log("--- 主线程，zip 资源解压成功 gameID: " + gameID);
        // The version file is written first, so the new version.json is on disk by the time
        // UPDATE_RES_ALL_COMPLETE is dispatched.
        WriteResversionInfo(gameID);
        StartCoroutine(DelayNotiUpdateResAllComplete(gameID));
    }

    IEnumerator DelayNotiUpdateResAllComplete(int gameID)
    {
        // The 0.1 s wait moves the notification and continuation to a later frame instead of
        // running them inside the handler that wrote the files.
        yield return new WaitForSeconds(0.1f);
        Debuger.Log("----- 通知资源全部更新完成 gameID: " + gameID);
        GlobalDispatcher.GetInstance().DispatchEvent("UPDATE_RES_ALL_COMPLETE", gameID);
        // The continuation that runs is whichever one is stored at this moment, which can differ
        // from the one present when the download started if another check replaced it.
        m_CallBack?.Invoke();
    }

    private void HandleFailed_ExtractPackage(int gameID, AppUpdateState state)
    {
        Debuger.Log("--- 主线程，本地资源解压失败: gameID: " + gameID);

        GlobalDispatcher.GetInstance().DispatchEvent("Extract_LocalPackage_Failed", gameID);

        // Retrying goes through ReStartExtractResPackage, which still finds the m_resVersionDict
        // entry because only WriteResversionInfo removes it.
        GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 64);
    }

    public void ReStartExtractResPackage(int gameID)
    {
        StartExtractResPackage(gameID);
    }

    private void AddDownloadResInfo_IncrementUpdate(int gameID, ResVersionInfo localResVersionInfo)
    {
        // An update is needed when either PhoneVersion or ResVersion is lower locally: local 3/10
        // against server 3/11 updates, while 3/11 against 3/11 finishes at once. The local
        // ComparisonInfo.dm must exist in the game's asset bundle folder, or ReadAllText throws.
        if (localResVersionInfo.PhoneVersion < m_ServerVersionInfo.PhoneVersion ||
            localResVersionInfo.ResVersion < m_ServerVersionInfo.ResVersion)
        {
            Debuger.Log("--- 准备增量更新 Phone_x 文件 ：" + localResVersionInfo.PhoneVersion + " ---> " + m_ServerVersionInfo.PhoneVersion);
            Debuger.Log("--- 准备增量更新 resources 文件 : " + localResVersionInfo.ResVersion + " ---> " + m_ServerVersionInfo.ResVersion);

            string assetbundle_game = PathDefine.GetGameNamePath(gameID);

            string localResText = File.ReadAllText(PathDefine.AssetBundlePath() + "/" + assetbundle_game + "/ComparisonInfo.dm");

            Dictionary<string, ABFileMD5Data> localResDict = DecodeComparisonInfo(localResText);

            // The server listing lives under the version folder, so HallVersion 12 gives
            // <rel>/version_12/ComparisonInfo.dm.
            string versionRelativePath = PathDefine.GetRelativePathByGameID(gameID) + "/version_" + m_ServerVersionInfo.HallVersion + "/ComparisonInfo.dm";

            //替换下载配置文件
            GetServicePath(versionRelativePath, false,
            (path) =>
            {
                GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Open", 83);
                this.WebDataManager.BeginRequestByGet(path,
                    (handler) =>
                    {
                        GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");
                        byte[] datas = GMUtil.RemoveBOM(handler.data);

                        string text = Encoding.UTF8.GetString(datas);

                        if (string.IsNullOrEmpty(text))
                        {
                            // Error 4 (empty listing) and error 3 (failed request) share
                            // HandleIncrementUpdateFailed with the download error codes.
                            HandleIncrementUpdateFailed(gameID, 4);
                        }
                        else
                        {
                            // Kept until WriteComparisonInfo replaces the local listing after a
                            // successful download, or dropped by HandleIncrementUpdateFailed.
                            m_ComparisonInfoDict[gameID] = text;

                            DownloadResInfo dnInfo = new DownloadResInfo();
                            dnInfo.GameID = gameID;
                            dnInfo.HallVersion = m_ServerVersionInfo.HallVersion;
                            dnInfo.IsServerRes = true;
                            dnInfo.IsIncrementUpdate = true;
                            dnInfo.UpdateState = AppUpdateState.NORMAL;

                            Dictionary<string, ABFileMD5Data> serverResMap = DecodeComparisonInfo(text);

                            Debuger.Log("--- 开始比对更新");
                            ABFileMD5Data mD5;

                            // Queues every server file whose path is missing locally or whose MD5
                            // differs; files present only locally are left alone. For example,
                            // local {a:m1, b:m2} against server {a:m1, b:m3, c:m4} queues b and c.
                            foreach (var serverRes in serverResMap)
                            {
                                mD5 = serverRes.Value;

                                if (localResDict.ContainsKey(serverRes.Key))
                                {
                                    if (localResDict[serverRes.Key].FileMd5 != mD5.FileMd5)
                                    {
                                        dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);
                                    }
                                }
                                else
                                {
                                    dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);
                                }
                            }

                            dnInfo.SuccessFunc = OnSuccess_DownloadResInfo_IncrementUpdate;
                            dnInfo.FailFunc = OnFailed_DownloadResIncrementUpdate;
                            // Incremental jobs here are queued immediately, unlike in
                            // IAddDownloadGameResInfo_IncrementUpdate, which parks them.
                            m_resVersionDict[gameID] = m_ServerVersionInfo;
                            DownloadManager.AddDownloadResInfo(dnInfo);
                        }
                    }, () =>
                    {
                        GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");
                        HandleIncrementUpdateFailed(gameID, 3);
                    }, 10);
            }, null);
        }
        else
        {
            Debuger.Log("---  不需要增量更新，直接完成，下一步   gameID: " + gameID);
            // Nothing needs downloading, so the continuation runs without touching any version
            // files.
            m_CallBack?.Invoke();
        }
    }

    private void OnSuccess_DownloadResInfo_IncrementUpdate(int gameID, bool isServerRes)
    {
        Debuger.Log("--- 增量资源下载成功  gameID:  " + gameID + "   isServerRes: " + isServerRes);
        HandleIncrementUpdateSuccess(gameID);
    }

    private void OnFailed_DownloadResIncrementUpdate(int gameID, bool isServerRes, int errorCode)
    {
        Debuger.LogError("--- 增量资源下载失败 gameID: " + gameID + "   isServerRes: " + isServerRes + "    errorCode: " + errorCode);
        HandleIncrementUpdateFailed(gameID, errorCode);
    }

    private void HandleIncrementUpdateSuccess(int gameID)
    {
        Debuger.Log("--- 处理增量更新完成: gameID == " + gameID);
        // Writes the server listing as the new local ComparisonInfo.dm and then version.json, so
        // the next comparison starts from the downloaded state.
        WriteComparisonInfo(gameID);
        WriteResversionInfo(gameID);
        StartCoroutine(DelayNotiUpdateResAllComplete(gameID));
    }

    private void HandleIncrementUpdateFailed(int gameID, int errorCode)
    {
        Debuger.LogError("--- 处理增量更新失败: gameID == " + gameID + "  errorCode == " + errorCode);
        // Drops the cached listing so a failed attempt is never later written as the local one.
        m_ComparisonInfoDict.Remove(gameID);

        GlobalDispatcher.GetInstance().DispatchEvent("Down_Res_IncrementRes_Failed", gameID, errorCode);
        GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 65);
    }

    public void ReStartCheckServerVersion(int gameID)
    {
        // Retry entry point for incremental failures; it reuses the stored continuation.
        StartCheckServerVersion(m_CallBack, gameID);
    }

    private void WriteComparisonInfo(int gameID)
    {
        string assetbundle_game = PathDefine.GetGameNamePath(gameID);
        string dmPath = PathDefine.AssetBundlePath() + "/" + assetbundle_game + "/ComparisonInfo.dm";

        // The old listing is deleted first; the cached text is then written if present, and a
        // found cache entry is removed either way.
        if (File.Exists(dmPath))
        {
            Debuger.Log("--- 删除本地 ComparisonInfo 文件，重新下载");
            File.Delete(dmPath);
        }

        string text = null;

        if (!m_ComparisonInfoDict.TryGetValue(gameID, out text))
        {
            Debug.LogError("--- 获取增量更新配置文件失败");
            return;
        }

        m_ComparisonInfoDict.Remove(gameID);

        if (!string.IsNullOrEmpty(text))
        {
            File.WriteAllText(dmPath, text);
        }
    }

    private void WriteResversionInfo(int gameID)
    {
        // Consumes the m_resVersionDict entry, so a second call for the same game logs an error
        // and writes nothing.
        ResVersionInfo versionInfo = null;
        if (!m_resVersionDict.TryGetValue(gameID, out versionInfo))
        {
            Debuger.LogError("game version information error");
            return;
        }
        m_resVersionDict.Remove(gameID);

        string assetbundle_game = PathDefine.GetGameNamePath(gameID);
        string path = PathDefine.AssetBundlePath() + "/" + assetbundle_game + "/version.json";
        if (File.Exists(path))
        {
            Debuger.Log("--- 删除本地版本文件， 重新写入");
            File.Delete(path);
        }
        var jsonData = new JsonData();
        // Only ResVersion and PhoneVersion are saved; they are the two fields the incremental
        // check compares when this file is read back.
        jsonData["ResVersion"] = versionInfo.ResVersion;
        jsonData["PhoneVersion"] = versionInfo.PhoneVersion;

        string text = LitJson.JsonMapper.ToJson(jsonData);

        File.WriteAllText(path, text, Encoding.UTF8);
    }

    private Dictionary<string, ABFileMD5Data> DecodeComparisonInfo(string text)
    {
        Dictionary<string, ABFileMD5Data> dict = new Dictionary<string, ABFileMD5Data>();

        // Each CRLF-separated line has the form name|/path|md5|size, and the first character of
        // the path is dropped to form the key. For example, a.ab|/ui/a.ab|x|120 yields key ui/a.ab
        // with size 120. A line with fewer than four fields, a non-numeric size or a repeated path
        // throws.
        string[] lines = text.Replace("\r\n", "$").Split('$');

        string[] terms;
        ABFileMD5Data mD5;

        //去掉phone文件信息
        for (int i = 0; i < lines.Length; ++i)
        {
            // Empty lines, including the one after a trailing CRLF, and lines equal to this
            // literal are skipped.
            if (string.IsNullOrEmpty(lines[i]) || lines[i] == "Phone_1234567890")
            {
                continue;
            }
            terms = lines[i].Split('|');
            mD5 = new ABFileMD5Data();
            mD5.SourceName = terms[0];
            mD5.SourcePath = terms[1].Substring(1);
            mD5.FileMd5 = terms[2];
            mD5.Size = long.Parse(terms[3]);
            dict.Add(mD5.SourcePath, mD5);
        }
        return dict;
    }

    public int GetGameServerVersion(int gameID)
    {
        // -1 means no server version has been decoded for this game yet; WebGL requests then send
        // -1 as HallVersion.
        if (m_AllGameServerVersion.ContainsKey(gameID))
        {
            return m_AllGameServerVersion[gameID];
        }

        return -1;
    }

    #region WebGL 平台
    public void StartCheckWebGLServerVersion(Action cb, int gameID, bool isDirectDownload)
    {
        Debuger.Log("---  WebGL 平台 StartCheckServerVersion");

        m_CallBack = cb;

        // Without web caching the check completes at once. When the download is not direct, code
        // 50 is reported, the same code used elsewhere when no update is required.
        if (!AppConst.IsUseWebCache)
        {
            if (!isDirectDownload)
            {
                GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 50);
            }
            m_CallBack?.Invoke();
            return;
        }

        RequestWebCacheVersionData reqData = new RequestWebCacheVersionData();
        reqData.Name_Hall = AppConst.Name_Hall;
        reqData.GameID = gameID;
        reqData.AgentID = ConfigInfoManager.AgentID_General;
        if (gameID != 0)
        {
            // Games send AgentID -1; only the hall request carries the agent ID.
            reqData.AgentID = -1;
        }
        reqData.HallVersion = GetGameServerVersion(gameID);
        reqData.IsDirectDownload = isDirectDownload;
        reqData.LanguageKey = PathDefine.GetLanguagePath();

        string resInfo = LitJson.JsonMapper.ToJson(reqData);
        Debuger.Log("---   resInfo == " + resInfo);

        // The game's URL map is created once and emptied before each request, so entries from an
        // earlier check do not survive. OnSuccess_DownloadWebResInfo relies on this entry
        // existing.
        if (!m_WebVersionInfoDict.ContainsKey(gameID))
        {
            m_WebVersionInfoDict.Add(gameID, new Dictionary<string, string>());
        }
        m_WebVersionInfoDict[gameID].Clear();

        // The reply arrives asynchronously through the StartCheckWebGLServerVersion event, handled
        // by HandleWebGLServerVersionCallBack.
        PhoneManager.Instance.MyUnityCallJs("StartCheckWebGLServerVersion", resInfo);
    }

    public void HandleWebGLServerVersionCallBack(EventContext context)
    {
        if (context == null || context.m_data == null)
        {
            return;
        }

        // Only the first event argument is read. It must be JSON with IsDirectDownload as a
        // boolean, plus GameID and code, or the cast or parse throws.
        JsonData msgData = LitJson.JsonMapper.ToObject(context.m_data[0].ToString());
        bool isDirectDownload = (bool)msgData["IsDirectDownload"];
        int gameID = int.Parse(msgData["GameID"].ToString());
        int code = int.Parse(msgData["code"].ToString());

        // Codes 100 and 101 finish the check (101 after loading the cached URLs), and 102 builds a
        // web download. Any other code does nothing and leaves the continuation pending.
        if (code == 100)
        {
            Debuger.Log("--- 本地 web  缓存 不支持");
            if (!isDirectDownload)
            {
                GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 50);
            }
            m_CallBack?.Invoke();
        }
        else if (code == 102)
        {
            Debuger.Log("--- 本地 web  缓存 需要更新");
            AddDownloadWebResInfo(gameID, isDirectDownload);

        }
        else if (code == 101)
        {
            Debuger.Log("--- 获取到本地 web  缓存");
            // true only fills the URL map; completion is signalled here rather than inside
            // OnSuccess_DownloadWebResInfo.
            OnSuccess_DownloadWebResInfo(msgData, true);
            if (!isDirectDownload)
            {
                GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 50);
            }
            m_CallBack?.Invoke();
        }
    }

    private void AddDownloadWebResInfo(int gameID, bool isDirectDownload)
    {
        // Sizes come from the current m_ServerVersionInfo, which must hold the info decoded for
        // this gameID.
        ResVersionInfo updateVersionInfo = m_ServerVersionInfo;

        DownloadWebResInfo dnInfo = new DownloadWebResInfo();
        dnInfo.Name_Hall = AppConst.Name_Hall;
        dnInfo.LanguageKey = PathDefine.GetLanguagePath();
        dnInfo.GameID = gameID;

        dnInfo.AgentID = ConfigInfoManager.AgentID_General;
        if (gameID != 0)
        {
            dnInfo.AgentID = -1;
        }

        // Uses the HallVersion recorded from the decoded server file, so the paths match the
        // server folder; the value is -1 if none was recorded.
        dnInfo.HallVersion = GetGameServerVersion(gameID);

        string assetbundle_game = PathDefine.GetRelativePathByGameID(gameID);
        // Paths are full URLs, so HallVersion 12 gives
        // <DownResUrl>/<rel>/version_12/resources.zip; WebGL debug builds use StreamingAssets
        // instead.
        string versionPath = ConfigInfoManager.DownResUrl + "/" + assetbundle_game + "/version_" + dnInfo.HallVersion + "/";
        if (AppConst.IsWebGLDebug)
        {
            versionPath = PathDefine.StreamingAssetsPath() + "/" + assetbundle_game + "/version_" + dnInfo.HallVersion + "/";
        }

        string sourceName;
        WebFileData webFileData;
        if (gameID == 0)
        {
            sourceName = AppConst.WebPhoneZipName_Hall + ".zip";
            webFileData = new WebFileData();
            webFileData.SourceName = sourceName;
            webFileData.SourcePath = versionPath + sourceName;
            webFileData.Size = updateVersionInfo.PhoneSize;
            dnInfo.ResInfoDict.Add(webFileData);
        }
        //判断是否需要更新游戏的zip包，防止从大厅进去服务器文件大小为空，全为大厅文件还下载游戏zip包再解压的情况
        else if (updateVersionInfo.PhoneSize != 0)
        {
            sourceName = AppConst.WebPhoneZipName_Game + ".zip";
            webFileData = new WebFileData();
            webFileData.SourceName = sourceName;
            webFileData.SourcePath = versionPath + sourceName;
            webFileData.Size = updateVersionInfo.PhoneSize;
            dnInfo.ResInfoDict.Add(webFileData);
        }

        sourceName = "resources.zip";
        webFileData = new WebFileData();
        webFileData.SourceName = sourceName;
        webFileData.SourcePath = versionPath + sourceName;
        webFileData.Size = updateVersionInfo.ResSize;
        dnInfo.ResInfoDict.Add(webFileData);

        if (isDirectDownload)
        {
            WebDownloadManager.AddDownloadWebResInfo(dnInfo);
        }
        else
        {
            m_DownloadWebResInfoDict[gameID] = dnInfo;
            GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 51);
        }

    }

    public void OnSuccess_DownloadWebResInfo(JsonData msgData, bool isHasCache)
    {
        // msgData.data is an array of {name, data} pairs, stored as name to value for
        // GetWebVersionInfoUrl; a later duplicate name overwrites an earlier one.
        // m_WebVersionInfoDict must already hold the game, or the indexer throws.
        int gameID = int.Parse(msgData["GameID"].ToString());
        JsonData resData = msgData["data"];
        for (int i = 0; i < resData.Count; i++)
        {
            string key = resData[i]["name"].ToString();
            string value = resData[i]["data"].ToString();
            m_WebVersionInfoDict[gameID][key] = value;
        }

        Debuger.Log("--- web 资源下载成功: gameID == " + gameID);

        // With a cache, the caller handles completion itself; a fresh download reports progress
        // completion and overall completion, then runs the continuation.
        if (!isHasCache)
        {
            //给进度条显示用的消息
            GlobalDispatcher.GetInstance().DispatchEvent("DOWNLOAD_RES_COMPLETE", gameID);
            Debuger.Log("----- 通知资源全部更新完成 gameID: " + gameID);
            GlobalDispatcher.GetInstance().DispatchEvent("UPDATE_RES_ALL_COMPLETE", gameID);
            m_CallBack?.Invoke();
        }
    }

    public void OnFailed_DownloadWebResInfo(JsonData msgData)
    {
        // Reports code 66; ReStartCheckWebGLServerVersion reruns the check as a direct download.
        int gameID = int.Parse(msgData["GameID"].ToString());
        Debuger.Log("--- web 资源下载失败: gameID == " + gameID);
        GlobalDispatcher.GetInstance().DispatchEvent("Down_Res_DownloadWebRes_Failed", gameID);

        GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 66);
    }

    public void ReStartCheckWebGLServerVersion(int gameID)
    {
        StartCheckWebGLServerVersion(m_CallBack, gameID, true);
    }

    public string GetWebVersionInfoUrl(int gameID, string abName)
    {
        // Returns null when the game or bundle name is unknown, including right after a new check
        // has cleared the map.
        if (m_WebVersionInfoDict.ContainsKey(gameID) && m_WebVersionInfoDict[gameID].ContainsKey(abName))
        {
            return m_WebVersionInfoDict[gameID][abName];
        }

        return null;
    }
    #endregion

    #region 游戏资源更新相关

    /// <summary>
    /// 检查游戏资源版本信息
    /// </summary>
    /// <param name="gameID"></param>
    public void StartCheckGameResVersion(int gameID)
    {
        // Any job parked for this game by an earlier check is discarded first, so
        // StartDownloadGameRes sends only the latest one.
        if (AppConst.IsUseWebGL)
        {
            if (m_DownloadWebResInfoDict.ContainsKey(gameID))
            {
                m_DownloadWebResInfoDict.Remove(gameID);
            }
        }
        else
        {
            if (m_DownloadResInfoDict.ContainsKey(gameID))
            {
                m_DownloadResInfoDict.Remove(gameID);
            }
        }

        // This flow reports through CSTOLUA_CheckGameResCB codes instead of a continuation.
        // Clearing the field keeps a stale continuation from firing when these downloads finish.
        m_CallBack = null;

        gameID = gameID == -1 ? 0 : gameID;

        string versionRelativePath = PathDefine.GetRelativePathByGameID(gameID);

        string path = $@"{versionRelativePath}/version_{ConfigInfoManager.AgentID_General}.json?v={DateTime.Now.ToString("yymmddhhmmss")}";

        if (gameID != 0)
        {
            path = $@"{versionRelativePath}/version.json?v={DateTime.Now.ToString("yymmddhhmmss")}";
        }

        GetServicePath(path, false,
            (url) =>
            {
                // The request runs in a coroutine using UnityWebRequest rather than
                // WebDataManager.
                StartCoroutine(ICheckGameResVersion(url, gameID));
            },
            () =>
            {
                Debuger.LogError("--- 这里回调不会触发，暂时不处理");
            });
    }

    IEnumerator ICheckGameResVersion(string versionURL, int gameID)
    {
        Debuger.Log("versionURL：" + versionURL);
        GMUtil.CheckUrlIsHttps(versionURL);

        using (UnityWebRequest request = UnityWebRequest.Get(versionURL))
        {
            request.timeout = 10;
            yield return request.SendWebRequest();
            // A non-200 status or any transport error counts as a failure; hitting the 10 s
            // timeout also shows up as an error here.
            if (request.responseCode != 200 || !string.IsNullOrEmpty(request.error))
            {
                Debuger.LogError("ICheckGameResVersion failed: " + request.error + "  responseCode = " + request.responseCode);
                GetGameVersionFail(gameID);
            }
            else
            {
                byte[] datas = GMUtil.RemoveBOM(request.downloadHandler.data);

                string text = Encoding.UTF8.GetString(datas);

                if (string.IsNullOrEmpty(text))
                {
                    GetGameVersionFail(gameID);
                }
                else
                {
                    //这里请求的服务器的版本信息
                    m_ServerVersionInfo = DecodeUpdateVersion(text, gameID);
                    // The shared m_ServerVersionInfo now holds this game's info, which later steps
                    // such as IAddDownloadGameResInfo_IncrementUpdate read.
                    if (m_ServerVersionInfo != null)
                    {
                        if (AppConst.IsUseWebGL)
                        {
                            // A null callback plus non-direct mode makes the WebGL path park any
                            // download and report through codes 50 and 51.
                            StartCheckWebGLServerVersion(null, gameID, false);
                        }
                        else
                        {
                            string assetbundle_game = PathDefine.GetGameNamePath(gameID);

                            string localVersion = PathDefine.AssetBundlePath() + "/" + assetbundle_game + "/version.json";

                            if (File.Exists(localVersion))
                            {
                                Debuger.Log("--- 读取本地版本文件信息,准备增量更新：gameID == " + gameID);
                                //1. =  增量更新   

                                string text_local = File.ReadAllText(localVersion);
                                // On null, only DecodeUpdateVersion's failure events are sent and
                                // nothing else is reported.
                                ResVersionInfo localResVersionInfo = DecodeUpdateVersion(text_local, -1);//这个不需要写入map<游戏id,版本>
                                if (localResVersionInfo != null)
                                {
                                    if (localResVersionInfo.PhoneVersion < m_ServerVersionInfo.PhoneVersion ||
                                        localResVersionInfo.ResVersion < m_ServerVersionInfo.ResVersion)
                                    {
                                        Debuger.Log("--- 准备增量更新 Phone_x 文件 ：" + localResVersionInfo.PhoneVersion + " ---> " + m_ServerVersionInfo.PhoneVersion);
                                        Debuger.Log("--- 准备增量更新 resources 文件 : " + localResVersionInfo.ResVersion + " ---> " + m_ServerVersionInfo.ResVersion);


                                        string versionRelativePath = PathDefine.GetRelativePathByGameID(gameID) + "/version_" + m_ServerVersionInfo.HallVersion + "/ComparisonInfo.dm";

                                        GetServicePath(versionRelativePath, false, (path) => { StartCoroutine(IAddDownloadGameResInfo_IncrementUpdate(path, gameID)); }, null);

                                    }
                                    else
                                    {
                                        Debuger.Log("---  不需要增量更新，直接完成，下一步   gameID: " + gameID);
                                        // The game is up to date: code 50 is reported and no job
                                        // is parked.
                                        GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 50);
                                    }
                                }

                            }
                            else
                            {
                                Debuger.Log("--- 本地版本文件信息不存在,zip更新：gameID == " + gameID);
                                //2. = zip 更新 
                                AddDownloadResInfo_Zip(gameID, true, false);
                            }
                        }
                    }
                }
            }
        }
    }

    IEnumerator IAddDownloadGameResInfo_IncrementUpdate(string comparisonInfoURL, int gameID)
    {
        // Does the same comparison as AddDownloadResInfo_IncrementUpdate, except that the local
        // listing is read before the request. The resulting job is parked in m_DownloadResInfoDict
        // with code 51 for StartDownloadGameRes.
        string assetbundle_game = PathDefine.GetGameNamePath(gameID);

        string localResText = File.ReadAllText(PathDefine.AssetBundlePath() + "/" + assetbundle_game + "/ComparisonInfo.dm");

        Dictionary<string, ABFileMD5Data> localResDict = DecodeComparisonInfo(localResText);
        Debuger.Log("comparisonInfoURL：" + comparisonInfoURL);
        GMUtil.CheckUrlIsHttps(comparisonInfoURL);

        using (UnityWebRequest request = UnityWebRequest.Get(comparisonInfoURL))
        {
            request.timeout = 10;
            yield return request.SendWebRequest();

            if (request.responseCode != 200 || !string.IsNullOrEmpty(request.error))
            {
                Debuger.LogError("comparisonInfoURL failed: " + request.error + "  responseCode = " + request.responseCode);
                HandleIncrementUpdateFailed(gameID, 3);
            }
            else
            {
                byte[] datas = GMUtil.RemoveBOM(request.downloadHandler.data);

                string text = Encoding.UTF8.GetString(datas);

                if (string.IsNullOrEmpty(text))
                {
                    HandleIncrementUpdateFailed(gameID, 4);
                }
                else
                {
                    m_ComparisonInfoDict[gameID] = text;

                    DownloadResInfo dnInfo = new DownloadResInfo();
                    dnInfo.GameID = gameID;
                    dnInfo.HallVersion = m_ServerVersionInfo.HallVersion;
                    dnInfo.IsServerRes = true;
                    dnInfo.IsIncrementUpdate = true;
                    dnInfo.UpdateState = AppUpdateState.NORMAL;

                    Dictionary<string, ABFileMD5Data> serverResMap = DecodeComparisonInfo(text);

                    Debuger.Log("--- 开始比对更新");
                    ABFileMD5Data mD5;

                    foreach (var serverRes in serverResMap)
                    {
                        mD5 = serverRes.Value;

                        if (localResDict.ContainsKey(serverRes.Key))
                        {
                            if (localResDict[serverRes.Key].FileMd5 != mD5.FileMd5)
                            {
                                dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);
                            }
                        }
                        else
                        {
                            dnInfo.ResInfoDict.Add(mD5.SourcePath, mD5);
                        }
                    }

                    dnInfo.SuccessFunc = OnSuccess_DownloadResInfo_IncrementUpdate;
                    dnInfo.FailFunc = OnFailed_DownloadResIncrementUpdate;
                    m_resVersionDict[gameID] = m_ServerVersionInfo;
                    m_DownloadResInfoDict[gameID] = dnInfo;
                    GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 51);
                }
            }
        }
    }

    private void GetGameVersionFail(int gameID)
    {
        Debuger.LogError("下载游戏失败" + gameID);
        string versionRelativePath = PathDefine.GetRelativePathByGameID(gameID);

        string persistentVersion = $@"{PathDefine.GetPersistentDataPath()}/{versionRelativePath}/version.json";

        // Outside WebGL, an unpacked version.json in persistent data for this game reports 50, the
        // same code as an up-to-date game; otherwise 61 is sent.
        if (!AppConst.IsUseWebGL && File.Exists(persistentVersion))
        {
            //在删除资源的时候，重新获取游戏版本
            GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 50);
        }
        else
        {
            //进入游戏，异常统一走这个方法
            GlobalDispatcher.GetInstance().DispatchEvent("CSTOLUA_CheckGameResCB", gameID, 61);
        }
    }

    public void StartDownloadGameRes(int gameID)
    {
        // Does nothing when no job is parked for the game, for example after the check reported 50
        // or failed.
        if (AppConst.IsUseWebGL)
        {
            if (m_DownloadWebResInfoDict.ContainsKey(gameID))
            {
                WebDownloadManager.AddDownloadWebResInfo(m_DownloadWebResInfoDict[gameID]);
                m_DownloadWebResInfoDict.Remove(gameID);
            }
        }
        else
        {
            if (m_DownloadResInfoDict.ContainsKey(gameID))
            {
                DownloadManager.AddDownloadResInfo(m_DownloadResInfoDict[gameID]);
                m_DownloadResInfoDict.Remove(gameID);
            }
        }
    }

    public void StopDownloadSingleGameRes(int gameID)
    {
        // Forwards to the download manager for the current platform; jobs parked in the
        // dictionaries are not touched.
        if (AppConst.IsUseWebGL)
        {
            WebDownloadManager.StopDownloadRes(gameID);
        }
        else
        {
            DownloadManager.StopDownloadRes(gameID);
        }
    }

    //检查单个游戏资源版本
    public void StartCheckSingleGameResVersion(int gameID, Action cb)
    {
        // Chains the stages through parameterless continuations: server version, then (on
        // non-WebGL) the bundled package, then the server update, then StartLoadEnterGame. Each
        // step passes the next method as its continuation, and m_SingleGameID carries the game
        // between them.
        m_SingleGameCallBack = cb;

        m_SingleGameID = gameID;

        if (AppConst.IsUseWebGL)
        {
            StartGetServerVersionInfo(StartCheckSingleGameServerVersion, m_SingleGameID);
        }
        else
        {
            StartGetServerVersionInfo(StartCheckSingleGameLocalPackageVersion, m_SingleGameID);
        }
    }

    /// <summary>
    /// Non-WebGL step: unpacks the bundled package when it is current, then continues to the server
    /// check.
    /// </summary>
    private void StartCheckSingleGameLocalPackageVersion()
    {
        StartCheckLocalPackageVersion(StartCheckSingleGameServerVersion, m_SingleGameID);
    }

    /// <summary>
    /// StartCheckServerVersion picks the WebGL cache, incremental or zip update for the game, and
    /// finally reaches StartLoadEnterGame through m_CallBack.
    /// </summary>
    private void StartCheckSingleGameServerVersion()
    {
        StartCheckServerVersion(StartLoadEnterGame, m_SingleGameID);
    }

    private void StartLoadEnterGame()
    {
        // Runs the caller's continuation once every update stage for the game is done.
        m_SingleGameCallBack?.Invoke();
    }
    #endregion
}
