// Stand-in for Unity's engine: the host's frame loop (Player.Step/Run) and the engine's object registry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Player
	{
		/// <summary>
		/// Each Step advances the clock by this fixed amount rather than by the measured time
		/// between frames, which is what Unity uses.
		/// </summary>
		public static float frameTime = 1f / 30f;

		sealed class DestroyEntry
		{
			public Object target;
			public float time;
		}

		static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> s_scriptableObjects = new List<ScriptableObject>();
		static readonly List<Transform> s_roots = new List<Transform>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<DestroyEntry> s_destroys = new List<DestroyEntry>();

		public static void Step()
		{
			Time.BeginFrame(frameTime);
			SceneManagement.SceneManager.ProcessPendingLoads();
			RunStarts();
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixedStep = true;
				try
				{
					foreach (MonoBehaviour mb in s_behaviours.ToArray())
						if (mb.m_started && mb.m_messages.FixedUpdate != null && mb.isActiveAndEnabled)
							Messages.Call(mb, mb.m_messages.FixedUpdate, null);
					foreach (Coroutine c in s_coroutines.ToArray())
						if (!c.m_done && c.m_wait == Coroutine.Wait.FixedUpdate)
							c.Advance();
				}
				finally
				{
					Time.s_inFixedStep = false;
				}
			}
			RunStarts();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.m_messages.Update != null && mb.isActiveAndEnabled)
					Messages.Call(mb, mb.m_messages.Update, null);
			foreach (Coroutine c in s_coroutines.ToArray())
				if (!c.m_done && c.ReadyAfterUpdate())
					c.Advance();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.m_messages.LateUpdate != null && mb.isActiveAndEnabled)
					Messages.Call(mb, mb.m_messages.LateUpdate, null);
			foreach (Coroutine c in s_coroutines.ToArray())
				if (!c.m_done && c.m_wait == Coroutine.Wait.EndOfFrame)
					c.Advance();
			RunDestroys();
			s_gameObjects.RemoveAll(go => go.m_destroyed);
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awoken && mb.m_messages.OnApplicationQuit != null)
					Messages.Call(mb, mb.m_messages.OnApplicationQuit, null);
			PlayerPrefs.Save();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
					mb.CallStart();
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			s_destroys.Add(new DestroyEntry { target = obj, time = t > 0f ? Time.time + t : float.NegativeInfinity });
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<DestroyEntry> due = new List<DestroyEntry>();
				foreach (DestroyEntry e in s_destroys)
					if (e.time <= Time.time || e.target.m_destroyed)
						due.Add(e);
				if (due.Count == 0)
					return;
				foreach (DestroyEntry e in due)
					s_destroys.Remove(e);
				foreach (DestroyEntry e in due)
					if (!e.target.m_destroyed)
						e.target.DestroyNow();
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.m_owner == mb)
					c.Stop();
		}

		internal static void RegisterGameObject(GameObject go)
		{
			s_gameObjects.Add(go);
			s_roots.Add(go.m_transform);
			go.m_scene = SceneManagement.SceneManager.s_activeHandle;
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
				if (!go.m_destroyed)
					yield return go;
		}

		internal static List<Transform> RootTransforms()
		{
			return s_roots;
		}

		internal static void RootChanged(Transform t, int scene)
		{
			if ((object)t.m_parent == null)
			{
				if (!s_roots.Contains(t))
					s_roots.Add(t);
				t.m_gameObject.m_scene = scene;
			}
			else
			{
				s_roots.Remove(t);
			}
		}

		internal static IEnumerable<Object> AllObjects(Type type, bool includeInactive)
		{
			bool wantGameObject = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in LiveGameObjects())
			{
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				if (wantGameObject)
					yield return go;
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
			foreach (ScriptableObject so in s_scriptableObjects.ToArray())
				if (!so.m_destroyed && type.IsInstanceOfType(so))
					yield return so;
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (active)
				Activate(go);
			else
				Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			if (go.m_destroyed || !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				mb.CallAwake();
				if (!mb.m_destroyed && mb.enabled && !mb.m_enabledState && go.activeInHierarchy)
					mb.CallOnEnable();
			}
			foreach (Animator animator in go.GetComponents<Animator>())
				animator.Activated();
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.m_gameObject.m_activeSelf)
					Activate(child.m_gameObject);
		}

		static void Deactivate(GameObject go)
		{
			if (go.m_destroyed)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (mb.m_enabledState)
					mb.CallOnDisable();
				StopCoroutines(mb);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.m_gameObject.m_activeSelf)
					Deactivate(child.m_gameObject);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			foreach (GameObject g in all)
			{
				if (g.m_destroyed)
					continue;
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed)
						continue;
					if (mb.m_enabledState)
						mb.CallOnDisable();
					StopCoroutines(mb);
					if (mb.m_awoken)
						mb.CallOnDestroy();
				}
			}
			Transform t = go.m_transform;
			if ((object)t.m_parent != null)
				t.m_parent.m_children.Remove(t);
			s_roots.Remove(t);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components)
					c.m_destroyed = true;
				g.m_destroyed = true;
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				Collect(child.m_gameObject, into);
		}

		internal static void LogError(string message)
		{
			Debug.LogError(message);
		}

		internal static void LogException(Exception e)
		{
			Debug.LogException(e);
		}
	}
}
