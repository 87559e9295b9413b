// Stand-in for Unity's UnityEngine.AssetBundleManifest: bundle names and their dependencies read from a text entry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Text, one line per bundle: "bundle: dep1, dep2" (no colon or nothing after it: no dependencies; '#' starts a comment line).</summary>
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> direct = new Dictionary<string, string[]>();

        internal AssetBundleManifest(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(':');
                string bundle = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                string[] deps = colon < 0 ? new string[0]
                    : line.Substring(colon + 1).Split(',').Select(d => d.Trim()).Where(d => d.Length > 0).ToArray();
                direct[bundle] = deps;
            }
        }

        public string[] GetAllAssetBundles() => direct.Keys.ToArray();

        /// <summary>Direct and indirect dependencies, each once; an unknown bundle has none.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Stack<string>(Direct(assetBundleName).Reverse());
            while (todo.Count > 0)
            {
                string d = todo.Pop();
                if (d == assetBundleName || all.Contains(d)) continue;
                all.Add(d);
                foreach (string dd in Direct(d).Reverse()) todo.Push(dd);
            }
            return all.ToArray();
        }

        string[] Direct(string assetBundleName)
        {
            return direct.TryGetValue(assetBundleName, out string[] deps) ? deps : new string[0];
        }
    }
}
