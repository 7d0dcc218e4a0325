/*
 * Registers an empty battle demo component that runs in edit mode and inherits
 * cBattlePointManager.
 */
namespace Samurai.SDebug
{
	using UnityEngine;
	
	[AddComponentMenu("Samurai/Editor/Battle Demo Manager")]
	[ExecuteInEditMode]
	public class cBattleDemoEditorManager : Samurai.SDebug.cBattlePointManager
	{
	}

}
