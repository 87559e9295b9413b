/*
 * Forwards Unity's 3D collision enter, stay and exit messages to public Action fields, so other
 * code can react to this GameObject's collisions without writing its own MonoBehaviour; a null
 * field means that message is ignored.
 */
using UnityEngine;

public class CollisionBehaviour : MonoBehaviour
{
    public System.Action<Collision> onCollisionCallBack;
    public System.Action<Collision> onCollisionStayCallBack;
    public System.Action<Collision> onCollisionExitCallBack;

    void OnCollisionEnter(Collision collision)
    {
        if (onCollisionCallBack != null)
        {
            onCollisionCallBack.Invoke(collision);
        }
    }

    /// <summary>
    /// Unity sends this on each physics step while contact lasts, so the stay callback can fire
    /// many times per collision.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (onCollisionStayCallBack != null)
        {
            onCollisionStayCallBack.Invoke(collision);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (onCollisionExitCallBack != null)
        {
            onCollisionExitCallBack.Invoke(collision);
        }
    }
}
