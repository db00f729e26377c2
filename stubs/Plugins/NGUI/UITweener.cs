// Stand-in for NGUI 3's UITweener: moves a value from `from` to `to` over frames by
// Time.deltaTime once enabled (after `delay`), through `method` and `animationCurve`, in the
// chosen style; a Once tween that reaches its end disables itself and calls its finish callbacks
// (onFinished, and eventReceiver.callWhenFinished as in NGUI 2).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float delay = 0f;
    public float duration = 1f;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // NGUI 2 style finish callback: SendMessage(callWhenFinished, this) on eventReceiver.
    public GameObject eventReceiver;
    public string callWhenFinished;

    // Run state: a copy starts afresh.
    [NonSerialized] bool mStarted;
    [NonSerialized] float mStartTime;
    [NonSerialized] float mFactor;
    [NonSerialized] bool mReverse;

    // How far the tween is, 0 (from) to 1 (to).
    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    public void PlayForward()
    {
        mReverse = false;
        enabled = true;
    }

    public void PlayReverse()
    {
        mReverse = true;
        enabled = true;
    }

    // Turns the tween back the way it came (forward when it is at the start) and enables it.
    public void Toggle()
    {
        if (mFactor > 0f)
        {
            mReverse = !mReverse;
        }
        else
        {
            mReverse = false;
        }
        enabled = true;
    }

    protected virtual void Update()
    {
        float time = Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
        {
            return;
        }

        float step = duration > 0f ? Time.deltaTime / duration : 1000f;
        mFactor += mReverse ? -step : step;

        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
            else if (mFactor < 0f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mReverse = true;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mReverse = false;
            }
        }

        if (style == Style.Once && (duration <= 0f || (!mReverse && mFactor >= 1f) || (mReverse && mFactor <= 0f)))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    void Finish()
    {
        EventDelegate.Execute(onFinished);

        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
        {
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Applies the tween at factor (0..1) through the method and the curve.
    void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }

        if (animationCurve != null)
        {
            val = animationCurve.Evaluate(val);
        }
        OnUpdate(val, isFinished);
    }

    // Sets the tweened value for the curve's value (0 = from, 1 = to).
    protected abstract void OnUpdate(float factor, bool isFinished);

    // Takes the tweened thing's current value as `from`.
    protected abstract void SetFromCurrent();

    // Gets or adds the tween, takes the current value as `from` and restarts it for duration.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }

        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mReverse = false;
        comp.duration = duration;
        comp.delay = 0f;
        comp.style = Style.Once;
        comp.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.SetFromCurrent();
        comp.enabled = true;
        return comp;
    }

    // For the typed Begin methods: with no duration the end value is set at once and the tween
    // stays off, as in NGUI.
    protected void EndAtOnceIfNoDuration()
    {
        if (duration <= 0f)
        {
            Sample(1f, true);
            enabled = false;
        }
    }
}
