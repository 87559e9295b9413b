/*
 * Builds file-system and URL paths for asset bundles from Application.dataPath, the current
 * language key and AppConst.PlatformPath. Bundle paths follow
 * dataPath/language/Phone/AssetBundle/PC, with a game folder or download folder below it.
 * GetLanguagePath is read on every call, so a language change affects the next path built.
 */
using UnityEngine;

public class PathDefine
{
    public static string GetBuildAssetBundlePath()
    {
        // Goes one level up from Application.dataPath, so build output sits beside that folder,
        // not inside it.
        return Application.dataPath + "/../AssetBundle";
    }

    public static string GetSourceAssetBundlePath()
    {
        return Application.dataPath + "/AssetBundle";
    }

    /// <summary>
    /// Returns Application.dataPath, not Application.persistentDataPath, so every path below is
    /// rooted there.
    /// </summary>
    public static string GetPersistentDataPath()
    {
        return Application.dataPath;
    }

    /// <summary>
    /// With language key "en" this yields dataPath + "/en/Phone/AssetBundle/PC";
    /// AssetBundleLoadPath builds the same string.
    /// </summary>
    public static string AssetBundlePath()
    {
        return GetPersistentDataPath() + "/" + GetLanguagePath() + "Phone" + "/AssetBundle/" + AppConst.PlatformPath();
    }

    public static string AssetBundleLoadPath()
    {
        return GetPersistentDataPath() + "/" + GetLanguagePath() + "Phone" + "/AssetBundle/" + AppConst.PlatformPath();
    }

    public static string AssetBundleDownPath()
    {
        // Same root as AssetBundlePath with "/download" added, e.g.
        // ".../en/Phone/AssetBundle/PC/download".
        return GetPersistentDataPath() + "/" + GetLanguagePath() + "Phone" + "/AssetBundle/" + AppConst.PlatformPath() + "/download";
    }

    /// <summary>
    /// iOS uses the Raw folder, Android a jar:file URL into the APK's assets, and every other
    /// platform the StreamingAssets folder under dataPath.
    /// </summary>
    public static string AppContentPath()
    {
        string path = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                path = Application.dataPath + "/Raw";
                break;
            case RuntimePlatform.Android:
                path = "jar:file://" + Application.dataPath + "!/assets";
                break;
            default:
                path = Application.dataPath + "/StreamingAssets";
                break;
        }

        return path;
    }

    public static string StreamingAssetsPath()
    {
        string path = Application.streamingAssetsPath;
        path = path.Contains("://") ? path : "file://" + path;

        return path;
    }

    /// <summary>
    /// Game ID 0 maps to AppConst.Name_Hall; any other ID, negatives included, becomes its decimal
    /// text.
    /// </summary>
    public static string GetGameNamePath(int gameID)
    {
        if (gameID == 0)
        {
            return AppConst.Name_Hall;
        }
        else
        {
            return gameID.ToString();
        }
    }

    /// <summary>
    /// Relative path without a leading slash: with language "en", ID 0 gives
    /// "en/Phone/AssetBundle/PC/hall_xxx" and ID 5 gives "en/Phone/AssetBundle/PC/5".
    /// </summary>
    public static string GetRelativePathByGameID(int gameID)
    {
        string name = GetGameNamePath(gameID);

        return string.Format("{0}Phone/AssetBundle/{1}/{2}", GetLanguagePath(), AppConst.PlatformPath(), name);
    }

    public static string GetLanguagePath()
    {
        // Appends the slash so callers can join the next segment directly.
        return MILEFEN.LocalizationManager.GetLanguageKey() + "/";
    }
}
