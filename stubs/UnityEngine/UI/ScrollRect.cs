// Stand-in for Unity's UnityEngine.UI.ScrollRect: dragging moves the content, and LateUpdate raises
// onValueChanged with the normalized position whenever the content has moved since the last frame.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        Vector2 m_PrevPosition;

        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public RectTransform viewport { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; if (value != null) m_PrevPosition = value.anchoredPosition; }
        }

        RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        // 0..1 along each axis: x is 0 at the left end, y is 1 at the top, as in Unity.
        public Vector2 normalizedPosition
        {
            get
            {
                if (m_Content == null) return Vector2.zero;
                Vector2 view = viewRect != null ? viewRect.rect.size : Vector2.zero;
                Vector2 size = m_Content.rect.size;
                Vector2 pos = m_Content.anchoredPosition;
                float hx = size.x - view.x, hy = size.y - view.y;
                return new Vector2(hx > 0 ? Mathf.Clamp01(-pos.x / hx) : 0f, hy > 0 ? Mathf.Clamp01(1f - pos.y / hy) : 0f);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null || !IsActive()) return;
            Vector2 d = eventData.delta;
            m_Content.anchoredPosition += new Vector2(horizontal ? d.x : 0f, vertical ? d.y : 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            Vector2 pos = m_Content.anchoredPosition;
            if (pos != m_PrevPosition)
            {
                m_PrevPosition = pos;
                onValueChanged.Invoke(normalizedPosition);
            }
        }
    }
}
