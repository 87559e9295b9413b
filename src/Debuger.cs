/*
 * Thin wrappers over Unity's Debug.Log, LogError and LogWarning that print only while
 * AppConst.IsDebug is true, so all logging routed through here goes silent when that flag is off.
 */
using UnityEngine;

public class Debuger
{

    public static void Log(object message)
    {
        if (AppConst.IsDebug)
        {
            Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        if (AppConst.IsDebug)
        {
            Debug.LogError(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (AppConst.IsDebug)
        {
            Debug.LogWarning(message);
        }
    }


}
