/*
 * Shows a samurai's rank as icons lit up to its current parts level, inside frames shown up to its
 * maximum level.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.UICommon
{
	public class cMbUICommonStatusRank : aMb
	{
		[SerializeField]
		UISprite[]			m_RankIcon;
		[SerializeField]
		GameObject[]		m_RankFrame;

		public void Apply( Samurai.App.Common.cSamurai samurai )
		{
			// With 10 icons and 5 frames the ratio is 2, so a max level of 6 shows the first 3
			// frames; the frame array must be non-empty.
			int iconFrameRatio = m_RankIcon.Length / m_RankFrame.Length;
			for( int i = 0 ; i < m_RankFrame.Length ; i ++ )
			{
				CSTransform.SetSafeActive( m_RankFrame[i], (samurai.PrivateSamuraiPartsLevelMax / iconFrameRatio) > i );
			}

			for( int i = 0 ; i < m_RankIcon.Length ; i ++ )
			{
				CSTransform.SetSafeActive( m_RankIcon[i].gameObject, samurai.SamuraiPartsLevel > i );
			}
		}
	}
}
