/*
 * Registers an empty actor editor manager component under the Samurai/Editor menu.
 */
namespace Samurai.SDebug
{
	using UnityEngine;

	[AddComponentMenu("Samurai/Editor/ActorManager")]
	public class cActorEditorManager : Samurai.SDebug.a3DEditorManager
	{
	}
}
