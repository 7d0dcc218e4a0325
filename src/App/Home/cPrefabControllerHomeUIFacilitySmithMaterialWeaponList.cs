/*
 * Lets the player choose material weapons to feed into a base weapon at the smith and shows the
 * resulting experience, cost and stats. Create loads the prefab and effect popup, Awake caches the
 * UI parts, and CreateItem builds one grid parameter per owned weapon except the base, plus a pool
 * of thumbnails the virtual grid rebinds while scrolling. Selections live in m_MaterialList as
 * weapon/count pairs; GetMaterialList expands them into a flat list that m_Smith uses for
 * experience, cost and level-up results. Ordinary weapons toggle on tap, while material items set
 * LastSelectMaterial so the owning scene can run ExecuteMaterialWeaponSelect to pick a count with
 * a slider. Update turns button releases into Press flags that the owning scene polls.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// [ホーム UI] 鍛冶 合成素材武器一覧.
	/// </summary>
	public class cPrefabControllerHomeUIFacilitySmithMaterialWeaponList : aPrefabController
	{
		//=========================================================================================
		// 定数.
		//=========================================================================================
		/// <summary>素材武器最大選択数.</summary>
		private const int SELECT_MAX = 999;

		/// <summary>武器サムネイルのスケール値.</summary>
		private const float THUMB_SCALE = 0.9f;

		//=========================================================================================
		// 変数.
		//=========================================================================================
		private cMbUIControlIndexer m_Indexer = null;
		/// <summary>
		/// Each Press flag is recomputed every Update from its button's Release state, and forced
		/// to false while TapLock is set.
		/// </summary>
		private cMbUIControlButton m_SortButton = null;
		private bool m_PressSort = false;
		private cMbUIControlButton m_DecideButton = null;
		private bool m_PressDecide = false;
		private cMbUIControlButton m_ClearButton = null;
		private bool m_PressClear = false;
		/// <summary>
		/// Created in CreateItem and set to null by ClearCellItem, so StartThumbManager and
		/// FinishThumbManager need CreateItem to have run first.
		/// </summary>
		private cThumbAtlasManager m_ThumbManager = null;
		private cFacilitySmith m_Smith = null;
		private cWeapon m_BaseWeapon = null;
		private cWeapon m_AfterWeapon = null;
		/// <summary>
		/// Holds only as many thumbnails as the grid can show at once; the virtual grid binds them
		/// to entries of m_ThumbListParam as the view scrolls.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_ThumbList = null;
		private cWeaponSortManager m_SortManager = null;
		private cMbUICommonScrollViewController m_ScrollController = null;
		private cMbUIVirtualGrid m_VGrid = null;
		private cPlayer m_Player = null;
		/// <summary>
		/// Refreshed from the player on every CreateItem call.
		/// </summary>
		private List<cWeapon> m_List = new List<cWeapon>();
		/// <summary>
		/// Selected materials with their counts; TapItem adds ordinary weapons with a count of 1,
		/// and ExecuteMaterialWeaponSelect keeps one entry per material weapon.
		/// </summary>
		private List<cSelectInfo> m_MaterialList = new List<cSelectInfo>();
		/// <summary>
		/// One cWeaponThumbGridItemParam per listed weapon, never the base; each Check mirrors that
		/// weapon's selected count, and a grid item's ParamIndex indexes into this list in its
		/// current sorted order.
		/// </summary>
		private ArrayList m_ThumbListParam = new ArrayList();
		/// <summary>
		/// Passed to GetStrengtheningCost each time the price is recalculated.
		/// </summary>
		private bool m_CampaignCostDown = false;
		private cPrefabControllerCommonUISortDialog m_SortDialog = null;
		private cMbUIControlButton m_BaseChangeButton = null;
		private bool m_PressBaseChange = false;
		private cMbUICommonWeaponStatus m_mbWeaponStatus = null;
		private GameObject m_Caution = null;
		private GameObject m_MaterialSelect = null;
		private cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup = null;


		/// <summary>
		/// Created on the first ExecuteMaterialWeaponSelect call and reused after that.
		/// </summary>
		private cPrefabControllerCommonSliderSelect m_SliderSelect = null;

		//=========================================================================================
		// [構築・破棄].
		//=========================================================================================
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerHomeUIFacilitySmithMaterialWeaponList( aSceneController parentScene, bool costdown ) : base( parentScene )
		{
			m_CampaignCostDown = costdown;
		}

		//=========================================================================================
		// [プロパティ] .
		//=========================================================================================
		/// <summary>決定ボタン押下.</summary>
		public bool PressDecide{ get{ return m_PressDecide; } }
		/// <summary>外すボタン押下.</summary>
		public bool PressClear{ get{ return m_PressClear; } }
		/// <summary>ベース武器取得.</summary>
		public cWeapon BaseWeapon{ get{ return m_BaseWeapon; } }
		/// <summary>タップロック.</summary>
		public bool TapLock{ get; set; }
		/// <summary>素材武器選択時、設定は直近に選択したもの、取得後は開放.</summary>
		public cWeaponThumbGridItemParam LastSelectMaterial{ get; private set; }
		/// <summary>ベースチェンジボタン押下.</summary>
		public bool PressBaseChange{ get{ return m_PressBaseChange; } }
		/// <summary>スペシャルメニュー押下.</summary>
		public bool PressSpecial{ get{ return m_mbWeaponStatus.PressSpecial; } }
		/// <summary>サムライボタン押下.</summary>
		public bool PressPersonal{ get{ return m_mbWeaponStatus.PressPersonalSamuraiList; } }

		/// <summary>
		/// Expands each selection by its count, e.g. entries (A, 3) and (B, 1) give [A, A, A, B]; a
		/// new list is built on every read.
		/// </summary>
		public List<cWeapon> GetMaterialList
		{
			get
			{
				return m_MaterialList.SelectMany( v =>
				{
					return Enumerable.Repeat( v.weapon, v.count );
				} ).ToList();
			}
		}

		//=========================================================================================
		// [通常メソッド].
		//=========================================================================================
		/// <summary>
		/// このコントローラが持っているGameObjectを破棄します.
		/// </summary>
		public override void OnDestroy()
		{
			// Also clears the references so a second call does nothing.
			DestroySortDialog();
			if( m_EffectPopup != null )
			{			
				m_EffectPopup.Destroy( true );
				m_EffectPopup = null;
			}
		}

		private void DestroySortDialog()
		{
			if( m_SortDialog != null )
			{
				m_SortDialog.Destroy( true );
				m_SortDialog = null;
			}
		}

		/// <summary>
		/// 生成処理.
		/// </summary>
		public IEnumerator Create()
		{
			//コンストラクタ
			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup( ParentScene );
			// The popup is built first so its object exists when it is parented under this UI once
			// the prefab is instantiated.
			yield return cGameManager.StartCoroutine( m_EffectPopup.Create( eLayer.UI ) );

			//UI生成
			cResourceManager resourceManager = this.ParentScene.ResourceManager;
			// Waits frame by frame for the bundle, instantiates the prefab as this controller's
			// object, then releases the bundle.
			cAssetBundle ab = resourceManager.Load( "UI/Home/UIFacilitySmithMaterialWeaponList" );
			while( ab.IsLoading == true ) yield return null;
			resourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );//不要になったら破棄
			CSTransform.SetParent( m_EffectPopup.Object, this.Object, true );
			// Ensures no material is pending a slider selection when the screen first appears.
			LastSelectMaterial = null;

			//共通WeaponStatus作成
			yield return m_mbWeaponStatus.CreatePrefabs( this, eLayer.UI );
		}
		/// <summary>
		/// 素材選択中の情報を破棄する
		/// </summary>
		public void reload()
		{
			// Clears all selections and zeroes every Check, but refreshes no labels or grid;
			// UpdateShow must follow for the screen to match.
			m_MaterialList.Clear();
			for( int i = 0; i < m_ThumbListParam.Count; i++ )
			{
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				param.Check = 0;
			}
		}
		

		/// <summary>
		/// ベース武器を変更する.
		/// </summary>
		/// <param name="baseWpn">ベース武器.</param>
		public IEnumerator ChangeBaseWeapon( cWeapon baseWpn )
		{
			//武器ステータス
			yield return m_mbWeaponStatus.ReleaseAtlas();
			// The grid is cleared before the parameter list changes so no thumbnail stays bound to
			// a removed entry.
			m_VGrid.Clear();

			cWeapon oldBaseWpn = m_BaseWeapon;
			m_BaseWeapon = baseWpn;
			// The new base can no longer be a material; RemoveMaterial matches it by Serial.
			RemoveMaterial( m_BaseWeapon );//素材削除


			for( int i = 0; i < m_ThumbListParam.Count; i++ )
			{
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				// Matches by reference and removes only the first match, the new base's own entry.
				if( param.Weapon == m_BaseWeapon )
				{
					m_ThumbListParam.RemoveAt( i );
					break;
				}
			}
			// The previous base becomes a normal list entry with Check 0, appended at the end
			// until a later sort moves it.
			cWeaponThumbGridItemParam oldBaseParam = new cWeaponThumbGridItemParam( oldBaseWpn );
			m_ThumbListParam.Add( oldBaseParam );

			m_VGrid.SetParam( m_ThumbListParam );

			//ベース武器情報
			yield return cGameManager.StartCoroutine( SetUpBaseWeaponInfo() );
		}

		/// <summary>
		/// リスト内のアイテムを生成する.
		/// </summary>
		/// <param name="baseWpn">ベース武器.</param>
		public IEnumerator CreateItem( cWeapon baseWpn )
		{
			// Full rebuild: ClearCellItem also empties m_ThumbListParam and m_MaterialList, so
			// every earlier selection is dropped.
			m_List = m_Player.GetMaterialSubdivisionWeaponList();
			m_ThumbListParam.Clear();
			ClearCellItem();

			//武器ステータス
			yield return m_mbWeaponStatus.ReleaseAtlas();
			m_BaseWeapon = baseWpn;
			// The base must be set before the loop below so that it can be left out of the list.
			yield return cGameManager.StartCoroutine( SetUpBaseWeaponInfo() );


			for( int i=0; i<m_List.Count; ++i )
			{
				cWeapon wp = m_List[ i ];
				if( wp == m_BaseWeapon )	continue;//ベースは出さない

				cWeaponThumbGridItemParam param = new cWeaponThumbGridItemParam( wp );
				m_ThumbListParam.Add( param );
			}
			// Only visible cells get thumbnails, e.g. a grid of 20 cells with 7 weapons creates 7,
			// while 50 weapons still create 20.
			int thumbCreateNum = m_VGrid.GridItemMax;//表示させる数だけ作る
			if( m_ThumbListParam.Count < thumbCreateNum )
			{
				thumbCreateNum = m_ThumbListParam.Count;
			}

			m_ThumbList = new cPrefabControllerCommonItemThumb[ thumbCreateNum ];
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( ParentScene, m_ThumbList, eLayer.UI, THUMB_SCALE ) );

			for( int i=0; i<m_ThumbList.Length; ++i )
			{
				cPrefabControllerCommonItemThumb thumb = m_ThumbList[ i ];
				thumb.setNew( true, true );
				AddChildPrefabController( thumb );

				// Each thumbnail gets a weapon grid item component and joins the virtual grid as
				// one reusable cell.
				cMbUICommonWeaponThumbGridItem gridItem = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb( thumb, false );

				m_VGrid.AddItem( gridItem );
			}

			//サムネイルマネージャー.
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( m_ThumbList, null );

			//ソート
			if( m_SortManager == null )
			{
				// The sort manager and dialog are created only on the first CreateItem call; later
				// rebuilds keep the chosen sort.
				m_SortManager = new cWeaponSortManager( cWeaponSortComparer.eSortScene.CompositeMaterialList );
				
				m_SortDialog = new cPrefabControllerCommonUISortDialog( ParentScene );
				// Waits until the dialog reports itself initialised so ChangeSort can use it right
				// away.
				yield return m_SortDialog.Create( m_SortManager, m_SortManager.SortType, eLayer.UI );
				while( m_SortDialog.IsInitialize == false ) yield return null;
			}

			//表示をセット
			m_VGrid.SetParam( m_ThumbListParam );
		}

		/// <summary>
		/// オープン処理の直後にやる初期化.
		/// </summary>
		public void SetUp()
		{
			//所有数.
			int max = m_Player.WeaponSlotCount;
			int count = m_Player.NormalWeaponCount;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "ItemCount", ( label )=>
				{
					// The over-limit text key is used once the owned count reaches the slot count,
					// e.g. 100 owned with 100 slots.
					string propKey = (count < max)? "CommonNumerator" : "CommonNumeratorOver";
					label.text = string.Format( Text.Get( propKey ), count );
				}
			);
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "ItemCountMax", ( label )=>
				{
					label.text = string.Format( Text.Get( "CommonDenominator" ), max );
				}
			);

			//ノーアイテム.
			bool isNoItem = (m_ThumbListParam.Count <= 0);
			// The empty-list message shows only when no weapon besides the base is listed.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "ListNothing" ), isNoItem );

			UpdateMoney();
		}

		/// <summary>
		/// 表示の更新.
		/// </summary>
		public void UpdateMoney()
		{
			//所持金.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", ( label )=>
				{
					label.text = m_Player.Money.ToString();
				}
			);
		}

		/// <summary>
		/// セルのアイテム削除
		/// </summary>
		public void ClearCellItem()
		{
			// Safe to call before any thumbnails exist, which happens on the first CreateItem.
			if( m_ThumbList == null )	return;

			for( int i = 0; i < m_ThumbList.Length; ++i )
			{
				cPrefabControllerCommonItemThumb thumb = m_ThumbList[ i ];
				if( thumb == null )	continue;

				//アトラスの更新が走っていたら除外
				m_ThumbManager.remove( thumb );
				RemoveChildPrefabController( thumb );
				m_VGrid.RemoveItem( thumb.Object );
				thumb.Destroy( true );
			}

			m_ThumbManager = null;

			m_ThumbList = null;
			// Clearing the parameters and selections here is what makes CreateItem start from an
			// empty selection.
			m_ThumbListParam.Clear();
			m_MaterialList.Clear();
			m_VGrid.Clear();
		}

		/// <summary>
		/// グリッドを並び直す.
		/// </summary>
		public void RepositionItem( bool resetScroll = false )
		{
			// Order matters: the grid is emptied, the parameters are sorted, and then the grid is
			// rebuilt before the scroll position is reset or just updated.
			m_VGrid.Clear();
			applySort();
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			if( resetScroll == true )
			{
				m_ScrollController.ResetScroll();
			}
			else
			{
				m_ScrollController.UpdateScroll();
			}
		}

		/// <summary>
		/// 表示更新.
		/// </summary>
		public void UpdateShow()
		{
			SetSelectCount();
			SetExp();
			SetPrice();
			SetEnableClearBtnAndDecideBtn();
			// The material prompt is hidden only when the total selected count is exactly
			// SELECT_MAX.
			CSTransform.SetSafeActive( m_MaterialSelect, !(m_MaterialList.Sum( v => v.count ) == SELECT_MAX) );

			//進化可能かどうか
			bool is_max = false;
			cWeapon after;
			if( m_BaseWeapon != null )
			{
				// is_max reports that the selection would push the base past its limit; with no
				// base it stays false.
				m_Smith.calcWeaponLevelup( m_BaseWeapon, GetMaterialList, out after, out is_max );
			}

			bool can_select = true;
			// New picks are allowed only while the total stays below SELECT_MAX and the base has
			// not yet reached its limit.
			if( m_MaterialList.Sum( v => v.count ) < SELECT_MAX && !is_max )
			{
				can_select = true;
			}
			else
			{
				can_select = false;
			}


			//サムネイルの選択可否
			if( m_ThumbList == null ) return;//生成されていない
			for( int i=0; i<m_ThumbListParam.Count; ++i )
			{
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[ i ];
				// Button modes: selectable and checked gives Grayout, selectable and unchecked
				// gives Enable, and when not selectable a checked item stays Enable while an
				// unchecked one becomes TapDisable. The base, favourite and equipped weapons are
				// never selectable, and at the base's level cap only materials with an effect can
				// be picked.
				if( can_select == true && param.Weapon != m_BaseWeapon && param.Weapon.Favo != true && param.Weapon.Equip != true
					&& !(m_BaseWeapon.CheckLevelMax() == true && param.Weapon.Effect == 0) )//ベースがレベル上限なら、レア効果ありの素材のみ選択可
				{
					if( param.Check > 0 )
					{
						param.ButtonMode = eBtnInputMode.Grayout;
					}
					else
					{
						param.ButtonMode = eBtnInputMode.Enable;
					}
				}
				else
				{
					if( param.Check > 0 )
					{
						param.ButtonMode = eBtnInputMode.Enable;
					}
					else
					{
						param.ButtonMode = eBtnInputMode.TapDisable;
					}
				}
			}
			// The grid is refreshed to show the new modes, then the base stats preview is
			// recalculated.
			m_VGrid.Refresh();
			UpdateBaseWeaponInfo();
		}

		/// <summary>
		/// サムネイル画像の再読み込み.
		/// </summary>
		public void ReloadThumb()
		{
			//サムネクリアして、Controllerもクリアすると復帰できる.
			m_VGrid.Clear();
			// Clearing and refreshing the grid rebinds every cell, which reloads the thumbnail
			// images.
			m_VGrid.Refresh();
		}

		/// <summary>
		/// 所有数表示更新.
		/// </summary>
		public void SetSelectCount()
		{
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "SelectCount", ( label )=>
				{
					// Shows the total of all counts, so a material selected five times adds 5.
					label.text = string.Format( Text.Get( "CommonNumerator" ), m_MaterialList.Sum( v => v.count ) );
				}
			);

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "SelectCountMax", ( label )=>
				{
					label.text = string.Format( Text.Get( "CommonDenominator" ), SELECT_MAX );
				}
			);
		}

		/// <summary>
		/// 経験値更新
		/// </summary>
		public void SetExp()
		{
			if( m_BaseWeapon == null ) return;
			
			cWeapon after;
			bool is_max;
			m_Smith.calcWeaponLevelup( m_BaseWeapon, GetMaterialList, out after, out is_max );

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Exp", ( label )=>
				{
					// Shows the experience gained, the after-upgrade value minus the current one,
					// and turns red once the result reaches the limit.
					label.text = (after.Exp - m_BaseWeapon.Exp).ToString();

					if( is_max )//上限以上なら
					{
						label.color = Color.red;
					}
					else
					{
						label.color = Color.white;
					}
				}
			);
		}

		/// <summary>
		/// 金額更新.
		/// </summary>
		public void SetPrice()
		{
			// When the cost is more than the player's money, the amount is formatted with the
			// SmithTextPink text instead of shown as a plain number.
			int cost = m_Smith.GetStrengtheningCost( m_BaseWeapon, GetMaterialList, m_CampaignCostDown );
			int money = m_Player.Money;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", ( text )=>
				{
					if( cost > money )
					{
						text.text = string.Format( Text.Get( "SmithTextPink" ), cost );
					}
					else
					{
						text.text = cost.ToString();
					}
				}
			);
		}

		/// <summary>
		/// 外すボタンによる選択解除ボタン制御
		/// </summary>
		public void SetEnableClearBtnAndDecideBtn()
		{
			bool is_enable = true;
			// Both buttons become tappable only when at least one material is selected; otherwise
			// they are set to TapBuzzer.
			if( m_MaterialList.Sum( v => v.count ) <= 0 )
			{
				is_enable = false;
			}

			if( is_enable )
			{
				m_ClearButton.Mode = eBtnInputMode.Enable;
				m_DecideButton.Mode = eBtnInputMode.Enable;
			}
			else
			{
				m_ClearButton.Mode = eBtnInputMode.TapBuzzer;
				m_DecideButton.Mode = eBtnInputMode.TapBuzzer;
			}
		}

		/// <summary>
		/// ソート適用.
		/// </summary>
		public void applySort()
		{
			// Does nothing until CreateItem has created the sort manager.
			if( m_SortManager == null )	return;

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "SortText", ( label )=>
				{
					label.text = m_SortManager.SortText;
				}
			);

			for( int i=0; i<m_ThumbList.Length; ++i )
			{
				// Each thumbnail gets the current sort type.
				m_ThumbList[ i ].SortType = m_SortManager.SortType;
			}

			// Reorders the parameters in place, which changes the ParamIndex each cell refers to,
			// so the grid has to be refreshed afterwards as RepositionItem does.
			m_ThumbListParam.Sort( new cWeaponThumbGridItemParam.cComparer( m_SortManager ) );
		}

		/// <summary>
		/// ソート変更用のダイアログを表示.
		/// </summary>
		public IEnumerator ChangeSort()
		{
			//変更.
			m_SortButton.Reset();
			m_PressSort = false;
			
			m_SortDialog.UpdateFocus( m_SortManager.SortType );
			m_SortDialog.Show();
			// Waits one frame at a time until the dialog's close button is pressed.
			while( true )
			{
				yield return null;
				if( m_SortDialog.ClosePress ) break;
			}
			// Only the sort manager changes here; the list order changes when applySort next runs.
			m_SortManager.ChangeSort( m_SortDialog.SortWeaponType );
			m_SortDialog.Hide();
		}

		/// <summary>
		/// ソートボタンが押されたかどうか.
		/// </summary>
		public bool PressSort()
		{
			return m_PressSort;
		}

		/// <summary>
		/// アイテムのタップ
		/// </summary>
		public void TapItem()
		{
			if( m_ThumbList == null ) return;

			// Takes the first pressed thumbnail and turns its grid cell into an index in
			// m_ThumbListParam; -1 means no item was tapped.
			int TapGridIndex = -1;
			for( int i = 0; i < m_ThumbList.Length; i++ )
			{
				if( m_ThumbList[i] == null ) continue;
				if( m_ThumbList[i].Press == false ) continue;
				cMbUIVirtualGridItem mbUIVirtualGridItem = m_ThumbList[i].Object.GetComponent<cMbUIVirtualGridItem>();
				if( mbUIVirtualGridItem == null ) continue;
				TapGridIndex = mbUIVirtualGridItem.ParamIndex;
				break;
			}

			//アイテムタップ時
			if( TapGridIndex != -1 )
			{
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[ TapGridIndex ];
				//選択.
				bool is_selected = param.Check != 0;

				cWeapon weapon = param.Weapon;
				// Ordinary weapons toggle between unselected and a count of 1, while a tapped
				// material weapon is only recorded for the slider flow.
				if( weapon.Data.IsMaterial == false )
				{
					//武器の場合は素材選択は関係ない
					if( is_selected == true )
					{
						//選択中から選択なし
						//素材選択中だけど選択なしにしたい場合とか
						m_MaterialList.RemoveAll( v => v.weapon == weapon );
						param.Check = 0;
					}
					else
					{
						//参照タイプだと変更が追従してしまって、選択解除時にうまく消せない
						m_MaterialList.Add( new cSelectInfo( weapon, 1 ) );//選択
						param.Check = 1;
					}
				}
				else
				{
					LastSelectMaterial = param;
				}

				UpdateShow();
			}
		}

		public void TapItemClear()
		{
			// Same reset as reload, followed by a full refresh of the display.
			m_MaterialList.Clear();
			for( int i = 0; i < m_ThumbListParam.Count; i++ )
			{
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[i];
				param.Check = 0;
			}
			UpdateShow();
		}

		/// <summary>
		/// 素材武器の選択画面を表示する
		/// </summary>
		/// <returns></returns>
		public IEnumerator ExecuteMaterialWeaponSelect()
		{
			//対象武器を取得
			cWeapon selectWeapon = LastSelectMaterial.Weapon;

			//現在場武器の選択数を取得
			cSelectInfo ss = m_MaterialList.Find( v => v.weapon == selectWeapon );
			// A count-0 placeholder is added when the weapon has no entry yet, so the sums below
			// include it.
			if( ss == null )
			{
				ss = new cSelectInfo( selectWeapon, 0 );
				m_MaterialList.Add( ss );
			}

			//素材武器のみ取得
			List<cWeapon> ls = m_MaterialList
				.Where( v => v.weapon != selectWeapon )
				.SelectMany( v =>
				{
					return Enumerable.Repeat( v.weapon, v.count );
				} ).ToList();

			// Experience from a single unit of this material, shown as the per-unit value in the
			// slider.
			int one_value = m_Smith.GetStrengtheningExp(
					this.BaseWeapon,//ベース武器
					new List<cWeapon>() { selectWeapon }//素材武器
			);

			// Example: 990 selected in total with 4 of this weapon and 20 owned gives min(999 -
			// 990 + 4, 20) = 13; GetMaxMaterial may then lower it based on the base and the other
			// materials.
			int max = Mathf.Min( SELECT_MAX - m_MaterialList.Sum( v => v.count ) + ss.count, selectWeapon.Count );//素材プラス選択数の合算と素材所持数の少ない方
			max = m_Smith.GetMaxMaterial(
				this.BaseWeapon,
				selectWeapon,
				ls,
				max
			);//このスライダーの場合の最大数

			//素材武器スライダー作成
			if( m_SliderSelect == null )
			{
				m_SliderSelect = new cPrefabControllerCommonSliderSelect( ParentScene );
				yield return m_SliderSelect.Create( cPrefabControllerCommonSliderSelect.Type.Material );
			}

			//コールバックによる情報代入.
			System.Action<cPrefabControllerCommonSliderSelect.NoticeParam> notice = delegate( cPrefabControllerCommonSliderSelect.NoticeParam noticeParam )
			{
				// Runs with the slider's current value and refreshes its labels, the total
				// experience and the limit warning.
				noticeParam.labelLeftValue.text = noticeParam.value.ToString();
				noticeParam.labelRightValue.text = noticeParam.max.ToString();

				noticeParam.material.name.text = selectWeapon.Data.Name;
				noticeParam.material.expValue.text = one_value.ToString();


				bool is_max;
				// Total experience for the chosen number of this weapon along with the other
				// materials in ls.
				noticeParam.material.allExpValue.text = m_Smith.GetMaterialsExp( m_BaseWeapon, selectWeapon, noticeParam.value, ls, out is_max ).ToString();
				if( is_max )//上限以上なら
				{
					noticeParam.material.allExpValue.color = Color.red;
				}
				else
				{
					noticeParam.material.allExpValue.color = Color.white;
				}

				CSTransform.SetSafeActive( noticeParam.material.expMax, is_max );

			};

			//表示.
			yield return m_SliderSelect.SetWeapon( selectWeapon );

			// Example: nothing chosen yet with max 13 starts the slider at 13; an existing count
			// of 4 starts it at 4.
			int value = 0;//現行値がない、または現行値が0の場合最大値を設定してみる
			if( ss.count == 0 && max != 0 )
			{
				value = max;
			}
			else
			{
				value = ss.count;
			}

			// Waits until the slider closes, with a range from 0 to max.
			yield return m_SliderSelect.Execute( value, 0, max, notice );

			//-------------------------------------

			value = (m_SliderSelect.IsOk == false)? ss.count : m_SliderSelect.Value;
			if( value == 0 )
			{
				m_MaterialList.Remove( ss );
			}
			else
			{
				ss.count = value;
			}
			// Check mirrors the count, so the thumbnail shows it as selected whenever it is above
			// zero.
			LastSelectMaterial.Check = value;

			UpdateShow();

			// Cleared so the same tap cannot start the slider again.
			LastSelectMaterial = null;
		}

		/// <summary>
		/// 長押ししたアイテムを返します.
		/// </summary>
		/// <returns>The item.</returns>
		public cWeapon HoldItem()
		{
			if( m_ThumbList == null ) return null;

			cWeapon target = null;
			for( int i=0; i<m_ThumbList.Length; ++i )
			{
				if( m_ThumbList[ i ] == null ) continue;
				if( m_ThumbList[ i ].Hold == false ) continue;

				// Resetting the hold keeps the next call from returning the same weapon.
				m_ThumbList[ i ].ResetHold();//再度処理しないように

				target = m_ThumbList[ i ].Weapon;
				break;
			}
			return target;
		}

		public void RemoveMaterial( cWeapon remove_wep )
		{
			for( int i = 0; i < m_MaterialList.Count; i++ )
			{
				// Compares by Serial and removes only the first match.
				if( m_MaterialList[ i ].weapon.Serial == remove_wep.Serial )
				{
					m_MaterialList.RemoveAt( i );
					break;
				}
			}
		}

		/// <summary>
		/// サムネイル生成マネージャー始動.
		/// </summary>
		public void StartThumbManager()
		{
			// Starts the atlas work without waiting; FinishThumbManager is the matching wait.
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
		}
		/// <summary>
		/// サムネイル生成マネージャー終了待ち.
		/// </summary>
		public IEnumerator FinishThumbManager()
		{
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
		}

		public IEnumerator ReleaseBaseThumbAtlas()
		{
			yield return m_mbWeaponStatus.ReleaseAtlas();
		}

		/// <summary>
		/// ボタン類の押下をリセット.
		/// </summary>
		public void ResetButtons()
		{
			// Only the decide button is reset; the other press flags are recomputed on the next
			// Update.
			m_DecideButton.Reset();
			m_PressDecide = false;
		}
		//=========================================================================================
		// [内部メソッド].
		//=========================================================================================
		/// <summary>
		/// ベースの武器情報用の空プレハブセットアップ.
		/// </summary>
		public IEnumerator SetUpBaseWeaponInfo()
		{
			// Nothing is shown when no base weapon is set.
			if( m_BaseWeapon == null ) yield break;

			m_mbWeaponStatus.SetWeapon( m_BaseWeapon );
			// The difference view stays hidden while the atlas loads, and UpdateBaseWeaponInfo
			// shows it once the result is known.
			m_mbWeaponStatus.HideDiff();

			//アトラス構築
			yield return m_mbWeaponStatus.LoadAtlas();

			UpdateBaseWeaponInfo();
		}

		/// <summary>
		/// ベースの武器情報更新.
		/// </summary>
		public void UpdateBaseWeaponInfo()
		{
			//強化結果更新
			bool is_max;
			// m_AfterWeapon receives the predicted upgraded weapon, which the status panel
			// compares against the current base.
			m_Smith.calcWeaponLevelup( m_BaseWeapon, GetMaterialList, out m_AfterWeapon, out is_max );

			//UI更新
			m_mbWeaponStatus.SetWeapon( m_AfterWeapon, m_BaseWeapon );
			m_mbWeaponStatus.ShowDiff();

			//レア効果ありの素材が含まれるか
			bool is_effect = false;
			// The caution appears when any selected material has a nonzero Effect.
			for( int i = 0; i < m_MaterialList.Count; i++ )
			{
				if( m_MaterialList[ i ].weapon.Effect != 0 )
				{
					is_effect = true;
					break;
				}
			}
			CSTransform.SetSafeActive( m_Caution, is_effect );
		}

		//=========================================================================================
		// [MonoBehaviour] .
		//=========================================================================================
		public override void Awake()
		{
			// 子供のコントローラの非表示動作を無視する.
			m_childHideOff = true;

			// インスタンスを取得.
			cGameParamManager parameteManager = GameManager.ParamManager;
			// Smith and player data come from the shared parameter manager and are used by every
			// calculation and label in this class.
			m_Smith = parameteManager.Smith;
			m_Player = parameteManager.Player;

			// インスペクター上で紐付けられている UIGameObjectManager コンポーネントをキャッシュして参照しやすくしておく
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_SortButton = m_Indexer.getUIController<cMbUIControlButton>( "SortButton" );
			m_DecideButton = m_Indexer.getUIController<cMbUIControlButton>( "DecideButton" );
			m_ClearButton = m_Indexer.getUIController<cMbUIControlButton>( "ClearButton" );
			m_ScrollController = m_Indexer.getComponent<cMbUICommonScrollViewController>( "ScrollView" );
			m_VGrid = m_Indexer.getComponent<cMbUIVirtualGrid>( "Grid" );
			m_mbWeaponStatus = m_Indexer.getComponent<cMbUICommonWeaponStatus>( "mbWeaponStatus" );
			m_BaseChangeButton = m_Indexer.getUIController<cMbUIControlButton>( "BaseChangeButton" );
			m_Caution = m_Indexer.getGameObject( "Caution" );
			m_MaterialSelect = m_Indexer.getGameObject( "MaterialSelect" );

			// At this point no thumbnails exist, so UpdateShow returns before the per-item button
			// loop.
			UpdateShow();

			//表示初期化.
			ShowInit();
		}

		/// <summary>
		/// 開始処理.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// アップデート 継承用.
		/// </summary>
		public override void Update()
		{
			// No input is read until initialisation finishes or while something is playing.
			if( IsInitialize == false ) return;
			if( IsPlaying ) return;

			if( m_mbWeaponStatus.PressWeaponEffect &&
				m_EffectPopup.IsShow == false )
			{
				// Opens the effect detail popup at the world origin, using the base weapon, when
				// the status panel's effect button is pressed and the popup is hidden.
				m_EffectPopup.Object.transform.position = Vector3.zero;
				m_EffectPopup.SetEffect( this.BaseWeapon );
			}

			if( this.TapLock == true )
			{
				//タップロック.
				m_PressSort = false;
				// While TapLock is set, every press flag reads false.
				m_PressDecide = false;
				m_PressClear = false;
				m_PressBaseChange = false;
			}
			else
			{
				//ボタン押下判定.
				m_PressSort = (m_SortButton.State == eBtnState.Release);
				// A press counts on the frame the button reports Release.
				m_PressDecide = (m_DecideButton.State == eBtnState.Release);
				m_PressClear = (m_ClearButton.State == eBtnState.Release);
				m_PressBaseChange = (m_BaseChangeButton.State == eBtnState.Release);
			}
		}


		/// <summary>
		/// A reference type, so changing count on an entry found in m_MaterialList updates the list
		/// directly.
		/// </summary>
		private class cSelectInfo
		{
			public cWeapon weapon = null;
			public int count = 0;

			public cSelectInfo( cWeapon weapon, int count )
			{
				this.weapon = weapon;
				this.count = count;
			}
		}
	}
}
