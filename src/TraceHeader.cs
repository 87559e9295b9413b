using UnityEngine;

/// <summary>
/// Describes one trace: its type, ID, point count and the time between points.
/// </summary>
public class TraceHeader
{
    // 轨迹类型
    public byte type;
    // [enum:TRACE_TYPE] 0：鱼的轨迹 1：炸弹轨迹
    public byte traceType;
    // 轨迹Id
    public int traceId;
    // 时间间隔
    public float timeInterval;
    // 轨迹点数量
    public int pointCount;
}
