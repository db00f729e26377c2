// Stand-in for NGUI 3's UIImageButton: a button that shows its normal or disabled sprite on its
// target; the enabled state is its UIButtonColor's.
using UnityEngine;

public class UIImageButton : UIButtonColor
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    // The collider holds the state (UIButtonColor); a change swaps the sprite.
    public override bool isEnabled
    {
        get { return base.isEnabled; }
        set
        {
            if (base.isEnabled == value)
            {
                return;
            }
            base.isEnabled = value;
            UpdateImage();
        }
    }

    protected virtual void OnEnable()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
        UpdateImage();
    }

    void UpdateImage()
    {
        if (target == null)
        {
            return;
        }

        // An empty state name leaves the sprite as it is.
        string sprite = isEnabled ? normalSprite : disabledSprite;
        if (!string.IsNullOrEmpty(sprite))
        {
            target.spriteName = sprite;
        }
    }
}
