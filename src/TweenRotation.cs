/*
 * Rotates the transform with DOTween toward the Euler angles "to", using rotateMode and the
 * UITweener ease, loop, time-scale, delay and finish settings. ResetToBeginning kills the running
 * tween and sets the rotation from "from".
 */
using UnityEngine;
using DG.Tweening;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public RotateMode rotateMode;
    public bool isRelative;
    public override void PlayForward()
    {
        // rotateMode is passed to DOTween to choose how angles reach "to", such as by the shortest
        // path or beyond 360 degrees.
        tweener = cachedTransform.DORotate(to, duration, rotateMode);
        tweener.SetEase(animationCurve);
        tweener.SetLoops(loops, loopType);
        // When isRelative is set, DOTween treats "to" as an offset added to the starting rotation
        // rather than a target.
        tweener.SetRelative(isRelative);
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
        // Restores the Euler angles to "from", in world space as DORotate turns.
        cachedTransform.rotation = Quaternion.Euler(from);
    }
}
