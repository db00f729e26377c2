// Stand-in for NGUI 3's UIButton: on a click it runs its onClick event list while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Reached by SendMessage("OnClick"), as NGUI's UICamera delivers clicks.
    protected virtual void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
