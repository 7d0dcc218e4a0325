/*
 * Shows a scrolling list of gift-choice candidates, either samurai or weapons, and lets the player
 * sort it, open a candidate's details, or spend a ticket to claim one. Create loads the prefab and
 * builds thumbnails for the list's category, then the confirm dialog and the gacha effect. Execute
 * then shows everything and loops once per frame, acting on the press, hold, sort, menu and back
 * flags that Update reads from input. When the server accepts a claim, the SetResultItem callback
 * stores the granted units. After the loop, Execute shows a detail screen for each granted unit
 * and fades out.
 */
namespace Samurai.App.Home
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Network;
	using UI;
	using UnityEngine;
	using Samurai.App.Common;
	using Samurai.App.UICommon;
	using Samurai.Network;
	using System.IO;
	using System;

	public class cPrefabControllerHomeUIGiftChoiceSelectList : aPrefabController
	{
		private cSamuraiSortManager m_SamuraiSortManager;
		private cWeaponSortManager m_WeaponSortManager;
		private cPrefabControllerCommonUISortDialog m_SortDialog;
		private cThumbAtlasManager m_ThumbManager;
		/// <summary>
		/// Only one of m_SamuraiThums and m_ItemThums is filled, depending on m_IsSamurai;
		/// DestroyDlgItem sets both back to null.
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThums;
		private cPrefabControllerCommonItemThumb[] m_ItemThums;
		private cMbUIControlButton m_Sort;
		private cMbUIControlButton m_Menu;
		private cMbUIControlButton m_Back;
		private UIScrollView m_ScrollView;
		private cMbUIVirtualGrid m_VGrid;
		private UILabel m_LabelSort;
		private readonly float ThumbScale = 0.9f;
		/// <summary>
		/// Holds one grid param per candidate, all of one kind because each builder clears it
		/// first; ChangeSort reorders it and the grid displays it.
		/// </summary>
		private ArrayList m_ThumbParam = new ArrayList();
		private UILabel m_Title;

		private cPrefabControllerHomeUIGiftChoiceSelectDialog m_Dialog;
		private cPrefabControllerHomeUIGiftSelectGachaEffect m_Effect;
		private cPrefabControllerHomeUIUnitGrowthDetail m_SamuraiCatalog;
		private cPrefabControllerHomeUIUnitGrowthDetailBase m_GrowthDetailBase;
		private cPrefabControllerCommonUIWeaponDetail m_WeaponCatalog;

		private cWeapon m_SelectWeapon;
		private cWeapon[] m_GetWeapons;
		/// <summary>
		/// Update sets the press and hold flags; Execute clears them after handling the action.
		/// </summary>
		private bool m_PressWeapon = false;
		private bool m_HoldWeapon = false;

		private cSamurai m_SelectSamurai;
		private cSamurai[] m_GetSamurais;
		private bool m_PressSamurai = false;
		private bool m_HoldSamurai = false;
		private bool m_IsSort;
		private bool m_IsMenu;
		private bool m_IsBack;
		/// <summary>
		/// Summon searches this list for the entry sent to the server.
		/// </summary>
		private List<cChooseParam> m_ChooseItemList;
		private cItem m_Ticket;
		/// <summary>
		/// Summon sets this to true only when the server answers rcOk; it ends Execute's input
		/// loop.
		/// </summary>
		private bool m_Succes;

		/// <summary>
		/// Set in Create to true if any entry is a samurai; the whole list is then built as
		/// samurai.
		/// </summary>
		private bool m_IsSamurai;

		public cPrefabControllerHomeUIGiftChoiceSelectList(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// A non-empty value, picked from the generic menu, ends Execute's loop; Execute resets it
		/// to empty before the loop starts.
		/// </summary>
		public string NextScene { get; private set; }

		public bool IsUpdate { get; private set; }

		public override void Awake()
		{
			// CreateSamurai, CreateWeapon and ChangeSort use the widgets found here, so these
			// lookups must happen before those calls.
			var Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Sort = Indexer.getComponent<cMbUIControlButton>("Sort");
			m_Menu = Indexer.getComponent<cMbUIControlButton>("Menu");
			m_Back = Indexer.getComponent<cMbUIControlButton>("Back");
			m_LabelSort = Indexer.getComponent<UILabel>("SortLabel");
			m_ScrollView = Indexer.getComponent<UIScrollView>("ScrollView");
			m_VGrid = Indexer.getComponent<cMbUIVirtualGrid>("VGrid");
			m_Title = Indexer.getComponent<UILabel>("Title");
			//セットアップ
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}
			// While a press is being handled, input is not read again, so the selection and flags
			// cannot change under the running dialog.
			if (m_PressSamurai || m_PressWeapon)
			{//サムライ選択
				return ;
			}
			//ソートへ
			m_IsSort = m_Sort.State == eBtnState.Release;
			//メニューへ
			m_IsMenu = m_Menu.State == eBtnState.Release;
			//戻る
			m_IsBack = m_Back.State == eBtnState.Release || BackButton;
			if (m_ItemThums != null)
			{//武器のサムネイル
				// The first thumbnail reporting Press or Hold wins. For each thumbnail, Press is
				// checked before Hold, and the loop stops at the first match.
				foreach (var Thumb in m_ItemThums)
				{
					if (Thumb.Press)
					{//データを選択時
						m_PressWeapon = true;
						m_SelectWeapon = Thumb.Weapon;
						break;
					}
					if (Thumb.Hold)
					{//データを長押し時
						m_HoldWeapon = true;
						m_SelectWeapon = Thumb.Weapon;
						break;
					}
				}
			}
			if (m_SamuraiThums != null)
			{//サムライのサムネイル
				foreach (var Thumb in m_SamuraiThums)
				{
					if (Thumb.Press)
					{//データを選択時
						m_PressSamurai = true;
						m_SelectSamurai = Thumb.Samurai;
						break;
					}
					if (Thumb.Hold)
					{//データを長押し時
						m_HoldSamurai = true;
						m_SelectSamurai = Thumb.Samurai;
						break;
					}
				}
			}
		}

		public IEnumerator Create(List<cChooseParam> chooseItemList,cItem ticket )
		{
			m_Ticket = ticket;
			m_ChooseItemList = chooseItemList;
			var rm = ParentScene.ResourceManager;
			// The asset bundle must finish loading before its prefab is instantiated;
			// Unload(false) then frees the bundle but keeps the created objects.
			cAssetBundle ab =  rm.Load("UI/Home/UIGiftChoiceSelectList",false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			// 選択リストUI作成
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI,string.Empty);
			ab.Unload(false);

			// Clears thumbnails left over from an earlier Create before new ones are built.
			DestroyDlgItem();
			m_IsSamurai = chooseItemList.Any(x => x.Item.Category == (int)eItemCategory.Samurai);

			if ( m_IsSamurai)
			{
				yield return CreateSamurai( chooseItemList );
			}
			else
			{
				yield return CreateWeapon(chooseItemList);
			}

			
			m_Dialog = new cPrefabControllerHomeUIGiftChoiceSelectDialog(ParentScene);
			yield return m_Dialog.Create();


			m_Effect = new cPrefabControllerHomeUIGiftSelectGachaEffect(ParentScene);
			yield return m_Effect.Create();

			// ソートチェジ
			ChangeSort();
			m_VGrid.Clear();
			m_VGrid.SetParam(m_ThumbParam);

		}	

		private IEnumerator CreateSamurai( List<cChooseParam> chooseItemList )
		{

			m_ThumbParam.Clear();
			foreach (var item in chooseItemList)
			{
				// Each candidate becomes a new cSamurai built from master data with 0 as the
				// second argument, not a unit the player owns.
				cSamuraiData samuraiData = ParamManager.getSamuraiData((eSamurai)item.Item.ID);
				var samurai = new cSamurai(samuraiData, 0 );
				var thumbParam = new cSamuraiThumbGridItemParam(samurai);
				m_ThumbParam.Add(thumbParam);
			}

			// サムネイル作成
			int thumbCreateNum = Mathf.Min(m_VGrid.GridItemMax, m_ThumbParam.Count);
			m_SamuraiThums = new cPrefabControllerCommonSamuraiThumb[thumbCreateNum];
			yield return cPrefabControllerCommonSamuraiThumb.createArray(this.ParentScene, m_SamuraiThums, eLayer.UI, this.ThumbScale,true);

			for (int i = 0; i < m_SamuraiThums.Length; ++i)
			{
				var thumb = m_SamuraiThums[i];
				thumb.setNew(true,true);
				this.AddChildPrefabController(thumb);

				// スクロールビューに登録
				cListPanelUtility.Initialize(m_ScrollView.gameObject, thumb.Object);

				// コンポーネント付与
				var comp = cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb(thumb);
				// The grid calls UpdateSamuraiThumb whenever it assigns a samurai to this
				// thumbnail, which refreshes the ownership count.
				comp.SetApplyCallback(UpdateSamuraiThumb);

				m_VGrid.AddItem(comp);
			}

			// サムネアトラス作成
			this.m_ThumbManager = new cThumbAtlasManager();
			this.m_ThumbManager.add(m_SamuraiThums, null);

			// ソートダイアログ作成
			if (this.m_SamuraiSortManager == null)
			{
				this.m_SamuraiSortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.ChoiceSelectList);
				this.m_SortDialog = new cPrefabControllerCommonUISortDialog(this.ParentScene);
				yield return this.m_SortDialog.Create(this.m_SamuraiSortManager, this.m_SamuraiSortManager.SortType, eLayer.UI);
			}
			m_Title.text = Text.Get("ChoiceGachaTitleSamurai");

		}

		public void UpdateSamuraiThumb(cSamurai applySamurai, cPrefabControllerCommonSamuraiThumb applySamuraiThumb)
		{
			// 現在の所持数量を取得して反映
			var count = ParamManager.Player.SamuraiList.Count(x => x.Data.SortNo == applySamurai.Data.SortNo);
			applySamuraiThumb.SetPossession(count);
		}

		private IEnumerator CreateWeapon(List<cChooseParam> chooseItemList)
		{

			m_ThumbParam.Clear();
			foreach (var item in chooseItemList)
			{
				cWeapon _weapon = new cWeapon((eWeapon)item.Item.ID, 0);
				_weapon.setMax();
				var thumbParam = new cWeaponThumbGridItemParam(_weapon);
				m_ThumbParam.Add(thumbParam);
			}

			// サムネイル作成
			int thumbCreateNum = Mathf.Min(m_VGrid.GridItemMax, m_ThumbParam.Count);
			m_ItemThums = new cPrefabControllerCommonItemThumb[thumbCreateNum];
			yield return cPrefabControllerCommonItemThumb.createArray(this.ParentScene, m_ItemThums, eLayer.UI, this.ThumbScale, 0, true);

			for (int i = 0; i < m_ItemThums.Length; ++i)
			{
				var thumb = m_ItemThums[i];
				thumb.setNew(true, true);
				this.AddChildPrefabController(thumb);

				// スクロールビューに登録
				cListPanelUtility.Initialize(m_ScrollView.gameObject, thumb.Object);

				// コンポーネント付与
				var comp = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb(thumb, false);
				// Works the same way as the samurai path, with UpdateWeaponThumb refreshing the
				// owned count.
				comp.SetApplyCallback(UpdateWeaponThumb);

				m_VGrid.AddItem(comp);
			}

			// サムネアトラス作成
			this.m_ThumbManager = new cThumbAtlasManager();
			this.m_ThumbManager.add(m_ItemThums, null);

			// ソートダイアログ作成
			if (this.m_WeaponSortManager == null)
			{
				this.m_WeaponSortManager = new cWeaponSortManager( cWeaponSortComparer.eSortScene.ChoiceSelectList );
				this.m_SortDialog = new cPrefabControllerCommonUISortDialog( this.ParentScene );
				yield return this.m_SortDialog.Create( this.m_WeaponSortManager, this.m_WeaponSortManager.SortType, eLayer.UI);
			}
			m_Title.text = Text.Get("ChoiceGachaTitleWeapon");
		}

		public void UpdateWeaponThumb(cWeapon applyWeapon, cPrefabControllerCommonItemThumb applyWeaponThumb)
		{
			// 現在の所持数量を取得して反映
			var count = ParamManager.Player.WeaponList.Count(x => x.Data.SortNo == applyWeapon.Data.SortNo);
			applyWeaponThumb.SetPossession(count);
		}


		public override void OnDestroy()
		{
			DestroySortDialog();
			DestroyDlgItem();
		}
		private void DestroySortDialog()
		{
			if (m_SortDialog == null)
			{
				return;
			}

			m_SortDialog.Destroy(true);
		}

		private void DestroyDlgItem()
		{
			//サムライのデストロイ
			if (this.m_SamuraiThums != null)
			{
				foreach (var item in this.m_SamuraiThums)
				{
					if (item != null)
					{
						// Each thumbnail is detached from the atlas manager and the grid before it
						// is destroyed. Nulling the arrays afterward makes a second call do
						// nothing.
						this.m_ThumbManager.remove(item);
						this.m_VGrid.RemoveItem(item.Object);
						item.Destroy(true);
					}
				}
				this.m_SamuraiThums = null;
			}
			//武器のデストロイ
			if (this.m_ItemThums != null)
			{
				foreach (var item in this.m_ItemThums)
				{
					if (item != null)
					{
						this.m_ThumbManager.remove(item);
						this.m_VGrid.RemoveItem(item.Object);
						item.Destroy(true);
					}
				}
				this.m_ItemThums = null;
			}
		}

		// 全体のインスタンスを更新する
		public IEnumerator Execute()
		{
			if (!IsInitialize)
			{
				yield return null;
			}
			if (!this.m_SortDialog.IsInitialize)
			{
				yield return null;
			}
			if (this.m_SamuraiThums != null)
			{
				foreach (var thumb in this.m_SamuraiThums)
				{
					if (!thumb.IsInitialize)
					{
						yield return null;
					}
				}
			}
			if (this.m_ItemThums != null)
			{
				foreach (var thumb in this.m_ItemThums)
				{
					if (!thumb.IsInitialize)
					{
						yield return null;
					}
				}
			}

			// The screen and its thumbnails are shown at once, and RepositionStar is called after
			// each thumbnail's Show.
			Show(0f);
			GenericUI.FadeIn(0f);
			if (this.m_SamuraiThums != null)
			{
				foreach (var thumb in this.m_SamuraiThums)
				{
					thumb.Show(0f);
					thumb.RepositionStar();
				}
			}
			if (this.m_ItemThums != null)
			{
				foreach (var thumb in this.m_ItemThums)
				{
					thumb.Show(0f);
					thumb.RepositionStar();
				}
			}
			// 表示の更新
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();

			GenericUI.FadeIn(0f);
			// サムネ通信
			cGameManager.StartCoroutine(this.m_ThumbManager.execute());
		
			NextScene = string.Empty;
			IsUpdate = false;
			// Each pass handles at most one action, checked in this order: sort, samurai press,
			// samurai hold, weapon press, weapon hold, menu, back.
			while (true)
			{
				if (!string.IsNullOrEmpty(NextScene))
				{
					break;
				}

				if (m_IsSort)
				{//ソートへ
				
					if(m_IsSamurai){
						m_SortDialog.UpdateFocus(m_SamuraiSortManager.SortType);
					}
					else{
						m_SortDialog.UpdateFocus(m_WeaponSortManager.SortType);
					}
					// ソートダイアログを表示
					this.m_SortDialog.Show(0f);
					this.m_SortDialog.ShowDialogItem();

					// Waits until the sort dialog's close button is pressed, then applies the type
					// the dialog selected and re-sorts the params.
					while (true)
					{
						yield return null;
						if (this.m_SortDialog.ClosePress)
						{
							break;
						}
					}

					this.m_VGrid.Clear();
					if(m_IsSamurai){
						this.m_SamuraiSortManager.ChangeSort(this.m_SortDialog.SortSamuraiType);
					}
					else{
						this.m_WeaponSortManager.ChangeSort(this.m_SortDialog.SortWeaponType);
					}
					ChangeSort();
					this.m_SortDialog.Hide(0f);
					// The grid is refreshed one frame after the dialog is hidden.
					yield return null;
					this.m_VGrid.Refresh();
				}
				else if (m_PressSamurai)
				{//選択
					yield return SelectSamurai( );

					// On a successful claim the loop exits with the press flag still set, so
					// Update keeps ignoring input while the results are shown.
					if(m_Succes){
						break;
					}
					
					m_PressSamurai = false;
				}
				else if (m_HoldSamurai)
				{//詳細へ
					yield return ExecCatalog();

					m_HoldSamurai = false;
				}
				else if (m_PressWeapon)
				{//選択
					yield return SelectWeapon();

					if(m_Succes){
						break;
					}
					
					m_PressWeapon = false;
				}
				else if (m_HoldWeapon)
				{//詳細へ
					yield return ExecCatalog();

					m_HoldWeapon = false;
				}

				else if (m_IsMenu)
				{//メニュー
					GenericUI.ShowGenericMenu();

					while (GenericUI.IsGenericMenuShow)
					{
						// Polls the menu each frame. A chosen scene name ends this wait, and the
						// outer loop stops at its next pass.
						NextScene = GenericUI.GetNextSceneName();
				
						if( !string.IsNullOrEmpty( NextScene ) )
						{
							break;
						}
				
						yield return null;
					}
				}
				else if (m_IsBack)
				{//戻る
					// Back is ignored while the generic menu is open.
					if( GenericUI.IsGenericMenuShow == false )
					{
						break;
					}
				}

				yield return null;
			}
			// The granted-unit arrays are only filled by SetResultItem, so leaving by back or menu
			// skips these detail screens. Samurai are shown before weapons.
			bool getWeapon = (m_GetWeapons != null && m_GetWeapons.Length > 0);

			if( m_GetSamurais != null && m_GetSamurais.Length > 0)
			{
				for(int i = 0 ; i < m_GetSamurais.Length ; i++)
				{
					Hide(0f);
					yield return ExecSamuraiDetail(m_GetSamurais[i]);
				}
			}

			if (getWeapon == true)
			{
				for (int i = 0; i < m_GetWeapons.Length; i++)
				{
					Hide(0f);
					yield return ExecWeaponDetail(m_GetWeapons[i]);
				}
			}


			// Fades out here only if no earlier step has already done so.
			if (GenericUI.IsNotCalledFadeOut)
			{
				GenericUI.FadeOut(0f);
				while (GenericUI.IsFadePlaying)
				{
					yield return null;
				}
			}

			m_Effect.Release();
			yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());
		}
		
		private void ChangeSort()
		{
			if (m_IsSamurai)
			{
				ChangeSamuraiSort();
			}
			else
			{
				ChangeWeaponSort();
			}
		}
		private void ChangeSamuraiSort()
		{
			// Does nothing until the sort manager and thumbnails exist, for example when the list
			// holds weapons.
			if (this.m_SamuraiSortManager == null || this.m_SamuraiThums == null)
			{
				return;
			}
			this.m_SamuraiSortManager.ChangeSort(this.m_SortDialog.SortSamuraiType);
			// サムネのソートタイプを更新
			foreach (var thumb in this.m_SamuraiThums)
			{
				thumb.SortType = this.m_SamuraiSortManager.SortType;
			}
			// ソートのラベル表示更新
			this.m_LabelSort.text = this.m_SamuraiSortManager.SortText;
			// ソートしてから、表示を更新する
			this.m_ThumbParam.Sort(new cSamuraiThumbGridItemParam.cComparer(this.m_SamuraiSortManager));
			this.m_VGrid.ForceUpdate();
		}

		private void ChangeWeaponSort()
		{
			if (m_WeaponSortManager == null || m_ItemThums == null)
			{
				return;
			}
			m_WeaponSortManager.ChangeSort(m_SortDialog.SortWeaponType);
			// サムネのソートタイプを更新
			foreach (var thumb in m_ItemThums)
			{
				thumb.SortType = m_WeaponSortManager.SortType;
			}
			// ソートのラベル表示更新
			m_LabelSort.text = m_WeaponSortManager.SortText;

			// ソートしてから、表示を更新する
			m_ThumbParam.Sort( new cWeaponThumbGridItemParam.cComparer(m_WeaponSortManager) );
			m_VGrid.ForceUpdate();
		}

		private IEnumerator SelectSamurai()
		{
			//選択しているサムネイルが無いときは処理終了
			if (m_SelectSamurai == null)
			{//サムネイルが無いなら
				// Returns at once when no samurai is selected.
				yield break;
			}

			//ダイアログのサムライを渡す
			m_Dialog.SetSamurai(m_SelectSamurai);

			//ダイアログの実行処理
			yield return m_Dialog.Execute();

			//処理結果
			if (m_Dialog.ExecSummon)
			{//召喚

				yield return m_Effect.SetSamurai(m_SelectSamurai);
				yield return Summon();
			
			}
			else if (m_Dialog.ExecCatalog)
			{//一覧画面
				yield return ExecCatalog();

			}
		}

		private IEnumerator SelectWeapon()
		{
			//選択しているサムネイルが無いときは処理終了
			if (m_SelectWeapon == null)
			{//サムネイルが無いなら
				yield break;
			}

			m_Dialog.SetWeapon(m_SelectWeapon);


			//ダイアログの実行処理
			yield return m_Dialog.Execute();

			//処理結果
			if (m_Dialog.ExecSummon)
			{//召喚

				yield return m_Effect.SetWeapon(m_SelectWeapon);
				yield return Summon();

			}
			else if (m_Dialog.ExecCatalog)
			{//一覧画面
				yield return ExecCatalog();
			}
		}

		private IEnumerator Summon()
		{
			// Reset first, so a missing entry or a failed response leaves the claim unsuccessful.
			m_Succes = false;
			var _cgmInstance = cGameManager.GetInstance();
			var _param = _cgmInstance.ParamManager;
			var gameServer = _param.GameServer;
			eItemCategory category = m_IsSamurai ? eItemCategory.Samurai : eItemCategory.Weapon;
			// Example: a selected weapon with ID 5 in weapon mode matches only a list entry whose
			// ID is 5 and whose category is Weapon.
			uint id = m_IsSamurai ? (uint)m_SelectSamurai.Data.ID : (uint)m_SelectWeapon.Data.ID;

			cChooseParam findItem = m_ChooseItemList.FirstOrDefault(x => x.Item.ID == id && x.Item.Category == (int)category);

			// With no matching entry, no request is sent.
			if (findItem == null)
			{
				yield break;
			}

			// The server call is given the ticket and the chosen entry; its result arrives through
			// SetResultItem.
			yield return gameServer.chooseGet(m_Ticket, findItem, SetResultItem);

			// The reveal effect plays only after an rcOk response.
			if (gameServer.ResponseCode == eResponseCode.rcOk)
			{
				m_Succes = true;
				yield return m_Effect.Execute();
			}
		}

		private IEnumerator ExecCatalog()
		{
			Hide(0f);


			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}


			// Only one selection is ever set, because only one thumbnail array exists, so this
			// picks the catalog for the current mode.
			if (m_SelectSamurai != null)
			{
				yield return ExecSamuraiCatalog();
			}
			else if (m_SelectWeapon != null)
			{
				yield return ExecWeaponCatalog();
			}

			Show(0f);

			// If a scene was chosen from the catalog's menu, the screen is about to close, so the
			// fade-in is skipped.
			bool needFadeIn = string.IsNullOrEmpty(this.NextScene);
			if (needFadeIn)
			{
				GenericUI.FadeIn(0f);
				while (GenericUI.IsFadePlaying)
				{
					yield return null;
				}
			}
			
		}
		// カタログ：サムライ
		private IEnumerator ExecSamuraiCatalog()
		{
			// The detail base and catalog are created on first use; later calls only load the
			// newly selected samurai into them.
			if (m_SamuraiCatalog == null )
			{
				m_GrowthDetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase(ParentScene);
				yield return cGameManager.StartCoroutine(m_GrowthDetailBase.Create());
				while (!m_GrowthDetailBase.IsInitialize)
				{
					yield return null;
				}

				m_SamuraiCatalog = new cPrefabControllerHomeUIUnitGrowthDetail(this.ParentScene);
				yield return m_SamuraiCatalog.Create(m_SelectSamurai);
			}
			else
			{
				yield return cGameManager.StartCoroutine(m_SamuraiCatalog.SetupSamurai(m_SelectSamurai));
			}

			m_SamuraiCatalog.setDetailBase(m_GrowthDetailBase, m_GrowthDetailBase.Object.GetComponent<UIPanel>());
			// These hooks let the catalog open the generic menu and close when a scene has been
			// chosen from it.
			m_SamuraiCatalog.ExecuteGenericMenuFunc = ExecCatalogMenu;
			m_SamuraiCatalog.ResultGenericMenuFunc = CatalogGenericMenuResult;
			m_GrowthDetailBase.Show(0f);
			yield return m_SamuraiCatalog.ExecuteForCatalog();
			m_GrowthDetailBase.Hide(0f);
		}

		
		private IEnumerator ExecSamuraiDetail( cSamurai dispSamurai)
		{
			if( dispSamurai == null )
			{
				yield break;
			}
			
			// Fades out only if the fade screen is not already showing, which holds when several
			// units are shown in a row.
			var isFade = GenericUI.IsFadeShow();
			if( isFade == false )
			{
				GenericUI.FadeOut(0f);
				while( GenericUI.IsFadePlaying )
				{
					yield return null;
				}
			}
			
			this.Hide(0f);

			// Runs the shared unit status detail screen for the granted samurai and waits until it
			// finishes.
			yield return cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetailLooper(null,dispSamurai,ParentScene,null,true);


		}

		private IEnumerator ExecWeaponDetail(cWeapon dispWeapon)
		{
			if (dispWeapon == null)
			{
				yield break;
			}

			var isFade = GenericUI.IsFadeShow();
			if (isFade == false)
			{
				GenericUI.FadeOut(0f);
				while (GenericUI.IsFadePlaying)
				{
					yield return null;
				}
			}

			this.Hide(0f);
			yield return cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetailLooper(null, dispWeapon, ParentScene, null, true);
		}

		// カタログ：武器
		private IEnumerator ExecWeaponCatalog()
		{
			// Created on first use; later calls only swap in the selected weapon before Setup
			// runs.
			if (m_WeaponCatalog == null)
			{
				//カタログ画面を生成せずダイアログ内で生成するように仕様変更
				m_WeaponCatalog = new cPrefabControllerCommonUIWeaponDetail(this.ParentScene, false);

				yield return m_WeaponCatalog.Create(m_SelectWeapon);
				while (!m_WeaponCatalog.IsInitialize)
				{
					yield return null;
				}
			}
			else
			{
				m_WeaponCatalog.SetWeapon(m_SelectWeapon);
			}

			yield return m_WeaponCatalog.Setup(false, false);
			yield return m_WeaponCatalog.ExecuteForCatalog();
		}
		/// <summary>
		/// Server callback for chooseGet. Each returned item's Count is matched against the Serial
		/// of the player's units to find the granted instances. Items of other categories are
		/// ignored. An unmatched value adds null, which the detail methods skip.
		/// </summary>
		public void SetResultItem(cItemParam[] getItems)
		{
			var _cgmInstance = cGameManager.GetInstance();
			var _param = _cgmInstance.ParamManager;
			var _player = _param.Player;
			List<cWeapon> weapons = new List<cWeapon>();
			List<cSamurai> samurais = new List<cSamurai>();

			foreach (var item in getItems)
			{
				if (item.Category == (int)eItemCategory.Weapon)
				{
					cWeapon findItem = _player.WeaponList.FirstOrDefault(x => x.Serial == item.Count);
					weapons.Add(findItem);
				}
				else if(item.Category == (int)eItemCategory.Samurai){
					cSamurai findItem = _player.SamuraiList.FirstOrDefault(x => x.Serial == item.Count);
					samurais.Add(findItem);
				}
			}
				
			m_GetWeapons = weapons.ToArray();
			m_GetSamurais = samurais.ToArray();
		}

		/// <summary>
		/// Opens the generic menu and records a chosen scene name in NextScene. It returns as soon
		/// as a name is chosen or the menu closes.
		/// </summary>
		public IEnumerator ExecCatalogMenu()
		{
			GenericUI.ShowGenericMenu();
			while (GenericUI.IsGenericMenuShow)
			{
				NextScene = GenericUI.GetNextSceneName();
			
				if( !string.IsNullOrEmpty( this.NextScene ) )
				{
					yield break;
				}
			
				yield return null;
			}
		}
		public bool CatalogGenericMenuResult()
		{
			// True once a scene has been chosen, which tells the catalog to stop.
			return string.IsNullOrEmpty(this.NextScene) == false;
		}

	}
}
