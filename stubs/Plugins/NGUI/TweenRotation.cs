// Stand-in for NGUI 3's TweenRotation: turns the object's local rotation from one set of Euler
// angles to another along the shorter way (a spherical blend).
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }

    protected override void SetFromCurrent()
    {
        from = value.eulerAngles;
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
        comp.to = rot.eulerAngles;
        comp.EndAtOnceIfNoDuration();
        return comp;
    }
}
