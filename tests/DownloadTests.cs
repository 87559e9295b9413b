using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DownloadTests
{
    // DownloadManager fetches a game's files five at a time through DownLoadFile over http,
    // checks each file's MD5 when its progress reaches 1 and succeeds once all bytes are in;
    // a missing file fails the task once with NETWORK_ERROR and silences the game's other downloads.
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
            AppFacade.Instance.AddManager<ConfigInfoManager>("ConfigInfoManager").DownResUrl = server.Url;

            var random = new System.Random(1);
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
                    if (missing.Contains(name)) File.Delete(Path.Combine(dir, name));
                }
                return info;
            };

            string result = "";
            DownloadResInfo ok = task(7, 7, ""), bad = task(8, 4, "f1.bin f2.bin");
            foreach (DownloadResInfo info in new[] { ok, bad })
            {
                info.SuccessFunc = (id, server) => result += "ok" + id + ";";
                info.FailFunc = (id, server, code) => result += "fail" + id + ":" + code + ";";
                dm.AddDownloadResInfo(info);
            }

            Assert.True(FrameLoop.RunUntil(() => result.Contains("8"), 30));
            FrameLoop.RunUntil(() => false, 0.3f);
            Assert.Equal("ok7;fail8:" + (int)AppUpdateState.NETWORK_ERROR + ";", result);
            for (int i = 0; i < 7; i++)
            {
                string name = "f" + i + ".bin";
                Assert.Equal(File.ReadAllBytes(Path.Combine(web, PathDefine.GetRelativePathByGameID(7), "version_3", name)),
                    File.ReadAllBytes(PathDefine.AssetBundleDownPath() + "/7/" + name));
            }
        }
    }
}
