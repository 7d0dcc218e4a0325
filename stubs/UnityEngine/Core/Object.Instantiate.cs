// Stand-in for Unity's engine: Object.Instantiate, cloning objects and GameObject hierarchies as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, false, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		static Object Clone(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Cloner cloner = new Cloner();
			GameObject go = original as GameObject;
			if ((object)go == null && original is Component)
				go = ((Component)original).m_gameObject;
			if ((object)go == null)
			{
				Object copy = cloner.CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = cloner.CloneHierarchy(go);
			clone.name = go.name + "(Clone)";
			Transform src = go.m_transform;
			Transform dst = clone.m_transform;
			if ((object)parent != null)
				dst.SetParent(parent, false);
			if (placed)
			{
				dst.position = position;
				dst.rotation = rotation;
				dst.localScale = src.localScale;
			}
			else if ((object)parent == null || worldSpace)
			{
				dst.position = src.position;
				dst.rotation = src.rotation;
				dst.localScale = (object)parent == null ? src.lossyScale : Vector3.Scale(src.lossyScale, Inverse(parent.lossyScale));
			}
			else
			{
				dst.localPosition = src.localPosition;
				dst.localRotation = src.localRotation;
				dst.localScale = src.localScale;
			}
			clone.SetActive(go.m_activeSelf);
			return (Object)cloner.Map(original);
		}

		static Vector3 Inverse(Vector3 v)
		{
			return new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);
		}

		sealed class Cloner
		{
			const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			static readonly Assembly s_engine = typeof(Object).Assembly;
			static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
			static readonly Dictionary<Type, bool> s_plain = new Dictionary<Type, bool>();

			readonly Dictionary<object, object> m_map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			readonly List<KeyValuePair<Component, Component>> m_components = new List<KeyValuePair<Component, Component>>();

			public object Map(object original)
			{
				object clone;
				return m_map.TryGetValue(original, out clone) ? clone : original;
			}

			public GameObject CloneHierarchy(GameObject root)
			{
				GameObject clone = Build(root, null);
				clone.m_activeSelf = false;
				foreach (KeyValuePair<Component, Component> pair in m_components)
					CopyFields(pair.Key, pair.Value);
				return clone;
			}

			GameObject Build(GameObject original, Transform parent)
			{
				GameObject clone = new GameObject(original.name);
				m_map[original] = clone;
				clone.m_activeSelf = original.m_activeSelf;
				clone.layer = original.layer;
				clone.tag = original.tag;
				clone.hideFlags = original.hideFlags;
				m_map[original.m_transform] = clone.m_transform;
				m_components.Add(new KeyValuePair<Component, Component>(original.m_transform, clone.m_transform));
				if ((object)parent != null)
				{
					clone.m_activeSelf = false;
					clone.m_transform.SetParent(parent, false);
					clone.m_activeSelf = original.m_activeSelf;
				}
				foreach (Component c in original.m_components)
				{
					if (c is Transform || c.m_destroyed)
						continue;
					Component copy = clone.CreateComponent(c.GetType());
					clone.m_components.Add(copy);
					MonoBehaviour mb = copy as MonoBehaviour;
					if (mb != null)
						Player.RegisterBehaviour(mb);
					m_map[c] = copy;
					m_components.Add(new KeyValuePair<Component, Component>(c, copy));
				}
				foreach (Transform child in original.m_transform.m_children)
					if (!child.m_gameObject.m_destroyed)
						Build(child.m_gameObject, clone.m_transform);
				return clone;
			}

			public Object CloneAsset(Object original)
			{
				Type type = original.GetType();
				Object copy;
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null)
				{
					copy = (Object)ctor.Invoke(null);
				}
				else
				{
					copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
					copy.NewInstanceID();
					if (copy is ScriptableObject)
						Player.s_scriptableObjects.Add((ScriptableObject)copy);
				}
				m_map[original] = copy;
				CopyFields(original, copy);
				ScriptableObject so = copy as ScriptableObject;
				if (so != null)
				{
					if (so.m_messages == null)
						so.m_messages = Messages.For(type);
					so.OnCreated();
				}
				return copy;
			}

			static bool IsEngine(Type t)
			{
				return t.Assembly == s_engine;
			}

			static FieldInfo[] FieldsOf(Type type)
			{
				lock (s_fields)
				{
					FieldInfo[] result;
					if (s_fields.TryGetValue(type, out result))
						return result;
					List<FieldInfo> list = new List<FieldInfo>();
					for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(FieldFlags))
						{
							if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
								continue;
							if (!IsEngine(t))
							{
								if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))
									continue;
							}
							list.Add(f);
						}
					}
					result = list.ToArray();
					s_fields.Add(type, result);
					return result;
				}
			}

			static bool IsSerializableElement(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
					return true;
				if (t.IsArray || t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
					return false;
				if (IsEngine(t))
					return true;
				if (t.IsGenericType || t.Assembly == typeof(object).Assembly)
					return false;
				return t.IsDefined(typeof(SerializableAttribute), false);
			}

			static bool IsSerializable(Type t)
			{
				if (t.IsArray)
					return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					return IsSerializableElement(t.GetGenericArguments()[0]);
				return IsSerializableElement(t);
			}

			void CopyFields(object from, object to)
			{
				foreach (FieldInfo f in FieldsOf(from.GetType()))
					f.SetValue(to, CopyValue(f.GetValue(from)));
			}

			/// <summary>
			/// Values are copied by their runtime type, and m_map keeps a reference shared by
			/// several fields shared in the clone, unlike Unity's serializer, which copies a
			/// serializable class by the field's declared type and gives each field its own
			/// instance.
			/// </summary>
			object CopyValue(object value)
			{
				// A null field stays null in this stub, while Unity's serializer gives a null
				// serializable-class, array or List field a new empty value.
				if (value == null)
					return null;
				Type t = value.GetType();
				if (value is string || value is Type || value is Delegate || IsPlainValue(t))
					return value;
				Object o = value as Object;
				if ((object)o != null)
					return Map(o);
				object done;
				if (!t.IsValueType && m_map.TryGetValue(value, out done))
					return done;
				Array array = value as Array;
				if (array != null)
				{
					if (array.Rank != 1)
						return value;
					if (IsPlainValue(t.GetElementType()))
					{
						Array plain = (Array)array.Clone();
						m_map[value] = plain;
						return plain;
					}
					Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
					m_map[value] = copy;
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(CopyValue(array.GetValue(i)), i);
					return copy;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList copy = (IList)Activator.CreateInstance(t);
					m_map[value] = copy;
					foreach (object item in (IList)value)
						copy.Add(CopyValue(item));
					return copy;
				}
				if (t.IsGenericType && value is IDictionary && t.Assembly == typeof(object).Assembly)
				{
					IDictionary copy = (IDictionary)Activator.CreateInstance(t);
					m_map[value] = copy;
					foreach (DictionaryEntry e in (IDictionary)value)
						copy[CopyValue(e.Key)] = CopyValue(e.Value);
					return copy;
				}
				if (t.Assembly == typeof(object).Assembly || t.IsPointer)
					return value;
				if (!IsEngine(t) && !t.IsDefined(typeof(SerializableAttribute), false))
					return value;
				object clone = value;
				if (!t.IsValueType)
				{
					ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (ctor != null)
					{
						clone = ctor.Invoke(null);
					}
					else
					{
						clone = RuntimeHelpers.GetUninitializedObject(t);
						foreach (FieldInfo f in AllFields(t))
							f.SetValue(clone, f.GetValue(value));
					}
					m_map[value] = clone;
				}
				CopyFields(value, clone);
				return clone;
			}

			static bool IsPlainValue(Type t)
			{
				if (t.IsPrimitive || t.IsEnum)
					return true;
				if (!t.IsValueType)
					return false;
				lock (s_plain)
				{
					bool plain;
					if (s_plain.TryGetValue(t, out plain))
						return plain;
					s_plain[t] = false;
					plain = true;
					foreach (FieldInfo f in AllFields(t))
						if (f.FieldType != t && !IsPlainValue(f.FieldType))
							plain = false;
					s_plain[t] = plain;
					return plain;
				}
			}

			static IEnumerable<FieldInfo> AllFields(Type type)
			{
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(FieldFlags))
						if (!f.IsLiteral)
							yield return f;
			}
		}
	}
}
