/*
 * Shows the result of one casino draw. SetUp writes the item's name as a win, or the miss text for
 * any special casino item. Create loads the dialog prefab, and Update records close releases,
 * which PressClose hands to the caller once each.
 */
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;

namespace Samurai.App.Home
{
	//! 施設:カジノ
	//	カジノ-賞品表示ダイアログクラス
	public class cPrefabControllerHomeUIFacilityCasinoPrizeDlg : aPrefabController {

		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_CloseButton;
		private bool				m_pressClose;

		//! コンストラクタ
		public cPrefabControllerHomeUIFacilityCasinoPrizeDlg( aSceneController parentScene ) : base ( parentScene ) {
		}

		// 作成
		public IEnumerator Create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;

			cAssetBundle	ab = rm.Load( "UI/Home/UIFacilityCasinoPrizeDlg" );
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}

		//! 設定
		public void SetUp(cItem item)
		{
			// Only ordinary prizes have a null CasinoItem; any non-null casino item, Up included,
			// gets the miss text.
			if ( item.CasinoItem == null )
			{
				// 商品
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Text" , delegate(UILabel text)
					{
						text.text = String.Format( Text.Get( "HomeCasinoSlotResultText" ), item.Name );
					}
				);
			}else{
				// ミス
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Text" , delegate(UILabel text)
					{
						text.text = Text.Get( "HomeCasinoSlotResultMiss" );
					}
				);
			}
		}

		//! Closeを押したか
		public bool PressClose()
		{
			// After a single release, the first call returns true and any later call returns false
			// until the button is released again.
			bool result = m_pressClose;
			m_pressClose = false;
			return result;
		}

	//#############################################################
	// aPrefabController
	//#############################################################
		//! 始動
		public override void Awake() {
			m_Indexer =			Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton =		m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );

			ShowInit();
		}

		//! 時間のかかる初期化処理の終了報告
		public override void Start() {
			InitializeEnd();
		}

		//! 更新
		public override void Update() {
			// Input is ignored until IsInitialize is set and while IsPlaying is true.
			if ( !IsInitialize )
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}

			// The close flag is set on Release; reading it clears it.
			if ( m_CloseButton.State == eBtnState.Release ) { m_pressClose = true; }
			else if ( m_CloseButton.State == eBtnState.Press ) { m_pressClose = false; }
		}
	}
}
