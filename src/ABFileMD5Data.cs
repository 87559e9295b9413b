using UnityEngine;

/// <summary>
/// 镜像文件中要下载AB包的记录
/// </summary>
public class ABFileMD5Data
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
    /// 文件的Md5
    /// </summary>
    public string FileMd5;

    /// <summary>
    /// 文件大小KB
    /// </summary>
    public long Size;

    public bool IsNeedUpdate;

    /// <summary>
    /// Fields are joined with "|" in the order name, path, MD5, size, for example
    /// "a.unity3d|x/a|&lt;md5&gt;|12".
    /// </summary>
    public override string ToString()
    {
        return this.SourceName + "|" + this.SourcePath + "|" + this.FileMd5 + "|" + this.Size.ToString();
    }
}
