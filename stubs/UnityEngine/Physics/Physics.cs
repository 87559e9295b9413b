// Stand-in for Unity's 3D physics queries (Ray, RaycastHit, LayerMask, Physics.Raycast/SphereCast) and
// colliders (Collider, SphereCollider, BoxCollider): real ray tests against the enabled colliders of active
// objects, in world space without rotation; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Direction;
        public Vector3 origin { get; set; }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; names the project adds in its editor settings are unknown here (-1).
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Collider() { s_All.RemoveAll(c => c == null); s_All.Add(this); }

        // Distance along the ray to where a sphere of the given radius first touches this collider.
        internal virtual bool Hit(Ray ray, float radius, out float distance) { distance = 0; return false; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Hit(Ray ray, float castRadius, out float distance)
        {
            Vector3 oc = ray.origin - (transform.position + center);
            float r = radius + castRadius;
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - c;
            distance = 0;
            if (disc < 0) return false;
            float t = -b - (float)System.Math.Sqrt(disc);
            if (t < 0) t = -b + (float)System.Math.Sqrt(disc);
            distance = System.Math.Max(0f, t);
            return t >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override bool Hit(Ray ray, float castRadius, out float distance)
        {
            Vector3 c3 = transform.position + center, o3 = ray.origin, d3 = ray.direction;
            float[] c = { c3.x, c3.y, c3.z }, s = { size.x, size.y, size.z }, org = { o3.x, o3.y, o3.z }, dir = { d3.x, d3.y, d3.z };
            float tMin = 0f, tMax = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = org[i], d = dir[i], half = s[i] * 0.5f + castRadius;
                float lo = c[i] - half, hi = c[i] + half;
                if (System.Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tMin = System.Math.Max(tMin, t1);
                tMax = System.Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray, radius, out hitInfo, maxDistance, layerMask);
        }

        // The nearest hit within maxDistance on a collider whose object's layer is in layerMask.
        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            Collider.s_All.RemoveAll(c => c == null);
            foreach (var col in Collider.s_All)
            {
                if (!col.enabled || !col.gameObject.activeInHierarchy || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float d;
                if (col.Hit(ray, radius, out d) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }
    }

    public class Collision
    {
        // Stand-in only: made by a host that reports a contact with the other collider.
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
