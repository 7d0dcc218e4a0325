/*
 * Displays one entry of a virtual grid of drillable weapons. The grid item's callbacks, wired in
 * Initialize, pass an ArrayList and an index. The item then either fills itself from the
 * cSmithDrillingItemParam at that index or hides itself when the index is out of range. SetUp
 * writes the name, count, end-date and unique-skill labels and the can/can't-create badges, and
 * raises flags that Update consumes to load the weapon thumbnail, first releasing an earlier atlas
 * when the weapon changed. SetInit has to supply the thumbnail before any fill callback, since
 * those call Show on it. cSmithDrillingItemParam precomputes creatability and a sort key, and its
 * cComparer orders entries.
 */
using Samurai.Network;
using Samurai.UI;
using System.Collections;
using UnityEngine;


namespace Samurai.App.Common
{
	public class cMbUICommonSmithDrillingGridItem : aMb
	{
		//---------------------------------------. データ定義.

		// SerializeField.
		[SerializeField]
		cMbUIVirtualGridItem				m_GridItem;
		[SerializeField]
		cMbUIControlButton					m_PressGoods;

		[SerializeField]
		UILabel m_NameLabel;						// 刀の名称ラベル.
		[SerializeField]
		UILabel m_TimeLabel;						// 試作までの残時間.
		[SerializeField]
		UILabel m_CountLabel;						// 試作可能数.
		[SerializeField]
		UILabel m_UniqueSkillLabel;					// 侍ユニークスキル保持.
		[SerializeField]
		GameObject m_CantCreateBadge;				// N.
		[SerializeField]
		GameObject m_CanCreateBadge;				// OK.
		[SerializeField]
		GameObject m_ThumbParent;					// 武器サムネの親.
		[SerializeField]
		GameObject m_Adjester;



		// 武器データ.
		cSmithDrillingItemParam				m_GridItemParam;		// 大元のものデータ.
		cDrillParam							m_ItemData;				// 付加のItemParam.
		cItem								m_Item;					// WeaponDataを持ったItem.

		int m_Price;
		int m_HaveCurrency;

		// サムネ.
		cPrefabControllerCommonItemThumb	m_Thumb;
		/// <summary>
		/// Set by SetUp; cleared once Update gets requestLoad accepted, or by OnClear.
		/// </summary>
		bool								m_RqThumbUpdate;
		/// <summary>
		/// Set when SetUp receives a different drill param than before, or by OnClear; Update then
		/// releases the old atlas before any new load.
		/// </summary>
		bool								m_RqThumbClear;

		UICenterOnChild						m_CenterOn;

		//---------------------------------------. 関数定義.

		// 自動初期化する場合はAwakeを.
		// 遅延初期化する場合は外部からInitializeを.
		public override void Awake()
		{
			Initialize();
		}

		public void Adjest( bool onCenter )
		{
			// Full scale when centered, 90% otherwise; SetUp always resets to the smaller size.
			m_Adjester.transform.localScale = (onCenter ? Vector3.one : new Vector3( 0.9f, 0.9f, 1.0f ) );
		}

		//---------------

		// sort済みのパラメーターを取得.
		public cDrillParam ItemData{ get { return m_ItemData; } }
		public bool CanCreate { get { return m_GridItemParam != null ? m_GridItemParam.canCreate : false; } }
		public bool CanCreateOfCount { get { return m_GridItemParam != null ? m_GridItemParam.canCreateOfCount : false; } }
		public bool CanCreateOfMaterial { get { return m_GridItemParam != null ? m_GridItemParam.canCreateOfMaterial : false; } }

		/// <summary>
		/// Time label x when the count label is visible; TimeLabelLeftMoveX is used when the count
		/// label is hidden, moving the date left into its place.
		/// </summary>
		readonly float TimeLabelDefaultX = 72.0f;
		readonly float TimeLabelLeftMoveX = 10.0f;


