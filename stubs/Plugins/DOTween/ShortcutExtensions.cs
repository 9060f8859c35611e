// Stands in for DOTween (DG.Tweening, a Unity store asset): the DO... shortcuts the scripts call on
// transforms, UI graphics, lights and cameras. A relative tween adds its value to the start value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Add(Vector3 a, Vector3 v, bool rel) { return rel ? a + v : v; }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Tween.Run(t, duration, () => t.position, v => t.position = v, (a, rel) => Add(a, endValue, rel), Vector3.Lerp);
        }

        /// <summary>Tweens the world y only; x and z stay free.</summary>
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Tween.Run(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z),
                (a, rel) => rel ? a + endValue : endValue, Mathf.Lerp);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Tween.Run(t, duration, () => t.localPosition, v => t.localPosition = v, (a, rel) => Add(a, endValue, rel), Vector3.Lerp);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, true, endValue, duration, mode);
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return Tween.Run(t, duration, () => t.rotation, q => t.rotation = q, (a, rel) => rel ? a * endValue : endValue, Quaternion.Slerp);
        }

        /// <summary>LocalAxisAdd turns by the angles about the local axes, added over time (always
        /// relative); the other modes go the shortest way to Euler(angles), or to start * Euler(angles)
        /// when relative.</summary>
        static Tweener Rotate(Transform t, bool local, Vector3 angles, float duration, RotateMode mode)
        {
            Quaternion turn = Quaternion.Euler(angles);
            if (mode == RotateMode.LocalAxisAdd)
                return Tween.Run(t, duration, () => local ? t.localRotation : t.rotation, q => Set(t, local, q),
                    (a, rel) => a * turn, (a, b, e) => a * Quaternion.Euler(angles * e));
            return Tween.Run(t, duration, () => local ? t.localRotation : t.rotation, q => Set(t, local, q),
                (a, rel) => rel ? a * turn : turn, Quaternion.Slerp);
        }

        static void Set(Transform t, bool local, Quaternion q)
        {
            if (local) t.localRotation = q;
            else t.rotation = q;
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return Tween.Run(g, duration, () => g.color, c => g.color = c, (a, rel) => rel ? a + endValue : endValue, Color.Lerp);
        }

        public static Tweener DOIntensity(this Light l, float endValue, float duration)
        {
            return Tween.Run(l, duration, () => l.intensity, v => l.intensity = v, (a, rel) => rel ? a + endValue : endValue, Mathf.Lerp);
        }

        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        {
            return Tween.Run(c, duration, () => c.fieldOfView, v => c.fieldOfView = v, (a, rel) => rel ? a + endValue : endValue, Mathf.Lerp);
        }
    }
}
