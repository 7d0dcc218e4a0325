// Stand-in for Unity's engine: legacy Animation, AnimationClip and its events (clips kept; nothing plays).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
	}

	public sealed class AnimationClip : Object
	{
		AnimationEvent[] m_Events = new AnimationEvent[0];

		public float length
		{
			// Always 0 here; Unity returns the clip's real duration in seconds.
			get { return 0f; }
		}

		public AnimationEvent[] events
		{
			get { return m_Events; }
		}
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

		public bool isPlaying
		{
			get { return false; }
		}

		public bool Play()
		{
			return m_Clips.Count > 0;
		}

		public bool Play(string animation)
		{
			return m_Clips.ContainsKey(animation);
		}

		public void Stop()
		{
		}

		public void Rewind()
		{
		}

		public void Rewind(string name)
		{
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips[newName] = clip;
		}

		public void RemoveClip(string clipName)
		{
			m_Clips.Remove(clipName);
		}
	}
}
