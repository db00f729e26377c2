using UnityEngine;

/// <summary>
/// The project's NGUI shortcuts: label text, delayed destroy, finding a child's component, a
/// delayed alpha fade and sprite swaps. Null labels and sprites are ignored.
/// </summary>
public static class NGUIToolsEx
{
    #region Label
    public static void SetLabelText(this UILabel label, string text)
    {
        if (label == null)
            return;

        label.text = text;
    }

    public static void SetLabelText(this UILabel label, int value)
    {
        SetLabelText(label, value.ToString());
    }

    public static void SetLabelText(this UILabel label, long value)
    {
        SetLabelText(label, value.ToString());
    }
    #endregion

    #region GameObject
    /// <summary>
    /// Destroys the object after delay seconds.
    /// </summary>
    public static void Destroy(this GameObject go, float delay)
    {
        if (go == null)
            return;

        Object.Destroy(go, delay);
    }

    /// <summary>
    /// The component T of the first child (at any depth) named childName, or null.
    /// </summary>
    public static T GetComponentFromFindChild<T>(this GameObject go, string childName) where T : Component
    {
        if (go == null)
            return null;

        Transform child = CyvaNor.Helper.ObjectUtil.FindChildObject(go.transform, childName);
        if (child == null)
            return null;

        return child.GetComponent<T>();
    }
    #endregion

    #region Tween
    /// <summary>
    /// Fades the widgets on go from one alpha to another over duration, after delay seconds. The
    /// widgets take the start alpha at once, so they stay at it during the delay.
    /// </summary>
    public static TweenAlpha BeginTweenAlpha(GameObject go, float delay, float duration, float from, float to)
    {
        return BeginTweenAlpha(go, delay, duration, from, to, null, null);
    }

    /// <summary>
    /// The same, and at the end callWhenFinished is sent to receiver (with the tween).
    /// </summary>
    public static TweenAlpha BeginTweenAlpha(GameObject go, float delay, float duration, float from, float to, GameObject receiver, string callWhenFinished)
    {
        if (go == null)
            return null;

        TweenAlpha tween = TweenAlpha.Begin(go, duration, to);
        tween.from = from;
        tween.delay = delay;
        tween.eventReceiver = receiver;
        tween.callWhenFinished = callWhenFinished;

        if (duration > 0f)
            tween.value = from;

        return tween;
    }
    #endregion

    #region Sprite
    /// <summary>
    /// Shows spriteName from atlas on sprite; a null atlas keeps the sprite's own.
    /// </summary>
    public static void SetSpriteImage(UISprite sprite, UIAtlas atlas, string spriteName)
    {
        if (sprite == null)
            return;

        if (atlas != null)
            sprite.atlas = atlas;

        sprite.spriteName = spriteName;
    }
    #endregion
}
