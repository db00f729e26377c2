// Stand-in for NGUI 3's UICamera: no pointer hovers a widget here (clicks come from the device by
// SendMessage("OnClick")), so the hovered object stays null.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject = null;

    public static bool IsHighlighted(GameObject go)
    {
        return go != null && hoveredObject == go;
    }
}
