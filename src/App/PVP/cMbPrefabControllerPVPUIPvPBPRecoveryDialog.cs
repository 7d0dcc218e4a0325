/*
 * Runs a modal dialog that restores the player's PvP BP, either directly through a server call or
 * after a trip to the gem shop. Create must run first to supply the result-dialog prefab, the
 * shared cPvPGenericInfo and the parent scene. Execute then polls, once per frame, the flags that
 * the public OnClose, OnRecovery and OnBuyStone methods set, and waits for the hide animation
 * before each step. On a successful recovery the new BP is stored in the shared info, and a result
 * dialog is spawned and awaited. The dialog destroys its own GameObject when Execute ends.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.PVP
{
	
	public class cMbPrefabControllerPVPUIPvPBPRecoveryDialog : cMbPrefabController
	{
		[SerializeField]
		private UILabel m_NeedStone;
		[SerializeField]
		private UILabel m_PossessionStone;
		[SerializeField]
		private GameObject m_Caution;
		[SerializeField]
		private GameObject m_RecoveryButton;
		[SerializeField]
		private GameObject m_BuyButton;

		/// <summary>
		/// The flags are only ever set by the public handlers and read by the Execute loop, so each
		/// press takes effect on the loop's next pass.
		/// </summary>
		bool					m_IsClose;
		bool					m_IsBuyStone;
		bool					m_IsRecovery;
		bool					m_IsExecute;
		GameObject				m_ResultDialogPrefab	= null;
		cMbPrefabControllerPVPUIPvPBPRecoveryResultDialog	m_ResultDialog			= null;
		cPvPGenericInfo			m_Info;
		aSceneController		m_ParentScene			= null;

		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		public void Create( GameObject resultDialogPrefab, cPvPGenericInfo info, aSceneController sc )
		{
			m_ParentScene = sc;
			m_Info = info;
			m_ResultDialogPrefab = resultDialogPrefab;
			UpdateDialog();
		}

		public IEnumerator Execute()
		{
			SoundManager.PlaySE( "se009" );
			Show( 0.0f );
			m_IsExecute = true;
			while( m_IsExecute )
			{
				// The checks run in this order, so a back or close press beats a buy or recovery
				// press made in the same frame.
				if( base.BackButton == true || m_IsClose )
				{
					SoundManager.PlaySE( "se003" );
					m_IsExecute = false;
				}
				else if( m_IsBuyStone == true )
				{					
					Hide( 0.0f );
					
					while( IsPlaying == true )
					{
						yield return null;
					}

					// The dialog stays hidden while the gem shop runs, and is shown again only
					// after the shop's Run has finished.
					cPrefabControllerCommonUIGemShop buyDialog = new cPrefabControllerCommonUIGemShop( m_ParentScene );
					yield return buyDialog.Run();

					UpdateDialog();
				
					Show( 0.0f );

					while( IsPlaying == true )
					{
						yield return null;
					}

					// The flag is cleared only once the dialog is back on screen, so the loop then
					// waits for the next press.
					m_IsBuyStone = false;
				}
				else if( m_IsRecovery == true )
				{
					Hide( 0.0f );
					
					while( IsPlaying == true )
					{
						yield return null;
					}

					cPvPBPRecoveryInfo apiInfo = new cPvPBPRecoveryInfo();
					yield return cGameManager.GetInstance().ParamManager.GameServer.BPRecovery( apiInfo );
					// m_IsExecute is cleared whether or not the server reports success, so a
					// failed recovery closes the dialog with no result dialog.
					if( apiInfo.Success == true )
					{
						m_Info.Bp = apiInfo.Bp;
						CreateResultDialog ();
						// The result dialog destroys itself when it closes, so nothing here
						// releases m_ResultDialog.
						yield return cGameManager.StartCoroutine( m_ResultDialog.Execute() );

					}
					m_IsExecute = false;					
				}
				yield return null;
			}

			Hide( 0.0f );
			
			while( IsPlaying == true )
			{
				yield return null;
			}

			Destroy( gameObject );
		}

		public void OnClose()
		{
			m_IsClose = true;
		}

		public void OnRecovery()
		{
			m_IsRecovery = true;
		}

		public void OnBuyStone()
		{
			m_IsBuyStone = true;
		}

		void UpdateDialog()
		{
		}

		void SetLabel( int needStone, int possessionStone )
		{
			m_NeedStone.text = needStone.ToString();
			bool stoneFlag = needStone > possessionStone;
			m_PossessionStone.text = stoneFlag == true ? string.Format( Text.Get( "CommonContinueShotage" ), possessionStone) : possessionStone.ToString();
		}
		
		void CreateResultDialog ()
		{
			GameObject dialogObj = Instantiate( m_ResultDialogPrefab ) as GameObject;
			// The result dialog is parented under the UI_Over layer root instead of under this
			// dialog.
			CSTransform.SetParentNoChangeLocalTransform( dialogObj, cUtility.GetRoot(eLayer.UI_Over, true), true );
			m_ResultDialog = dialogObj.GetComponent<cMbPrefabControllerPVPUIPvPBPRecoveryResultDialog>();
		}
	}
}
