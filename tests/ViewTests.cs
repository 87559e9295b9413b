using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class ViewTests
{
    // The player's scene with Main switched off (the game is not started), localisation loaded,
    // and only the managers asked for.
    static Transform Scene()
    {
        TestHost.NewDataFolder();
        Player.BuildScene().GetComponent<Main>().enabled = false;
        MILEFEN.LocalizationManager.Init();
        AppFacade.Instance.AddManager<AppViewManager>("AppViewManager");
        return GameObject.Find("UIRoot").transform;
    }

    static bool Send(string name, params object[] data) { return GlobalDispatcher.GetInstance().DispatchEvent(name, data); }

    static void Click(Transform box, string button) { box.Find("Content/" + button).GetComponent<Button>().onClick.Invoke(); }

    // Download then extract share the bar 0.7/0.3 (the slider runs from 1 down to 0); once preload
    // has started only the ten images follow the progress; the end removes the panel and listeners.
    [Fact]
    public void LoadingPanel_FollowsDownloadExtractAndPreload_ThenGoesAway()
    {
        Transform load = Scene().Find("UIAnchors/LoadingPanel/LoadingLoadPanel");
        Slider slider = load.Find("Content/Loading_Slider").GetComponent<Slider>();
        Func<int, float> imageY = i => load.Find("Content/Mask/Loading_" + i.ToString("00")).localPosition.y;
        Assert.False(load.gameObject.activeSelf);

        Send("DOWNLOAD_RES", 0, false);
        Assert.True(load.gameObject.activeSelf);
        Assert.Equal(1f, slider.value);
        Send("UPDATE_PROGRESS", 0.5f, 0);
        Assert.Equal(0.65f, slider.value, 3);
        Send("DOWNLOAD_RES_COMPLETE", 0);
        Send("EXTRACT_RES", 0);
        Send("UPDATE_PROGRESS", 0.5f, 0);
        Assert.Equal(0.15f, slider.value, 3);
        Send("EXTRACT_RES_COMPLETE", 0);

        Send("PRELOAD_RES_START", 0, "");
        Send("UPDATE_PROGRESS", 0.35f, 0);
        Assert.Equal(0.15f, slider.value, 3);
        Assert.Equal(new[] { 0f, 0f, 0f, 21f, 42f, 42f }, new[] { 1, 2, 3, 4, 5, 10 }.Select(i => (float)Math.Round(imageY(i), 3)));
        Send("PRELOAD_RES_SET_LOADING_INFO", 0, "info");
        Send("PRELOAD_RES_COMPLETE", 0, "done");
        Assert.Equal(0f, slider.value);
        Assert.Equal(0f, imageY(10));

        Assert.True(Send("LOAD_RES_ALL_COMPLETE"));
        FrameLoop.Step();
        Assert.Null(GameObject.Find("UIRoot").transform.Find("UIAnchors/LoadingPanel"));
        Assert.False(Send("UPDATE_PROGRESS", 1f, 0));
        Assert.False(Send("LOAD_RES_ALL_COMPLETE"));
    }

    // A failure event opens the box with its localised text; OK and Cancel run their callbacks
    // and hide it, Close only hides it. The network notice opens and closes on its events.
    [Fact]
    public void MessageBoxAndNetworkPanel_OpenOnEvents_ButtonsRunCallbacksAndHide()
    {
        Transform loading = Scene().Find("UIAnchors/LoadingPanel");
        Transform box = loading.Find("Hall_ShowMsgBoxPanel");
        Func<string> text = () => box.Find("Content/Content").GetComponent<TMP_Text>().text;
        Func<string, bool> shown = b => box.Find("Content/" + b).gameObject.activeSelf;

        Send("Load_Res_Failed_To_Reload", 3, "hall/ui/main.unity3d");
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal("Failed to load resources:\nhall/ui/main.unity3d", text());
        Assert.True(shown("Btn_Cancle") && !shown("Btn_Close"));
        Click(box, "Btn_Cancle");
        Assert.True(FrameLoop.QuitRequested);
        Assert.False(box.gameObject.activeSelf);

        Send("DecodeUpdateVersion_Failed", 0);
        Assert.Equal("The version information is invalid. The game will now close.", text());
        Assert.False(shown("Btn_Cancle"));
        Assert.Equal(0f, box.Find("Content/Btn_OK").localPosition.x);

        int ok = 0, cancel = 0;
        Action open = () => AppFacade.Instance.GetManager<AppViewManager>("AppViewManager").ShowMsgBox("t", "c", () => ok++, () => cancel++, true);
        open();
        Assert.True(shown("Btn_Close") && shown("Btn_Cancle"));
        Click(box, "Btn_Close");
        Assert.False(box.gameObject.activeSelf);
        open();
        Click(box, "Btn_OK");
        open();
        Click(box, "Btn_Cancle");
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal((1, 1), (ok, cancel));

        Transform net = loading.Find("Hall_NetWorkMsgPanel");
        Send("NetWork_Msg_Info_Open", 80);
        Assert.True(net.gameObject.activeSelf);
        Assert.Equal("Loading ...", net.Find("Content/NetMsg").GetComponent<TMP_Text>().text);
        Send("NetWork_Msg_Info_Close");
        Assert.False(net.gameObject.activeSelf);
    }

    static string VideoFile()
    {
        return PathDefine.AssetBundlePath() + "/" + AppConst.Name_Hall + "/" + AppConst.WebPhoneZipName_Hall + "/video.mp4";
    }

    // An MP4 holding only its movie header: `seconds` long.
    internal static byte[] Mp4(double seconds)
    {
        byte[] b = new byte[36];
        Action<int, uint> u32 = (at, v) => { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; };
        u32(0, 36); System.Text.Encoding.ASCII.GetBytes("moov").CopyTo(b, 4);
        u32(8, 28); System.Text.Encoding.ASCII.GetBytes("mvhd").CopyTo(b, 12);
        u32(28, 1000); u32(32, (uint)(seconds * 1000));
        return b;
    }

    // Starts the video step of the player's scene; the bundled clip is 0.1 s long.
    static StartVideoManager StartVideo(Action done, bool downloadedVideo, bool sameVersion)
    {
        Transform root = Scene();
        root.Find("VideoPanel/Video/Video Player").GetComponent<VideoPlayer>().clip = new VideoClip("intro", 0.1);
        if (downloadedVideo)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(VideoFile()));
            File.WriteAllBytes(VideoFile(), Mp4(0.2));
        }
        if (sameVersion) PlayerPrefs.SetInt("Key_MainVideo_InstallPackVersion", PhoneManager.Instance.GetApplicationVersion());
        StartVideoManager video = AppFacade.Instance.AddManager<StartVideoManager>("StartVideoManager");
        video.StartUp(done);
        return video;
    }

    // After an install or update the bundled clip plays (an older downloaded video is deleted);
    // with the same version the downloaded video.mp4 plays. Each calls back once at its end; the
    // play button replays without calling back again; DestroyVideo tears the panel down.
    [Fact]
    public void StartVideo_PlaysClipOrDownloadedVideo_CallsBack_ThenIsDestroyed()
    {
        int calls = 0;
        StartVideo(() => calls++, true, false);
        VideoPlayer player = GameObject.Find("UIRoot").transform.Find("VideoPanel/Video/Video Player").GetComponent<VideoPlayer>();
        Assert.False(File.Exists(VideoFile()));
        Assert.Equal(VideoSource.VideoClip, player.source);
        Assert.True(FrameLoop.RunUntil(() => calls == 1, 5));

        StartVideoManager video = StartVideo(() => calls++, true, true);
        Transform panel = GameObject.Find("UIRoot").transform.Find("VideoPanel");
        player = panel.Find("Video/Video Player").GetComponent<VideoPlayer>();
        Assert.Equal(VideoSource.Url, player.source);
        Assert.True(FrameLoop.RunUntil(() => calls == 2, 5));
        Assert.Equal(0.2, player.length, 3);

        Button play = panel.Find("PlayVideo").GetComponent<Button>();
        play.gameObject.SetActive(true);
        play.onClick.Invoke();
        Assert.False(play.gameObject.activeSelf);
        Assert.True(player.isPlaying);
        FrameLoop.RunUntil(() => !player.isPlaying, 5);
        Assert.Equal(2, calls);

        video.DestroyVideo();
        video.DestroyVideo();
        Assert.False(panel.gameObject.activeSelf);
        FrameLoop.Step();
        Assert.Null(GameObject.Find("UIRoot").transform.Find("VideoPanel"));
    }
}
