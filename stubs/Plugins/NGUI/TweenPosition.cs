// Stand-in for NGUI 3's TweenPosition: tweens the object's local position.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }

    protected override void SetFromCurrent()
    {
        from = transform.localPosition;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.to = pos;
        comp.EndAtOnceIfNoDuration();
        return comp;
    }
}
