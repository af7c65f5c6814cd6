// Stand-in for DOTween's shortcut extension methods (DG.Tweening): the DO* calls the game makes on
// Transform, Image, Text and Material. Moves, rotations, scales, fades and colours ease out
// (DOTween's default OutQuad); shakes and punches wobble around the start and end exactly on it.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Ease(float t) { return 1f - (1f - t) * (1f - t); }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        private static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = 1f;
            if (dot < 0) { dot = -dot; sign = -1f; }
            double wa, wb;
            if (dot > 0.9995) { wa = 1 - t; wb = t; }
            else
            {
                double th = Math.Acos(dot), s = Math.Sin(th);
                wa = Math.Sin((1 - t) * th) / s;
                wb = Math.Sin(t * th) / s;
            }
            wb *= sign;
            var q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
                (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        private static Tween Make(object target, float duration, Action begin, Action<float> apply)
        {
            return DOTween.Add(new Tween(target, duration, begin, apply));
        }

        private static Tween MoveLocal(Transform t, float duration, Func<Vector3, Vector3> end)
        {
            Vector3 from = default, to = default;
            return Make(t, duration, () => { from = t.localPosition; to = end(from); },
                k => t.localPosition = Lerp(from, to, Ease(k)));
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, while in DOTween true rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping)
        {
            return MoveLocal(target, duration, p => endValue);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return MoveLocal(target, duration, p => new Vector3(p.x, endValue, p.z));
        }

        /// <summary>
        /// Here too snapping is ignored, unlike DOTween, where true rounds the tweened values to
        /// whole numbers.
        /// </summary>
        public static Tween DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping)
        {
            return MoveLocal(target, duration, p => new Vector3(p.x, p.y, endValue));
        }

        public static Tween DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion from = default;
            return Make(target, duration, () => from = target.localRotation,
                k => target.localRotation = k >= 1f ? endValue : Slerp(from, endValue, Ease(k)));
        }

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return target.DOLocalRotateQuaternion(Quaternion.Euler(endValue.x, endValue.y, endValue.z), duration);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default, to = new Vector3(endValue, endValue, endValue);
            return Make(target, duration, () => from = target.localScale,
                k => target.localScale = Lerp(from, to, Ease(k)));
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.color.a, k =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * Ease(k);
                target.color = c;
            });
        }

        public static Tween DOFade(this Text target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.color.a, k =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * Ease(k);
                target.color = c;
            });
        }

        public static Tween DOColor(this Material target, Color endValue, string property, float duration)
        {
            Color from = default;
            return Make(target, duration, () => from = target.GetColor(property),
                k => target.SetColor(property, Lerp(from, endValue, Ease(k))));
        }

        // Random offsets, vibrato of them a second, inside +-strength per axis (shrinking to 0),
        // joined by straight lines, the last one back at the start.
        private static Func<float, Vector3> ShakePath(float duration, Vector3 strength, int vibrato)
        {
            var rnd = new System.Random();
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var pts = new Vector3[n + 1];
            pts[0] = pts[n] = new Vector3(0f, 0f, 0f);
            for (int i = 1; i < n; i++)
            {
                float f = 1f - (float)i / n;
                pts[i] = new Vector3(strength.x * f * (float)(rnd.NextDouble() * 2 - 1),
                    strength.y * f * (float)(rnd.NextDouble() * 2 - 1), strength.z * f * (float)(rnd.NextDouble() * 2 - 1));
            }
            return k =>
            {
                float p = Math.Min(k, 1f) * n;
                int i = Math.Min((int)p, n - 1);
                return Lerp(pts[i], pts[i + 1], p - i);
            };
        }

        private static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        // The game always passes fadeOut = true.
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            // Here randomness and snapping are ignored, and the shake always shrinks to nothing as
            // if fadeOut were true; DOTween uses randomness to vary each shake's direction and
            // fadeOut to decide whether the shake dies out.
            var path = ShakePath(duration, new Vector3(strength, strength, strength), vibrato);
            Vector3 from = default;
            return Make(target, duration, () => from = target.localPosition,
                k => target.localPosition = k >= 1f ? from : Add(from, path(k)));
        }

        public static Tween DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato, float randomness)
        {
            // Here randomness is ignored and the shake always dies out; DOTween uses randomness to
            // vary each shake's direction.
            var path = ShakePath(duration, strength, vibrato);
            Vector3 from = default;
            return Make(target, duration, () => from = target.localScale,
                k => target.localScale = k >= 1f ? from : Add(from, path(k)));
        }

        // Swings towards start + punch and back, vibrato swings each way, dying out; elasticity
        // scales the swings past the start.
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 from = default;
            return Make(target, duration, () => from = target.localScale, k =>
            {
                if (k >= 1f) { target.localScale = from; return; }
                float s = (float)Math.Sin(Math.PI * k * (2 * vibrato + 1)) * (1f - k);
                if (s < 0f) s *= elasticity;
                target.localScale = Add(from, new Vector3(punch.x * s, punch.y * s, punch.z * s));
            });
        }
    }
}
