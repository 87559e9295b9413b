/*
 * Reads binary trace files and turns each record into a header and a list of points stored by
 * trace ID for callers to fetch. LoadBinaryTraceFile stores the mode flags and callback,
 * ResourceManager hands the bytes to ParseBinaryTraceFile, and the callback runs once every record
 * is read. Coordinates are rescaled from a 1560 by 960 design resolution to the current one, with
 * the origin moved to the screen center. In 3D mode points may carry a yaw and their x, y are
 * smoothed. Headers and points come from pools that Init refills from the maps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FishTraceManager : Manager
{
    /// <summary>
    /// Design size used by ScreenPointToRealPoint; the current size stays 1280 by 720 until
    /// SetCurResolution is called.
    /// </summary>
    public float DefaultResolutionWidth = 1560;
    public float DefaultesolutionHeight = 960;
    /// <summary>
    /// 当前分辨率宽
    /// </summary>
    public float curResolutionWidth = 1280;

    /// <summary>
    /// 当前分辨率高
    /// </summary>
    public float curResolutionHeight = 720;

    /// <summary>
    /// 轨迹数据Map
    /// </summary>
    private Dictionary<int, List<TracePoint>> tracePointMap = new Dictionary<int, List<TracePoint>>();

    /// <summary>
    /// 轨迹头部数据
    /// </summary>
    private Dictionary<int, TraceHeader> headerMap = new Dictionary<int, TraceHeader>();

    /// <summary>
    /// 轨迹点队列
    /// </summary>
    private Queue<TracePoint> tracePointQueue = new Queue<TracePoint>();

    /// <summary>
    /// 轨迹头队列
    /// </summary>
    private Queue<TraceHeader> headerQueue = new Queue<TraceHeader>();

    /// <summary>
    /// The mode flags and callback are shared fields, so only one load can be in progress; a second
    /// LoadBinaryTraceFile before the first parse replaces them.
    /// </summary>
    private Action m_CallBack;

    private bool m_IsRotationPoint;

    private bool m_Is3D;

    /// <summary>
    /// Returns every point and header to the pools and empties the maps; lists handed out earlier
    /// by GetTracePointListByTraceId are emptied too, so callers must not keep them across Init.
    /// </summary>
    public void Init()
    {
        foreach (var item in tracePointMap)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                tracePointQueue.Enqueue(item.Value[i]);
            }
            item.Value.Clear();
        }
        tracePointMap.Clear();

        foreach (var item in headerMap)
        {
            headerQueue.Enqueue(item.Value);
        }
        headerMap.Clear();
    }

    /// <summary>
    /// 设置当前分辨率大小
    /// </summary>
    public void SetCurResolution(int width, int height)
    {
        curResolutionWidth = width;
        curResolutionHeight = height;
    }

    /// <summary>
    /// 加载二进制的DSZ文件
    /// </summary>
    public void LoadBinaryTraceFile(int gameID, string filePath, bool isRotationPoint, bool is3D, Action action)
    {
        m_IsRotationPoint = isRotationPoint;
        m_Is3D = is3D;
        m_CallBack = action;
        ResourceManager.LoadPhoneBinary(gameID, filePath, ParseBinaryTraceFile);
    }

    /// <summary>
    /// 解析鱼阵数据
    /// </summary>
    ///
    private int iStartLength;

    private void ParseBinaryTraceFile(byte[] szBuffer)
    {
        Debuger.Log("--- 鱼阵文件数据获取成功:" + szBuffer.Length);
        // Read offset into the buffer; each pass of the loop consumes one whole record, and the
        // loop ends when the offset reaches the buffer length. BitConverter reads in the
        // platform's byte order.
        iStartLength = 0;

        while (iStartLength < szBuffer.Length)
        {
            if (!m_Is3D)
            {
                TraceHeader traceHeader = GetTraceHeader();

                // Record header: point count, an interval in milliseconds turned into seconds (50
                // gives 0.05), a type byte, skipped reserved and sequence fields, the trace ID,
                // then 15 skipped bytes.
                traceHeader.pointCount = BitConverter.ToUInt16(szBuffer, iStartLength);
                iStartLength += DataParse.DataType.UInt16;

                traceHeader.timeInterval = BitConverter.ToUInt16(szBuffer, iStartLength) * 0.001f;
                iStartLength += DataParse.DataType.UInt16;

                traceHeader.type = szBuffer[iStartLength];
                iStartLength += DataParse.DataType.Byte;

                // 保留4字节
                iStartLength += DataParse.DataType.Int32;

                //------seqNum
                iStartLength += DataParse.DataType.Int32;

                //------traceId
                traceHeader.traceId = BitConverter.ToInt32(szBuffer, iStartLength);
                iStartLength += DataParse.DataType.Int32;

                //-------lastTime
                iStartLength += 15;

                // A later record with the same trace ID replaces the earlier header and list.
                headerMap[traceHeader.traceId] = traceHeader;

                List<TracePoint> firstList = new List<TracePoint>();

                for (int i = 0; i < traceHeader.pointCount; ++i)
                {
                    // Coordinates are stored as integers in ten-thousandths: 15600000 becomes
                    // 1560.0 before scaling.
                    float x0 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                    iStartLength += DataParse.DataType.Int32;

                    float y0 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                    iStartLength += DataParse.DataType.Int32;

                    Vector3 pos = ScreenPointToRealPoint(x0, y0);

                    //没有朝向点时用极大值标记

                    Vector3 orientedPos = new Vector3(999990000f, 999990000f, 0);

                    // Type 1 records carry a second point per entry for facing; a file value of
                    // 99999 on both axes keeps the unscaled marker instead of converting it.
                    if (traceHeader.type == 1)
                    {
                        float x1 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                        iStartLength += DataParse.DataType.Int32;

                        float y1 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                        iStartLength += DataParse.DataType.Int32;
                        if (x1 == 99999.0f && y1 == 99999.0f)
                        {
                            orientedPos = new Vector3(999990000f, 999990000f, 0);
                        }
                        else
                        {
                            orientedPos = ScreenPointToRealPoint(x1, y1);
                        }
                    }
                    var trackPoint = GetTracePoint();
                    trackPoint.pos = pos;
                    trackPoint.oriented = orientedPos;
                    firstList.Add(trackPoint);
                }
                tracePointMap[traceHeader.traceId] = firstList;
            }
            else
            {

                //解析3D鱼阵文件
                TraceHeader traceHeader = GetTraceHeader();

                traceHeader.pointCount = BitConverter.ToUInt16(szBuffer, iStartLength);
                iStartLength += DataParse.DataType.UInt16;

                traceHeader.timeInterval = BitConverter.ToUInt16(szBuffer, iStartLength) * 0.001f;
                iStartLength += DataParse.DataType.UInt16;

                traceHeader.type = szBuffer[iStartLength];
                iStartLength += DataParse.DataType.Byte;

                // 保留4字节
                iStartLength += DataParse.DataType.Int32;

                //------seqNum
                iStartLength += DataParse.DataType.Int32;

                //------traceId
                traceHeader.traceId = BitConverter.ToInt32(szBuffer, iStartLength);
                iStartLength += DataParse.DataType.Int32;

                // 新增轨迹类型 保留5字节
                traceHeader.traceType = szBuffer[iStartLength];
                iStartLength += DataParse.DataType.Byte;
                // 保留4字节
                iStartLength += DataParse.DataType.Int32;
                // In 3D the bytes after the trace ID start with a trace type byte, and the rest up
                // to the first point is skipped.
                iStartLength += 10;

                headerMap[traceHeader.traceId] = traceHeader;

                List<TracePoint> firstList = new List<TracePoint>();

                for (int i = 0; i < traceHeader.pointCount; ++i)
                {
                    // 轨迹点
                    // 读4

                    float x0 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                    iStartLength += DataParse.DataType.Int32;
                    // 读4
                    float y0 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                    iStartLength += DataParse.DataType.Int32;
                    // 转位置
                    Vector3 pos = ScreenPointToRealPoint(x0, y0);

                    // 读4：朝向（弧度）waypoint方式 ---》只有一个角（先这样处理）
                    if (traceHeader.traceType == 1)
                    {
                        // Trace type 1 adds a value per point, stored in pos.z as raw × 0.0001 ×
                        // 360: 2500 gives 90.
                        float yaw = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f * 360;
                        iStartLength += DataParse.DataType.Int32;

                        pos.z = yaw;
                    }

                    Vector3 orientedPos = new Vector3(999990000f, 999990000f, 0);

                    //跟随点，没有朝向点时用极大值标记
                    if (traceHeader.type == 1)
                    {
                        // 读4
                        float x1 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                        iStartLength += DataParse.DataType.Int32;
                        // 读4
                        float y1 = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                        iStartLength += DataParse.DataType.Int32;

                        // 读4：朝向（弧度）waypoint方式 ---》只有一个角（先这样处理） 3D没有，但是又读一次的原因是兼容2D的数据格式。
                        float yaw = 0;
                        if (traceHeader.traceType == 1)
                        {
                            // Read whenever trace type is 1 so the offset stays aligned; it goes
                            // to oriented.z scaled by 0.0001 only.
                            yaw = BitConverter.ToInt32(szBuffer, iStartLength) * 0.0001f;
                            iStartLength += DataParse.DataType.Int32;
                        }

                        if (x1 == 99999.0f && y1 == 99999.0f)
                        {
                            orientedPos = new Vector3(999990000f, 999990000f, 0);
                        }
                        else
                        {
                            orientedPos = ScreenPointToRealPoint(x1, y1);
                        }
                        if (traceHeader.traceType == 1)
                        {
                            orientedPos.z = yaw;
                        }
                    }

                    var trackPoint = GetTracePoint();
                    trackPoint.pos = pos;
                    trackPoint.oriented = orientedPos;
                    firstList.Add(trackPoint);
                }

                // Smoothing touches x and y only; each point keeps its own z and facing.
                if (firstList.Count > 0)
                {
                    //拆分出原始点 trackPoint -> x,y 二维平面坐标数据
                    List<Vector3> RawPoints = new List<Vector3>();
                    for (int h = 0; h < firstList.Count; h++)
                    {
                        RawPoints.Add(new Vector3(firstList[h].pos.x, firstList[h].pos.y, 0));
                    }

                    //处理的过滤点的距离 ---> 就是当前少处点的数量
                    List<Vector3> filterPoints = PreprocessPath(RawPoints);
                    // Same filter and threshold as the first step of PreprocessPath, so keptPoints
                    // lines up index by index with filterPoints, as LaplaceSmooth keeps the count
                    // for two or more points.
                    List<Vector3> keptPoints = RemoveClosePoints(RawPoints, 0.5f);

                    List<TracePoint> outPutPointsTemp = new List<TracePoint>();
                    // 转换之后的输出点 -> tracePoint
                    // Every point of the file stays, so its indices and timing hold: a point dropped as
                    // too close takes the smoothed x, y of the kept point before it, and each point keeps
                    // its own facing and its own yaw in z.
                    int k = 0;
                    for (int h = 0; h < firstList.Count; h++)
                    {
                        // Example: raw x of 0, 0.2, 1, 1.1 and 2 keep 0, 1 and 2, so k runs 0, 0,
                        // 1, 1, 2 across the five points.
                        if (k + 1 < keptPoints.Count && RawPoints[h] == keptPoints[k + 1])
                        {
                            k++;
                        }
                        TracePoint outTrackPoint = firstList[h];
                        outTrackPoint.pos = new Vector3(filterPoints[k].x, filterPoints[k].y, outTrackPoint.pos.z);
                        outPutPointsTemp.Add(outTrackPoint);
                    }
                    firstList = outPutPointsTemp;
                }
                tracePointMap[traceHeader.traceId] = firstList;
            }
        }
        // Cleared before the call, so a load started from the callback keeps its own.
        Action callBack = m_CallBack;
        m_CallBack = null;
        callBack?.Invoke();
    }
    /// <summary>
    /// 获取TraceHeader
    /// </summary>
    private TraceHeader GetTraceHeader()
    {
        // Reuses a header released by Init or else allocates one; a reused header keeps its old
        // field values until the parser overwrites them.
        TraceHeader temp;
        if (headerQueue.Count > 0)
        {
            temp = headerQueue.Dequeue();
        }
        else
        {
            temp = new TraceHeader();
        }
        return temp;
    }

    /// <summary>
    /// 获取TracePoint
    /// </summary>
    private TracePoint GetTracePoint()
    {
        TracePoint temp;
        if (tracePointQueue.Count > 0)
        {
            temp = tracePointQueue.Dequeue();
        }
        else
        {
            temp = new TracePoint();
        }
        return temp;
    }

    /// <summary>
    /// 设计分辨率坐标转当前分辨率坐标
    /// </summary>
    ///
    public Vector3 ScreenPointToRealPoint(float x, float y)
    {
        // Scales by current over design size, optionally mirrors both axes, then moves the origin
        // to the center with y pointing up. At 1280 by 720, (780, 480) scales to (640, 360) and
        // ends at (0, 0); (0, 0) ends at (-640, 360), or at (640, -360) when rotated.
        float resultx = x * (curResolutionWidth / DefaultResolutionWidth);
        float resulty = y * (curResolutionHeight / DefaultesolutionHeight);

        if (m_IsRotationPoint)
        {
            resultx = curResolutionWidth - resultx;
            resulty = curResolutionHeight - resulty;
        }
        return new Vector3(resultx - curResolutionWidth * 0.5f, (curResolutionHeight * 0.5f) - resulty, 0);
    }

    /// <summary>
    /// 判断路径点是否越界，保证静止点不会一直
    /// </summary>

    public bool LimitTracePoint(int traceId, int index)
    {
        // True only for a known trace whose index is before its last point: with 10 points, index
        // 8 gives true and 9 gives false.
        if (tracePointMap.ContainsKey(traceId) && index < tracePointMap[traceId].Count - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 根据traceId获取轨迹点信息
    /// </summary>
    public List<TracePoint> GetTracePointListByTraceId(int traceId)
    {
        // Returns the stored list itself, not a copy, or null for an unknown ID.
        if (tracePointMap.ContainsKey(traceId))
        {
            return tracePointMap[traceId];
        }
        return null;
    }

    /// <summary>
    /// 根据traceId获取头部信息
    /// </summary>
    public TraceHeader GetTraceHeaderByTraceId(int traceId)
    {
        // Null for an unknown ID.
        if (headerMap.ContainsKey(traceId))
        {
            return headerMap[traceId];
        }
        return null;
    }

    /// <summary>
    /// 当前是否3D模式
    /// </summary>
    public bool GetIs3D()
    {
        return m_Is3D;
    }

    /// <summary>
    /// 预平滑路径
    /// </summary>

    public List<Vector3> PreprocessPath(List<Vector3> rawPoints)
    {
        //剔除重叠点（距离 < 0.5f）
        List<Vector3> filtered = RemoveClosePoints(rawPoints, 0.5f);

        //软化转折，平滑处理
        List<Vector3> smoothed = LaplaceSmooth(filtered, 0.3f, 3);

        //温和的拉普拉斯平滑或移动平均，进一步软化拐点，拉普拉斯平滑（调优）轻量级， alpha 较小，防止过度平滑：
        List<Vector3> finalpath = LaplaceSmooth(smoothed, 0.2f, 1);//防止过度平滑(方式与alpha系数重复)
        // Three passes at alpha 0.3, then one at 0.2; only the close-point removal changes the
        // count.
        return finalpath;
    }

    /// <summary>
    /// 剔除距离过近的点
    /// </summary>
    ///
    private List<Vector3> RemoveClosePoints(List<Vector3> points, float minDistance)
    {
        // A list of fewer than two points comes back as the same instance.
        if (points.Count < 2)
        {
            return points;
        }

        List<Vector3> filtered = new List<Vector3> { points[0] };

        for (int i = 1; i < points.Count; i++)
        {
            // Compared with the last kept point, not the previous raw one, so a run of small steps
            // is thinned until the gap reaches minDistance: 0, 0.2, 0.4, 0.6 keeps 0 and 0.6.
            if (Vector3.Distance(points[i], filtered[filtered.Count - 1]) >= minDistance)
            {
                filtered.Add(points[i]);
            }
        }

        return filtered;
    }

    /// <summary>
    /// 路径平滑：拉普拉斯平滑（可调）
    /// </summary>
    ///
    public List<Vector3> LaplaceSmooth(List<Vector3> path, float alpha = 0.5f, int iterations = 3)
    {

        // Needs at least one point. Each pass reads only the previous pass's points, and the
        // endpoints never move.
        List<Vector3> smoothed = new List<Vector3>(path);

        for (int iter = 0; iter < iterations; iter++)
        {

            List<Vector3> newPath = new List<Vector3>();

            // 起点

            newPath.Add(smoothed[0]);

            // 中间点（不动首尾）

            for (int i = 1; i < smoothed.Count - 1; i++)
            {

                Vector3 prev = smoothed[i - 1];

                Vector3 next = smoothed[i + 1];

                Vector3 smoothedPoint = (prev + next) * 0.5f;

                // Moves a point alpha of the way toward its neighbours' midpoint: prev (0,0),
                // point (1,1), next (2,0) and alpha 0.3 give (1, 0.7).
                Vector3 blended = Vector3.Lerp(smoothed[i], smoothedPoint, alpha);

                newPath.Add(blended);
            }

            // 终点

            newPath.Add(smoothed[smoothed.Count - 1]);

            smoothed = newPath;

        }

        return smoothed;

    }
}
