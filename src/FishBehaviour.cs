/*
 * Moves a fish along a precomputed trace of points fetched by trace id, advancing one segment per
 * trace time interval. FishBeginMove loads the points and header, places the fish and calls
 * SetFishMoveData. SetFishMoveData picks the next target, speed and facing, then advances the
 * index. Update then calls FishMoving each frame, which spends the remaining interval time and
 * reloads segment data when a frame crosses an interval boundary. Running off the end stops
 * movement and sets isCanDestroy on the Lua table, so SetLuaTable must be called before that can
 * happen.
 */
using UnityEngine;
using XLua;
using System;
using System.Collections.Generic;

public class FishBehaviour : MonoBehaviour
{
    GameObject CachedGo;
    Transform CachedTrans;

    /// <summary>
    /// Lua-side object; its isCanDestroy field is set to true when the trace is finished.
    /// </summary>
    LuaTable m_luaTable;
    // 鱼的轨迹数据
    TraceHeader m_FishTraceHeader;
    List<TracePoint> m_FishTracePoints;

    // 判断是否正在运动
    bool m_IsMoving = false;

    // 鱼下一个点的index索引
    int m_FishPointIndex = 0;
    // 保存鱼运动的时间
    float m_FishTimeElapse;
    // 鱼运动的时间间隔
    float m_TimeInterval;

    // 朝向
    Vector3 m_Orientation;
    // 方向
    Vector3 m_Direction;
    // 移动速度
    float m_MoveSpeed = 0;

    Vector3 m_MoveVector;

    private void Awake()
    {
        CachedGo = gameObject;
        CachedTrans = transform;
    }

    public void SetLuaTable(LuaTable luaTable)
    {
        m_luaTable = luaTable;
    }

    public LuaTable GetLuaTable()
    {
        return m_luaTable;
    }

    // 设置鱼移动状态   true:开始移动    false:停止移动
    public void SetIsMoving(bool isMoving)
    {
        m_IsMoving = isMoving;
    }
    /// <summary>
    /// Facing aims this many points ahead of the current index, so the heading turns earlier and
    /// more smoothly than the movement target.
    /// </summary>
    private int RotationIndexInterval = 4;
    /// <summary>
    /// Points skipped per SetFishMoveData call; FishBeginMove resets it to 1.
    /// </summary>
    private int MoveIndexInterval = 1;
    public void SetFishMoveIndexInterval(int moveIndexInterval)
    {
        MoveIndexInterval = moveIndexInterval;
    }
    /// <summary>
    /// Factor on deltaTime for the 2D heading blend; at 60 fps, 4/60 ≈ 0.067, so each frame turns
    /// about 7% of the way toward m_Orientation.
    /// </summary>
    private int Smooth = 4;
    void Update()
    {
        if (m_IsMoving)
        {
            // Catches an index already pushed past the list, so FishMoving never reads beyond it.
            if (m_FishPointIndex >= m_FishTracePoints.Count)
            {
                m_IsMoving = false;
                m_luaTable.Set("isCanDestroy", true);
                return;
            }
            FishMoving(Time.deltaTime);
        }
    }



