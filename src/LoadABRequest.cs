using UnityEngine;

/// <summary>
/// 当A包是 AB.lua 、 B包是 AB包中资源时
/// 同时进行A包和B包的加载，有时会出现A包需要加载的资源未加载完B包资源的情况
/// B包资源包含了A包资源，在发生这种情况时 有方法处理A资源，
/// 但B包处理完后无法回调，所以需要保存一下处理请求，在B包资源加载完后，
/// 再来处理一次访问A包资源的请求
/// </summary>
public class LoadABRequest
{
    /// <summary>
    /// Assets to load, by type and names. Func receives the loaded objects.
    /// </summary>
    public System.Type AssetType;
    public string[] AssetNames;
    public System.Action<object[]> Func;
}
