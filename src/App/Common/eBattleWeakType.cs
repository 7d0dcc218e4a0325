using UnityEngine;

namespace Samurai.App.Common
{
	public enum eBattleWeakType
	{
		/// <summary>
		/// Weak is 0 because there is no None entry. A default-initialised value therefore reads as
		/// Weak.
		/// </summary>
		Weak,//ダメージ
		Normal,//ダメージ
		Resist,//ダメージ
		Invailed,//無効
		Absorb,//吸収
		Reflection,//反射
	}
}
