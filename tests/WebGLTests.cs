using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class WebGLTests
{
    static string Booted() => PlayerPrefs.GetString(ServerContent.Marker, "");

    static string Temp(string name) => Path.Combine(Path.GetTempPath(), name + "_" + Guid.NewGuid().ToString("N"));

    /// <summary>Starts the player as a WebGL build hosted by the page (cache: its storage) and records "name args" of the events.</summary>
    static List<string> StartInPage(TestHost.StaticServer server, string cache, params string[] names)
    {
        TestHost.StartPlayer(server.Url);
        Player.UseWebPage(cache);
        lock (server.Requests) server.Requests.Clear();
        var seen = new List<string>();
        foreach (string name in names)
            GlobalDispatcher.GetInstance().AddEventListener(name, (EventContext c) => seen.Add(name + " " + string.Join(",", c.m_data ?? new object[0])));
        return seen;
    }

    // First start: the page has no cache (102, no video), downloads the hall's zips into it, reports progress,
    // then the hall's files; the boot completes and the bundles come from the cached URLs, not the server.
    // Second start: the page answers 101 with its files, and the intro video from its cache plays after a click.
    [Fact]
    public void WebGL_BootDownloadsIntoThePageCache_ThenStartsFromIt_WithItsVideo()
    {
        using (var server = new TestHost.StaticServer(Temp("res")))
        {
            var content = new ServerContent(server.Root) { HallVersion = 3 };
            content.Phone["Phone_1/video.mp4"] = ViewTests.Mp4(0.1);
            content.Publish();
            string cache = Temp("cache");
            List<string> seen = StartInPage(server, cache, "UPDATE_PROGRESS", "UPDATE_RES_ALL_COMPLETE");

            Assert.True(FrameLoop.RunUntil(() => Booted() != "", 20));
            Assert.Contains("UPDATE_RES_ALL_COMPLETE 0", seen);
            Assert.Contains("UPDATE_PROGRESS 1,0", seen);
            Assert.Contains(content.Rel + "/version_3/resources.zip", server.Requests);
            Assert.DoesNotContain(content.Rel + "/version_3/" + content.LuaBundle, server.Requests);
            string url = LuaHelperUtil.GetVersionUpdateManager().GetWebVersionInfoUrl(0, content.LuaBundle);
            Assert.True(File.Exists(new Uri(url).LocalPath) && new Uri(url).LocalPath.StartsWith(cache));
            Assert.False(Directory.Exists(Path.Combine(Application.dataPath, content.Rel)));

            seen = StartInPage(server, cache, "UPDATE_RES_ALL_COMPLETE");
            Transform panel = GameObject.Find("UIRoot").transform.Find("VideoPanel");
            Button play = panel.Find("PlayVideo").GetComponent<Button>();
            VideoPlayer video = panel.Find("Video/Video Player").GetComponent<VideoPlayer>();
            Assert.True(FrameLoop.RunUntil(() => video.isPrepared, 5));
            Assert.True(play.gameObject.activeSelf);
            Assert.StartsWith(new Uri(cache).AbsoluteUri, video.url);
            Assert.Equal("", Booted());
            play.onClick.Invoke();
            Assert.True(FrameLoop.RunUntil(() => Booted() != "", 10));
            Assert.Empty(seen);
            Assert.Equal(new[] { content.Rel + "/version_1.json" }, server.Requests.Select(r => r.Split('?')[0]).Distinct());
        }
    }
}
