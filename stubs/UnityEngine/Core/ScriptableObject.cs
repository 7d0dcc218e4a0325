// Stand-in for Unity's engine: ScriptableObject, a script-defined data object outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		[NonSerialized] internal Messages m_messages;

		public ScriptableObject()
		{
			m_messages = Messages.For(GetType());
			Player.s_scriptableObjects.Add(this);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			// Here an abstract type, or one not derived from ScriptableObject, throws. Unity logs
			// an error and returns null instead.
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.OnCreated();
			return so;
		}

		internal void OnCreated()
		{
			Messages.Call(this, m_messages.Awake, null);
			Messages.Call(this, m_messages.OnEnable, null);
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			Messages.Call(this, m_messages.OnDisable, null);
			Messages.Call(this, m_messages.OnDestroy, null);
			m_destroyed = true;
			Player.s_scriptableObjects.Remove(this);
		}
	}
}
