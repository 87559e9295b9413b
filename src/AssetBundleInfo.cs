/*
 * AssetBundleInfo pairs a loaded AssetBundle with a reference counter that starts at 0.
 * AssetBundleObject groups the manifest, the dependency table, loaded bundles, pending load
 * requests and error records, with each dictionary keyed by a string and created empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleInfo
{
    public AssetBundle m_AssetBundle;
    /// <summary>
    /// Set to 0 by the constructor; nothing in this file changes it.
    /// </summary>
    public int m_ReferencedCount;

    public AssetBundleInfo(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 0;
    }
}

/// <summary>
/// 用于异步加载AB包中的资源 或者 下载AB包资源
/// </summary>
public class AssetBundleObject
{
    //在未登录大厅之前，是否可以加载MainAB包中的资源
    public bool IsCanLoadRes = false;

    public AssetBundleManifest ABManifest = null;
    public string[] AllManifests = null;
    public Dictionary<string, string[]> Dependencies = new Dictionary<string, string[]>();
    public Dictionary<string, AssetBundleInfo> AllABInfoDict = new Dictionary<string, AssetBundleInfo>();
    public Dictionary<string, List<LoadABRequest>> AllLoadABRequestDict = new Dictionary<string, List<LoadABRequest>>();
    public Dictionary<string, ABRequestErrorInfo> AllABRequestErrorInfoDict = new Dictionary<string, ABRequestErrorInfo>();
}
