// Stand-in for Unity's engine: Material (shader and property values kept; copies copy them).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		const string MainTex = "_MainTex";
		const string MainColor = "_Color";

		Shader m_Shader;
		int m_RenderQueue = -1;
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();

		Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
			m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public int renderQueue
		{
			// When unset this gives a fixed 2000, whereas Unity then reports the render queue of
			// the material's shader.
			get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; }
			set { m_RenderQueue = value; }
		}

		public Color color
		{
			get { return GetColor(MainColor); }
			set { SetColor(MainColor, value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture(MainTex); }
			set { SetTexture(MainTex, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MainTex); }
			set { SetTextureOffset(MainTex, value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale(MainTex); }
			set { SetTextureScale(MainTex, value); }
		}

		public bool HasProperty(string propertyName)
		{
			// This is true only for a property that has been given a value here, whereas Unity
			// answers from the shader's properties, including ones never set.
			return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName)
				|| m_TextureOffsets.ContainsKey(propertyName) || m_TextureScales.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : default(Color);
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_Textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			m_TextureOffsets[propertyName] = offset;
		}

		Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_TextureOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			m_TextureScales[propertyName] = scale;
		}

		Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return m_TextureScales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}
	}
}
