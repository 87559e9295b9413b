/*
 * Forwards this object's 3D trigger enter, stay and exit events to assignable callbacks, so other
 * code can react without its own MonoBehaviour. An unassigned callback silently drops its event.
 */
using UnityEngine;
using System;

public class TriggerBehaviour : MonoBehaviour
{
    //当前碰撞的对象
    public Action<Collider> onTriggerCallBack;

    //当前碰撞的对象
    public Action<Collider> onTriggerStayCallBack;

    //当前碰撞的对象
    public Action<Collider> onTriggerExitCallBack;

    /// <summary>
    /// 触发器碰撞
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (onTriggerCallBack != null)
        {
            onTriggerCallBack(other);
        }
    }

    /// <summary>
    /// Unity calls this on each physics step while the overlap lasts, so its callback runs
    /// repeatedly.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (onTriggerStayCallBack != null)
        {
            onTriggerStayCallBack(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (onTriggerExitCallBack != null)
        {
            onTriggerExitCallBack(other);
        }
    }
}
