// Stand-in for NGUI 3's TweenWidth: tweens the width of the widget on its object.
using UnityEngine;

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        // Without a widget this stub does nothing, where NGUI's TweenWidth would throw.
        if (widget != null)
        {
            widget.width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
        }
    }

    protected override void SetFromCurrent()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            from = widget.width;
        }
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth comp = UITweener.Begin<TweenWidth>(widget.gameObject, duration);
        comp.to = width;
        comp.EndAtOnceIfNoDuration();
        return comp;
    }
}
