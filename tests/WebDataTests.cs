using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using XLua;
using Xunit;

public class WebDataTests
{
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

    // Answers "METHOD /path?query token=<X-Token> type=<Content-Type>\n" + the request body;
    // /status/<n> answers with status n and no body.
    sealed class EchoServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        public readonly string Url = "http://127.0.0.1:" + TestHost.FreePort() + "/";

        public EchoServer()
        {
            m_Listener.Prefixes.Add(Url);
            m_Listener.Start();
            new Thread(() => { try { while (true) Answer(m_Listener.GetContext()); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        static void Answer(HttpListenerContext c)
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
            c.Response.Close();
        }

        public void Dispose() { m_Listener.Close(); }
    }

    // A data folder, the WebDataManager on "GameManager" as the start registers it, and a hall
    // Lua script run through LuaManager (scripts read from disk with hot update off).
    static void WithLua(string lua, Action<WebDataManager, LuaTable> body)
    {
        string dir = TestHost.NewDataFolder();
        AppConst.IsUseHotUpdate = false;
        string luaDir = Path.Combine(dir, "AssetBundle", AppConst.Name_Hall, "Lua");
        Directory.CreateDirectory(luaDir);
        File.WriteAllText(Path.Combine(luaDir, "Web.lua"), lua);
        new GameObject("GameManager");
        var web = AppFacade.Instance.AddManager<WebDataManager>("WebDataManager");
        var luaMgr = AppFacade.Instance.AddManager<LuaManager>("LuaManager");
        luaMgr.StartUp(null);
        try { body(web, luaMgr.DoString("Web")); }
        finally { luaMgr.ShutDown(null); FrameLoop.Reset(); }
    }

    // GET and POST with a C# form, then Lua's own calls: form fields from {key, value} arrays
    // (numbers sent as text), and request headers from the same layout.
    [Fact]
    public void Requests_ReachTheServer_WithFormsAndHeadersFromLua()
    {
        using (var server = new EchoServer())
            WithLua(@"
                function Post(url)
                    CS.LuaHelperUtil.GetWebDataManager():BeginLuaRequestByPost(url, {{'name', 'fish'}, {'count', 3}},
                        function(h) posted = h.text end, function() posted = 'failed' end)
                    CS.LuaHelperUtil.GetWebDataManager():BeginLuaRequestByPostWithHeader(url .. 'h', {{'X-Token', 'abc'}}, {{'id', 7}},
                        function(h) withHeader = h.text end, function() withHeader = 'failed' end, 5)
                end", (web, lua) =>
            {
                string got = null, posted = null;
                web.BeginRequestByGet(server.Url + "q?a=1", h => got = h.text, () => got = "failed");
                var form = new WWWForm();
                form.AddField("user", "ann");
                web.BeginRequestByPost(server.Url + "p", form, h => posted = h.text, () => posted = "failed");
                lua.Get<Action<string>>("Post")(server.Url + "lua");
                Assert.True(FrameLoop.RunUntil(() => got != null && posted != null && lua.Get<string>("withHeader") != null && lua.Get<string>("posted") != null, 10));

                Assert.Equal("GET /q?a=1 token= type=\n", got);
                Assert.Equal("POST /p token= type=application/x-www-form-urlencoded\nuser=ann", posted);
                Assert.Equal("POST /lua token= type=application/x-www-form-urlencoded\nname=fish&count=3", lua.Get<string>("posted"));
                Assert.Equal("POST /luah token=abc type=application/x-www-form-urlencoded\nid=7", lua.Get<string>("withHeader"));
            });
    }

    // A PNG downloads as a texture, other bytes fail; an upload sends the Lua fields and then the
    // PNG as the multipart field "file".
    [Fact]
    public void Textures_DownloadAndUpload()
    {
        using (var echo = new EchoServer())
            WithLua("fields = {{'uid', '42'}}", (web, lua) =>
            {
                var source = new Texture2D(3, 2);
                using (var files = new TestHost.StaticServer(Path.Combine(Application.dataPath, "web")))
                {
                    File.WriteAllBytes(Path.Combine(files.Root, "a.png"), source.EncodeToPNG());
                    File.WriteAllText(Path.Combine(files.Root, "a.txt"), "not an image");
                    Texture2D tex = null; bool textFailed = false; string uploaded = null;
                    web.BeginRequestTexture(files.Url + "/a.png", h => tex = h.texture, () => { });
                    web.BeginRequestTexture(files.Url + "/a.txt", h => { }, () => textFailed = true);
                    web.BeginUploadTexture(echo.Url + "up", source, lua.Get<LuaTable>("fields"), h => uploaded = Latin1.GetString(h.data), () => uploaded = "failed");
                    Assert.True(FrameLoop.RunUntil(() => tex != null && textFailed && uploaded != null, 10));

                    Assert.Equal(new[] { 3, 2 }, new[] { tex.width, tex.height });
                    Assert.StartsWith("POST /up token= type=multipart/form-data; boundary=", uploaded);
                    int field = uploaded.IndexOf("name=\"uid\"");
                    int file = uploaded.IndexOf("name=\"file\"");
                    Assert.True(field > 0 && file > field && uploaded.IndexOf("\r\n42\r\n") > field);
                    Assert.Contains(Latin1.GetString(source.EncodeToPNG()), uploaded.Substring(file));
                }
            });
    }

    // A refused connection, an error status and a non-200 success status each call only the fail
    // callback; an empty URL calls neither.
    [Fact]
    public void Failures_CallOnlyTheFailCallback()
    {
        using (var echo = new EchoServer())
            WithLua("fields = {{'k', 'v'}}", (web, lua) =>
            {
                string refused = "http://127.0.0.1:" + TestHost.FreePort() + "/x";
                int fails = 0, successes = 0;
                Action<DownloadHandler> ok = h => successes++;
                Action fail = () => fails++;
                web.BeginRequestByGet(refused, ok, fail, 2);
                web.BeginRequestByPost(refused, new WWWForm(), ok, fail, 2);
                web.BeginLuaRequestByPost(refused, lua.Get<LuaTable>("fields"), ok, fail, 2);
                web.BeginLuaRequestByPostWithHeader(refused, null, lua.Get<LuaTable>("fields"), ok, fail, 2);
                web.BeginRequestTexture(refused, h => successes++, fail, 2);
                web.BeginUploadTexture(refused, new Texture2D(1, 1), lua.Get<LuaTable>("fields"), ok, fail, 2);
                web.BeginRequestByGet(echo.Url + "status/404", ok, fail);
                web.BeginRequestByGet(echo.Url + "status/204", ok, fail);
                web.BeginRequestByGet("", ok, fail);
                Assert.True(FrameLoop.RunUntil(() => fails == 8, 10));
                FrameLoop.RunUntil(() => false, 0.1f);
                Assert.Equal(new[] { 8, 0 }, new[] { fails, successes });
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
