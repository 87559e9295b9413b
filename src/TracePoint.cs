/*
 * One trace sample: a position and an orientation, both zero by default.
 */
using UnityEngine;

public class TracePoint
{
    // 坐标点
    public Vector3 pos = Vector3.zero;
    // 朝向 
    public Vector3 oriented = Vector3.zero;
}
