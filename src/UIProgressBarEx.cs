using System;
using UnityEngine;

/// <summary>
/// A value bar with a trailing comparison bar behind it (HP left against HP before, or the
/// selected item's stat against the equipped one's). Both bars follow their targets smoothly.
/// </summary>
public class UIProgressBarEx : UIProgressBar
{
    public float        mAmount         = 1f;   // what a full bar stands for
    public float        mCompDalta      = 0f;   // comparison minus value: above 0 is a gain
    public float        mValueLerpPow   = 10f;  // how fast the shown value follows value
    public float        mCompLerpPow    = 2f;   // how fast the shown comparison follows comparison

    public UISprite     valueSprite     = null; // filled to the shown value, when set
    public UISprite     compSprite      = null; // filled to the shown comparison, when set

    [SerializeField]
    float               mComparison     = 0f;

    [NonSerialized] float mShownValue;
    [NonSerialized] float mShownComparison;

    /// <summary>
    /// The comparison bar's end, 0..1.
    /// </summary>
    public float comparison
    {
        get { return mComparison; }
        set { mComparison = Mathf.Clamp01(value); }
    }

    public float compDalta
    {
        get { return mCompDalta; }
        set { mCompDalta = value; }
    }

    void Update()
    {
        mShownValue = Mathf.Lerp(mShownValue, value, Mathf.Clamp01(Time.deltaTime * mValueLerpPow));
        mShownComparison = Mathf.Lerp(mShownComparison, mComparison, Mathf.Clamp01(Time.deltaTime * mCompLerpPow));

        if (valueSprite != null)
            valueSprite.fillAmount = mShownValue;

        if (compSprite != null)
            compSprite.fillAmount = mShownComparison;
    }
}