		/**
		 * Thumb.
		 */
		//!< サムネイルを詰める
		public void SetInit(  cPrefabControllerCommonItemThumb prefab, UICenterOnChild centerOn  )
		{
			// Reparents the thumbnail under m_ThumbParent at its origin and unit scale, with input
			// disabled on it.
			prefab.setButtonMode( eBtnInputMode.NoInput );
			prefab.Object.transform.parent = m_ThumbParent.transform;
			prefab.Object.transform.localPosition = Vector3.zero;
			prefab.Object.transform.localScale = Vector3.one;
			m_Thumb = prefab;
			m_CenterOn = centerOn;
		}
	
		//!< 表示データセットアップ
		public void SetUp( cSmithDrillingItemParam itemData )
		{
			m_GridItemParam = itemData;

			// データ.
			m_Item = new cItem( itemData.item.CompletedItem );
			if(null == m_Item){
				return;
			}

			// Only a change from an earlier, different drill param requests a clear; the first
			// SetUp only requests a load.
			cDrillParam oldItemData = m_ItemData;
			m_ItemData = itemData.item;

			m_RqThumbUpdate = true;
			if( oldItemData != null ){
				if( oldItemData != m_ItemData ){
					m_RqThumbClear = true;
				}
			}

			// 刀の名称.
			m_NameLabel.text = m_Item.Name;

			// 可能数.
			if( m_ItemData.Count < 0 ){
				CSTransform.SetSafeActive(m_CountLabel.gameObject,false);
			}
			else
			{
				// A Count of 0 makes canCreateOfCount false, so the limit-over text replaces the
				// remaining-count text; negative counts hide the label above.
				string countText = (itemData.canCreateOfCount) ? string.Format( Text.Get( "HomeFacilitySmithLimitAtDrill" ), m_ItemData.Count ) : Text.Get( "HomeFacilitySmithLimitOverDrill" );
				CSTransform.SetSafeActive(m_CountLabel.gameObject,true);
				m_CountLabel.text = countText ;
			}

			// 試作までの残時.
			cTime endTime;
			// Null or empty EndAt hides the time label; otherwise it shows the end date as
			// year/month/day.
			bool hasEndAt = (false == string.IsNullOrEmpty(m_ItemData.EndAt));
			CSTransform.SetSafeActive(m_TimeLabel.gameObject,hasEndAt);
			if( hasEndAt ){
				endTime = new cTime( m_ItemData.EndAt );
				m_TimeLabel.text = endTime.Year.ToString() + "/" + endTime.Month.ToString() + "/" + endTime.Day.ToString() + "まで";
			}
			Vector3 labelPos = m_TimeLabel.transform.localPosition;
			// Depends on the count label's state set just above, so this must stay after the count
			// section.
			labelPos.x = m_CountLabel.gameObject.activeSelf ? TimeLabelDefaultX : TimeLabelLeftMoveX;
			m_TimeLabel.transform.localPosition = labelPos;

			// 侍ユニークスキル保持.
			if( m_Item.WeaponData.SpecialData != null && m_Item.WeaponData.SpecialData.ShowSamuraiID != eSamurai.None ){
				CSTransform.SetSafeActive(m_UniqueSkillLabel.gameObject,true);
				cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
				string samuraiName = paramManager.getSamuraiData(m_Item.WeaponData.SpecialData.ShowSamuraiID).Name;
				m_UniqueSkillLabel.text = string.Format( Text.Get("HomeFacilitySmithHavePersonalSkill"), samuraiName );
			}else{
				CSTransform.SetSafeActive(m_UniqueSkillLabel.gameObject,false);
			}


			// 試作/不可.
			bool canCreate = CanCreate;
			CSTransform.SetSafeActive( m_CanCreateBadge, canCreate );
			CSTransform.SetSafeActive( m_CantCreateBadge, ! canCreate );

			// 選択解除.
			Adjest( false );

		}
		

