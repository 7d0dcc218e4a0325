// Replaces NGUI: UIEventListener, which hands an object's UI events to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	/// <summary>
	/// NGUI's listener has many more event delegates; only click and press exist here.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;

	protected void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	protected void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
