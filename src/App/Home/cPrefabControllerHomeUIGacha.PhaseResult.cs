using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
	public partial class cPrefabControllerHomeUIGacha
	{
		/// <summary>
		/// Back from the draw demo: shows what was drawn and then each bonus, clears the results
		/// from the scene and brings the gacha top back.
		/// </summary>
		IEnumerator PhaseResult()
		{
			yield return cGameManager.StartCoroutine( m_Dialog.ExecuteResult( m_ParentScene.Result, m_Back ) );

			if( m_ParentScene.ResultBonus != null )
			{
				foreach( Network.cItemParam bonus in m_ParentScene.ResultBonus )
				{
					yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIGachaBonus.Got( ParentScene, new Common.cItem( bonus ) ) );
				}
			}
			m_ParentScene.Result = null;
			m_ParentScene.ResultBonus = null;

			CSTransform.SetSafeActive( m_TopRoot, true );
			CSTransform.SetSafeActive( m_CntRoot, true );
			CSTransform.SetSafeActive( m_BtmRoot, true );
			m_Front.DesableBannerSelect = false;
			SetFont( true );
			yield return cGameManager.StartCoroutine( UpdateInit() );

			m_Phase = ePhase.Update;
		}
	}
}
