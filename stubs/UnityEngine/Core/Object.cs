// Stand-in for Unity's engine: UnityEngine.Object, the base of every engine object (name, identity, destroy, null semantics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_nextInstanceID;

		[NonSerialized] int m_instanceID;
		[NonSerialized] string m_name = "";
		[NonSerialized] internal bool m_destroyed;

		public Object()
		{
			m_instanceID = --s_nextInstanceID;
		}

		internal void NewInstanceID()
		{
			m_instanceID = --s_nextInstanceID;
		}

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return m_name;
		}

		internal virtual void SetObjectName(string value)
		{
			m_name = value;
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_instanceID;
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
				return false;
			return CompareBaseObjects(this, o);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNativeObjectAlive(Object o)
		{
			return !o.m_destroyed;
		}

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = (object)lhs == null;
			bool rhsNull = (object)rhs == null;
			if (rhsNull && lhsNull)
				return true;
			if (rhsNull)
				return !IsNativeObjectAlive(lhs);
			if (lhsNull)
				return !IsNativeObjectAlive(rhs);
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return !CompareBaseObjects(exists, null);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_destroyed)
				return;
			Player.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		/// <summary>
		/// The allowDestroyingAssets argument is ignored here, so any object is destroyed at once,
		/// whereas Unity refuses to destroy assets unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if ((object)obj == null || obj.m_destroyed)
				return;
			obj.DestroyNow();
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		/// <summary>
		/// Here a child object or its component moves its whole root into the DontDestroyOnLoad
		/// scene, whereas Unity only accepts root objects and components on them, and warns
		/// otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if ((object)target == null || target.m_destroyed)
				return;
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.m_scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Player.AllObjects(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Player.AllObjects(typeof(T), false))
				list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Player.AllObjects(type, false))
				list.Add(o);
			return list.ToArray();
		}
	}
}
