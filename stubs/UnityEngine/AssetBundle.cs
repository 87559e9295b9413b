// Stand-in for Unity's UnityEngine.AssetBundle: reads the stand-in's plain bundle format, a zip whose entries are the assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.U2D;

namespace UnityEngine
{
    /// <summary>
    /// Bundle format: a zip archive; every file entry is one asset, found by its file name (folders in
    /// the entry path are ignored) with or without its extension, case-insensitively. The entry decides
    /// the asset: "AssetBundleManifest" → AssetBundleManifest (text lines "bundle: dep1, dep2"),
    /// *.prefab → GameObject (text: first line its name, each further line a child path "a/b"),
    /// *.png → Texture2D, or Sprite when a Sprite is asked for, *.spriteatlas → SpriteAtlas (text: one
    /// image entry name per line, each a sprite), any other entry → TextAsset, or, when another asset
    /// type is asked for (Font, AudioClip...), an empty asset of that type named after the entry.
    /// </summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        bool unloaded;

        AssetBundle() { }

        /// <summary>Null (with an error logged) when the bytes are not a bundle.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open())
                        {
                            var ms = new MemoryStream();
                            s.CopyTo(ms);
                            bundle.entries[e.FullName] = ms.ToArray();
                        }
                    }
                return bundle;
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory': " + e.Message);
                return null;
            }
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        /// <summary>The asset called name that is (or can be made) a type; null if there is none.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (unloaded) { Debug.LogError("AssetBundle has been unloaded"); return null; }
            string key = FindEntry(name);
            if (key == null) return null;
            string cacheKey = key + "|" + type.FullName;
            if (loaded.TryGetValue(cacheKey, out Object asset) && asset != null) return asset;
            asset = Make(key, type);
            if (asset == null || !type.IsInstanceOfType(asset)) return null;
            loaded[cacheKey] = asset;
            return asset;
        }

        /// <summary>Loads at once; the request is done when a coroutine yields on it.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest(LoadAsset(name, type));

        /// <summary>Frees the bundle; true also destroys the assets loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded.Values) if (o != null) Destroy(o);
            loaded.Clear();
            entries.Clear();
            unloaded = true;
        }

        static string FileName(string path) => path.Substring(path.LastIndexOf('/') + 1);

        static string StripExtension(string n)
        {
            int dot = n.LastIndexOf('.');
            return dot > 0 ? n.Substring(0, dot) : n;
        }

        string FindEntry(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string wanted = FileName(name.Replace('\\', '/'));
            foreach (string key in entries.Keys)
            {
                string file = FileName(key);
                if (string.Equals(file, wanted, StringComparison.OrdinalIgnoreCase)) return key;
            }
            foreach (string key in entries.Keys)
            {
                string file = StripExtension(FileName(key));
                if (string.Equals(file, wanted, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(file, StripExtension(wanted), StringComparison.OrdinalIgnoreCase)) return key;
            }
            return null;
        }

        Object Make(string key, Type type)
        {
            byte[] bytes = entries[key];
            string file = FileName(key);
            string assetName = StripExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string text() => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            Object asset;
            if (string.Equals(assetName, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase))
                asset = new AssetBundleManifest(text());
            else if (ext == ".prefab")
                asset = MakePrefab(text());
            else if (ext == ".png")
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes)) Debug.LogWarning("AssetBundle: " + file + " is not an image the stand-in reads; left blank");
                tex.name = assetName;
                if (type == typeof(Sprite))
                {
                    Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    sprite.name = assetName;
                    return sprite;
                }
                asset = tex;
            }
            else if (ext == ".spriteatlas")
                asset = MakeAtlas(text());
            else if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type) || type.IsAbstract)
                asset = new TextAsset(assetName, bytes);
            else if (typeof(Object).IsAssignableFrom(type))
                asset = (Object)Activator.CreateInstance(type, true);
            else
                return null;
            if (asset != null && !(asset is GameObject)) asset.name = assetName;
            return asset;
        }

        static GameObject MakePrefab(string text)
        {
            string[] lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (lines.Length == 0) return null;
            var root = new GameObject(lines[0]);
            foreach (string path in lines.Skip(1))
            {
                Transform parent = root.transform;
                foreach (string part in path.Split('/'))
                {
                    Transform child = parent.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part).transform;
                        child.SetParent(parent, false);
                    }
                    parent = child;
                }
            }
            return root;
        }

        Object MakeAtlas(string text)
        {
            var sprites = new List<Sprite>();
            foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Sprite s = LoadAsset(line, typeof(Sprite)) as Sprite;
                if (s != null) sprites.Add(s);
                else Debug.LogWarning("AssetBundle: sprite atlas names a missing image " + line);
            }
            return new SpriteAtlas("", sprites);
        }
    }

    /// <summary>Stand-in for Unity's AssetBundleRequest: the asset asked for, ready when yielded on.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
    }
}
