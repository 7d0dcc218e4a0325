/*
 * Lists boost item effect identifiers, with None first and Max last.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public enum eBoostItemEffect{
		None,
		No001, //上昇量＋３０％
		No002, //能力（上昇値or減少値）＋３％
		No003, //能力（上昇値or減少値）＋３％
		Max,
	}
}
