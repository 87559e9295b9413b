// Stand-in for Unity's UnityEngine.UI.ScrollRect: dragging moves the content, and LateUpdate raises
// onValueChanged with the normalized position whenever the content has moved since the last frame.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        Vector2 m_PrevPosition;

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; if (value != null) m_PrevPosition = value.anchoredPosition; }
        }

        // 0..1 along each axis: x is 0 at the left end, y is 1 at the top, as in Unity (the view is this object's rect).
        public Vector2 normalizedPosition
        {
            get
            {
                var viewRect = transform as RectTransform;
                Vector2 view = viewRect != null ? viewRect.rect.size : Vector2.zero;
                Vector2 size = m_Content.rect.size;
                Vector2 pos = m_Content.anchoredPosition;
                float hx = size.x - view.x, hy = size.y - view.y;
                return new Vector2(hx > 0 ? Mathf.Clamp01(-pos.x / hx) : 0f, hy > 0 ? Mathf.Clamp01(1f - pos.y / hy) : 0f);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null || !IsActive()) return;
            m_Content.anchoredPosition += eventData.delta;
        }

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
