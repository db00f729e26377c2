// Stand-in for NGUI 3's UIDragScrollView: holds the scroll view a drag on it would move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
