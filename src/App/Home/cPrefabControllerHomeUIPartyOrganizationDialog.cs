/*
 * Runs a dialog for editing a samurai party deck. It has two modes: Samurai edits one slot, and
 * SamuraiAll edits the whole lineup, for normal, PvP or tower parties. Create loads the prefab and
 * Awake resolves its named children. CreateDialogSamurai or CreateDialogSamuraiAll then picks the
 * deck, and CreateDialog builds candidate params, recycled thumbnails in a virtual grid and a sort
 * dialog. execute shows everything and polls input each frame, edits m_CurrentDeck, and updates
 * gray-out via checkGray and the cost and power labels via updateDialog. In SamuraiAll mode,
 * leaving without OK copies a clone taken at setup back into the deck.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// One instance can be reopened many times. CreateDialog tears down the previous thumbnails,
	/// but the sort manager and sort dialog are built once and reused.
	/// </summary>
	public class cPrefabControllerHomeUIPartyOrganizationDialog : aPrefabController
	{
		/// <summary>
		/// Normal edits the player's own deck for the party slot. PvP and Tower edit a deck passed
		/// in by the caller. PvP limits whole-deck mode to four members and hides the sub-member
		/// parts. Tower takes its candidates from the tower serial list and adds an HP gauge to
		/// each thumbnail.
		/// </summary>
		public enum Type
		{
			Normal,
			PvP,
			Tower,
		}

		private delegate bool dChkItem(int idx);
		private delegate int dSortKey(int idx);

		/// <summary>
		/// Local y offset of the HP gauge once it is parented under a samurai thumbnail in tower
		/// mode.
		/// </summary>
		readonly int HpGaugeY = -8;
		readonly float ThumbScale = 0.9f;
		readonly float DeckThumbScale = 0.8f;
		readonly float HpThumbScale = 0.8f;
		/// <summary>
		/// Grid row heights: tower mode uses the taller value because each row carries an attached
		/// HP gauge.
		/// </summary>
		readonly int GridHeight = 136;
		readonly int GridTowerHeight = 150;

		const int MaxSamuraiSrc = 100;
		/// <summary>
		/// Deck sizes for whole-deck mode. PvP uses 4 and other types use 6, stored in m_MaxSamurai
		/// by CreateDialogSamuraiAll.
		/// </summary>
		const int MaxSamuraiDeck = 6;
		const int MaxPvPSamuraiDeck = 4;

		/// <summary>
		/// Created on the first CreateDialog and kept afterwards; its SortType and SortText drive
		/// thumbnail labels and the order of m_ThumbParam.
		/// </summary>
		cSamuraiSortManager m_SortManager = null;
    	cPrefabControllerCommonUISortDialog  m_SortDialog = null;
		/// <summary>
		/// Set by checkButton when Sort is released; the execute loop consumes it to open the sort
		/// dialog and clears it afterwards.
		/// </summary>
		bool m_PressSort  = false;

		cGameParamManager m_PM;
		cPlayer m_Player;
		// パーティー用編成画面専用
		public enum eMode
		{
			None,
			Samurai,
			SamuraiAll,
			Max,
		}

		eMode m_CurrentMode = eMode.None;


		// 共通要素
		public enum eButton
		{
			None,
			Sort,
			Ok,
			Clear,
			Remove,	
			Max,
		}
		eButton m_CurrentButton = eButton.None;

		/// <summary>
		/// Order must match TBL, since Awake looks up each object by the string at the same index.
		/// </summary>
		enum eObj
		{
			None,
			Sort,
			Ok,
			Clear,
			Remove,
			
			ItemGrid1,
			ItemGrid2,
			
			ItemVGrid,
			ScrollView1,
			ScrollView2,
			
			UITMP_list_set_1,
			UITMP_list_set_2,
			
			RemoveContainer,
			TotalCombat,
			
			DeckCount,
			
			Max,
		}

		/// <summary>
		/// Entry 0 is null because Awake starts its lookup loop at index 1.
		/// </summary>
		string[] TBL = new string[]{
		null,
		"Btn_Sort",			
		"Btn_Ok",	
		"Btn_Clear",	
		"Remove",	 
		"ItemGridParent1",
		"ItemGridParent2",
		"VGrid",
		"ScrollView1",
		"ScrollView2",
		"UITMP_list_set_1",
		"UITMP_list_set_2",
		"RemoveContainer",
		"TotalCombat",
		"NumRoot",
		};

		/// <summary>
		/// One cSamuraiThumbGridItemParam per candidate samurai. The virtual grid binds these to a
		/// smaller pool of thumbnails, and checkGray writes each param's Check and ButtonMode.
		/// </summary>
		System.Collections.ArrayList m_ThumbParam = new System.Collections.ArrayList();

		GameObject[] m_Obj = new GameObject[(int)eObj.Max];
		cMbUIControlButton[] m_Button = new cMbUIControlButton[(int)eButton.Max];
		

		/// <summary>
		/// Set when the dialog should close; isDlgOver returns it and resets it in one read.
		/// </summary>
		bool m_DlgOver = false;
		
		/// <summary>
		/// Cached label inputs; -1 differs from any real value, so the first updateDialog after
		/// CreateDialog always writes the labels.
		/// </summary>
		int m_CostMax = -1;
		int m_CostSum = -1;
		int m_PowerSum = -1;

		int m_MaxSamurai = MaxSamuraiDeck;

		cPrefabControllerCommonSamuraiThumb[] m_Thumb = null;
		cPrefabControllerCommonUIHpGaugeThumb[] m_HpGaugeThumb = null;
		/// <summary>
		/// Tower mode only: pairs each thumbnail with the gauge parented under it, so UpdateThumb
		/// can find the gauge for a recycled thumb.
		/// </summary>
		Dictionary<cPrefabControllerCommonSamuraiThumb, cPrefabControllerCommonUIHpGaugeThumb> m_ThumbDic = new Dictionary<cPrefabControllerCommonSamuraiThumb, cPrefabControllerCommonUIHpGaugeThumb>();
		UIScrollView m_ScrollView;
		cMbUICommonScrollViewController m_ScrollController;

		GameObject	  m_ScrollGrid;
		cMbUIVirtualGrid m_VGrid;

		cDeck m_CurrentDeck = null;
		cDeck m_BackupDeck = null;
		/// <summary>
		/// Party slot number, shown 1-based as the party label.
		/// </summary>
		int m_PartySlot = 0;	// 編成対象（パーティースロット）	
		/// <summary>
		/// In Samurai mode, the deck slot being edited. In SamuraiAll mode, the next slot to fill,
		/// set by initDialog to the first empty slot and moved by addSamurai and removeSamurai.
		/// </summary>
		int m_DeckSlot = 0;		// スロットインデックス
		/// <summary>
		/// Raised by deck edits in SamuraiAll mode; the execute loop clears it and runs updateDeck
		/// to redraw the deck row.
		/// </summary>
		bool m_RqDeckUpdate = false;
		/// <summary>
		/// Guard that makes a second updateDeck wait until the first has finished.
		/// </summary>
		bool m_DeckLoading = false;
		
		/// <summary>
		/// Set when a grid thumbnail is held; the execute loop opens the detail popup for it, then
		/// clears it.
		/// </summary>
		cSamurai m_DetailSamurai = null;
		
		aPrefabController m_Base = null;

		bool m_UseFade = false;
		/// <summary>
		/// True only after OK; in SamuraiAll mode it decides whether execute keeps the edits or
		/// restores the backup.
		/// </summary>
		bool m_Decision = false;

		private cMbUIControlIndexer m_indexer;
		private cThumbAtlasManager m_ThumbManager;

		/// <summary>
		/// SamuraiAll mode only: one thumbnail per deck slot, shown in the deck row above the grid.
		/// </summary>
		cPrefabControllerCommonSamuraiThumb[] m_DeckThumb = null;

		private Type m_Type = Type.Normal;
		/// <summary>
		/// Samurai IDs that get a point-bonus mark in UpdateThumb; unused in tower mode, where the
		/// gauge branch runs instead.
		/// </summary>
		private int[] m_BonusUnits;

		private cMbUIControlButton m_MenuButton;
		private cMbUIControlButton m_BackButton;



		public cPrefabControllerHomeUIPartyOrganizationDialog( aSceneController parentScene ) : base( parentScene )
		{
		}

		public cMbUIControlButton MenuButton
		{
			set
			{
				m_MenuButton = value;
			}
		}

		public cMbUIControlButton BackButtonControl
		{
			set
			{
				this.m_BackButton = value;
			}
		}

		private string m_NextScene = string.Empty;
		/// <summary>
		/// Read from GenericUI on each loop frame; a non-empty value ends execute early after
		/// ResumeDeck.
		/// </summary>
		public string NextScene
		{
			get
			{
				return this.m_NextScene;
			}
		}

		private cSamurai m_LastSamurai = null;
		/// <summary>
		/// In Samurai mode, the samurai last picked from the grid. In SamuraiAll mode after a
		/// cancel, the member in slot 0 of the restored deck.
		/// </summary>
		public cSamurai LastSamurai
		{
			get
			{
				return this.m_LastSamurai;
			}
		}


		//	関数:Awake()
		public override void Awake()
		{
			m_PM = cGameManager.GetInstance().ParamManager; 
			m_Player = m_PM.Player;
			
			m_indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			// eButton.Max is 5, so objects 1 to 4 (Sort, Ok, Clear, Remove) also get their button
			// component; later objects are only looked up.
			for(int i = 1; i < (int)eObj.Max; i++)
			{
				m_Obj[i] = m_indexer.getGameObject(TBL[i]);
				if( m_Obj[i] != null && i < (int)eButton.Max )
				{
					m_Button[i] = CSTransform.GetSafeComponent<cMbUIControlButton>(m_Obj[i]);
				}
			}

			// Defaults to the second list layout; setScrollMenu switches these references when a
			// dialog opens.
			m_ScrollGrid = m_Obj[(int)eObj.ItemGrid2];
			m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView2]);
			m_ScrollController = CSTransform.GetSafeComponent<cMbUICommonScrollViewController>(m_Obj[(int)eObj.ScrollView2]);
			m_VGrid = CSTransform.GetSafeComponent<cMbUIVirtualGrid>(m_Obj[(int)eObj.ItemVGrid]);

			// At Awake the sort manager does not exist yet, so the ChangeSort call inside initDisp
			// returns at once.
			initDisp();

			ShowInit();
		}

		
		void initDisp()
		{
			CSTransform.SetSafeActive(m_Obj[(int)eObj.DeckCount], false);
			CSTransform.SetSafeActive(m_Obj[(int)eObj.UITMP_list_set_1], true);
			CSTransform.SetSafeActive(m_Obj[(int)eObj.UITMP_list_set_2], true);
			
			ChangeSort();
		}
		
		// MonoBehaviour.Start
		public override void Start()
		{
			InitializeEnd();
		}

    	// MonoBehaviour.Update
		    public override void Update()
		    {
			    // Update does no work besides these guards; the dialog's logic runs in the execute
			    // coroutine.
			    if( IsInitialize == false )	{	return;	}
			    if( IsPlaying == true ){	return;	}
		    }

		/// <summary>
		/// Yields each frame until the asset bundle has loaded, then instantiates the prefab on the
		/// UI_Over layer with this controller attached.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			// 読み込み
        	cAssetBundle ab = rm.Load( "UI/Home/UIPartyOrganizationDialog", false );
			
			while( ab.IsLoading == true )
			{
				yield return null;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );

			ab.Unload(false);
		}

		// ダイアログ開始
		public IEnumerator CreateDialogSamurai(int partyslot, int slot, Type type = Type.Normal, cDeck deck = null, int[] bonusUnits = null )
		{
			this.m_DeckSlot = slot;
			this.m_PartySlot = partyslot;
			this.m_Type = type;
			this.m_BonusUnits = bonusUnits;

			if ((type == Type.PvP) || (type == Type.Tower))
			{
				this.m_CurrentDeck = deck;
			}
			else
			{
				this.m_CurrentDeck = this.m_Player.getDeck( this.m_PartySlot );
			}
			
			return CreateDialog( eMode.Samurai );
		}

		public IEnumerator CreateDialogSamuraiAll(int partyslot, Type type = Type.Normal, cDeck deck = null, int[] bonusUnits = null)
		{
			this.m_Type = type;
			this.m_PartySlot = partyslot;
			this.m_BonusUnits = bonusUnits;

			// PvP hides the party number and the sub-member row and caps the lineup at four
			// members.
			bool is_pvp = (type == Type.PvP);
			// PVP以外専用の表示部品
			CSTransform.SetSafeActive(this.m_indexer.getGameObject("PartyNum").transform.parent.gameObject, (is_pvp == false));
			CSTransform.SetSafeActive(this.m_indexer.getGameObject("SubMemberGrid").gameObject, (is_pvp == false));
			CSTransform.SetSafeActive(this.m_indexer.getGameObject("MenberSubLine").gameObject, (is_pvp == false));

			this.m_MaxSamurai = (is_pvp == false) ? MaxSamuraiDeck : MaxPvPSamuraiDeck;

			if ((type == Type.PvP) || (type == Type.Tower))
			{
				this.m_CurrentDeck = deck;
			}
			else
			{
				this.m_CurrentDeck = this.m_Player.getDeck(this.m_PartySlot);
			}

			// The clone is taken after CreateDialog, whose initDialog has already packed the deck,
			// so a restore brings back the packed lineup.
			yield return CreateDialog(eMode.SamuraiAll);
			
			this.m_BackupDeck = this.m_CurrentDeck.clone();
		}

		/// <summary>
		/// Steps run in order: drop the old thumbnails, choose the scroll layout, reset the cached
		/// label values, build the items, and register the thumbnails with a new atlas manager. It
		/// then creates the sort dialog on the first opening only, sorts the params, and hands them
		/// to the grid.
		/// </summary>
		IEnumerator CreateDialog(eMode mode)
		{
			DestroyDlgItem();
			this.m_ThumbParam.Clear();

			m_CurrentMode = mode;
			
			setScrollMenu( mode );
			
			this.m_CostMax = -1;
			this.m_CostSum = -1;
			this.m_PowerSum = -1;

			yield return CreateDlgItem();

			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( this.m_Thumb, null );

			if(this.m_SortManager == null)
			{
				// ソート処理生成
				m_SortManager = new cSamuraiSortManager(
									cSamuraiSortComparer.eSortScene.SamuraiList );
				m_SortDialog = new cPrefabControllerCommonUISortDialog( ParentScene );
				// The sort dialog is created on the same UI_Over layer, and the loop waits for it
				// to initialize before ChangeSort reads its sort type.
				yield return this.m_SortDialog.Create( m_SortManager, m_SortManager.SortType, eLayer.UI_Over );
				while( this.m_SortDialog.IsInitialize == false ){ yield return null; }
			}
			ChangeSort();

			// The grid is cleared and given the params only after ChangeSort has sorted them in
			// place, so it binds them in sorted order.
			m_VGrid.Clear();
			m_VGrid.SetParam( m_ThumbParam );
		}
		

		// ボタン監視
		void checkButton()
		{
			bool isEnd = false;
			m_PressSort = false;
			for( int i = 1; i < (int)eButton.Max; i++ )
			{
				if( m_Button[i].State == eBtnState.Release )
				{
					m_CurrentButton = (eButton)i;
					isEnd = true;
					break;
				}
			}
			
			if( isEnd == true )
			{
				switch( m_CurrentButton )
				{
				case eButton.Sort:
					m_PressSort = true;
					isEnd = false;
					break;
				case eButton.Remove:
					remove();
					break;
				case eButton.Clear:
					remove();
					isEnd = false;
					break;
				case eButton.Ok:
					m_Decision = true;
					break;
				}
			}
			else
			{
				// Either the on-screen back button or the BackButton input closes without setting
				// m_Decision; the input only counts while the generic menu is hidden.
				if( m_BackButton.State == eBtnState.Release )
				{
					isEnd = true;
				}
				else
				{
					if( BackButton == true &&
						GenericUI.IsGenericMenuShow == false )
					{
						isEnd = true;
					}
				}

				// Pressing an occupied deck-row thumbnail removes that member. Empty slots are set
				// to Disable in CreateDlgItem and updateDeck.
				if(m_CurrentMode == eMode.SamuraiAll )
				{
					for( int i = 0; i < m_MaxSamurai; i++ )
					{
						if( m_DeckThumb[i].Press == true )
						{
							removeSamurai( i );
							m_RqDeckUpdate = true;
							checkGray();
							m_VGrid.Refresh();
						}
					}
				}
			}
			if( isEnd == true )
			{
				m_DlgOver = true;
			}
			else
			{
				// サムライアイコン処理
				foreach(cPrefabControllerCommonSamuraiThumb itm in m_Thumb)
				{
					if( itm.Samurai == null )
					{
						continue;
					}
					uint serial = itm.Samurai.Serial;
					if( itm.Press == true )
					{
						// A check number above zero is the member's 1-based deck position, so
						// removeItem gets the 0-based slot; zero or less means the samurai is not
						// in the deck and is added.
						if( itm.getCheckNo() <= 0 )
						{
							applyItem( serial );
						}
						else
						{
							removeItem( itm.getCheckNo() - 1 );
						}
						// In Samurai mode one pick closes the dialog; in SamuraiAll mode it stays
						// open for more edits. The loop stops after the first pressed or held
						// thumbnail.
						m_DlgOver = (m_CurrentMode == eMode.Samurai);
						m_VGrid.Refresh();
						break;
					}
					else if( itm.Hold == true )
					{
						detail( serial );
						break;
					}
				}
			}
		}

		public override void OnDestroy()
		{
			DestroySortDialog();
			DestroyDlgItem();
		}

		void DestroySortDialog()
		{
			if(this.m_SortDialog == null){ return; }
			this.m_SortDialog.Destroy(true);
		}
		
		

    	/// <summary>
    	/// Removes each thumbnail from the atlas manager and the grid before destroying it.
    	/// CreateDialog calls this before it sets m_CurrentMode, so the SamuraiAll check sees the
    	/// previous opening's mode. A null m_Thumb returns before deck thumbnails are considered.
    	/// </summary>
    	void DestroyDlgItem()
		{
			if( m_Thumb == null ){ return; }

			for( int i = 0; i < m_Thumb.Length; i++ )
			{
				cPrefabControllerCommonSamuraiThumb thumb = m_Thumb[i];
				if( thumb != null )
				{
					this.m_ThumbManager.remove( thumb );
					m_VGrid.RemoveItem( thumb.Object );
					thumb.Destroy( true );
				}
			}
			m_Thumb = null;

			if( m_CurrentMode == eMode.SamuraiAll )
			{
				if( this.m_DeckThumb == null ){ return; }
				for( int i = 0; i < this.m_DeckThumb.Length; i++ )
				{
					if( this.m_DeckThumb[i] != null )
					{
						this.m_DeckThumb[i].Destroy( true );
					}
				}
				this.m_DeckThumb = null;
			}
		}

		/// <summary>
		/// Pools one atlas-release coroutine per occupied deck slot and steps them with
		/// cCoroutine.Run until it reports they are done.
		/// </summary>
		IEnumerator releaseDeckThumbAtlas()
		{
			if( this.m_DeckThumb == null )
			{
				yield break;
			}

			ArrayList corList = new ArrayList();
			
			for( int i = 0; i < this.m_MaxSamurai; i++ )
			{
				if( this.m_DeckThumb[i].Samurai != null )
				{
					cCoroutine.Pool( this.m_DeckThumb[i].releaseAtlas(), corList );
				}
			}
			while( cCoroutine.Run(corList, 50))
			{
				yield return null;
			}
		}


		public IEnumerator CreateDlgItem()
		{
			// 削除ボタン
			bool isShow = true;
			// The Remove button is never shown in SamuraiAll mode. In Samurai mode it appears only
			// when the edited slot is not slot 0 and holds a samurai; editing slot 0 always hides
			// it.
			if( m_CurrentMode == eMode.SamuraiAll )
			{
				isShow = false;
			}
			if( m_CurrentMode == eMode.Samurai )
			{
				cSamurai s = m_CurrentDeck.getSamurai( m_DeckSlot );
				isShow = (!( m_DeckSlot == 0 || s == null ));
			}
			CSTransform.SetSafeActive( m_Obj[(int)eObj.RemoveContainer], isShow );


			this.m_ThumbParam.Clear();

			var ls = m_Player.SamuraiList;
			if(this.m_Type == Type.Tower)
			{
				// Tower candidates are the tower serials resolved against the player's samurai;
				// serials with no match are dropped.
				ls = m_Player.TowerSamuraiSerials
						.Select(x => this.m_Player.findSamurai(x))
						.Where(x => (x != null)).ToList();
			}
			// Paramに飛ばす
			for( int i = 0; i < ls.Count; i++ )
			{
				cSamurai sam = ls[ i ];
				if( sam.Data.FeedType != 0 )	// うおずみがてのサムライ非表示
				{
					continue;
				}
				cSamuraiThumbGridItemParam param = new cSamuraiThumbGridItemParam( sam );
				m_ThumbParam.Add( param );
			}

			// Creates only as many thumbnails as the grid can show at once. For example, 40
			// candidates with GridItemMax 24 gives 24 recycled thumbnails, and 10 candidates gives
			// 10.
			int thumbCreateNum = m_VGrid.GridItemMax;
			if( m_ThumbParam.Count < thumbCreateNum )
			{
				thumbCreateNum = m_ThumbParam.Count;
			}

			m_Thumb = new cPrefabControllerCommonSamuraiThumb[ thumbCreateNum ];
    		yield return cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_Thumb, eLayer.UI_Over, this.ThumbScale, true );

			if(this.m_Type == Type.Tower)
			{
				this.m_HpGaugeThumb = new cPrefabControllerCommonUIHpGaugeThumb[thumbCreateNum];
				yield return cPrefabControllerCommonUIHpGaugeThumb.createArray(this.ParentScene, this.m_HpGaugeThumb, null, eLayer.UI_Over);

				// Cleared because each reopening adds new thumbnail keys, and Dictionary.Add
				// throws on a key that is already present.
				this.m_ThumbDic.Clear();
			}

			if(this.m_CurrentMode == eMode.SamuraiAll)
			{
				this.m_DeckThumb = new cPrefabControllerCommonSamuraiThumb[this.m_MaxSamurai];
    			yield return cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, this.m_DeckThumb, eLayer.UI_Over, DeckThumbScale, true );
			}

			this.m_VGrid.cellHeight = (m_Type != Type.Tower) ? this.GridHeight : this.GridTowerHeight;
			
			for (int i = 0; i < m_Thumb.Length; i++)
			{
				cPrefabControllerCommonSamuraiThumb thumb = m_Thumb[i];
				thumb.setNew( true, true );
				AddChildPrefabController(thumb);
				
				cListPanelUtility.Initialize( m_ScrollView.gameObject, thumb.Object );
				
				cMbUICommonSamuraiThumbGridItem thumbController = cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb(thumb);
				// The grid item calls UpdateThumb with a samurai and its thumbnail, which
				// refreshes the tower gauge or the bonus mark for whoever the thumbnail now shows.
				thumbController.SetApplyCallback(this.UpdateThumb);

				m_VGrid.AddItem(thumbController);

				if(this.m_Type == Type.Tower)
				{
					var gauge = this.m_HpGaugeThumb[i];
					
					Transform t = gauge.Object.transform;
					// Parenting the gauge under the thumbnail makes it move with that thumbnail as
					// the grid recycles and scrolls it.
					t.parent = thumb.Object.transform;
					t.localPosition = new Vector3(0, this.HpGaugeY, 0);
					t.localScale = new Vector3(this.HpThumbScale, this.HpThumbScale, 1);
					
					m_ThumbDic.Add(thumb, gauge);
				}
			}

			// Runs before the deck row is filled, because it packs the deck and sets m_DeckSlot,
			// which the loop below reads slot by slot.
			initDialog();

			if(this.m_CurrentMode == eMode.SamuraiAll)
			{
				for( int i = 0; i < this.m_DeckThumb.Length; i++ )
				{
					// The prefab must contain anchors named DeckThumb0 up to DeckThumb for the
					// last slot, or the lookup has no transform to parent to.
					this.m_DeckThumb[i].Object.transform.parent = this.m_indexer.getGameObject("DeckThumb" + i).transform;
					this.m_DeckThumb[i].Object.transform.localPosition = Vector3.zero;
				}

				ArrayList coroutineList = new ArrayList();
				for( int i = 0; i < this.m_MaxSamurai; i++ )
				{
					cSamurai s = this.m_CurrentDeck.getSamurai(i);
					this.m_DeckThumb[i].Show(0.0f);
					// Empty slots show a blank, disabled thumbnail. Occupied ones are filled, and
					// their atlas loads are pooled and run together below.
					if(s == null)
					{
						this.m_DeckThumb[i].setBlank(false);
						this.m_DeckThumb[i].ThumbType = eSamuraiThumbType.Simple;
						this.m_DeckThumb[i].setButtonMode( eBtnInputMode.Disable );
					}
					else
					{
						this.m_DeckThumb[i].setSamurai(s,  eSamuraiThumbType.Simple );
						this.m_DeckThumb[i].setButtonMode( eBtnInputMode.Enable );
						cCoroutine.Pool( this.m_DeckThumb[i].loadAtlas(), coroutineList );
					}
				}

				while( cCoroutine.Run(coroutineList, 50))
				{
					yield return null;
				}
			}
		}

		//! デッキ表示を現在のデッキの編成に合わせる
		IEnumerator updateDeck()
		{
			while(this.m_DeckLoading)
			{
				yield return null;
			}
			this.m_DeckLoading = true;

			ArrayList corList = new ArrayList();
			for( int i = 0; i < this.m_MaxSamurai; i++ )
			{
				cSamurai s = this.m_CurrentDeck.getSamurai(i);
				if(this.m_DeckThumb[i].Samurai != s)
				{
					cCoroutine.Pool( this.m_DeckThumb[i].releaseAtlas(), corList );
				}
			}
			while( cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			for( int i = 0; i < this.m_MaxSamurai; i++ )
			{
				cSamurai s = this.m_CurrentDeck.getSamurai(i);
				if(this.m_DeckThumb[i].Samurai != s)
				{
					if(s == null)
					{
						this.m_DeckThumb[i].setBlank(false);
						this.m_DeckThumb[i].ThumbType = eSamuraiThumbType.Simple;
						this.m_DeckThumb[i].setButtonMode( eBtnInputMode.Disable );
					}
					else
					{
						this.m_DeckThumb[i].setSamurai(s,  eSamuraiThumbType.Simple );
						this.m_DeckThumb[i].setButtonMode( eBtnInputMode.Enable );
						cCoroutine.Pool( this.m_DeckThumb[i].loadAtlas(), corList );
					}
				}
			}
			while( cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			this.m_DeckLoading = false;
		}
		
		
		
		/// <summary>
		/// Returns early until both the sort manager and thumbnails exist, and also when the
		/// SortLabel object is missing, which skips the sort. Otherwise it sorts the params in
		/// place, refreshes the grid and scrolls back to the top.
		/// </summary>
		void ChangeSort()
		{
			if(this.m_SortManager == null){ return; }
			if( m_Thumb == null ){ return; }
			
			m_SortManager.ChangeSort( m_SortDialog.SortSamuraiType );
			
			foreach(cPrefabControllerCommonSamuraiThumb val in m_Thumb)
			{
				val.SortType = m_SortManager.SortType;
			}
			
			GameObject sortLabel = m_indexer.getGameObject("SortLabel");
			if( sortLabel == null )
			{
				return;
			}
			
			sortLabel.GetComponent<UILabel>().text = m_SortManager.SortText;
			
			m_ThumbParam.Sort( new cSamuraiThumbGridItemParam.cComparer( m_SortManager ) );

			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			m_ScrollController.ResetScroll(true);
		}
		
		/// <summary>
		/// Shared by Remove and Clear. Samurai mode empties the edited slot. SamuraiAll mode clears
		/// the whole deck and resets m_DeckSlot to 0 so picks fill from the first slot.
		/// </summary>
		private void remove()
		{
			switch( m_CurrentMode )
			{
			case eMode.Samurai:
				m_CurrentDeck.setSamurai( m_DeckSlot, null );
				break;
			case eMode.SamuraiAll:
				m_CurrentDeck.clear();
				m_DeckSlot = 0;
				m_RqDeckUpdate = true;
				break;
			}
			checkGray();
			m_VGrid.Refresh();
		}

		/// <summary>
		/// Samurai mode: a samurai not yet in the deck goes into the edited slot. One already in
		/// the deck swaps places with the edited slot's occupant; for example, deck [A,B,C] editing
		/// slot 0 and picking C gives [C,B,A]. SamuraiAll mode appends through addSamurai.
		/// </summary>
		private void applyItem(uint serial)
		{
			var isChange = false;
			switch( m_CurrentMode )
			{
			case eMode.Samurai:
				m_LastSamurai = m_Player.findSamurai( serial );

				// 既にいるかチェック
				int sameIndex = -1;
				for( int i = 0; i < m_MaxSamurai; i++ )
				{
					cSamurai s = m_CurrentDeck.getSamurai(i);
					if( s != null &&  s.Serial == m_LastSamurai.Serial )
					{
						sameIndex = i;
						break;
					}
				}
				if( sameIndex == -1 )
				{
					m_CurrentDeck.setSamurai( m_DeckSlot, m_LastSamurai );
					m_DeckSlot++;
				}
				else
				{
					// 入れ替え
					cSamurai temp = m_CurrentDeck.getSamurai( m_DeckSlot );
					m_CurrentDeck.setSamurai( m_DeckSlot, m_LastSamurai );
					m_CurrentDeck.setSamurai( sameIndex, temp );
				}
				isChange = true;
				break;
			case eMode.SamuraiAll:
				addSamurai( serial );
				m_RqDeckUpdate = true;
				isChange = true;
				break;
			}
			if( isChange == false ){ return; }

			checkGray();
		}
		
		/// <summary>
		/// Only SamuraiAll mode removes here; in Samurai mode, tapping a member changes nothing.
		/// </summary>
		private void removeItem(int slot)
		{
			var isChange = false;
			switch( m_CurrentMode )
			{
			case eMode.Samurai:
				break;
			case eMode.SamuraiAll:
				{
					removeSamurai(slot);
					m_RqDeckUpdate = true;
					isChange = true;
					break;
				}
			}
			if( isChange == false ){ return; }
			checkGray();
		}

		private void detail(uint serial)
		{
			m_DetailSamurai = m_Player.findSamurai( serial );
		}
		
		
		private void addSamurai(uint serial)
		{
			// Appends at m_DeckSlot while there is room. With a cap of 4 and slots 0 to 3 filled,
			// m_DeckSlot is 4 and the pick is ignored.
			if( this.m_DeckSlot < this.m_MaxSamurai )
			{
				this.m_CurrentDeck.setSamurai( this.m_DeckSlot, m_Player.findSamurai( serial ) );
				this.m_DeckSlot++;
			}
		}
		
		private void removeSamurai(int slot)
		{
			// Empties the slot and counts m_DeckSlot down by one member, then calls packSamurai on
			// the deck, as initDialog's correct does before it finds the first empty slot.
			m_CurrentDeck.setSamurai( slot, null );
			this.m_DeckSlot--;
			this.m_CurrentDeck.packSamurai();
		}
		
		public bool isDlgOver 
		{
			get
			{
				bool isOver = m_DlgOver;
				m_DlgOver = false;
				return isOver;
			}
		}

		void updateDialog()
		{
			if( m_CurrentDeck == null )
			{
				return;
			}

			int cost = m_CurrentDeck.Cost;
			int power = cPrefabControllerHomeUIPartyOrganization.calcTotalPower( m_CurrentDeck );

			if( this.m_Player == null )
			{
				return;
			}

			// Labels are rewritten only when the cost limit, the cost sum or the total power has
			// changed since the last frame.
			if(this.m_Player.DeckCost != m_CostMax 
			   || cost != m_CostSum || power != m_PowerSum)
			{
				this.m_CostMax = this.m_Player.DeckCost;
				this.m_CostSum = cost;
				this.m_PowerSum = power;

				// パーティーモード以外では戦力とコスト合計から編集中の位置を省く
				if (this.m_CurrentMode == eMode.SamuraiAll)
				{
					this.m_indexer.getComponent<UILabel>( "TotalCombat" ).text = power.ToString();
				
					string format_key = (this.m_CostSum <= this.m_CostMax) ? "CommonNumerator" : "CommonNumeratorOver";
					this.m_indexer.getComponent<UILabel>( "Cost" ).text = string.Format( Text.Get(format_key), m_CostSum );
					this.m_indexer.getComponent<UILabel>( "CostMax" ).text = string.Format( Text.Get("CommonDenominator"), this.m_CostMax );
				}
				else
				{
					// Samurai mode shows the totals without the edited slot's current occupant.
					// For example, power 5000 with a 1200-power occupant shows 3800. The
					// over-limit format is still chosen from the full cost sum.
					int diffCation = 0;
					int diffCost   = 0;
					cSamurai s = m_CurrentDeck.getSamurai( m_DeckSlot );
					if (s != null)
					{
						diffCation = s.TotalPower;
						diffCost   = s.DeckCost;
					}

					this.m_indexer.getComponent<UILabel>( "TotalCombat" ).text		= ( power - diffCation ).ToString();
				
					string format_key = (this.m_CostSum <= this.m_CostMax) ? "CommonNumerator" : "CommonNumeratorOver";
					this.m_indexer.getComponent<UILabel>( "Cost" ).text				= string.Format( Text.Get(format_key), ( m_CostSum - diffCost ) );
					this.m_indexer.getComponent<UILabel>( "CostMax" ).text			= string.Format( Text.Get("CommonDenominator"), this.m_CostMax );
				}
			}
		}


		/// <summary>
		/// Packs the deck, shows the 1-based party number and sets the title sprite for the mode.
		/// It also places m_DeckSlot at the first empty slot in SamuraiAll mode; for example,
		/// [A,B,empty,...] gives 2, and a full deck gives m_MaxSamurai.
		/// </summary>
		void initDialog()
		{
			// デッキの綺麗化
			correct();

			// 追加登録した合計数
			CSTransform.SetSafeActive( m_Obj[(int)eObj.DeckCount], true );

			// デッキ数
			this.m_indexer.getComponent<UILabel>( "PartyNum" ).text = string.Format( Text.Get("HomePartyPartyNumberFormat"), m_PartySlot + 1 );

			if (this.m_CurrentMode == eMode.SamuraiAll)
			{
				this.m_DeckSlot = this.m_MaxSamurai;

				for(int i = 0; i < this.m_MaxSamurai; i++)
				{
					if (this.m_CurrentDeck.getSamurai(i) == null)
					{
						this.m_DeckSlot = i;
						break;
					}
				}
			}

			if (this.m_CurrentMode == eMode.SamuraiAll)
			{
				this.m_indexer.getComponent<UISprite>( "Title" ).spriteName = "pt_title03";
			}
			else
			{
				this.m_indexer.getComponent<UISprite>( "Title" ).spriteName = "tws_title01";
			}

			checkGray();
		}
		
		private void correct()
		{
			if( m_CurrentMode != eMode.Samurai && m_CurrentMode != eMode.SamuraiAll )
			{
				return;
			}
			m_CurrentDeck.packSamurai();
		}

		/// <summary>
		/// lastCost is the budget left once the edited slot's occupant is ignored. For example,
		/// DeckCost 50, deck cost 45 and an occupant cost 10 give 15, so a candidate costing 16 is
		/// marked isCost. isCost is only set while the loop meets a deck member, so an empty deck
		/// never blocks on cost.
		/// </summary>
		private void checkGray()
		{
			int slot = 0;
			int point = 0;
			if( m_CurrentMode == eMode.Samurai )
			{
				cSamurai s = m_CurrentDeck.getSamurai( m_DeckSlot );
				if( s != null )
				{
					point = s.DeckCost;
				}
			}
			int lastCost = m_Player.DeckCost - (m_CurrentDeck.Cost - point);
			
			for( int i = 0; i < m_MaxSamurai; i++ )
			{
				if( m_CurrentDeck.getSamurai(i) != null )
				{
					slot++;
				}
			}

			// アイコン
			foreach(cSamuraiThumbGridItemParam val in m_ThumbParam)
			{
				uint vSerial = val.Samurai.Serial;
				cSamurai target = m_Player.findSamurai( vSerial );
				
				bool isCost = false;	// 今のスロットを使わなかった場合にコストが足りないか
				bool isDeck = false;	// 同じサムライがいるか
				
				// 死亡しているサムライは選択できない
				bool isDead = IsDead(val.Samurai);

				for( int i = 0; i < m_MaxSamurai; i++ )
				{
					cSamurai current = m_CurrentDeck.getSamurai(i);
					if( current == null ) continue;
					
					if( current.Serial == target.Serial )
					{
						if ( m_CurrentMode == eMode.SamuraiAll )
						{
							val.Check = i + 1;
						}

						// 違うスロットだった場合
						if ( m_CurrentMode == eMode.Samurai 
						     && m_DeckSlot != i )
						{
							isCost = true;
						}
						isDeck = true;
						break;
					}
					else if( target.DeckCost > lastCost )
					{
						isCost = true;
					}
				}
				if( isDeck == false )
				{
					val.Check = 0;
				}
				// While the deck has room, members are grayed, over-cost or dead candidates are
				// tap-disabled and the rest are enabled. When it is full, only members stay
				// enabled so they can be tapped off.
				if (this.m_DeckSlot < this.m_MaxSamurai)
				{
					if( isDeck == true )
					{
						val.ButtonMode = eBtnInputMode.Grayout;
					}
					else if( isCost == true || isDead == true)
					{
						val.ButtonMode = eBtnInputMode.TapDisable;
					}
					else
					{
						val.ButtonMode = eBtnInputMode.Enable;
					}
				}
				else
				{
					if( isDeck == true )
					{
						val.ButtonMode = eBtnInputMode.Enable;
					}
					else
					{
						val.ButtonMode = eBtnInputMode.TapDisable;
					}
				}

				// Ok needs an occupied leader slot and a non-negative remaining budget, and Clear
				// needs the leader slot filled. These are set inside the candidate loop, so with
				// no candidates they keep their old modes.
				bool isOver = (lastCost < 0);
				bool isSlot = (m_CurrentDeck.getSamurai(cDeck.LeaderIndex) != null);
				if( isSlot == true )
				{
					m_Button[(int)eButton.Ok].Mode = (isOver == false)?(eBtnInputMode.Enable):(eBtnInputMode.Disable);
					m_Button[(int)eButton.Clear].Mode = eBtnInputMode.Enable;
				}
				else
				{
					m_Button[(int)eButton.Ok].Mode = eBtnInputMode.Disable;
					m_Button[(int)eButton.Clear].Mode = eBtnInputMode.Disable;
				}
			}
		}

		public IEnumerator execute()
		{
			m_DlgOver = false;
			m_Decision = false;

			// Each initialization check yields once before going on.
			if(!IsInitialize)
			{
				yield return null;
			}
			foreach(cPrefabControllerCommonSamuraiThumb itm in m_Thumb)
			{
				if(!itm.IsInitialize)
				{
					yield return null;
				}
			}
			if(this.m_CurrentMode == eMode.SamuraiAll)
			{
				foreach(cPrefabControllerCommonSamuraiThumb itm in this.m_DeckThumb)
				{
					if(!itm.IsInitialize)
					{
						yield return null;
					}
				}
			}

			Show( 0.0f );
			foreach(cPrefabControllerCommonSamuraiThumb itm in m_Thumb)
			{
				itm.Show( 0.0f );
				itm.RepositionStar();
			}
			if(this.m_CurrentMode == eMode.SamuraiAll)
			{
				foreach(cPrefabControllerCommonSamuraiThumb itm in this.m_DeckThumb)
				{
					itm.Show( 0.0f );
				}
			}
			if(this.m_Type == Type.Tower)
			{
				foreach(var item in this.m_HpGaugeThumb)
				{
					item.Show(0);
				}
			}

			this.m_VGrid.Refresh();
			this.m_VGrid.ForceUpdate();

			this.m_ScrollController.ResetScroll(true);
			
			this.m_UseFade = GenericUI.IsFadeShow();
			if (this.m_UseFade)
			{
				GenericUI.FadeIn();
			}

			// The atlas manager runs in its own coroutine beside this loop and is stopped through
			// finish() after the loop ends.
			cGameManager.StartCoroutine(m_ThumbManager.execute());
			this.m_LastSamurai = null;

			// メインループ
			while(true)
			{
				this.m_NextScene = GenericUI.GetNextSceneName();
				if (this.m_NextScene != string.Empty)
				{
					ResumeDeck();
					break;
				}

				if( m_PressSort == true )
				{
					m_SortDialog.UpdateFocus( m_SortManager.SortType );
					m_SortDialog.Show(0.0f);

					// Blocks this loop while the sort dialog is open; the deck is not edited until
					// its close button is pressed.
					while(true)
					{
						yield return null;
						if( m_SortDialog.ClosePress == true ){ break; }
					}
					m_VGrid.Clear();

					m_SortManager.ChangeSort( m_SortDialog.SortSamuraiType );
					ChangeSort();

					m_SortDialog.Hide(0.0f);
					yield return null;
					m_PressSort =false;
				}
				else
				{
					if( m_DetailSamurai != null )
					{
						yield return CheckSamurai();
						m_DetailSamurai = null;
					}
					else if (this.m_MenuButton.State == eBtnState.Release)
					{
						GenericUI.ShowGenericMenu();
					}
					else
					{
						checkButton();
						if (m_DlgOver == true)
						{
							// A fade-out is played only if execute faded in at start, and the loop
							// waits for it to finish before exiting.
							if (this.m_UseFade)
							{
								GenericUI.FadeOut();
								while(GenericUI.IsFadePlaying)
								{
									yield return null;
								}
								this.m_UseFade = false;
							}
							break;
						}
					}

					if(this.m_CurrentMode == eMode.SamuraiAll && this.m_RqDeckUpdate == true)
					{
						this.m_RqDeckUpdate = false;
						yield return updateDeck();
					}

					updateDialog();
					yield return null;
				}
			}

			Hide( 0.0f );
			foreach(cPrefabControllerCommonSamuraiThumb itm in m_Thumb)
			{
				itm.Hide( 0.0f );
			}

			correct();
			// In SamuraiAll mode, any exit other than OK (back, a scene change) restores the
			// backup deck and reports its slot-0 member as LastSamurai.
			if(this.m_CurrentMode == eMode.SamuraiAll && !m_Decision)
			{
				ResumeDeck();
				m_LastSamurai = m_CurrentDeck.getSamurai(0);
			}
			yield return cGameManager.StartCoroutine(releaseDeckThumbAtlas());

			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );

			// The backup is cleared and dropped so the next Samurai-mode opening finds no backup
			// and ResumeDeck does nothing.
			if (this.m_BackupDeck != null)
			{
				this.m_BackupDeck.clear();
				this.m_BackupDeck = null;
			}
		}

		private ushort nextQuestID
		{
			get
			{
				// The cast throws InvalidCastException unless the parent scene is a
				// cSceneControllerHomePartyOrganization.
				cSceneControllerHomePartyOrganization scene = (cSceneControllerHomePartyOrganization)ParentScene;
				return scene.nextQuestID;
			}
		}

		/// <summary>
		/// Clearing the NEW flag re-runs setNew on every thumbnail so the mark disappears from
		/// whichever one shows that samurai.
		/// </summary>
		IEnumerator CheckSamurai()
		{
			// NEW消し
			if( m_DetailSamurai.IsNewSerial == true )
			{
				m_DetailSamurai.IsNewSerial = false;
				foreach(cPrefabControllerCommonSamuraiThumb itm in m_Thumb)
				{
					itm.setNew(true, true);
				}
			}

			// タワーのHPを表示するためステータスの値は一時的に保存しておく
			int hpBack = m_DetailSamurai.HP;

			if(this.m_Type == Type.Tower)
			{
				var member = ParamManager.Player.TowerMember;
				var info = member.getMember(member.FindMemberIndex(m_DetailSamurai.Serial));
				// The tower member's HP is written onto the samurai only for the popup, and hpBack
				// restores the original value once the popup returns.
				m_DetailSamurai.HP = info.HP;
			}


			bool is_pvp = (this.m_Type == Type.PvP);
			bool is_tower = (this.m_Type == Type.Tower);
			yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp( m_DetailSamurai, ParentScene, eLayer.UI_Over, true, false, is_pvp, is_tower);

			// 一時的に変えたHPを戻す
			m_DetailSamurai.HP = hpBack;
		}

		/// <summary>
		/// Shows or hides this dialog together with the optional base controller set through
		/// setBase.
		/// </summary>
		void ShowAll()
		{
			Show( 0.0f );
			if( m_Base != null )	{	m_Base.Show( 0.0f );	}
		}
		
		void HideAll()
		{
			Hide( 0.0f );
			if( m_Base != null )	{	m_Base.Hide( 0.0f );	}
		}

		public void setBase( aPrefabController bas )
		{
			m_Base = bas;
		}

		/// <summary>
		/// Samurai mode uses list set 1; every other mode except None uses set 2, and None hides
		/// both. The single virtual grid is reparented under the chosen grid and bound to that
		/// scroll view's panel, so it serves both layouts.
		/// </summary>
		void setScrollMenu(eMode mode)
		{
			GameObject sample = m_Obj[(int)eObj.UITMP_list_set_1];
			GameObject samurai = m_Obj[(int)eObj.UITMP_list_set_2];
			
			if( mode == eMode.None )
			{
				CSTransform.SetSafeActive( sample, false );
				CSTransform.SetSafeActive( samurai, false );
			}
			else if( mode == eMode.Samurai )
			{
				CSTransform.SetSafeActive( sample, true );
				CSTransform.SetSafeActive( samurai, false );
				
				m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView1]);
				m_ScrollController = CSTransform.GetSafeComponent<cMbUICommonScrollViewController>(m_Obj[(int)eObj.ScrollView1]);
				
				m_ScrollGrid = m_Obj[(int)eObj.ItemGrid1];
			}
			else
			{
				CSTransform.SetSafeActive( sample, false );
				CSTransform.SetSafeActive( samurai, true );

				m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView2]);
				m_ScrollController = CSTransform.GetSafeComponent<cMbUICommonScrollViewController>(m_Obj[(int)eObj.ScrollView2]);
				
				m_ScrollGrid = m_Obj[(int)eObj.ItemGrid2];
			}
			CSTransform.SetParentAndResetTransform( m_VGrid.gameObject, m_ScrollGrid, true );
			m_VGrid.ParentPanel = m_ScrollView.panel;
		}

		/// <summary>
		/// Clears the current deck and copies the backup into it, then flags the deck row for a
		/// redraw by updateDeck.
		/// </summary>
		private void ResumeDeck()
		{
			// パーティーモード以外から入った場合は
			// デッキのバックアップとれないので何もしない
			if (this.m_BackupDeck != null)
			{
				this.m_CurrentDeck.clear();
				this.m_CurrentDeck.copy(this.m_BackupDeck);
				
				this.m_RqDeckUpdate = true;
				Debug.LogWarning (eTTY.Home, "ResumeDeck.");
			}
		}

		void UpdateThumb(cSamurai samurai, cPrefabControllerCommonSamuraiThumb thumb)
		{
			// Tower mode sets the gauge to the member's HP divided by the samurai's HPMax; for
			// example, 300 of 1200 gives 0.25. Other types mark a bonus when the samurai's ID
			// appears in m_BonusUnits.
			if(this.m_Type == Type.Tower)
			{
				var member = ParamManager.Player.TowerMember;
				var info = member.getMember(member.FindMemberIndex(samurai.Serial));

				if(m_ThumbDic.ContainsKey(thumb))
				{
					m_ThumbDic[thumb].SetGauge((float)info.HP / (float)samurai.HPMax);
				}
			}
			else if (this.m_BonusUnits != null)
			{
				if (thumb.Samurai != null)
				{
					thumb.SetPointBonus(System.Linq.Enumerable.Contains(this.m_BonusUnits, (int)thumb.Samurai.ID));
				}
			}
		}

		// 死亡しているサムライかどうか（タワー専用処理）
		bool IsDead(cSamurai samurai)
		{
			// タワー以外なら気にしない
			if(this.m_Type != Type.Tower)
			{
				return false;
			}
			// Looks up the tower member by serial; when no member info is returned, the samurai is
			// treated as alive.
			var member = ParamManager.Player.TowerMember;
			var info = member.getMember(member.FindMemberIndex(samurai.Serial));

			return (info != null && info.IsDead);
		}
	}
}
