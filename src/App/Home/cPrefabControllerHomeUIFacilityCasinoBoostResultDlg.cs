/*
 * Shows the outcome of one boost. SetUp asks the casino which two prize slots were swapped and
 * names both items in one line of text. It enables the one-more button only when another boost is
 * affordable and allowed. Update records close and one-more releases as flags for the owning scene
 * to poll.
 */
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;

namespace Samurai.App.Home
{
	//! 施設:カジノ
	//	カジノ-ブースト結果ダイアログクラス
	public class cPrefabControllerHomeUIFacilityCasinoBoostResultDlg : aPrefabController {

		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_CloseButton;
		private bool				m_pressClose;
		private cMbUIControlButton	m_OneMoreButton;
		private bool 				m_pressOneMore;

		//! コンストラクタ
		public cPrefabControllerHomeUIFacilityCasinoBoostResultDlg( aSceneController parentScene ) : base ( parentScene ) {
		}

		// 作成
		public IEnumerator Create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;

			cAssetBundle	ab = rm.Load( "UI/Home/UIFacilityCasinoBoostResultDlg" );
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}

		//! 設定
		public void SetUp()
		{
			cFacilityCasino casino = GameManager.ParamManager.Casino;
			cPlayer player = GameManager.ParamManager.Player;

			// changeSlot fills both two-element arrays. Entries 0 and 1 each give the drum and
			// slot of one swapped item, used as [drum, slot] into the prize grid.
			int[] changeDrum = new int[2];
			int[] changeSlot = new int[2];
			// 入れ替わったアイテムを取得
			casino.changeSlot( changeDrum, changeSlot );

			cItem[,] beforePrize = casino.getAllPrize;

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Text" , delegate(UILabel text)
				{
					// The format receives drum 0, the item name at its slot, drum 1 and the item
					// name at its slot, in that order.
					text.text = String.Format( Text.Get( "HomeCasinoBoostDlgText" ), changeDrum[0],beforePrize[changeDrum[0], changeSlot[0]].Name,changeDrum[1] , beforePrize[changeDrum[1], changeSlot[1]].Name );
				}
			);

			int boostcost = casino.DrumUpCost;
			int money = player.Money;
			int bunsi = casino.DrumUpCount;
			int bunbo = casino.DrumUpLimit;


			// One more boost is blocked when its cost exceeds the player's money or the used count
			// equals the limit.
			bool enable = true;
			// ブースト代金を払えるか
			if ( boostcost > money || bunsi == bunbo)
			{
				enable = false;
			}

			// ボタンenable
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "OneMoreButton" , delegate(UIButton button)
				{
					button.isEnabled = enable;
				}
			);
		}

		//! Closeを押したか
		public bool PressClose()
		{
			return m_pressClose;
		}
		//! OneMoreを押したか
		public bool PressOneMore()
		{
			return m_pressOneMore;
		}

	//#############################################################
	// aPrefabController
	//#############################################################
		//! 始動
		public override void Awake() {
			m_Indexer =			Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton =		m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			m_OneMoreButton =			m_Indexer.getUIController<cMbUIControlButton>( "OneMoreButton" );

			ShowInit();
		}

		//! 時間のかかる初期化処理の終了報告
		public override void Start() {
			InitializeEnd();
		}

		//! 更新
		public override void Update() {
			if ( !IsInitialize )
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}

			// Each flag turns true on Release and false on Press, and it is not cleared when read
			// through PressClose or PressOneMore.
			if ( m_CloseButton.State == eBtnState.Release ) { m_pressClose = true; }
			else if ( m_CloseButton.State == eBtnState.Press ) { m_pressClose = false; }

			if ( m_OneMoreButton.State == eBtnState.Release ) { m_pressOneMore = true; }
			else if ( m_OneMoreButton.State == eBtnState.Press ) { m_pressOneMore = false; }
		}
	}
}
