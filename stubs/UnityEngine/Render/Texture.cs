// Stand-in for Unity's engine: Texture, Texture2D, RenderTexture and RenderTextureFormat (sizes kept, no pixels drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }

		public int height { get; internal set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public void Release()
		{
		}
	}
}
