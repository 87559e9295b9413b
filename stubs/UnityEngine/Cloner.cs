// Stand-in for Unity's Object.Instantiate: deep-clones a GameObject hierarchy with its components, by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject root, Transform parent)
        {
            if (root == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            var clone = Build(root, map, created);
            clone.name = root.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component src && !(src is Transform))
                    CopyFields(src, (Component)kv.Value, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            // Awake and OnEnable run once the whole copy exists, as in Unity.
            foreach (var g in created)
                foreach (var comp in g.m_Components.ToArray())
                    if (comp is MonoBehaviour mb) Lifecycle.Added(mb);
            return clone;
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<GameObject> created)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (src.transform is RectTransform sr && t is RectTransform tr)
            {
                tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot; tr.sizeDelta = sr.sizeDelta;
                tr.anchoredPosition = sr.anchoredPosition;
            }
            created.Add(go);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cc = Build(child.gameObject, map, created);
                cc.transform.m_Parent = t;
                t.m_Children.Add(cc.transform);
            }
            return go;
        }

        static readonly Assembly s_StandIns = typeof(Object).Assembly;

        /// <summary>Project scripts: public fields (not [NonSerialized]), as Unity serializes them.
        /// Stand-in components hold their state in private fields, so all of theirs are copied.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool all = t.Assembly == s_StandIns;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !all) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Only public fields of project scripts are copied here, so a private field
                    // marked [SerializeField] keeps its initializer value in the clone, unlike
                    // Unity, which serializes such fields and copies them into the clone.
                    if (!all && !f.IsPublic) continue;
                    if (f.IsNotSerialized) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            // Listeners added at run time are not part of the copy, as in Unity.
            if (v is UnityEventBase) return Activator.CreateInstance(type, true);
            if (depth > 8) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // A value of any other type, such as a Dictionary or a class not marked
            // [Serializable], is shared by reference between original and clone in this stub,
            // whereas Unity does not serialize such types and leaves the clone's field as its own
            // initializer set it.
            return v;
        }
    }
}
