// Stand-in for Unity's engine: colliders, rigidbodies and physic materials (settings kept; no physics is simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Size = Vector3.one;

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}
	}

	public class SphereCollider : Collider
	{
	}

	public class TerrainCollider : Collider
	{
	}

	public class PhysicMaterial : Object
	{
	}

	public class Rigidbody : Component
	{
		public void Sleep()
		{
		}

		public void WakeUp()
		{
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public void AddForce(Vector2 force)
		{
		}
	}
}
