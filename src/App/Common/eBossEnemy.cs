/*
 * Marks whether an enemy is a boss; Max ends the list.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public enum eBossEnemy
	{
		None,		// なし
		Boss,		// ボス
		Max,
	}
}
