// Stand-in for NGUI 3's UIScrollBar: only referenced by the game, never called.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
}
