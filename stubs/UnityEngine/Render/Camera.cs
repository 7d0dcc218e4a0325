// Stand-in for Unity's engine: Camera (settings kept; Unity's projection between world, viewport and screen).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public sealed class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		float m_OrthographicSize = 5f;
		float m_Depth;
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		RenderTexture m_TargetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return m_ClearFlags; }
			set { m_ClearFlags = value; }
		}

		public Color backgroundColor
		{
			get { return m_BackgroundColor; }
			set { m_BackgroundColor = value; }
		}

		public RenderTexture targetTexture
		{
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		int PixelWidth
		{
			// Only the target texture or full screen; Unity's pixel size also applies the camera's
			// viewport rect.
			get { return (object)m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
		}

		int PixelHeight
		{
			get { return (object)m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return PixelHeight == 0 ? 1f : (float)PixelWidth / PixelHeight; }
		}

		public void CopyFrom(Camera other)
		{
			m_FieldOfView = other.m_FieldOfView;
			m_NearClipPlane = other.m_NearClipPlane;
			m_FarClipPlane = other.m_FarClipPlane;
			m_OrthographicSize = other.m_OrthographicSize;
			m_Depth = other.m_Depth;
			m_ClearFlags = other.m_ClearFlags;
			m_BackgroundColor = other.m_BackgroundColor;
			m_TargetTexture = other.m_TargetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		void HalfExtents(float distance, out float halfWidth, out float halfHeight)
		{
			halfHeight = distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			// Always a perspective projection here, with orthographicSize unused; Unity projects
			// orthographically for an orthographic camera.
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfWidth, halfHeight;
			HalfExtents(local.z, out halfWidth, out halfHeight);
			return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfWidth, halfHeight;
			HalfExtents(position.z, out halfWidth, out halfHeight);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z));
		}
	}
}
