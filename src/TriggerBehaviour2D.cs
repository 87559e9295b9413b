/*
 * Forwards this object's 2D trigger enter, stay and exit events to assignable callbacks, so other
 * code can react without a MonoBehaviour of its own. An unassigned callback silently drops its
 * event.
 */
using UnityEngine;
using System;

public class TriggerBehaviour2D : MonoBehaviour
{
    // 当前碰撞的对象
    public Action<Collider2D> onTrigger2DCallBack;

    //当前碰撞的对象
    public Action<Collider2D> onTriggerStay2DCallBack;

    //当前碰撞的对象
    public Action<Collider2D> onTriggerExit2DCallBack;

    /// <summary>
    /// 触发器碰撞
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (onTrigger2DCallBack != null)
        {
            onTrigger2DCallBack(other);
        }
    }



    /// <summary>
    /// Called on each physics step while the 2D overlap continues, so its callback fires many times
    /// per contact.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (onTriggerStay2DCallBack != null)
        {
            onTriggerStay2DCallBack(other);
        }
    }



    void OnTriggerExit2D(Collider2D other)
    {
        if (onTriggerExit2DCallBack != null)
        {
            onTriggerExit2DCallBack(other);
        }
    }
}
