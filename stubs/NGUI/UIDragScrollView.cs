// Replaces NGUI: UIDragScrollView, which lets dragging this object drag a scroll view (there is
// no input, so it only names the scroll view).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
