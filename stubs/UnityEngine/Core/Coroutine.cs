// Stand-in for Unity's engine: Coroutine, a running script routine driven by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			None,
			NextFrame,
			Seconds,
			FixedUpdate,
			EndOfFrame,
			Routine,
			Operation
		}

		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		readonly Stack<int> m_resumedAtPush = new Stack<int>();
		int m_resumes;
		List<Coroutine> m_waiters;
		Coroutine m_rest;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_frame;
		internal float m_until;
		internal AsyncOperation m_operation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			m_done = true;
			m_wait = Wait.None;
			m_stack.Clear();
		}

		/// <summary>
		/// StopCoroutine: stops this routine alone. The routines it yielded and waits on go on, each being a
		/// coroutine of its own in Unity, and end as they would have.
		/// </summary>
		internal void StopAlone()
		{
			if (!m_done && m_stack.Count > 1)
			{
				IEnumerator[] nested = m_stack.ToArray();
				Coroutine rest = new Coroutine(m_owner, nested[nested.Length - 2], null);
				int[] marks = m_resumedAtPush.ToArray();
				for (int i = nested.Length - 3; i >= 0; i--)
				{
					rest.m_stack.Push(nested[i]);
					rest.m_resumedAtPush.Push(marks[i]);
				}
				rest.m_resumes = m_resumes;
				rest.m_wait = m_wait;
				rest.m_frame = m_frame;
				rest.m_until = m_until;
				rest.m_operation = m_operation;
				foreach (Coroutine c in Player.s_coroutines)
					if (c.m_waiters != null && c.m_waiters.Remove(this))
						c.m_waiters.Add(rest);
				Player.s_coroutines.Add(rest);
				m_rest = rest;
			}
			Stop();
		}

		void Finish()
		{
			Stop();
			if (m_waiters == null)
				return;
			List<Coroutine> waiters = m_waiters;
			m_waiters = null;
			foreach (Coroutine w in waiters)
				if (!w.m_done && w.m_wait == Wait.Routine)
					w.Advance();
		}

		internal void Advance()
		{
			m_wait = Wait.None;
			m_resumes++;
			while (!m_done)
			{
				if (m_stack.Count == 0)
				{
					Finish();
					return;
				}
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Player.LogException(e);
					Finish();
					return;
				}
				if (m_done)
				{
					// Stopped from within its own step: the routines it waited on take the step on.
					if ((object)m_rest != null && m_rest.Take(top, moved))
						m_rest.Advance();
					return;
				}
				if (!Take(top, moved))
					return;
			}
		}

		/// <summary>What the top routine's step gave: false when the coroutine now waits.</summary>
		bool Take(IEnumerator top, bool moved)
		{
			if (!moved)
			{
				m_stack.Pop();
				// As in Unity, a yielded routine that ends without having waited costs its caller a frame.
				if (m_stack.Count > 0 && m_resumedAtPush.Pop() == m_resumes)
				{
					m_frame = Time.frameCount;
					m_wait = Wait.NextFrame;
					return false;
				}
				return true;
			}
			object current = top.Current;
			m_frame = Time.frameCount;
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
			{
				m_stack.Push(nested);
				m_resumedAtPush.Push(m_resumes);
				return true;
			}
			Coroutine other = current as Coroutine;
			if ((object)other != null)
			{
				if (other.m_done)
					return true;
				if (other.m_waiters == null)
					other.m_waiters = new List<Coroutine>();
				other.m_waiters.Add(this);
				m_wait = Wait.Routine;
				return false;
			}
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null)
			{
				m_until = Time.time + seconds.m_Seconds;
				m_wait = Wait.Seconds;
				return false;
			}
			AsyncOperation operation = current as AsyncOperation;
			if (operation != null)
			{
				m_operation = operation;
				m_wait = Wait.Operation;
				return false;
			}
			if (current is WaitForFixedUpdate)
				m_wait = Wait.FixedUpdate;
			else if (current is WaitForEndOfFrame)
				m_wait = Wait.EndOfFrame;
			else
				m_wait = Wait.NextFrame;
			return false;
		}

		internal bool ReadyAfterUpdate()
		{
			switch (m_wait)
			{
			case Wait.NextFrame:
				return m_frame < Time.frameCount;
			case Wait.Seconds:
				return m_frame < Time.frameCount && Time.time >= m_until;
			case Wait.Operation:
				return m_operation.isDone;
			default:
				return false;
			}
		}
	}
}
