// Stand-in for NGUI 3's UIWidget: holds its colour (alpha included), depth and size; draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    Color mColor = Color.white;
    int mDepth = 0;
    int mWidth = 100;
    int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    // Alpha lives in the colour, as in NGUI.
    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    // Sizes a widget to its art; there is no art here, so nothing changes.
    public virtual void MakePixelPerfect()
    {
    }
}
