using UnityEngine;
using DG.Tweening;

/// <summary>
/// Relative moves and turns through DOTween. ease: 0 linear, 1 bounce at the end (button pushes),
/// 2 easing out. local: in the parent's space rather than the world's.
/// </summary>
public class Tweener : MonoBehaviour
{
    public static Tweener Ins;

    static readonly Ease[] eases = { Ease.Linear, Ease.OutBounce, Ease.OutQuad };

    private void Awake()
    {
        Ins = this;
    }

    public void OneWay(Transform target, Vector3 offset, float time, int ease = 0, bool local = false)
    {
        (local ? target.DOLocalMove(offset, time) : target.DOMove(offset, time)).SetRelative().SetEase(eases[ease]);
    }

    public void RotationRel(Transform target, Vector3 angles, float time, bool local, int ease)
    {
        (local ? target.DOLocalRotate(angles, time) : target.DORotate(angles, time)).SetRelative().SetEase(eases[ease]);
    }
}
