/*
 * Snaps a horizontal ScrollRect to one child of its content after a drag. InitData records, for
 * each active child, the content x that centres it. The drag handlers pick the recorded position
 * nearest the current content x and report it only when it changes. On release that position
 * becomes the target, and Update eases the content toward it each frame. Until InitData runs, the
 * list is empty, so drags and CenterItem do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 横向滑动的Grid列表，松手后缓动对齐到一个Grid
/// 1 挂载本脚本的物体本身为ScrollRect，拖动由ScrollRect移动Content
/// 2 Content下的每个激活的子物体是一个Grid，序号从0开始（子物体顺序）
/// 3 Content的anchoredPosition.x 等于 -Grid.anchoredPosition.x 时，该Grid居中
/// 4 调用InitData收集Grid位置；Grid数量或位置变化后需要重新调用
/// </summary>
public class UIScrollRectHorAni : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 开始拖动时调用
    /// </summary>
    public Action OnScrollStartDrag;
    /// <summary>
    /// 松手时调用，参数是将要对齐的Grid序号
    /// </summary>
    public Action<int> OnScrollEndDrag;
    /// <summary>
    /// 选中的Grid（离居中位置最近的Grid）变化时调用，拖动中和CenterItem都会触发
    /// </summary>
    public Action<int> OnSelectGridChanged;

    RectTransform m_ContentRectTransform;
    List<float> m_GridPosList = new List<float>();//每个Grid居中时Content的x
    int m_SelectGrid = -1;
    float m_TargetPosX;
    bool m_IsMoving = false;
    float m_MoveSpeed = 10f;//缓动速度，每秒靠近剩余距离的比例

    public void InitData()
    {
        m_ContentRectTransform = GetComponent<ScrollRect>().content;
        m_GridPosList.Clear();
        for (int i = 0; i < m_ContentRectTransform.childCount; i++)
        {
            var rt = m_ContentRectTransform.GetChild(i) as RectTransform;
            // Children that are inactive or not RectTransforms are skipped, so a grid number
            // counts only active children: with A active, B inactive and C active, C is grid 1.
            if (rt != null && rt.gameObject.activeSelf)
            {
                m_GridPosList.Add(-rt.anchoredPosition.x);
            }
        }
        m_IsMoving = false;
        // The starting grid is taken silently: OnSelectGridChanged reports changes only.
        m_SelectGrid = GetNearestGrid();
    }

    int GetNearestGrid()
    {
        // This returns -1 when no grids are recorded. Because the comparison is strict, a tie goes
        // to the lower index: with content at -150 and grids at 0 and -300, grid 0 wins.
        int nearest = -1;
        float minDistance = float.MaxValue;
        float x = m_ContentRectTransform.anchoredPosition.x;
        for (int i = 0; i < m_GridPosList.Count; i++)
        {
            float distance = Math.Abs(m_GridPosList[i] - x);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearest = i;
            }
        }
        return nearest;
    }

    void SelectGrid(int gridId)
    {
        // Selecting the current grid again is a no-op, so OnSelectGridChanged fires only on real
        // changes, even though OnDrag calls this every drag event.
        if (gridId == m_SelectGrid)
        {
            return;
        }
        m_SelectGrid = gridId;
        if (OnSelectGridChanged != null)
        {
            OnSelectGridChanged(gridId);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // 手指按下后停止缓动，Content交给ScrollRect拖动
        m_IsMoving = false;
        if (OnScrollStartDrag != null)
        {
            OnScrollStartDrag();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_GridPosList.Count > 0)
        {
            SelectGrid(GetNearestGrid());
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // This guard keeps MoveToGrid from indexing an empty list with the -1 selection.
        if (m_GridPosList.Count == 0)
        {
            return;
        }
        // The nearest grid is selected first because MoveToGrid and OnScrollEndDrag both read
        // m_SelectGrid.
        SelectGrid(GetNearestGrid());
        MoveToGrid(m_SelectGrid);
        if (OnScrollEndDrag != null)
        {
            OnScrollEndDrag(m_SelectGrid);
        }
    }

    /// <summary>
    /// 缓动到指定Grid居中；序号超出范围时不做任何事
    /// </summary>
    public void CenterItem(int gridId)
    {
        if (gridId < 0 || gridId >= m_GridPosList.Count)
        {
            return;
        }
        SelectGrid(gridId);
        MoveToGrid(gridId);
    }

    void MoveToGrid(int gridId)
    {
        m_TargetPosX = m_GridPosList[gridId];
        m_IsMoving = true;
    }

    void Update()
    {
        if (!m_IsMoving)
        {
            return;
        }
        Vector2 pos = m_ContentRectTransform.anchoredPosition;
        // Each frame covers deltaTime times 10 of the remaining distance: at 60 fps about a sixth,
        // so 300 units left become 250. This approach never quite arrives, which is why the snap
        // below is needed. When deltaTime is 0.1 or more, Lerp clamps its factor to 1 and the
        // content jumps straight to the target.
        pos.x = Mathf.Lerp(pos.x, m_TargetPosX, Time.deltaTime * m_MoveSpeed);
        // Snaps once within half a unit, so the move ends exactly on the grid.
        if (Math.Abs(pos.x - m_TargetPosX) < 0.5f)
        {
            pos.x = m_TargetPosX;
            m_IsMoving = false;
        }
        m_ContentRectTransform.anchoredPosition = pos;
    }
}
