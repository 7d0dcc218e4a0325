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
		List<Coroutine> m_waiters;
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
					return;
				if (!moved)
				{
					m_stack.Pop();
					continue;
				}
				object current = top.Current;
				m_frame = Time.frameCount;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					m_stack.Push(nested);
					continue;
				}
				Coroutine other = current as Coroutine;
				if ((object)other != null)
				{
					if (other.m_done)
						continue;
					if (other.m_waiters == null)
						other.m_waiters = new List<Coroutine>();
					other.m_waiters.Add(this);
					m_wait = Wait.Routine;
					return;
				}
				WaitForSeconds seconds = current as WaitForSeconds;
				if (seconds != null)
				{
					m_until = Time.time + seconds.m_Seconds;
					m_wait = Wait.Seconds;
					return;
				}
				AsyncOperation operation = current as AsyncOperation;
				if (operation != null)
				{
					m_operation = operation;
					m_wait = Wait.Operation;
					return;
				}
				if (current is WaitForFixedUpdate)
					m_wait = Wait.FixedUpdate;
				else if (current is WaitForEndOfFrame)
					m_wait = Wait.EndOfFrame;
				else
					m_wait = Wait.NextFrame;
				return;
			}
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
