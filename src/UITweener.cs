/*
 * Base class for the DOTween-driven UI tweens: it holds the shared settings, the running Tweener
 * and one finish callback, and subclasses build the tween in PlayForward and restore the start in
 * ResetToBeginning. With autoPlay set, Start resets and then plays.
 */
using UnityEngine;
using DG.Tweening;

public abstract class UITweener : MonoBehaviour
{
    public Tweener tweener;
    /// <summary>
    /// Passed with loopType to SetLoops; DOTween treats -1 as looping forever.
    /// </summary>
    public int loops = 1;
    /// <summary>
    /// Default ease curve rising from 0 at time 0 to 1 at time 1.
    /// </summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0.0f));
    public float duration = 1.0f;
    /// <summary>
    /// 不受Time.timeScale 影响
    /// </summary>
    public bool ignoreTimeScale = true;

    /// <summary>
    /// Filled on the first cachedTransform read and reused after that.
    /// </summary>
    Transform mTrans;
    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return mTrans;
        }
    }
    public bool autoPlay = false;
    public LoopType loopType = DG.Tweening.LoopType.Restart;
    public float startDelay = 0;

    protected System.Action onFinished;

    /// <summary>
    /// Resetting first makes the tween start from "from", since subclasses tween from the current
    /// value.
    /// </summary>
    public void Start()
    {
        if (this.autoPlay)
        {
            this.ResetToBeginning();
            this.PlayForward();
        }
    }
    /// <summary>
    /// 增加一个播放结束的回调函数
    /// </summary>
    public void SetOnFinished(System.Action action)
    {
        // Replaces any earlier callback, so a single finish callback is held at a time.
        if (onFinished != null)
        {
            onFinished = null;
        }
        onFinished = action;
    }
    /// <summary>
    /// 移除播放结束的回调函数
    /// </summary>
    public void RemoveOnFinished()
    {
        if (onFinished != null)
        {
            onFinished = null;
        }
    }
    public virtual void PlayForward()
    {

    }
    public virtual void ResetToBeginning()
    {

    }
    /// <summary>
    /// tweener is set only by PlayForward, so Pause and Kill need a PlayForward call first.
    /// </summary>
    public void Pause()
    {
        tweener.Pause();
    }
    public void Kill()
    {
        tweener.Kill(false);
    }
}
