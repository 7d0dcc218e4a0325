// Stand-in for Unity's engine: Animator and its state info (states and parameters kept; every state reports it has played through, a trigger's clip at once with its events, the controller's entry states at activation).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_FullPath;
		internal int m_ShortName;
		internal float m_NormalizedTime;

		public int fullPathHash
		{
			get { return m_FullPath; }
		}

		public int shortNameHash
		{
			get { return m_ShortName; }
		}

		public float normalizedTime
		{
			get { return m_NormalizedTime; }
		}

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_FullPath || hash == m_ShortName;
		}
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		AnimationClip[] m_AnimationClips = new AnimationClip[0];
		internal string[] m_Entry = new string[0];

		public AnimationClip[] animationClips
		{
			get { return m_AnimationClips; }
		}
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
	}

	public class Avatar : Object
	{
		Avatar()
		{
		}
	}

	public class Animator : Behaviour
	{
		static uint[] s_CrcTable;

		readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		RuntimeAnimatorController m_Controller;
		Avatar m_Avatar;
		float m_Speed = 1f;
		bool m_ApplyRootMotion;

		public static int StringToHash(string name)
		{
			if (s_CrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[i] = c;
				}
				s_CrcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
				crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return (int)(crc ^ 0xFFFFFFFFu);
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public Avatar avatar
		{
			get { return m_Avatar; }
			set { m_Avatar = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public bool applyRootMotion
		{
			get { return m_ApplyRootMotion; }
			set { m_ApplyRootMotion = value; }
		}

		public AnimatorControllerParameter[] parameters
		{
			// Always empty here; Unity lists the controller's parameters.
			get { return new AnimatorControllerParameter[0]; }
		}

		public int layerCount
		{
			get
			{
				// Counts from the layers played so far, at least one; Unity reports the
				// controller's layer count.
				int count = 1;
				foreach (int layer in m_States.Keys)
				{
					if (layer >= count)
						count = layer + 1;
				}
				return count;
			}
		}

		public void Play(string stateName)
		{
			Play(stateName, -1);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			// The normalizedTime argument is ignored here; Unity starts the state at that point.
			AnimatorStateInfo info = new AnimatorStateInfo();
			int dot = stateName.LastIndexOf('.');
			if (dot >= 0)
			{
				info.m_FullPath = StringToHash(stateName);
				info.m_ShortName = StringToHash(stateName.Substring(dot + 1));
			}
			else
			{
				info.m_FullPath = StringToHash("Base Layer." + stateName);
				info.m_ShortName = StringToHash(stateName);
			}
			SetState(layer, info);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			// Both hashes take the given one here; Unity resolves the state's real full path and
			// short name.
			info.m_FullPath = stateNameHash;
			info.m_ShortName = stateNameHash;
			SetState(layer, info);
		}

		void SetState(int layer, AnimatorStateInfo info)
		{
			info.m_NormalizedTime = 1f;
			m_States[layer < 0 ? 0 : layer] = info;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			if (!m_States.TryGetValue(layerIndex, out info))
				info.m_NormalizedTime = 1f;
			return info;
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		/// <summary>The controller's clip of the trigger's name plays through at once: its events reach the Animator's object.</summary>
		public void SetTrigger(int id)
		{
			// The trigger is never reset here; Unity clears it once a transition consumes it.
			m_Parameters[id] = true;
			PlayClip(id);
		}

		/// <summary>An activated Animator runs through its controller's entry states at once, each playing its clip, and stays in the last.</summary>
		internal void Activated()
		{
			if (m_Controller == null || !enabled)
				return;
			foreach (string state in m_Controller.m_Entry)
			{
				Play(state, 0);
				PlayClip(StringToHash(state));
			}
		}

		void PlayClip(int id)
		{
			foreach (AnimationClip clip in m_Controller == null ? new AnimationClip[0] : m_Controller.animationClips)
				if (StringToHash(clip.name) == id)
					foreach (AnimationEvent e in clip.events)
						gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
		}

		public void SetBool(string name, bool value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		public void SetBool(int id, bool value)
		{
			m_Parameters[id] = value;
		}

		public bool GetBool(int id)
		{
			object v;
			return m_Parameters.TryGetValue(id, out v) && v is bool && (bool)v;
		}

		public void SetInteger(string name, int value)
		{
			m_Parameters[StringToHash(name)] = value;
		}

		public void SetInteger(int id, int value)
		{
			m_Parameters[id] = value;
		}

		public void SetFloat(int id, float value)
		{
			m_Parameters[id] = value;
		}

		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			// Damping is ignored and the value is set at once; Unity moves toward it over
			// dampTime.
			m_Parameters[id] = value;
		}

		public void Rebind()
		{
			m_States.Clear();
			m_Parameters.Clear();
		}

		public void Update(float deltaTime)
		{
		}
	}
}
