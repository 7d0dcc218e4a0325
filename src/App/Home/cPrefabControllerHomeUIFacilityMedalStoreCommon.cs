/*
 * Drives the medal store's top bar. Create loads the prefab, and Awake resolves the buttons, the
 * two animated top roots and the currency objects, then fills the currency labels. ChangeShowType
 * shows either the common root or the skill-coin root, and ChangeDisplayCurrency toggles which
 * currency objects are visible. Update polls the back, menu and town buttons into flags that
 * callers read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 勲章交換所商品UI
	/// </summary>
	public class cPrefabControllerHomeUIFacilityMedalStoreCommon : aPrefabController
	{
		/// <summary>
		/// ChangeShowType shows the root matching this value and hides the other.
		/// </summary>
		public enum ShowType{
			Common,
			Coin,		//コイン
		}

		private cMbUIControlIndexer m_Indexer;
		
		private cMbUIControlButton m_BackButton 		= null;
		private bool			   m_PressBack			= false;
		private cMbUIControlButton m_MenuButton			= null;
		private bool			   m_PressMenu 			= false;
		private cMbUIControlButton m_TownButton 			= null;
		private bool			   m_PressTown 			= false;

		private cMbUIInOutAnimationGeneralMove m_TopRootAnim		= null;
		private cMbUIInOutAnimationGeneralMove m_SkillCoinRootAnim	= null;
		/// <summary>
		/// Also true when the inherited BackButton value is true, even if the back button on screen
		/// was not released.
		/// </summary>
		public bool PressBack{
			get{
				return m_PressBack || BackButton;
			}	
		}

		public bool PressMenu{
			get{
				return m_PressMenu;
			}
		}

		public bool PressTown{
			get{
				return m_PressTown;
			}
		}

		public cPrefabControllerHomeUIFacilityMedalStoreCommon(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		// Use this for initialization
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			
			// UIFacilityMedalStoreCommon
			cAssetBundle ab = rm.Load("UI/Home/UIFacilityMedalStoreCommon");
			
			// The prefab is instantiated only after loading finishes; the bundle is unloaded right
			// after.
			while(ab.IsLoading)
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			
			ab.Unload();
			
		}

		public void ChangeShowType(ShowType type){
			// Common shows the top root and hides the skill-coin root; Coin does the opposite.
			PlayTopRootAnim (type == ShowType.Common);

			PlaySkillCoinRoot (type == ShowType.Coin);
		}

		/// <summary>
		/// Assigned in Awake; ChangeDisplayCurrency sets each one's active state independently.
		/// </summary>
		private GameObject m_SkillCoin;
		private GameObject m_SoulCoin;
		private GameObject m_Medal;
		
		/// <summary>
		/// 表示通貨を変更する
		/// </summary>
		/// <param name="skillCoin">If set to <c>true</c> skill coin.</param>
		/// <param name="soulCoin">If set to <c>true</c> soul coin.</param>
		/// <param name="medal">If set to <c>true</c> medal.</param>
		public void ChangeDisplayCurrency(bool skillCoin,bool soulCoin,bool medal){
			CSTransform.SetSafeActive (m_SkillCoin,skillCoin);
			CSTransform.SetSafeActive (m_SoulCoin,soulCoin);
			CSTransform.SetSafeActive (m_Medal,medal);
		}

		/// <summary>
		/// 表示を更新する
		/// </summary>
		public void UpdateShow()
		{
			//所有金
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Money/num", (text) =>
			                                                {
				text.text = GameManager.ParamManager.Player.Money.ToString();
				});
			// 所有宝石
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Gem/num",(text) =>
			                                                {
				text.text = GameManager.ParamManager.Player.Gem.ToString();
				});
			//所有勲章
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Medal/num",(text) =>
			                                                {
				                                                text.text = GameManager.ParamManager.Player.Medal.ToString();
			                                                    });
			// 現魂石
			m_Indexer.searchIndexAndSetupComponent<UILabel>("SoulCoin/num",(text) =>
			                                                {
				text.text = GameManager.ParamManager.Player.SoulCoin.ToString();
				});
			//現スキルコイン
			m_Indexer.searchIndexAndSetupComponent<UILabel>("SkillCoin/num",(text) =>
			                                                {
				text.text = GameManager.ParamManager.Player.SkillCoin.ToString();
				});

		}
		
		#region アニメーションに関する
		/// <summary>
		/// 上に表示する共通のルート
		/// </summary>
		/// <param name="show"></param>
		private void PlayTopRootAnim(bool show)
		{
			// true:show false
			if (show)
			{
				// Animations start only on a real state change, so repeated calls with the same
				// value do nothing.
				if (!m_TopRootAnim.ShowFlg)
				{
					m_TopRootAnim.StartShowAnim();
				}
			}
			else
			{
				if (m_TopRootAnim.ShowFlg)
				{
					m_TopRootAnim.StartHideAnim();
				}
			}
		}

		/// <summary>
		/// スキルコインのルート
		/// </summary>
		/// <param name="show"></param>
		private void PlaySkillCoinRoot(bool show)
		{
			// true:show false
			if (show)
			{
				// Follows the same rule: animate only when the requested state differs from
				// ShowFlg.
				if (!m_SkillCoinRootAnim.ShowFlg)
				{
					m_SkillCoinRootAnim.StartShowAnim();
				}
			}
			else
			{
				if (m_SkillCoinRootAnim.ShowFlg)
				{
					m_SkillCoinRootAnim.StartHideAnim();
				}
			}
		}
		#endregion
		
		
		
		/// <summary>
		/// ウェイク
		/// </summary>
		public override void Awake()
		{
			// Buttons are fetched as UI controllers and animation roots as components, all by path
			// name.
			m_Indexer		= Object.GetComponent<cMbUIControlIndexer>();

			//戻る・メニュー・町へボタン
			m_BackButton	= m_Indexer.getUIController<cMbUIControlButton>("BackButton");
			m_MenuButton	= m_Indexer.getUIController<cMbUIControlButton>("MenuButton");
			m_TownButton	= m_Indexer.getUIController<cMbUIControlButton>("TownButton");

			m_TopRootAnim	 = m_Indexer.getComponent<cMbUIInOutAnimationGeneralMove>("TopCommon");
			m_SkillCoinRootAnim	 = m_Indexer.getComponent<cMbUIInOutAnimationGeneralMove>("TopSkillCoin");


			m_SkillCoin = m_Indexer.getGameObject ("SkillCoin");
			m_SoulCoin = m_Indexer.getGameObject ("SoulCoin");
			m_Medal = m_Indexer.getGameObject ("Medal");

			// Currency labels are filled before ShowInit runs.
			UpdateShow ();

			ShowInit();
		}
		
		/// <summary>
		/// スタート
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update()
		{
			// While uninitialized or playing, the three flags keep their last values.
			if(IsInitialize == false)
			{
				return;
			}
			
			if(IsPlaying == true)
			{
				return;
			}

			// ボタンのチェック
			m_PressBack		= (m_BackButton.State == eBtnState.Release);
			m_PressMenu		= (m_MenuButton.State == eBtnState.Release);
			m_PressTown		= (m_TownButton.State == eBtnState.Release);
		}
		
	}
	
}
