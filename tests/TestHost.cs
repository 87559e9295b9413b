using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using XLua;

/// <summary>
/// What the tests share: a clean process state, a fresh data folder, the player's scene, and a
/// static HTTP server on 127.0.0.1 over a folder.
/// </summary>
public static class TestHost
{
    /// <summary>
    /// Clears the engine and the scripts' static state (managers, dispatcher, switches), then points
    /// the data folder at a new temporary one holding the shipped Resources and StreamingAssets.
    /// </summary>
    public static string NewDataFolder()
    {
        FrameLoop.Reset();
        Static(typeof(AppFacade), "m_AllManagerDict", null).GetType().GetMethod("Clear").Invoke(Static(typeof(AppFacade), "m_AllManagerDict", null), null);
        Static(typeof(AppFacade), "m_GameManager", null, true);
        Static(typeof(myWebDownLoad.DownLoadFile), "m_Instance", null, true);
        GlobalDispatcher.m_Instance = null;
        PhoneManager.Instance = null;
        AppConst.IsUseHotUpdate = true;
        AppConst.IsUseWebGL = AppConst.IsUseWebSocket = AppConst.IsUseWebCache = false;
        AppConst.IsSupportPlayVideo = true;
        string dir = Path.Combine(Path.GetTempPath(), "data_" + Guid.NewGuid().ToString("N"));
        string output = AppDomain.CurrentDomain.BaseDirectory;
        foreach (string file in Directory.GetFiles(Path.Combine(output, "Resources"), "*", SearchOption.AllDirectories)
            .Concat(Directory.GetFiles(Path.Combine(output, "StreamingAssets"), "*", SearchOption.AllDirectories)))
        {
            string target = dir + file.Substring(output.TrimEnd('/').Length);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        Application.SetDataPath(dir);
        return dir;
    }

    /// <summary>
    /// A fresh process state and data folder, the resource server given as the player takes it,
    /// and the player's scene (Main starts the game on the first frame).
    /// </summary>
    public static GameObject StartPlayer(string resUrl)
    {
        NewDataFolder();
        Player.UseResourceServer(resUrl);
        return Player.BuildScene();
    }

    static object Static(Type type, string field, object value, bool set = false)
    {
        FieldInfo info = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        if (set) info.SetValue(null, value);
        return info.GetValue(null);
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    /// <summary>A new folder path under the system's temporary folder.</summary>
    public static string Temp(string name) => Path.Combine(Path.GetTempPath(), name + "_" + Guid.NewGuid().ToString("N"));

    /// <summary>Records "name args" of each event raised.</summary>
    public static List<string> Listen(params string[] names)
    {
        var seen = new List<string>();
        foreach (string name in names)
            GlobalDispatcher.GetInstance().AddEventListener(name, (EventContext c) => seen.Add(name + " " + string.Join(",", c.m_data ?? new object[0])));
        return seen;
    }

    /// <summary>
    /// A fresh data folder holding the hall Lua script T.lua where LuaManager's loader reads it with
    /// hot update off, "GameManager" with the managers scene adds, then a started LuaManager runs T;
    /// body gets its scope table, and Lua is shut down after.
    /// </summary>
    public static void WithHallLua(string lua, Action<LuaManager, LuaTable> body, Action scene = null)
    {
        string dir = Path.Combine(NewDataFolder(), "AssetBundle", AppConst.Name_Hall, "Lua");
        AppConst.IsUseHotUpdate = false;
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "T.lua"), lua);
        new GameObject("GameManager");
        scene?.Invoke();
        var mgr = AppFacade.Instance.AddManager<LuaManager>("LuaManager");
        mgr.StartUp(null);
        try { body(mgr, mgr.DoString("T")); }
        finally { mgr.ShutDown(null); FrameLoop.Reset(); AppConst.IsUseHotUpdate = true; }
    }

    /// <summary>
    /// Serves the files under root (a new temporary folder if none) on http://127.0.0.1:port/ and
    /// records each path asked for; a path with no file goes to answer, or gets 404. Dispose stops it.
    /// </summary>
    public sealed class StaticServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly Action<HttpListenerContext> m_Answer;
        public readonly string Root, Url;
        public readonly List<string> Requests = new List<string>();

        public StaticServer(string root = null, Action<HttpListenerContext> answer = null)
        {
            Root = root ?? Temp("res");
            m_Answer = answer ?? (c => c.Response.StatusCode = 404);
            Directory.CreateDirectory(Root);
            Url = "http://127.0.0.1:" + FreePort();
            m_Listener.Prefixes.Add(Url + "/");
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = m_Listener.GetContext(); } catch { return; }
                string path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/');
                lock (Requests) Requests.Add(path);
                string file = Path.Combine(Root, path);
                if (File.Exists(file))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    c.Response.ContentLength64 = bytes.Length;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else m_Answer(c);
                c.Response.Close();
            }
        }

        public void Dispose() { m_Listener.Close(); }
    }
}
