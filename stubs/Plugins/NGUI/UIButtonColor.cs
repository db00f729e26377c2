// Stand-in for NGUI 3's UIButtonColor: a button whose enabled state lives on its collider, as in
// NGUI (a disabled collider takes no clicks); without a collider it is the component's own state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public virtual bool isEnabled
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
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
        }
    }
}
