/*
 * Scales the transform's local scale with DOTween to "to", using the UITweener ease, loop,
 * time-scale, delay and finish settings; ResetToBeginning kills any running tween and sets local
 * scale to "from".
 */
using UnityEngine;
using DG.Tweening;

public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public override void PlayForward()
    {
        // Starts from the current local scale; "from" is only applied by ResetToBeginning.
        tweener = cachedTransform.DOScale(to, duration);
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
            tweener.Kill(false);
        }
        cachedTransform.localScale = from;
    }
}
