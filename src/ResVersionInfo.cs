using UnityEngine;

/// <summary>
/// 解析 Dataconfig.json 中的数据信息
/// </summary>
public class ResVersionInfo
{
    /// <summary>
    /// 热更版本号
    /// </summary>
    public int HallVersion;



    /// <summary>
    /// 大厅的资源版本号 （2018116 + ResMd5）
    /// </summary>
    public int ResVersion;
    
    /// <summary>
    /// 资源的 MD，校验资源压缩包用
    /// </summary>
    public string ResMd5;

    /// <summary>
    /// 资源压缩包大小
    /// </summary>
    public long ResSize;



    /// <summary>
    /// 大厅新游戏的资源版本号 （2018116 + PhoneMd5）
    /// </summary>
    public int PhoneVersion;

    /// <summary>
    /// 新游戏的 MD，校验在线游戏资源压缩包用
    /// </summary>
    public string PhoneMd5;

    /// <summary>
    /// 在线游戏的资源压缩包大小
    /// </summary>
    public long PhoneSize;



    /// <summary>
    /// 是否强制更新
    /// </summary>
    public bool IsForceUpdate = true;

    /// <summary>
    /// 更新提示
    /// </summary>
    public string UpdateTip = "update";

    /// <summary>
    /// 更新地址
    /// </summary>
    public string InstallPackageUrl = "url";

    /// <summary>
    /// 安装包的版本号
    /// </summary>
    public int InstallPackVersion;

    /// <summary>
    /// Until the config is parsed, versions and sizes are zero, MD5 strings are empty and forced
    /// update is on.
    /// </summary>
    public ResVersionInfo()
    {
        HallVersion = 0;
        
        ResVersion = 0;
        ResMd5 = "";
        ResSize = 0;
        
        PhoneVersion = 0;
        PhoneMd5 = "";
        PhoneSize = 0;

        // Forced update stays on when no parsed value replaces it.
        IsForceUpdate = true;

        InstallPackVersion = 0;
    }
}
