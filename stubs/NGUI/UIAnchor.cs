// Replaces NGUI: UIAnchor, which pins an object to a side of the screen or of a container.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public GameObject container = null;
	public Side side = Side.Center;
}
