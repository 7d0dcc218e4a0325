/*
 * Builds the spa header, which has return, menu and town buttons, a campaign marker and a speech
 * line for a guide character. create loads the UISpaChara prefab into its own empty controller
 * first, then the header prefab. It then parents the character under the header's "Chara" node,
 * which exists only once the header is instantiated. Update samples the buttons each frame when
 * idle, and the Press properties report the results.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaHeader : aPrefabController
	{
		//コントローラ
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.UI.cMbUIControlButton m_ReturnButton;
		private cPrefabControllerEmpty m_UIChara;
		private bool m_PressReturn;
		private Samurai.UI.cMbUIControlButton m_MenuButton;
		private bool m_PressMenu;
		private Samurai.UI.cMbUIControlButton m_TownButton;
		private bool m_PressTown;
		private GameObject m_CampaignObject;
		private UILabel m_CharaMessage;

		public cPrefabControllerHomeUISpaHeader(aSceneController parentScene) : base(parentScene)
		{

		}

		/// <summary>
		/// ひとつ戻るボタン
		/// </summary>
		public bool PressReturn
		{
			get
			{
				// The && binds first: this is true on a return release, or on the back input when
				// no generic menu is showing.
				return (m_PressReturn || BackButton && !GenericUI.IsGenericMenuShow);
			}
		}


		/// <summary>
		/// 設定ボタン
		/// </summary>
		public bool PressMenu
		{
			get
			{
				return m_PressMenu;
			}
		}

		/// <summary>
		/// 町に戻るボタン
		/// </summary>
		public bool PressTown
		{
			get
			{
				return m_PressTown;
			}
		}
		

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_MenuButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("MenuButton");
			m_ReturnButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("ReturnButton");
			m_TownButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("TownButton");
			m_CampaignObject = m_Indexer.getGameObject("Campaign");
			m_CharaMessage = m_Indexer.getGameObject("Message").GetComponent<UILabel>();

			// The campaign marker is set only once, in Awake, and Update does not refresh it.
			CSTransform.SetSafeActive(m_CampaignObject, GameManager.ParamManager.Spa.CheckCampaign());

			ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}
			m_PressMenu = (m_MenuButton.State == eBtnState.Release);
			m_PressTown = (m_TownButton.State == eBtnState.Release);
			m_PressReturn = (m_ReturnButton.State == eBtnState.Release);

		}


		public IEnumerator create()
		{
			//	UICharaだけは専用にしないといけないみたい
			m_UIChara = new cPrefabControllerEmpty(this.ParentScene);
			cAssetBundle ab = ParentScene.ResourceManager.Load("UI/Home/UISpaChara", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, m_UIChara, eLayer.UI);
			ab.Unload(false);

			ab = ParentScene.ResourceManager.Load("UI/Home/UISpaHeader", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);

			this.AddChildPrefabController(m_UIChara);
			// m_Indexer comes from the header prefab, so the character can be attached only after
			// both prefabs are in.
			m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
			m_UIChara.Object.transform.localPosition = Vector3.zero;
		}


		public void ChangeMessage(int no)
		{
			switch (no)
			{
				//	入り口だよ
				case 0:
					m_CharaMessage.text = Text.Get("HomeSpaMasterMessage1");
					break;
				//	浴槽選択だよ
				case 1:
				// Any number other than 0, negative ones included, shows the bath-selection
				// message.
				default:
					m_CharaMessage.text = Text.Get("HomeSpaMasterMessage2");
					break;
			}
		}
	}
}
