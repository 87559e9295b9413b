/*
 * Moves the transform with DOTween to "to", in world space when worldSpace is set and in local
 * space otherwise, using the UITweener ease, loop, time-scale, delay and finish settings.
 * ResetToBeginning kills the running tween and puts the transform at "from" in the same space.
 */
using UnityEngine;
using DG.Tweening;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    [Tooltip("世界坐标or本地坐标")]
    public bool worldSpace;
    public override void PlayForward()
    {
        // World and local moves differ for a child with a moved, rotated or scaled parent, so this
        // flag must match the space of "from" and "to".
        if (worldSpace)
        {
            tweener = cachedTransform.DOMove(to, duration);
        }
        else
        {
            // Like the world move, this starts from the current position; "from" is used only by
            // ResetToBeginning.
            tweener = cachedTransform.DOLocalMove(to, duration);
        }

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
        // Uses the same flag as PlayForward, so the reset lands in the space the tween moves in.
        if (worldSpace)
        {
            cachedTransform.position = from;
        }
        else
        {
            cachedTransform.localPosition = from;
        }
    }

}
