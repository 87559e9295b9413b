/*
 * Drives the version manager through one hall boot. Game 101 is checked, downloaded, rechecked,
 * republished with new bundles and fetched again. Game 102's download is stopped at once and later
 * completed through the single-game check. Each step waits on event strings gathered by
 * TestHost.Listen or on files under Application.dataPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class GameResTests
{
    // A game's resources as Lua asks for them once the hall runs: the check answers
    // CSTOLUA_CheckGameResCB 51, the download fetches and extracts the game's zips and writes its
    // version.json, then the check answers 50; a newer version is checked again (51) and fetched
    // file by file (two changed files share a name). A download stopped at once leaves nothing behind;
    // StartCheckSingleGameResVersion then gets that game and calls back.
    [Fact]
    public void GameRes_CheckDownloadStopAndSingleCheck()
    {
        using (var hall = ResourceTests.BootHall())
        {
            // HallVersion 2 is what puts Phone.zip under version_2 in the request asserted below,
            // and ResVersion 3 is the value expected in version.json.
            var fish = new ServerContent(hall.Server.Root, 101) { HallVersion = 2, ResVersion = 3 }.Lua("Fish", "return {}").Bundle("a/x.unity3d", "n.txt", "1").Bundle("b/x.unity3d", "n.txt", "1");
            fish.Phone["Phone/rules.txt"] = Encoding.UTF8.GetBytes("no nets");
            fish.Publish();
            var crab = new ServerContent(hall.Server.Root, 102);
            crab.Publish();
            List<string> seen = TestHost.Listen("CSTOLUA_CheckGameResCB", "UPDATE_RES_ALL_COMPLETE");
            VersionUpdateManager vum = LuaHelperUtil.GetVersionUpdateManager();
            string fishDir = Path.Combine(Application.dataPath, fish.Rel), crabDir = Path.Combine(Application.dataPath, crab.Rel);

            vum.StartCheckGameResVersion(101);
            Assert.True(FrameLoop.RunUntil(() => seen.Contains("CSTOLUA_CheckGameResCB 101,51"), 5));
            vum.StartDownloadGameRes(101);
            Assert.True(FrameLoop.RunUntil(() => seen.Contains("UPDATE_RES_ALL_COMPLETE 101"), 10));
            // The file is compared as whole text, so key order and spacing both matter.
            Assert.Equal("{\"ResVersion\":3,\"PhoneVersion\":1}", File.ReadAllText(fishDir + "/version.json"));
            Assert.Equal("no nets", File.ReadAllText(fishDir + "/Phone/rules.txt"));
            Assert.True(File.Exists(fishDir + "/" + fish.LuaBundle));
            Assert.Contains(fish.Rel + "/version_2/Phone.zip", hall.Server.Requests);
            vum.StartCheckGameResVersion(101);
            Assert.True(FrameLoop.RunUntil(() => seen.Contains("CSTOLUA_CheckGameResCB 101,50"), 5));
            fish.HallVersion = 3;
            fish.ResVersion = 4;
            fish.Bundle("a/x.unity3d", "n.txt", "2").Bundle("b/x.unity3d", "n.txt", "2").Publish();
            // Without clearing, the 51 and completion entries from the first round would satisfy
            // the waits below at once.
            seen.Clear();
            vum.StartCheckGameResVersion(101);
            Assert.True(FrameLoop.RunUntil(() => seen.Contains("CSTOLUA_CheckGameResCB 101,51"), 5));
            vum.StartDownloadGameRes(101);
            Assert.True(FrameLoop.RunUntil(() => seen.Contains("UPDATE_RES_ALL_COMPLETE 101"), 10));
            // Each local bundle must equal the republished bytes, so the second download replaced
            // both files.
            Assert.Equal(File.ReadAllBytes(fish.Dir + "/a/x.unity3d"), File.ReadAllBytes(fishDir + "/a/x.unity3d"));
            Assert.Equal(File.ReadAllBytes(fish.Dir + "/b/x.unity3d"), File.ReadAllBytes(fishDir + "/b/x.unity3d"));

            vum.StartCheckGameResVersion(102);
            Assert.True(FrameLoop.RunUntil(() => seen.Contains("CSTOLUA_CheckGameResCB 102,51"), 5));
            vum.StartDownloadGameRes(102);
            // The stop follows the start before any frame runs.
            vum.StopDownloadSingleGameRes(102);
            // A condition that never holds just runs frames for 0.3, giving a late completion
            // event or a late write time to appear.
            FrameLoop.RunUntil(() => false, 0.3f);
            Assert.DoesNotContain("UPDATE_RES_ALL_COMPLETE 102", seen);
            Assert.False(File.Exists(crabDir + "/version.json"));

            bool entered = false;
            // Game 102 must be fully fetched, version.json and Lua bundle both, by the time the
            // callback sets entered.
            vum.StartCheckSingleGameResVersion(102, () => entered = true);
            Assert.True(FrameLoop.RunUntil(() => entered, 10));
            Assert.True(File.Exists(crabDir + "/version.json"));
            Assert.True(File.Exists(crabDir + "/" + crab.LuaBundle));
        }
    }
}
