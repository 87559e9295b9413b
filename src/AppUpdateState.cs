/// <summary>
/// 热更新状态 of a download or extraction task. Failure states also travel as int error codes
/// (FailFunc, Down_Res_*_Failed) next to VersionUpdateManager's literal codes 3 and 4, so they
/// start above those.
/// </summary>
public enum AppUpdateState
{
    NORMAL = 0,

    NETWORK_ERROR = 5,      //下载失败
    MD5_EOORR = 6,          //MD5 校验失败
    CANCEL_DOWNLOAD = 7,    //取消下载

    EXTRACT_Start = 8,      //开始解压
    EXTRACT_ING = 9,        //解压中
    EXTRACT_COMPLETE = 10,  //解压完成
    EXTRACT_ERROR = 11,     //解压失败
}
