/*
 * Fades a CanvasGroup's alpha with DOTween from its current value to "to", applying the UITweener
 * ease, loop, time-scale, delay and finish settings; ResetToBeginning kills any running tween and
 * sets alpha to "from".
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class TweenAlpha : UITweener
{
    private CanvasGroup m_CG;
    public float from;
    public float to;

    /// <summary>
    /// RequireComponent ensures a CanvasGroup exists, so this lookup finds one.
    /// </summary>
    void Awake()
    {
        m_CG = GetComponent<CanvasGroup>();
    }
    public override void PlayForward()
    {
        // Starts from the current alpha, not "from"; call ResetToBeginning first to fade from
        // "from".
        tweener = DOTween.To(() => m_CG.alpha, x => m_CG.alpha = x, to, duration);
        tweener.SetEase(animationCurve);
        tweener.SetLoops(loops, loopType);

        if (this.ignoreTimeScale)
        {
            tweener.SetUpdate(this.ignoreTimeScale);
        }
        if (startDelay > 0)
        {
            tweener.SetDelay(startDelay);
        }
        if (onFinished != null)
        {
            tweener.OnComplete(delegate
            {
                onFinished();
            });
        }

    }
    public override void ResetToBeginning()
    {
        if (tweener != null)
        {
            // Kill(false) stops without jumping to the end, so the completion hook and onFinished
            // do not run.
            tweener.Kill(false);
        }

        m_CG.alpha = from;
    }
}
