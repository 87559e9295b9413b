/*
 * Animates a Transform's scale with DOTween in response to pointer events. Hover grows it to
 * hover, press shrinks it to pressed, and exit or release tweens it back to the scale captured
 * when Start first ran. Hover and exit are ignored on mobile platforms. Every handler returns
 * early while an attached Selectable is not interactable. The mIsPress flag keeps hover and exit
 * from overriding the pressed scale until the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Transform target;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(0.9f, 0.9f, 0.9f);
    public float duration = 0.2f;

    private UnityEngine.UI.Selectable m_Selectable;
    private Vector3 mScale;
    private bool mStarted = false;
    private bool mIsPress = false;

    Tweener tweener;

    /// <summary>
    /// Guarded by mStarted so handlers can call it when an event arrives before Unity does, without
    /// capturing the rest scale a second time in the middle of a tween.
    /// </summary>
    void Start()
    {
        if (!mStarted)
        {
            mStarted = true;
            if (target == null) target = transform;
            mScale = target.localScale;
            m_Selectable = gameObject.GetComponent<Selectable>();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (AppConst.IsMobilePlatform() == true)
{
            return;
        }
        if (m_Selectable != null)
        {
            if (!m_Selectable.interactable)
            {
                return;
            }
        }
        if (mIsPress)
            return;
        if (!mStarted) Start();
        PlayScaleAni(hover);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (AppConst.IsMobilePlatform() == true)
        {
            return;
        }
        if (m_Selectable != null)
        {
            if (!m_Selectable.interactable)
            {
                return;
            }
        }

        if (mIsPress)
            return;
        if (!mStarted) Start();
        PlayScaleAni(mScale);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(m_Selectable != null)
        {
            if(!m_Selectable.interactable)
            {
                return;
            }
        }
        if (mIsPress)
            return;
        mIsPress = true;
        if (!mStarted) Start();
        if (pressed != this.transform.localScale)
            PlayScaleAni(pressed);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Cleared before the interactable check, so a button disabled while held does not stay
        // locked in the pressed state and block later hover.
        mIsPress = false;
        if(m_Selectable != null)
        {
            if(!m_Selectable.interactable)
            {
                return;
            }
        }
        if (!mStarted) Start();
        PlayScaleAni(mScale);
    }

    void PlayScaleAni(Vector3 endValue)
    {
        // Kill(false) stops the running tween where it is rather than jumping to its end, so the
        // new tween starts from the current scale.
        if (tweener != null)
        {
            tweener.Kill(false);
        }

        tweener = target.DOScale(endValue, duration);
    }
}
