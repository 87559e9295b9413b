/*
 * Runs Lua scripts against the wrapped C# types through TestHost and reads results back as globals
 * with LuaTable.Get. WithHallLua runs a script and hands the LuaManager and the script's table to
 * a check delegate. It can also take a delegate that builds objects the script finds by name.
 * BootHall boots the hall with published server content, bundles and a Lua file, and is disposed
 * when the test ends.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;
using Xunit;

public class XLuaTests
{
    // The wraps' getters/setters/methods and constructor error, a reflection path for what they
    // return (TimeSpan), and a Lua error raised from a function C# calls.
    [Fact]
    public void Lua_UsesWrappedTypes_AndItsErrorsReachCSharp()
    {
        // Framerate 12.7 is expected back as 12, its integer part. Loop = 0 reads true because 0
        // is truthy in Lua. The pcall around the constructor call captures the wrapper's error
        // text instead of stopping the script.
        TestHost.WithHallLua(@"
            anim = CS.UISpriteAnimation()
            anim.NamePrefix = 'fish_'
            anim.Framerate = 12.7
            anim.Loop = 0
            anim:Play(); anim:Pause(); anim:ResetToBeginning()
            local utc = CS.System.TimeZoneInfo.Utc
            utcId, utcHours, utcDst = utc.Id, utc.BaseUtcOffset.TotalHours, utc.SupportsDaylightSavingTime
            local ok, err = pcall(CS.System.TimeZoneInfo)
            ctorError = err
            function Fail() error('no such fish') end",
            (mgr, t) =>
            {
                var anim = t.Get<UISpriteAnimation>("anim");
                Assert.Equal("fish_", anim.NamePrefix);
                Assert.Equal(12, anim.Framerate);
                Assert.True(anim.Loop);
                Assert.Equal(TimeZoneInfo.Utc.Id, t.Get<string>("utcId"));
                Assert.Equal(0.0, t.Get<double>("utcHours"));
                Assert.False(t.Get<bool>("utcDst"));
                Assert.Contains("System.TimeZoneInfo does not have a constructor!", t.Get<string>("ctorError"));
                // A Lua error raised in a function that C# calls surfaces as a LuaException
                // carrying the Lua message.
                var e = Assert.Throws<LuaException>(() => mgr.CallFunction(t, "Fail"));
                Assert.Contains("no such fish", e.Message);
            });
    }

    // The hall's Lua after a real boot: a listener function(ctx) reads an event's data by index
    // (CSTOLUA_CheckGameResCB), a table of names goes to LoadAssets, whose results it reads the
    // same way, a listener added twice runs once and is removed by the same function, and its
    // dispatches with arguments fill the loading screen, then end it.
    [Fact]
    public void HallLua_ReadsEventData_PassesATable_AndDrivesTheLoadingScreen()
    {
        using (ResourceTests.BootHall(c =>
        {
            // Version 101 is published, and both text assets go into one bundle with contents "1"
            // and "2". The results are indexed from 0, so loaded joins them to "12".
            new ServerContent(c.Root, 101).Publish();
            c.Bundle("ui/common.unity3d", "coin.txt", "1").Bundle("ui/common.unity3d", "gem.txt", "2").Lua("Probe", @"
                local d = CS.GlobalDispatcher.GetInstance()
                d:AddEventListener('CSTOLUA_CheckGameResCB', function(ctx) checked = ctx.m_data[0] .. ':' .. ctx.m_data[1] end)
                CS.LuaHelperUtil.GetVersionUpdateManager():StartCheckGameResVersion(101)
                CS.LuaHelperUtil.GetResourceManager():LoadAssets(0, { 'coin', 'gem' }, 'ui/common.unity3d',
                    typeof(CS.UnityEngine.TextAsset), function(objs) loaded = objs[0].text .. objs[1].text end)
                calls = 0
                local function f(ctx) calls = calls + 1 end
                d:AddEventListener('X', f); d:AddEventListener('X', f)
                d:DispatchEvent('X', 1)
                d:RemoveEventListener('X', f)
                d:DispatchEvent('X', 2)
                function Preload()
                    d:DispatchEvent('PRELOAD_RES_SET_LOADING_INFO', 0, 'fish')
                    d:DispatchEvent('PRELOAD_RES_COMPLETE', 0, 'done')
                end
                function Finish() d:DispatchEvent('LOAD_RES_ALL_COMPLETE') end");
        }))
        {
            LuaManager lm = LuaHelperUtil.GetLuaManager();
            LuaTable t = lm.DoString("ui/Probe");
            // checked joins the two data items of CSTOLUA_CheckGameResCB. Both globals are filled
            // asynchronously, so frames are run for up to 5 s.
            Assert.True(FrameLoop.RunUntil(() => t.Get<string>("checked") == "101:51" && t.Get<string>("loaded") == "12", 5));
            // calls is 1 because the duplicate add registers the listener only once, and the
            // dispatch after removal does not reach it.
            Assert.Equal(1, t.Get<int>("calls"));
            Transform load = GameObject.Find("UIRoot").transform.Find("UIAnchors/LoadingPanel/LoadingLoadPanel/Content");
            // Before Preload, Loading_10 sits at y 42. The two preload dispatches with 0 move it
            // to 0 and leave the slider at 0.
            Assert.Equal(42f, load.Find("Mask/Loading_10").localPosition.y);
            lm.CallFunction(t, "Preload");
            Assert.Equal(new[] { 0f, 0f }, new[] { load.Find("Mask/Loading_10").localPosition.y, load.Find("Loading_Slider").GetComponent<Slider>().value });
            lm.CallFunction(t, "Finish");
            // The loading panel is expected to be gone once a frame has run after
            // LOAD_RES_ALL_COMPLETE.
            FrameLoop.Step();
            Assert.Null(GameObject.Find("UIRoot").transform.Find("UIAnchors/LoadingPanel"));
        }
    }

    // Lua functions set as UIScrollRectHorAni's callbacks run when C# drags the ScrollRect and
    // when it centres a grid; the content then eases onto the chosen grid.
    [Fact]
    public void UIScrollRectHorAni_CallsLuaCallbacks_OnDragAndCenter()
    {
        TestHost.WithHallLua(@"
            local ani = CS.UnityEngine.GameObject.Find('Scroll'):GetComponent(typeof(CS.UIScrollRectHorAni))
            log = ''
            ani.OnScrollStartDrag = function() log = log .. 'start,' end
            ani.OnSelectGridChanged = function(i) log = log .. 'select' .. i .. ',' end
            ani.OnScrollEndDrag = function(i) log = log .. 'end' .. i .. ',' end
            ani:InitData()",
            (mgr, t) =>
            {
                var go = GameObject.Find("Scroll");
                var scroll = go.GetComponent<ScrollRect>();
                var ani = go.GetComponent<UIScrollRectHorAni>();
                // Dragging 130 units left across grids at 0, 100 and 200 selects grid 1 and
                // reports it on end drag; the content then eases to x −100.
                var e = new PointerEventData(null) { delta = new Vector2(-130, 0) };
                ani.OnBeginDrag(e);
                scroll.OnDrag(e);
                ani.OnDrag(e);
                ani.OnEndDrag(e);
                Assert.Equal("start,select1,end1,", t.Get<string>("log"));
                Assert.True(FrameLoop.RunUntil(() => scroll.content.anchoredPosition.x == -100f, 3f));
                ani.CenterItem(2);
                // CenterItem(2) selects grid 2 and moves the content to −200. CenterItem(5) is
                // beyond the three grids and adds nothing to the log.
                ani.CenterItem(5);
                Assert.Equal("start,select1,end1,select2,", t.Get<string>("log"));
                Assert.True(FrameLoop.RunUntil(() => scroll.content.anchoredPosition.x == -200f, 3f));
            },
            () =>
            {
                // Builds the object the script looks up by name: three grids 100 apart under the
                // content, so each centring step is 100 units.
                var go = new GameObject("Scroll", typeof(RectTransform));
                var content = new GameObject("Content", typeof(RectTransform)).transform as RectTransform;
                content.SetParent(go.transform);
                for (int i = 0; i < 3; i++)
                {
                    var grid = new GameObject("Grid" + i, typeof(RectTransform)).transform as RectTransform;
                    grid.SetParent(content);
                    grid.anchoredPosition = new Vector2(i * 100, 0);
                }
                go.AddComponent<ScrollRect>().content = content;
                go.AddComponent<UIScrollRectHorAni>();
            });
    }
}
