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
    /// <summary>Starts the player as a WebGL build hosted by the page (cache: its storage) and records "name args" of the events.</summary>
    static List<string> StartInPage(TestHost.StaticServer server, string cache, params string[] names)
    {
        TestHost.StartPlayer(server.Url);
        Player.UseWebPage(cache);
        lock (server.Requests) server.Requests.Clear();
        return TestHost.Listen(names);
    }

    // First start: the page has no cache (102, no video), downloads the hall's zips into it, reports progress,
    // then the hall's files; the boot completes and the bundles come from the cached URLs, not the server.
    // Second start: the page answers 101 with its files, and the intro video from its cache plays after a click.
    [Fact]
    public void WebGL_BootDownloadsIntoThePageCache_ThenStartsFromIt_WithItsVideo()
    {
        using (var server = new TestHost.StaticServer())
        {
            var content = new ServerContent(server.Root) { HallVersion = 3 };
            content.Phone["Phone_1/video.mp4"] = ViewTests.Mp4(0.1);
            content.Publish();
            string cache = TestHost.Temp("cache");
            List<string> seen = StartInPage(server, cache, "UPDATE_PROGRESS", "UPDATE_RES_ALL_COMPLETE");

            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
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
            Assert.Equal("", ServerContent.Booted());
            play.onClick.Invoke();
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 10));
            Assert.Empty(seen);
            Assert.Equal(new[] { content.Rel + "/version_1.json" }, server.Requests.Select(r => r.Split('?')[0]).Distinct());
        }
    }

    // A browser without storage: the page answers 100, the boot goes on and the bundles come from the server.
    [Fact]
    public void WebGL_PageWithoutCache_BootsFromTheServer()
    {
        using (var server = new TestHost.StaticServer())
        {
            var content = new ServerContent(server.Root);
            content.Publish();
            StartInPage(server, null);
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
            Assert.DoesNotContain("", new[] { PhoneManager.Instance.MyGetCurrentPlatform(), PhoneManager.Instance.MyGetCpuInfo() }); // the page's answers
            Assert.Contains(content.Rel + "/version_1/" + content.LuaBundle, server.Requests);
            Assert.DoesNotContain(content.Rel + "/version_1/resources.zip", server.Requests);
        }
    }

    // A game's web resources as Lua asks: the check answers 51, the page downloads them into its cache
    // (UPDATE_RES_ALL_COMPLETE), and the next check answers 50 from the cache; a file missing on the
    // server answers 66; a download stopped at once is cancelled in the page, which keeps nothing of it.
    [Fact]
    public void WebGL_GameRes_CheckDownloadFailAndStop()
    {
        using (var server = new TestHost.StaticServer())
        {
            new ServerContent(server.Root).Publish();
            var fish = new ServerContent(server.Root, 101) { HallVersion = 2 };
            fish.Publish();
            new ServerContent(server.Root, 102).Publish();
            File.Delete(Path.Combine(new ServerContent(server.Root, 102).Dir, "resources.zip"));
            new ServerContent(server.Root, 103).Publish();
            string cache = TestHost.Temp("cache");
            List<string> seen = StartInPage(server, cache, "CSTOLUA_CheckGameResCB", "UPDATE_RES_ALL_COMPLETE");
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
            VersionUpdateManager vum = LuaHelperUtil.GetVersionUpdateManager();
            Action<int, string> expect = (id, what) => Assert.True(FrameLoop.RunUntil(() => seen.Contains(what.Replace("#", id.ToString())), 10), what);

            vum.StartCheckGameResVersion(101);
            expect(101, "CSTOLUA_CheckGameResCB #,51");
            vum.StartDownloadGameRes(101);
            expect(101, "UPDATE_RES_ALL_COMPLETE #");
            Assert.StartsWith(new Uri(cache).AbsoluteUri, vum.GetWebVersionInfoUrl(101, fish.LuaBundle));
            vum.StartCheckGameResVersion(101);
            expect(101, "CSTOLUA_CheckGameResCB #,50");

            vum.StartCheckGameResVersion(102);
            expect(102, "CSTOLUA_CheckGameResCB #,51");
            vum.StartDownloadGameRes(102);
            expect(102, "CSTOLUA_CheckGameResCB #,66");

            vum.StartCheckGameResVersion(103);
            expect(103, "CSTOLUA_CheckGameResCB #,51");
            vum.StartDownloadGameRes(103);
            vum.StopDownloadSingleGameRes(103);
            // The page makes the game's folder as the download starts (on its own thread) and empties it as it ends.
            string folder = Path.Combine(cache, "English", ServerContent.Hall, "103_-1");
            Func<bool> emptied = () => Directory.Exists(folder) && Directory.GetDirectories(folder).Length == 0;
            Assert.True(FrameLoop.RunUntil(emptied, 10));
            FrameLoop.RunUntil(() => false, 0.1f);
            Assert.True(emptied());
            Assert.Equal(new[] { "CSTOLUA_CheckGameResCB 103,51" }, seen.Where(s => s.Contains(" 103")));
        }
    }
}
