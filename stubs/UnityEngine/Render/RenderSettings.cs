// Stand-in for Unity's engine: RenderSettings and FogMode (scene lighting and fog values kept).
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	/// <summary>
	/// Values are only stored; unlike Unity, they change nothing about how a scene renders.
	/// </summary>
	public sealed class RenderSettings : Object
	{
		RenderSettings()
		{
		}

		public static bool fog { get; set; }

		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;

		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);

		public static float fogStartDistance { get; set; }

		public static float fogEndDistance { get; set; } = 300f;

		public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;

		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

		public static float ambientIntensity { get; set; } = 1f;
	}
}
