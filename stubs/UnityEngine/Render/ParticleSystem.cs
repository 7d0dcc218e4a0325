// Stand-in for Unity's engine: ParticleSystem and the legacy ParticleEmitter (settings kept; nothing is emitted, a system reports it is not playing).
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Loop = true;
		bool m_PlayOnAwake = true;
		float m_StartSize = 1f;
		float m_StartSpeed = 5f;
		float m_GravityModifier;

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		public float startSize
		{
			get { return m_StartSize; }
			set { m_StartSize = value; }
		}

		public float startSpeed
		{
			get { return m_StartSpeed; }
			set { m_StartSpeed = value; }
		}

		public float gravityModifier
		{
			get { return m_GravityModifier; }
			set { m_GravityModifier = value; }
		}

		public bool isStopped
		{
			// Always true, and IsAlive always false: Play here starts nothing, while Unity's Play
			// sets the system playing.
			get { return true; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public bool IsAlive()
		{
			return false;
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
		}
	}

	public class ParticleEmitter : Component
	{
		bool m_Emit = true;

		public bool emit
		{
			get { return m_Emit; }
			set { m_Emit = value; }
		}

		public void Emit()
		{
		}
	}
}
