using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;
using Xunit;

public class LuaManagerTests
{
    const string Probe = @"
        local lm = CS.LuaHelperUtil.GetLuaManager()
        loads = (loads or 0) + 1
        beats = { u = 0, l = 0, f = 0 }
        lm.UpdateBeat = function() beats.u = beats.u + 1 end
        lm.LateUpdateBeat = function() beats.l = beats.l + 1 end
        lm.FixedUpdateBeat = function() beats.f = beats.f + 1 end
        function Bump() bumps = (bumps or 0) + 1 end
        package.path = CS.UnityEngine.Application.dataPath .. '/?.lua'
        plain = require('PlainLib').name
        lm:YieldAndCallback(CS.UnityEngine.WaitForSeconds(0.05), function() stopped = true end)
        lm:StopCoroutineLua()
        lm:YieldAndCallback(CS.UnityEngine.WaitForSeconds(0.15), function() waited = true end)
        CS.LuaHelperUtil.GetResourceManager():InitGameAssetBundle(101, function() fish = require('G/101/logic/Fish').name end)
        weak = setmetatable({}, { __mode = 'v' })
        for i = 1, 50 do weak[i] = {} end
        function Alive() collectgarbage() local n = 0 for _ in pairs(weak) do n = n + 1 end return n end";

    // Lua as the hall runs it: DoString requires H/<path> (the last path segment names the module in
    // the hall's Lua bundle) in a scope table that reads the globals, a module runs once, CallFunction
    // calls what is there; the module sets the three beats, waits with YieldAndCallback (after
    // StopCoroutineLua dropped an earlier wait), loads game 101's bundles and requires G/101/...;
    // a plain module name (no '/') is left to Lua's own path; and Tick frees the Lua values C# let
    // go of.
    [Fact]
    public void LuaManager_RunsHallAndGameModules_Beats_Waits_AndTicks()
    {
        using (ResourceTests.BootHall(c => c.Lua("LuaProbe", Probe)))
        {
            new ServerContent(TestHost.Temp("g"), 101).Lua("Fish", "return { name = 'carp' }").Install();
            System.IO.File.WriteAllText(Application.dataPath + "/PlainLib.lua", "return { name = 'plain' }");

            LuaManager lm = LuaHelperUtil.GetLuaManager();
            LuaTable scope = lm.DoString("ui/LuaProbe");
            Assert.Equal(1, scope.Get<int>("loads"));
            scope.Set("loads", 10);
            Assert.Equal(1, lm.DoString("ui/LuaProbe").Get<int>("loads"));
            lm.CallFunction(scope, "Bump");
            lm.CallFunction(scope, "NoSuchFunction");
            Assert.Equal(1, scope.Get<int>("bumps"));
            Assert.Equal("plain", scope.Get<string>("plain"));

            Assert.True(FrameLoop.RunUntil(() => scope.Get<bool>("waited") && scope.Get<string>("fish") != null, 5));
            Assert.False(scope.Get<bool>("stopped"));
            Assert.Equal("carp", scope.Get<string>("fish"));
            LuaTable beats = scope.Get<LuaTable>("beats");
            Assert.True(beats.Get<int>("u") > 0 && beats.Get<int>("l") > 0 && beats.Get<int>("f") > 0);

            Func<int> alive = scope.Get<Func<int>>("Alive");
            TouchAndDrop(scope.Get<LuaTable>("weak"));
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(50, alive());
            Assert.True(FrameLoop.RunUntil(() => alive() < 50, 3));
        }
    }

    /// <summary>Takes a C# handle on each Lua table in t and lets it go.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void TouchAndDrop(LuaTable t)
    {
        for (int i = 1; i <= 50; i++) t.Get<int, LuaTable>(i);
    }
}
