/*
 * Runs the store page: a menu button, a back button, four item slots and a stone campaign banner.
 * Update samples input only when the screen is initialised, not animating and the parent's Util
 * reports SyncOk. checkButton turns a button release into a phase, and only while the phase is
 * None. Execute waits for initialisation and fades in, then loops until the phase becomes Exit or
 * the parent's menu check returns true. Inside the loop it runs the work for the current phase,
 * any pending notice and a banner refresh. While that work runs, the phase is set to Nop so that
 * checkButton ignores input.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Home;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIMyPageStore : aPrefabController
	{
        //==================================================================
        // 定数定義
        //==================================================================
		private const int ItemMax=4;

        //==================================================================
        // private メンバ変数定義
        //==================================================================
		private cSceneControllerHomeMyPageStore	m_Parent;

		private cMbUIControlButton	m_BtnMenu;
		private cMbUIControlButton	m_BtnBack;

		/// <summary>
		/// This starts at -1 while m_NextPage starts at the int default of 0. The first Page phase
		/// therefore sees 0 != -1 and runs PageChange once.
		/// </summary>
		private int					m_CurrentPage	=-1;

		private cMbUIControlButton[]	m_ItemBtn=new cMbUIControlButton[ItemMax];

		private ePhase				m_Phase;
		private cShopItemData		m_Select;
		private bool				m_RqApply;
		private int					m_NextPage;

		private GameObject			m_ShopCampaign = null;

        //==================================================================
        // 生成メソッド
        //==================================================================
		//--------------------------------------------------
		// コンストラクタ
		//--------------------------------------------------
		public cPrefabControllerHomeUIMyPageStore( aSceneController parentScene ):base( parentScene )
		{
			// The cast throws InvalidCastException if the parent scene is not a
			// cSceneControllerHomeMyPageStore.
			m_Parent	=(cSceneControllerHomeMyPageStore)this.ParentScene;
		}
        //==================================================================
        // public メソッド
        //==================================================================
		//--------------------------------------------------
		//--------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer	indexer=Object.GetComponent<cMbUIControlIndexer>();

			m_BtnMenu		=indexer.getComponent<cMbUIControlButton>("BtnMenu");
			m_BtnBack		=indexer.getComponent<cMbUIControlButton>("BtnBack");

			m_ShopCampaign  = indexer.getGameObject( "Campaign" );

			for( int i=0; i<ItemMax; ++i )
			{
				// Slot names are 1-based, so index 0 looks up "Slot1" and index 3 looks up
				// "Slot4".
				m_ItemBtn[ i ]	=indexer.getComponent<cMbUIControlButton>( "Slot" + ( i+1 ) );
			}

			// The banner visibility is set once here and then refreshed on every pass of the
			// Execute loop.
			UpdateGemCampaignDisp();

            // 最小化アニメーション
            ShowInit();
		}

		//--------------------------------------------------
		//--------------------------------------------------
		public override void Start()
		{
            InitializeEnd();
		}

		//--------------------------------------------------
		//--------------------------------------------------
		public override void Update()
		{
	        if( this.IsInitialize == false )
	        {
		        return;
	        }

	        if( this.IsPlaying == true )
	        {
		        return;
	        }
			// Input is ignored until the parent's Util reports SyncOk.
			if( m_Parent.Util.SyncOk == false )
			{
				return;
			}
			checkButton();
		}

		//--------------------------------------------------
		//--------------------------------------------------
		private void checkButton()
		{
			// Any phase other than None means work is pending or running, so new input is dropped.
			if( m_Phase != ePhase.None )
			{
				return;
			}
			// Back, including BackButton, is checked before menu, and menu before the slots. Each
			// one returns as soon as it matches.
			if( m_BtnBack.State == eBtnState.Release || this.BackButton == true )
			{
				m_Phase	=ePhase.Exit;
				return;
			}
			if( m_BtnMenu.State == eBtnState.Release )
			{
				m_Phase	=ePhase.Menu;
				return;
			}

			// The loop does not stop at a match. If several slots release on the same frame, the
			// highest index sets m_Select.
			for( int i=0; i<ItemMax; ++i )
			{
				if( m_ItemBtn[ i].State == eBtnState.Release )
				{
					// Slot 0 leaves m_Select null, and Execute sends that to the stone shop. Slot
					// i above 0 selects DataList[i] at the same index.
					if( i == 0 )
					{
						m_Select	=null;
					}
					else
					{
						m_Select	=m_Parent.Util.DataList[ i ];
					}
					m_Phase	=ePhase.Select;
				}
			}
		}



		//--------------------------------------------------
		// プレハブの生成完了待ち.
		//--------------------------------------------------
		public IEnumerator Create()
		{
			cResourceManager rm	=this.ParentScene.ResourceManager;
	        cAssetBundle	 ab	=rm.Load( "UI/Home/UIMyPageStore" );
	        while( ab.IsLoading == true )
	        {
		        yield return null;
	        }
	        rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
	        ab.Unload();
		}


        //==================================================================
        // コルーチン
        //==================================================================
		//--------------------------------------------------
		// 初期化待ち用コルーチン.
		//--------------------------------------------------
		public IEnumerator WaitCreate()
		{
			while( this.IsInitialize == false )
			{
				yield return null;
			}
		}


		//--------------------------------------------------
		// メインコルーチン.
		//--------------------------------------------------
		public IEnumerator Execute()
		{
			while( this.IsInitialize == false )
			{
				yield return null;
			}

			Show();
			// The page is shown, and the loop does not start until the fade-in has finished.
			this.GenericUI.FadeIn( 0.0f );
			while( this.GenericUI.IsFadePlaying == true )
			{
				yield return null;
			}

			m_Phase	=ePhase.Page;

			while( m_Phase != ePhase.Exit )
			{
				//==================================================
				// サブ画面の終了検知.
				//==================================================
		        {	// Genericのアクションのチェック.
			        // When checkMenu returns true the loop ends at once and goes straight to the
			        // fade-out, skipping the phase work for that pass.
			        if( m_Parent.checkMenu() == true )
			        {
				        break;
			        }
		        }
				
				switch( m_Phase )
				{
					case ePhase.Menu:
						// Nop blocks checkButton while the menu runs. Afterwards the phase returns
						// to None so input is accepted again.
						m_Phase	=ePhase.Nop;
						yield return cGameManager.StartCoroutine( ExecMenu() );
						m_Phase	=ePhase.None;
						break;

					case ePhase.Select:
						// A null selection, which comes from slot 0, goes to the stone shop on the
						// next pass without opening the item dialog.
						if( m_Select == null )
						{
							m_Phase	=ePhase.Stone;
							break;
						}
						yield return cGameManager.StartCoroutine( cMyPageStoreDialog.Execute( ParentScene, m_Select ) );
						// A Shotage result sends the player on to the stone shop. An OK result
						// sets m_RqApply, and every other result simply returns the phase to None.
						if( cMyPageStoreDialog.Result == MyPageStore.eResult.Shotage )
						{
							m_Phase	=ePhase.Stone;
							break;
						}
						if( cMyPageStoreDialog.Result == MyPageStore.eResult.OK )
						{
							m_RqApply	=true;
						}
						m_Phase	=ePhase.None;
						break;
					case ePhase.Stone:
						m_Phase	=ePhase.Nop;
						yield return cGameManager.StartCoroutine( StoneShop() );
						m_Phase	=ePhase.None;
						break;
					case ePhase.Page:
						// Pages change only when m_NextPage differs from the current page. Either
						// way the phase ends as None.
						if( m_CurrentPage != m_NextPage )
						{
							m_Phase	=ePhase.Nop;
							yield return cGameManager.StartCoroutine( PageChange() );
						}
						m_Phase	=ePhase.None;
						break;
				}
				// Pending notices are checked and run after each phase dispatch, before the next
				// frame.
				if( GameManager.Notice.Check() == true )
				{
					yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
				}

				UpdateGemCampaignDisp();

				yield return null;
			}

			//==================================================
			// 終了アニメーション.
			//==================================================
			this.GenericUI.FadeOut( 0.0f );
			while( this.GenericUI.IsFadePlaying == true )
			{
				yield return null;
			}
			Hide();
		}
        //--------------------------------------------------
        //--------------------------------------------------
		private IEnumerator ExecMenu()
		{
	        this.GenericUI.ShowGenericMenu();
	        while( this.GenericUI.IsGenericMenuShow == true )
	        {
		        // checkMenu is polled every frame while the menu is open, but its result is not
		        // used here.
		        m_Parent.checkMenu();
		        yield return null;
	        }
		}

		private IEnumerator StoneShop()
		{
			// Each visit builds a new gem shop controller and waits until it finishes running.
			cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop( ParentScene );

			yield return cGameManager.StartCoroutine( GemShop.Run() );
		}

		private IEnumerator PageChange()
		{
			m_CurrentPage	=m_NextPage;
			// The chosen page is published through the static SelectPage, and m_RqApply is set.
			cPrefabControllerHomeUIMyPageStorePageCtrlItem.SelectPage	=m_CurrentPage;
			m_RqApply	=true;
			yield return null;
		}

		//--------------------------------------------------
		// ストーン購入バナー表示更新.
		//--------------------------------------------------
		private void UpdateGemCampaignDisp()
		{
			// The null check skips the refresh when Awake found no "Campaign" object.
			if( m_ShopCampaign != null )
			{
                CSTransform.SetSafeActive( m_ShopCampaign, ParamManager.IsOpenGemBuyCampain() );
			}
		}

        //==================================================================
        // enum 定義
        //==================================================================
		enum ePhase
		{
			/// <summary>
			/// None means input is being accepted. Nop means a sub-coroutine is running, which
			/// checkButton treats as busy.
			/// </summary>
			None,
			Nop,
			Select,
			Exit,
			Stone,
			Page,
			Menu,
		}
	}
}
