// Replaces NGUI: UIDragScrollView, which lets dragging this object drag a scroll view (there is
// no dragging input, so it only hands its presses on to the scroll view).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled && gameObject.activeInHierarchy) scrollView.Press(pressed);
	}
}
