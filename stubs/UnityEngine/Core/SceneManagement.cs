// Stand-in for Unity's engine: UnityEngine.SceneManagement (scenes hold no content; a loaded scene is empty).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		public string name
		{
			get
			{
				string n;
				return SceneManager.s_names.TryGetValue(m_Handle, out n) ? n : null;
			}
		}

		public bool isLoaded
		{
			get { return SceneManager.IsLoaded(m_Handle); }
		}

		public bool IsValid()
		{
			return SceneManager.IsLoaded(m_Handle);
		}

		public GameObject[] GetRootGameObjects()
		{
			if (!IsValid())
				throw new ArgumentException("The scene is invalid.");
			List<GameObject> roots = new List<GameObject>();
			foreach (Transform t in Player.RootTransforms())
				if (t.m_gameObject.m_scene == m_Handle && !t.m_gameObject.m_destroyed)
					roots.Add(t.m_gameObject);
			return roots.ToArray();
		}
	}

	public class SceneManager
	{
		internal const int DontDestroyOnLoadHandle = 1;

		sealed class PendingLoad
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation operation;
		}

		internal static readonly Dictionary<int, string> s_names = new Dictionary<int, string>
		{
			{ DontDestroyOnLoadHandle, "DontDestroyOnLoad" },
			{ 2, "" },
		};
		static readonly List<int> s_loaded = new List<int> { 2 };
		static readonly List<PendingLoad> s_pending = new List<PendingLoad>();
		static int s_nextHandle = 3;
		internal static int s_activeHandle = 2;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCount
		{
			get { return s_loaded.Count; }
		}

		internal static bool IsLoaded(int handle)
		{
			return handle == DontDestroyOnLoadHandle || s_loaded.Contains(handle);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_activeHandle);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!s_loaded.Contains(scene.m_Handle))
				return false;
			s_activeHandle = scene.m_Handle;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (int h in s_loaded)
				if (s_names[h] == name)
					return new Scene(h);
			return new Scene();
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_pending.Add(new PendingLoad { name = sceneName, mode = mode });
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			s_pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = op });
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			Scene scene = GetSceneByName(sceneName);
			return scene.IsValid() && UnloadScene(scene);
		}

		public static bool UnloadScene(Scene scene)
		{
			if (!s_loaded.Contains(scene.m_Handle) || s_loaded.Count == 1)
				return false;
			DestroyRoots(scene.m_Handle);
			s_loaded.Remove(scene.m_Handle);
			s_names.Remove(scene.m_Handle);
			if (s_activeHandle == scene.m_Handle)
				s_activeHandle = s_loaded[0];
			return true;
		}

		static void DestroyRoots(int handle)
		{
			foreach (GameObject go in new Scene(handle).GetRootGameObjects())
				Object.DestroyImmediate(go);
		}

		internal static void ProcessPendingLoads()
		{
			while (s_pending.Count > 0)
			{
				PendingLoad load = s_pending[0];
				if (load.operation != null && !load.operation.allowSceneActivation)
				{
					load.operation.progress = 0.9f;
					return;
				}
				s_pending.RemoveAt(0);
				Load(load.name, load.mode);
				if (load.operation != null)
				{
					load.operation.progress = 1f;
					load.operation.isDone = true;
				}
			}
		}

		/// <summary>
		/// Any name loads here, always as an empty scene, whereas Unity loads a scene's content and
		/// logs an error for a scene that is not in the build.
		/// </summary>
		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (int h in s_loaded.ToArray())
				{
					DestroyRoots(h);
					s_names.Remove(h);
				}
				s_loaded.Clear();
				Time.s_levelLoadTime = Time.s_time;
			}
			int handle = s_nextHandle++;
			s_names[handle] = name;
			s_loaded.Add(handle);
			if (mode == LoadSceneMode.Single)
				s_activeHandle = handle;
			Action<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler != null)
				handler(new Scene(handle), mode);
		}
	}
}
