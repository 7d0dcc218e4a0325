// Stand-in for Unity's engine: Light and LightType (settings kept, nothing lit).
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}

	/// <summary>
	/// Settings are only stored; unlike Unity, no light is cast.
	/// </summary>
	public sealed class Light : Behaviour
	{
		LightType m_Type = LightType.Point;
		Color m_Color = Color.white;
		float m_Intensity = 1f;
		float m_Range = 10f;
		int m_CullingMask = -1;

		public LightType type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public float intensity
		{
			get { return m_Intensity; }
			set { m_Intensity = value; }
		}

		public float range
		{
			get { return m_Range; }
			set { m_Range = value; }
		}

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}
	}
}
