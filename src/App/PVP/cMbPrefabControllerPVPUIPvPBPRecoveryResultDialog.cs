/*
 * Shows the dialog that confirms a BP recovery and polls every frame until the back button or
 * OnClose ends it. It then plays the close sound, hides, waits out the hide animation and destroys
 * its own GameObject.
 */
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	public class cMbPrefabControllerPVPUIPvPBPRecoveryResultDialog : cMbPrefabController
	{
		bool m_IsClose;

		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		public IEnumerator Execute()
		{
			SoundManager.PlaySE( "se009" );
			Show( 0.0f );
			while( true )
			{
				if( base.BackButton == true || m_IsClose)
				{
					SoundManager.PlaySE( "se003" );

					Hide( 0.0f );
					
					while( IsPlaying == true )
					{
						yield return null;
					}
					
					Destroy( gameObject );
					yield break;
				}
				
				yield return null;
			}
		}				

		public void OnClose()
		{
			m_IsClose = true;
		}
	}
}
