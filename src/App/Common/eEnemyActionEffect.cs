/*
 * Enemy action effect kinds: only None, then Max as the end marker.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public enum eEnemyActionEffect
	{
		None = 0,
		Max,
	}
}
