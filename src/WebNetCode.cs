/// <summary>
/// Codes the page sends back for a web-cache download (BeginDownloadWebResInfo), in the same
/// numbering as the version check's 100 (not supported), 101 (cache found), 102 (needs update).
/// </summary>
public enum WebNetCode
{
    Load_Webpage_Cache_Of_Local = 101,          //已下载到本地 web 缓存
    Update_Progress = 103,                      //下载进度, "data" holds 0..1
    Load_Webpage_Cache_Of_Local_Failed = 104,   //下载 web 缓存失败
}
