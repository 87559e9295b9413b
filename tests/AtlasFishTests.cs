using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using XLua;
using Xunit;

public class AtlasFishTests
{
    // The scene object "GameManager" with the managers the job needs, as GameStartUp adds them.
    static void Managers()
    {
        new GameObject("GameManager");
        AppFacade.Instance.AddManager<WebDataManager>("WebDataManager");
        AppFacade.Instance.AddManager<ResourceManager>("ResourceManager");
        AppFacade.Instance.AddManager<AtlasManager>("AtlasManager");
        AppFacade.Instance.AddManager<FishTraceManager>("FishTraceManager");
    }

    static byte[] Png() => new Texture2D(4, 4).EncodeToPNG();

    // APK_ atlases come from Resources/Atlas_APK, <gameID>_ atlases from the game's bundle; both are
    // cached (answered at once) until RemoveSpriteAtlas; a disabled manager stops listening. The
    // editor variant serves APK_ atlases the same way, does not answer for a game's atlas (it only
    // logs its asset path), and destroys the atlases it drops.
    [Fact]
    public void AtlasRequests_ComeFromResourcesOrTheGameBundle()
    {
        string data = TestHost.NewDataFolder();
        Directory.CreateDirectory(data + "/Resources/Atlas_APK");
        File.WriteAllBytes(data + "/Resources/Atlas_APK/icon.png", Png());
        File.WriteAllText(data + "/Resources/Atlas_APK/APK_common.spriteatlas", "icon.png\n");
        new ServerContent(TestHost.Temp("g"), 101).Bundle("common/atlas/101_fish.unity3d", "101_fish.spriteatlas", "fin.png")
            .Bundle("common/atlas/101_fish.unity3d", "fin.png", Png()).Install();
        Managers();
        bool ready = false;
        AppFacade.Instance.GetManager<ResourceManager>("ResourceManager").Initialize(101, () => ready = true);
        Assert.True(FrameLoop.RunUntil(() => ready, 10));

        SpriteAtlas apk = null, fish = null, again = null;
        SpriteAtlasManager.RequestAtlas("APK_common", a => apk = a);
        Assert.Equal("icon(Clone)", apk.GetSprite("icon").name);
        SpriteAtlasManager.RequestAtlas("101_fish", a => fish = a);
        Assert.Null(fish);
        Assert.True(FrameLoop.RunUntil(() => fish != null, 10));
        Assert.Equal("fin(Clone)", fish.GetSprite("fin").name);
        SpriteAtlasManager.RequestAtlas("101_fish", a => again = a);
        Assert.Same(fish, again);

        var atlases = LuaHelperUtil.GetAtlasManager();
        atlases.RemoveSpriteAtlas(101);
        again = null;
        SpriteAtlasManager.RequestAtlas("101_fish", a => again = a);
        Assert.Null(again);
        Assert.True(FrameLoop.RunUntil(() => again != null, 10));
        atlases.RemoveSpriteAtlas(0);
        SpriteAtlasManager.RequestAtlas("APK_common", a => again = a);
        Assert.NotSame(apk, again);
        atlases.enabled = false;
        Assert.False(SpriteAtlasManager.RequestAtlas("APK_common", a => { }));

        var editor = new GameObject("Editor").AddComponent<AtlasManagerEditor>();
        SpriteAtlasManager.RequestAtlas("APK_common", a => apk = a);
        Assert.Equal("icon(Clone)", apk.GetSprite("icon").name);
        SpriteAtlasManager.RequestAtlas("0_hall", a => fish = null);
        Assert.NotNull(fish);
        editor.RemoveSpriteAtlas(0);
        FrameLoop.Step();
        Assert.True(apk == null);
    }

    // One trace record as ParseBinaryTraceFile reads it: a 32-byte header, then per point the
    // ints (value * 10000) given.
    static byte[] Trace(bool is3D, int traceId, byte type, byte traceType, ushort ms, int points, params float[] values)
    {
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write((ushort)points); w.Write(ms); w.Write(type); w.Write(0); w.Write(0); w.Write(traceId);
        if (is3D) { w.Write(traceType); w.Write(0); w.Write(new byte[10]); }
        else w.Write(new byte[15]);
        foreach (float v in values) w.Write((int)Math.Round(v * 10000));
        return s.ToArray();
    }

