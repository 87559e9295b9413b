using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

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

    /// <summary>
    /// Serves the files under root on http://127.0.0.1:port/ (404 for a missing one) and records
    /// each path asked for. Dispose stops it.
    /// </summary>
    public sealed class StaticServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        public readonly string Root, Url;
        public readonly List<string> Requests = new List<string>();

        public StaticServer(string root)
        {
            Root = root;
            Directory.CreateDirectory(root);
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
                else c.Response.StatusCode = 404;
                c.Response.Close();
            }
        }

        public void Dispose() { m_Listener.Close(); }
    }
}
