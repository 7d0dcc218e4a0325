/*
 * Manages the shared header of the fusion screens. It loads the Upgrade or Evolve base prefab
 * (Evolve also adds a background parented under it) and binds the back and menu buttons, the money
 * label and the title objects. Visible changes go through Apply, which Update runs once whenever
 * m_RqApply is set. Update raises that flag when the player's money differs from the last shown
 * value, and Create raises it one frame after loading. setTitleMode only works in Upgrade mode and
 * defers itself while the prefab is not yet bound.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFusionBase : aPrefabController
	{
		public enum eMode
		{	
			None,
			Upgrade,
			Evolve,
		};

		public enum eTitle
		{
			None,
			One,
			Two,
			Max,
		}

		cMbUIControlIndexer		m_Indexer = null;
		cMbUIControlButton		m_Exit = null;
		cMbUIControlButton		m_Menu = null;
		UILabel					m_Money = null;
		eMode					m_Mode;
		eTitle					m_TitleMode;
		/// <summary>
		/// Sized by eTitle.Max, which is 3, while initIndexer fills only indices 0 and 1.
		/// </summary>
		GameObject[]			m_Title = new GameObject[(int)eTitle.Max];

		/// <summary>
		/// Deferred-apply request, consumed and cleared by Update, which then calls Apply.
		/// </summary>
		bool					m_RqApply;
		/// <summary>
		/// Set by OnDestroy so that Create, resuming after its loads, can tell the controller was
		/// destroyed meanwhile.
		/// </summary>
		bool					m_Destroy;

		cGameParamManager		m_PM;
		int						m_MemoMoney;


		public cPrefabControllerHomeUIFusionBase( aSceneController parentScene ):base( parentScene ){ m_PM = cGameManager.GetInstance().ParamManager; }

		//======================================
		public override void Awake()
		{
			ShowInit();
		}

		/// <summary>
		/// Bound from the instance that Create receives rather than in Awake, so these fields stay
		/// null until loading finishes; BtnExit and BtnMenu return false until then.
		/// </summary>
		void initIndexer(GameObject obj)
		{
			m_Indexer = obj.GetComponent<cMbUIControlIndexer>();
			m_Exit = m_Indexer.getComponent<cMbUIControlButton>("BtnBack");
			m_Menu = m_Indexer.getComponent<cMbUIControlButton>("BtnMenu");
			m_Money = m_Indexer.getComponent<UILabel>("Money");
			m_Title[0] = m_Indexer.getGameObject("Title1");
			m_Title[1] = m_Indexer.getGameObject("Title2");

		}

		//======================================
		public override void Start()
		{
			InitializeEnd();
		}
		//======================================
		public override void Update()
		{
			if( !IsInitialize )	return;
			if( IsPlaying)	return;

			if( m_RqApply )
			{
				m_RqApply = false;
				Apply();
			}

			// m_MemoMoney is assigned in Apply, so a change in money requests Apply once to
			// refresh the label.
			if(m_MemoMoney != m_PM.Player.Money)
			{
				m_RqApply = true;
			}
		}

		public IEnumerator Create(eMode mode)
		{
			m_Mode = mode;

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;

			if(m_Mode == eMode.Upgrade)	ab = rm.Load("UI/Home/UIFusionUpgradeBase");
			else						ab = rm.Load("UI/Home/UIFusionEvolveBase");

			while(ab.IsLoading){
				yield return null;
			}
			GameObject instance = rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload(false);
			initIndexer( instance );
			if(m_Money != null)	m_Money.text = m_PM.Player.Money.ToString();

			if(m_Mode == eMode.Evolve)
			{
				ab = rm.Load("UI/Home/UIFusionEvolveBG");
				while(ab.IsLoading){
					yield return null;
				}
				GameObject bg = rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
				ab.Unload(false);
				CSTransform.SetParent( bg, instance, true );
			}

			// When destroyed during loading, the objects are released instead. Otherwise Create
			// waits one frame and then requests Apply from Update.
			if(m_Destroy) ReleaseObj();
			else{
				yield return null;
				m_RqApply = true;
			}
		}

		public override void OnDestroy()
		{
			ReleaseObj();
			m_Destroy = true;
		}

		void ReleaseObj()
		{
		}

		public bool BtnExit
		{
			get{
				if(m_Exit == null)	return false;
				// The back button counts as Exit, but only once the Exit button itself has been
				// bound.
				if(m_Exit.State == eBtnState.Release || BackButton)	return true;
				return false;
			}
		}

		public bool BtnMenu
		{
			get{
				if(m_Menu == null)	return false;
				if(m_Menu.State == eBtnState.Release)	return true;
				return false;
			}
		}

		public void setTitleMode(eTitle titlemode)
		{
			if(m_Mode != eMode.Upgrade)	return;
			m_TitleMode = titlemode;
			// Before Create has bound the indexer, the title change is stored and applied later by
			// Update.
			if(m_Indexer == null)	m_RqApply = true;
			else	Apply();
		}

		void Apply()
		{
			// Any mode other than Two shows Title1: None or One shows Title1, and Two shows
			// Title2.
			bool isOne = (m_TitleMode != eTitle.Two);
			m_MemoMoney = m_PM.Player.Money;
			if(m_Money != null)	m_Money.text = m_MemoMoney.ToString();
			if(m_Title[0] != null)	CSTransform.SetSafeActive( m_Title[0], isOne );
			if(m_Title[1] != null)	CSTransform.SetSafeActive( m_Title[1], !isOne );
		}
	}
}
