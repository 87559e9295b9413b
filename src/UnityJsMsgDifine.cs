/*
 * One event name and four method names, each value being the part of the constant's name after its
 * prefix.
 */
using UnityEngine;

public class UnityJsMsgDifine
{
    public const string EventName_JsCallUnity = "JsCallUnity";

    public const string MethodName_StartCheckWebGLServerVersion = "StartCheckWebGLServerVersion";
    public const string MethodName_BeginDownloadWebResInfo = "BeginDownloadWebResInfo";
    public const string MethodName_CancelDownloadWebResInfo = "CancelDownloadWebResInfo";
    public const string MethodName_GetLocalWebCacheVideoUrl = "GetLocalWebCacheVideoUrl";
}
