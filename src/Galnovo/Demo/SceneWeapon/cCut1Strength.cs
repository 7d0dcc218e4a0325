/*
 * Hands this cut's serialized move-set objects to the shared root script for repositioning, and
 * reports how many there are.
 */
using UnityEngine;

using Samurai.App.Demo;
using Samurai;

namespace Galnovo.Demo.SceneWeapon
{
	public class cCut1Strength : cCutAnimation
	{
		[SerializeField]
		GameObject[] m_MoveSet;

		/// <summary> 位置初期化 </summary>
		private void RepositionItem()
		{
			this.RootScript.RepositionItem(this.m_MoveSet);
		}
		
		public int LengthMoveSet { get { return this.m_MoveSet.Length; } }
	}
}
