// Stand-in for Unity's engine: finds script messages (Awake, Update, ...) by name on any access level.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, Messages> s_tables = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_byName = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly object s_lock = new object();

		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;

		public static Messages For(Type type)
		{
			lock (s_lock)
			{
				Messages m;
				if (!s_tables.TryGetValue(type, out m))
				{
					m = new Messages();
					m.Awake = Find(type, "Awake");
					m.OnEnable = Find(type, "OnEnable");
					m.Start = Find(type, "Start");
					m.Update = Find(type, "Update");
					m.LateUpdate = Find(type, "LateUpdate");
					m.FixedUpdate = Find(type, "FixedUpdate");
					m.OnDisable = Find(type, "OnDisable");
					m.OnDestroy = Find(type, "OnDestroy");
					m.OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
					m.OnApplicationQuit = Find(type, "OnApplicationQuit");
					s_tables.Add(type, m);
				}
				return m;
			}
		}

		static bool IsScriptType(Type t)
		{
			return t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object);
		}

		static MethodInfo Find(Type type, string name, params Type[] parameters)
		{
			for (Type t = type; IsScriptType(t); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Flags, null, parameters, null);
				if (m != null && !m.IsGenericMethodDefinition)
					return m;
			}
			return null;
		}

		static MethodInfo[] AllNamed(Type type, string name)
		{
			lock (s_lock)
			{
				MethodInfo[] result;
				if (!s_byName.TryGetValue((type, name), out result))
				{
					List<MethodInfo> list = new List<MethodInfo>();
					for (Type t = type; IsScriptType(t); t = t.BaseType)
						foreach (MethodInfo m in t.GetMethods(Flags))
							if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
								list.Add(m);
					result = list.ToArray();
					s_byName.Add((type, name), result);
				}
				return result;
			}
		}

		public static bool HasMethod(Type type, string name)
		{
			return AllNamed(type, name).Length > 0;
		}

		public static object Call(object target, MethodInfo method, object[] args)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Player.LogException(e);
				return null;
			}
		}

		public static object CallByName(object target, string name, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in AllNamed(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (none == null)
						none = m;
				}
				else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
				{
					one = m;
				}
			}
			if (value != null && one != null || none == null && one != null)
			{
				Type pt = one.GetParameters()[0].ParameterType;
				object arg = value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null);
				return Call(target, one, new object[] { arg });
			}
			return Call(target, none, null);
		}
	}
}
