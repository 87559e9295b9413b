/*
 * Exercises the UI widget components inside the TestHost frame loop. Each test resets FrameLoop,
 * builds GameObjects by hand, sets their fields, steps frames and then checks the resulting
 * layout, sprites, sorting, shader clip values or callbacks. MakeSprite supplies sprites of a
 * known size. Wait runs frames without ending the loop. PixelCamera maps world units to screen
 * pixels, so expected edges can be written in pixels. The localisation test changes shared data,
 * the language and global dispatcher listeners, so it restores them in a finally block before
 * later tests run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class WidgetTests
{
    /// <summary>
    /// The texture and the rect have the same size, so the sprite covers the whole texture. A
    /// widget using SetNativeSize takes this w×h, which is 32×16 with the defaults.
    /// </summary>
    static Sprite MakeSprite(string name, int w = 32, int h = 16)
    {
        var s = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    // Runs frames for that long without the shutdown FrameLoop.Run ends with.
    static void Wait(float seconds) { FrameLoop.RunUntil(() => false, seconds); }

    // An orthographic camera over the whole screen: world x/y are screen pixels.
    static Camera PixelCamera(string tag = "Untagged")
    {
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.gameObject.tag = tag;
        cam.orthographic = true;
        // An orthographic size of half the screen height makes the view exactly Screen.height
        // units tall. Centring the camera puts world (0,0) at the bottom-left pixel, and z −10
        // keeps the camera in front of objects at z 0.
        cam.orthographicSize = Screen.height / 2f;
        cam.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10f);
        return cam;
    }

    [Fact]
    public void InfiniteScroll_RefreshAndScrollRecycleItemsWithTheirDataIndices()
    {
        FrameLoop.Reset();
        var go = new GameObject("List", typeof(RectTransform));
        // The object stays inactive while the ScrollRect, prefab and sizes are set, so
        // InfiniteScroll's fields are in place before the object is activated below.
        go.SetActive(false);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(go.transform);
        go.AddComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
        var list = go.AddComponent<InfiniteScroll>();
        list.itemPrefab = new GameObject("Item", typeof(RectTransform));
        list.itemSize = 100; list.spacing = 10; list.maxVisibleItemCount = 5;
        go.SetActive(true);
        var calls = new List<string>();
        list.OnUpdateItemImpl = (item, data) => calls.Add(item + ":" + data);

        // The expected numbers come from this layout. Twenty items of 100 with spacing 10 give a
        // content height of 20×100 + 19×10 = 2190. Item k sits at −(k−1)×110, so the five pooled
        // items named 1..5 show data 1..5 at 0, −110, −220, −330 and −440.
        list.Init();
        list.SetTotalItemDataCount(20);
        list.RefreshList();
        Assert.Equal(new[] { "1:1", "2:2", "3:3", "4:4", "5:5" }, calls);
        Assert.Equal(2190f, content.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal(new[] { 0f, -110f, -220f, -330f, -440f }, new[] { "1", "2", "3", "4", "5" }.Select(n => content.transform.Find(n).GetComponent<RectTransform>().anchoredPosition.y));

        calls.Clear();
        // After scrolling 230 units, item 1 (0–100) and item 2 (110–210) lie wholly above the
        // view. Those two are recycled to the bottom and show data 6 and 7, and item 2 then sits
        // at −6×110 = −660.
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 230);
        FrameLoop.Step();
        Assert.Equal(new[] { "1:6", "2:7" }, calls);
        Assert.Equal(-660f, content.transform.Find("2").GetComponent<RectTransform>().anchoredPosition.y, 3);

        calls.Clear();
        // Back at the top, the recycled items return to data 2 and 1, refreshed in that order
        // according to the expected calls.
        content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        FrameLoop.Step();
        Assert.Equal(new[] { "2:2", "1:1" }, calls);
    }

    [Fact]
    public void UISpriteAnimation_AdvancesByFramerateAndLoopsOrStops()
    {
        FrameLoop.Reset();
        var atlas = new SpriteAtlas("fx", new[] { MakeSprite("fx00"), MakeSprite("fx01"), MakeSprite("fx02") });
        Image Make(bool loop)
        {
            var go = new GameObject("Anim", typeof(RectTransform));
            var img = go.AddComponent<Image>();
            var anim = go.AddComponent<UISpriteAnimation>();
            anim.NamePrefix = "fx"; anim.spriteAtlas = atlas; anim.Framerate = 10; anim.Loop = loop; anim.SetNativeSize = true;
            return img;
        }
        FrameLoop.Step(); // the next frame's time is not the set-up's
        var looping = Make(true);
        var once = Make(false);
        // t0 is read after both animations are made, so the first frame interval is measured from
        // the set-up frame.
        float t0 = Time.time;
        // After one frame, the non-looping animation shows its first frame. Sprites taken from the
        // atlas carry a "(Clone)" suffix, and SetNativeSize gives the sprite's 32×16.
        FrameLoop.Step();
        Assert.Equal("fx00(Clone)", once.sprite.name);
        Assert.Equal(new Vector2(32, 16), once.rectTransform.sizeDelta);

        Assert.True(FrameLoop.RunUntil(() => looping.sprite.name == "fx01(Clone)", 2f));
        // Framerate 10 means 0.1 s per frame; the 0.099 bound allows for float rounding of frame
        // times.
        Assert.True(Time.time - t0 >= 0.099f);
        // The looping animation wraps from fx02 back to fx00, and by then the non-looping one has
        // reached its last frame. Waiting 0.3 s more, three frame lengths, shows that it stays
        // there.
        Assert.True(FrameLoop.RunUntil(() => looping.sprite.name == "fx00(Clone)", 2f));
        Assert.Equal("fx02(Clone)", once.sprite.name);
        Wait(0.3f);
        Assert.Equal("fx02(Clone)", once.sprite.name);
    }

    [Fact]
    public void UIDepth_SortsCanvasOrRenderers()
    {
        FrameLoop.Reset();
        var ui = new GameObject("UI", typeof(RectTransform)).AddComponent<UIDepth>();
        ui.order = 7;
        var world = new GameObject("World");
        // The world object is inactive while UIDepth is added, so isUI and order are set before it
        // activates.
        world.SetActive(false);
        var child = new GameObject("Fx");
        child.transform.SetParent(world.transform);
        var r = child.AddComponent<Renderer>();
        var depth = world.AddComponent<UIDepth>();
        depth.isUI = false; depth.order = 3;
        world.SetActive(true);
        // One frame later, the UI instance has a Canvas that overrides sorting with order 7, plus
        // a GraphicRaycaster. The non-UI instance has applied order 3 to the child renderer.
        FrameLoop.Step();

        var canvas = ui.GetComponent<Canvas>();
        Assert.True(canvas.overrideSorting);
        Assert.Equal(7, canvas.sortingOrder);
        Assert.NotNull(ui.GetComponent<GraphicRaycaster>());
        Assert.Equal(3, r.sortingOrder);
        // SetDepth takes effect at once, with no frame step in between.
        depth.SetDepth(5);
        Assert.Equal(5, r.sortingOrder);
    }

    [Fact]
    public void UIParticlesClip_WritesPanelEdgesToRendererPropertyBlocks()
    {
        FrameLoop.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = PixelCamera();
        var panel = new GameObject("Panel", typeof(RectTransform));
        panel.transform.SetParent(canvas.transform);
        panel.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        panel.transform.position = new Vector3(500, 300, 0);
        panel.AddComponent<UIMaskPanel>();
        var fx = new GameObject("Fx");
        fx.transform.SetParent(panel.transform);
        var r = fx.AddComponent<Renderer>();
        fx.AddComponent<UIParticlesClip>();
        // Expected edges: the 200×100 panel centred at (500,300) spans x 400–600 and y 250–350 in
        // pixels. Each edge is divided by the screen size and floored to four decimals before the
        // comparison.
        FrameLoop.Step();

        var block = new MaterialPropertyBlock();
        r.GetPropertyBlock(block);
        Func<float, float, float> norm = (v, size) => Mathf.Floor(v / size * 10000) / 10000;
        Assert.Equal(norm(400, Screen.width), block.GetFloat("_pos_left"), 4);
        Assert.Equal(norm(600, Screen.width), block.GetFloat("_pos_right"), 4);
        Assert.Equal(norm(350, Screen.height), block.GetFloat("_pos_top"), 4);
        Assert.Equal(norm(250, Screen.height), block.GetFloat("_pos_bottom"), 4);
    }

    [Fact]
    public void MaskTesk_WritesClipToOwnMaterialsAndDragMovesIt()
    {
        FrameLoop.Reset();
        PixelCamera("MainCamera");
        var panel = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        panel.sizeDelta = new Vector2(200, 100);
        panel.position = new Vector3(500, 300, 0);
        var go = new GameObject("Mask");
        // The shared material is kept so the test can check it is left untouched. Reading
        // r.material gives the renderer its own material instance, which is expected to carry the
        // clip while shared._pos_left stays 0.
        var shared = new Material(Shader.Find("UI/Clip"));
        var r = new GameObject("Fx").AddComponent<Renderer>();
        r.transform.SetParent(go.transform);
        r.sharedMaterial = shared;
        var mask = go.AddComponent<MaskTesk>();
        mask.panel = panel;
        mask.text = new GameObject("Text", typeof(RectTransform)).AddComponent<Text>();
        FrameLoop.Step();

        // The panel's half width of 100 canvas units is converted to screen pixels by
        // Screen.height / AppConst.CanvasHeight. The top edge uses the half height of 50 the same
        // way.
        float half = 100f * Screen.height / AppConst.CanvasHeight;
        Assert.Equal((int)(500 - half), r.material.GetFloat("_pos_left"));
        Assert.Equal((int)(300 + 50f * Screen.height / AppConst.CanvasHeight), r.material.GetFloat("_pos_top"));
        Assert.Equal(0f, shared.GetFloat("_pos_left"));
        Assert.Contains("left:" + (int)(500 - half), mask.text.text);

        // A drag moves the mask object by the pointer delta, here (5, −3).
        mask.OnDrag(new PointerEventData(null) { delta = new Vector2(5, -3) });
        Assert.Equal(new Vector3(5, -3, 0), go.transform.localPosition);
    }

    [Fact]
    public void CollisionAndTriggerBehaviours_ForwardEnterStayExit()
    {
        FrameLoop.Reset();
        var go = new GameObject("Body");
        var other = new GameObject("Other");
        var log = new List<string>();
        var c3 = go.AddComponent<CollisionBehaviour>();
        c3.onCollisionCallBack = c => log.Add("c3 enter " + c.gameObject.name);
        c3.onCollisionExitCallBack = c => log.Add("c3 exit");
        var c2 = go.AddComponent<CollisionBehaviour2D>();
        c2.onCollision2DCallBack = c => log.Add("c2 enter " + c.gameObject.name);
        c2.onCollisionStay2DCallBack = c => log.Add("c2 stay");
        var t3 = go.AddComponent<TriggerBehaviour>();
        t3.onTriggerStayCallBack = c => log.Add("t3 stay " + c.name);
        var t2 = go.AddComponent<TriggerBehaviour2D>();
        t2.onTriggerExit2DCallBack = c => log.Add("t2 exit " + c.name);

        var col = other.AddComponent<Collider>();
        var col2 = other.AddComponent<Collider2D>();
        // All twelve messages are sent, but only six callbacks are set. The expected log has one
        // entry per set callback, in send order, and the null LastException shows that the unset
        // callbacks raised nothing.
        foreach (var m in new[] { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" }) go.SendMessage(m, new Collision(col));
        foreach (var m in new[] { "OnCollisionEnter2D", "OnCollisionStay2D", "OnCollisionExit2D" }) go.SendMessage(m, new Collision2D(col2));
        foreach (var m in new[] { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" }) go.SendMessage(m, col);
        foreach (var m in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" }) go.SendMessage(m, col2);

        Assert.Equal(new[] { "c3 enter Other", "c3 exit", "c2 enter Other", "c2 stay", "t3 stay Other", "t2 exit Other" }, log);
        Assert.Null(FrameLoop.LastException);
    }

    [Fact]
    public void FPSManager_ShowsFramesCountedOverEachSecond()
    {
        FrameLoop.Reset();
        new GameObject("FPS").AddComponent<FPSManager>();
        float t0 = Time.realtimeSinceStartup;
        // Before a full second has passed, the label reads "FPS: 0".
        FrameLoop.Step();
        Assert.Equal("FPS: 0", GUI.LastLabel);
        // The label is expected to change only after at least one second of real time, which is
        // checked next. Substring(5) strips "FPS: ", and the invariant culture parses the decimal
        // point.
        Assert.True(FrameLoop.RunUntil(() => GUI.LastLabel != "FPS: 0", 5));
        Assert.True(Time.realtimeSinceStartup - t0 >= 1f);
        float shown = float.Parse(GUI.LastLabel.Substring(5), System.Globalization.CultureInfo.InvariantCulture);
        Assert.True(shown > 0f);
    }

    [Fact]
    public void LocalisationSettings_RefreshOnLanguageChange()
    {
        FrameLoop.Reset();
        MILEFEN.LocalizationManager.ClearAllLanguageDictData();
        // Rows are split on CRLF and columns on '|'. The header row names the languages, so key
        // hello maps to Hi/Salut and key logo maps to the asset names logo_en/logo_fr.
        MILEFEN.LocalizationManager.HandleDataContent("0", "Key|English|French\r\nhello|Hi|Salut\r\nlogo|logo_en|logo_fr", "test");
        var go = new GameObject("Widgets", typeof(RectTransform));
        var img = go.AddComponent<Image>();
        var imgSet = go.AddComponent<ImageSetting>();
        imgSet.m_Key = "logo";
        imgSet.AllSpriteList.Add(MakeSprite("logo_en", 10, 10));
        imgSet.AllSpriteList.Add(MakeSprite("logo_fr", 20, 10));
        var raw = go.AddComponent<RawImage>();
        var rawSet = go.AddComponent<RawImageSetting>();
        rawSet.m_Key = "logo";
        rawSet.AllTextureList.Add(new Texture2D(1, 1) { name = "logo_en" });
        rawSet.AllTextureList.Add(new Texture2D(1, 1) { name = "logo_fr" });
        var textGo = new GameObject("Text", typeof(RectTransform));
        var text = textGo.AddComponent<Text>();
        textGo.AddComponent<TextSetting>().m_Key = "hello";
        var tmpGo = new GameObject("Tmp", typeof(RectTransform));
        var tmp = tmpGo.AddComponent<TMP_Text>();
        tmpGo.AddComponent<TMP_TextSetting>().m_Key = "hello";
        try
        {
            FrameLoop.Step();
            // After one frame, each setting component has applied the English value. ImageSetting
            // and RawImageSetting pick the list entry whose name matches the text, while
            // TextSetting and TMP_TextSetting write the text itself.
            Assert.Equal(new[] { "logo_en", "logo_en", "Hi", "Hi" }, new[] { img.sprite.name, raw.texture.name, text.text, tmp.text });

            // The language change is applied without a frame step. The French sprite is 20×10, and
            // the image takes it as its size.
            MILEFEN.LocalizationManager.SetLanguageKey("French");
            Assert.Equal(new[] { "logo_fr", "logo_fr", "Salut", "Salut" }, new[] { img.sprite.name, raw.texture.name, text.text, tmp.text });
            Assert.Equal(new Vector2(20, 10), img.rectTransform.sizeDelta);

            // Destroyed components leave no listener behind.
            foreach (var o in new[] { go, textGo, tmpGo }) UnityEngine.Object.Destroy(o);
            // Destroy is deferred to the end of the frame, so a step is needed first.
            // DispatchEvent returning false is read as no listener being left for the event.
            FrameLoop.Step();
            Assert.False(GlobalDispatcher.GetInstance().DispatchEvent(MILEFEN.LocalizationManager.LocalizationLanguageKeyChange, "English"));
        }
        finally
        {
            // LocalizationManager and GlobalDispatcher are shared across tests, so the listeners,
            // the language and the data are reset here even when an assertion fails.
            GlobalDispatcher.GetInstance().RemoveAllEventListener(MILEFEN.LocalizationManager.LocalizationLanguageKeyChange);
            MILEFEN.LocalizationManager.SetLanguageKey("English");
            MILEFEN.LocalizationManager.ClearAllLanguageDictData();
            FrameLoop.Reset();
        }
    }

    [Fact]
    public void ButtonScale_HoverPressReleaseScaleAndNonInteractableBlocks()
    {
        FrameLoop.Reset();
        var button = new GameObject("Btn", typeof(RectTransform)).AddComponent<Button>();
        var scale = button.gameObject.AddComponent<ButtonScale>();
        // A short tween keeps each RunUntil well under its 2 s limit.
        scale.duration = 0.05f;
        FrameLoop.Step();
        var t = button.transform;
        var data = new PointerEventData(null);

        scale.OnPointerEnter(data);
        Assert.True(FrameLoop.RunUntil(() => Near(t.localScale, scale.hover), 2f));
        // Pointer down followed by enter again: the test expects the pressed scale to win over
        // hover while the button is held.
        scale.OnPointerDown(data);
        scale.OnPointerEnter(data);
        Assert.True(FrameLoop.RunUntil(() => Near(t.localScale, scale.pressed), 2f));
        // Releasing returns the scale to one rather than to hover.
        scale.OnPointerUp(data);
        Assert.True(FrameLoop.RunUntil(() => Near(t.localScale, Vector3.one), 2f));

        // With the button not interactable, enter is ignored, and waiting twice the duration shows
        // the scale stays at one.
        button.interactable = false;
        scale.OnPointerEnter(data);
        Wait(0.1f);
        Assert.True(Near(t.localScale, Vector3.one));
    }
}
