/*
 * Controls the casino's shared header. It shows the player's money and records Return and Menu
 * button releases as flags that the scene polls. Create loads the prefab, and Awake binds the
 * buttons and fills the money label once. UpdateShowMoney can be called again whenever money
 * changes.
 */
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;

namespace Samurai.App.Home
{
	//! 施設:カジノ
	//	カジノ-共通クラス
	public class cPrefabControllerHomeUIFacilityCasinoCommon : aPrefabController {
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_ReturnButton;
		private bool				m_pressReturn;
		private cMbUIControlButton	m_MenuButton;
		private bool				m_pressMenu;
		//! 作成
		public IEnumerator Create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;

			cAssetBundle	ab = rm.Load( "UI/Home/UIFacilityCasinoCommon" );
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		//! コンストラクタ
		public cPrefabControllerHomeUIFacilityCasinoCommon( aSceneController parentScene ) : base ( parentScene ) {
		}

		//! お金を更新
		public void UpdateShowMoney()
		{
			// Player.Money is read at call time, so the label changes only when this method is
			// called; nothing here refreshes it on its own.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money" , delegate(UILabel text)
				{
					text.text = GameManager.ParamManager.Player.Money.ToString();
				}
			);
		}
		//! Returnボタンを押したか
		public bool PressReturn()
		{
			return m_pressReturn;
		}

		//! Menuボタンを押したか
		public bool PressMenu()
		{
			return m_pressMenu;
		}

	//#############################################################
	// aPrefabController
	//#############################################################
		//! 始動
		public override void Awake() {
			m_Indexer =			Object.GetComponent<cMbUIControlIndexer>();
			m_ReturnButton =	m_Indexer.getUIController<cMbUIControlButton>( "ReturnButton" );
			m_MenuButton =		m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );

			UpdateShowMoney();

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

			// Flags turn true on Release and false on Press; reading them through PressReturn or
			// PressMenu leaves them set.
			if ( m_ReturnButton.State == eBtnState.Release ) { m_pressReturn = true; }
			else if ( m_ReturnButton.State == eBtnState.Press ) { m_pressReturn = false; }

			if ( m_MenuButton.State == eBtnState.Release ) { m_pressMenu = true; }
			else if ( m_MenuButton.State == eBtnState.Press ) { m_pressMenu = false; }
		}
	}
}
