// Stand-in for Unity's engine: GameObject, the holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal int m_scene;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = (Transform)CreateComponent(typeof(Transform));
			m_components.Add(m_transform);
			Player.RegisterGameObject(this);
			if (components != null)
				foreach (Type t in components)
					AddComponent(t);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored as the layer in this stub, unlike Unity, which rejects a value outside
		/// 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when assigned a
		/// tag not defined in its tag list.
		/// </summary>
		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		/// <summary>
		/// In this stub an undefined tag simply compares unequal, while Unity also logs an error
		/// for it.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; (object)t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf)
						return false;
				return !m_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
				return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			bool after = activeInHierarchy;
			if (before != after)
				Player.ActivationChanged(this, after);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			AddByName(go, "MeshFilter");
			AddByName(go, "MeshRenderer");
			switch (type)
			{
			case PrimitiveType.Sphere: AddByName(go, "SphereCollider"); break;
			case PrimitiveType.Capsule: AddByName(go, "CapsuleCollider"); break;
			case PrimitiveType.Cylinder: AddByName(go, "CapsuleCollider"); break;
			case PrimitiveType.Plane: AddByName(go, "MeshCollider"); break;
			case PrimitiveType.Quad: AddByName(go, "MeshCollider"); break;
			default: AddByName(go, "BoxCollider"); break;
			}
			return go;
		}

		/// <summary>
		/// A type name not found in this assembly is skipped silently, so a primitive can lack its
		/// mesh parts or collider, unlike Unity, which always adds them.
		/// </summary>
		static void AddByName(GameObject go, string typeName)
		{
			Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
			if (t != null)
				go.AddComponent(t);
		}

		internal Component CreateComponent(Type type)
		{
			GameObject previous = Component.s_constructingOwner;
			Component.s_constructingOwner = this;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_gameObject = this;
				return c;
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			finally
			{
				Component.s_constructingOwner = previous;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed || componentType == null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
				return null;
			if (typeof(Transform).IsAssignableFrom(componentType))
				return null;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null)
						AddComponent(req);
			}
			Component c = CreateComponent(componentType);
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Player.RegisterBehaviour(mb);
				if (activeInHierarchy)
				{
					mb.CallAwake();
					if (!mb.m_destroyed && mb.enabled && !mb.m_enabledState && activeInHierarchy)
						mb.CallOnEnable();
				}
			}
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Transform)
			{
				Player.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_enabledState)
					mb.CallOnDisable();
				Player.StopCoroutines(mb);
				if (mb.m_awoken)
					mb.CallOnDestroy();
			}
			m_components.Remove(c);
			c.m_destroyed = true;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			Player.DestroyGameObject(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type || c.GetType().FullName == type)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents<T>(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_components)
				if (c is T)
					results.Add((T)(object)c);
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
				{
					into.Add(c);
					if (firstOnly)
						return;
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.m_gameObject.CollectInChildren(type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0)
					return;
			}
		}

		static T[] Cast<T>(List<Component> list)
		{
			T[] a = new T[list.Count];
			for (int i = 0; i < a.Length; i++)
				a[i] = (T)(object)list[i];
			return a;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			return Cast<T>(list);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Player.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			if (m_destroyed || !activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (Messages.HasMethod(mb.GetType(), methodName))
				{
					received = true;
					Messages.CallByName(mb, methodName, value);
				}
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool rooted = name[0] == '/';
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject go in Player.LiveGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				Transform t = go.m_transform;
				int i = parts.Length - 1;
				while (i >= 0 && (object)t != null && t.m_gameObject.name == parts[i])
				{
					t = t.m_parent;
					i--;
				}
				if (i < 0 && (!rooted || (object)t == null))
					return go;
			}
			return null;
		}
	}
}
