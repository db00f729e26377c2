// Stand-in for NGUI 3's UITexture: holds its texture, draws nothing.
using UnityEngine;

public class UITexture : UIWidget
{
    Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
