// Stand-in for Unity's engine: Renderer and its kinds (materials kept, per-renderer copies as Unity hands them out; nothing drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		int m_InstancedFor;

		/// <summary>
		/// Only the flag is stored; unlike Unity, nothing is drawn whether it is on or off.
		/// </summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		void InstantiateMaterials()
		{
			if (m_InstancedFor == GetInstanceID())
				return;
			Material[] copies = new Material[m_Materials.Length];
			for (int i = 0; i < copies.Length; i++)
			{
				if ((object)m_Materials[i] == null)
					continue;
				copies[i] = new Material(m_Materials[i]);
				copies[i].name = m_Materials[i].name + " (Instance)";
			}
			m_Materials = copies;
			m_InstancedFor = GetInstanceID();
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_InstancedFor = 0;
			}
		}

		public Material material
		{
			get
			{
				InstantiateMaterials();
				return m_Materials.Length > 0 ? m_Materials[0] : null;
			}
			set
			{
				InstantiateMaterials();
				SetFirst(value);
			}
		}

		public Material[] materials
		{
			get
			{
				InstantiateMaterials();
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_InstancedFor = GetInstanceID();
			}
		}

		void SetFirst(Material value)
		{
			Material[] list = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
			list[0] = value;
			m_Materials = list;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		Bounds m_LocalBounds;

		public Bounds localBounds
		{
			get { return m_LocalBounds; }
			set { m_LocalBounds = value; }
		}
	}

	public sealed class TrailRenderer : Renderer
	{
	}
}
