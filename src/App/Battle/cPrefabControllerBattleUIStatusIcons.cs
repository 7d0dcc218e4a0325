/*
 * Shows a scrolling list of a samurai's displayable battle statuses, plus up and down arrows for
 * nine parameters. Create loads and instantiates the panel prefab. SetStatus then destroys old
 * rows, builds a list with at most one entry per status ID, has CreateListItems make one row per
 * entry, fills the rows, sets the arrows, waits for initialization and one more frame, and shows
 * every row. Arrows are indexed by eParam and hidden in Awake, and SetParamArrow decides their
 * visibility later. The coroutines must be run by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.UICommon;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIStatusIcons : aPrefabController
	{
		public cPrefabControllerBattleUIStatusIcons( aSceneController parentScene )
			: base ( parentScene )
		{
		}

		private cSamurai						m_Samurai;

		/// <summary>
		/// Holds cBattleStatus entries with unique IDs; rebuilt on each SetStatus call that gets a
		/// non-null samurai.
		/// </summary>
		private ArrayList						m_DisplayStatusList;

		/// <summary>
		/// Created with the length of m_DisplayStatusList, so row i shows entry i of that list.
		/// </summary>
		private cPrefabControllerBattleUIStatusIconsItem[]	m_UIListItems;
		private GameObject						m_StateOn;

		private UIGrid							m_Grid;
		private UIScrollView					m_ScrollView;

		public IEnumerator
		Create()
		{
			var rm = this.ParentScene.ResourceManager;
			var ab = rm.Load( "UI/Battle/UIStatusIcons" );
			// Polls the load handle, yielding one frame each time until loading ends.
			while( ab.IsLoading == true )
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			// The handle is released only after the instance has been made from ab.Object.
			ab.Unload();
		}

		public IEnumerator
		CreateListItems()
		{
			// Reads m_DisplayStatusList, so SetStatus must build it first; an empty list gives a
			// zero-length array, and createArray then returns without loading anything.
			this.m_UIListItems = new cPrefabControllerBattleUIStatusIconsItem[ this.m_DisplayStatusList.Count ];
			yield return cPrefabControllerBattleUIStatusIconsItem.createArray( ParentScene, this.m_UIListItems );
			for( int index = 0; index < this.m_UIListItems.Length; index++ )
			{
				// Each row is set up against the scroll view, then parented to the grid with its
				// position zeroed.
				cListPanelUtility.Initialize( this.m_ScrollView.gameObject, this.m_UIListItems[index].Object );
				this.m_UIListItems[index].setRootObject( this.m_Grid.gameObject );
				this.m_UIListItems[index].Object.transform.localPosition = Vector3.zero;
				this.AddChildPrefabController( this.m_UIListItems[index] );
			}
			// The grid is enabled only after every row has been parented to it.
			this.m_Grid.enabled	= true;
		}

		// 状態異常設定
		public IEnumerator
		SetStatus( cSamurai samurai )
		{
			// Old rows are destroyed first; with a null samurai the method ends with no rows and
			// keeps the previous m_DisplayStatusList.
			DestroyListItems();
			this.m_Samurai = samurai;
			if( this.m_Samurai == null )
			{
				yield break;
			}

			// 異常状態の配列確保
			this.m_DisplayStatusList = new ArrayList();
			for( int index = 0; index < this.m_Samurai.BattleStatus.Count; index++ )
			{
				cBattleStatus st = (cBattleStatus)this.m_Samurai.BattleStatus[index];
				// CheckContains runs against the list being built, so the first displayable status
				// of each ID wins; for displayable statuses [A, B, A] the rows are [A, B].
				if( ( st.isDisplayableIcon == true ) && ( CheckContains( st.ID ) == false ) )
				{
					this.m_DisplayStatusList.Add( st );
				}
			}

			yield return CreateListItems();

			for( int index = 0; index < this.m_DisplayStatusList.Count; index++ )
			{
				cBattleStatus st = (cBattleStatus)this.m_DisplayStatusList[index];
				this.m_UIListItems[index].SetStatus( st );
			}
			// m_Samurai is non-null here, and SetParamArrow reads it.
			SetParamArrow();

			// Waits for Start to call InitializeEnd, then one extra frame, before the rows are
			// shown.
			while(IsInitialize == false)
				yield return null;

			yield return null;
			// 各バトルステータスのポップにおいて動的にHitエフェクトを生成するため、
			// 強制的にShowさせる
			for( int index = 0; index < this.m_UIListItems.Length; index++ )
			{
				this.m_UIListItems[index].Show( 0f );
			}
			yield break;
		}

		// 既にバトルステータスから表示するものが存在しているか確認
		public bool
		CheckContains( eBattleStatus id )
		{
			// Linear scan over the display list; needs m_DisplayStatusList to be non-null.
			for( int index = 0; index < this.m_DisplayStatusList.Count; index++ )
			{
				cBattleStatus st = (cBattleStatus)this.m_DisplayStatusList[index];
				if( st.ID == id )
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Max is the count of real entries (nine) and sizes both arrow arrays; the order must
		/// match the indexes used in Awake and SetParamArrow.
		/// </summary>
		public enum eParam
		{
			Atk,		// 攻撃力
			Atk_crt,	// 攻撃力クリティカル
			Def,		// 防御力
			Def_crt,	// 防御力クリティカル
			MAtk,		// 魔力
			MDef,		// 魔防
			Agi,		// 素早さ
			Care,		// 気遣い
			Luck,		// 強運

			Max,		// 最大数
		}

		/// <summary>
		/// Entries stay null until Awake fills them from the indexer.
		/// </summary>
		private GameObject[]					m_UpArrow = new GameObject[(int)eParam.Max];
		private GameObject[]					m_DownArrow = new GameObject[(int)eParam.Max];
		/// <summary>
		/// For each parameter it compares the value from getParamBuffValue with the one from
		/// calcParamBuffValueNoP; the up arrow shows when the second is larger, the down arrow when
		/// it is smaller, and neither when they are equal. For example, 100 and 120 for attack show
		/// only Atk_Up.
		/// </summary>
		public void
		SetParamArrow()
		{
			// 攻撃力
			float atk_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Atk );
			float atk_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Atk );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Atk], atk_orj < atk_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Atk], atk_orj > atk_now );

			// 攻撃力クリティカル
			float atk_crt_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Sp_Atk );
			float atk_crt_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Sp_Atk );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Atk_crt], atk_crt_orj < atk_crt_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Atk_crt], atk_crt_orj > atk_crt_now );

			// 防御力
			float def_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Def );
			float def_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Def );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Def], def_orj < def_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Def], def_orj > def_now );

			// 防御力クリティカル
			float def_crt_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Sp_Def );
			float def_crt_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Sp_Def );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Def_crt], def_crt_orj < def_crt_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Def_crt], def_crt_orj > def_crt_now );

			// 魔力
			float m_atk_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._MAtk );
			float m_atk_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._MAtk );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.MAtk], m_atk_orj < m_atk_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.MAtk], m_atk_orj > m_atk_now );

			// 魔防
			float m_def_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._MDef );
			float m_def_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._MDef );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.MDef], m_def_orj < m_def_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.MDef], m_def_orj > m_def_now );

			// 素早さ
			float agi_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Agi );
			float agi_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Agi );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Agi], agi_orj < agi_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Agi], agi_orj > agi_now );

			// 気遣い
			float care_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Care );
			float care_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Care );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Care], care_orj < care_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Care], care_orj > care_now );

			// 強運
			float luck_orj = m_Samurai.getParamBuffValue( eBattleStatusTarget._Protection );
			// The Luck arrow slot is driven by eBattleStatusTarget._Protection.
			float luck_now = m_Samurai.calcParamBuffValueNoP( eBattleStatusTarget._Protection );
			CSTransform.SetSafeActive( m_UpArrow[(int)eParam.Luck], luck_orj < luck_now );
			CSTransform.SetSafeActive( m_DownArrow[(int)eParam.Luck], luck_orj > luck_now );
		}

		// 異常状態設定時に動的に作ったスクロールアイテムの破棄
		public void
		DestroyListItems()
		{
			// A null array means there are no rows to destroy; the array is set to null afterwards
			// so a second call does nothing.
			if( this.m_UIListItems == null )
				return;
			for( int index = 0; index < this.m_UIListItems.Length; index++ )
			{
				if( this.m_UIListItems[index] != null )
					this.m_UIListItems[index].Destroy( true );
			}
			this.m_UIListItems = null;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void
		Awake()
		{
			cMbUIControlIndexer d_MbUI = this.Object.GetComponent< cMbUIControlIndexer >();

			this.m_Grid		= d_MbUI.getComponent< UIGrid >( "Grid" );
			this.m_ScrollView	= d_MbUI.getComponent< UIScrollView >( "ScrollView" );

			this.m_UpArrow[(int)eParam.Atk]		= d_MbUI.getGameObject( "Atk_Up" );
			this.m_UpArrow[(int)eParam.Atk_crt]	= d_MbUI.getGameObject( "Atk_crt_Up" );
			this.m_UpArrow[(int)eParam.Def]		= d_MbUI.getGameObject( "Def_Up" );
			this.m_UpArrow[(int)eParam.Def_crt]	= d_MbUI.getGameObject( "Def_crt_Up" );
			this.m_UpArrow[(int)eParam.MAtk]	= d_MbUI.getGameObject( "MAtk_Up" );
			this.m_UpArrow[(int)eParam.MDef]	= d_MbUI.getGameObject( "MDef_Up" );
			this.m_UpArrow[(int)eParam.Agi]		= d_MbUI.getGameObject( "Agi_Up" );
			this.m_UpArrow[(int)eParam.Care]	= d_MbUI.getGameObject( "Care_Up" );
			this.m_UpArrow[(int)eParam.Luck]	= d_MbUI.getGameObject( "Luck_Up" );

			this.m_DownArrow[(int)eParam.Atk]	= d_MbUI.getGameObject( "Atk_Down" );
			this.m_DownArrow[(int)eParam.Atk_crt]	= d_MbUI.getGameObject( "Atk_crt_Down" );
			this.m_DownArrow[(int)eParam.Def]	= d_MbUI.getGameObject( "Def_Down" );
			this.m_DownArrow[(int)eParam.Def_crt]	= d_MbUI.getGameObject( "Def_crt_Down" );
			this.m_DownArrow[(int)eParam.MAtk]	= d_MbUI.getGameObject( "MAtk_Down" );
			this.m_DownArrow[(int)eParam.MDef]	= d_MbUI.getGameObject( "MDef_Down" );
			this.m_DownArrow[(int)eParam.Agi]	= d_MbUI.getGameObject( "Agi_Down" );
			this.m_DownArrow[(int)eParam.Care]	= d_MbUI.getGameObject( "Care_Down" );
			this.m_DownArrow[(int)eParam.Luck]	= d_MbUI.getGameObject( "Luck_Down" );

			// All arrows start hidden until SetParamArrow decides them.
			for( int index = 0; index < (int)eParam.Max; index++ )
			{
				CSTransform.SetSafeActive( m_UpArrow[index], false );
				CSTransform.SetSafeActive( m_DownArrow[index], false );
			}
			this.ShowInit();
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// まだ初期化が終わっていない場合は、
			// 処理を終了する
			if( this.IsInitialize == false )
			{
				return;
			}

			// 再生中は、処理を終了する
			if( this.IsPlaying == true )
			{
				return;
			}
		}
	}
}
