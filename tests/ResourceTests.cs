using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    internal sealed class Hall : IDisposable
    {
        public TestHost.StaticServer Server;
        public ServerContent Content;
        // Destroying the scene shuts the game down, so its Lua state is closed before the process ends.
        public void Dispose() { FrameLoop.Reset(); Server.Dispose(); }
    }

    /// <summary>
    /// Serves the hall (with what more adds: Lua modules, bundles, Phone files, other games),
    /// starts the player on it and runs until GameLoader.Init has run.
    /// </summary>
    internal static Hall BootHall(Action<ServerContent> more = null)
    {
        var server = new TestHost.StaticServer();
        var content = new ServerContent(server.Root);
        more?.Invoke(content);
        content.Publish();
        TestHost.StartPlayer(server.Url);
        Assert.True(FrameLoop.RunUntil(() => ServerContent.Booted() != "", 20));
        return new Hall { Server = server, Content = content };
    }

    static int Refs(ResourceManager rm, string ab) => rm.GetLoadedAssetBundle(0, rm.GetRealAssetPath(0, ab))?.m_ReferencedCount ?? -1;

    // Lua's loads of the hall's bundles: one download answers requests queued together, a bundle
    // brings its dependency, each answered request counts a reference and each unload drops one;
    // the forced unload ignores counts, and after UnloadAllAssetBundle the hall takes no loads and
    // drops the one in flight.
    // Then the Phone files: data_hot.json (with its BOM) fills ConfigInfoManager's server list.
    [Fact]
    public void ResourceManager_LoadsAndUnloadsBundles_AndReadsPhoneFiles()
    {
        using (BootHall(c =>
        {
            c.Bundle("ui/panel.unity3d", "Panel.prefab", "Panel\nTop/Title", "ui/common.unity3d")
                .Bundle("ui/common.unity3d", "names.txt", "carp,eel")
                .Bundle("ui/common.unity3d", "icon.png", new Texture2D(4, 2).EncodeToPNG());
            c.Phone["Phone_1/data_hot.json"] = Encoding.UTF8.GetBytes("\uFEFF{\"ipadress\":{\"ip\":\"127.0.0.1\",\"port\":7001,\"webSocket\":\"\"}}");
            c.Phone["Phone_1/fish.bin"] = new byte[] { 0xEF, 0xBB, 0xBF, 1, 2, 3 };
        }))
        {
            ResourceManager rm = LuaHelperUtil.GetResourceManager();
            TextAsset names = null;
            var panels = new List<GameObject>();
            Sprite icon = null;
            rm.LoadTextAsset(0, "names", "ui/common.unity3d", objs => names = (TextAsset)objs[0]);
            Assert.True(FrameLoop.RunUntil(() => names != null, 5));
            Assert.Equal("carp,eel", names.text);
            Assert.Equal(1, Refs(rm, "ui/common.unity3d"));

            rm.LoadPrefab(0, "Panel", "ui/Panel.prefab", objs => panels.Add((GameObject)objs[0]));
            rm.LoadPrefab(0, "Panel", "ui/panel.prefab", objs => panels.Add((GameObject)objs[0]));
            rm.LoadSprite(0, "icon", "ui/common.unity3d", objs => icon = (Sprite)objs[0]);
            Assert.True(FrameLoop.RunUntil(() => panels.Count == 2 && icon != null, 5));
            Assert.Equal("Panel", panels[0].name);
            Assert.NotNull(panels[1].transform.Find("Top/Title"));
            Assert.Equal(4, icon.texture.width);
            Assert.Equal(2, Refs(rm, "ui/panel.prefab"));
            Assert.Equal(3, Refs(rm, "ui/common.unity3d"));

            rm.UnloadAssetBundle(0, "ui/panel.prefab");
            Assert.Equal(1, Refs(rm, "ui/panel.prefab"));
            Assert.Equal(2, Refs(rm, "ui/common.unity3d"));
            rm.UnloadAssetBundle(0, "ui/panel.prefab");
            Assert.Equal(-1, Refs(rm, "ui/panel.prefab"));
            Assert.Equal(2, Refs(rm, "ui/common.unity3d"));
            rm.UnloadAssetBundleForce(0, "ui/common.unity3d");
            Assert.Equal(-1, Refs(rm, "ui/common.unity3d"));

            string text = null;
            byte[] binary = null;
            rm.LoadPhoneText(0, "data_hot.json", t => text = t);
            rm.LoadPhoneBinary(0, "fish.bin", b => binary = b);
            Assert.True(FrameLoop.RunUntil(() => text != null && binary != null, 5));
            Assert.Equal(7001, Assert.Single(LuaHelperUtil.GetConfigInfoManager().GameServerInfoList).Port);
            Assert.Equal(new byte[] { 1, 2, 3 }, binary);

            rm.LoadPrefab(0, "Panel", "ui/panel.prefab", objs => panels.Add((GameObject)objs[0]));
            rm.UnloadAllAssetBundle(0);
            Assert.Null(rm.GetLoadedAssetBundle(0, rm.GetRealAssetPath(0, "lua/" + ServerContent.Hall + "_lua.lua")));
            rm.LoadPrefab(0, "Panel", "ui/panel.prefab", objs => panels.Add((GameObject)objs[0]));
            FrameLoop.RunUntil(() => false, 0.2f);
            Assert.Equal(2, panels.Count);
            Assert.Null(FrameLoop.LastException);
        }
    }
}
