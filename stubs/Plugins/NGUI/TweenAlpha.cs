// Stand-in for NGUI 3's TweenAlpha: tweens the alpha of the widgets on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // The alpha of the object's first widget (1 without one); setting it sets every widget's.
    public float value
    {
        get
        {
            UIWidget[] widgets = GetComponents<UIWidget>();
            return widgets.Length > 0 ? widgets[0].alpha : 1f;
        }
        set
        {
            UIWidget[] widgets = GetComponents<UIWidget>();
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    protected override void SetFromCurrent()
    {
        from = value;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.to = alpha;
        comp.EndAtOnceIfNoDuration();
        return comp;
    }
}
