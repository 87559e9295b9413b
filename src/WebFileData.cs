using UnityEngine;

/// <summary>
/// Web resource entry. Unlike ABFileMD5Data, it carries no MD5.
/// </summary>
public class WebFileData
{
    /// <summary>
    /// 文件名字
    /// </summary>
    public string SourceName;

    /// <summary>
    /// 文件路径
    /// </summary>
    public string SourcePath;

    /// <summary>
    /// 文件大小KB
    /// </summary>
    public long Size;
}
