// Stand-in for the web page hosting the WebGL build: the JavaScript functions the build calls through
// Application.ExternalCall, answering as a Unity page does, SendMessage("GameManager", "JsCallUnity",
// {"type": T, "msg": {...}}) on the main thread. It keeps its cache of downloaded resources (the zips
// unpacked, file by file) in a folder, as a browser keeps them in its storage, and gives file:// URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

public static class WebPage
{
    static readonly HttpClient s_Http = new HttpClient();
    static readonly Dictionary<string, CancellationTokenSource> s_Downloads = new Dictionary<string, CancellationTokenSource>();
    static string s_Cache;

    /// <summary>The page loads the build. cacheFolder: its storage; null, a browser without one (checks answer 100).</summary>
    public static void Host(string cacheFolder)
    {
        foreach (var d in s_Downloads.Values) d.Cancel();
        s_Downloads.Clear();
        s_Cache = cacheFolder == null ? null : Path.GetFullPath(cacheFolder);
        Application.Page = Call;
    }

    /// <summary>The page's answer to MyGetIsSupportPlayVideo: its video element plays MP4, once a page hosts the build.</summary>
    public static string MyGetIsSupportPlayVideo() { return Application.Page != null ? "1" : ""; }

    /// <summary>The page's answers to MyGetCurrentPlatform and MyGetCpuInfo: what a browser tells of the
    /// machine it runs on (its platform; its processor's architecture and cores), once a page hosts the build.</summary>
    public static string MyGetCurrentPlatform() { return Application.Page != null ? Environment.OSVersion.Platform + " " + RuntimeInformation.OSArchitecture : ""; }

    public static string MyGetCpuInfo() { return Application.Page != null ? RuntimeInformation.ProcessArchitecture + ", " + Environment.ProcessorCount + " cores" : ""; }

    static void Call(string function, object[] args)
    {
        JsonData req = JsonMapper.ToObject((string)args[0]);
        CancellationTokenSource running;
        switch (function)
        {
            case "StartCheckWebGLServerVersion":
                JsonData msg = Msg(req, s_Cache == null ? 100 : Directory.Exists(Version(req)) ? 101 : 102);
                msg["IsDirectDownload"] = req["IsDirectDownload"];
                if ((int)msg["code"] == 101) msg["data"] = Files(Version(req));
                Reply(function, msg, CancellationToken.None);
                break;
            case "BeginDownloadWebResInfo":
                var cts = s_Downloads[Folder(req)] = new CancellationTokenSource();
                Task.Run(() => Download(req, cts.Token));
                break;
            case "CancelDownloadWebResInfo":
                if (s_Downloads.TryGetValue(Folder(req), out running)) running.Cancel();
                break;
            case "GetLocalWebCacheVideoUrl": // HallVersion -1: whichever version the cache holds
                msg = new JsonData();
                msg["data"] = "";
                if (s_Cache != null && Directory.Exists(Folder(req)))
                    foreach (string dir in Directory.GetDirectories(Folder(req), "version_*"))
                        if (File.Exists(Path.Combine(dir, (string)req["SourcePath"]))) msg["data"] = new Uri(Path.Combine(dir, (string)req["SourcePath"])).AbsoluteUri;
                Reply(function, msg, CancellationToken.None);
                break;
            default:
                Debug.LogWarning("The page has no function " + function);
                break;
        }
    }

    /// <summary>Fetches the listed files into a new folder (zips unpacked), reporting progress per file, then
    /// finishes on the main thread as the page's script does.</summary>
    static async Task Download(JsonData req, CancellationToken cancel)
    {
        string part = Path.Combine(Folder(req), "download_" + Guid.NewGuid().ToString("N"));
        JsonData files = req["ResInfoDict"];
        bool fetched = false;
        try
        {
            Directory.CreateDirectory(part);
            for (int i = 0; i < files.Count; i++)
            {
                HttpResponseMessage res = await s_Http.GetAsync((string)files[i]["SourcePath"], cancel);
                byte[] bytes = await res.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync();
                if (!((string)files[i]["SourceName"]).EndsWith(".zip")) Save(Path.Combine(part, (string)files[i]["SourceName"]), new MemoryStream(bytes));
                else using (var zip = new ZipArchive(new MemoryStream(bytes)))
                    foreach (ZipArchiveEntry e in zip.Entries)
                        if (e.Name != "") Save(Path.Combine(part, e.FullName), e.Open());
                JsonData progress = Msg(req, 103);
                progress["data"] = (i + 1.0) / files.Count;
                Reply("BeginDownloadWebResInfo", progress, cancel);
            }
            fetched = true;
        }
        catch (Exception e) { Debug.LogWarning("The page's download stopped: " + e.Message); }
        FrameLoop.Post(() => Finish(req, part, fetched, cancel));
    }

    /// <summary>On the main thread, as the page's script: unless cancelled, the fetched files replace the game's
    /// cached version and are answered (101); a failure is answered 104.</summary>
    static void Finish(JsonData req, string part, bool fetched, CancellationToken cancel)
    {
        JsonData done = Msg(req, 104);
        if (fetched && !cancel.IsCancellationRequested && Application.Page != null)
        {
            foreach (string old in Directory.GetDirectories(Folder(req), "version_*")) Directory.Delete(old, true);
            Directory.Move(part, Version(req));
            done["code"] = 101;
            done["data"] = Files(Version(req));
        }
        if (Directory.Exists(part)) Directory.Delete(part, true);
        Reply("BeginDownloadWebResInfo", done, cancel);
    }

    static void Save(string path, Stream from)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (from) using (var to = File.Create(path)) from.CopyTo(to);
    }

    static string Folder(JsonData req) { return Path.Combine(s_Cache, (string)req["LanguageKey"], (string)req["Name_Hall"], req["GameID"] + "_" + req["AgentID"]); }

    static string Version(JsonData req) { return Path.Combine(Folder(req), "version_" + req["HallVersion"]); }

    static JsonData Msg(JsonData req, int code)
    {
        var msg = new JsonData();
        msg["GameID"] = req["GameID"];
        msg["code"] = code;
        return msg;
    }

    /// <summary>Every file under dir as {name: its path there, data: its URL}.</summary>
    static JsonData Files(string dir)
    {
        var list = new JsonData();
        list.SetJsonType(JsonType.Array);
        foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
        {
            var file = new JsonData();
            file["name"] = f.Substring(dir.Length + 1).Replace('\\', '/');
            file["data"] = new Uri(f).AbsoluteUri;
            list.Add(file);
        }
        return list;
    }

    /// <summary>The page's SendMessage to GameManager.JsCallUnity, on the main thread; dropped once the call is
    /// cancelled or no page hosts the build any more.</summary>
    static void Reply(string type, JsonData msg, CancellationToken cancel)
    {
        var message = new JsonData();
        message["type"] = type;
        message["msg"] = msg;
        string json = message.ToJson();
        FrameLoop.Post(() =>
        {
            if (Application.Page != null && !cancel.IsCancellationRequested) GameObject.Find("GameManager")?.SendMessage("JsCallUnity", json);
        });
    }
}
