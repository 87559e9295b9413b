/*
 * Registers every start-up manager on the AppFacade under a string name. It then runs their
 * StartUp steps one after another, handing each manager the next private method as its completion
 * callback. The chain goes config, start video, then version update. On WebGL the version manager
 * leads straight to the server version check; otherwise the chain first passes through the
 * installation-package and local-package checks. The last callback, StartUpGame, starts the Lua,
 * server and game managers, and no step runs until the manager before it invokes its callback.
 */
using UnityEngine;
using LitJson;
/// <summary>
/// 读取配置表数据
/// </summary>
public class GameStartUp : Singleton<GameStartUp>
{

    /// <summary>
    /// 游戏启动
    /// </summary>
    public void Execute()
    {
        Debuger.Log("---- GameStartUp");
        //顺序不要弄错
        Singleton<AppFacade>.Instance.AddManager<AppViewManager>("AppViewManager");
        // Each name string is the key that the GetManager calls in this class and in ManagerBase
        // use, so a manager must be looked up with exactly the name it was added under.
        Singleton<AppFacade>.Instance.AddManager<ConfigInfoManager>("ConfigInfoManager");
        Singleton<AppFacade>.Instance.AddManager<WebDataManager>("WebDataManager");
        Singleton<AppFacade>.Instance.AddManager<VersionUpdateManager>("VersionUpdateManager");
        Singleton<AppFacade>.Instance.AddManager<DownloadManager>("DownloadManager");
        Singleton<AppFacade>.Instance.AddManager<WebDownloadManager>("WebDownloadManager");
        Singleton<AppFacade>.Instance.AddManager<ThreadManager>("ThreadManager");
        Singleton<AppFacade>.Instance.AddManager<ResourceManager>("ResourceManager");
        Singleton<AppFacade>.Instance.AddManager<LuaManager>("LuaManager");
        Singleton<AppFacade>.Instance.AddManager<GameManager>("GameManager");
        Singleton<AppFacade>.Instance.AddManager<ServerManager>("ServerManager");
        Singleton<AppFacade>.Instance.AddManager<StartVideoManager>("StartVideoManager");
        Singleton<AppFacade>.Instance.AddManager<AtlasManager>("AtlasManager");

        Singleton<AppFacade>.Instance.AddManager<FishTraceManager>("FishTraceManager");




        // The callback chain starts only after every AddManager call, since each step fetches its
        // manager by name.
        ConfigInfoManagerStartUp();
    }
    /// <summary>
    /// 启动事件配置管理器
    /// </summary>
    void ConfigInfoManagerStartUp()
    {
        // Control moves on only when ConfigInfoManager invokes the callback it receives; the same
        // holds for every later step.
        Singleton<AppFacade>.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager").StartUp(StartVideoManagerStartUp);
    }
    void StartVideoManagerStartUp()
    {
        Singleton<AppFacade>.Instance.GetManager<StartVideoManager>("StartVideoManager").StartUp(VersionUpdateManagerStartUp);
    }
    /// <summary>
    /// 启动事件资源更新
    /// </summary>
    void VersionUpdateManagerStartUp()
    {
        if (AppConst.IsUseWebGL)
        { 
            //获取asset资源目录
            Singleton<AppFacade>.Instance.GetManager<WebDownloadManager>("WebDownloadManager").StartUp(null);
            // WebDownloadManager gets a null callback, so the chain does not wait for it, and the
            // version manager's callback goes straight to the server check, skipping the package
            // checks of the other branch.
            Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartUp(VersionUpdateManagerStartCheckServerVersion);
            return;
        }

        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartUp(VersionUpdateManagerCheckUpdateInstallationPackage);
    }


    void VersionUpdateManagerCheckUpdateInstallationPackage()
    {
        // On the non-WebGL path the start video is destroyed here and again at the server check,
        // which is the first step the WebGL path reaches after the video.
        Singleton<AppFacade>.Instance.GetManager<StartVideoManager>("StartVideoManager").DestroyVideo();
        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").CheckUpdateInstallationPackage(VersionUpdateManagerStartCheckLocalPackageVersion);
    }

    void VersionUpdateManagerStartCheckLocalPackageVersion()
    {
        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartCheckLocalPackageVersion(VersionUpdateManagerStartCheckServerVersion, 0);
    }
    void VersionUpdateManagerStartCheckServerVersion()
    {
        Singleton<AppFacade>.Instance.GetManager<StartVideoManager>("StartVideoManager").DestroyVideo();
        // StartUpGame is the final callback on both branches.
        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartCheckServerVersion(StartUpGame, 0);
    }


    void VersionUpdateManagerStartGetServerVersionInfo_Channel()
    {
        if (AppConst.IsUseWebGL)
        {
            Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartGetServerVersionInfo(VersionUpdateManagerStartCheckServerVersion_Channel, 10300110);
            return;
        }
        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartGetServerVersionInfo(VersionUpdateManagerStartCheckLocalPackageVersion_Channel, 10300110);
    }

    void VersionUpdateManagerStartCheckLocalPackageVersion_Channel()
    {
        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartCheckLocalPackageVersion(VersionUpdateManagerStartCheckServerVersion_Channel, 10300110);
    }
    void VersionUpdateManagerStartCheckServerVersion_Channel()
    {
        Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").StartCheckServerVersion(StartUpGame, 10300110);
    }

    /// <summary>
    /// 启动游戏
    /// </summary>
    void StartUpGame()
    {
        // LuaManager creates its LuaEnv in StartUp, and until that call its DoString has no
        // environment to run in.
        Debuger.Log("--- 欢迎您进入游戏");
        //启动lua管理器
        Singleton<AppFacade>.Instance.GetManager<LuaManager>("LuaManager").StartUp(null);
        Singleton<AppFacade>.Instance.GetManager<ServerManager>("ServerManager").StartUp(null);
        //启动游戏管理器,并请求平台登录接口
        Singleton<AppFacade>.Instance.GetManager<GameManager>("GameManager").StartUp(null);
    }
}
