// Stand-in for NGUI 3's UIImageButton: a button that shows its normal or disabled sprite on its
// target; the enabled state lives on its collider, as in NGUI.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    public bool isEnabled
    {
        get
        {
            Collider col = collider;
            return col != null ? col.enabled : enabled;
        }
        set
        {
            Collider col = collider;
            if (col != null)
            {
                if (col.enabled == value)
                {
                    return;
                }
                col.enabled = value;
            }
            else
            {
                if (enabled == value)
                {
                    return;
                }
                enabled = value;
            }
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
