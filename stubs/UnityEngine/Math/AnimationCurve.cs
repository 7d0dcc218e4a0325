// Stand-in for Unity's engine: AnimationCurve (Hermite segments between keys, by their tangents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		private readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys.Clear();
				if (value != null)
					m_Keys.AddRange(value);
				SortKeys();
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		private void SortKeys()
		{
			Keyframe[] arr = m_Keys.ToArray();
			int[] order = new int[arr.Length];
			for (int i = 0; i < order.Length; i++)
				order[i] = i;
			Array.Sort(order, (a, b) => arr[a].time != arr[b].time ? arr[a].time.CompareTo(arr[b].time) : a.CompareTo(b));
			m_Keys.Clear();
			foreach (int i in order)
				m_Keys.Add(arr[i]);
		}

		private int FindKeyAt(float time)
		{
			for (int i = 0; i < m_Keys.Count; i++)
				if (m_Keys[i].time == time)
					return i;
			return -1;
		}

		private int InsertSorted(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Count && m_Keys[index].time < key.time)
				index++;
			m_Keys.Insert(index, key);
			return index;
		}

		public int AddKey(Keyframe key)
		{
			if (FindKeyAt(key.time) >= 0)
				return -1;
			return InsertSorted(key);
		}

		public int MoveKey(int index, Keyframe key)
		{
			if (index < 0 || index >= m_Keys.Count)
				throw new ArgumentException("Index out of bounds.");
			Keyframe old = m_Keys[index];
			m_Keys.RemoveAt(index);
			if (FindKeyAt(key.time) >= 0)
				key.time = old.time;
			return InsertSorted(key);
		}

		/// <summary>
		/// Outside the key range this always holds the first or last key's value. Unity's curve
		/// instead follows preWrapMode and postWrapMode, and their default clamp gives the same
		/// result.
		/// </summary>
		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
				return 0f;
			if (count == 1)
				return m_Keys[0].value;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			if (time >= m_Keys[count - 1].time)
				return m_Keys[count - 1].value;
			int i = 0;
			while (i < count - 2 && time >= m_Keys[i + 1].time)
				i++;
			return Hermite(m_Keys[i], m_Keys[i + 1], time);
		}

		private static float Hermite(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k0.value;
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
				return k0.value;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
