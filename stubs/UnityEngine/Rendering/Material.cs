// Stand-in for Unity's Shader, Material, MaterialPropertyBlock and Renderer: property values held in
// memory; Renderer.material hands out the renderer's own copy of the shared material, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // No compiled shaders exist here: Find gives a shader object of that name (null for an empty name).
        public static Shader Find(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void Clear() { floats.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            Clear();
            foreach (var kv in other.floats) floats[kv.Key] = kv.Value;
        }
    }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
        Material[] m_Shared = new Material[0];
        bool m_Instanced;

        public Renderer() { Camera.s_Renderers.RemoveAll(r => r == null); Camera.s_Renderers.Add(this); }

        public int sortingOrder { get; set; }

        public Material sharedMaterial { set { m_Shared = new[] { value }; m_Instanced = false; } }

        public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } }

        // The first read copies the shared materials, so later changes touch only this renderer.
        public Material material
        {
            get { Instance(); return m_Shared.Length > 0 ? m_Shared[0] : null; }
        }

        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Shared.Length; i++)
                if (m_Shared[i] != null)
                    m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyFrom(m_Block); }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) m_Block.Clear(); else m_Block.CopyFrom(properties);
        }
    }
}
