// Stand-in for Unity's 3D physics queries (Ray, RaycastHit, LayerMask, Physics.Raycast/SphereCast) and
// Collider/Collision: plain types that let the scripts run; there is no physics world, so queries hit nothing.

namespace UnityEngine
{
    // The scripts only pass rays and hits through to the queries, which hit nothing.
    public struct Ray
    {
    }

    public struct RaycastHit
    {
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
    }

    /// <summary>
    /// The stand-in simulates no physics world, so a query hits nothing.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public class Collision
    {
        // Stand-in only: made by a host that reports a contact with the other collider.
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
