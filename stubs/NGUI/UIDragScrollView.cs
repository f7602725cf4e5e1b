// Stand-in for the NGUI widget library: UIDragScrollView, which names the scroll view that dragging this object would move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