		// 所有通貨を確認する.// 現状使われてない(未実装では)(2015/06/26).
		int GetHaveCurrency( eCurrency currency )
		{
			// Returns the player's balance for Medal, Money or Gem, and 0 for any other currency.
			switch( currency )
			{
			case eCurrency.Medal	: return cGameManager.GetInstance().ParamManager.Player.Medal;
			case eCurrency.Money	: return cGameManager.GetInstance().ParamManager.Player.Money;
			case eCurrency.Gem		: return cGameManager.GetInstance().ParamManager.Player.Gem;
			default : return 0;
			}
		}


		//---------------------------------------. Callback.
		/**
		 * GridItem登録.
		 */
		public void OnChangeParam( ArrayList array, int index )
		{
			// リストの範囲内かを検査.
			if( 0 <= index && index < array.Count ){
				// The entry is cast directly, so the grid's list must hold only
				// cSmithDrillingItemParam objects; an out-of-range index hides the item via
				// OnClear.
				cSmithDrillingItemParam item = (cSmithDrillingItemParam)array[index];
				CSTransform.SetSafeActive( gameObject, true );
				SetUp( item );
				m_Thumb.Show( 0.0f );
			}
			else
			{
				OnClear();
			}
		}


		//!< GridItem解除.
		public void OnClear()
		{
			// Thumbクリア.
			if( m_Thumb != null ){
				// Drops any pending load and marks the atlas for release, so the next Update frees
				// it rather than loading the old weapon.
				m_RqThumbClear = true;
				m_RqThumbUpdate = false;
				m_Thumb.hideFigure();
			}

			// 解除.
			CSTransform.SetSafeActive( gameObject, false );
		}

		/**
		 * GridItem更新.
		 */
		public void OnRefresh( ArrayList array, int index )
		{
			// リストの範囲内かを検査.
			if( 0 <= index && index < array.Count ){
				// Same flow as OnChangeParam.
				cSmithDrillingItemParam item = (cSmithDrillingItemParam)array[index];
				CSTransform.SetSafeActive( gameObject, true );
				SetUp( item );

				m_Thumb.Show( 0.0f );
			}
			else
			{
				OnClear();
			}
		}



		//------.

		public void Update()
		{
			// サムネ更新.
			if( m_Thumb != null ){
				//!< 処理結果保存
				bool bThumbResult   = (m_Thumb.Atlas != null);
				//!< 処理状態取得
				bool bThumbL		= m_Thumb.checkState( (int)ePrefab_State.LOAD );
				bool bThumbLD		= m_Thumb.checkState( (int)ePrefab_State.LOADED );
				bool bThumbFinish	= m_Thumb.checkState( (int)ePrefab_State.RELEASED | (int)ePrefab_State.FINISH );

				// ロード条件.
				if( !bThumbL ){
					// ロード完了状態にクリアする条件.
					if( m_RqThumbClear ){

						// ロード状態が終了している場合は無視.
						if( bThumbLD ){
							m_Thumb.offState( (int)ePrefab_State.LOADED );
						}

						// Atlasがのこっていたら解除.
						if( bThumbResult ){
							// While an atlas remains, this frame only requests its release;
							// m_RqThumbClear is then dropped and the still-set m_RqThumbUpdate
							// lets the update branch below start the load on a later frame.
							m_Thumb.requestForceRelease(); // ロード時は強制リリース.
						}
						// Atlas解除後でロードフラグが立っていたらロード開始.
						else if( m_RqThumbUpdate ){
							// ロードする武器を設定.
							if( m_Thumb != null ){
								// The item ID is reused as the weapon enum for the thumbnail.
								m_Thumb.setWeapon( new cWeapon((eWeapon)(int)m_Item.ID, 0), false, eItemThumbType.None );
							}

							// ロード.
							if( m_Thumb.requestLoad( true ) ){
								// The flag is cleared only when requestLoad accepts, so a refused
								// request is retried on the next frame.
								m_RqThumbUpdate = false;
							}
						}

						m_RqThumbClear = false;
					}
					// 更新の場合.
					else if( m_RqThumbUpdate && !bThumbFinish )
					{
						// Atlasがのこっていたら解除.
						if( bThumbResult ){
							Debug.Log( "err." );
						}

						// ロードする武器を設定.
						if( m_Thumb != null ){
							m_Thumb.setWeapon( new cWeapon((eWeapon)(int)m_Item.ID, 0), false, eItemThumbType.None );
						}

						// ロード.
						//!< 状態が終了していればロード開始
						if( m_Thumb.requestLoad( true ) ){
							m_RqThumbUpdate = false;
						}
					}

				}

			}

			// When the press button reports Release and SetInit supplied a centering component,
			// the scroll view centers on this item.
			if( m_CenterOn != null && m_PressGoods.State == eBtnState.Release ){
				m_CenterOn.CenterOn( transform );
			}
		}

