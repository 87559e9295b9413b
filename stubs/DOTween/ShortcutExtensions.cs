// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: Transform tweens, plain C# over the stand-in engine.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3> V3(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(get, set, end, duration,
                (a, b) => a + b, (s, e, r) => e - s, (s, c, k) => s + c * k), target);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        /// <summary>
        /// Rotates to the world Euler angles endValue. Fast takes the shortest way (at most 180 degrees
        /// an axis), FastBeyond360 turns by the full difference.
        /// </summary>
        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // Unlike DOTween, where mode defaults to RotateMode.Fast and a Quaternion tweener is
            // returned, here mode is required and a TweenerCore<Vector3> is returned.
            return DOTween.Add(new TweenerCore<Vector3>(
                () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration,
                (a, b) => a + b,
                (s, e, relative) =>
                {
                    Vector3 c = e - s;
                    if (mode == RotateMode.Fast && !relative)
                        c = new Vector3(Shortest(e.x, s.x), Shortest(e.y, s.y), Shortest(e.z, s.z));
                    return c;
                },
                (s, c, k) => s + c * k), target);
        }

        static float Shortest(float end, float start)
        {
            float d = (end % 360f) - start;
            while (d > 180f) d -= 360f;
            while (d < -180f) d += 360f;
            return d;
        }
    }
}
