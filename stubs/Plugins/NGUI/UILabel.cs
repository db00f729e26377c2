// Stand-in for NGUI 3's UILabel: holds its text, draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
