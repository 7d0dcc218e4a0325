/*
 * Lets the player pick fusion materials for one base samurai and shows the predicted result before
 * the fusion runs. Create builds the candidate list, loads the screen prefab, makes the recycled
 * thumbnails and the status window. Execute then runs the main loop until the player leaves.
 * Update turns button and thumbnail input into an ePhase value through checkButton, and Execute's
 * loop acts on that phase. Selection changes go into m_UpgradeCalc and set m_RqApply, so on the
 * next frame Apply rebuilds m_Selected from the calculator's feed list, refreshes the labels and
 * redraws which grid cells can still be tapped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Generic;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFusionMaterialSelect : aPrefabController
	{
		/// <summary>
		/// Identifies the one control that checkButton found released or pressed this frame; Select
		/// means a thumbnail press rather than a fixed button.
		/// </summary>
		public enum eButton
		{
			None,
			Sort,
			Clear,
			Decide,
			Select,
			ChangeBase,
		}

		/// <summary>
		/// The request that checkButton posts for Execute's loop; Execute puts it back to None
		/// after handling Sort, Select or a Decide that did not end in a successful fusion.
		/// </summary>
		public enum ePhase
		{
			None,
			Decide,
			Select,
			Detail,
			Sort,
			ChangeBase,
		}

		/// <summary>
		/// One row per distinct chosen samurai; count is how many copies of it are in the
		/// calculator's feed list, so a stackable material can appear once with count 3.
		/// </summary>
		private class cSelectInfo
		{
			public cSamurai samurai;
			public int count;


			public cSelectInfo( cSamurai samurai, int count )
			{
				this.samurai = samurai;
				this.count = count;
			}
		}

		/// <summary>
		/// Rebuilt from m_UpgradeCalc.FeedData in Apply; SelectSamurai also edits it directly so
		/// that checkFull and the slider limits are right before the next Apply.
		/// </summary>
		List< cSelectInfo > m_Selected = new List< cSelectInfo >();

		/// <summary>
		/// Cap on the summed count of every row in m_Selected; checkFull compares against it, the
		/// slider limit subtracts from it, and the label shows it as "/10".
		/// </summary>
		private const int MaxMate = 10;

		/// <summary>
		/// Grid data, one cSamuraiThumbGridItemParam per candidate; the virtual grid binds these to
		/// the smaller, reused set of thumbnails in m_SamuraiList.
		/// </summary>
		ArrayList											m_SamuraiListParam;
		cPrefabControllerHomeUICellItem[]					m_SamuraiList;
		cMbUIControlIndexer									m_Indexer;
		cMbUIControlButton									m_BtnSort;
		cMbUIControlButton									m_BtnClear;
		cMbUIControlButton									m_BtnDecide;
		cThumbAtlasManager									m_ThumbManager;
		/// <summary>
		/// Read by the owner after Execute ends, together with DoChangeBase and NextScene, to
		/// decide what to do next.
		/// </summary>
		bool												m_DoFusion;
		bool												m_DoChangeBase;
		/// <summary>
		/// Set while the confirmation dialogs run so that checkButton ignores taps behind them.
		/// </summary>
		bool												m_TapLock = false;
		cMbUIVirtualGrid									m_VGrid;
		cMbUICommonScrollViewController						m_ScrollController;
		UILabel												m_SortInfo;
		UILabel												m_Money;
		UILabel												m_Select;
		UILabel												m_SelectMax;
		UILabel												m_ExpGain;
		UILabel												m_Fragment;
		UILabel												m_SynthCost;
		GameObject											m_NoItem;
		GameObject											m_IsExpMax;
		UILabel												m_Label_NumMax;
		UILabel												m_Label_NumNow;

		cSamuraiSortManager									m_SortManager;
		cPrefabControllerCommonUISortDialog					m_SortDialog;
		cPrefabControllerHomeUIUnitGrowthDetailBase			m_GrowthDetailBase;
		cPrefabControllerCommonSliderSelect					m_SliderSelect;

		cFusionUpgradeCalc									m_UpgradeCalc;

		List< cSamurai >									m_SingleSamurais = null;

		ePhase												m_Phase	= ePhase.None;


		/// <summary>
		/// Deferred refresh flag; Update calls Apply on the next frame, and Apply clears it only
		/// once the calculator has a samurai to show.
		/// </summary>
		bool												m_RqApply = false;
		/// <summary>
		/// Set by OnDestroy; Create checks it after its last wait so that a screen destroyed
		/// mid-load does not run Apply.
		/// </summary>
		bool												m_Destroy = false;
		cGameParamManager									m_PM;

		cSamurai											m_BaseSamurai;
		cSamurai											m_AfterSamurai;
		/// <summary>
		/// Non-null while the detail popup for a held thumbnail is open; checkButton returns early
		/// in that state, so no other input is read until ShowDetail clears it.
		/// </summary>
		cSamurai											m_Detail;
		/// <summary>
		/// Stays set after a press, so every checkButton call keeps forcing ePhase.Select until
		/// Execute handles the selection and clears it.
		/// </summary>
		cPrefabControllerHomeUICellItem						m_SelectTarget;
		int													m_Cost = 0;

		bool												m_IsFull = false;

		/// <summary>
		/// Kept true by ShowItems until every thumbnail is initialized and shown, so Update retries
		/// ShowItems each frame until then.
		/// </summary>
		bool												m_RqShowItems = false;
		/// <summary>
		/// True for the whole of Create; Update does nothing in that time because the UI references
		/// are not resolved yet.
		/// </summary>
		bool												m_Creating = false;

		string												m_NextScene;
		TweenAlpha											m_SoulPlusTweenBase;

		cMbUIControlButton									m_BtnChangeBase;
		GameObject											m_StatusParent;
		cPrefabControllerHomeUIFusionItem					m_StatusWindow;
		GameObject											m_MaterialSelect;
		/// <summary>
		/// With no calculator passed, a new one is built with a null argument; the parameter
		/// manager is taken from the parent scene.
		/// </summary>
		public cPrefabControllerHomeUIFusionMaterialSelect( aSceneController parentScene, cFusionUpgradeCalc calc = null ) : base( parentScene )
		{
			if ( calc == null ) {
				m_UpgradeCalc = new cFusionUpgradeCalc( null );
			} else {
				m_UpgradeCalc = calc;
			}
			m_PM = ParentScene.ParamManager;
		}

		public bool DoFusion
		{
			get
			{
				return m_DoFusion;
			}
		}
		public bool DoChangeBase { get { return m_DoChangeBase; } }


		public string NextScene
		{
			get
			{
				return m_NextScene;
			}
		}


		public override void Awake()
		{
			m_childHideOff = true;
			ShowInit();
		}

		/// <summary>
		/// The delay argument is not used; this hides at once and also hides the status window that
		/// Create builds.
		/// </summary>
		public override void Hide( float delay = 0f )
		{
			base.Hide( 0f );
			m_StatusWindow.Hide( 0f );
		}

		/// <summary>
		/// Resolves every widget by its child name in the instantiated prefab, so these names must
		/// match the prefab.
		/// </summary>
		private void initIndexer( GameObject obj )
		{
			m_Indexer = obj.GetComponent< cMbUIControlIndexer >();
			m_BtnSort = m_Indexer.getComponent< cMbUIControlButton >( "BtnSort" );
			m_BtnClear = m_Indexer.getComponent< cMbUIControlButton >( "BtnClear" );
			m_BtnDecide = m_Indexer.getComponent< cMbUIControlButton >( "BtnDecide" );

			m_VGrid = m_Indexer.getComponent< cMbUIVirtualGrid >( "Grid" );
			m_ScrollController = m_Indexer.getComponent< cMbUICommonScrollViewController >( "Scroll" );

			m_SortInfo = m_Indexer.getComponent< UILabel >( "SortInfo" );
			m_Money = m_Indexer.getComponent< UILabel >( "Money" );
			m_Select = m_Indexer.getComponent< UILabel >( "Select" );
			m_SelectMax = m_Indexer.getComponent< UILabel >( "SelectMax" );
			m_ExpGain = m_Indexer.getComponent< UILabel >( "ExpGain" );
			m_Fragment = m_Indexer.getComponent< UILabel >( "Fragment" );
			m_SynthCost = m_Indexer.getComponent< UILabel >( "SynthCost" );
			m_SoulPlusTweenBase = m_Indexer.getComponent< TweenAlpha >( "SoulPlusTweenBase" );

			m_BtnChangeBase = m_Indexer.getComponent< cMbUIControlButton >( "BtnChangeBase" );
			m_NoItem = m_Indexer.getGameObject( "NoItem" );
			m_Label_NumMax = m_Indexer.getComponent<UILabel>( "NumMax");
			m_Label_NumNow = m_Indexer.getComponent<UILabel>( "NumNow");
			m_StatusParent = m_Indexer.getGameObject( "StatusParent");
			m_IsExpMax = m_Indexer.getGameObject( "ExpMax" ); 
			m_MaterialSelect = m_Indexer.getGameObject( "MaterialSelect" );
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// The order matters: pending Apply and ShowItems run before input is read, and input is
		/// skipped while a show or hide animation is playing.
		/// </summary>
		public override void Update()
		{
			if ( !IsInitialize ) {
				return;
			}
			if ( m_Creating ) {
				return;
			}

			if ( m_RqApply ) {
				Apply();
			}

			if ( m_RqShowItems ) {
				ShowItems();
			}

			if ( m_SamuraiList != null ) {
				foreach ( cPrefabControllerHomeUICellItem thumb in m_SamuraiList ) {
					// Every thumbnail takes its plus-soul alpha from one shared tween, so all of
					// them pulse in step.
					float alpha = m_SoulPlusTweenBase.value;
					thumb.SetPlusSoulAlpha( alpha );
				}
			}

			if ( IsPlaying ) {
				return;
			}

			checkButton();
		}

		/// <summary>
		/// Coroutine that must finish before Execute; the owner passes the base samurai and the
		/// full list to choose from.
		/// </summary>
		public IEnumerator Create( cSamurai samurai, List< cSamurai >	singleSamurais )
		{
			m_SingleSamurais = singleSamurais;
	
			m_Creating = true;
			m_Destroy = false;
			m_BaseSamurai = samurai;
			// A copy of the base samurai that the status window is first created with, before any
			// material is chosen.
			m_AfterSamurai = new cSamurai( m_BaseSamurai,false,false);
			cResourceManager				rm = ParentScene.ResourceManager;
			cAssetBundle					ab = null;

			m_SamuraiListParam = new ArrayList();
			m_SamuraiList = null;

			int	samuraiNumAll		= m_SingleSamurais.Count;

			for ( int i = 0; i < samuraiNumAll; ++i ) {

				cSamurai sam	= m_SingleSamurais[ i ];
				// The base samurai cannot be a material for itself.
				if ( sam.Serial == m_BaseSamurai.Serial ) {
					continue;
				}
				// 合成キャラはフィルター
				if ( sam.Data.FeedType == eFeedType.Progress ) {
					continue;
				}

				cSamuraiThumbGridItemParam item = new cSamuraiThumbGridItemParam( null );
				item.Samurai = sam;
				m_SamuraiListParam.Add( item );
			}
			// The number of real candidates; it decides the thumbnail count and whether the
			// empty-list notice is shown.
			int	samuraiNumFiltered	= m_SamuraiListParam.Count;


			m_SortManager	= new cSamuraiSortManager( cSamuraiSortComparer.eSortScene.CompositeMaterialList );

			m_SortDialog = new cPrefabControllerCommonUISortDialog( ParentScene );
			// The sort dialog is made up front and kept hidden; ChangeSort only shows and hides
			// it.
			yield return cGameManager.StartCoroutine( m_SortDialog.Create( m_SortManager, m_SortManager.SortType, eLayer.UI_Over ) );
			while ( !m_SortDialog.IsInitialize ) {
				yield return null;
			}
			
			ab = rm.Load( "UI/Home/UIFusionMaterialSelect", false );
			while ( ab.IsLoading ) {
				yield return null;
			}
			
			GameObject instance = rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			// Unloading with false drops the bundle but keeps the instance that was just made from
			// it.
			ab.Unload( false );
			
			initIndexer( instance );
			
			// Only as many thumbnails as the grid can show at once are made, and the grid reuses
			// them while scrolling; for example, 30 candidates and a GridItemMax of 20 give 20
			// thumbnails.
			int thumbCreateNum = m_VGrid.GridItemMax;
			
			if ( samuraiNumFiltered < thumbCreateNum ) {
				thumbCreateNum = samuraiNumFiltered;
			}
			
			// With no candidates m_SamuraiList stays null, and thumbCreateNum is 0, so the setup
			// loop below does not run.
			if ( samuraiNumFiltered > 0 ) {
				// サムライサムネイル
				m_SamuraiList = new cPrefabControllerHomeUICellItem[ thumbCreateNum ];
				yield return cGameManager.StartCoroutine(
												cPrefabControllerHomeUICellItem.createCellItemArray( ParentScene, 
																								m_SamuraiList,
																								eLayer.UI,
																								0.9f ) );
			}						
														
			
			for ( int i = 0; i < thumbCreateNum; i++ ) {
				cPrefabControllerHomeUICellItem thumb = m_SamuraiList[ i ];
				thumb.setNew( true, true );
				thumb.setCheckNumEnable( false );
				AddChildPrefabController( thumb );
				
				// ApplyListItem is called whenever the grid binds a samurai to this thumbnail, to
				// refresh its plus-soul and spa marks.
				cMbUICommonSamuraiThumbGridItem gridItem = cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb( thumb );
				gridItem.SetApplyCallback( ApplyListItem );

				m_VGrid.AddItem( gridItem );
			}

			m_VGrid.SetParam( m_SamuraiListParam );
			
			CSTransform.SetSafeActive(m_NoItem,(samuraiNumFiltered <= 0));

			m_StatusWindow = new cPrefabControllerHomeUIFusionItem( ParentScene );
			// The status window is created from the base samurai and its copy; Apply later
			// switches it to the calculator's before and after samurai.
			yield return cGameManager.StartCoroutine( m_StatusWindow.Create( m_AfterSamurai, m_BaseSamurai ,false));

			m_StatusWindow.setRootObject( m_StatusParent, true, true );
			AddChildPrefabController( m_StatusWindow );
			while ( !m_StatusWindow.IsInitialize ) {
				yield return null;
			}

			// OnDestroy may have run during one of the waits above, in which case the first Apply
			// is skipped.
			if ( m_Destroy ) {
				yield return cGameManager.StartCoroutine( ReleaseObj() );
			} else {
				Apply();
			}
			
			m_Creating = false;
		}
			
		/// <summary>
		/// Closes the sort dialog and sets the flag that Create checks at its end.
		/// </summary>
		public override void OnDestroy()
		{
			DestroySortDialog();
			m_Destroy = true;		
		}
			
		private void DestroySortDialog()
		{
			if ( m_SortDialog == null ) {
				return;
			}
			m_SortDialog.Destroy( true );
		}
			
			
		private IEnumerator ReleaseObj()
		{
			yield break;
		}


		public void SetDetailBase( cPrefabControllerHomeUIUnitGrowthDetailBase detailBase )
		{
			m_GrowthDetailBase = detailBase;
		}
		
			
		//-------------------------------------------------------------------------------
		//  キー操作  
		//-------------------------------------------------------------------------------
		
		private void checkButton()
		{
			// Only one action is taken per frame; the buttons are checked in the order Clear,
			// Decide, Sort, ChangeBase, and only then the thumbnails.
			if ( m_TapLock ) {
				return;
			}
			eButton button = eButton.None;
			eButton holdButton = eButton.None;
			cPrefabControllerHomeUICellItem target = null;
			if ( m_Detail != null ) {
				return;
			}
			if ( m_BtnClear.State == eBtnState.Release ) {
				button = eButton.Clear;
			} else if ( m_BtnDecide.State == eBtnState.Release ) {
				button = eButton.Decide;
			} else if ( m_BtnSort.State == eBtnState.Release ) {
				button = eButton.Sort;
			} else if ( m_BtnChangeBase.State == eBtnState.Release ) {
				button = eButton.ChangeBase;
			} else if ( m_SamuraiList != null ) {
				for ( int i = 0; i < m_SamuraiList.Length; i++ ) {
					cPrefabControllerHomeUICellItem listItem = m_SamuraiList[ i ];

					if ( listItem == null ) {
						continue;
					}
					if ( !listItem.Object.activeInHierarchy ) {
						continue;
					}

					if ( listItem.Press ) {
						button = eButton.Select;
						m_SelectTarget = listItem;
						break;
					}
					// The hold flag is reset here so that one long press opens only one detail
					// popup.
					if ( listItem.Hold ) {
						listItem.ResetHold();
						holdButton = eButton.Select;
						target = listItem;
						break;
					}
				}
			}
			bool BtnNg = false;
			switch ( button ) {
			case eButton.Sort:
				m_Phase = ePhase.Sort;
				break;
			case eButton.Decide:
				m_Phase = ePhase.Decide;
				break;
			case eButton.Clear:
				BtnNg = true;
				break;
			case eButton.Select:
				break;
			case eButton.ChangeBase:
				m_Phase = ePhase.ChangeBase;
				break;
			}

			// Setting m_Detail before the popup starts blocks further input until ShowDetail
			// finishes and clears it.
			switch ( holdButton ) {
			case eButton.Select:
				m_Detail = target.Samurai;

				cGameManager.StartCoroutine( ShowDetail() );
				break;
			}
			
			// m_SelectTarget can be left over from an earlier frame, and it keeps the phase on
			// Select until Execute handles it.
			if ( m_SelectTarget != null ) {
				m_Phase = ePhase.Select;
			}
			
			if ( target != null ) {
				m_Detail = target.Samurai;
				m_Phase = ePhase.Detail;
			}
			
			// Clear empties the selection and the calculator, then asks for a refresh on the next
			// frame so that the labels and the grid show no materials.
			if ( BtnNg ) {
				m_Selected.Clear();
				m_UpgradeCalc.ClearMaterials();
				m_UpgradeCalc.CalcGrowth();
				m_Cost = 0;
				m_RqApply = true;
			}
		}

		///<summary>
		///タップされたので表示更新
		///</summary>
		private void Apply()
		{
			// The growth is recalculated first so that SamuraiNew and SamuraiOld match the current
			// feed list.
			m_UpgradeCalc.CalcGrowth();
			
			cSamurai target_new = m_UpgradeCalc.SamuraiNew;
			cSamurai target_old = m_UpgradeCalc.SamuraiOld;
			
			// Each side falls back to the other; if both are null Apply returns with m_RqApply
			// still set, so Update tries again next frame.
			if ( target_old == null ) {
				target_old = target_new;
			}
			
			if ( target_new == null ) {
				target_new = target_old;
			}
			
			if ( target_old == null ) {
				return;
			}
						
			m_RqApply = false;

			// 選択情報の作成
			var dic = new Dictionary< cSamurai, int >();
			// Counts repeats in the feed list, for example [A, A, B] gives A → 2 and B → 1, which
			// become two cSelectInfo rows.
			foreach ( cSamurai samurai in m_UpgradeCalc.FeedData )
			{
				if ( !dic.ContainsKey( samurai ) )
				{
					dic.Add( samurai, 0 );
				}
				++dic[samurai];
			}
			
			// 配置用に変換
			m_Selected = dic
				.Select( v => new cSelectInfo( v.Key, v.Value ) )
					.ToList();

			m_Cost = m_UpgradeCalc.CalcCost();
			
			m_Money.text = m_PM.Player.Money.ToString();
		
			m_SortInfo.text = m_SortManager.SortText;
			m_Select.text = m_UpgradeCalc.FeedData.Count.ToString();
			m_SelectMax.text = "/" + MaxMate;

			// Fragments gained is the difference in parts count between the result and the current
			// samurai.
			m_Fragment.text = string.Format( "{0}", target_new.SamuraiPartsCount-target_old.SamuraiPartsCount );
			m_ExpGain.text = string.Format( "{0}", m_UpgradeCalc.GetExpGain() );
			m_ExpGain.color = (m_UpgradeCalc.IsExpMax) ? Color.red : Color.white;

			CSTransform.SetSafeActive( m_IsExpMax, m_UpgradeCalc.IsExpMax );
			// Only samurai whose FeedType is None count against the slots; the count uses the
			// "over" text format once it reaches or passes the slot limit.
			int samuraiSlotCount	= GameManager.ParamManager.Player.SamuraiSlotCount;
			var plist				= GameManager.ParamManager.Player.SamuraiList;
			int haveCount			= plist.Where( x => x.Data.FeedType == eFeedType.None ).Count();
			
			if ( haveCount >= samuraiSlotCount ) {
				m_Label_NumNow.text = string.Format( Text.Get("CommonNumeratorOver"), haveCount );
			} else {
				m_Label_NumNow.text = string.Format( Text.Get("CommonNumerator"), haveCount );
			}
			m_Label_NumMax.text = string.Format( Text.Get("CommonDenominator"),samuraiSlotCount );
			// The cost uses the "over" text format when the player's money is below it.
			if ( m_PM.Player.Money < m_Cost ) {
				m_SynthCost.text = string.Format( Text.Get("CommonNumeratorOver"), m_Cost );
			} else {
				m_SynthCost.text = string.Format( Text.Get("CommonNumerator"), m_Cost );
			}
			// The material picker part is hidden once the feed list holds MaxMate entries.
			CSTransform.SetSafeActive( m_MaterialSelect, ( m_UpgradeCalc.FeedData.Count < MaxMate ) );
			m_StatusWindow.SetSamurai( m_UpgradeCalc.SamuraiNew, m_UpgradeCalc.SamuraiOld );
			// checkFull must run before redraw, because redraw reads m_IsFull to decide which
			// cells stay tappable.
			checkFull();
			redraw();
		}

		///<summary>
		///グリッドを再描画
		///</summary>
		private void redraw()
		{
			// Every candidate's check count and button mode are reset first, then set again from
			// the current selection and the state of the result.
			bool isFull = m_IsFull;

			foreach (cSamuraiThumbGridItemParam d in m_SamuraiListParam )
			{
				if (d.Samurai == null) {
					continue;
				}
				d.Check = 0;
				d.ButtonMode = eBtnInputMode.Enable;
				
				// Samurai that are not removable can never be tapped.
				if (d.Samurai.Removable == false) {
					d.ButtonMode = eBtnInputMode.TapDisable;
					continue;
				}
					
				foreach ( cSelectInfo select in m_Selected )
				{
					if ( d.Samurai != select.samurai )
					{
						continue;
					}
								
					d.Check = select.count;
					break;
				}

				// When the selection is full, only cells that are already chosen stay tappable, so
				// the player can still take them off.
				if ( isFull )
				{
					if ( d.Check > 0 )
					{
						d.ButtonMode = eBtnInputMode.Enable;
					}
					else
					{
						d.ButtonMode = eBtnInputMode.TapDisable;
					}
				}
				else
				{
					// Below the cap, chosen cells are greyed out; unchosen cells are judged by
					// their feed type and by whether the result is already at its limits.
					if ( d.Check > 0 )
					{
						d.ButtonMode = eBtnInputMode.Grayout;
						continue;
					}
					// A parameter-up material is tappable only while the base samurai's additive
					// check accepts it.
					if( d.Samurai.Data.FeedType == eFeedType.PramUp ) 
					{
						if ( m_BaseSamurai.Additive.checkEffective( d.Samurai ) == false )
						{
							d.ButtonMode = eBtnInputMode.TapDisable;
						}
						else
						{
							d.ButtonMode = eBtnInputMode.Enable;
						}
						continue;
					}
					// 合成先がレベル最大
					if ( m_UpgradeCalc.SamuraiNew.isLevelMax )
					{
						// 素材がレベルアップ系
						if ( d.Samurai.Data.FeedType == eFeedType.LevelupType )
						{
							// At max level, level-up materials have nothing left to add.
							d.ButtonMode = eBtnInputMode.TapDisable; // 駄目
						}
						else
						{
							// These three checks on the result decide which non-level materials
							// can still do something.
							bool isLvAllMax				= m_UpgradeCalc.SamuraiNew.checkCommandLvAllMax();
							bool isPartsLvMax			= m_UpgradeCalc.SamuraiNew.isSamuraiPartsLevelMax();
							bool isLuckMax				= m_UpgradeCalc.SamuraiNew.isSamurailuckMax();

							if ( isLvAllMax )
							{
								// 素材がレベルアップ系
								if ( d.Samurai.Data.FeedType == eFeedType.CommandLevelupType1
								|| d.Samurai.Data.FeedType == eFeedType.CommandLevelupType2
								|| d.Samurai.Data.FeedType == eFeedType.CommandLevelupType3
								|| d.Samurai.Data.FeedType == eFeedType.CommandLevelupType4
								|| d.Samurai.Data.FeedType == eFeedType.CommandLevelupType5 )
								{
									d.ButtonMode = eBtnInputMode.TapDisable; // 駄目
								}
								else if ( isPartsLvMax && isLuckMax )
								{
									// When the command levels are all at max and the parts level
									// and luck are too, the material is blocked; a rare-max
									// material with the result's ID passes through the empty
									// branch and keeps Enable from the reset above; every other
									// material is blocked.
									d.ButtonMode = eBtnInputMode.TapDisable; // 駄目
								}
								else if ( d.Samurai.Data.IsRareMax && d.Samurai.ID == m_UpgradeCalc.SamuraiNew.ID )
								{
								}
								else
								{
									d.ButtonMode = eBtnInputMode.TapDisable; // 駄目
								}
							} else {
								// While some command level can still rise, non-level materials
								// stay tappable.
								d.ButtonMode = eBtnInputMode.Enable;
							}
						}
					
					}
					else
					{
						d.ButtonMode = eBtnInputMode.Enable;
					}
					
				}
			}

			m_VGrid.Refresh();
			refreshDecideButton();
		}

		/// <summary>
		/// Decide and Clear are both enabled only while at least one material is chosen.
		/// </summary>
		private void refreshDecideButton()
		{
			bool enableDecide = true;

			if ( m_Selected.Count == 0 )
			{
				enableDecide = false;
			}

			m_BtnDecide.Mode	= ( enableDecide ? eBtnInputMode.Enable : eBtnInputMode.TapDisable );
			m_BtnClear.Mode		= ( enableDecide ? eBtnInputMode.Enable : eBtnInputMode.TapDisable );
		}

		///<summary>
		///並び替えして再描画
		///</summary>
		private void setSort()
		{
			// The grid is cleared before sorting and refreshed after, so that cells bind to the
			// params in their new order; each thumbnail also switches to show the field for the
			// current sort type.
			m_VGrid.Clear();
			m_SamuraiListParam.Sort( new cSamuraiThumbGridItemParam.cComparer( m_SortManager ) );

			if ( m_SortInfo != null )
			{
				m_SortInfo.text = m_SortManager.SortText;
			}

			if ( m_SamuraiList!= null )
			{
				foreach ( cPrefabControllerHomeUICellItem thumb in m_SamuraiList )
				{
					thumb.setMode( m_SortManager.SortType );
				}
			}
			
			m_VGrid.Refresh();
		}
		
		private void checkFull()
		{
			// Full means exactly MaxMate copies across all rows.
			bool isFull = m_Selected.Sum( v => v.count ) == MaxMate;
			m_IsFull = isFull;
		}

		/// <summary>
		/// Runs the screen until the player fuses successfully, changes the base, exits or picks
		/// another scene from the menu, then hides the screen.
		/// </summary>
		public IEnumerator Execute()
		{
			m_NextScene = null;
			m_ThumbManager = new cThumbAtlasManager();
			// Thumbnail atlas loading runs as its own coroutine and is finished at the very end.
			m_ThumbManager.add( m_SamuraiList, null );

			cGameManager.StartCoroutine( m_ThumbManager.execute() );
			
			// If the thumbnails are not ready yet, ShowItems leaves m_RqShowItems set and Update
			// completes the job later.
			ShowItems();
			
			setSort();

			CSTransform.SetSafeActive( m_SoulPlusTweenBase.gameObject, true );
			m_SoulPlusTweenBase.enabled = true;
			m_SoulPlusTweenBase.ResetToBeginning();
			Show( 0.0f );
			// The result flags are reset on each run, so the owner reads only this run's outcome.
			m_DoFusion = false;
			m_DoChangeBase = false;
			
			yield return null;
			if ( GenericUI.IsNotCalledFadeIn ) {
				ParentScene.GenericUI.FadeIn();
			}
			yield return null;
			
			// クエスト解放演出表示の確認
			if ( GameManager.ParamManager.CheckNeedQuestOpenExec )
			{
				yield return cGameManager.StartCoroutine(GameManager.ParamManager.QuestOpenExec( ParentScene ) );
			}

			if( GameManager.Notice.Check() )
			{
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}

			// Input is unlocked only after fade-in, quest-open effects and notices are done.
			m_TapLock = false;
			while ( m_Phase != ePhase.Decide ) {
				yield return null;

				if ( m_Phase == ePhase.Decide )
				{
					// The lock keeps checkButton from posting new phases while the dialogs are
					// open.
					m_TapLock = true;
					// 確認ダイアログ出す
					yield return cGameManager.StartCoroutine( executeConfirmDialog() );

					if ( m_DoFusion )
					{
						// 合成処理
						yield return cGameManager.StartCoroutine( m_UpgradeCalc.ExecUpgrade() );

						// The loop is left only on a successful upgrade with no error; a declined
						// or failed fusion resets the lock, the flag and the phase and goes on
						// selecting.
						if ( m_UpgradeCalc.PowerupSuccess && !m_UpgradeCalc.Error )
						{
							//	成功時はちょっと閉じた後メイン画面に戻る
							break;
						}
					}

					// もどる
					m_TapLock = false;
					m_DoFusion = false;
					m_Phase = ePhase.None;
				}
				else if ( m_Phase == ePhase.ChangeBase )
				{
					// Sets the flag the owner reads and leaves without fading out, so the owner
					// can change the base samurai.
					m_DoChangeBase = true;
					break;
				}
				else if ( m_Phase == ePhase.Sort )
				{
					yield return cGameManager.StartCoroutine( ChangeSort() );
					m_Phase = ePhase.None;
				}
				else if ( m_GrowthDetailBase != null && m_GrowthDetailBase.BtnExit )
				{
					break;
				}
				else if ( m_GrowthDetailBase != null && m_GrowthDetailBase.BtnMenu )
				{
					yield return cGameManager.StartCoroutine( executeGenericMenu() );
					// Closing the menu without choosing a scene goes back to selecting.
					if ( !string.IsNullOrEmpty( m_NextScene ) )
					{
						//	次のシーンへ
						break;
					}
				}
				else if ( m_Phase == ePhase.Select )
				{
					// サムライ選択
					yield return cGameManager.StartCoroutine( SelectSamurai() );

					// Clearing the target stops checkButton from posting Select again on the next
					// frame.
					m_SelectTarget = null;
					
					m_Phase = ePhase.None;
				}
			}

			// Normal exits fade out and hide the thumbnails; a base change only waits for this
			// screen's hide animation.
			if ( !m_DoChangeBase ) {
				GenericUI.FadeOut();
				while ( GenericUI.IsFadePlaying ) {
					yield return null;
				}
				Hide( 0.0f );
				HideItems();
			} else {
				Hide( 0.0f );
				while ( IsPlaying ) {
					yield return null;
				}
			}
			
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
		}

		public void ShowItems()
		{
			m_RqShowItems = true;

			if ( m_SamuraiList == null )
			{
				return;
			}
			// 全部完了しているか
			foreach ( cPrefabControllerHomeUICellItem thumb in m_SamuraiList ) {
				// Nothing is shown until every thumbnail is initialized.
				if ( !thumb.IsInitialize ) {
					return;
				}
			}

			// まとめて表示
			bool playing = false;
			// The first complete call starts the show animations and returns; a later call, made
			// from Update because the flag is still set, finds all shown and then resets the grid
			// and scroll.
			foreach ( cPrefabControllerHomeUICellItem thumb in m_SamuraiList ) {
				if ( !thumb.IsShow ) {
					thumb.Show( 0f );
					playing = true;
				}
			}
			if ( playing ) {
				return;
			}

			m_RqShowItems = false;

			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			m_ScrollController.ResetScroll( true );




		}

		public void HideItems()
		{
			if ( m_SamuraiList != null ) {
				foreach ( cPrefabControllerHomeUICellItem thumb in m_SamuraiList ) {
					thumb.Hide( 0f );
				}
			}
		}

		/// <summary>
		/// Opens the detail popup for the held samurai, then clears m_Detail so that checkButton
		/// reads input again.
		/// </summary>
		public IEnumerator ShowDetail()
		{
			if ( m_Detail == null )
			{
				yield break;
			}
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp( m_Detail, ParentScene, eLayer.UI_Over ) );
			m_Detail = null;
		}

		/// <summary>
		/// Runs the warning dialogs in turn and stores the final answer in m_DoFusion, which
		/// Execute reads afterwards.
		/// </summary>
		public IEnumerator executeConfirmDialog()
		{
			bool isYes = false;

			// Too little money shows a notice and returns without setting m_DoFusion, which
			// Execute keeps false at this point.
			if ( m_UpgradeCalc.Cost > ParamManager.Player.Money )
			{
				SoundManager.PlaySE( "se009" );
				GenericUI.ShowCloseDialog( Text.Get( "CommonDlgTitleConfirm" ), Text.Get( "HomeFusionShortageMoney" ) );
				
				while( GenericUI.IsShowDialog )
				{
					yield return null;
				}
				yield break;
			}

			
			// A warning shown when the result would pass its additive limits; answering no ends
			// the chain.
			if ( m_UpgradeCalc.SamuraiNew.Additive.checkLimitOverAll() )
			{
				SoundManager.PlaySE( "se009" );
				GenericUI.ShowYesNoDialog( 
					Text.Get( "CommonDlgTitleConfirm" )
					, Text.Get( "HomeSynthAdditiveLimitOver" )
					, ( bool yes ) =>
						{
							isYes = yes;
						}
					, 1 );
				while( GenericUI.IsShowDialog )
				{
					yield return null;
				}
				if( !isYes )
				{
					yield break;
				}
			}
			bool is_contain_rare = false;
			// isYes is reused for each later question, so it is reset here.
			isYes = false;
			
			List<cSamurai> feedData = m_UpgradeCalc.FeedData;
			if ( feedData.Count == 0 ) {
				yield break;
			}

			for( int i = 0; i < feedData.Count; i++ )
			{
				// Rarity is compared by enum order, so SR and every rarity after it count as rare.
				if( (int)feedData[i].Rare >= (int)eRare.SR )
				{
					is_contain_rare = true;
					break;
				}
			}

			if( is_contain_rare )
			{
				//キャラが含まれているので抹殺するかどうか確認
				SoundManager.PlaySE( "se009" );
				GenericUI.ShowYesNoDialog( 
					Text.Get( "HomeSynthCautionDlgTitle_Rare" )
					, Text.Get( "HomeSynthCautionDlgText_Rare" )
					, ( bool yes ) =>
						{
							isYes = yes;
						}
					, 1 );
				while( GenericUI.IsShowDialog )
				{
					yield return null;
				}
				
			}
			
			// With no rare material and fragments available, both warnings are skipped; after an
			// accepted rare warning, the fragment warning's answer replaces isYes; after a
			// declined rare warning, neither the fragment warning nor the final dialog is shown.
			bool no_get_fragment = m_UpgradeCalc.CheckNoGetFragment();
			// フラグメントを取得できない時
			// かつ、レアキャラを含まないか、レアキャラの抹殺を確定した時
			if ( isYes || !is_contain_rare )
			{
				if ( no_get_fragment )
				{
					//キャラが含まれているので抹殺するかどうか確認
					SoundManager.PlaySE( "se009" );
					GenericUI.ShowYesNoDialog( 
						Text.Get( "HomeSynthCautionDlgTitle_SameChara" )
						, Text.Get( "HomeSynthCautionDlgText_SameChara" )
						, ( bool yes ) =>
							{
								isYes = yes;
							}
						, 1 );
					while( GenericUI.IsShowDialog )
					{
						yield return null;
					}
				}
			}
			
			// The final confirmation runs only when every warning shown was accepted, or when none
			// applied.
			if (isYes || (!is_contain_rare && !no_get_fragment))
			{
				cPrefabControllerHomeUIFusionUpgradeConfirmDlg Confirm = new cPrefabControllerHomeUIFusionUpgradeConfirmDlg( ParentScene, m_UpgradeCalc );
				SoundManager.PlaySE( "se009" );
				yield return cGameManager.StartCoroutine( Confirm.Execute() );
				// OKかどうかの情報取得
				isYes = Confirm.Result;
			
				Confirm.Destroy( true );
			}	
			m_DoFusion = isYes;
		}

		/// <summary>
		/// Waits until the sort dialog is closed, then applies the chosen sort type and re-sorts
		/// the grid.
		/// </summary>
		private IEnumerator ChangeSort()
		{
			m_SortDialog.UpdateFocus( m_SortManager.SortType );
			m_SortDialog.Show( 0f );
			while ( true ) {
				yield return null;

				if ( m_SortDialog.ClosePress ) {
					break;
				}
			}

			m_SortManager.ChangeSort( m_SortDialog.SortSamuraiType );
			setSort();

			m_SortDialog.Hide( 0f );
		}

		/// <summary>
		/// Polls each frame until the menu returns a scene name or closes; only a scene name is
		/// stored for Execute.
		/// </summary>
		private IEnumerator executeGenericMenu()
		{
			GenericUI.ShowGenericMenu();

			while ( true ) {
				// メニューからのシーン選択を監視する
				string next = GenericUI.GetNextSceneName();
				if ( !string.IsNullOrEmpty( next ) ) {
					m_NextScene = next;
					break;
				}
				if ( !GenericUI.IsGenericMenuShow ) {
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Adds or removes the tapped samurai in both m_Selected and the calculator, then asks for
		/// a refresh.
		/// </summary>
		private IEnumerator SelectSamurai()
		{
			cSamurai sam = m_SelectTarget.Samurai;
			if ( sam == null ) {
				yield break;
			}

			bool check = m_Selected.Any(v => v.samurai == sam );

			// フラグメントは直接入れる
			if ( !sam.HasMatrial )
			{
				if ( check )
				{
					m_Selected.RemoveAll( v => v.samurai == sam );
					m_UpgradeCalc.RemoveMaterial( sam );
					int count = m_Selected.Sum( v => v.count );
					// Leaving exactly MaxMate-1 after a removal means the selection was full
					// before, so m_IsFull is updated; for example 10 → 9.
					if( count == MaxMate-1 )//9
					{
						checkFull();
					}
				}
				else
				{
					m_Selected.Add( new cSelectInfo( sam, 1 ) );
					m_UpgradeCalc.AddMaterial( sam );
					int count = m_Selected.Sum( v => v.count );
					if( count == MaxMate )
					{
						checkFull();
					}
				}
			}
			else
			{
				// 数量選択ありは独自処理

				// 個数取得
				cSelectInfo ss = m_Selected.Find( v => v.samurai == sam );

				if ( ss == null )
				{
					ss = new cSelectInfo( sam, 0 );
					m_Selected.Add( ss );
				}

				// The experience for one unit, with a matching element between base and material
				// passed as the argument.
				int one_value = sam.Data.GetMaterialExp( m_BaseSamurai.Element == sam.Element );

				// 現在の選択数を引いた最大数
				int max = Mathf.Min( MaxMate - m_Selected.Sum( v => v.count ) + ss.count, sam.Count );

				// The calculator can lower the limit further for level-up and parameter-up
				// materials.
				if ( sam.HasLevelupMatrial )
				{
					// 現在の合成素材でギリギリにできる最大数
					max = m_UpgradeCalc.GetMaxMaterial( sam, max );
				}
				else if( sam.Data.FeedType == eFeedType.PramUp ) 
				{
					max = m_UpgradeCalc.GetMaxMaterial_ParamUp( sam, max );
				}

				// The slider is created on first use and reused afterwards.
				if ( m_SliderSelect == null ) {
					m_SliderSelect = new cPrefabControllerCommonSliderSelect( ParentScene );
					yield return m_SliderSelect.Create( cPrefabControllerCommonSliderSelect.Type.Material );
				}
				// Called as the slider moves, to show the chosen count and its effect, either the
				// parameter gain or the total experience, with red or a max mark once the limit is
				// reached.
				Action<cPrefabControllerCommonSliderSelect.NoticeParam> notice = ( noticeParam ) =>
				{
					noticeParam.labelLeftValue.text = noticeParam.value.ToString();
					noticeParam.labelRightValue.text = noticeParam.max.ToString();

					noticeParam.material.name.text = sam.Name;
					noticeParam.material.expValue.text = one_value.ToString();
					if( sam.Data.FeedType == eFeedType.PramUp ) 
					{
						noticeParam.material.pararaDetail.text = string.Format(Text.Get("HomeFusionMaterialSelectParamUpLimit"),m_UpgradeCalc.BaseSamurai.Additive.getAdditiveMax( sam ) );
						noticeParam.material.pararaType.text = cSamuraiAdditiveParam.getUpParamName( sam );
						noticeParam.material.pararaBefore.text = string.Format(Text.Get("CommonPlusNum"),m_UpgradeCalc.BaseSamurai.Additive.getAdditiveValue(sam));
						bool isMax;
						noticeParam.material.pararaAfter.text = string.Format(Text.Get("CommonPlusNum"),m_UpgradeCalc.GetAdditiveValue(sam,noticeParam.value,out isMax));
						CSTransform.SetSafeActive( noticeParam.material.pararaMax,  isMax );
					}
					else 
					{
						bool isMax;
						noticeParam.material.allExpValue.text = m_UpgradeCalc.GetMaterialsExp( sam, noticeParam.value,out isMax ).ToString();
						noticeParam.material.allExpValue.color = (isMax) ? Color.red : Color.white;
						CSTransform.SetSafeActive( noticeParam.material.expMax, isMax );
					}
				};
				yield return m_SliderSelect.SetSamurai( sam );
				int value = 0;
				// A new material starts at the maximum; one that is already chosen starts at its
				// current count.
				if( ss.count == 0 && max != 0)
				{
					value = max;
				}
				else
				{
					value = ss.count;
				}
				yield return m_SliderSelect.Execute( value, 0, max, notice );

				// いったんダミーで追加する分以外を全部削る！
				m_UpgradeCalc.RemoveMaterialAll( sam );

				// 数を所得
				value = ( m_SliderSelect.IsOk ) ? m_SliderSelect.Value : ss.count;

				// Zero removes the row, including the placeholder added above.
				if ( value == 0 )
				{
					m_Selected.Remove( ss );
				}
				else
				{
					// 選択した数をダミーとして追加
					for ( int i = 0; i < value; ++i )
					{
						m_UpgradeCalc.AddMaterial( sam );
					}
					ss.count = value;
				}
				checkFull();
			}

			// Growth and cost are recalculated at once; the labels and the grid follow through
			// Apply on the next frame.
			m_UpgradeCalc.CalcGrowth();
			m_Cost = m_UpgradeCalc.CalcCost();

			m_RqApply = true;
		}

		public void ApplyListItem( cSamurai applySamurai, cPrefabControllerCommonSamuraiThumb applySamuraiThumb )
		{
			// The plus-soul mark shows when the candidate has the base's ID, the base is at max
			// rarity and its parts level is below the maximum; the spa mark shows for a
			// non-material samurai whose unique ID matches the player's spa state.
			bool effect = ( (m_BaseSamurai.ID == applySamurai.ID) && m_BaseSamurai.Data.IsRareMax && (m_BaseSamurai.SamuraiPartsLevel < cSamurai.SamuraiPartsLevelMax));
			applySamuraiThumb.DispPlusSoul( effect );
			applySamuraiThumb.SetSpa( applySamurai.Data.FeedType == eFeedType.None && applySamurai.UniqueId == ParamManager.Player.SpaState.Samurai );
		}
	}
}
