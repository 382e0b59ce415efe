// Stand-in for DOTween's shortcut extensions (DOMove, DORotate, DOScale, DOFade, DOColor, DOKill ...).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 V(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }
        static float F(float a, float b, float e) { return a + (b - a) * e; }
        static float W(float a) { a %= 360f; return a > 180f ? a - 360f : a < -180f ? a + 360f : a; }
        // Euler tween the short way round on each axis (DOTween's RotateMode.Fast).
        static Vector3 E(Vector3 a, Vector3 b, float e) { return a + new Vector3(W(b.x - a.x), W(b.y - a.y), W(b.z - a.z)) * e; }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration, V);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, V);
        }

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration)
        {
            return DOTween.Make(t, () => t.position.z, z => { Vector3 p = t.position; p.z = z; t.position = p; }, endValue, duration, F);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.Make(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, F);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration, E);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), endValue, duration, E);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return DOTween.Make(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, Quaternion.Slerp);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, V);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOFade(this AudioSource s, float endValue, float duration)
        {
            return DOTween.Make(s, () => s.volume, v => s.volume = v, endValue, duration, F);
        }

        public static Tweener DOColor(this Material m, Color endValue, string property, float duration)
        {
            return DOTween.Make(m, () => m.GetColor(property), c => m.SetColor(property, c), endValue, duration, Color.Lerp);
        }

        public static int DOKill(this Component c, bool complete = false)
        {
            return DOTween.Kill(c, complete);
        }
    }
}
