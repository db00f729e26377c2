// Stand-in for NGUI 3's UISprite: holds its atlas, sprite name and fill amount, draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
    UIAtlas mAtlas;
    string mSpriteName = "";
    float mFillAmount = 1f;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    // Kept within 0..1, as NGUI does.
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
