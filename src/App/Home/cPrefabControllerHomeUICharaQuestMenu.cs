/*
 * Wraps the quest screen's menu prefab. Awake looks up the Menu, Back and Kunoichi buttons and a
 * stamina-gauge anchor by name through the indexer. Update turns each button's Release state into
 * a flag that callers poll through the read-only properties. The flags are refreshed only on
 * frames where initialization has finished and IsPlaying is false. SetStaminaGaugeParent needs
 * Awake to have run first, because it parents the gauge to the anchor found there.
 */
using UnityEngine;
using Samurai.UI;

/** クエスト選択UI */
namespace Samurai.App.Home
{
	// クエスト画面のメニュー
	public class cPrefabControllerHomeUICharaQuestMenu : aPrefabController
	{
		private cMbUIControlButton m_MenuButton;
		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_KunoichiButton;

		/// <summary>
		/// Press flags written only by Update and read through the properties below; each is true
		/// only for a frame in which its button reported Release.
		/// </summary>
		private	bool	m_MenuPress;
		private	bool	m_BackPress;
		private	bool	m_KunoichiPress;

		private GameObject	m_StaminaParent;
		
		/** コンストラクタ */
		public cPrefabControllerHomeUICharaQuestMenu( aSceneController parentScene ) : base( parentScene )
		{
		}

		/** プロパティ：メニューボタン押下	*/
		public bool MenuPress { get{ return( m_MenuPress ); } }
		/** プロパティ：戻るボタン押下	*/
		public bool BackPress { get{ return( m_BackPress ); } }
		/** プロパティ：くのいちボタン押下	*/
		public bool KunoichiPress { get{ return( m_KunoichiPress ); } }
		/** スタミナゲージの親を設定 */
		public void SetStaminaGaugeParent( Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge stamina_gauge )
		{
			// Registers the gauge as a child controller, then moves its object under the anchor.
			AddChildPrefabController( stamina_gauge );
			Transform tr = stamina_gauge.Object.transform;
			tr.parent = m_StaminaParent.transform;
			// Reassigning transform.parent keeps the old world placement, so the local position
			// and scale are reset to put the gauge exactly on the anchor at unit size.
			tr.localPosition = Vector3.zero;
			tr.localScale = Vector3.one;
		}

		/* ================================================================ */
		/* aPrefabController                                                */
		/* ================================================================ */
		/**
		 * 初期化直後の系統に依存しない処理
		 * 専用ローダーなどの参照が有効になるのはStart以降
		 */
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_MenuButton = indexer.getGameObject( "Menu" ).GetComponent<cMbUIControlButton>();
			m_BackButton = indexer.getGameObject( "Back" ).GetComponent<cMbUIControlButton>();
			m_KunoichiButton = indexer.getGameObject( "Kunoichi" ).GetComponent<cMbUIControlButton>();
			m_StaminaParent = indexer.getGameObject( "StaminaParent" );
			ShowInit();
		}
		/** 初期化 */
		public override void Start()
		{
			InitializeEnd();
		}
		/** 更新 */
		public override void Update()
		{
			// 初期化まち
			if( IsInitialize == false )
			{
				return;
			}
			// 待機中か調べる
			if( IsPlaying == true )
			{
				return;
			}
			// Any button state other than Release gives false, so holding a button down does not
			// count as a press.
			m_MenuPress = ( m_MenuButton.State == eBtnState.Release );
			m_BackPress = ( m_BackButton.State == eBtnState.Release );
			m_KunoichiPress = ( m_KunoichiButton.State == eBtnState.Release );
		}
	}
}
