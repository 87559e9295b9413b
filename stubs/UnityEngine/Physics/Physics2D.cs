// Stand-in for Unity's 2D physics contact types (Collider2D, Collision2D): plain data for the contact
// messages; no simulation.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        // Stand-in only: made by a host that reports a contact with the other collider.
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
