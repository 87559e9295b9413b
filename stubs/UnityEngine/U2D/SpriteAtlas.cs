// Stand-in for Unity's UnityEngine.U2D SpriteAtlas and SpriteAtlasManager: an atlas holds named sprites
// (filled by whoever loads it: stand-in-only constructor), and a host raises atlasRequested through the
// stand-in-only SpriteAtlasManager.RequestAtlas, as Unity does when a late-bound atlas is needed.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> m_Sprites = new List<Sprite>();

        // Stand-in only: an atlas named name packing the given sprites.
        public SpriteAtlas(string name, IEnumerable<Sprite> sprites)
        {
            this.name = name;
            if (sprites != null) m_Sprites.AddRange(sprites);
        }

        public int spriteCount { get { return m_Sprites.Count; } }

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
