/*
 * Drives a yes/no dialog that confirms a weapon sale. Create loads the dialog prefab over several
 * frames and instantiates it on the UI layer. Awake then finds the two buttons through the
 * indexer, and Start marks initialization as finished. SetInit fills in the total sale price and a
 * warning message that depends on rarity. Update rewrites the PressYes and PressNo flags each
 * frame, so a caller polling them sees a press only on the frame the button reports Release.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai;
using Samurai.UI;

namespace Samurai
{
	namespace App.Home
	{
		/// <summary>
		/// 武器売却ダイアログ.
		/// </summary>
		public class cPrefabControllerHomeUIWeaponListSellDialog : aPrefabController
		{
			public cPrefabControllerHomeUIWeaponListSellDialog(aSceneController parentScene) : base(parentScene){}

			// 選択できるアイテム数の最大値
			private const int SelectMax = 10;

			#region メンバ
			private cMbUIControlIndexer		m_Indexer;						// インデクサ.
			private cMbUIControlButton		m_YesButton;					// YESボタン.
			private bool					m_PressYes;						// YESボタンを押したか.
			private cMbUIControlButton		m_NoButton;						// Noボタン.
			private bool					m_PressNo;						// Noボタンを押したか.
			private UIGrid					m_Grid;

			App.Common.iPrefabControllerCommonThumb[] m_ThumbList;
			App.Common.cThumbAtlasManager			  m_ThumbManager;

	        #endregion

			#region 生成と破棄
	        /// <summary>
			/// 生成.
	        /// </summary>
			public IEnumerator Create()
			{
				cResourceManager	resourceManager = this.ParentScene.ResourceManager;

				// The load runs asynchronously; the loop below yields one frame per check until
				// IsLoading clears.
				cAssetBundle	assetBundle = resourceManager.Load("UI/Home/UIWeaponListSellDialog", false);
				while (assetBundle.IsLoading){
					yield return null;
				}
				
				// The bundle is unloaded only after the prefab has been instantiated from its
				// Object, and Awake runs against that instance.
				resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI, string.Empty);
				assetBundle.Unload(false);
				yield return null;
			}

			public override void Awake ()
			{
				// Awake expects the instantiated root to carry a cMbUIControlIndexer, and it finds
				// the buttons by the child names "YesButton" and "NoButton".
				this.m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
				this.m_YesButton 	= this.m_Indexer.getComponent<cMbUIControlButton>( "YesButton" );
				this.m_NoButton 	= this.m_Indexer.getComponent<cMbUIControlButton>( "NoButton" );
				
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
				// Input is ignored until Start has called InitializeEnd and while IsPlaying is
				// true; on these early returns both flags keep the value from the last full pass.
				if (!this.IsInitialize)
					return;

				if (this.IsPlaying)
					return;
				
				// Each flag is cleared before it is tested, so it is true only for the frame the
				// button state is Release.
				this.m_PressYes			= false;
				if( this.m_YesButton.State == eBtnState.Release )
				{
					this.m_PressYes		= true;
				}
				this.m_PressNo			= false;
				if( this.m_NoButton.State == eBtnState.Release )
				{
					this.m_PressNo		= true;
				}
				
			}

			/// <summary>
			/// 初期設定.
			/// </summary>
			public void SetInit( List<Common.cWeapon> list )
			{
				// getMoney is the sum of every SellPrice in the list; an empty list gives 0 and
				// the normal message.
				int getMoney = 0;
				bool rare = false;

				for( int i = 0; i < list.Count; ++i )
				{
					getMoney += list[i].SellPrice;
					// One is added to the Rare enum value before the compare, so a value of 2
					// becomes 3 and selects the caution text; one such weapon is enough.
					if( ((int)(list[i].Rare) + 1) >= 3 )	// レアリティ3以上はコーション
					{
						rare = true;
					}
				}

				// The delegates capture getMoney and rare after the loop, so the labels show the
				// final totals.
				cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "GetMoney", delegate( UILabel text )
				{
					text.text = getMoney.ToString();
				} );
				cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Confirm", delegate( UILabel text )
				{
					if( rare == true )
						text.text = string.Format(Text.Get( "HomeWeaponListSellConfirmMesRare" ));
					else
						text.text = string.Format(Text.Get( "HomeWeaponListSellConfirmMes" ));
				} );
			}
			#endregion

			#region Get Set
			/// <summary>
			/// Noボタンを押したか.
			/// </summary>
			public bool		PressNo
			{
				get{ return this.m_PressNo; }
			}

			/// <summary>
			/// YESボタンを押したか.
			/// </summary>
			public bool		PressYes
			{
				get{ return this.m_PressYes; }
			}
			#endregion
		}
	}
}
