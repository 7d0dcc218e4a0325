// Stand-in for Unity's engine: Component, the base of everything attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_constructingOwner;

		[NonSerialized] internal GameObject m_gameObject;

		public Component()
		{
			m_gameObject = s_constructingOwner;
		}

		internal override string GetObjectName()
		{
			return (object)m_gameObject != null ? m_gameObject.name : base.GetObjectName();
		}

		internal override void SetObjectName(string value)
		{
			if ((object)m_gameObject != null)
				m_gameObject.name = value;
			else
				base.SetObjectName(value);
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public bool CompareTag(string tag)
		{
			return m_gameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			if ((object)m_gameObject != null)
				m_gameObject.RemoveComponent(this);
			else
				m_destroyed = true;
		}
	}
}
