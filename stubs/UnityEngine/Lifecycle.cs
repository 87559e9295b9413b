// Stand-in for Unity's object lifecycle (Awake/OnEnable/OnDisable/OnDestroy, messages by reflection, destruction): plain C# used by FrameLoop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Finds and calls MonoBehaviour messages (Awake, Update, ...) whatever their access.</summary>
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> s_Cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out var cached)) return cached;
                MethodInfo found = null, noArgs = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == argCount && found == null) found = m;
                        if (n == 0 && noArgs == null) noArgs = m;
                    }
                    if (found != null) break;
                }
                found = found ?? noArgs;
                s_Cache[key] = found;
                return found;
            }
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged, as Unity does, and kept in FrameLoop.LastException.</summary>
        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Find(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                FrameLoop.Report(e.InnerException ?? e);
                return null;
            }
        }
    }

    /// <summary>The registry of live objects and the enable/disable/destroy rules.</summary>
    internal static class Lifecycle
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

        internal static void Added(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
            Refresh(mb);
        }

        /// <summary>Sends Awake (once, when its object is first active), then OnEnable/OnDisable as the state changes.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject == null) return;
            bool active = mb.m_GameObject.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                mb.Send("Awake");
                if (mb.m_Destroyed) return;
                active = mb.m_GameObject.activeInHierarchy;
            }
            bool should = active && mb.m_Enabled && mb.m_Awoken;
            if (should != mb.m_IsEnabledNow)
            {
                mb.m_IsEnabledNow = should;
                if (!should && !active) FrameLoop.StopAllCoroutines(mb);
                mb.Send(should ? "OnEnable" : "OnDisable");
            }
            else if (!active) FrameLoop.StopAllCoroutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var child in go.transform.m_Children.ToArray())
                RefreshTree(child.gameObject);
        }

        /// <summary>Active object by name, or by path "a/b" from a root object.</summary>
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            foreach (var go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (slash < 0)
                {
                    if (go.name == path && (!rooted || go.transform.parent == null)) return go;
                }
                else if (go.transform.parent == null && go.name == path.Substring(0, slash))
                {
                    var t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (t > 0f) { s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); return; }
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add(obj);
        }

        /// <summary>Destroys the objects whose Destroy was called this frame (and timed ones now due).</summary>
        internal static void FlushDestroy()
        {
            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
                if (s_TimedDestroy[i].Key <= Time.time)
                {
                    var o = s_TimedDestroy[i].Value;
                    s_TimedDestroy.RemoveAt(i);
                    ScheduleDestroy(o, 0f);
                }
            while (s_PendingDestroy.Count > 0)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var t = go.transform;
                if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
                DisableTree(go);
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform is not permitted; destroy the GameObject instead.");
                obj.m_DestroyPending = false;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); Finish(mb); }
                else Finish(c);
            }
            else
            {
                obj.m_Destroyed = true;
                obj.OnDestroyed();
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.m_IsEnabledNow) { mb.m_IsEnabledNow = false; mb.Send("OnDisable"); }
            FrameLoop.StopAllCoroutines(mb);
        }

        static void DisableTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Disable(mb);
            foreach (var child in go.transform.m_Children.ToArray()) DisableTree(child.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
                if (!c.m_Destroyed) Finish(c);
            go.m_Destroyed = true;
            go.m_DestroyPending = false;
            go.OnDestroyed();
        }

        /// <summary>Sends OnDestroy (to behaviours that had their Awake) and removes the component.</summary>
        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                FrameLoop.StopAllCoroutines(mb);
                if (mb.m_Awoken) mb.Send("OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            c.m_DestroyPending = false;
            c.m_GameObject?.m_Components.Remove(c);
            c.OnDestroyed();
        }

        /// <summary>Destroys every object (roots first, each with its children).</summary>
        internal static void DestroyAll()
        {
            for (int guard = 0; guard < 100 && s_Objects.Count > 0; guard++)
                foreach (var go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            s_TimedDestroy.Clear();
        }
    }
}
