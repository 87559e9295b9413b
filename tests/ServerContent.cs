using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// What the resource server serves for the hall (GameID 0) or one game, laid out under a
/// TestHost.StaticServer root as VersionUpdateManager, DownloadManager and ResourceManager ask:
/// &lt;Rel&gt;/version_&lt;agent&gt;.json (a game: version.json), and under &lt;Rel&gt;/version_&lt;HallVersion&gt;/
/// Phone_&lt;agent&gt;.zip (a game: Phone.zip, only when it has Phone files), resources.zip (bundles
/// packed with GMUtil.PackBytes, manifest_&lt;name&gt;, ComparisonInfo.dm, each also served loose for
/// the incremental update) and ComparisonInfo.dm. Change the fields, then Publish().
/// </summary>
public sealed class ServerContent
{
    public static readonly string Hall = "hall_" + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Skin.txt")).Trim();
    public const int Agent = 1; // ConfigInfo.json's agent id
    public const string Marker = "GameLoader.Init"; // the PlayerPrefs key the default GameLoader.Init sets

    /// <summary>What the default GameLoader.Init recorded ("" before it ran).</summary>
    public static string Booted() => UnityEngine.PlayerPrefs.GetString(Marker, "");

    public readonly string Root, Name, Rel;
    public readonly int GameID;
    public int HallVersion = 1, ResVersion = 1, PhoneVersion = 1, InstallPackVersion = 0, IsForceUpdate = 0;
    public string UpdateTip = "update", InstallPackageUrl = "url";
    /// <summary>Phone files by path relative to the game folder, e.g. "Phone_1/data_hot.json".</summary>
    public readonly SortedDictionary<string, byte[]> Phone = new SortedDictionary<string, byte[]>();
    readonly SortedDictionary<string, SortedDictionary<string, byte[]>> m_Bundles = new SortedDictionary<string, SortedDictionary<string, byte[]>>();
    readonly Dictionary<string, string[]> m_Deps = new Dictionary<string, string[]>();

    public ServerContent(string root, int gameID = 0)
    {
        Root = root;
        GameID = gameID;
        Name = gameID == 0 ? Hall : gameID.ToString();
        Rel = "English/Phone/AssetBundle/PC/" + Name; // PathDefine.GetRelativePathByGameID
        Lua("GameLoader", $"function Init() CS.UnityEngine.PlayerPrefs.SetString('{Marker}', '{Name}') end");
    }

    public string PhoneFolder => GameID == 0 ? "Phone_" + Agent : "Phone";
    public string VersionFile => Path.Combine(Root, Rel, GameID == 0 ? $"version_{Agent}.json" : "version.json");
    public string Dir => Path.Combine(Root, Rel, "version_" + HallVersion);
    public string LuaBundle => $"lua/{Name}_lua.unity3d";

    /// <summary>Adds an entry to the bundle key (relative to the game folder, e.g. "ui/main.unity3d").</summary>
    public ServerContent Bundle(string key, string entry, byte[] bytes, params string[] deps)
    {
        if (!m_Bundles.ContainsKey(key)) m_Bundles[key] = new SortedDictionary<string, byte[]>();
        m_Bundles[key][entry] = bytes;
        if (deps.Length > 0) m_Deps[key] = deps;
        return this;
    }

    public ServerContent Bundle(string key, string entry, string text, params string[] deps) => Bundle(key, entry, Encoding.UTF8.GetBytes(text), deps);

    /// <summary>A Lua module in the game's Lua bundle (required as H/&lt;module&gt; or G/&lt;id&gt;/&lt;module&gt;).</summary>
    public ServerContent Lua(string module, string code) => Bundle(LuaBundle, module + ".lua.bytes", code);

    /// <summary>Writes everything for the current versions; returns the files of resources.zip.</summary>
    public Dictionary<string, byte[]> Publish()
    {
        string manifest = string.Join("\n", m_Bundles.Keys.Select(k => $"{Name}/{k}:" + string.Join(",", (m_Deps.TryGetValue(k, out var d) ? d : new string[0]).Select(x => Name + "/" + x))));
        var res = m_Bundles.ToDictionary(b => b.Key, b => GMUtil.PackBytes(Zip(b.Value)));
        res["manifest_" + Name] = GMUtil.PackBytes(Zip(new Dictionary<string, byte[]> { { "AssetBundleManifest", Encoding.UTF8.GetBytes(manifest) } }));
        string dm = string.Join("\r\n", res.Concat(Phone).Select(f => $"{Path.GetFileName(f.Key)}|/{f.Key}|{Md5(f.Value)}|{f.Value.Length}"));
        res["ComparisonInfo.dm"] = Encoding.UTF8.GetBytes(dm);
        Directory.CreateDirectory(Dir);
        foreach (var f in res.Concat(Phone))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Dir, f.Key)));
            File.WriteAllBytes(Path.Combine(Dir, f.Key), f.Value);
        }
        byte[] resZip = Zip(res), phoneZip = Phone.Count > 0 || GameID == 0 ? Zip(Phone) : null;
        File.WriteAllBytes(Path.Combine(Dir, "resources.zip"), resZip);
        if (phoneZip != null) File.WriteAllBytes(Path.Combine(Dir, PhoneFolder + ".zip"), phoneZip);
        File.WriteAllText(VersionFile, $"{{\"HallVersion\":{HallVersion},\"ResVersion\":{ResVersion},\"ResMd5\":\"{Md5(resZip)}\",\"ResSize\":{resZip.Length}," +
            $"\"PhoneVersion\":{PhoneVersion},\"PhoneMd5\":\"{(phoneZip == null ? "" : Md5(phoneZip))}\",\"PhoneSize\":{phoneZip?.Length ?? 0}," +
            $"\"IsForceUpdate\":{IsForceUpdate},\"InstallPackVersion\":{InstallPackVersion},\"UpdateTip\":\"{UpdateTip}\",\"InstallPackageUrl\":\"{InstallPackageUrl}\"}}");
        return res;
    }

    /// <summary>Publishes, then puts the bundles into the data folder as a finished download leaves them.</summary>
    public void Install()
    {
        foreach (var f in Publish())
        {
            string target = Path.Combine(UnityEngine.Application.dataPath, Rel, f.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllBytes(target, f.Value);
        }
    }

    public static string Md5(byte[] bytes) => string.Concat(MD5.Create().ComputeHash(bytes).Select(b => b.ToString("x2")));

    public static byte[] Zip(IDictionary<string, byte[]> files)
    {
        var ms = new MemoryStream();
        using (var zip = new ZipOutputStream(ms))
            foreach (var f in files)
            {
                zip.PutNextEntry(new ZipEntry(f.Key) { DateTime = new DateTime(2020, 1, 1) }); // same bytes on each Publish
                zip.Write(f.Value, 0, f.Value.Length);
            }
        return ms.ToArray();
    }
}
