/*
 * Gives static access to the application's manager objects. Most are looked up from the AppFacade
 * singleton through GetManager, while the phone manager comes from its own Instance property.
 */
using System;
using System.Security.Cryptography;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using System.Security;

public class LuaHelperUtil
{
    /// <summary>
    /// Each lookup passes the type and a string key equal to the type name; the key must match the
    /// name the manager was registered under.
    /// </summary>
    public static LuaManager GetLuaManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<LuaManager>("LuaManager");
    }
    public static ResourceManager GetResourceManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<ResourceManager>("ResourceManager");
    }
    public static ConfigInfoManager GetConfigInfoManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager");
    }
    /// <summary>
    /// Unlike the others, this bypasses AppFacade and reads PhoneManager's own singleton.
    /// </summary>
    public static PhoneManager GetPhoneManager()
    {
        return PhoneManager.Instance;
    }
    public static ServerManager GetServerManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<ServerManager>("ServerManager");
    }
    public static VersionUpdateManager GetVersionUpdateManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager");
    }
    public static AtlasManager GetAtlasManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<AtlasManager>("AtlasManager");
    }
    public static FishTraceManager GetFishTraceManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<FishTraceManager>("FishTraceManager");
    }
    public static WebDataManager GetWebDataManager()
    {
        return Singleton<AppFacade>.Instance.GetManager<WebDataManager>("WebDataManager");
    }
}