		/**
		 * 初期化
		 */
		public void Initialize()
		{

			m_GridItem.OnChangeParam	= OnChangeParam;
			m_GridItem.OnClear			= OnClear;
			m_GridItem.OnRefresh		= OnRefresh;

		}

		/**
		 * 以下暫定
		 */
		//!< GridItem インデックス取得 暫定
		public int GetParamIndex()
		{
			return m_GridItem.ParamIndex;
		}
	}
    /// <summary>
    /// Creatability snapshot for one drill entry: the flags are computed in the constructor from
    /// the player's holdings at that moment.
    /// </summary>
    public class cSmithDrillingItemParam
	{

		public cDrillParam	item;
		public int Check;
		public cWeaponSort weapon;
		public bool canCreate;
		public bool canCreateOfCount;
		public bool canCreateOfMaterial;
		public eBtnInputMode ButtonMode = eBtnInputMode.Enable;

        /// <summary>
        /// item is read unconditionally, so a non-null drill param is required.
        /// </summary>
        public cSmithDrillingItemParam( cDrillParam item = null )
        {
			this.item	= item;

			this.canCreateOfMaterial	= checkCreateOfMaterial();
			// Only a Count of exactly 0 blocks by count; negative counts, whose label SetUp hides,
			// still count as creatable.
			this.canCreateOfCount		= (item.Count == 0) ? false : true;
			this.canCreate	= this.canCreateOfCount && this.canCreateOfMaterial;
			weapon		= new cWeaponSort( (eWeapon)item.CompletedItem.ID, 0, this.canCreate );
        }

		bool checkCreateOfMaterial()
		{
			// Fails on the first material the player holds fewer of than required; an empty
			// material list yields true.
			foreach( cItemParam mat in item.MaterialItems )
			{
				int haveItemCount = cGameManager.GetInstance().ParamManager.Player.GetHaveCount( (eItemCategory)mat.Category, mat.ID );
				if( haveItemCount < mat.Count )
				{
					return false;
				}
			}
			return true;
		}

		/**
		 * 武器ソートの比較クラス.
		 * The class of weapon sort of a comparison.
		 */
		public class cComparer : IComparer
		{
			public cComparer( App.Home.cWeaponSortManager sort ){
				m_Sort = sort;
			}

			int IComparer.Compare( System.Object x, System.Object y )
			{
				// Both arguments must be cSmithDrillingItemParam; ordering is delegated to the
				// sort manager using their weapon keys.
				cSmithDrillingItemParam weaponX = (cSmithDrillingItemParam)x;
				cSmithDrillingItemParam weaponY = (cSmithDrillingItemParam)y;

				// ソートの基準が同じならそのままソート.
				return m_Sort.Compare( weaponX.weapon, weaponY.weapon );
			}

			private Home.cWeaponSortManager	m_Sort;
		}
	}
}
