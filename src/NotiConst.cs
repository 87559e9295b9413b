/*
 * Named string constants, grouped as update progress, resource download and extraction,
 * preloading, failures, server and broadcast connection, app focus changes and the escape key.
 * Each can be passed as the type string to EventDispatcher, which matches types by exact string.
 * Most values equal their constant's name; one does not, so code must use the constants and not
 * retype the text.
 */
using UnityEngine;

public class NotiConst
{
    public const string UPDATE_EXTRACT = "UPDATE_EXTRACT";
    public const string UPDATE_DOWNLOAD = "UPDATE_DOWNLOAD";
    public const string UPDATE_PROGRESS = "UPDATE_PROGRESS";

    /// <summary>
    /// These five mark steps and completion of resource download and extraction, plus the point
    /// where all updating is done.
    /// </summary>
    public const string DOWNLOAD_RES = "DOWNLOAD_RES";
    public const string DOWNLOAD_RES_COMPLETE = "DOWNLOAD_RES_COMPLETE";
    public const string EXTRACT_RES = "EXTRACT_RES";
    public const string EXTRACT_RES_COMPLETE = "EXTRACT_RES_COMPLETE";
    public const string UPDATE_RES_ALL_COMPLETE = "UPDATE_RES_ALL_COMPLETE";

    public const string PRELOAD_RES_START = "PRELOAD_RES_START";
    public const string PRELOAD_RES_SET_LOADING_INFO = "PRELOAD_RES_SET_LOADING_INFO";
    public const string PRELOAD_RES_COMPLETE = "PRELOAD_RES_COMPLETE";
    public const string LOAD_RES_ALL_COMPLETE = "LOAD_RES_ALL_COMPLETE";

    /// <summary>
    /// Failure cases from reloading, version loading, package download, local extraction,
    /// incremental download, web cache download and version decoding.
    /// </summary>
    public const string Load_Res_Failed_To_Reload = "Load_Res_Failed_To_Reload";
    public const string Load_Res_Failed_Click_Reload = "Load_Res_Failed_Click_Reload";
    public const string Load_ServerVersion_Failed = "Load_ServerVersion_Failed";
    public const string Down_Res_ServerPackage_Failed = "Down_Res_ServerPackage_Failed";
    public const string Extract_LocalPackage_Failed = "Extract_LocalPackage_Failed";
    public const string Down_Res_IncrementRes_Failed = "Down_Res_IncrementRes_Failed";
    /// <summary>
    /// Its value differs from its constant name, so a listener registered with the literal name
    /// would never match.
    /// </summary>
    public const string Down_Res_WebCacheRes_Failed = "Down_Res_DownloadWebRes_Failed";
    public const string DecodeUpdateVersion_Failed = "DecodeUpdateVersion_Failed";

    /// <summary>
    /// 檢查遊戲資源 成功或失敗之後的 CallBack
    /// </summary>
    public const string CSTOLUA_CheckGameResCB = "CSTOLUA_CheckGameResCB";

    public const string NetWork_Msg_Info_Open = "NetWork_Msg_Info_Open";
    public const string NetWork_Msg_Info_Close = "NetWork_Msg_Info_Close";

    public const string HallNetDispatchData = "HallNetDispatchData";
    public const string GameNetDispatchData = "GameNetDispatchData";
    public const string CSTOLUA_ConnectServerSuccess = "CSTOLUA_ConnectServerSuccess";
    public const string CSTOLUA_ConnectingServer = "CSTOLUA_ConnectingServer";
    public const string ReceiveServerMessage = "ReceiveServerMessage";
    public const string LOGIN_SUCCESS = "LOGIN_SUCCESS";
    public const string LOGIN_FAIL = "LOGIN_FAIL";

    public const string ConnectingBroadcast = "ConnectingBroadcast";
    /// <summary>
    /// Spelled as it stands in both name and value, so dispatch and listen must both use this
    /// constant.
    /// </summary>
    public const string ConentBroadcastSuccess = "ConentBroadcastSuccess";
    public const string ReceiveBroadcastServerMessage = "ReceiveBroadcastServerMessage";
    public const string LOGINBroadcast_SUCCESS = "LOGINBroadcast_SUCCESS";

    /// <summary>
    /// A pair for the app moving between front and back stage.
    /// </summary>
    public const string BACK_TO_FRONT_STAGE = "BACK_TO_FRONT_STAGE";
    public const string FRONT_TO_BACK_STAGE = "FRONT_TO_BACK_STAGE";

    public const string KEYCODE_ESCAPE = "KEYCODE_ESCAPE";
}
