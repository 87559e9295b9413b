/*
 * Fixed name strings for the app's managers, kept in one place so every caller uses the same
 * spelling. Each value is exactly the text of its constant's name, so the value and identifier
 * stay interchangeable when read.
 */
using UnityEngine;

public class ManagerName
{
    public const string AppViewManager = "AppViewManager";
    public const string ConfigInfoManager = "ConfigInfoManager";
    public const string VersionUpdateManager = "VersionUpdateManager";
    public const string WebDataManager = "WebDataManager";
    public const string ThreadManager = "ThreadManager";
    public const string DownloadManager = "DownloadManager";
    public const string WebDownloadManager = "WebDownloadManager";
    public const string ResourceManager = "ResourceManager";
    public const string LuaManager = "LuaManager";
    public const string GameManager = "GameManager";
    public const string ServerManager = "ServerManager";
    public const string StartVideoManager = "StartVideoManager";
    public const string AtlasManager = "AtlasManager";
    public const string FishTraceManager = "FishTraceManager";
}
