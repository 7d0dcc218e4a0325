/*
 * Shows the dialog that confirms a weapon sale has finished, with a single OK button. Its
 * lifecycle matches the sell dialog: Create loads and instantiates the prefab, Awake finds
 * OKButton, and Start ends initialization. SetText fills in the player's money and a result
 * message for the amount earned. Update sets PressOK only for the frame the button is released.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai
{
	namespace App.Home
	{
		/// <summary>
		/// 武器売却完了ダイアログ.
		/// </summary>
		public class cPrefabControllerHomeUIWeaponListSellResultDialog : aPrefabController
		{
	        #region メンバ
			private cMbUIControlIndexer		m_Indexer;						// インデクサ.
			private cMbUIControlButton		m_OKButton;						// OKボタン.
			private bool					m_PressOK;						// OKボタンを押したか.

	        #endregion

			#region 生成と破棄
	        /// <summary>
			/// コンストラクタ.
	        /// </summary>
			/// <param name="parentScene">親となるシーン制御オブジェクト.</param>
	        public cPrefabControllerHomeUIWeaponListSellResultDialog(aSceneController parentScene) : base(parentScene){}

	        /// <summary>
			/// 生成.
	        /// </summary>
			public IEnumerator Create()
			{
				cResourceManager	resourceManager = this.ParentScene.ResourceManager;

				// The method waits for the bundle to finish loading, instantiates it, and unloads
				// it, and it ends there without yielding another frame.
				cAssetBundle	assetBundle = resourceManager.Load("UI/Home/UIWeaponListSellResultDialog", false);
				while (assetBundle.IsLoading){
					yield return null;
				}
				
				resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI, string.Empty);
				assetBundle.Unload(false);
			}

			public override void Awake ()
			{
				this.m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
				this.m_OKButton 	= this.m_Indexer.getComponent<cMbUIControlButton>( "OKButton" );

				this.ShowInit();
			}
			public override void Start()
			{
				this.InitializeEnd();
			}
	        #endregion

			#region Update & Draw
			/// <summary>
	        /// 更新.
	        /// </summary>
			public override void Update()
			{
				// Input is ignored before InitializeEnd and while IsPlaying is true, and PressOK
				// keeps its last value on these returns.
				if (!this.IsInitialize)
					return;

				if (this.IsPlaying)
					return;
				
				// The flag is reset every frame so that a single release reads as one press.
				this.m_PressOK		= false;

				if( this.m_OKButton.State == eBtnState.Release )
				{
					this.m_PressOK	= true;
				}
			}
			#endregion

			#region Get Set
			/// <summary>
			/// OKボタンを押したか.
			/// </summary>
			public bool		PressOK
			{
				get{ return this.m_PressOK; }
			}
			#endregion

			#region public function 
			/// <summary>
			/// テキスト設定.
			/// </summary>
			public void SetText( int getMoney )
			{
				// Money is read once when SetText runs, so the sale should already be applied to
				// the player; the label is not refreshed later.
				cPlayer player		= cGameManager.GetInstance().ParamManager.Player;

				cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Money", delegate( UILabel text )
				{
					text.text = player.Money.ToString();
				} );
				cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Result", delegate( UILabel text )
				{
					// getMoney goes into the localized format string as its first argument.
					text.text = string.Format(Text.Get("HomeWeaponListSellResultMes"), getMoney);
				} );
			}
			#endregion
		}
	}
}
