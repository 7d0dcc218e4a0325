// Replaces NGUI: NGUITools, the hierarchy helpers.
using UnityEngine;

public static class NGUITools
{
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}

	public static T[] FindActive<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>();
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		// This stub only sets the object's own flag; NGUI's SetActive, when activating, also sets
		// up the widgets beneath it.
		if (go != null) go.SetActive(state);
	}

	public static void DestroyChildren(Transform t)
	{
		bool isPlaying = Application.isPlaying;
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			if (isPlaying)
			{
				child.parent = null;
				Object.Destroy(child.gameObject);
			}
			else Object.DestroyImmediate(child.gameObject);
		}
	}
}
