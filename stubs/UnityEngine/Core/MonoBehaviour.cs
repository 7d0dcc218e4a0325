// Stand-in for Unity's engine: MonoBehaviour, the base of scripts (messages and coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal bool m_enabledState;
		[NonSerialized] internal Messages m_messages;

		public MonoBehaviour()
		{
			m_messages = Messages.For(GetType());
		}

		public bool useGUILayout { get; set; } = true;

		internal override void OnEnabledChanged()
		{
			if (m_destroyed || (object)m_gameObject == null)
				return;
			if (enabled)
			{
				if (m_awoken && !m_enabledState && m_gameObject.activeInHierarchy)
					CallOnEnable();
			}
			else if (m_enabledState)
			{
				CallOnDisable();
			}
		}

		internal void CallAwake()
		{
			if (m_awoken)
				return;
			m_awoken = true;
			Messages.Call(this, m_messages.Awake, null);
		}

		internal void CallOnEnable()
		{
			m_enabledState = true;
			Messages.Call(this, m_messages.OnEnable, null);
		}

		internal void CallOnDisable()
		{
			m_enabledState = false;
			Messages.Call(this, m_messages.OnDisable, null);
		}

		internal void CallStart()
		{
			m_started = true;
			if (m_messages.Start == null)
				return;
			object result = Messages.Call(this, m_messages.Start, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !m_destroyed && m_gameObject.activeInHierarchy)
				StartCoroutine(routine);
		}

		internal void CallOnDestroy()
		{
			Messages.Call(this, m_messages.OnDestroy, null);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (methodName == null)
				throw new NullReferenceException("methodName is null");
			IEnumerator routine = Messages.CallByName(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Player.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (m_destroyed || !m_gameObject.activeInHierarchy)
			{
				Player.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Player.s_coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return;
			foreach (Coroutine c in Player.s_coroutines.ToArray())
				if (c.m_owner == this && c.m_routine == routine)
					c.StopAlone();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if ((object)routine != null && routine.m_owner == this)
				routine.StopAlone();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Player.s_coroutines.ToArray())
				if (c.m_owner == this && c.m_methodName == methodName)
					c.StopAlone();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Player.s_coroutines.ToArray())
				if (c.m_owner == this)
					c.Stop();
		}
	}
}
