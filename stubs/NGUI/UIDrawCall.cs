// Replaces NGUI: UIDrawCall. Nothing is drawn, so no draw call is ever made.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public int finalRenderQueue { get { return 3000; } }

	/// <summary>There are no draw calls to release.</summary>
	public static void ReleaseInactive() { }
}
