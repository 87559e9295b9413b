/*
 * Recycles a fixed pool of item objects inside a ScrollRect's content, so a long data list needs
 * only maxVisibleItemCount instances. Awake wires the scroll listener, Init creates the pool,
 * SetTotalItemDataCount stores the data length, and RefreshList lays the pool out from the start
 * and sizes the content. As the content scrolls, UpdateItems moves the item at one end of the pool
 * list to the other end and reports it through OnUpdateItemImpl with its pool number and 1-based
 * data number. m_ItemList stays in on-screen order, and m_FirstVisibleIndex and m_LastVisibleIndex
 * are the 0-based data indices of its first and last entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 做滑动列表
/// 1 挂载本脚本的物体结构是：本身为ScrollRect，物体树下为Viewport->Contetn物体
/// 2 Content物体下需要挂载HorizontalLayoutGroup或VerticalLayoutGroup
/// 3 Content物体下需要挂载ContentSizeFitter
/// 4 itemPrefab 是子物体的预设, 子物体结构自由，但是根物体有0.5左右的Anchor
/// 5 OnUpdateItemImpl 是更新回调函数。 int index, int data 分别表示 子物体的索引(1 ~ maxVisibleItemCount), 列表项数据的索引(1 ~ totalItemDataCount)
/// 6 调用RefreshList会更新列表项的数量和数据
/// </summary>

public class InfiniteScroll : MonoBehaviour
{
    public Action<int, int> OnUpdateItemImpl;

    public GameObject itemPrefab;
    [Header("横向滑动表示宽度，纵向滑动表示高度")]
    public float itemSize;
    [Header("列表项间距")]
    public float spacing;
    [Header("最大可见列表数量")]
    public int maxVisibleItemCount;
    [Header("滑动方向")]
    public ScrollDirection scrollDirection;

    /// <summary>
    /// verticalAnchor is top-center, used for vertical lists. horizontalAnchor is left-middle, used
    /// for horizontal lists. Item positions are offsets from this anchor.
    /// </summary>
    Vector2 verticalAnchor = new Vector2(0.5f, 1);
    Vector2 horizontalAnchor = new Vector2(0, 0.5f);

    public enum ScrollDirection
    {
        Vertical,//纵向滑动
        Horizontal,//横向滑动
    }

    ScrollRect m_ScrollRect;
    RectTransform m_ContentRectTransform;
    int m_FirstVisibleIndex;
    int m_LastVisibleIndex;
    List<GameObject> m_ItemList;
    float m_ItemTotalSize;//itemSize + spacing
    int m_TotalItemDataCount;
    bool isInited = false;


    void Awake()
    {
        // Computed once here, so changing itemSize or spacing after Awake does not change the
        // layout.
        m_ItemTotalSize = itemSize + spacing;
        m_ItemList = new List<GameObject>();
        m_ScrollRect = GetComponent<ScrollRect>();
        m_ContentRectTransform = m_ScrollRect.content;
        m_ScrollRect.onValueChanged.AddListener(OnScrollChanged);
    }

    public void Init()
    {
        for (int i = 0; i < maxVisibleItemCount; i++)
        {
            // Clones are named 1 to maxVisibleItemCount; UpdateItemUI parses that name back as the
            // pool number, so the names must not be changed.
            var go = Instantiate(itemPrefab, m_ContentRectTransform);
            go.name = (i + 1).ToString();
            SetPivot(go);
            m_ItemList.Add(go);
        }
        // The prefab is hidden only after cloning, so the clones are created active.
        itemPrefab.SetActive(false);
        isInited = true;
    }

    void SetPivot(GameObject obj)
    {
        var rt = obj.GetComponent<RectTransform>();
        if (scrollDirection == ScrollDirection.Vertical)
        {
            rt.pivot = verticalAnchor;
            rt.anchorMax = verticalAnchor;
            rt.anchorMin = verticalAnchor;
        }
        else
        {
            rt.pivot = horizontalAnchor;
            rt.anchorMax = horizontalAnchor;
            rt.anchorMin = horizontalAnchor;
        }
    }

    void OnScrollChanged(Vector2 arg0)
    {
        UpdateItems();
    }

    void UpdateItemUI(GameObject obj, int dataIndex)
    {
        if (OnUpdateItemImpl != null)
        {
            // int.Parse throws if the name is not a number, which holds only for objects created
            // by Init.
            int index = int.Parse(obj.name);
            OnUpdateItemImpl(index, dataIndex);
        }
    }

    /// <summary>
    /// Each loop moves one item per pass and repeats until the window matches the offset, so a
    /// large jump recycles several items in one call. With itemSize 100, spacing 10 and a pool of 5
    /// after RefreshList, offset y 250 exceeds 110, so the first item moves to y -550 and shows
    /// data 6, giving first 1 and last 5. 250 exceeds 220, so another item moves. 250 is below 330,
    /// so the loop stops with first 2 and last 6.
    /// </summary>
    void UpdateItems()
    {
        if (scrollDirection == ScrollDirection.Vertical)
        {
            //下滑 y轴 为正， 判断最后一个项目是否还在显示
            while (m_ContentRectTransform.anchoredPosition.y > (m_FirstVisibleIndex + 1) * m_ItemTotalSize)
            {
                // Stops at the end of the data, so no item is recycled past the last entry.
                if (m_LastVisibleIndex >= m_TotalItemDataCount - 1)
                {
                    break;
                }
                {
                    var go = m_ItemList[0];
                    m_ItemList.RemoveAt(0);
                    m_ItemList.Add(go);
                    (go.transform as RectTransform).anchoredPosition = new Vector2(0, -(m_LastVisibleIndex + 1) * m_ItemTotalSize);
                    m_FirstVisibleIndex++;
                    m_LastVisibleIndex++;
                    UpdateItemUI(go, m_LastVisibleIndex + 1);
                }
            }
            //上滑 y 轴 为负
            while (m_ContentRectTransform.anchoredPosition.y < m_FirstVisibleIndex * m_ItemTotalSize)
            {
                // Stops at the start, so the window never goes below data index 0.
                if (m_FirstVisibleIndex <= 0)
                    break;
                {
                    var go = m_ItemList[m_ItemList.Count - 1];
                    m_ItemList.RemoveAt(m_ItemList.Count - 1);
                    m_ItemList.Insert(0, go);
                    (go.transform as RectTransform).anchoredPosition = new Vector2(0, -(m_FirstVisibleIndex - 1) * m_ItemTotalSize);
                    m_FirstVisibleIndex--;
                    m_LastVisibleIndex--;
                    UpdateItemUI(go, m_FirstVisibleIndex + 1);
                }
            }
        }
        else
        {
            // The absolute x value is used, so the scrolled distance counts the same whichever
            // sign the content offset takes.
            while (Math.Abs(m_ContentRectTransform.anchoredPosition.x) > (m_FirstVisibleIndex + 1) * m_ItemTotalSize)
            {
                if (m_LastVisibleIndex >= m_TotalItemDataCount - 1)
                {
                    break;
                }
                {
                    var go = m_ItemList[0];
                    m_ItemList.RemoveAt(0);
                    m_ItemList.Add(go);
                    (go.transform as RectTransform).anchoredPosition = new Vector2((m_LastVisibleIndex + 1) * m_ItemTotalSize, 0);
                    m_FirstVisibleIndex++;
                    m_LastVisibleIndex++;
                    UpdateItemUI(go, m_LastVisibleIndex + 1);
                }
            }

            while (Math.Abs(m_ContentRectTransform.anchoredPosition.x) < m_FirstVisibleIndex * m_ItemTotalSize)
            {
                if (m_FirstVisibleIndex <= 0)
                    break;
                {
                    var go = m_ItemList[m_ItemList.Count - 1];
                    m_ItemList.RemoveAt(m_ItemList.Count - 1);
                    m_ItemList.Insert(0, go);
                    (go.transform as RectTransform).anchoredPosition = new Vector2((m_FirstVisibleIndex - 1) * m_ItemTotalSize, 0);
                    m_FirstVisibleIndex--;
                    m_LastVisibleIndex--;
                    UpdateItemUI(go, m_FirstVisibleIndex + 1);
                }
            }
        }
    }

    /// <summary>
    /// Call after SetTotalItemDataCount. It lays items out from index 0 and resets the content
    /// offset to zero, so the old scroll position is not kept. Pool items beyond the data count are
    /// deactivated but still positioned.
    /// </summary>
    public void RefreshList()
    {
        m_FirstVisibleIndex = 0;
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            var go = m_ItemList[i];
            go.SetActive(i < m_TotalItemDataCount);
            if (i < m_TotalItemDataCount)
            {
                m_LastVisibleIndex = i;
                UpdateItemUI(go, i + 1);
            }

            float pos = m_ItemTotalSize * i;
            if (scrollDirection == ScrollDirection.Vertical)
            {
                (go.transform as RectTransform).anchoredPosition = new Vector2(0, -pos);
            }
            else
            {
                (go.transform as RectTransform).anchoredPosition = new Vector2(pos, 0);
            }
        }
        // The length is one slot per item minus the trailing gap. For example, 20 items of size
        // 100 with spacing 10 give 2190. With zero items the result is -spacing.
        float h = m_ItemTotalSize * m_TotalItemDataCount - spacing;
        if (scrollDirection == ScrollDirection.Vertical)
        {
            m_ContentRectTransform.sizeDelta = new Vector2(m_ContentRectTransform.sizeDelta.x, h);
        }
        else
        {
            m_ContentRectTransform.sizeDelta = new Vector2(h, m_ContentRectTransform.sizeDelta.y);
        }

        m_ContentRectTransform.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Only resizes the content for the current data count. Items already shown are not refreshed,
    /// and new data appears as scrolling recycles items toward it.
    /// </summary>
    public void AddDataRefreshList()
    {
        float h = m_ItemTotalSize * m_TotalItemDataCount - spacing;

        if (scrollDirection == ScrollDirection.Vertical)
        {
            m_ContentRectTransform.sizeDelta = new Vector2(m_ContentRectTransform.sizeDelta.x, h);
        }
        else
        {
            m_ContentRectTransform.sizeDelta = new Vector2(h, m_ContentRectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Takes effect on display only when RefreshList or AddDataRefreshList is called.
    /// </summary>
    public void SetTotalItemDataCount(int count)
    {
        m_TotalItemDataCount = count;
    }
}
