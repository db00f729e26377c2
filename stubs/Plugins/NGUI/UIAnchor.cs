// Stand-in for NGUI 3's UIAnchor: holds its offset; there is no screen layout to follow.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}
