/*
 * Plays the startup video into a UI panel and holds back the StartUp callback until the video ends
 * or is skipped. StartLoadVideo picks the source: the built-in clip when hot update is off; on
 * WebGL, a cached URL requested from the page script and delivered later to
 * HandleLocalWebCacheVideoUrlCallBack; otherwise a downloaded file, unless the app version has
 * gone up. A prepared video plays at once, or on WebGL waits for a click on a play button, and
 * reaching its end calls VideoPlayEnd. DestroyVideo stops the player and destroys the render
 * texture and the panel; it is called right away on paths that skip the video.
 */
using LitJson;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class StartVideoManager : Manager
{
    /// <summary>
    /// Cleared after its first call, so VideoPlayEnd runs the callback at most once even when
    /// several paths reach it.
    /// </summary>
    private Action m_CallBack;

    private Transform m_Trans_VideoPanel;

    private VideoPlayer m_VideoPlayer;

    private string m_VideoClipPath;

    /// <summary>
    /// Set by DestroyVideo once the panel is torn down; when there is no panel it stays false.
    /// </summary>
    private bool m_IsHasDestroy = false;

    private Button m_Btn_PlayVideo;
    private RawImage m_RawImg_Video;

    public override void StartUp(Action cb)
    {
        base.StartUp(cb);
        this.m_CallBack = cb;
        // Registered before StartLoadVideo sends its request to the page script, so the reply
        // already has a listener.
        AddEvent();

        StartLoadVideo();
    }

    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);
        RemoveEvent();
    }

    private void AddEvent()
    {
        if (AppConst.IsUseWebGL)
        {
            GlobalDispatcher.GetInstance().AddEventListener("GetLocalWebCacheVideoUrl", HandleLocalWebCacheVideoUrlCallBack);
        }
    }

    private void RemoveEvent()
    {
        if (AppConst.IsUseWebGL)
        {
            GlobalDispatcher.GetInstance().RemoveEventListener("GetLocalWebCacheVideoUrl", HandleLocalWebCacheVideoUrlCallBack);
        }
    }

    private void StartLoadVideo()
    {
        // Marks the paths that skip the video, so the panel is destroyed instead of prepared.
        bool isPlayEnd = false;
        this.m_Trans_VideoPanel = AppViewManager.GetVideoPanel();
        if (m_Trans_VideoPanel != null)
        {
            m_VideoPlayer = m_Trans_VideoPanel.Find("Video/Video Player").GetComponent<VideoPlayer>();
            m_RawImg_Video = m_Trans_VideoPanel.Find("Video").GetComponent<RawImage>();
            m_Btn_PlayVideo = m_Trans_VideoPanel.Find("PlayVideo").GetComponent<Button>();

            this.m_Btn_PlayVideo.gameObject.SetActive(false);
            this.m_Btn_PlayVideo.onClick.AddListener(this.OnClickPlayVideo);

            // One 1280x720 texture is shared by the player and the RawImage; DestroyVideo frees it
            // through targetTexture.
            RenderTexture renderTexture = new RenderTexture(1280, 720, 0, RenderTextureFormat.ARGB32);
            renderTexture.Create();
            m_VideoPlayer.targetTexture = renderTexture;
            m_RawImg_Video.texture = renderTexture;
            // Without hot update, the clip already set on the player is used; on WebGL the video
            // is skipped entirely.
            if (!AppConst.IsUseHotUpdate)
            {
                m_VideoPlayer.source = VideoSource.VideoClip;
                if (AppConst.IsUseWebGL)
                {
                    VideoPlayEnd();
                    isPlayEnd = true;
                }
            }
            else
            {
                if (AppConst.IsUseWebGL)
                {
                    // The native side answers with the string "1" when playback is supported.
                    AppConst.IsSupportPlayVideo = PhoneManager.Instance.MyGetIsSupportPlayVideo() == "1";
                    if (AppConst.IsSupportPlayVideo)
                    {
                        GetLocalWebCacheData getData = new GetLocalWebCacheData();
                    getData.Name_Hall = AppConst.Name_Hall;
                    getData.GameID = 0;
                    getData.AgentID = this.ConfigInfoManager.AgentID_General;
                    getData.HallVersion = -1;
                    getData.LanguageKey = PathDefine.GetLanguagePath();
                    getData.SourcePath = AppConst.WebPhoneZipName_Hall + "/video.mp4";

                    // The request is sent to the page script as JSON.
                    string videoInfo = JsonMapper.ToJson(getData);
                    Debuger.Log("---   videoInfo == " + videoInfo);
                    PhoneManager.Instance.MyUnityCallJs("GetLocalWebCacheVideoUrl", videoInfo);
                    // Returns early, leaving the panel alive; preparation continues in
                    // HandleLocalWebCacheVideoUrlCallBack.
                    return;
                    }
                    else
                    {
                        VideoPlayEnd();
                        isPlayEnd = true;
                    }
                }
                else
                {
                    m_VideoClipPath = PathDefine.AssetBundlePath() + "/" + AppConst.Name_Hall + "/" + AppConst.WebPhoneZipName_Hall + "/video.mp4";
                    int lastVersionCode = PlayerPrefs.GetInt("Key_MainVideo_InstallPackVersion", 0);
                    int versionCode = PhoneManager.Instance.GetApplicationVersion();
                    // For example, with a stored version of 0 and an app version of 5, the
                    // built-in clip plays and 5 is stored; on the next launch 5 > 5 is false, so a
                    // downloaded file is used if one exists.
                    if (versionCode > lastVersionCode)
                    {
                        // 如果app 更新 那么就播安装包自己的视频
                        Debuger.Log("--- app已更新 加载视频方式 VideoClip");
                        m_VideoPlayer.source = VideoSource.VideoClip;
                        PlayerPrefs.SetInt("Key_MainVideo_InstallPackVersion", versionCode);
                        if (File.Exists(m_VideoClipPath))
                        {
                            // Removing the old download means the file branch on a later launch
                            // only finds a video downloaded after this version was stored.
                            File.Delete(m_VideoClipPath);
                        }
                    }
                    else if (File.Exists(m_VideoClipPath))
                    {
                        Debuger.Log("--- 加载视频方式 Url: " + m_VideoClipPath);
                        m_VideoPlayer.source = VideoSource.Url;
                        m_VideoPlayer.url = m_VideoClipPath;
                    }
                    else
                    {
                        Debuger.Log("--- 加载视频方式 VideoClip");
                        m_VideoPlayer.source = VideoSource.VideoClip;
                    }
                }
            }


            if (!isPlayEnd)
            {
                m_VideoPlayer.waitForFirstFrame = true;
                m_VideoPlayer.playOnAwake = false;
                m_VideoPlayer.isLooping = false;
                m_VideoPlayer.prepareCompleted += this.OnPrepareCompleted;
                m_VideoPlayer.loopPointReached += this.OnLoopPointReached;
                m_VideoPlayer.Prepare();
            }
            else
            {
                DestroyVideo();
            }
        }
        else
        {
            VideoPlayEnd();
            DestroyVideo();
        }
    }

    public void HandleLocalWebCacheVideoUrlCallBack(EventContext context)
    {
        if (context == null || context.m_data == null)
        {
            return;
        }
        // Expects the first event item to be JSON whose "data" field holds the URL; an empty URL
        // skips the video.
        string videoUrl = JsonMapper.ToObject(context.m_data[0].ToString())["data"].ToString();
        if (!string.IsNullOrEmpty(videoUrl))
        {
            Debuger.Log("--- 加载视频方式 Url: " + videoUrl);
            m_VideoPlayer.source = VideoSource.Url;
            m_VideoPlayer.url = videoUrl;

            m_VideoPlayer.waitForFirstFrame = true;
            m_VideoPlayer.playOnAwake = false;
            m_VideoPlayer.isLooping = false;
            m_VideoPlayer.prepareCompleted += this.OnPrepareCompleted;
            m_VideoPlayer.loopPointReached += this.OnLoopPointReached;
            m_VideoPlayer.Prepare();
        }
        else
        {
            VideoPlayEnd();
            DestroyVideo();
        }

    }

    private void VideoPlayEnd()
    {
        if (m_CallBack != null)
        {
            m_CallBack();
            m_CallBack = null;
        }
    }

    /// <summary>
    /// Only a present panel is torn down, and the flag is set before the teardown begins.
    /// </summary>
    public void DestroyVideo()
    {
        if (m_IsHasDestroy)
        {
            return;     //没有马上摧毁掉 调用多了会崩溃
        }
        if (m_Trans_VideoPanel != null)
        {
            m_IsHasDestroy = true;
            m_VideoPlayer.Stop();
            // Frees the render texture created in StartLoadVideo.
            UnityEngine.Object.Destroy(m_VideoPlayer.targetTexture);
            m_Trans_VideoPanel.gameObject.SetActive(false);
            UnityEngine.GameObject.Destroy(m_Trans_VideoPanel.gameObject);
        }
    }
    /// <summary>
    /// Used only on WebGL, where OnPrepareCompleted shows the button instead of playing.
    /// </summary>
    private void OnClickPlayVideo()
    {
        m_Btn_PlayVideo.gameObject.SetActive(false);
        m_VideoPlayer.Play();
    }

    private void OnPrepareCompleted(VideoPlayer source)
    {
        if (!AppConst.IsUseWebGL)
        {
            m_VideoPlayer.Play();
        }
        else
        {
            m_Btn_PlayVideo.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Looping is off, so this fires once at the end; it runs the callback but does not destroy the
    /// panel.
    /// </summary>
    private void OnLoopPointReached(VideoPlayer source)
    {
        VideoPlayEnd();
    }
}