    /// <summary>
    /// 鱼创建后  开始移动
    /// </summary>
    /// <param name="traceId">鱼轨迹ID</param>
    /// <param name="pointIndex">鱼运动的起始点(鱼在鱼轨迹文件里的点索引)</param>
    public void FishBeginMove(int traceId, int pointIndex = 0)
    {
        MoveIndexInterval = 1;
        m_IsMoving = true;
        m_FishTracePoints = null;
        m_FishTracePoints = LuaHelperUtil.GetFishTraceManager().GetTracePointListByTraceId(traceId);

        if (m_FishTracePoints == null || m_FishTracePoints.Count <= 0)
        {
            Debuger.LogError("trace file points is not  exit :" + traceId);
        }
        m_FishTraceHeader = LuaHelperUtil.GetFishTraceManager().GetTraceHeaderByTraceId(traceId);

        if (m_FishTraceHeader == null)
        {
            Debuger.LogError("trace file header is not  exit :" + traceId);
        }
        m_FishPointIndex = pointIndex;

        m_TimeInterval = m_FishTraceHeader.timeInterval;



        // 计算出鱼实际的位置以及下一个点的索引
        if (Time.deltaTime > m_TimeInterval)
        {
            int MoveLength = (int)(Time.deltaTime / m_TimeInterval) + 1;
            m_FishPointIndex += MoveLength;

        }
        // An index outside the list parks the fish at the last point and hides it; SetFishMoveData
        // then ends movement.
        if (m_FishPointIndex < m_FishTracePoints.Count && m_FishPointIndex >= 0)
        {
            CachedTrans.localPosition = m_FishTracePoints[m_FishPointIndex].pos;
        }
        else
        {
            CachedTrans.localPosition = m_FishTracePoints[m_FishTracePoints.Count - 1].pos;
            CachedGo.SetActive(false);
        }
        // Must run before the rotation below, because it fills m_Orientation.
        SetFishMoveData();

        //根据朝向设置鱼的角度，使得鱼正好朝向应该的 朝向 运动
        CachedTrans.rotation = Quaternion.FromToRotation(Vector3.right, m_Orientation);
    }


    /// <summary>
    /// 设置鱼移动的新的数据
    /// </summary>
    public void SetFishMoveData()
    {
        if (m_FishTracePoints == null || m_FishTracePoints.Count == 0)
        {
            return;
        }

        // 如果鱼的索引大于等于 鱼轨迹点列表的大小  则就说明鱼的运动就结束了
        if (m_FishPointIndex >= m_FishTracePoints.Count - 1 || m_FishPointIndex < 0)
        {
            m_IsMoving = false;
            m_luaTable.Set("isCanDestroy", true);
            return;
        }

        // Target is MoveIndexInterval points ahead, clamped to the last point. It is measured from
        // the actual position, so drift from earlier frames is corrected.
        if (m_FishPointIndex + MoveIndexInterval < m_FishTracePoints.Count)
        {
            m_MoveVector = m_FishTracePoints[m_FishPointIndex + MoveIndexInterval].pos - CachedTrans.localPosition;
        }
        else
        {
            m_MoveVector = m_FishTracePoints[m_FishTracePoints.Count - 1].pos - CachedTrans.localPosition;
        }

        // Type 0 traces always move. Other types move only at points whose oriented x and y,
        // scaled by 0.0001 and truncated, both equal 99999; any other point holds still.
        if (m_FishTraceHeader.type == 0)
        {
            if (m_FishPointIndex + RotationIndexInterval < m_FishTracePoints.Count)
            {
                m_Orientation = (m_FishTracePoints[m_FishPointIndex + RotationIndexInterval].pos - CachedTrans.localPosition).normalized;
            }
            else
            {
                m_Orientation = (m_FishTracePoints[m_FishTracePoints.Count - 1].pos - CachedTrans.localPosition).normalized;
            }

            m_Direction = m_MoveVector.normalized;

            // The whole move vector is covered in one interval; for example, a 3-unit vector with
            // interval 0.1 gives 30 units per second.
            m_MoveSpeed = m_MoveVector.magnitude / m_TimeInterval;
        }
        else if (((int)(m_FishTracePoints[m_FishPointIndex].oriented.x * 0.0001) == 99999)
            && ((int)(m_FishTracePoints[m_FishPointIndex].oriented.y * 0.0001) == 99999))
        {
            if (m_FishPointIndex + RotationIndexInterval < m_FishTracePoints.Count)
            {
                m_Orientation = (m_FishTracePoints[m_FishPointIndex + RotationIndexInterval].pos - CachedTrans.localPosition).normalized;
            }
            else
            {
                m_Orientation = (m_FishTracePoints[m_FishTracePoints.Count - 1].pos - CachedTrans.localPosition).normalized;
            }
            m_Direction = m_MoveVector.normalized;

            m_MoveSpeed = m_MoveVector.magnitude / m_TimeInterval;
        }
        else
        {
            // 此时鱼的存储轨迹点运动为瞬间点运动，所以鱼的速度为0，朝向为m_FishPointIndex位置处的朝向
            m_MoveSpeed = 0;
            // The oriented value is used as a position to face, measured from the fish's current
            // position.
            m_Orientation = (m_FishTracePoints[m_FishPointIndex].oriented - CachedTrans.localPosition).normalized;
        }

        m_FishPointIndex += MoveIndexInterval;
        // Restores a full interval of time budget for the new segment.
        m_FishTimeElapse = m_TimeInterval;
    }