    static void WritePhone(string file, params byte[][] records)
    {
        string path = PathDefine.AssetBundleLoadPath() + "/101/" + AppConst.WebPhoneZipName_Game + "/" + file;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, records.SelectMany(r => r).ToArray());
    }

    static void Load(string file, bool rotate, bool is3D)
    {
        bool done = false;
        LuaHelperUtil.GetFishTraceManager().LoadBinaryTraceFile(101, file, rotate, is3D, () => done = true);
        Assert.True(FrameLoop.RunUntil(() => done, 10));
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " vs " + actual);

    // 2D records (with and without facing points, the 99999 "no facing" mark) and a 3D record with
    // yaw, turned round, whose near-duplicate point stays at its index on the point before it, each
    // with its own yaw (not smoothed across 360); design 1560x960 maps to 1280x720 centred.
    [Fact]
    public void TraceFiles_2DAnd3D_AreReadAndConverted()
    {
        TestHost.NewDataFolder();
        WritePhone("t2d.bin",
            Trace(false, 7, 0, 0, 50, 2, 780, 480, 1560, 0),
            Trace(false, 8, 1, 0, 40, 2, 0, 960, 99999, 99999, 0, 0, 1560, 960));
        WritePhone("t3d.bin", Trace(true, 9, 0, 1, 30, 4, 0, 480, 0.99f, 156, 480, 0.01f, 156.1f, 480, 0.02f, 312, 480, 0.03f));
        Managers();
        var traces = LuaHelperUtil.GetFishTraceManager();

        Load("t2d.bin", false, false);
        Assert.Equal(0.05f, traces.GetTraceHeaderByTraceId(7).timeInterval, 4);
        Near(Vector3.zero, traces.GetTracePointListByTraceId(7)[0].pos);
        Near(new Vector3(640, 360, 0), traces.GetTracePointListByTraceId(7)[1].pos);
        var t8 = traces.GetTracePointListByTraceId(8);
        Assert.Equal(1, traces.GetTraceHeaderByTraceId(8).type);
        Near(new Vector3(-640, -360, 0), t8[0].pos);
        Assert.Equal(new Vector3(999990000f, 999990000f, 0), t8[0].oriented);
        Near(new Vector3(640, -360, 0), t8[1].oriented);
        Assert.True(traces.LimitTracePoint(8, 0));
        Assert.False(traces.LimitTracePoint(8, 1));
        Assert.False(traces.LimitTracePoint(99, 0));
        Assert.False(traces.GetIs3D());

        Load("t3d.bin", true, true);
        Assert.True(traces.GetIs3D());
        Assert.Equal(1, traces.GetTraceHeaderByTraceId(9).traceType);
        var t9 = traces.GetTracePointListByTraceId(9);
        Assert.Equal(4, t9.Count);
        Near(new Vector3(640, 0, 356.4f), t9[0].pos);
        Near(new Vector3(512, 0, 3.6f), t9[1].pos);
        Near(new Vector3(512, 0, 7.2f), t9[2].pos);
        Near(new Vector3(384, 0, 10.8f), t9[3].pos);

        bool chained = false; // a load started from an earlier load's callback calls back too
        traces.LoadBinaryTraceFile(101, "t2d.bin", false, false, () => traces.LoadBinaryTraceFile(101, "t3d.bin", true, true, () => chained = true));
        Assert.True(FrameLoop.RunUntil(() => chained, 10));

        traces.Init();
        Assert.Null(traces.GetTracePointListByTraceId(7));
        Assert.Null(traces.GetTraceHeaderByTraceId(9));
        Assert.False(traces.LimitTracePoint(9, 0));
    }

    // A fish follows a 2D trace right and down, a little further each frame, turns towards it, and
    // sets isCanDestroy in its Lua table at the trace's end.
    [Fact]
    public void Fish_FollowsItsTrace_ThenTellsLuaItCanBeDestroyed()
    {
        TestHost.NewDataFolder();
        float[] points = Enumerable.Range(0, 6).SelectMany(i => new float[] { 780 + 39 * i, 480 + 32 * i }).ToArray();
        WritePhone("swim.bin", Trace(false, 3, 0, 0, 100, 6, points)); // 0.1 s a point: a loaded machine's frames stay shorter
        Managers();
        Load("swim.bin", false, false);
        using (var lua = new LuaEnv())
        {
            LuaTable table = lua.NewTable();
            var fish = new GameObject("Fish").AddComponent<FishBehaviour>();
            fish.SetLuaTable(table);
            fish.FishBeginMove(3);
            var xs = new System.Collections.Generic.List<float>();
            Assert.True(FrameLoop.RunUntil(() => { xs.Add(fish.transform.localPosition.x); return table.Get<bool>("isCanDestroy"); }, 5));

            Assert.True(xs.Distinct().Count() > 5);
            for (int i = 1; i < xs.Count; i++) Assert.True(xs[i] >= xs[i - 1] - 0.01f);
            Vector3 end = LuaHelperUtil.GetFishTraceManager().GetTracePointListByTraceId(3)[5].pos;
            Assert.True(Vector3.Distance(end, fish.transform.localPosition) < 40, fish.transform.localPosition.ToString());
            float z = fish.transform.localEulerAngles.z;
            Assert.True(z > 180 && z < 359, z.ToString());
        }
    }
}
