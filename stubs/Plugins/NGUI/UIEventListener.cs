// Stand-in for NGUI 3's UIEventListener: passes a click on its object to the onClick delegate.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    // Reached by SendMessage("OnClick"), as NGUI's UICamera delivers clicks.
    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    // The object's listener, added when it has none.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
