using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    static List<string> Listen(params string[] names)
    {
        var seen = new List<string>();
        foreach (string name in names)
            GlobalDispatcher.GetInstance().AddEventListener(name, (EventContext c) => seen.Add(name));
        return seen;
    }

    static string Folder(ServerContent content) => Path.Combine(Application.dataPath, content.Rel);

    // First start on an empty data folder: the server version, the hall's two zips downloaded and
    // checked, extracted on the worker thread, version.json written, then Lua, the hall's manifest and
    // Lua bundle, and GameLoader.Init runs.
    [Fact]
    public void Boot_ZipHotUpdate_RunsGameLoaderInit()
    {
        using (var server = new TestHost.StaticServer(Path.Combine(Path.GetTempPath(), "res_" + System.Guid.NewGuid().ToString("N"))))
        {
            var content = new ServerContent(server.Root) { HallVersion = 3, ResVersion = 5, PhoneVersion = 4 };
            content.Phone["Phone_1/data_hot.json"] = System.Text.Encoding.UTF8.GetBytes("{}");
            content.Publish();
            TestHost.StartPlayer(server.Url);
            List<string> seen = Listen("UPDATE_PROGRESS", "DOWNLOAD_RES_COMPLETE", "EXTRACT_RES_COMPLETE", "UPDATE_RES_ALL_COMPLETE");

            Assert.True(FrameLoop.RunUntil(() => PlayerPrefs.GetString(ServerContent.Marker, "") != "", 20));
            Assert.Equal(content.Name, PlayerPrefs.GetString(ServerContent.Marker, ""));
            Assert.Equal(new[] { "UPDATE_PROGRESS", "DOWNLOAD_RES_COMPLETE", "EXTRACT_RES_COMPLETE", "UPDATE_RES_ALL_COMPLETE" }, seen.Distinct());
            string folder = Folder(content);
            Assert.Equal("{\"ResVersion\":5,\"PhoneVersion\":4}", File.ReadAllText(folder + "/version.json"));
            Assert.True(File.Exists(folder + "/Phone_1/data_hot.json"));
            Assert.True(File.Exists(folder + "/" + content.LuaBundle));
            Assert.Contains(content.Rel + "/version_3/Phone_1.zip", server.Requests);
            Assert.Contains(content.Rel + "/version_3/resources.zip", server.Requests);
        }
    }
}
