/*
 * Boot tests that start the player against a local static server holding a published ServerContent
 * and step it frame by frame with FrameLoop.RunUntil. They then check the files written under the
 * data folder, the server's request log, the events caught by TestHost.Listen and the message box
 * under UIRoot. The failure tests leave a fault in place until the box shows, mend it, and press
 * OK through ClickOk. ServerContent.Booted() turning non-empty is what every test waits for as the
 * sign that the start finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    /// <summary>
    /// The game's local folder: content.Rel resolved under Application.dataPath, where downloaded
    /// and extracted files land.
    /// </summary>
    static string Folder(ServerContent content) => Path.Combine(Application.dataPath, content.Rel);

    /// <summary>
    /// The message box sits under the loading panel, so the tests read its active state and text
    /// from there.
    /// </summary>
    static Transform Box() => GameObject.Find("UIRoot").transform.Find("UIAnchors/LoadingPanel/Hall_ShowMsgBoxPanel");

    /// <summary>
    /// Invokes the OK button's onClick listeners directly, which is what a click would do.
    /// </summary>
    static void ClickOk() => Box().Find("Content/Btn_OK").GetComponent<Button>().onClick.Invoke();

    // First start on an empty data folder: the server version, the hall's two zips downloaded and
    // checked, extracted on the worker thread, version.json written, then Lua, the hall's manifest and
    // Lua bundle, and GameLoader.Init runs.
    [Fact]
    public void Boot_ZipHotUpdate_RunsGameLoaderInit()
    {
        using (var server = new TestHost.StaticServer())
        {
            // HallVersion picks the server folder (version_3 below), while ResVersion and
            // PhoneVersion are what end up in version.json.
            var content = new ServerContent(server.Root) { HallVersion = 3, ResVersion = 5, PhoneVersion = 4 };
            // A known phone file, so the test can later find it extracted with the same content.
            content.Phone["Phone_1/data_hot.json"] = System.Text.Encoding.UTF8.GetBytes("{}");
            content.Publish();
            TestHost.StartPlayer(server.Url);
            // Listen records each event as its name followed by its arguments, e.g.
            // "DOWNLOAD_RES_COMPLETE 0".
            List<string> seen = TestHost.Listen("UPDATE_PROGRESS", "DOWNLOAD_RES_COMPLETE", "EXTRACT_RES_COMPLETE", "UPDATE_RES_ALL_COMPLETE");

            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
            Assert.Equal(content.Name, ServerContent.Booted());
            // Progress events carry changing arguments, so they are cut to their bare name, and
            // Distinct keeps one entry of each in order of first arrival.
            Assert.Equal(new[] { "UPDATE_PROGRESS", "DOWNLOAD_RES_COMPLETE 0", "EXTRACT_RES_COMPLETE 0", "UPDATE_RES_ALL_COMPLETE 0" },
                seen.Select(s => s.StartsWith("UPDATE_PROGRESS") ? "UPDATE_PROGRESS" : s).Distinct());
            string folder = Folder(content);
            // The exact text also shows that HallVersion is not written to version.json.
            Assert.Equal("{\"ResVersion\":5,\"PhoneVersion\":4}", File.ReadAllText(folder + "/version.json"));
            Assert.Equal("{}", File.ReadAllText(folder + "/Phone_1/data_hot.json"));
            Assert.True(File.Exists(folder + "/" + content.LuaBundle));
            // Both zips must be requested from the version_3 folder, i.e. the one named by
            // HallVersion.
            Assert.Contains(content.Rel + "/version_3/Phone_1.zip", server.Requests);
            Assert.Contains(content.Rel + "/version_3/resources.zip", server.Requests);
        }
    }

    // A second start on the same data folder finds version.json and ComparisonInfo.dm; a newer
    // server version downloads only the changed bundles (two share a file name), then both files
    // are rewritten.
    [Fact]
    public void SecondStart_IncrementalUpdate_GetsOnlyChangedFiles()
    {
        using (var server = new TestHost.StaticServer())
        {
            // Two bundles share the file name x.unity3d in different folders, so a name-only
            // lookup would mix them up.
            var content = new ServerContent(server.Root).Bundle("a/x.unity3d", "n.txt", "1").Bundle("b/x.unity3d", "n.txt", "1");
            content.Publish();
            TestHost.StartPlayer(server.Url);
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
            // The first start's data path is kept so the second start can be pointed back at the
            // same folder.
            string data = Application.dataPath, folder = Folder(content);

            // PhoneVersion stays at 1, which the version.json check on the second start relies on.
            content.HallVersion = content.ResVersion = 2;
            // The new GameLoader writes 'v2' to the marker, so Booted() can tell the second start
            // from the first.
            content.Lua("GameLoader", $"function Init() CS.UnityEngine.PlayerPrefs.SetString('{ServerContent.Marker}', 'v2') end").Bundle("a/x.unity3d", "n.txt", "2").Bundle("b/x.unity3d", "n.txt", "2");
            Dictionary<string, byte[]> files = content.Publish();
            TestHost.StartPlayer(server.Url);
            Application.SetDataPath(data);
            // Clearing the log leaves only the second start's requests; it is locked because the
            // server fills the same list.
            lock (server.Requests) server.Requests.Clear();

            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() == "v2", 20));
            Assert.Equal("{\"ResVersion\":2,\"PhoneVersion\":1}", File.ReadAllText(folder + "/version.json"));
            Assert.Equal(files["ComparisonInfo.dm"], File.ReadAllBytes(folder + "/ComparisonInfo.dm"));
            string v2 = content.Rel + "/version_2/";
            // The comparison file has to be the first thing fetched from version_2, before any
            // bundle.
            Assert.Equal(v2 + "ComparisonInfo.dm", server.Requests.First(r => r.StartsWith(v2)));
            // Sorted, the remaining requests are exactly the two changed bundles and the Lua
            // bundle, with no zip downloaded again.
            Assert.Equal(new[] { v2 + "a/x.unity3d", v2 + "b/x.unity3d", v2 + content.LuaBundle }, server.Requests.Where(r => r.StartsWith(v2)).Skip(1).OrderBy(r => r));
            // b's copy holds the new bytes, so a's same-named file did not take its place.
            Assert.Equal(files["b/x.unity3d"], File.ReadAllBytes(folder + "/b/x.unity3d"));
        }
    }

    // A resources.zip whose MD5 is not the version file's fails the download with MD5_EOORR; the
    // box's OK checks again and, the file mended, the start goes on.
    [Fact]
    public void WrongMd5_FailsThePackage_AndOkRetries()
    {
        using (var server = new TestHost.StaticServer())
        {
            var content = new ServerContent(server.Root);
            content.Publish();
            // The zip is replaced after publishing, so the version file still carries the MD5 of
            // the good zip.
            string zip = Path.Combine(content.Dir, "resources.zip");
            byte[] good = File.ReadAllBytes(zip);
            File.WriteAllText(zip, "not the published zip");
            TestHost.StartPlayer(server.Url);
            List<string> seen = TestHost.Listen("Down_Res_ServerPackage_Failed", "CSTOLUA_CheckGameResCB");

            Assert.True(FrameLoop.RunUntil(() => seen.Count == 2 && Box().gameObject.activeSelf, 20));
            // Game 0 is reported with the state code as an int; the callback code is compared as
            // it stands.
            Assert.Equal(new[] { "Down_Res_ServerPackage_Failed 0,True," + (int)AppUpdateState.MD5_EOORR, "CSTOLUA_CheckGameResCB 0,63" }, seen);
            // The box shows the localized text for the same key, with game 0 as its argument.
            Assert.Equal(MILEFEN.LocalizationManager.Get("Down_Res_ServerPackage_Failed", "0"), Box().Find("Content/Content").GetComponent<TMP_Text>().text);

            // The zip is mended before OK, so the retry downloads a file that matches.
            File.WriteAllBytes(zip, good);
            ClickOk();
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
        }
    }

    // The server lacks the version file: Load_ServerVersion_Failed (type 1, no local version) and
    // the retry box; once the file is there, OK asks again and the start goes on.
    [Fact]
    public void MissingVersionFile_ShowsRetryBox_AndOkAsksAgain()
    {
        using (var server = new TestHost.StaticServer())
        {
            // Nothing is published yet, so the version file request fails.
            var content = new ServerContent(server.Root);
            TestHost.StartPlayer(server.Url);
            List<string> seen = TestHost.Listen("Load_ServerVersion_Failed", "CSTOLUA_CheckGameResCB");

            Assert.True(FrameLoop.RunUntil(() => seen.Count == 2 && Box().gameObject.activeSelf, 20));
            Assert.Equal(new[] { "Load_ServerVersion_Failed 0,1", "CSTOLUA_CheckGameResCB 0,61" }, seen);
            // For a first start the client asks for version_1.json.
            Assert.Contains(content.Rel + "/version_1.json", server.Requests);

            content.Publish();
            ClickOk();
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
        }
    }

    // The hall's Lua bundle is broken on disk: one load and three retries fail, then
    // Load_Res_Failed_To_Reload shows the box; its OK runs ReLoadAssets, which loads it again.
    [Fact]
    public void BrokenBundle_FailsThreeTimes_ThenReLoadAssets()
    {
        using (var server = new TestHost.StaticServer())
        {
            var content = new ServerContent(server.Root);
            content.Publish();
            TestHost.StartPlayer(server.Url);
            string lua = null;
            byte[] good = null;
            // The bundle is broken only after the update completes, so download and extraction
            // succeed and only the load fails; the good bytes are kept to mend it later.
            GlobalDispatcher.GetInstance().AddEventListener("UPDATE_RES_ALL_COMPLETE", (EventContext c) =>
            {
                lua = Folder(content) + "/" + content.LuaBundle;
                good = File.ReadAllBytes(lua);
                File.WriteAllText(lua, "broken");
            });
            List<string> seen = TestHost.Listen("Load_Res_Failed_To_Reload", "Load_Res_Failed_Click_Reload");

            Assert.True(FrameLoop.RunUntil(() => seen.Count == 1 && Box().gameObject.activeSelf, 20));
            // The failure names the bundle as the game's name and the bundle path.
            Assert.Equal(new[] { $"Load_Res_Failed_To_Reload 0,{content.Name}/{content.LuaBundle}" }, seen);
            // Nothing booted, since the Lua bundle never loaded.
            Assert.Equal("", ServerContent.Booted());

            File.WriteAllBytes(lua, good);
            ClickOk();
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
            // Pressing OK is reported as the second event, after the failure.
            Assert.Equal("Load_Res_Failed_Click_Reload 0", seen[1]);
        }
    }

    // A server InstallPackVersion above Application.version shows UpdateTip; OK downloads the
    // installer into UpdateApplication, opens it and quits.
    [Fact]
    public void NewerInstaller_OkDownloadsOpensAndQuits()
    {
        using (var server = new TestHost.StaticServer())
        {
            // int.Parse needs Application.version to be a plain integer; the installer version is
            // one above it.
            var content = new ServerContent(server.Root) { InstallPackVersion = int.Parse(Application.version) + 1, UpdateTip = "Install the new version", InstallPackageUrl = server.Url + "/setup/Game_2.exe" };
            content.Publish();
            Directory.CreateDirectory(server.Root + "/setup");
            File.WriteAllText(server.Root + "/setup/Game_2.exe", "installer");
            TestHost.StartPlayer(server.Url);
            TMP_Text text = Box().Find("Content/Content").GetComponent<TMP_Text>();

            // The wait is on the text, since the box may show before UpdateTip is filled in.
            Assert.True(FrameLoop.RunUntil(() => text.text != "" && Box().gameObject.activeSelf, 20));
            Assert.Equal("Install the new version", Box().Find("Content/Content").GetComponent<TMP_Text>().text);
            ClickOk();
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.QuitRequested, 20));
            // The installer is saved under UpdateApplication with the file name from
            // InstallPackageUrl.
            string exe = PathDefine.AssetBundleDownPath() + "/UpdateApplication/Game_2.exe";
            Assert.Equal(exe, Application.LastOpenedURL);
            Assert.Equal("installer", File.ReadAllText(exe));
            // The hall never starts while an installer update is pending.
            Assert.Equal("", ServerContent.Booted());
        }
    }

    // Quitting runs GameManager.OnApplicationQuit (prefs saved, table 0 dropped, game 0's bundles
    // unloaded); destroying Main runs GameShutDown (the LuaEnv is gone).
    [Fact]
    public void QuitAndShutdown_ReleaseWhatTheStartTook()
    {
        using (var server = new TestHost.StaticServer())
        {
            var content = new ServerContent(server.Root);
            content.Publish();
            // StartPlayer returns the GameManager object, which the test destroys to set off
            // shutdown.
            GameObject gameManager = TestHost.StartPlayer(server.Url);
            Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
            var resources = AppFacade.Instance.GetManager<ResourceManager>("ResourceManager");
            var lua = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            string bundle = content.Name + "/" + content.LuaBundle;
            // Game 0's Lua bundle is loaded, keyed by the game's name and bundle path.
            Assert.NotNull(resources.GetLoadedAssetBundle(0, bundle));
            // Before quitting, the key maps to a translation; after quitting it comes back as the
            // bare key, showing the table was dropped.
            Assert.NotEqual("Download_Res", MILEFEN.LocalizationManager.Get("Download_Res", "0"));

            Application.Quit();
            Assert.Contains(ServerContent.Marker, File.ReadAllText(Path.Combine(Application.dataPath, "PlayerPrefs.txt")));
            Assert.Equal("Download_Res", MILEFEN.LocalizationManager.Get("Download_Res", "0"));
            Assert.Null(resources.GetLoadedAssetBundle(0, bundle));

            // DoString works before the destroy, so the later NullReferenceException comes from
            // the shutdown and not from the call.
            lua.DoString("GameLoader");
            UnityEngine.Object.Destroy(gameManager);
            // One step lets the destroy take effect before the check.
            FrameLoop.Step();
            Assert.Throws<NullReferenceException>(() => lua.DoString("GameLoader"));
        }
    }
}
