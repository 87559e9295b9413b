// Stand-in for Unity's Time, Application, Screen, SystemInfo, Input, KeyCode, RuntimePlatform and SleepTimeout: plain C# that lets the project's scripts run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds the last frame took (real elapsed time; there is no time scale).</summary>
        public static float deltaTime { get; private set; }
        /// <summary>Game time at the start of this frame.</summary>
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>Real seconds since the engine started.</summary>
        public static float realtimeSinceStartup { get { return (float)FrameLoop.RealTime; } }

        internal static void Advance(float realDelta)
        {
            deltaTime = realDelta;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        static readonly string s_DefaultDataPath = AppDomain.CurrentDomain.BaseDirectory.Replace('\\', '/').TrimEnd('/');
        static string s_DataPath = s_DefaultDataPath;
        static string s_Version = "1";

        /// <summary>The data folder: by default the folder of the running program's output.</summary>
        public static string dataPath { get { return s_DataPath; } }
        public static string streamingAssetsPath { get { return s_DataPath + "/StreamingAssets"; } }
        public static string version { get { return s_Version; } }
        public static string productName { get { return "Program"; } }
        public static RuntimePlatform platform
        {
            get
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT: return RuntimePlatform.WindowsPlayer;
                    case PlatformID.MacOSX: return RuntimePlatform.OSXPlayer;
                    default: return RuntimePlatform.LinuxPlayer;
                }
            }
        }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Stand-in only: the last URL given to OpenURL.</summary>
        public static string LastOpenedURL { get; private set; }

        /// <summary>Stand-in only: the host sets the data folder (Resources, StreamingAssets, PlayerPrefs live under it).</summary>
        public static void SetDataPath(string path)
        {
            s_DataPath = Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/');
            PlayerPrefs.Reset();
            PlayerPrefs.s_Loaded = false;
        }
        /// <summary>Stand-in only: the host sets the application version.</summary>
        public static void SetVersion(string v) { s_Version = v; }

        /// <summary>Ends the frame loop; OnApplicationQuit goes to every live behaviour (once).</summary>
        public static void Quit()
        {
            if (FrameLoop.QuitRequested) return;
            FrameLoop.QuitRequested = true;
            foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) mb.Send("OnApplicationQuit");
        }

        /// <summary>Stand-in only: the web page hosting a WebGL build; ExternalCall hands it each call (null: no page).</summary>
        public static Action<string, object[]> Page;

        /// <summary>Calls the hosting page's JavaScript function of that name; without a page the call goes nowhere.</summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            if (Page != null) Page(functionName, args);
            else Debug.LogWarning("Application.ExternalCall without a page: " + functionName);
        }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Reset()
        {
            s_DataPath = s_DefaultDataPath;
            s_Version = "1";
            targetFrameRate = -1;
            LastOpenedURL = null;
            Page = null;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset() { width = 1920; height = 1080; sleepTimeout = 0; }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id for this machine and user (SHA-1 of machine and user names, as hex).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    var sb = new StringBuilder();
                    foreach (var b in bytes) sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
        }

        /// <summary>The machine's product name when the system tells it, else the OS description.</summary>
        public static string deviceModel
        {
            get
            {
                try
                {
                    const string dmi = "/sys/class/dmi/id/product_name";
                    if (File.Exists(dmi)) { string s = File.ReadAllText(dmi).Trim(); if (s.Length > 0) return s; }
                }
                catch (Exception) { }
                return Environment.OSVersion.ToString();
            }
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        S = 115,
    }

    public static class Input
    {
        static readonly object s_Lock = new object();
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        /// <summary>True during the frame after the key was pressed (Input.PressKey).</summary>
        public static bool GetKeyDown(KeyCode key) { lock (s_Lock) return s_Down.Contains(key); }

        /// <summary>Stand-in only, thread-safe: the host presses a key; GetKeyDown is true for it during the next frame.</summary>
        public static void PressKey(KeyCode key) { lock (s_Lock) s_Pressed.Add(key); }

        internal static void BeginFrame()
        {
            lock (s_Lock) { s_Down.Clear(); s_Down.UnionWith(s_Pressed); s_Pressed.Clear(); }
        }
        internal static void EndFrame() { lock (s_Lock) s_Down.Clear(); }
        internal static void Reset() { lock (s_Lock) { s_Down.Clear(); s_Pressed.Clear(); } }
    }
}
