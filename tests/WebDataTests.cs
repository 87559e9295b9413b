using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using XLua;
using Xunit;

public class WebDataTests
{
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

    // For a path with no file: "METHOD /path?query token=<X-Token> type=<Content-Type>\n" + the
    // request body; /status/<n> answers with status n and no body.
    static TestHost.StaticServer EchoServer() => new TestHost.StaticServer(null, c =>
    {
        var body = new MemoryStream();
        c.Request.InputStream.CopyTo(body);
        string path = c.Request.Url.PathAndQuery;
        if (path.StartsWith("/status/")) c.Response.StatusCode = int.Parse(path.Substring(8));
        else
        {
            byte[] head = Latin1.GetBytes(c.Request.HttpMethod + " " + path + " token=" + c.Request.Headers["X-Token"] + " type=" + c.Request.ContentType + "\n");
            c.Response.OutputStream.Write(head, 0, head.Length);
            body.WriteTo(c.Response.OutputStream);
        }
    });

    // The WebDataManager on "GameManager" as the start registers it, and a hall Lua script.
    static void WithLua(string lua, Action<WebDataManager, LuaTable> body) =>
        TestHost.WithHallLua(lua, (mgr, t) => body(LuaHelperUtil.GetWebDataManager(), t), () => AppFacade.Instance.AddManager<WebDataManager>("WebDataManager"));

    // A GET, then Lua's own POSTs: form fields from {key, value} arrays (numbers sent as text), and
    // request headers from the same layout.
    [Fact]
    public void Requests_ReachTheServer_WithFormsAndHeadersFromLua()
    {
        using (var server = EchoServer())
            WithLua(@"
                function Post(url)
                    CS.LuaHelperUtil.GetWebDataManager():BeginLuaRequestByPost(url, {{'name', 'fish'}, {'count', 3}},
                        function(h) posted = h.text end, function() posted = 'failed' end)
                    CS.LuaHelperUtil.GetWebDataManager():BeginLuaRequestByPostWithHeader(url .. 'h', {{'X-Token', 'abc'}}, {{'id', 7}},
                        function(h) withHeader = h.text end, function() withHeader = 'failed' end, 5)
                end", (web, lua) =>
            {
                string got = null;
                web.BeginRequestByGet(server.Url + "/q?a=1", h => got = h.text, () => got = "failed");
                lua.Get<Action<string>>("Post")(server.Url + "/lua");
                Assert.True(FrameLoop.RunUntil(() => got != null && lua.Get<string>("withHeader") != null && lua.Get<string>("posted") != null, 10));

                Assert.Equal("GET /q?a=1 token= type=\n", got);
                Assert.Equal("POST /lua token= type=application/x-www-form-urlencoded\nname=fish&count=3", lua.Get<string>("posted"));
                Assert.Equal("POST /luah token=abc type=application/x-www-form-urlencoded\nid=7", lua.Get<string>("withHeader"));
            });
    }

    // A PNG downloads as a texture, other bytes fail; an upload sends the Lua fields and then the
    // PNG as the multipart field "file".
    [Fact]
    public void Textures_DownloadAndUpload()
    {
        using (var server = EchoServer())
            WithLua("fields = {{'uid', '42'}}", (web, lua) =>
            {
                var source = new Texture2D(3, 2);
                File.WriteAllBytes(Path.Combine(server.Root, "a.png"), source.EncodeToPNG());
                File.WriteAllText(Path.Combine(server.Root, "a.txt"), "not an image");
                Texture2D tex = null; bool textFailed = false; string uploaded = null;
                web.BeginRequestTexture(server.Url + "/a.png", h => tex = h.texture, () => { });
                web.BeginRequestTexture(server.Url + "/a.txt", h => { }, () => textFailed = true);
                web.BeginUploadTexture(server.Url + "/up", source, lua.Get<LuaTable>("fields"), h => uploaded = Latin1.GetString(h.data), () => uploaded = "failed");
                Assert.True(FrameLoop.RunUntil(() => tex != null && textFailed && uploaded != null, 10));

                Assert.Equal(new[] { 3, 2 }, new[] { tex.width, tex.height });
                Assert.StartsWith("POST /up token= type=multipart/form-data; boundary=", uploaded);
                int field = uploaded.IndexOf("name=\"uid\"");
                int file = uploaded.IndexOf("name=\"file\"");
                Assert.True(field > 0 && file > field && uploaded.IndexOf("\r\n42\r\n") > field);
                Assert.Contains(Latin1.GetString(source.EncodeToPNG()), uploaded.Substring(file));
            });
    }

    // A refused connection fails each request kind (GET, POST, POST with headers, texture), so does a
    // non-200 success status; each calls only the fail callback; an empty URL calls neither.
    [Fact]
    public void Failures_CallOnlyTheFailCallback()
    {
        using (var echo = EchoServer())
            WithLua("fields = {{'k', 'v'}}", (web, lua) =>
            {
                string refused = "http://127.0.0.1:" + TestHost.FreePort() + "/x";
                int fails = 0, successes = 0;
                Action<DownloadHandler> ok = h => successes++;
                Action fail = () => fails++;
                web.BeginRequestByGet(refused, ok, fail, 2);
                web.BeginRequestByPost(refused, new WWWForm(), ok, fail, 2);
                web.BeginLuaRequestByPostWithHeader(refused, null, lua.Get<LuaTable>("fields"), ok, fail, 2);
                web.BeginRequestTexture(refused, h => successes++, fail, 2);
                web.BeginRequestByGet(echo.Url + "/status/204", ok, fail);
                web.BeginRequestByGet("", ok, fail);
                Assert.True(FrameLoop.RunUntil(() => fails == 5, 10));
                FrameLoop.RunUntil(() => false, 0.1f);
                Assert.Equal(new[] { 5, 0 }, new[] { fails, successes });
            });
    }

    // The web-service addresses come from data_hot.json sections; each SetNextWebUrls moves to the
    // next one, wrapping to the first, and saves the index.
    [Fact]
    public void SetNextWebUrls_RotatesAndSavesTheIndex()
    {
        TestHost.NewDataFolder();
        new GameObject("GameManager");
        var web = AppFacade.Instance.AddManager<WebDataManager>("WebDataManager");
        var config = AppFacade.Instance.AddManager<ConfigInfoManager>("ConfigInfoManager");
        config.DecodeDataHot("{\"service\":{\"url\":\"http://127.0.0.1:1/a\"}}");
        config.DecodeDataHot("{\"service\":{\"url\":\"http://127.0.0.1:1/b\"}}");
        Assert.Equal("http://127.0.0.1:1/a", config.WEB_SERVICE_URL);

        web.SetNextWebUrls();
        Assert.Equal("http://127.0.0.1:1/b", config.WEB_SERVICE_URL);
        Assert.Equal(1, PlayerPrefs.GetInt(AppConst.Key_CurrentIndex_WEB_SERVICE_URL));
        web.SetNextWebUrls();
        Assert.Equal("http://127.0.0.1:1/a", config.WEB_SERVICE_URL);
        Assert.Equal(0, PlayerPrefs.GetInt(AppConst.Key_CurrentIndex_WEB_SERVICE_URL));
        FrameLoop.Reset();
    }
}
