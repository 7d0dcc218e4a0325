/*
 * Declares an empty abstract base for 3D editor managers built on aMbManager.
 */
namespace Samurai.SDebug
{
	using UnityEngine;

	public abstract class a3DEditorManager : aMbManager
	{
	}
}
