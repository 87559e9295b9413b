// Stand-in for Unity's UnityEngine.U2D SpriteAtlas and SpriteAtlasManager: an atlas holds named sprites
// (filled by whoever loads it: stand-in-only constructor), and a host raises atlasRequested through the
// stand-in-only SpriteAtlasManager.RequestAtlas, as Unity does when a late-bound atlas is needed.
// Resources.Load<SpriteAtlas>("A/x") reads Resources/A/x.spriteatlas: one image file (next to it) per line.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> m_Sprites = new List<Sprite>();

        internal static SpriteAtlas LoadFile(string file)
        {
            var sprites = new List<Sprite>();
            foreach (string line in File.ReadAllLines(file))
            {
                string image = Path.Combine(Path.GetDirectoryName(file), line.Trim());
                if (line.Trim().Length == 0) continue;
                if (!File.Exists(image)) { Debug.LogWarning("SpriteAtlas: missing image " + image); continue; }
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(image));
                Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                s.name = Path.GetFileNameWithoutExtension(image);
                sprites.Add(s);
            }
            return new SpriteAtlas(Path.GetFileNameWithoutExtension(file), sprites);
        }

        // Stand-in only: an atlas named name packing the given sprites.
        public SpriteAtlas(string name, IEnumerable<Sprite> sprites)
        {
            this.name = name;
            if (sprites != null) m_Sprites.AddRange(sprites);
        }

        // As in Unity, a copy of the named sprite (named "<name>(Clone)"), or null when the atlas has none.
        public Sprite GetSprite(string name)
        {
            foreach (var s in m_Sprites)
            {
                if (s != null && s.name == name)
                {
                    var copy = Sprite.Create(s.texture, s.rect, new Vector2(s.pivot.x / s.rect.width, s.pivot.y / s.rect.height), s.pixelsPerUnit);
                    copy.name = name + "(Clone)";
                    return copy;
                }
            }
            return null;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;

        // Stand-in only: what Unity does when a sprite of an unloaded late-bound atlas is needed.
        // Returns false when nobody listens.
        public static bool RequestAtlas(string tag, Action<SpriteAtlas> callback)
        {
            var h = atlasRequested;
            if (h == null) return false;
            h(tag, callback);
            return true;
        }
    }
}
