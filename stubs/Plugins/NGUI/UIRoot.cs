// Stand-in for NGUI 3's UIRoot: marks the top object of a UI; nothing to scale here.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
