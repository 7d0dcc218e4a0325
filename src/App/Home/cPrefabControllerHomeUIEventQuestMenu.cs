/*
 * Holds the Menu, Back and Kunoichi buttons of the event-quest menu overlay and a node where a
 * stamina gauge can be mounted. Awake finds these by name. Update copies each button's release
 * state into a flag every frame once the menu is initialized and not animating, and callers read
 * those flags.
 */
using System;
using Samurai.UI;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIEventQuestMenu : aPrefabController
	{
		#region 変数・プロパティ
		cMbUIControlButton m_MenuButton = null;
		cMbUIControlButton m_BackButton = null;
		cMbUIControlButton m_KunoichiButton = null;
		
		bool m_MenuPress = false;
		bool m_BackPress = false;
		bool m_KunoichiPress = false;
		
		GameObject m_StaminaParent = null;

		public bool MenuPress
		{
			get
			{
				return m_MenuPress;
			}
		}

		public bool BackPress
		{
			get
			{
				return m_BackPress;
			}
		}

		public bool KunoichiPress
		{
			get
			{
				return m_KunoichiPress;
			}
		}

		#endregion // 変数・プロパティ


		#region void関数
		/// <summary>
		/// コントローラSetter
		/// </summary>
		public void SetStaminaGaugeParent(cPrefabControllerCommonUIStaminaGauge stamina_gauge)
		{
			// The gauge is created elsewhere. This registers it as a child and places it under
			// StaminaParent at zero offset and unit scale. Awake must run first, so that
			// m_StaminaParent is set.
			AddChildPrefabController(stamina_gauge);
			Transform trans = stamina_gauge.Object.transform;
			trans.parent = m_StaminaParent.transform;
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
		}
		#endregion // void関数
		

		#region コンストラクタ
		public cPrefabControllerHomeUIEventQuestMenu(aSceneController parentScene) : base(parentScene)
		{
		}

		#endregion // コンストラクタ

		#region SceneController
		public override void Awake()
		{
			cMbUIControlIndexer control = this.Object.GetComponent<cMbUIControlIndexer>();
			
			m_MenuButton = control.getGameObject("Menu").GetComponent<cMbUIControlButton>();
			m_BackButton = control.getGameObject("Back").GetComponent<cMbUIControlButton>();
			m_KunoichiButton = control.getGameObject("Kunoichi").GetComponent<cMbUIControlButton>();
			m_StaminaParent = control.getGameObject("StaminaParent");
			
			this.ShowInit();
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			if(!this.IsInitialize) { return; }
			if(this.IsPlaying) { return; }
			
			m_MenuPress = (m_MenuButton.State == eBtnState.Release);
			// Here the back flag comes only from the on-screen button; the device back input is
			// not checked.
			m_BackPress = (m_BackButton.State == eBtnState.Release);
			m_KunoichiPress = (m_KunoichiButton.State == eBtnState.Release);
		}
		#endregion // SceneController
	}
}
