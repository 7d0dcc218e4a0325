/*
 * Registers an empty battle point manager component that runs in edit mode.
 */
namespace Samurai.SDebug
{
	using UnityEngine;
	
	[AddComponentMenu("Samurai/Editor/Battle Point Manager")]
	[ExecuteInEditMode]
	public class cBattlePointManager : aMbManager
	{
	}
}
