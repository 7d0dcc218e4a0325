/*
 * Enemy movement modes; Max, valued 7, ends the list.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public enum eEnemyMove
	{
		Fix = 0,
		Chase,
		Random,
		RoundR,
		RoundL,
		Recipro,
		Invisible,
		Max,

		/// <summary>
		/// Shares Chase's value 1.
		/// </summary>
		Seek = Chase,
	}
}
