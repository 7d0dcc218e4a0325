/*
 * Asks the player to confirm raising a town facility by one level. Create loads and instantiates
 * the prefab, and Awake binds the yes and no buttons. Setup then fills the labels from a facility
 * and enables or disables yes depending on whether the player's money covers the next level's
 * cost. Update records each frame whether either button was released, and the caller polls
 * PressYes and PressNo.
 */
using System;
using System.Collections;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUITownInvestDlg : aPrefabController
	{
		/// <summary>
		/// Set in Awake and used by Setup, so Setup must run after the prefab is instantiated.
		/// </summary>
		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton		m_YesButton		 = null;
		private bool										m_pressYes		 = false;
		private cMbUIControlButton		m_NoButton			 = null;
		private bool										m_pressNo			 = false;
		
		
		// コンストラクタ.
		public cPrefabControllerHomeUITownInvestDlg( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		// Prefabの生成.
		public IEnumerator Create()
		{
			// このクラスが直接プレハブ持ってないので自分でRetain使わず黙っていい
			cResourceManager rm = this.ParentScene.ResourceManager;
			
			cAssetBundle ab = rm.Load( "UI/Home/UITownInvestDlg" );
			while( ab.IsLoading ) yield return null;
			
			rm.InstantiatePrefabUI( ab.Object, this );
 			ab.Unload( false );
		}
		
		// 生成後のセットアップ.
		public void Setup( cFacilityBase facility )
		{
			// With no facility, the labels are left untouched and the yes button keeps its current
			// mode.
			if( facility == null ) return;
			
			// テキスト.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "DlgText", ( UILabel lbl ) =>
			                                          {
				lbl.text = string.Format( Text.Get( "FacilityInvestDlgText" ), cFacilityBase.getName( facility.ID ) );
			} );
			
			// レベル表記.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "BeforeLv", ( UILabel lbl ) =>
			{
				lbl.text = facility.Level.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AfterLv", ( UILabel lbl ) =>
			{
				// Shows the level after the purchase; for example, level 3 is shown as 4.
				lbl.text = ( facility.Level + 1 ).ToString();
			} );
			
			// 必要コスト.
			int cost = facility.getNextLevelAmount();
			// 持っている&#129365;.
			int money = GameManager.ParamManager.Player.Money;
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Need", ( UILabel lbl ) =>
			{
				lbl.text = cost.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", ( UILabel lbl ) =>
			{
				// When money falls short, the amount is prefixed with the FacilityTextPink text.
				if( cost > money )
				{
					lbl.text = Text.Get("FacilityTextPink");
					lbl.text += money.ToString();
				}
				else
				{
					lbl.text = money.ToString();
				}
			} );
			
			// The same cost > money test drives the NoMoney notice and the yes button mode. A cost
			// of 500 with 300 money shows the notice and disables yes, while equal amounts count
			// as affordable.
			CSTransform.SetSafeActive( m_Indexer.getGameObject("NoMoney"), cost > money );
			
			if ( cost > money )
			{
				m_YesButton.Mode = eBtnInputMode.Disable;
			}
			else
			{
				m_YesButton.Mode = eBtnInputMode.Enable;
			}
		}
		
		// 施設の取得.
		private cFacilityBase GetFacility( Samurai.App.Common.eFacility facility )
		{
			// Maps each listed facility to its instance in the parameter manager; any other value
			// yields null.
			cGameParamManager param = GameManager.ParamManager;
			switch( facility )
			{
			case eFacility.Casino:				return param.Casino;
			case eFacility.Pharmacy:		return param.Pharmacy;
			case eFacility.Smith:				return param.Smith;
			case eFacility.Market:			return param.Market;
			case eFacility.Store:				return param.Store;
			}
			return null;
		}
	
		//======================================
		//	プロパティ
		//======================================
		//------------------------------------------------------------------------
		/// <summary>
		/// 【はい】を選択
		/// </summary>
		//------------------------------------------------------------------------
		public bool PressYes
		{
			get
			{
				return m_pressYes;
			}
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// 【いいえ】を選択(バックボタン含む)
		/// </summary>
		//------------------------------------------------------------------------
		public bool PressNo
		{
			get
			{
				// The back button also counts as choosing no.
				return m_pressNo || this.BackButton;
			}
		}
		
		
		//======================================
		//	関数
		//======================================
		//------------------------------------------------------------------------
		/// <summary>
		/// 呼ばれるタイミングメソッド
		/// </summary>
		//------------------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_YesButton	= m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			m_NoButton	= m_Indexer.getUIController<cMbUIControlButton>("NoButton");
			
			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if( IsInitialize == false ) return;
			
			if( IsPlaying == true ) return;
			
			// モード取得.
			if( m_YesButton != null ) m_pressYes = m_YesButton.State == eBtnState.Release;
			if( m_NoButton  != null ) m_pressNo  = m_NoButton.State  == eBtnState.Release;
		}
	}
}
