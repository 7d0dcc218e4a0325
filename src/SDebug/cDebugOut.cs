/*
 * Declares an empty class with no members.
 */
namespace Samurai.SDebug
{
	using UnityEngine;
	
	public class cDebugOut
	{
	}
}
