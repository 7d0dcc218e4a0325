/*
 * Frees memory when the native side reports low memory. One instance survives scene loads.
 * OnReceiveMemoryWarning, called by message name, only counts warnings atomically. Update acts on
 * them at most once every MaxCount seconds by flushing the resource pool, the evaluation caches
 * and unused assets, then forcing garbage collection.
 */
using System.Collections;
using System.Threading;
using Samurai;
using Samurai.App;
using UnityEngine;
using Debug = Samurai.Debug;
using Time = UnityEngine.Time;

// ネイティブの警告を受け取り、任意に解放を行うスクリプト

public class cMbMemoryWarningReciever : MonoBehaviour {
	const uint LowMemoryUsed = 805306368;	// 768mb

	const float MaxCount = 5.0f;

	static private cMbMemoryWarningReciever g_instance = null;
	public static cMbMemoryWarningReciever GetInstance() {
		return g_instance;
	}

	float m_counter;
	int m_receiveMemoryWarning;

	void Awake() {
		if (g_instance != null) {
			// A second instance destroys its own object, so only the first keeps receiving
			// warnings.
			Destroy(base.gameObject);
		}else {
			DontDestroyOnLoad(base.gameObject);
			g_instance = this;
		}
	}

	void OnReceiveMemoryWarning(string message) {
		Interlocked.Increment(ref m_receiveMemoryWarning);
	}

	public static IEnumerator UnloadUnusedAssets() {
		// The critical section keeps two unloads from overlapping; the coroutine waits for the
		// lock before unloading.
		yield return cCriticalSectionManager.Lock( eCriticalSection.UnloadUnusedAssets );
		yield return Resources.UnloadUnusedAssets();
		cCriticalSectionManager.Unlock( eCriticalSection.UnloadUnusedAssets );
	}
	public static void GCCollect() {
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();	// GCが確実に実行されるように
		// The second collection reclaims objects whose finalizers ran during the wait.
		System.GC.Collect();
	}
	public static void UnusedUnloadMemory() {
		// The asset unload only starts here and finishes over later frames, while the draw-call
		// release and collection run at once.
		cGameManager.StartCoroutine(UnloadUnusedAssets());
		UIDrawCall.ReleaseInactive();
		GCCollect();
	}

	public static bool IsLowMemory() {
		uint size = Debug.getUsedMemorySize();
		// True once used memory reaches the threshold, equality included.
		if( LowMemoryUsed > size ) return false;
		return true;
	}

	void Update() {
		if (m_counter > 0.0f) {
			m_counter -= Time.deltaTime;
		}
		if (m_counter <= 0.0f) {
			if (m_receiveMemoryWarning > 0) {
				Debug.LogInfo( "memory warning: cleanup GC.Collect() call." );
				cResourceManager rm = cResourceManager.GetInstance();
				if (rm != null) {
					rm.flushForceAssetPool();
				}

				cEvaluateCaliculator.EvalCache.Clear();
				cEvaluateCaliculator.EvalIntCache.Clear();

				UnusedUnloadMemory();

				Interlocked.Exchange(ref m_receiveMemoryWarning, 0);
			}
			// Resetting after each check groups a burst of warnings into one cleanup.
			m_counter = MaxCount;
		}
	}
}
