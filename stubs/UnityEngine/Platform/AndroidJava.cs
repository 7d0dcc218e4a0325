// Stand-in for Unity's engine: the Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable); no Java runs, a call
// asked for a Java object hands back a new AndroidJavaObject and any other call its type's default. No other app is installed:
// the package manager finds no launch intent for a package.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(m_className + "." + methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(m_className + "." + methodName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Result<FieldType>(m_className + "." + fieldName);
		}

		public void Dispose()
		{
		}

		static T Result<T>(string source)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && !source.EndsWith(".getLaunchIntentForPackage"))
				return (T)(object)new AndroidJavaObject(source);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
