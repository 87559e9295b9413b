// The start: does the host's part and no more. It builds the scene objects the scripts look up by
// name, takes its settings, then runs the engine stand-in's frame loop until Application.Quit or
// the given time.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Player
{
    /// <summary>
    /// Settings: --data DIR (the data folder; default the build output), --res-url URL (the
    /// resource server), --seconds N (how long to run; 0 runs until Application.Quit), --version N,
    /// --web-cache DIR (run as a WebGL build hosted by the web page, which caches in DIR).
    /// Each may also come from the environment as PLAYER_DATA, PLAYER_RES_URL, PLAYER_SECONDS,
    /// PLAYER_VERSION, PLAYER_WEB_CACHE.
    /// </summary>
    public static int Main(string[] args)
    {
        string data = Setting(args, "data"), resUrl = Setting(args, "res-url");
        string seconds = Setting(args, "seconds"), version = Setting(args, "version"), webCache = Setting(args, "web-cache");
        if (data != null) Application.SetDataPath(data);
        if (version != null) Application.SetVersion(version);
        if (resUrl != null) UseResourceServer(resUrl);
        if (webCache != null) UseWebPage(webCache);
        BuildScene();
        FrameLoop.Ticked += ShowScreen;
        FrameLoop.Run(seconds == null ? 0 : float.Parse(seconds));
        return 0;
    }

    /// <summary>
    /// The download address is kept hidden in the build; a new one is given in the same form, made
    /// with the project's own encoder.
    /// </summary>
    public static void UseResourceServer(string url)
    {
        EncryDataDefine.ResDownAddress = GMUtil.StringToBinary(EncryptUtil.EncryptStringDES(url, EncryDataDefine.PlatformName));
    }

    /// <summary>
    /// A WebGL build with the web cache: the page hosting it answers its calls and keeps the
    /// downloaded resources in cacheFolder (null: a browser without storage). A page has no TCP
    /// sockets, so the game and broadcast connections go over WebSocket.
    /// </summary>
    public static void UseWebPage(string cacheFolder)
    {
        AppConst.IsUseWebGL = AppConst.IsUseWebCache = AppConst.IsUseWebSocket = true;
        WebPage.Host(cacheFolder);
    }

    static string s_Screen = "";

    /// <summary>
    /// The screen: the texts shown under UIRoot, printed whenever they change.
    /// </summary>
    static void ShowScreen()
    {
        GameObject root = GameObject.Find("UIRoot");
        if (root == null) return;
        string screen = string.Join(" | ", root.GetComponentsInChildren<TMP_Text>().Where(t => t.text != "").Select(t => t.text));
        if (screen != s_Screen) Console.WriteLine("[screen] " + (s_Screen = screen));
    }

    static string Setting(string[] args, string name)
    {
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        return Environment.GetEnvironmentVariable("PLAYER_" + name.Replace("-", "_").ToUpperInvariant());
    }

    /// <summary>
    /// The scene: the UIRoot tree that AppViewManager and StartVideoManager find, then the
    /// GameManager object with PhoneManager and Main (Main starts the game).
    /// </summary>
    public static GameObject BuildScene()
    {
        GameObject uiRoot = new GameObject("UIRoot");
        Transform video = Node(Node(uiRoot.transform, "VideoPanel"), "Video", typeof(RawImage));
        Node(video, "Video Player", typeof(VideoPlayer)).GetComponent<VideoPlayer>().clip = new VideoClip("placeholder", 1);
        Node(video.parent, "PlayVideo", typeof(Button));

        Transform loading = Node(Node(uiRoot.transform, "UIAnchors"), "LoadingPanel");
        Transform box = Node(Node(loading, "Hall_ShowMsgBoxPanel"), "Content");
        Node(box, "Title", typeof(Image));
        Node(box, "Content", typeof(TMP_Text));
        Node(box, "Btn_OK", typeof(Button));
        Node(box, "Btn_Cancle", typeof(Button));
        Node(box, "Btn_Close", typeof(Button));
        Transform load = Node(Node(loading, "LoadingLoadPanel"), "Content");
        Node(load, "Loading_Slider", typeof(Slider));
        Transform mask = Node(load, "Mask");
        for (int i = 1; i <= 10; i++) Node(mask, "Loading_" + i.ToString("00"), typeof(Image));
        Node(Node(Node(loading, "Hall_NetWorkMsgPanel"), "Content"), "NetMsg", typeof(TMP_Text));

        GameObject gameManager = new GameObject("GameManager");
        gameManager.AddComponent<PhoneManager>();
        gameManager.AddComponent<Main>();
        return gameManager;
    }

    static Transform Node(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go.transform;
    }
}