    /// <summary>
    /// 鱼运动的计算
    /// </summary>
    public void FishMoving(float deltaTime)
    {
        // The whole frame fits inside the remaining interval, so the fish moves at the current
        // segment's speed and no new point is loaded.
        if(m_FishTimeElapse >= deltaTime)
        {
            // 计算出鱼运动需要的一些参数
            m_FishTimeElapse -= deltaTime;

            if (LuaHelperUtil.GetFishTraceManager().GetIs3D())
            {
                // Only unit-length facings are applied; a zero vector (target equal to the
                // position) leaves the rotation unchanged.
                if (Mathf.Approximately(m_Orientation.magnitude, 1))
                {
                    CachedTrans.forward = m_Orientation;
                }
            }
            else
            {
                Vector3 facing = Vector3.Lerp(CachedTrans.TransformDirection(Vector3.right),
                    m_Orientation,
                    deltaTime * Smooth);

                CachedTrans.localEulerAngles = new Vector3(0f, 0f,  GetFishRotateAngle(facing));
            }

            // Time.deltaTime equals the argument when called from Update.
            CachedTrans.localPosition += m_Direction * Time.deltaTime * m_MoveSpeed;
            return;
        }
        // 如果鱼在时间的间隔大于等于 dt的时间间隔  则说明该间隔内鱼的运动是均匀的  并没有发生时间上的突变
        //将鱼的运动改成  在前一个时间内速度为 m_MoveSpeed  后一个时间内也保持速度为 m_MoveSpeed 运动

        if (LuaHelperUtil.GetFishTraceManager().GetIs3D())
        {
            if (Mathf.Approximately(m_Orientation.magnitude, 1))
            {
                CachedTrans.forward = m_Orientation;
            }
        }
        else
        {
            Vector3 facing = Vector3.Lerp(CachedTrans.TransformDirection(Vector3.right),
                m_Orientation,
                deltaTime * Smooth);

            CachedTrans.localEulerAngles = new Vector3(0f, 0f,GetFishRotateAngle(facing));
           
        }

        // The frame straddles a boundary. The fraction oldTimeElapse/deltaTime moves at the old
        // speed, then the next segment is loaded and the rest moves at the new speed. For example,
        // 0.01 left of a 0.016 frame splits 62.5% old and 37.5% new.
        float oldTimeElapse = m_FishTimeElapse;
        CachedTrans.localPosition += m_Direction * Time.deltaTime * m_MoveSpeed * oldTimeElapse / deltaTime;

        //更新下一个点的信息
        SetFishMoveData();
        CachedTrans.localPosition += m_Direction * Time.deltaTime * m_MoveSpeed * (deltaTime - oldTimeElapse) / deltaTime;
        // Charges the overshoot to the new interval; for example, 0.02 - 0.006 leaves 0.014.
        m_FishTimeElapse -= Math.Abs(deltaTime - oldTimeElapse);
    }

    public float GetFishRotateAngle(Vector3 moveDirection)
    {
        // Vector3.Angle is unsigned (0 to 180), so directions more than 90° from up (negative Y)
        // are negated; for example, (0,-1,0) gives -90 and (0,1,0) gives 90.
        float angle2d = Vector3.Angle(moveDirection, Vector3.right); //得到两个三维坐标的夹角, 在X，Y轴的夹角 即为2d坐标 z轴夹角
        float angle3dNormal = Vector3.Angle(moveDirection, Vector3.up); //得到与y轴的夹角, 用来判断正负

        if (angle3dNormal > 90)
        {
            angle2d = -angle2d;
        }
        return angle2d;

    }
}
