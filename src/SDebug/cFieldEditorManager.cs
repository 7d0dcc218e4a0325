/*
 * Registers an empty field editor manager component under the Samurai/Editor menu.
 */
namespace Samurai.SDebug
{
	using UnityEngine;

	using Samurai.SDebug;

	[AddComponentMenu("Samurai/Editor/FieldEditorManager")]
	public class cFieldEditorManager : Samurai.aMbManager
	{
	}
}
