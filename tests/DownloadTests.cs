/*
 * Tests of the two background managers used by the update. DownloadManager tasks are built from
 * fresh random files served from a local server; each task appends its success or failure to one
 * string, and the exact string checks both the order and that each task was reported once.
 * ThreadManager extractions are synchronized with the test thread through two reset events, so a
 * second event is queued while the first is still running on the worker.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DownloadTests
{
    // DownloadManager fetches a game's files five at a time through DownLoadFile over http,
    // checks each file's MD5 when its progress reaches 1 and succeeds once all bytes are in;
    // a missing file fails the task once with NETWORK_ERROR and silences the game's other downloads;
    // a wrong MD5 fails with MD5_EOORR, and the next task, needing nothing, succeeds once.
    [Fact]
    public void DownloadManager_GetsFilesInBatches_AndFailsOnAMissingFile()
    {
        TestHost.NewDataFolder();
        using (var server = new TestHost.StaticServer())
        {
            string web = server.Root;
            new GameObject("GameManager");
            DownloadManager dm = AppFacade.Instance.AddManager<DownloadManager>("DownloadManager");
            AppFacade.Instance.AddManager<VersionUpdateManager>("VersionUpdateManager");
            // Downloads go to the local test server.
            AppFacade.Instance.AddManager<ConfigInfoManager>("ConfigInfoManager").DownResUrl = server.Url;

            // A fixed seed makes the file contents the same on every run.
            var random = new System.Random(1);
            // File i is 30000 * (i + 1) bytes, so f0 is 30000 and f6 210000. The MD5 is taken
            // before a missing file is deleted, so the task still lists it.
            Func<int, int, string, DownloadResInfo> task = (gameID, count, missing) =>
            {
                var info = new DownloadResInfo { GameID = gameID, HallVersion = 3 };
                string dir = Path.Combine(web, PathDefine.GetRelativePathByGameID(gameID), "version_3");
                Directory.CreateDirectory(dir);
                for (int i = 0; i < count; i++)
                {
                    string name = "f" + i + ".bin";
                    byte[] bytes = new byte[30000 * (i + 1)];
                    random.NextBytes(bytes);
                    File.WriteAllBytes(Path.Combine(dir, name), bytes);
                    info.ResInfoDict.Add(name, new ABFileMD5Data { SourceName = name, SourcePath = name, Size = bytes.Length, FileMd5 = FileUtil.GetMD5FromFile(Path.Combine(dir, name)) });
                    // The check is a substring match on the space-separated names.
                    if (missing.Contains(name)) File.Delete(Path.Combine(dir, name));
                }
                return info;
            };

            string result = "";
            // Game 7 has seven files, more than one batch of five; game 8 loses f1 and f2; game 9
            // has one file; game 10 has none.
            DownloadResInfo ok = task(7, 7, ""), bad = task(8, 4, "f1.bin f2.bin"), md5 = task(9, 1, ""), none = task(10, 0, "");
            // "0" can never match the real hash, so game 9's only file fails its check.
            md5.ResInfoDict["f0.bin"].FileMd5 = "0";
            foreach (DownloadResInfo info in new[] { ok, bad, md5, none })
            {
                info.SuccessFunc = (id, server) => result += "ok" + id + ";";
                info.FailFunc = (id, server, code) => result += "fail" + id + ":" + code + ";";
                dm.AddDownloadResInfo(info);
            }

            // Game 10 was added last, so its report marks the end of the queue.
            Assert.True(FrameLoop.RunUntil(() => result.Contains("10"), 30));
            // The condition never holds, so this runs the full 0.3 limit, giving a late second
            // report time to show up in the string.
            FrameLoop.RunUntil(() => false, 0.3f);
            Assert.Equal("ok7;fail8:" + (int)AppUpdateState.NETWORK_ERROR + ";fail9:" + (int)AppUpdateState.MD5_EOORR + ";ok10;", result);
            // Every file of game 7 is compared byte for byte with its copy under the download
            // path.
            for (int i = 0; i < 7; i++)
            {
                string name = "f" + i + ".bin";
                Assert.Equal(File.ReadAllBytes(Path.Combine(web, PathDefine.GetRelativePathByGameID(7), "version_3", name)),
                    File.ReadAllBytes(PathDefine.AssetBundleDownPath() + "/7/" + name));
            }
        }
    }

    // ThreadManager takes a new event while one runs on its worker, and an extraction that throws
    // (two entries with one archive path) fails once and stops the progress events.
    [Fact]
    public void ThreadManager_TakesEventsWhileOneRuns_AndAFailedExtractionStops()
    {
        TestHost.NewDataFolder();
        new GameObject("GameManager");
        ThreadManager tm = AppFacade.Instance.AddManager<ThreadManager>("ThreadManager");
        string zip = PathDefine.AssetBundleDownPath() + "/" + PathDefine.GetGameNamePath(5) + "/p.zip";
        Directory.CreateDirectory(Path.GetDirectoryName(zip));
        // A zip with one 10-byte entry at game 5's path, the one both of the second event's
        // entries point to.
        File.WriteAllBytes(zip, ServerContent.Zip(new System.Collections.Generic.Dictionary<string, byte[]> { { "a.txt", new byte[10] } }));
        // inside tells the test that the first event has reached its callback; added holds that
        // callback until the second event is queued.
        var inside = new System.Threading.ManualResetEvent(false);
        var added = new System.Threading.ManualResetEvent(false);
        bool waited = false;
        string result = "";
        // The first event has no files, so it goes straight to SuccessFunc, which blocks on the
        // worker; waited is true only if added was set in time.
        var first = new ExtractResInfo { GameID = 4, SuccessFunc = id => { inside.Set(); waited = added.WaitOne(2000); } };
        var second = new ExtractResInfo { GameID = 5, SuccessFunc = id => result += "ok" + id, FailFunc = (id, code) => result += "fail" + id + ":" + code };
        second.FileInfoDict.Add("a", new ExtractFileData { FilePath = "p.zip", Size = 10 });
        second.FileInfoDict.Add("b", new ExtractFileData { FilePath = "p.zip", Size = 10 });
        System.Collections.Generic.List<string> seen = TestHost.Listen("UPDATE_PROGRESS");

        tm.AddThreadEvent(new ThreadEvent { Key = "UPDATE_EXTRACT", EvParams = { first } });
        Assert.True(inside.WaitOne(2000));
        tm.AddThreadEvent(new ThreadEvent { Key = "UPDATE_EXTRACT", EvParams = { second } });
        added.Set();
        Assert.True(FrameLoop.RunUntil(() => result != "", 5));
        Assert.True(waited);
        // Progress already on its way is let through and cleared; the next 0.2 must bring no new
        // events after the failure.
        FrameLoop.RunUntil(() => false, 0.1f);
        seen.Clear();
        FrameLoop.RunUntil(() => false, 0.2f);
        Assert.Equal("fail5:" + (int)AppUpdateState.EXTRACT_ERROR, result);
        Assert.Empty(seen);
    }
}
