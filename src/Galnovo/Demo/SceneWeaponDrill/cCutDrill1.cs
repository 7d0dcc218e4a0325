/*
 * Adds the cut's move-set objects, passes them to the root script's RepositionItem, and exposes
 * their count.
 */
using Samurai;
using UnityEngine;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponDrill
{
	public class cCutDrill1 : cCutAnimation
	{
		[SerializeField]
		private GameObject[] m_MoveSet;
		
		private void RepositionItem()
		{
			RootScript.RepositionItem(m_MoveSet);
		}
		
		public int LengthMoveSet
		{
			get
			{
				return m_MoveSet.Length;
			}
		}
	}
}
