// Replaces NGUI: EventDelegate, the callback lists of buttons, tweens and inputs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps a parameterless callback, given directly or bound on first run from a serialized target
/// and method.
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public bool oneShot = false;

	EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool isValid { get { return mCallback != null || mTarget != null; } }

	/// <summary>A delegate that a view sets holds its target and the name of the target's method.</summary>
	public bool Execute()
	{
		if (mCallback == null && mTarget != null)
			mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, mMethodName);
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback) return mCallback != null && mCallback.Equals(obj);
		EventDelegate other = obj as EventDelegate;
		// Unlike NGUI, which compares target and method name, distinct delegates match here only
		// by equal callbacks.
		if (other != null) return ReferenceEquals(this, other) || (mCallback != null && mCallback.Equals(other.mCallback));
		return false;
	}

	public override int GetHashCode()
	{
		return (mCallback != null) ? mCallback.GetHashCode() : 0;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (System.Exception ex)
				{
					Debug.LogError(ex.ToString());
				}
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.isValid) return true;
		}
		return false;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(callback)) return existing;
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev.oneShot);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null) return;
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(ev)) return;
		}
		// The copy keeps only the callback, unlike NGUI, whose copy also takes the target and
		// method name.
		EventDelegate copy = new EventDelegate(ev.mCallback);
		copy.oneShot = oneShot;
		list.Add(copy);
	}
}
