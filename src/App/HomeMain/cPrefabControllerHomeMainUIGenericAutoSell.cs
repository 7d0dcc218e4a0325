
/*
 * Runs selling all exchange materials at once. CanSellCheck adds up the sell value of every
 * material whose category is Exchange. Create loads the confirm dialog when that total is
 * positive. Execute shows the dialog and waits for yes or no, asks again if the money would pass
 * the player's cap, calls the server's AutoSell, then shows a result dialog with the amount the
 * server returns. The two dialogs are nested prefab controllers owned by this object and torn down
 * in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.Network;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.HomeMain
{
	public class cPrefabControllerHomeMainUIGenericAutoSell
	{
		// 子Prefabコントローラ
		aSceneController m_ParentScene;
		cPrefabControllerHomeMainUIGenericAutoSellConfirm m_ConfirmDlg;
		cPrefabControllerHomeMainUIGenericAutoSellResult m_ResultDlg;


		public cPrefabControllerHomeMainUIGenericAutoSell( aSceneController parent )
		{
			m_ParentScene = parent;
		}

		public Boolean CanAutoSell { get; private set; }
		public Boolean m_IsCheck = false;
		public Boolean m_WasAutoSell = false;
		public Boolean WasAutoSell { get { return m_WasAutoSell; } }

		public int m_TotalSellPrice = 0;

		public void CanSellCheck()
		{
			this.m_IsCheck = true;
			cGameParamManager paramManager = this.m_ParentScene.ParamManager;

            // 素材一覧を取得して交換コインを参照
			var itemList = paramManager.Player.ItemList.getCategoryList(eItemCategory.Material);
            itemList.ForEach(x =>
            {
                cMaterialItemData data = paramManager.getMaterialItemData((eMaterialItem)x.ID);
                if (data.MaterialCategory == eMaterialItemCategory.Exchange )
                {
                    // Each exchange material adds sell price × count, e.g. 3 coins at 100 add 300.
                    this.m_TotalSellPrice += x.SellPrice * x.Count;
                }
            });

			// A total of zero or less turns auto-sell off.
			if ( this.m_TotalSellPrice <= 0 )
			{
				this.CanAutoSell = false;
				return;
			}
			this.CanAutoSell = true;
		}

		public IEnumerator Create()
		{
			// Create runs the check only if no check has run yet, and stops before loading the
			// dialog when there is nothing to sell.
			if ( !m_IsCheck ) CanSellCheck();
			if ( !CanAutoSell ) yield break;
			yield return CreateConfirm();
		}

		/// <summary>
		/// 確認のダイアログ作成
		/// </summary>
		IEnumerator CreateConfirm()
		{
			var rm = m_ParentScene.ResourceManager;

			m_ConfirmDlg = new cPrefabControllerHomeMainUIGenericAutoSellConfirm( this.m_ParentScene );
			// Polls until the dialog asset has loaded, instantiates it on the Generic layer, then
			// unloads the loaded handle with unloadAllLoadedObjects false.
			var ab = rm.Load( "UI/HomeMain/UIGenericAutoSellConfirmDialog" );
			while ( ab.IsLoading )
			{
				yield return null;
			}
			// プレハブの生成
			rm.InstantiatePrefabUI( ab.Object, m_ConfirmDlg, eLayer.Generic );
			ab.Unload( unloadAllLoadedObjects: false );
		}

		/// <summary>
		/// 結果のダイアログ作成
		/// </summary>
		IEnumerator CreateResult()
		{
			var rm = m_ParentScene.ResourceManager;

			m_ResultDlg = new cPrefabControllerHomeMainUIGenericAutoSellResult( this.m_ParentScene );
			var ab = rm.Load( "UI/HomeMain/UIGenericAutoSellResultDialog" );
			while ( ab.IsLoading )
			{
				yield return null;
			}
			// プレハブの生成
			rm.InstantiatePrefabUI( ab.Object, m_ResultDlg, eLayer.Generic );
			ab.Unload( unloadAllLoadedObjects: false );
		}

		/// <summary>
		/// 全自動売却を実行
		/// </summary>
		public IEnumerator Execute()
		{
			// If m_IsCheck is already true, Execute skips Create, so Create must have run first or
			// m_ConfirmDlg is still null.
			if ( !m_IsCheck ) yield return this.Create();
			if ( !CanAutoSell ) yield break;
			
			m_ConfirmDlg.SetUp();
			while ( !m_ConfirmDlg.IsInitialize )
			{
				yield return null;
			}
			m_ConfirmDlg.Show();
			m_ParentScene.SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );
			// Waits for the dialog to start playing before polling its buttons; after Hide it
			// waits for playing to stop.
			while ( !m_ConfirmDlg.IsPlaying )
			{
				yield return null;
			}
			Boolean exit = false;
			Boolean next = false;
			while ( !exit )
			{
				// No is checked first, and PressNo is also true for the back button.
				if ( m_ConfirmDlg.PressNo )
				{
					exit = true;
				}
				else if ( m_ConfirmDlg.PressYes )
				{
					exit = true;
					next = true;
				}
				yield return null;
			}
			m_ConfirmDlg.Hide();
			while ( m_ConfirmDlg.IsPlaying )
			{
				yield return null;
			}
			if ( !next ) yield break;

			// The money-cap prompt can set CanAutoSell to false, which ends the flow here.
			yield return this.SellConfirmOfMoneyOver();

			if(!CanAutoSell ){ yield break; }

			// The list passed in stays empty as far as this code goes; the result dialog's SetUp
			// reads only the money amount.
			var info = new List<cSellItemParam>();

			int dispGetMoney = 0;	// 表示用売却所持金額
			// 全自動売却実行
			yield return this.m_ParentScene.ParamManager.GameServer.AutoSell(info, okCallBack: new Action<int>((int getMoney) =>
			{
				// The amount shown is whatever the server callback gives; if the callback never
				// runs, 0 is shown.
				dispGetMoney = getMoney;
			}));

			// Set once the server call returns, whether or not the callback ran.
			m_WasAutoSell = true;

			// 結果ポップアップ表示
			yield return this.CreateResult();
			m_ResultDlg.SetUp( info, dispGetMoney );
			while ( !m_ResultDlg.IsInitialize )
			{
				yield return null;
			}
			m_ResultDlg.Show();
			while ( !m_ResultDlg.IsPlaying )
			{
				yield return null;
			}
			exit = false;
			while ( !exit )
			{
				if ( m_ResultDlg.PressYes )
				{
					exit = true;
				}
				yield return null;
			}
			m_ResultDlg.Hide();
			while ( m_ResultDlg.IsPlaying )
			{
				yield return null;
			}
		}

		/// <summary>
		/// 売却結果で持ち過ぎる場合の確認
		/// </summary>
		private IEnumerator SellConfirmOfMoneyOver()
		{
			cPlayer player = this.m_ParentScene.ParamManager.Player;
			// Example with a cap of 1000: money 900 plus a total of 200 makes 1100 > 1000, so the
			// player is asked before selling.
			if ( player.Money + this.m_TotalSellPrice > cPlayer.MoneyMax )
			{
				// 売却異常値チェック
				string cate_name = Text.Get( "CommonItmCate" + string.Format( "{0:00}", (Int32)eItemCategory.Money ) );
				string confirm_mes = String.Format( Text.Get( "HomeMissionUpperLimitDlgMes" ), cate_name, cPlayer.MoneyMax );
				this.m_ParentScene.GenericUI.ShowYesNoDialog( Text.Get( "CommonDlgTitleConfirm" ), confirm_mes, new dYesNoDialogSubmitProcess( ( yes ) =>
				{
					// Yes keeps auto-sell on; No turns it off, and Execute checks the flag after
					// this returns.
					this.CanAutoSell = yes;
				} ), (Int32)eDialogIndex.DefaultOption );
				while ( this.m_ParentScene.GenericUI.IsShowDialog )
				{
					yield return null;
				}
			}
			
		}

		/// <summary>
		/// 削除
		/// </summary>
		public void OnDestroy()
		{
			// Each dialog gets OnDestroy, then Destroy, then is set to null, so a second call does
			// nothing.
			if ( this.m_ConfirmDlg != null )
			{
				this.m_ConfirmDlg.OnDestroy();
				this.m_ConfirmDlg.Destroy();
				this.m_ConfirmDlg = null;
			}
			if ( this.m_ResultDlg != null )
			{
				this.m_ResultDlg.OnDestroy();
				this.m_ResultDlg.Destroy();
				this.m_ResultDlg = null;
			}
		}

		/// <summary>
		/// 全自動売却確認ダイアログ
		/// </summary>
		public class cPrefabControllerHomeMainUIGenericAutoSellConfirm : aPrefabController
		{
			cMbUIControlButton m_Yes;
			cMbUIControlButton m_No;
			UILabel m_TotalMoney;
			UIGrid m_Grid;
			UIScrollView m_ScrollView;
			cMbHomeMainUIGenericAutoSellGridItem m_GridItem;

			public Boolean PressYes { get { return this.m_Yes.State == eBtnState.Release; } }
			/// <summary>
			/// Releasing No or pressing the back button both count as No.
			/// </summary>
			public Boolean PressNo { get { return this.m_No.State == eBtnState.Release || BackButton; } }

			public cPrefabControllerHomeMainUIGenericAutoSellConfirm( aSceneController parent ) : base( parent ) { }

			/// <summary>
			/// セットアップ
			/// </summary>
			public void SetUp()
			{
                // Uses the same Exchange filter as CanSellCheck, reading the category through each
                // item's MaterialItem.
                cItem[] items = (
                    from x in ParamManager.Player.ItemList.getCategoryList(eItemCategory.Material)
                    where x.MaterialItem.MaterialCategory == eMaterialItemCategory.Exchange
                    select x).ToArray();
				int total_money = 0;

				var thumbItems = new List<cMbHomeMainUIGenericAutoSellGridItem>();
				thumbItems.Clear();
				foreach (var item in items)
				{
					// Clones the template row for each item and starts its thumbnail load as a
					// coroutine, so the rows show before their images arrive.
					thumbItems.Add( GameObject.Instantiate(m_GridItem) );
					cMbHomeMainUIGenericAutoSellGridItem thumbItem = thumbItems.Last();

					CSTransform.SetSafeActive( thumbItem.gameObject, true );
					cGameManager.StartCoroutine( thumbItem.SetItem( item, this.ParentScene ) );

					thumbItem.gameObject.SetParentAndResetTransform( m_Grid.gameObject, true );
					// The total shown here is counted again from the items rather than taken from
					// m_TotalSellPrice.
					total_money += item.Count * item.SellPrice;
				}
				m_TotalMoney.text = total_money.ToString() + Text.Get( "GenericAutoSellResultZenyExt" );
			}

			public override void Awake()
			{
				var indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				m_Yes = indexer.getComponent<cMbUIControlButton>( "Yes" );
				m_No = indexer.getComponent<cMbUIControlButton>( "No" );
				m_Grid = indexer.getComponent<UIGrid>( "Grid" );
				m_ScrollView = indexer.getComponent<UIScrollView>( "ScrollView" );
				m_GridItem = indexer.getComponent<cMbHomeMainUIGenericAutoSellGridItem>( "GridItem" );
				m_TotalMoney = indexer.getComponent<UILabel>( "TotalMoney" );

				this.ShowInit();
			}

			public override void Show( float delay = 0.0f )
			{
				base.Show( delay );
				// Repositions the grid and recalculates the bounds; when the content fits without
				// vertical scrolling, it is centred before the scroll position resets.
				m_Grid.Reposition();
				m_ScrollView.InvalidateBounds();
				if ( !m_ScrollView.shouldMoveVertically )
				{
					// scrollViewのPivotを変更
					m_ScrollView.contentPivot = UIWidget.Pivot.Center;
				}
				m_ScrollView.ResetPosition();
				m_ScrollView.InitScrollBounds( false, true );

			}

			public override void Start()
			{
				// Execute waits on IsInitialize after calling SetUp, and this Start hook calls
				// InitializeEnd.
				this.InitializeEnd();
			}

			/// <summary>
			/// Apart from the two guards, the update does nothing.
			/// </summary>
			public override void Update()
			{
				// 初期化されている
				if ( !IsInitialize ) { return; }
				// プレイ中
				if ( IsPlaying ) { return; }
			}

		}

		/// <summary>
		/// 全自動売却結果ダイアログ
		/// </summary>
		public class cPrefabControllerHomeMainUIGenericAutoSellResult : aPrefabController
		{
			cMbUIControlButton m_Yes;
			UILabel m_TotalMoney;

			public Boolean PressYes { get { return this.m_Yes.State == eBtnState.Release; } }

			public cPrefabControllerHomeMainUIGenericAutoSellResult( aSceneController parent ) : base( parent ) { }

			public void SetUp( List<cSellItemParam> items, int totalMoney )
			{
				// Only the total money is shown; the items list is not read.
				m_TotalMoney.text = totalMoney.ToString() + Text.Get( "GenericAutoSellResultZenyExt" );
			}

			public override void Awake()
			{
				var indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				m_Yes = indexer.getComponent<cMbUIControlButton>( "Yes" );
				m_TotalMoney = indexer.getComponent<UILabel>( "TotalMoney" );

				this.ShowInit();
			}

			public override void Start()
			{
				this.InitializeEnd();
			}

			public override void Update()
			{
				// 初期化されている
				if ( !IsInitialize ) { return; }
				// プレイ中
				if ( IsPlaying ) { return; }
			}

		}


	}
}
