// Stand-in for NGUI 3's UIScrollView: nothing scrolls here, so its position is always the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    // Called when a drag ends; there is no dragging here.
    public OnDragNotification onDragFinished;

    // Moves the content back to its start; it never left it.
    public void ResetPosition()
    {
    }
}
