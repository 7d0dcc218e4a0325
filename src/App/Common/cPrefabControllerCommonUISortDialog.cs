/*
 * Sort picker dialog shared by samurai, weapon and rune lists. The Create or Change overload that
 * ran last decides the mode. Create stores the sort scene and the current type, builds one item
 * controller per entry in the manager's SortTypeList, then loads its own prefab and adds the items
 * to its grid. Start shows the items for the current mode and lays out the grid. Update polls each
 * frame: pressing an item stores its sort type and moves the focus there, and pressing an item,
 * either close button or back also raises ClosePress. Callers then read ClosePress and the
 * Sort*Type property for the current mode.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Home;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUISortDialog : aPrefabController
	{
		private enum eSortMode
		{
			Samurai,	// サムライ
			Weapon,		// 武器
			Rune,		// ルーン
		}

		/// <summary>
		/// Picks which of the three scene and sort-type field groups is in effect; ShowDialogItem
		/// and CheckSortType branch on it.
		/// </summary>
		private eSortMode m_Mode = eSortMode.Samurai;

		private cSamuraiSortComparer.eSortScene m_SamuraiSortScene;

		private cWeaponSortComparer.eSortScene m_WeaponSortScene;

		private cRuneSortComparer.eSortScene m_RuneSortScene;

		/// <summary>
		/// One item per entry of the manager's SortTypeList. OnDestroy destroys them, since each
		/// one is a separate controller.
		/// </summary>
		private cPrefabControllerCommonUISortDialogItem[] m_SortDialogItem;

		private cMbUIControlIndexer m_Indexer = null;
		private UIGrid m_Grid = null;
		/// <summary>
		/// Two separate close controls. Update treats a release of either one, or the back button,
		/// the same way.
		/// </summary>
		private cMbUIControlButton m_Close = null;
		private cMbUIControlButton m_CloseButton = null;

		// 状態変数
		private bool m_ClosePress = false;

		private List<string> m_SortList;
		private eSamuraiSort m_SortSamuraiType;
		private eWeaponSort m_SortWeaponType;
		private eRuneSort m_SortRuneType;

		public cPrefabControllerCommonUISortDialog(aSceneController parentScene)
		: base(parentScene)
		{ }

		/// <summary>
		/// 初期化開始イベント
		/// </summary>
		public override void Awake()
		{
			this.m_Indexer   = Object.GetComponent<cMbUIControlIndexer>();
			this.m_Grid = this.m_Indexer.getComponent<UIGrid>("Grid");
			this.m_Close = this.m_Indexer.getComponent<cMbUIControlButton>("Close");
			this.m_CloseButton = this.m_Indexer.getComponent<cMbUIControlButton>("CloseButton");

			this.ShowInit();
		}

		// サムライ用
		public IEnumerator Create(cSamuraiSortManager samuraiSortManager, eSamuraiSort sortType, eLayer layer = eLayer.UI)
		{
			// 各詳細クラスの初期化をこなす
			this.ChangeSamuraiSortScene(samuraiSortManager, sortType, layer);

			// The array is sized before CreateArray runs, because CreateArray fills the slots in
			// place.
			m_SortDialogItem = new cPrefabControllerCommonUISortDialogItem[samuraiSortManager.SortTypeList.Length];

			// 詳細窓のアイテム生成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUISortDialogItem.CreateArray(ParentScene, m_SortDialogItem, samuraiSortManager, layer));

			// 自己プレハブの初期化
			var rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;
			ab = rm.Load("UI/Common/UISortDialog", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);

			// 生成したアイテム自体をグリッドに登録
			foreach (var t in m_SortDialogItem)
			{
				// m_Grid only exists once the dialog prefab has been instantiated and Awake has
				// run, so the items are parented into it at the end.
				this.m_Grid.AddChild(t.Object.transform);
			}

		}

		//武器用
		public IEnumerator Create(cWeaponSortManager weapnoSortManager, eWeaponSort sortType, eLayer layer = eLayer.UI)
		{
			// 各詳細クラスの初期化をこなす
			ChangeWeaponSortScene(weapnoSortManager, sortType, layer);

			m_SortDialogItem = new cPrefabControllerCommonUISortDialogItem[weapnoSortManager.SortTypeList.Length];

			// 詳細窓のアイテム生成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUISortDialogItem.CreateArray(ParentScene, m_SortDialogItem, weapnoSortManager, layer));

			m_SortWeaponType = sortType;

			// 自己プレハブの初期化
			var rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;
			ab = rm.Load("UI/Common/UISortDialog", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);

			// 生成したアイテム自体をグリッドに登録
			foreach (var t in m_SortDialogItem)
			{
				this.m_Grid.AddChild(t.Object.transform);
			}
		}

		//ルーン用
		public IEnumerator Create(cRuneSortManager sortManager, eRuneSort sortType, eLayer layer = eLayer.UI)
		{
			// 各詳細クラスの初期化をこなす
			ChangeRuneSortScene(sortManager, sortType, layer);

			m_SortDialogItem = new cPrefabControllerCommonUISortDialogItem[sortManager.SortTypeList.Length];

			// 詳細窓のアイテム生成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUISortDialogItem.CreateArray(ParentScene, m_SortDialogItem, sortManager, layer));

			m_SortRuneType = sortType;

			// 自己プレハブの初期化
			var rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;
			ab = rm.Load("UI/Common/UISortDialog", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);

			// 生成したアイテム自体をグリッドに登録
			foreach (var t in m_SortDialogItem)
			{
				this.m_Grid.AddChild(t.Object.transform);
			}
		}


		/// <summary>
		/// Yields a single frame. The dialog itself is driven by Update, and callers poll
		/// ClosePress.
		/// </summary>
		public IEnumerator Execute()
		{
			//NOP
			yield return null;
		}


		public override void Start()
		{
			// The items are shown and the grid laid out before InitializeEnd, so Update never
			// polls items that are not yet displayed.
			ShowDialogItem();
			InitializeEnd();
		}

		// サムライ用のフォーカス
		public void UpdateFocus(eSamuraiSort sortType)
		{
			// Every item receives the same selected type.
			foreach (var dialog in m_SortDialogItem)
			{
				dialog.SetFocus(sortType);
			}
		}

		// 武器用
		public void UpdateFocus(eWeaponSort sortType)
		{
			foreach (var dialog in m_SortDialogItem)
			{
				dialog.SetFocus(sortType);
			}
		}

		// ルーン用
		public void UpdateFocus(eRuneSort sortType)
		{
			foreach (var dialog in m_SortDialogItem)
			{
				dialog.SetFocus(sortType);
			}
		}

		// シーン切り替え(サムライ)
		public void ChangeSamuraiSortScene(cSamuraiSortManager samuraiSortManager, eSamuraiSort sortType, eLayer layer = eLayer.UI)
		{
			// Only the mode, the scene and the current type change. The items show the new scene
			// only after ShowDialogItem runs again.
			this.m_SamuraiSortScene = samuraiSortManager.SortScene;
			this.m_Mode = eSortMode.Samurai;
			this.m_SortSamuraiType = sortType;
		}

		// シーン切り替え(武器)
		public void ChangeWeaponSortScene(cWeaponSortManager weaponSortManager, eWeaponSort sortType, eLayer layer = eLayer.UI)
		{
			this.m_WeaponSortScene = weaponSortManager.SortScene;
			m_Mode = eSortMode.Weapon;
			m_SortWeaponType = sortType;
		}

		// シーン切り替え(ルーン)
		public void ChangeRuneSortScene(cRuneSortManager sortManager, eRuneSort sortType, eLayer layer = eLayer.UI)
		{
			this.m_RuneSortScene = sortManager.SortScene;
			this.m_Mode = eSortMode.Rune;
			m_SortRuneType = sortType;
		}

		// ダイアログアイテムの表示
		public void ShowDialogItem()
		{
			foreach (var dialog in m_SortDialogItem)
			{
				if (m_Mode == eSortMode.Samurai)
				{
					dialog.ShowItemSamurai(this.m_SamuraiSortScene);
				}
				else if (m_Mode == eSortMode.Weapon)
				{
					dialog.ShowItemWeapon(this.m_WeaponSortScene);
				}
				else if (m_Mode == eSortMode.Rune)
				{
					dialog.ShowItemRune(this.m_RuneSortScene);
				}
			}

			// Asks the grid to lay out the items again now that their content has changed.
			m_Grid.repositionNow = true;
		}


		public override void Update()
		{
			if (!IsInitialize) return;
			if (IsPlaying) return;

			// 状態変数の変化以外回避
			m_ClosePress = false;

			// ソート種類の変化
			CheckSortType(m_Mode);

			// 決定ボタンが押されるか、背景がタップされた場合ダイアログを消す(終了)
			if (m_Close.State == eBtnState.Release
					|| m_CloseButton.State == eBtnState.Release
					|| BackButton)
			{
				m_ClosePress = true;
			}

		}

		// 選択されている項目の探索と状態変数の変化
		private void CheckSortType(eSortMode mode)
		{
			//サムライ用
			if (mode == eSortMode.Samurai)
			{
				foreach (var dialog in m_SortDialogItem)
				{

					// If several items report Press in the same frame, the last one in the array
					// decides the sort type.
					if (dialog.Press)
					{
						this.m_SortSamuraiType = dialog.SortSamuraiType;
						UpdateFocus(this.m_SortSamuraiType);
						this.m_ClosePress = true;
					}
				}
			}
			// 武器用
			else if (mode == eSortMode.Weapon)
			{
				foreach (var dialog in m_SortDialogItem)
				{
					if (dialog.Press)
					{
						this.m_SortWeaponType = dialog.SortWeaponType;
						UpdateFocus(this.m_SortWeaponType);
						this.m_ClosePress = true;
					}
				}
			}
			// ルーン用
			else if (mode == eSortMode.Rune)
			{
				foreach (var dialog in m_SortDialogItem)
				{
					if (dialog.Press)
					{
						this.m_SortRuneType = dialog.SortRuneType;
						UpdateFocus(this.m_SortRuneType);
						this.m_ClosePress = true;
					}
				}
			}
		}

		public override void Show (float delay = 0)
		{
			base.Show(delay);

			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);

			// クローズボタン状態変数の初期化
			m_Close.Reset();
			m_CloseButton.Reset();

			// そのほか状態変数の初期化
			m_ClosePress = false;
		}

		public override void Hide (float delay = 0)
		{
			base.Hide(delay);

			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);

			// クローズボタン状態変数の初期化
			m_Close.Reset();
			m_CloseButton.Reset();

			// そのほか状態変数の初期化
			m_ClosePress = false;
		}

		/// <summary>
		/// Raised for one frame when a sort item is picked or a close control or back is used.
		/// </summary>
		public bool ClosePress
		{
			get
			{
				return m_ClosePress;
			}
		}


		/// <summary>
		/// 終了イベント
		/// </summary>
		public override void OnDestroy()
		{
			foreach (var sortDialog in m_SortDialogItem)
			{
				sortDialog.Destroy();
			}
		}

		// サムライ
		public eSamuraiSort SortSamuraiType { get { return this.m_SortSamuraiType; } }

		//武器
		public eWeaponSort SortWeaponType { get { return this.m_SortWeaponType; } }

		//ルーン
		public eRuneSort SortRuneType { get { return this.m_SortRuneType; } }
	}
}
