// Replaces NGUI: UICamera, the UI event system. There is no input, so nothing is ever touched or
// hovered; events reach objects only through Notify.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject pressed;
	}

	public delegate void VoidDelegate(GameObject go);

	public static GameObject fallThrough;
	public static GameObject hoveredObject;
	public static MouseOrTouch currentTouch = null;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static VoidDelegate onClick;

	public LayerMask eventReceiverMask = -1;

	static MouseOrTouch[] mMouse = new MouseOrTouch[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

	public static MouseOrTouch GetMouse(int button)
	{
		return mMouse[button];
	}

	public static MouseOrTouch GetTouch(int id)
	{
		if (id < 0) return GetMouse(-id - 1);
		MouseOrTouch touch;
		if (!mTouches.TryGetValue(id, out touch))
		{
			touch = new MouseOrTouch();
			mTouches.Add(id, touch);
		}
		return touch;
	}

	/// <summary>Touches and mouse buttons currently held on an object.</summary>
	public static int CountInputSources()
	{
		int count = 0;
		foreach (MouseOrTouch touch in mTouches.Values)
		{
			if (touch.pressed != null) ++count;
		}
		foreach (MouseOrTouch mouse in mMouse)
		{
			if (mouse.pressed != null) ++count;
		}
		return count;
	}

	/// <summary>Nothing is rendered to hit, so no object lies under any screen position.</summary>
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		return false;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
