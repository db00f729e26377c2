// Stand-in for NGUI 3's UIButtonScale: only referenced by the game; there is no hover or press.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
