/*
 * Lists the player's weapons that a samurai can equip and lets the player equip one, remove the
 * current weapon, view details or change the sort order. Create loads the prefab, builds a pooled
 * set of thumbnails fed by a virtual grid and sets up the sort dialog. Execute then runs a phase
 * loop. Update's checkButton turns button and thumbnail input into m_Phase, and the loop acts on
 * that phase and sets it back to None, or to Exit after an equip or removal. On exit, the
 * thumbnails are hidden, the atlas manager is finished and the thumbnails are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home{
	public class cPrefabControllerHomeUIUnitEquipmentSelect : aPrefabController
	{
		/// <summary>
		/// The entries match eObj by index; slot 0 (None) has no object and is never looked up.
		/// </summary>
		private string[] m_tblname = new string[]{
			null,
			"Sort",
			"Scroll View",
			"Grid",
			"Scroll Drag",
			"SortInfo",
			"Count",
			"Count Max",
			"Remove",
			"NoItem",
		};

		enum eObj{
			None,
			Sort,
			View,
			Grid,
			Drug,
			SortTxt,
			CntTxt,
			CntMaxTxt,
			Remove,
			NoItem,
			Max,
		};

		enum ePhase{
			None,
			Init,
			Select,
			Detail,
			Exit,
			Remove,
			Sort,
		}

		private const float m_ScrollSpeed = 1.0f;
		
		/// <summary>
		/// Index 0 stays null because Awake fills the slots starting from Sort.
		/// </summary>
		private GameObject[] m_Obj = new GameObject[(int)eObj.Max];

		cSceneControllerHomeUnitGrowthDetail m_ParentScene;
	
		cThumbAtlasManager m_ThumbManager = null;

		cMbUIControlIndexer m_Indexer = null;
		cMbUIControlButton m_RemoveBtn = null;

		cPlayer m_Player;
		cSamurai m_Samurai;
		ePhase m_Phase;

		cPrefabControllerHomeUIUnitItemThumb[] m_Thumb = null;
		ArrayList m_ThumbParam = new ArrayList();

		UIScrollView m_View = null;
		cMbUIVirtualGrid m_VGrid = null;
		
		cWeapon m_Target;
		cWeaponSortManager m_SortManager = null;
		cPrefabControllerCommonUISortDialog m_SortDialog = null;

		/// <summary>
		/// Serial of the samurai that already holds the pressed weapon; 0 is treated as no owner.
		/// </summary>
		uint m_Owner;

		public cPrefabControllerHomeUIUnitEquipmentSelect( aSceneController parentScene ) : base(parentScene) {
			this.m_ParentScene = (cSceneControllerHomeUnitGrowthDetail)this.ParentScene;
		}
		
		public override void Awake(){
			this.m_Player = cGameManager.GetInstance().ParamManager.Player;

			this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			for( int i = (int)eObj.Sort; i < (int)eObj.Max; i++ ){	
				m_Obj[i] = this.m_Indexer.getGameObject( m_tblname[i] );
			}							

			this.m_View = this.Component<UIScrollView>( eObj.View );	
			this.m_VGrid = this.Component<cMbUIVirtualGrid>( eObj.Grid );

			this.m_Phase = ePhase.Init;
			this.m_RqExit = false;

			m_RemoveBtn = this.m_Indexer.getComponent<cMbUIControlButton>("Remove");
			// The Remove button is disabled when the samurai has no weapon, but only if m_Samurai
			// is already set at this point.
			if(m_Samurai!=null){
				var w = m_Samurai.getWeapon();
				var eWepID = eWeapon.None;
				if(w!=null){
					eWepID=w.ID;
				}
				if(eWepID==eWeapon.None){
					this.m_RemoveBtn.Mode = eBtnInputMode.Disable;
				}
			}

			this.ShowInit();
		}

		private T Component<T>(eObj obj) where T : MonoBehaviour{
			// checkButton walks every eObj starting at None, so this guard keeps it from
			// dereferencing the unassigned slot 0.
			if( obj == eObj.None ) return null;
			return this.m_Obj[(int)obj].GetComponent<T>();
		}

		private cMbUIControlButton Button(eObj obj){
			return this.Component<cMbUIControlButton>(obj);
		}

		private UILabel Label(eObj obj){
			return this.Component<UILabel>(obj);
		}

		public override void Start(){
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			if(!this.IsInitialize) return;
			if(this.IsPlaying) return;

			if( this.m_RqShowObj ){
				this.ShowWepObj();
			}

			this.checkButton();
		}

		private void checkButton()
		{
			eObj btn = eObj.None;
			// The first button found in Release state wins; Sort and Remove set their phase
			// directly. Otherwise a pending RequestExit turns into Exit and skips the thumbnail
			// check.
			for(eObj n=eObj.None; n<eObj.Max; n++){
				cMbUIControlButton aBtn = this.Button(n);
				if( aBtn==null) continue;
				if( aBtn.State == eBtnState.Release ){
					btn = n;
					break;
				}
			}
			switch(btn){
				case eObj.Sort:
					this.m_Phase = ePhase.Sort;
					break;
				case eObj.Remove:
					this.m_Phase = ePhase.Remove;
					break;
				default:
					if(this.m_RqExit){
						this.m_RqExit = false;
						this.m_Phase = ePhase.Exit;
						return;
					}
					break;
			}
			// The thumbnails are checked even after Sort or Remove was set, so a thumbnail hit in
			// the same frame overrides that phase. Within a thumbnail, Hold (details) is checked
			// before Press (equip).
			if( this.m_Thumb == null ) return;
			for(int i=0; i<this.m_Thumb.Length; i++){
				cPrefabControllerHomeUIUnitItemThumb aThumb = this.m_Thumb[i];
				if(aThumb==null) continue;
				if( aThumb.Hold ){
					this.m_Target = aThumb.Weapon;
					this.OffNew();
					this.m_Phase = ePhase.Detail;
					break;
				}
				if( aThumb.Press ){
					this.m_Target = aThumb.Weapon;
					this.m_Owner = aThumb.OwnerSerial;
					this.OffNew();
					this.m_Phase = ePhase.Select;
					break;
				}
			}
		}

		private void OffNew() {
			// Clears the weapon's new flag and refreshes every thumbnail that currently shows this
			// weapon.
			if(this.m_Target != null && this.m_Target.IsNewSerial){
				this.m_Target.IsNewSerial = false;
				if(this.m_Thumb != null){
					for(int i=0; i<this.m_Thumb.Length; i++){
						if(this.m_Thumb[i].Weapon == this.m_Target){
							this.m_Thumb[i].setNew( true, true);
						}
					}
				}
			}
		}

		public IEnumerator Create( cSamurai sam )
		{
			this.m_Samurai = sam;
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle	ab		= null;			

			ab = rm.Load("UI/Home/UIUnitEquipmentSelect");
			
			while( ab.IsLoading )
			{
				yield return null;
			}
			
			GameObject prefab = (GameObject)ab.Object;
			rm.InstantiatePrefabUI( prefab , this , eLayer.UI );
			ab.Unload( false );

			// Thumbnails are built only after the prefab exists, because they are added to its
			// grid.
			yield return cGameManager.StartCoroutine( this.CreateWepObj() );

			// The sort manager and sort dialog are created only once; applySort then orders the
			// freshly built parameter list.
			if(this.m_SortManager == null){
				this.m_SortManager = new cWeaponSortManager(cWeaponSortComparer.eSortScene.WeaponList);
				this.Label(eObj.SortTxt).text = this.m_SortManager.SortText;

				this.m_SortDialog = new cPrefabControllerCommonUISortDialog(this.ParentScene);
				yield return cGameManager.StartCoroutine( this.m_SortDialog.Create(this.m_SortManager,this.m_SortManager.SortType,eLayer.UI_Over) );

				while(!this.m_SortDialog.IsInitialize) yield return null;
			}

			this.applySort();
		}

		private	IEnumerator CreateWepObj()
		{
			this.m_ThumbParam.Clear();
			foreach( cWeapon aWep in this.m_Player.WeaponList ){
				if( this.checkShow( aWep ) ){
					cWeaponThumbGridItemParam prm = new cWeaponThumbGridItemParam(aWep);
					// The currently equipped weapon is listed but cannot be tapped; other weapons
					// are tappable only when checkEquip allows them for this samurai.
					if( this.m_Samurai.getWeapon() == aWep ){
						prm.ButtonMode = eBtnInputMode.TapDisable;
					}else if( aWep.checkEquip( this.m_Samurai, true )==true ){
						prm.ButtonMode = eBtnInputMode.Enable;
					}else{
						prm.ButtonMode = eBtnInputMode.TapDisable;
					}
					this.m_ThumbParam.Add( prm );
				}
			}

			// The grid holds at most GridItemMax thumbnails and reuses them for the parameter
			// list. For example, 40 listed weapons with GridItemMax 20 create 20 thumbnails, and 5
			// weapons create 5.
			int nMax = this.m_VGrid.GridItemMax;
			if( this.m_ThumbParam.Count < nMax ) nMax = this.m_ThumbParam.Count;
			this.m_Thumb = new cPrefabControllerHomeUIUnitItemThumb[ nMax ];
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIUnitItemThumb.createItemArray
						(	this.ParentScene, this.m_Thumb, eLayer.UI, 0.9f ) );
			for(int i=0; i<this.m_Thumb.Length; i++){
				cPrefabControllerHomeUIUnitItemThumb aThumb = this.m_Thumb[i];
				aThumb.setNew( true, true );
				this.AddChildPrefabController( aThumb );
				cMbUICommonWeaponThumbGridItem aItem = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb( aThumb, false );
				this.m_VGrid.AddItem( aItem );
			}
			this.m_ThumbManager = new cThumbAtlasManager();
			this.m_ThumbManager.add( this.m_Thumb, null );

			// The no-item object is visible only when no weapon passed checkShow.
			CSTransform.SetSafeActive( this.m_Obj[(int)eObj.NoItem], this.m_ThumbParam.Count==0 );
		}

		private void DestroyWepObj()
		{
			if( this.m_Thumb == null ) return;
			
			foreach( cPrefabControllerHomeUIUnitItemThumb aThumb in this.m_Thumb ){
				if( aThumb==null ) continue;
				aThumb.Destroy();			
			}
			this.m_Thumb = null;
		}

		private bool m_RqShowObj;
		
		private void ShowWepObj()
		{
			if( this.m_Thumb == null ) return;
			
			// The flag is set first, so an early return while a thumbnail is still initializing
			// makes Update call this again on the next frame.
			this.m_RqShowObj = true;
			
			foreach( cPrefabControllerHomeUIUnitItemThumb aThumb in this.m_Thumb ){
				if( aThumb==null ) continue;				
				if( aThumb.IsInitialize == false ) return;		// 初期化完了を待つ
			}
			
			// The button modes are recomputed with the same rules as CreateWepObj.
			for(int i = 0;i < this.m_ThumbParam.Count;++i){
				var prm = this.m_ThumbParam[i] as cWeaponThumbGridItemParam;
				var weapon = prm.Weapon;
				if( !checkShow(weapon) ) continue;
				
				if( this.m_Samurai.getWeapon() == weapon ){
					prm.ButtonMode = eBtnInputMode.TapDisable;
				}else if( weapon.checkEquip( this.m_Samurai, true )==true ){
					prm.ButtonMode = eBtnInputMode.Enable;
				}else{
					prm.ButtonMode = eBtnInputMode.TapDisable;
				}
			}
			
			this.m_VGrid.Refresh();			// 初期化を実行させる（prmの表示を反映させる）
			
			this.m_RqShowObj = false;
		}
		
		private void HideWepObj()
		{
			// Clearing the flag stops Update from retrying ShowWepObj after the list is hidden.
			this.m_RqShowObj = false;
			if( this.m_Thumb == null ) return;
			
			foreach( cPrefabControllerHomeUIUnitItemThumb aThumb in this.m_Thumb ){
				if( aThumb==null ) continue;
				aThumb.Hide(0f);
			}
		}

		public IEnumerator Execute( cSamurai sam )
		{
			// If CheckMenu is already true, nothing is created and the coroutine ends at once.
			if( m_ParentScene.CheckMenu() ){
				yield break;
			}
			yield return cGameManager.StartCoroutine( Create( sam ) );

			while( !IsInitialize ) yield return null;

			cGameManager.StartCoroutine( this.m_ThumbManager.execute() );

			this.Show();
			this.ShowWepObj();
			
			// The Remove button's parent is shown only while the samurai has a weapon.
			CSTransform.SetSafeActive( CSTransform.GetParent(this.m_Obj[(int)eObj.Remove]), m_Samurai.getWeapon() != null);

			GenericUI.FadeIn();
			// Phase None has no case, so the loop only yields until checkButton sets a new phase.
			// CheckMenu turning true also forces an exit.
			while( m_Phase != ePhase.Exit ){
				if( m_ParentScene.CheckMenu() ){
					m_Phase = ePhase.Exit;
					break;
				}
				switch( this.m_Phase ){
					case ePhase.Init:
						this.m_Target = null;
						yield return cGameManager.StartCoroutine( this.PhaseInit() );
						break;
					case ePhase.Detail:
						// Hold on a thumbnail shows the weapon's info popup, then the loop goes
						// back to waiting.
						yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(this.ParentScene,this.m_Target,eLayer.UI_Over) );
						this.m_Phase = ePhase.None;
					break;
					case ePhase.Remove:
						if( m_Samurai != null ){
							bool isReturn = false;
							// Removal sends an equip request with no weapon. The loop waits for
							// the callback whatever the response code, then exits.
							m_ParentScene.DetailServer.connectionOrder_WeaponEquip(m_Samurai, null
								, delegate( eApiResponseCode res ) {
									isReturn = true;
								}
								, null
							);
							while( !isReturn ) yield return null;
							m_Phase = ePhase.Exit;
						}
						this.m_Phase = ePhase.Exit;
						break;
					case ePhase.Select:
						if( m_Samurai != null ){
							if( m_ParentScene.DetailBase != null ){
								// Input to DetailBase is blocked while the confirmation dialogs
								// and the request are running, and unblocked afterwards.
								m_ParentScene.DetailBase.Block(true);
							}
							bool isCheck = false;
							yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIUnitEquipChangeConfirmDlg.ExecConfirm(
								this.ParentScene
								, this.m_Samurai
								, this.m_Target
								, delegate( bool ret ){ isCheck = ret; }
							));
							cSamurai samOwn = null;
							// The second confirmation appears only if the first was accepted and
							// the weapon belongs to a different samurai. That samurai is looked up
							// and passed along with the equip request.
							if(m_Owner!=0 && m_Samurai.Serial != m_Owner){
								// 変更前から持つ武器だった時のみ“換えるサムライの武器は外れます”ダイアログ表示
								if( isCheck==true ){
									samOwn = cGameManager.GetInstance().ParamManager.Player.findSamurai( m_Owner );
									yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg.ExecConfirm(
										this.ParentScene
										, this.m_Samurai
										, samOwn
										, delegate( bool ret ){ isCheck = ret; }
									));
								}
							}
							if( isCheck == true ){
								SoundManager.PlaySE( "se394" );
								bool isReturn = false;
								m_ParentScene.DetailServer.connectionOrder_WeaponEquip(m_Samurai, m_Target, 
									delegate( eApiResponseCode res ) {
										isReturn = true;
									}
									, samOwn
								);
								while( !isReturn ) yield return null;
								// A confirmed equip ends the screen; a declined one returns to
								// waiting for input.
								m_Phase = ePhase.Exit;
							}else{
								m_Phase = ePhase.None;
							}
							if( m_ParentScene.DetailBase != null ){
								m_ParentScene.DetailBase.Block(false);
							}
						}
						break;
					case ePhase.Sort:
						yield return cGameManager.StartCoroutine( ChangeSort() );
						break;
				}
				yield return null;
			}
			// The exit sequence fades out, waits for animations, hides everything, waits for the
			// atlas manager to finish, and only then destroys the thumbnails.
			GenericUI.FadeOut();
			while( IsPlaying ) yield return null;
			
			this.Hide();
			this.HideWepObj();

			yield return cGameManager.StartCoroutine( this.m_ThumbManager.finish() );
			DestroyWepObj();
		}

		private IEnumerator PhaseInit()
		{
			// Setting None first keeps this from running again on the next loop pass. Init is the
			// starting phase set in Awake.
			this.m_Phase = ePhase.None;

			if( this.m_Thumb != null ){
				for(int i=0; i<this.m_Thumb.Length; i++){
					cPrefabControllerHomeUIUnitItemThumb aItem = this.m_Thumb[i];
					if( aItem == null ) continue;
					aItem.setMode(this.m_SortManager.SortType);
					aItem.Show(0f);
				}
			}
			
			this.m_View.ResetPosition();

			// The count covers only the weapons that passed checkShow. When it exceeds the slot
			// count (for example, 52 against 50), the over-limit text format is used.
			if( this.m_ThumbParam.Count <= this.m_Player.WeaponSlotCount ){
				this.Label(eObj.CntTxt).text = string.Format(Text.Get("CommonNumerator"), this.m_ThumbParam.Count);
			}else{
				this.Label(eObj.CntTxt).text = string.Format(Text.Get("CommonNumeratorOver"), this.m_ThumbParam.Count);
			}
			this.Label(eObj.CntMaxTxt).text =
				string.Format(Text.Get("CommonDenominator"), this.m_Player.WeaponSlotCount);

			yield return null;
		}

		private bool m_RqExit;
		public void RequestExit(){
			this.m_RqExit = true;
		}

		public cWeapon Weapon{get{ return this.m_Target; }}

		private bool checkShow( cWeapon wep )
		{
			// 装備できない武器かどうかを判定
			if( wep == null ) return false;
			if( this.m_Samurai == null ) return false;

			if( wep.Data.Type != this.m_Samurai.WeaponType ) return false;

			if( wep.Data.IsMaterial ) return false;

			return true;
		}

		public IEnumerator ChangeSort(){
			// Without a sort dialog, the phase just returns to None.
			if(this.m_SortDialog == null){
				this.m_Phase = ePhase.None;
				yield break;
			}

			cMbUIControlButton btn = this.Button(eObj.Sort);
			btn.Reset();
			
			this.m_SortDialog.UpdateFocus(this.m_SortManager.SortType);
			this.m_SortDialog.Show();
			// The dialog stays open until its close button is pressed. After that, the hide
			// animation finishes before the new sort type is read and applied.
			while(true){
				yield return null;
				if(this.m_SortDialog.ClosePress) break;
			}
			this.m_SortDialog.Hide();

			while(this.m_SortDialog.IsPlaying) yield return null;

			m_SortManager.ChangeSort(this.m_SortDialog.SortWeaponType);
			this.applySort();
			this.m_Phase = ePhase.None;
		}

		private void applySort()
		{
			// The grid is cleared, the parameter list is reordered with the manager's comparer,
			// the label and thumbnail modes are updated, and the grid is refilled and redrawn
			// right away.
			m_VGrid.Clear();

			m_ThumbParam.Sort(new cWeaponThumbGridItemParam.cComparer(m_SortManager));
			this.Label(eObj.SortTxt).text = this.m_SortManager.SortText;

			if(m_Thumb != null){
				foreach(cPrefabControllerHomeUIUnitItemThumb itm in this.m_Thumb){
					if(itm == null) continue;

					itm.setMode(this.m_SortManager.SortType);
				}
			}
			m_VGrid.SetParam( m_ThumbParam );
			m_VGrid.ForceUpdate();
		}
	}
}
