/*
 * Forwards Unity's 2D collision enter, stay and exit messages to public Action fields, so other
 * code can react to this GameObject's 2D collisions; any field left null makes that message do
 * nothing.
 */
using UnityEngine;

public class CollisionBehaviour2D : MonoBehaviour
{
    public System.Action<Collision2D> onCollision2DCallBack;
    public System.Action<Collision2D> onCollisionStay2DCallBack;
    public System.Action<Collision2D> onCollisionExit2DCallBack;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (onCollision2DCallBack != null)
        {
            onCollision2DCallBack.Invoke(collision);
        }
    }

    /// <summary>
    /// Sent on each physics step during contact, so this callback may run many times for a single
    /// collision.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (onCollisionStay2DCallBack != null)
        {
            onCollisionStay2DCallBack.Invoke(collision);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (onCollisionExit2DCallBack != null)
        {
            onCollisionExit2DCallBack.Invoke(collision);
        }
    }
}
