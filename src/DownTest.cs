/*
 * Requests one download from the shared downloader at start and logs each progress value.
 */
using UnityEngine;

public class DownTest : MonoBehaviour
{
    void Start()
    {
        myWebDownLoad.DownLoadFile.Instance.DownLoadRes(0, "下载地址", "保存在哪", CallBack);
    }
    void CallBack(float f,string downPath)
    {
        Debug.Log("下载进度："+f);
    }
}
