// Stand-in for NGUI 3's TweenScale: tweens the object's local scale.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }

    protected override void SetFromCurrent()
    {
        from = transform.localScale;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
        comp.to = scale;
        comp.EndAtOnceIfNoDuration();
        return comp;
    }
}
