// Stand-in for Unity's PlayerPrefs, Resources, TextAsset and Debug: plain C# that lets the project's scripts run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>Kept in Application.dataPath/PlayerPrefs.txt: loaded on first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
        internal static bool s_Loaded;

        static string FilePath { get { return Path.Combine(Application.dataPath, "PlayerPrefs.txt"); } }

        // One entry a line: kind (i or s), tab, key, tab, value; backslash, tab and newline escaped.
        static void Load()
        {
            if (s_Loaded) return;
            s_Loaded = true;
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                s_Values[parts[0] + Unescape(parts[1])] = Unescape(parts[2]);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                Load();
                return s_Values.TryGetValue("i" + key, out var v) && int.TryParse(v, out int n) ? n : defaultValue;
            }
        }
        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_Lock)
            {
                Load();
                return s_Values.TryGetValue("s" + key, out var v) ? v : defaultValue;
            }
        }
        public static void SetInt(string key, int value) { lock (s_Lock) { Load(); s_Values["i" + key] = value.ToString(); } }
        public static void SetString(string key, string value) { lock (s_Lock) { Load(); s_Values["s" + key] = value ?? ""; } }

        public static void Save()
        {
            lock (s_Lock)
            {
                Load();
                var sb = new StringBuilder();
                foreach (var kv in s_Values)
                    sb.Append(kv.Key[0]).Append('\t').Append(Escape(kv.Key.Substring(1))).Append('\t').Append(Escape(kv.Value)).Append('\n');
                Directory.CreateDirectory(Application.dataPath);
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }

        /// <summary>Empties the prefs in memory; the file is not read again (until the data folder changes).</summary>
        internal static void Reset() { lock (s_Lock) { s_Values.Clear(); s_Loaded = true; } }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        /// <summary>Stand-in only: an asset over raw bytes (files and bundle entries).</summary>
        public TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        /// <summary>The bytes decoded as UTF-8 (a byte order mark is dropped).</summary>
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    /// <summary>Loads from Application.dataPath/Resources; path is relative and without extension:
    /// a TextAsset from path.txt, .bytes or .json, a SpriteAtlas from path.spriteatlas (see SpriteAtlas).</summary>
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json" };

        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path.Replace('\\', '/'));
            if (typeof(T) == typeof(U2D.SpriteAtlas))
                return File.Exists(basePath + ".spriteatlas") ? U2D.SpriteAtlas.LoadFile(basePath + ".spriteatlas") as T : null;
            foreach (var ext in s_TextExtensions)
                if (File.Exists(basePath + ext)) return new TextAsset(Path.GetFileName(basePath), File.ReadAllBytes(basePath + ext)) as T;
            return null;
        }

        /// <summary>Nothing is cached, so nothing is unloaded; the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();
        static void Write(string level, object message)
        {
            lock (s_Lock)
            {
                if (level == null) Console.Out.WriteLine(message);
                else Console.Error.WriteLine(level + message);
            }
        }
        public static void Log(object message) { Write(null, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
