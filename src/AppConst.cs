/*
 * Central app settings: mutable static switches and canvas size, fixed key and file-name strings,
 * and two platform helpers. PathDefine reads PlatformPath and Name_Hall to build bundle paths, so
 * changing either one moves every asset-bundle path built there.
 */
using UnityEngine;

public class AppConst
{
    public static bool IsDebug = true;
    public static bool IsWebGLDebug = false;

    public const int GameFrameRate = 60;

    public const string ExtName = ".unity3d";

    public const int PARENT_NUM = 1;
    public const float RES_SIZE = 1.0f;
    public const float RES_MAX_SIZE = 2.0f;

    public static bool IsUseHotUpdate = true;
    public static bool IsUseWebGL = false;
    public static bool IsUseWebSocket = false;
    public static bool IsUseWebCache = false;
    public static bool IsSupportPlayVideo = true;

    public static int CanvasWidth = 1280;
    public static int CanvasHeight = 720;

    /// <summary>
    /// Key strings whose values are the same text as their own names.
    /// </summary>
    public const string Key_CurrentIndex_ResDownload = "Key_CurrentIndex_ResDownload";
    public const string Key_CurrentIndex_GameServer = "Key_CurrentIndex_GameServer";
    public const string Key_CurrentIndex_BroadcastServer = "Key_CurrentIndex_BroadcastServer";
    public const string Key_CurrentIndex_WEB_SERVICE_URL = "Key_CurrentIndex_WEB_SERVICE_URL";

    // 後端要求傳入 分享來源 => 遊戲/Key 的 RefererID、mobile版/玩家註冊 的 Agentid 分享連結宣告Key
    public const string Key_RefererID_ShareLink = "Key_RefererID_ShareLink";
    public const string Key_Agentid_ShareLink = "Key_Agentid_ShareLink";

    public const string Key_WebGL_Mac_Card = "Key_WebGL_Mac_Card";

    public const string MainVideoName = "video.mp4";
    public const string Key_MainVideo_InstallPackVersion = "Key_MainVideo_InstallPackVersion";

    public const string BaseName_Hall = "hall";
    public const string BaseWebPhoneZipName_Hall = "Phone";
    public const string ResourcesZipName_Hall = "resources";

    public const string ComparisonInfoSplitStr = "Phone_1234567890";

    public const int NickNameLen = 6;

    /// <summary>
    /// Static rather than const, so it can be changed at run time; PathDefine.GetGameNamePath
    /// returns it for game ID 0.
    /// </summary>
    public static string Name_Hall = "hall_xxx";
    public static string WebPhoneZipName_Hall = "Phone_x";
    public static string WebPhoneZipName_Game = "Phone";

    private static bool IsHasGetIsMobile = false;
    private static bool IsMobile = false;
    /// <summary>
    /// Returns "PC" whatever the platform, so every bundle path PathDefine builds uses the "PC"
    /// folder.
    /// </summary>
    public static string PlatformPath()
    {
        return "PC";
    }

    /// <summary>
    /// Reads Application.isMobilePlatform on the first call and caches it in IsMobile;
    /// IsHasGetIsMobile marks the cache as filled, so later calls skip the Unity query.
    /// </summary>
    public static bool IsMobilePlatform()
    {
        if (IsHasGetIsMobile == false)
        {
            IsHasGetIsMobile = true;

            IsMobile = Application.isMobilePlatform;
        }

        return IsMobile;
    }
}
