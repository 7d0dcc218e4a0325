// Stand-in for Unity's engine: the serialized prefab (<path>.prefab) and ScriptableObject (<path>.asset) assets that Resources.Load reads, in a plain JSON form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// A prefab file: { "name", "layer" (default 0), "active" (default true), "components": [ { "type", "fields": { name: value } } ], "children": [ same ] }.
	/// An asset file: { "type", "fields" }. A field of an Object type holds the path of an object of the prefab,
	/// relative to its root ("" for the root itself), and takes that object or its component of the field's type;
	/// a GameObject field may instead hold a prefab of its own (an object), as an asset refers to a prefab.
	/// </summary>
	internal static class ViewFile
	{
		const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static GameObject LoadPrefab(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				return Prefab(doc.RootElement, file);
		}

		static GameObject Prefab(JsonElement e, string where)
		{
			List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
			List<KeyValuePair<GameObject, bool>> built = new List<KeyValuePair<GameObject, bool>>();
			GameObject root = Build(e, null, fields, built);
			foreach (KeyValuePair<Component, JsonElement> pair in fields)
				SetFields(pair.Key, pair.Value, root.transform, where);
			foreach (KeyValuePair<GameObject, bool> go in built)
				go.Key.m_activeSelf = go.Value;
			return root;
		}

		public static ScriptableObject LoadAsset(string file, Type wanted)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				Type type = FindType(doc.RootElement.GetProperty("type").GetString(), file);
				if (!wanted.IsAssignableFrom(type))
					return null;
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
				so.name = Path.GetFileNameWithoutExtension(file);
				JsonElement values;
				if (doc.RootElement.TryGetProperty("fields", out values))
					SetFields(so, values, null, file);
				so.OnCreated();
				return so;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields, List<KeyValuePair<GameObject, bool>> built)
		{
			GameObject go = new GameObject(e.GetProperty("name").GetString());
			go.m_activeSelf = false;
			JsonElement value;
			built.Add(new KeyValuePair<GameObject, bool>(go, !e.TryGetProperty("active", out value) || value.GetBoolean()));
			if (e.TryGetProperty("layer", out value))
				go.layer = value.GetInt32();
			Player.ForgetAsset(go);
			if ((object)parent != null)
				go.m_transform.SetParent(parent, false);
			if (e.TryGetProperty("components", out value))
			{
				foreach (JsonElement c in value.EnumerateArray())
				{
					Type type = FindType(c.GetProperty("type").GetString(), go.name);
					if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
						throw new InvalidDataException(type.FullName + " is not a component type (in " + go.name + ")");
					Component component = go.m_transform;
					if (!typeof(Transform).IsAssignableFrom(type))
					{
						component = go.CreateComponent(type);
						go.m_components.Add(component);
					}
					JsonElement values;
					if (c.TryGetProperty("fields", out values))
						fields.Add(new KeyValuePair<Component, JsonElement>(component, values));
				}
			}
			if (e.TryGetProperty("children", out value))
				foreach (JsonElement child in value.EnumerateArray())
					Build(child, go.m_transform, fields, built);
			return go;
		}

		static Type FindType(string name, string where)
		{
			Type found = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = assembly.GetType(name, false);
				if (t == null)
					continue;
				if (found != null && found != t)
					throw new InvalidDataException("The type " + name + " is ambiguous (in " + where + ")");
				found = t;
			}
			if (found == null)
				throw new InvalidDataException("The type " + name + " is not loaded (in " + where + ")");
			return found;
		}

		static void SetFields(object target, JsonElement values, Transform root, string where)
		{
			foreach (JsonProperty p in values.EnumerateObject())
			{
				FieldInfo f = FindField(target.GetType(), p.Name);
				if (f == null)
					throw new InvalidDataException(target.GetType().FullName + " has no field " + p.Name + " (in " + where + ")");
				f.SetValue(target, Convert(p.Value, f.FieldType, root, where));
			}
		}

		/// <summary>
		/// Any instance field found by name is set, public or private, readonly or marked
		/// NonSerialized, up the base classes. Unity's serializer writes only public or
		/// [SerializeField] fields.
		/// </summary>
		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, FieldFlags);
				if (f != null)
					return f;
			}
			return null;
		}

		static object Convert(JsonElement e, Type type, Transform root, string where)
		{
			// A JSON null leaves the field null. Unity's serializer never keeps null in a field of
			// a plain serializable class; it makes an empty instance there instead.
			if (e.ValueKind == JsonValueKind.Null)
				return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type) && e.ValueKind == JsonValueKind.Object)
			{
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
				SetFields(so, e, root, where);
				so.OnCreated();
				return so;
			}
			if ((type == typeof(RuntimeAnimatorController) || type == typeof(AnimationClip) || type == typeof(Material)) && e.ValueKind == JsonValueKind.Object)
			{
				Object inline = (Object)Activator.CreateInstance(type, true);
				SetFields(inline, e, root, where);
				return inline;
			}
			if (type == typeof(GameObject) && e.ValueKind == JsonValueKind.Object)
				return Prefab(e, where);
			if (typeof(Object).IsAssignableFrom(type))
				return Reference(e.GetString(), type, root, where);
			if (type == typeof(string))
				return e.GetString();
			if (type == typeof(bool))
				return e.GetBoolean();
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive)
				return System.Convert.ChangeType(e.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray())
					array.SetValue(Convert(item, type.GetElementType(), root, where), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(Convert(item, type.GetGenericArguments()[0], root, where));
				return list;
			}
			// As Unity's serializer, a class without a constructor of no arguments is made without one.
			object value = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			SetFields(value, e, root, where);
			return value;
		}

		static Object Reference(string path, Type type, Transform root, string where)
		{
			// An asset loaded by LoadAsset has no root here, so any path in its fields throws.
			// Unity lets an asset's fields refer to other assets.
			Transform t = (object)root == null ? null : path.Length == 0 ? root : root.Find(path);
			if ((object)t == null)
				throw new InvalidDataException("No object at \"" + path + "\" (in " + where + ")");
			if (type.IsAssignableFrom(typeof(GameObject)))
				return t.m_gameObject;
			Component c = t.m_gameObject.GetComponent(type);
			if ((object)c == null)
				throw new InvalidDataException("The object at \"" + path + "\" has no " + type.Name + " (in " + where + ")");
			return c;
		}
	}

	public static partial class Player
	{
		internal static void ForgetAsset(GameObject go)
		{
			s_gameObjects.Remove(go);
			s_roots.Remove(go.m_transform);
			go.m_scene = 0;
		}
	}
}
