/*
 * Shows the pharmacy header: labels for money, make count and facility level, plus Return, Menu
 * and Invest buttons. Each frame the button states are polled into flags that callers read through
 * the Press properties. The pharmacy parameters are taken in Awake, before the first label
 * refresh.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home 
{
	public class cPrefabControllerHomeUIFacilityPharmacyCommon : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer = null;

		private cMbUIControlButton m_ReturnButton = null ;
		private bool m_pressReturn = false ;
		private cMbUIControlButton m_MenuButton = null ;
		private bool m_pressMenu = false ;
		private cMbUIControlButton m_InvestButton = null ;
		private bool m_pressInvest = false ;

		// パラメーター
		private cFacilityPharmacy m_Pharmacy = null;

		public cPrefabControllerHomeUIFacilityPharmacyCommon( aSceneController parentScene )
			: base ( parentScene ){ }
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager ;

			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityPharmacyCommon", false ) ;
			while( ab.IsLoading )
			{
				yield return null ;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty ) ;
			ab.Unload( false ) ;
		}

		public void UpdateShow()
		{
			// Each label is found by its indexer name and set through a callback. Values are read
			// fresh from the player and pharmacy parameters on every call, so calling UpdateShow
			// again after they change brings the labels up to date.
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Money" ,
				(UILabel text)=>{
					text.text = GameManager.ParamManager.Player.Money.ToString();
				}) ;
			
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Count" ,
				(UILabel text)=>{
					text.text = m_Pharmacy.MakeCount.ToString();
				}) ;

			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "FacilityLv" ,
				(UILabel text)=>{
					text.text = m_Pharmacy.Level.ToString();
				}) ;
		}

		public void SetActiveInfo( bool active )
		{
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "BottomInfo" ), active ) ;
		}

		/// <summary>
		/// Reading these properties does not clear the flags.
		/// </summary>
		public bool PressReturn
		{
			get{ return m_pressReturn; }
		}
		public bool PressMenu
		{
			get{ return m_pressMenu; }
		}
		public bool PressInvest
		{
			get{ return m_pressInvest; }
		}

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >() ;

			m_ReturnButton = m_Indexer.getUIController< cMbUIControlButton >( "ReturnButton" ) ;
			m_MenuButton = m_Indexer.getUIController< cMbUIControlButton >( "MenuButton" ) ;
			m_InvestButton = m_Indexer.getUIController< cMbUIControlButton >( "InvestButton" ) ;

			// Must be assigned before UpdateShow, because its callbacks read m_Pharmacy.
			m_Pharmacy = GameManager.ParamManager.Pharmacy;
			UpdateShow();
			ShowInit() ;
		}

		public override void Start()
		{
			InitializeEnd() ;
		}

		//----------------------------------------

		public override void Update()
		{
			if( IsInitialize == false )
			{
				return ;
			}

			if( IsPlaying == true )
			{
				return ;
			}

			// A flag is set on Release and cleared only on Prepare; other states leave it as it
			// was, so a press stays visible across frames until the button resets.
			if( m_ReturnButton.State == eBtnState.Release )
			{
				m_pressReturn = true;
			}
			if( m_ReturnButton.State == eBtnState.Prepare )
			{
				m_pressReturn = false;
			}
			if( m_MenuButton.State == eBtnState.Release )
			{
				m_pressMenu = true;
			}
			if( m_MenuButton.State == eBtnState.Prepare )
			{
				m_pressMenu = false;
			}
			if( m_InvestButton.State == eBtnState.Release )
			{
				m_pressInvest = true;
			}
			if( m_InvestButton.State == eBtnState.Prepare )
			{
				m_pressInvest = false;
			}
		}
	}
}
