// Stand-in for Unity's engine: Shader (found by name, property ids, global values kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_PropertyIDs = new Dictionary<string, int>();
		static readonly Dictionary<string, Vector4> s_GlobalVectors = new Dictionary<string, Vector4>();

		Shader(string shaderName)
		{
			name = shaderName;
		}

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			// Any unknown name gets a new shader, unlike Unity, whose Shader.Find gives null for
			// one not found.
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static void SetGlobalVector(string propertyName, Vector4 vec)
		{
			s_GlobalVectors[propertyName] = vec;
		}
	}
}
