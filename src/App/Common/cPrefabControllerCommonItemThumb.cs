/*
 * Drives one reusable NGUI thumbnail for an item, weapon, rune, samurai or kunoichi. Awake
 * resolves the prefab's child widgets through the indexer. A set call (setItem, setWeapon or
 * setRune) then stores the source and lays out the frame, rarity stars, element icon, count or
 * level text and badges. The loadAtlas and releaseAtlas coroutines attach and detach the thumbnail
 * atlas of whichever data source is set, using the base class's state bits so that one waits while
 * the other holds the lock bit. createArray and create build instances from the same prefab, and
 * the public setters toggle overlays such as checks, stock, lock and possession.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonItemThumb : iPrefabControllerCommonThumb
	{
		public const float LIST_SCALE = 0.9f;

		/// <summary>
		/// State bits of an item thumbnail under the names its load and release and the lists use: the State_ bits of iPrefabControllerCommonThumb.
		/// </summary>
		public static class eState
		{
			public const int Loading = State_RequestCoroutine;
			/// <summary>
			/// LoadingAtlas and InReadyAtlasRelase name the same State_Lock bit, so loadAtlas and
			/// releaseAtlas wait on and raise one shared lock.
			/// </summary>
			public const int LoadingAtlas = State_Lock;
			public const int Freeze = State_RequestRelease;
			public const int InReadyAtlasRelase = State_Lock;
			public const int REQUEST_WORKING_MASK_RELEASE = State_Lock | State_RequestCoroutine;
			public const int SETUP_WAIT_RELEASE_MASK = State_RequestRelease | State_RequestForceRelease;
			public const int UPDATE_WAIT_UNMASK = State_RequestLoad;
		}
		
		/// <summary>
		/// Widths of the count label, swapped by setElementIconEnable: 74 while the element icon is
		/// shown, 92 while it is hidden.
		/// </summary>
		private const int CountNumWidth_ElementON  = 74;
		private const int CountNumWidth_ElementOFF = 92;

		/// <summary>
		/// Corner presets for setStock; each one picks a pivot and a fixed local position for the
		/// stock label.
		/// </summary>
		public enum StockPosition
		{
			TopLeft,
			TopRight,
			BottomRight,
		}

		/// <summary>
		/// setItem clears the samurai, kunoichi, weapon and rune fields before filling the one its
		/// category needs. m_Data holds the iItemData whose atlas loadAtlas uses when neither
		/// samurai nor kunoichi data is set.
		/// </summary>
		private cItem         m_Item;
		private cWeapon       m_Weapon;
		private cRune         m_Rune;

		private cSamuraiData  m_SamuraiData;
		private cKunoichiData m_KunoichiData;
		private iItemData     m_Data;
		
		private UISprite      m_Figure;
		private UISprite      m_Element;
		private UISprite      m_BaseShadow;

		private GameObject    m_Check;
		private UIGrid        m_Rare;
		private GameObject    m_CheckNum;
		private UILabel       m_CheckNumLbl;

		private UILabel       m_CountNum;
		private GameObject    m_New;
		private GameObject    m_Lock;
		private GameObject    m_Equip;
		private UILabel       m_Level;
		private UILabel       m_LevelNum;
		private GameObject    m_Count;
		private GameObject    m_Info;
		private GameObject    m_InfoChilds;
		private GameObject    m_Broken;
		private GameObject    m_Empty;
		private eWeaponSort   m_SortType       = eWeaponSort.Rare;
		private eItemThumbType m_ThumbType     = eItemThumbType.Normal;
		private GameObject    m_FigUnknown;
		private GameObject    m_Catalog;
		private GameObject    m_Detail;
		/// <summary>
		/// Check number shared by check and checkNum and returned by getCheckNo; values above zero
		/// show the marker.
		/// </summary>
		private int           m_No             = 0;
		private UILabel       m_CatalogNum;
		private UISprite      m_Frame;

		private UISprite      m_Category;

		private UILabel       m_OnlyUseSituationLabel;
		private UILabel       m_OnlyUseOnlyLabel;

		private Samurai.UI.cMbUIControlButton    m_Button;
		private Samurai.UI.cMbUIControlPlaySound m_ButtonSound;
		/// <summary>
		/// Refreshed each frame by Update from the button state and exposed through Press and Hold.
		/// </summary>
		private bool          m_ButtonPress    = false;
		private bool          m_ButtonHold     = false;

		// 選択中のオブジェクトに表示する
		private GameObject    m_Selected       = null;

		// マルチアイテム選択数表示
		private GameObject    m_CheckValue     = null;
		private UISprite      m_CheckValue100  = null;
		private UISprite      m_CheckValue010  = null;
		private UISprite      m_CheckValue001  = null;

		// 在庫表示
		private UILabel       m_Stock     = null;

		// 所持数表示
		private UILabel       m_PossessionText = null;

		// ルーン装備中表示用
		private GameObject    m_RuneEquip  = null;

		// マルチアイテム用に１枚でのみｘ表示
		private int           m_CheckValueIndex    = 0;
		// 素材レベルアップ専用に１枚でのみｘ表示
		private int           m_CheckMaterialValue = 0;

		/// <summary>
		/// Last arguments of setNew, kept so that setWeapon and setRune can re-evaluate the New
		/// badge for their new source.
		/// </summary>
		private bool          m_isShowNew      = false;
		private bool          m_isNewSerial    = false;
		private bool          m_isCatalog      = false;

		public const float SAMURAI_LIST_SCALE = 1f;
		// 侍表示用
		private readonly Vector2 m_SamuraiPos_Back  = new Vector2(0f, -6f);
		private readonly Vector2 m_SamuraiSize_Back = new Vector2(116f, 116f);
		private readonly Vector2 m_SamuraiPos_Thumb  = new Vector2(0f, 4f);
		private readonly Vector2 m_SamuraiSize_Thumb = new Vector2(128f, 128f);
		/// <summary>
		/// Frame and figure position and size, read from the prefab in Awake; setSamuraiThumbMode
		/// restores them for every non-samurai thumbnail after the fixed samurai layout has been
		/// applied.
		/// </summary>
		private Vector2 m_DefaultPos_Back  = Vector2.zero;
		private Vector2 m_DefaultSize_Back = Vector2.zero;
		private Vector2 m_DefaultPos_Thumb  = Vector2.zero;
		private Vector2 m_DefaultSize_Thumb = Vector2.zero;

		/// <summary>
		/// Fade-in registration of m_Figure; loadAtlas removes the previous registration before
		/// adding a new one.
		/// </summary>
		private Samurai.App.UICommon.cUIWidgetFadeIn m_figureFadeIn = null;

		public cPrefabControllerCommonItemThumb( aSceneController parentScene ) : base( parentScene ) {}

		//! アイテムソートタイプの設定
		public  eWeaponSort SortType
		{
			// Re-runs setInfoText, so a weapon thumbnail switches its stat or level text at once;
			// item thumbnails keep showing their count.
			set
			{
				m_SortType = value;
				setInfoText(true);
			}
		}

		//! アイコンタイプの設定 (画面ごとに UPDATE する必要あります)
		public  eItemThumbType ThumbType
		{
			// Only icon visibility is reapplied here. Whether count and level text show under
			// Simple is decided by setInfoText on the next set call.
			set
			{
				m_ThumbType = value;
				UpdateIcons();
			}
		}


		public override bool Press
		{
			// True on a frame where Update saw the button in its Release state; it keeps its last
			// value while the thumb is disabled or not yet initialized.
			get
			{
				return m_ButtonPress;
			}
		}

		public override bool Hold
		{
			get
			{
				return m_ButtonHold;
			}
		}

		public bool Selected
		{
			// SetActive is skipped when the state already matches; m_Selected is looked up in
			// Awake, so Awake must have run first.
			set
			{
				if(value != m_Selected.activeSelf) m_Selected.SetActive(value);
			}
			get
			{
				return m_Selected.activeSelf;
			}
		}

		/**
		 * 配列化して生成
		 */
		public static System.Collections.IEnumerator createArray(aSceneController parentScene, iPrefabControllerCommonThumb[] array, eLayer layer = eLayer.UI, float scale_xy = 1f, int frame_division = 0, bool fadeInUsed = true)
		{
			// Null and empty arrays end the coroutine before any asset is loaded. Otherwise the
			// prefab is loaded once, one inactive template is instantiated, and each slot is
			// overwritten with a new thumb cloned from it. With frame_division 4 and 10 slots,
			// create_num reaches 4 after the 4th and the 8th slot and yields a frame each time, so
			// creation spans three frames; with 0, all slots are created in one frame.
			if(array == null)
			{
				yield break;
			}
			else
			if(array.Length == 0)
			{
				yield break;
			}
			else
			{
				var rm  = parentScene.ResourceManager;
				var ab  = rm.Load("UI/Common/ItemThumb");
				
				while(ab.IsLoading)
				{
					yield return null;
				}
				
				var  gb = (GameObject)GameObject.Instantiate(ab.Object);
				// The template stays inactive, so it neither shows nor runs while it serves only
				// as the source for the clones.
				CSTransform.SetSafeActive(gb, false);
				
				int  create_num = 0;
				for(int i = 0; i < array.Length; ++ i)
				{
					array[i] = new cPrefabControllerCommonItemThumb(parentScene);
					array[i].fadeInUsed = fadeInUsed;
					rm.InstantiatePrefabUI(gb, array[i], layer);
					array[i].setThumbScale(scale_xy);
					
					// 分割フレーム数の指定がある場合は分割して生成する
					if(frame_division > 0)
					{
						if(++ create_num >= frame_division)
						{
							create_num = 0;
							yield return null;
						}
					}
				}
				
				ab.Unload(false);			// 参照解放
				GameObject.Destroy(gb);		// 元のPrefabはもう不要なので破棄
			}
		}

		/**
		 * 生成
		 */
		public System.Collections.IEnumerator create(eLayer layer = eLayer.UI, float scale_xy = 1f)
		{
			// Single-instance form of createArray: the loaded asset is instantiated directly, so
			// there is no template to destroy, only the asset reference to unload.
			var  rm = ParentScene.ResourceManager;
			var  ab = rm.Load("UI/Common/ItemThumb");
			
			while(ab.IsLoading)
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			setThumbScale(scale_xy);
			ab.Unload(false);			// 参照解放
		}
	
		public override void Awake()
		{
			// 子ノードは Awake() の中で生成しておく
			// (リストなどで、フレーム毎に余分に作られないように)
			{
				// Every child reference below must be resolved before any set call, because the
				// set methods read these fields directly; base.Awake runs only after the lookup.
				m_Button        = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>(this.Object);
				var indexer     = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
				
				// 効果音 
				m_ButtonSound   = this.Object.GetComponent<Samurai.UI.cMbUIControlPlaySound>();
				
				// 外部提供用のオブジェクト
				m_Figure        = indexer.getGameObject("Figure").GetComponent<UISprite>();
				m_Check         = indexer.getGameObject("Check");
				m_CheckNum      = indexer.getGameObject("CheckNum");
				m_CheckNumLbl   = indexer.getGameObject("CheckNumLbl").GetComponent<UILabel>();
				m_CountNum      = indexer.getGameObject("Count/Num").GetComponent<UILabel>();
				m_LevelNum      = indexer.getGameObject("Level/Num").GetComponent<UILabel>();
				m_New           = indexer.getGameObject("New");
				m_Lock          = indexer.getGameObject("Lock");
				m_Equip         = indexer.getGameObject("Equip");
				m_Rare          = indexer.getGameObject("Rare").GetComponent<UIGrid>();
				m_Count         = indexer.getGameObject("Count");
				m_Level         = indexer.getComponent<UILabel>("Level");
				m_Element       = indexer.getGameObject("Element").GetComponent<UISprite>();
				m_BaseShadow    = indexer.getGameObject("BaseShadow").GetComponent<UISprite>();
				m_Info          = indexer.getGameObject("Info");
				m_InfoChilds    = indexer.getGameObject("InfoChilds");
				m_Broken        = indexer.getGameObject("Broken");
				m_Empty         = indexer.getGameObject("Empty");
				m_FigUnknown    = indexer.getGameObject("Unknown");
				m_Frame         = indexer.getComponent<UISprite>("Frame");
				CSTransform.SetSafeActive(m_FigUnknown, false);
				
				// アイテムの場合、図鑑/詳細
				m_Category      = indexer.getGameObject("Category").GetComponent<UISprite>();
				m_Catalog       = indexer.getGameObject("Catalog");
				m_Detail        = indexer.getGameObject("Detail");
				m_CatalogNum    = indexer.getComponent<UILabel>("Catalog/Num");

				m_OnlyUseSituationLabel = indexer.getComponent<UILabel>("OnlyUseSituation");
				m_OnlyUseOnlyLabel      = indexer.getComponent<UILabel>("OnlyUseOnly");

				m_Selected = indexer.getGameObject("Selected");

				// マルチアイテム数
				m_CheckValue      = indexer.getGameObject("CheckValue");
				m_CheckValue100   = indexer.getComponent<UISprite>("CheckValue100");
				m_CheckValue010   = indexer.getComponent<UISprite>("CheckValue010");
				m_CheckValue001   = indexer.getComponent<UISprite>("CheckValue001");

				// 在庫
				m_Stock = indexer.getComponent<UILabel>("Stock");

				m_PossessionText = indexer.getComponent<UILabel>("Possession");

				m_RuneEquip      = indexer.getGameObject("RuneEquip");
				
				// デフォルトがチェックなしのもの
				CSTransform.SetSafeActive(m_FigUnknown, false);
				// Resets the overlays to their defaults: no check, no New badge, non-catalog
				// layout, not unknown and not empty.
				this.check(0);
				this.setNew(false);
				this.setCatalogStyleWeapon(false);
				this.setUnknown(false);
				CSTransform.SetSafeActive(m_Empty, false);
				CSTransform.SetSafeActive(m_Rare.gameObject, true);		// 表示処理に切り替わっているかもしれないので
				CSTransform.SetSafeActive(m_Info, true);
				CSTransform.SetSafeActive(m_InfoChilds, true);
				CSTransform.SetSafeActive(m_Detail, false);

				CSTransform.SetSafeActive(m_CheckValue, false);
				CSTransform.SetSafeActive(m_Stock.gameObject, false);

				// These prefab values are captured before any set call changes them, and they are
				// what setSamuraiThumbMode(false) restores.
				m_DefaultPos_Back = m_Frame.transform.localPosition;
				m_DefaultSize_Back = m_Frame.localSize;

				m_DefaultPos_Thumb = m_Figure.transform.localPosition;
				m_DefaultSize_Thumb = m_Figure.localSize;
			}
			
			base.Awake();
	    }
	
		public override void Start()
		{
			// 初期化は全てのAwakeが呼ばれた後に呼ばれます
			this.InitializeEnd();
		}
	
		public override void Update()
		{
			// The button is read only after initialization, outside app shutdown and while
			// enabled; otherwise Press and Hold keep their previous values.
			if(this.IsInitialize == false) return;
			if(this.IsPlaying    == true)  return;		// アプリ終了処理などでは無視
			
			if(this.isEnabled)
			{
				m_ButtonPress = m_Button.State == Samurai.eBtnState.Release;
				m_ButtonHold  = m_Button.State == Samurai.eBtnState.Hold;
			}
		}
		
		public override void addTo(UIScrollView view, UIGrid grid)
		{
			// Parents the thumb under the grid and points its UIDragScrollView at the list, so a
			// drag that starts on the thumbnail scrolls the view.
			grid.AddChild( this.Object.transform );
			this.Object.GetComponent<UIDragScrollView>().scrollView = view;
		}

		/**
		 * アイテムのセット
		 */
		public void setItem(cItem item, eItemThumbType type = eItemThumbType.None)
		{
			// Callers are expected to run releaseAtlas before switching items. Otherwise only this
			// warning is logged, and Atlas still refers to the previous source's atlas.
			if(Atlas != null && m_Item != item)
			{
				Debug.LogWarning( "thumb atlas leaked" );
			}
			
			m_Item = item;

			// パターン指定がある場合のみ上書きする
			if(type != eItemThumbType.None)
			{
				m_ThumbType = type;
			}

			// The other sources are cleared so that setNew, setFull and loadAtlas, which check
			// them in turn, follow only the new item.
			m_SamuraiData  = null;
			m_KunoichiData = null;
			m_Weapon       = null;
			m_Rune         = null;

			// 表示しない場合
			if(m_Item == null)
			{
				// With no item the thumb drops to the bare layout, and the unknown figure is
				// re-applied only when Unknown is already set.
				m_Data = null;
				setVerySimple();
				if(Unknown)
				{
					setUnknown(Unknown);
				}
				return;
			}

			bool isSamurai = false;

			// Weapons and ordinary items feed m_Data from the item. Samurai keep their data in
			// m_SamuraiData, and kunoichi data is looked up by the item ID cast to eKunoichi.
			switch(m_Item.Category)
			{
				case eItemCategory.Weapon:
				m_Data = m_Item.WeaponData;
				break;
				
				case eItemCategory.Samurai:
				m_SamuraiData = m_Item.SamuraiData;
				isSamurai = true;
				break;
				
				case eItemCategory.Kunoichi:
				m_KunoichiData = GameManager.ParamManager.getKunoichiData((eKunoichi)m_Item.ID);
				break;
				
				default:
				m_Data = m_Item.ItemData;
				break;
			}
			
			// setInfoText runs before setSamuraiThumbMode and UpdateIcons. setSamuraiThumbMode
			// reads m_Item to apply rune sizing, so m_Item must already be assigned at this point.
			setInfoText(true);
			setSamuraiThumbMode(isSamurai);
			// 表示形態
			UpdateIcons();
			
			// カテゴリー別にパーツ取得 (パーツカテゴリーは派生で追加)
			setCategory();

			// カテゴリー別にレアリティ表示
			setRare_Category();

			// カテゴリー別に属性表示
			setElement_Category();
			
			CSTransform.SetSafeActive(this.m_Empty, false);
			CSTransform.SetSafeActive(this.m_InfoChilds, true);
		}

		/**
		 * 図鑑で個別リフレッシュが必要になったので、リフレッシュ処理追加
		 */
		public void refresh()
		{
			// Replays setWeapon with the stored weapon, catalog flag and type. With no stored
			// weapon it only updates the unknown figure and hides rarity and category when
			// unknown.
			setWeapon(m_Weapon, this.m_isCatalog, m_ThumbType);
		}


		/**
		 * 武器の設定
		 */
		public void setWeapon(cWeapon weapon, bool catalog = false, eItemThumbType type = eItemThumbType.None)
		{
			// パターン指定がある場合のみ上書きする
			if(type != eItemThumbType.None)
			{
				m_ThumbType = type;
			}

			m_Weapon    = weapon;
			m_isCatalog = catalog;

			// Unknown is applied before the null check so that an empty slot still shows or hides
			// the unknown figure. It is applied again after UpdateIcons when a weapon is set.
			CSTransform.SetSafeActive(m_FigUnknown, Unknown);
			if(Unknown)
			{
				CSTransform.SetSafeActive(m_Rare.gameObject, false);
				CSTransform.SetSafeActive(m_Category.gameObject, false);
			}
			
			// 表示しない場合
			if(m_Weapon == null)
			{
				return;
			}
			
			m_Data = m_Weapon.Data;

			// Weapon thumbs never show the category icon.
			CSTransform.SetSafeActive(m_Category.gameObject, false);
			
			setInfoText(true);
			
			// ランク装飾
			setRarity(m_Weapon.Rare, m_Weapon.getRareMax());
			
			// 空判定解除
			CSTransform.SetSafeActive(this.m_Empty, false);
			
			// 壊れた音部分はオプション
			setBroken(m_Weapon.Break);

			// 属性表示あり
			setElementIconEnable(true);

			// 武器別に属性表示
			if(!Unknown)
			{
				// Weapons use the element slot for the weapon-type icon; an unknown weapon shows
				// the eWeaponType.Max icon instead.
				m_Element.spriteName = Utility.getWeaponTypeIconName(m_Weapon.Type);
			}
			else
			{
				m_Element.spriteName = Utility.getWeaponTypeIconName(eWeaponType.Max);
			}
			
			setSamuraiThumbMode(false);
			
			// 表示形態
			UpdateIcons();
			// Re-evaluates the New badge against the new weapon, using the flags from the last
			// setNew call.
			setNew(m_isShowNew, m_isNewSerial);

			CSTransform.SetSafeActive(m_FigUnknown, Unknown);
			
			// 図鑑スタイルへの切り替え
			this.setCatalogStyleWeapon(m_isCatalog);
			
			CSTransform.SetSafeActive(this.m_InfoChilds, true);		// 表示を残しておく

		}

		/**
		 * 図鑑でルーンが外見上武器と同じと言うことで、読み合わせ
		 */
		public void setRune(cRune rune, eItemThumbType type = eItemThumbType.Simple)
		{
			// パターン指定がある場合のみ上書きする
			if(type != eItemThumbType.None)
			{
				m_ThumbType = type;
			}

			m_Rune      = rune;
			m_isCatalog = false;

			CSTransform.SetSafeActive(m_FigUnknown, Unknown);
			if(Unknown)
			{
				CSTransform.SetSafeActive(m_Rare.gameObject, false);
				CSTransform.SetSafeActive(m_Category.gameObject, false);
			}

			// 表示しない場合
			if(m_Rune == null)
			{
				return;
			}

			m_Data = m_Rune.Data;

			CSTransform.SetSafeActive(m_Category.gameObject, false);
			
			// Passing false hides count, level and catalog number, so a rune thumb never shows
			// them, whatever its type. The rarity call below passes the rune's own rarity as both
			// value and maximum, so every shown star is lit: a rarity whose int value is 2 shows
			// three lit stars.
			setInfoText(false);
			
			// ランク装飾
			setRarity(m_Rune.Data.Rare, m_Rune.Data.Rare);
			
			// 空判定解除
			CSTransform.SetSafeActive(this.m_Empty, false);
			
			// 壊れた音部分はオプション
			setBroken(false);

			// 属性表示なし
			setElementIconEnable(false);

			// The rune flag makes setSamuraiThumbMode size the figure from the rune's own
			// thumbnail size when no item is set.
			setSamuraiThumbMode(false, true);
			
			// 表示形態
			UpdateIcons();
			setNew(m_isShowNew, m_isNewSerial);

			CSTransform.SetSafeActive(m_FigUnknown, Unknown);



			// Unlike setWeapon, this hides the info children for runes.
			CSTransform.SetSafeActive(this.m_InfoChilds, false);

		}


		/**
		 * 絵の読み込みOnly
		 */
		public override System.Collections.IEnumerator loadAtlas()
		{
			// Loading stays raised for the whole run. With no samurai, kunoichi or item data
			// nothing is loaded, and the flags are simply cleared at the end.
			this.onState(eState.Loading);
			
			if(m_SamuraiData == null && m_Data == null && m_KunoichiData == null){}
			else
			{
				// 既読み込みチェック
				while(this.checkState(eState.LoadingAtlas))
				{
					yield return null;
				}

				// After any other holder of the lock bit has finished, loading happens only if no
				// atlas is attached yet, so a second loadAtlas on a loaded thumb only toggles the
				// flags.
				if(Atlas == null)
				{
					this.onState(eState.LoadingAtlas);

					// Sources are tried in the order samurai, kunoichi, item data. loadThumbAtlas
					// is skipped only when loadAtlasNoWaitReference is set and
					// isLoadedThumbAtlasAndAddRefer returns true.
					if(m_SamuraiData != null)
					{
						if(!loadAtlasNoWaitReference || !m_SamuraiData.isLoadedThumbAtlasAndAddRefer())
						{
							yield return m_SamuraiData.loadThumbAtlas();
						}

						// The field is checked again after the yield because a set call during the
						// wait can clear it, as setItem does for the samurai and kunoichi fields.
						if(m_SamuraiData != null)
						{
							Atlas = m_SamuraiData.getThumbAtlas();
						}
					}
					else if(m_KunoichiData != null)
					{
						if(!loadAtlasNoWaitReference || !m_KunoichiData.isLoadedThumbAtlasAndAddRefer())
						{
							yield return m_KunoichiData.loadThumbAtlas();
						}

						if(m_KunoichiData != null)
						{
							Atlas = m_KunoichiData.getThumbAtlas();
						}
					}
					else if(m_Data != null)
					{
						if(!loadAtlasNoWaitReference || !m_Data.isLoadedThumbAtlasAndAddRefer())
						{
							yield return m_Data.loadThumbAtlas();
						}

						if(m_Data != null)
						{
							Atlas = m_Data.getThumbAtlas();
						}

						// ルーンのサムネイルは内部に幅、高さを指定しない形のサムネイルなので、たまに大きさがおかしくなる
						// サムネイル指定して、サイズも取得して、指定しなおす
						if(m_Data != null && m_Data.category == (int)eItemCategory.Rune)
						{
							Vector2 runeSize = m_Data.getThumbAtlasSize("thumbnail");

							m_Figure.width = (int)runeSize.x;
							m_Figure.height = (int)runeSize.y;
						}
					}
					
					// For an unknown thumb the atlas is kept in Atlas so it can be released later,
					// but it is not attached to the figure sprite.
					if(!Unknown)
					{
						CSTransform.SetSafeActive(m_Figure.gameObject, true);
						m_Figure.atlas      = Atlas;
						m_Figure.spriteName = "thumbnail";

						if(fadeInUsed)
						{
							if(m_figureFadeIn != null)
							{
								m_figureFadeIn.RemoveSprite(m_Figure);
							}
							m_figureFadeIn = GameManager.UIWidgetFadeInManager.AddSprite(m_Figure);
						}
					}
				}
			}
			
			this.offState(eState.LoadingAtlas);
			this.offState(eState.Loading);
			yield break;
		}
		
		/**
		 * 絵の解放Only
		 */
		public override System.Collections.IEnumerator releaseAtlas()
		{
			// Mirrors loadAtlas: it clears the Freeze request bit, waits for the shared lock, then
			// detaches the atlas and releases it through the same samurai, kunoichi, item-data
			// priority. The release goes to whichever source is set now, so that source must still
			// be the one the atlas was loaded from.
			this.onState(eState.Loading);
			
			if(m_SamuraiData == null && m_Data == null && m_KunoichiData == null){}
			else
			{
				// 各リストの解放管理は向こうで任せることにする
				this.offState(eState.Freeze);
				
				// 既読み込みチェック
				while(this.checkState(eState.LoadingAtlas))
				{
					yield return null;
				}
				
				if(Atlas != null)
				{
					this.onState(eState.LoadingAtlas);
					// The figure sprite and Atlas are cleared before the source's release call, so
					// the sprite no longer refers to the atlas by the time it is released.
					m_Figure.atlas = Atlas = null;
					
					if(m_SamuraiData != null)
					{
						m_SamuraiData.releaseThumbAtlas();
					}
					else if(m_KunoichiData != null)
					{
						m_KunoichiData.releaseThumbAtlas();
					}
					else if(m_Data != null)
					{
						m_Data.releaseThumbAtlas();
					}
				}
			}
			
			this.offState(eState.LoadingAtlas);
			this.offState(eState.Loading);
		}

		/**
		 * 絵の可視性切替
		 */
		public override void hideFigure()
		{
			if(m_Figure != null)
			{
				CSTransform.SetSafeActive(m_Figure.gameObject, false);
			}
		}

		/**
		 * 絵の可視性切替
		 */
		public override void showFigure()
		{
			if(m_Figure != null)
			{
				CSTransform.SetSafeActive(m_Figure.gameObject, true);
			}
		}

		/**
		 *	ボタンの有効無効設定
		 */
		public override void enableButton(bool flag, bool fade = true)		// 派生では superの処理にプラスする形で処理を実装する
		{
			// Toggles the three button components on the root before the base class handles
			// fading. Each GetComponent result is used directly, so all three must exist on the
			// prefab.
			this.Object.GetComponent<UIButton>()                       .enabled = flag;
			this.Object.GetComponent<Samurai.UI.cMbUIControlButton>()  .enabled = flag;
			this.Object.GetComponent<UIButtonScale>()                  .enabled = flag;
			
			base.enableButton(flag, fade);
		}

		/**
		 * 取得個数設定
		 */
		public void setCount(int count)
		{
			// The count is passed as the {0} argument of the localized CommonItemThumbPossessCount
			// format string.
			m_CountNum.text = string.Format(Text.Get("CommonItemThumbPossessCount"), count);
		}

		public override void setFigureColor(Color color)
		{
			m_Figure.color = color;
		}
		
		/**
		 * 個数表示色の切り替え
		 */
		public void setCountColor(Color color)
		{
			m_CountNum.color = color;
		}
		/**
		 * 個数ゼロ時の表示色
		 */
		public void setCountColorZero()
		{
			// Fixed colour for zero counts, built with calcHexColorRGBA.
			setCountColor(Utility.calcHexColorRGBA(0xff209bff));
		}

		public cItem Item
		{
			get
			{
				return m_Item;
			}
		}

		/**
		 * 武器直KEEP
		 */
		public cWeapon Weapon
		{
			get
			{
				return m_Weapon;
			}
		}

		public cRune Rune
		{
			get
			{
				return m_Rune;
			}
		}

		/**
		 * チェック付与
		 */
		public override void check(int no)
		{
			// check and checkNum share m_No and show opposite markers. check shows the plain mark
			// for no > 0 and always hides the numbered one. checkNum does the reverse, and it
			// writes the number to the label even when the number is zero or negative.
			m_No = no;

			CSTransform.SetSafeActive(m_Check, (m_No > 0));
			CSTransform.SetSafeActive(m_CheckNum, false);
		}
		/**
		 * チェック付与
		 */
		public void checkNum(int no)
		{
			m_No = no;
			m_CheckNumLbl.text = m_No.ToString();

			CSTransform.SetSafeActive(m_CheckNum, (m_No > 0));
			CSTransform.SetSafeActive(m_Check, false);
		}
		/**
		 * チェック付与
		 */
		public void checkMobileItem(int index = 0, int value = 0)
		{
			// Any index above zero marks the thumb: the digit overlay appears and the count turns
			// gray, while zero restores white. The count is rewritten from Item.Count, so an item
			// must already be set. The value is clamped to 0..999 and split into digit sprites:
			// 245 gives n2, n4, n5, and 1200 is clamped to 999, giving n9, n9, n9.
			m_CheckValueIndex = index;
			bool isChecked = m_CheckValueIndex > 0;

			Color color = isChecked ? UnityEngine.Color.gray : Color.white;
			CSTransform.SetSafeActive(m_CheckValue, isChecked);
			this.setCountColor(color);
			this.setCount(this.Item.Count);

			if(isChecked)
			{
				value = Mathf.Clamp(value, 0, 999);
				m_CheckValue100.spriteName = string.Format("n{0}", value / 100);
				m_CheckValue010.spriteName = string.Format("n{0}", (value % 100) / 10);
				m_CheckValue001.spriteName = string.Format("n{0}", value % 10);
			}
		}

		public int getMobileItemNo()
		{
			return m_CheckValueIndex;
		}

		/**
		 * 素材レベルアップ選択中の値表示専用
		 */
		public void checkMaterial(bool enable, int value = 0)
		{
			// The raw value is stored before clamping, so getCheckMaterialValue can return more
			// than 999 while the overlay shows at most 999. Digits are split as in
			// checkMobileItem.
			m_CheckMaterialValue = value;

			CSTransform.SetSafeActive(m_CheckValue, enable);

			if(enable)
			{
				value = Mathf.Clamp(value, 0, 999);
				m_CheckValue100.spriteName = string.Format("n{0}", (value % 1000) / 100);
				m_CheckValue010.spriteName = string.Format("n{0}", (value % 100) / 10);
				m_CheckValue001.spriteName = string.Format("n{0}", (value % 10));
			}
		}

		public int getCheckMaterialValue()
		{
			return m_CheckMaterialValue;
		}

		public void setStock(bool enable, int value = 0, StockPosition piv = StockPosition.TopLeft)
		{
			// Text and position are written even when enable is false. TopLeft pivots on the left
			// at (-60, 42). The right-hand presets pivot on the right at x 58, with y 42 for the
			// top and y -48 for the bottom. A value outside the enum leaves the position
			// unchanged.
			CSTransform.SetSafeActive(m_Stock.gameObject, enable);
			m_Stock.text = string.Format("x{0}", value);

			switch(piv)
			{
				case StockPosition.TopLeft:
					m_Stock.pivot = UIWidget.Pivot.Left;
					m_Stock.transform.localPosition = new Vector3(-60f, 42f, 0f);
					break;
				case StockPosition.TopRight:
					m_Stock.pivot = UIWidget.Pivot.Right;
					m_Stock.transform.localPosition = new Vector3(58f, 42f, 0f);
					break;
				case StockPosition.BottomRight:
					m_Stock.pivot = UIWidget.Pivot.Right;
					m_Stock.transform.localPosition = new Vector3(58f, -48f, 0f);
					break;
			}
		}

		public override int getCheckNo()
		{
			return m_No;
		}
		
		/**
		 * ロックマークのアレ
		 */
		public void setLock(bool flag)
		{
			CSTransform.SetSafeActive(m_Lock, flag);
		}
		
		public void setEquip(bool flag)
		{
			CSTransform.SetSafeActive(m_Equip, flag);
		}

		/**
		 * ルーン装備中表示
		 */
		public void setRuneEquip(bool flag)
		{
			CSTransform.SetSafeActive(m_RuneEquip, flag);
		}
		
		public void setCatalog(bool flag)
		{
			CSTransform.SetSafeActive(m_Catalog, flag);
		}
		
		public void setDetail( bool flag ){
			CSTransform.SetSafeActive(m_Detail, flag);
		}

		
		/**
		 * 花火数表示
		 */
		private void setRarity(eRare rare, eRare rare_max)
		{
			// Star slots Star1 to Star7 are looked up by name on every call. Slot i (counting from
			// 0) is shown when the int value of rare_max is at least i, and lit when the int value
			// of rare is at least i. So rare 2 with rare_max 4 shows five stars: three lit and two
			// with star_off. A rare_max of 6 or more shows all seven slots.
			var indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			CSTransform.SetSafeActive(m_Rare.gameObject, true);
			string star_on  = "sm_star";
			string star_off = "sm_star_r_none";
			// 星７まで決め打ち
			for(int i = 0; i < 7; i++){
				// 格納用オブジェクト
				string star_key       = "Star" + (i + 1);
				GameObject star_stock = indexer.getGameObject(star_key);
				
				// 格納用星以上の数の時はもちろん表示
				if( (int)rare_max >= i + 0 )
				{
					CSTransform.SetSafeActive(star_stock, true);
					// 格納用星以下の数の時は点灯
					UISprite star = star_stock.GetComponent<UISprite>();
					star.spriteName = ( (int)rare < i + 0 ) ? star_off : star_on;
				}
				else
				{
					CSTransform.SetSafeActive(star_stock, false);
				}
				
			}
			
			if(m_Rare.gameObject.activeInHierarchy){
				m_Rare.Reposition();
			}else{
				m_Rare.enabled = true;
			}
		}

		public void setDisableRarity()
		{
			CSTransform.SetSafeActive(m_Rare.gameObject, false);
		}

		public void setDisableCategoryIcon()
		{
			CSTransform.SetSafeActive(m_Category.gameObject, false);
		}

		/**
		 * 炎の揺らぎ
		 */
		public void setBroken(bool flag)
		{
			CSTransform.SetSafeActive(m_Broken, flag);
		}
		
		private void setCategory()		// 大派生 武器 / サムライ / くのいち / 通常 / ルーン
		{
			// カテゴリアイコン
			if(m_Item == null){
				// With no item, the category icon is hidden and the frame falls back to the None
				// colour with a black shadow.
				CSTransform.SetSafeActive(m_Category.gameObject, false);
				m_Frame.color = getCategoryColor(eItemCategory.None);
				m_BaseShadow.color = Color.black;
				return;
			}
			// Only the listed item categories show a category icon, named by getCategory. The
			// frame tint from getCategoryColor applies to every category, including those without
			// an icon.
			switch(m_Item.Category)
			{
				case eItemCategory.Boost:
				case eItemCategory.Mobile:
				case eItemCategory.Equip:
				case eItemCategory.Material:
				case eItemCategory.Parts:
				case eItemCategory.Ticket:
				case eItemCategory.Event:
				case eItemCategory.Casino:
				case eItemCategory.WeaponProgress:
				case eItemCategory.MultiContinue:
				case eItemCategory.PlayerExp:
				case eItemCategory.SkipTicket:
					CSTransform.SetSafeActive(m_Category.gameObject, true);
					m_Category.spriteName = getCategory(m_Item.Category);
					break;
				default:			// 減らしてます
					CSTransform.SetSafeActive(m_Category.gameObject, false);
					break;
			}
			m_Frame.color = getCategoryColor(m_Item.Category);

			// Samurai items tint the base shadow by element through the samurai thumb's colour
			// helper; all others get black.
			if(m_Item.Category == eItemCategory.Samurai)
			{
				m_BaseShadow.color = cPrefabControllerCommonSamuraiThumb.getBaseColor(m_Item.SamuraiData.Element);
			}
			else
			{
				m_BaseShadow.color = Color.black;
			}
		}

		/**
		 * レアリティ表示
		 */
		private void setRare_Category()
		{
			// Plain item categories light all their stars, because rarity and maximum are the
			// same. Weapons and samurai use their type's GetRareMax for the unlit slots, with
			// samurai data looked up by item ID. Runes use their own rarity, and any other
			// category hides the star row. m_Item must be non-null; setItem calls this only after
			// its null return.
			switch(m_Item.Category)
			{
				case eItemCategory.Boost:
				case eItemCategory.Mobile:
				case eItemCategory.Equip:
				case eItemCategory.Material:
				case eItemCategory.Parts:
				case eItemCategory.Ticket:
				case eItemCategory.Event:
				case eItemCategory.Casino:
				case eItemCategory.WeaponProgress:
				case eItemCategory.MultiContinue:
				case eItemCategory.SkipTicket:
					setRarity(m_Item.Rare, m_Item.Rare);
					break;
				
				case eItemCategory.Weapon:
					cWeaponData weaponData = m_Item.WeaponData;
					setRarity(weaponData.Rare, cWeapon.GetRareMax(weaponData));
					break;
				case eItemCategory.Samurai:
					cSamuraiData samuraiData = GameManager.ParamManager.getSamuraiData((eSamurai)m_Item.ID);
					setRarity(samuraiData.Rare, cSamurai.GetRareMax(samuraiData));
					break;
				case eItemCategory.Rune:
					setRarity(m_Item.RuneItemData.Rare, m_Item.RuneItemData.Rare);
					break;
				default:
					CSTransform.SetSafeActive(m_Rare.gameObject, false);
					break;
			}
		}

		/**
		 * 属性表示
		 */
		private void setElement_Category()
		{
			// Weapons show a weapon-type icon, and samurai and kunoichi show an element icon.
			// Other categories hide the slot, which also widens the count label.
			switch(m_Item.Category)
			{
				case eItemCategory.Weapon:
					cWeaponData weaponData = m_Item.WeaponData;
					setElementIconEnable(true);
					m_Element.spriteName = Utility.getWeaponTypeIconName(weaponData.Type);
					break;
				case eItemCategory.Samurai:
					cSamuraiData samuraiData = m_Item.SamuraiData;
					setElementIconEnable(true);
					m_Element.spriteName = Utility.getElementIconName(samuraiData.Element);
					break;
				case eItemCategory.Kunoichi:
					cKunoichiData kunoichiData = GameManager.ParamManager.getKunoichiData((eKunoichi)m_Item.ID);
					setElementIconEnable(true);
					m_Element.spriteName = Utility.getElementIconName(kunoichiData.Element);
					break;
				default:
					setElementIconEnable(false);
					break;
			}
		}
		private void setCount_Category()
		{
			int count = getCount_Category();
			setCount(count);
		}
		/// <summary>
		/// Unique things count as one: non-material weapons, kunoichi, runes, and samurai with the
		/// Unique feed type. Material weapons, other samurai and every other category show the
		/// stored count, so a material weapon item with Count 5 shows 5, while a normal weapon
		/// shows 1.
		/// </summary>
		public int getCount_Category()
		{
			switch(m_Item.Category)
			{
				case eItemCategory.Weapon:
					if(m_Item.WeaponData.IsMaterial)
					{
						return m_Item.Count;
					}
					return 1;
				case eItemCategory.Kunoichi:
					return 1;
				case eItemCategory.Samurai:
					if(m_Item.SamuraiData.FeedType == eFeedType.Unique)
					{
						return 1;
					}
					return m_Item.Count;
				case eItemCategory.Rune:
					return 1;
				default:
					return m_Item.Count;
			};
		}
		private void setInfoText(bool flag)
		{
			// The possession label is hidden on every call, so SetPossession must run after any
			// set call for its label to stay visible.
			CSTransform.SetSafeActive(m_PossessionText.gameObject, false);

			// Simple thumbs, and callers passing false, get neither count nor level. When both an
			// item and a weapon are set, the item branch wins.
			if(m_ThumbType != eItemThumbType.Simple
			&& flag         != false)
			{
				// アイテム
				if(m_Item != null)
				{
					CSTransform.SetSafeActive(m_Count, true);
					CSTransform.SetSafeActive(m_Level.gameObject, false);
					this.setCatalog(false);
					this.setCount_Category();
				}
				// 武器
				else if(m_Weapon != null)
				{
					CSTransform.SetSafeActive(m_Count, false);
					CSTransform.SetSafeActive(m_Level.gameObject, !m_isCatalog);
					this.setCatalog(m_isCatalog);
					if(m_isCatalog)
					{
						int sortno = m_Data.SortNo;
						// Catalog weapons show their sort number padded to three digits: 7 becomes
						// 007, and 1234 stays 1234.
						m_CatalogNum.text = string.Format("{0:000}", sortno);
					}
					else
					{
						// 素材の場合
						if(m_Weapon.Data.Type == eWeaponType.Material)
						{
							setInfoTypeByFeedType();
						}
						// それ以外
						else
						{
							setInfoTextBySortType(m_SortType);
						}
					}
				}
			}
			else
			{
				CSTransform.SetSafeActive(m_Count, false);
				CSTransform.SetSafeActive(m_Level.gameObject, false);
				this.setCatalog(false);
			}
		}

		/// <summary>
		/// Material weapons show the localized level-up caption in the count label instead of a
		/// stat.
		/// </summary>
		private void setInfoTypeByFeedType()
		{
			CSTransform.SetSafeActive(m_Count, true);
			CSTransform.SetSafeActive(m_Level.gameObject, false);
			m_CountNum.text = Text.Get("CommonThumbInfo_LevelUp");
		}

		private void setInfoTextBySortType( eWeaponSort sortType )
		{
			// Each stat sort puts the weapon's value in the count label. Any sort without a case,
			// including the initial Rare, shows the level instead, with a gradient chosen by
			// CheckLevelMax. The last two lines then show exactly one of count and level.
			bool isLevel = false;
			switch( sortType )
			{
					case eWeaponSort.HP:
						m_CountNum.text = m_Weapon.HP.ToString();
						break;
					case eWeaponSort.Atk:
						m_CountNum.text = m_Weapon.Atk.ToString();
						break;
					case eWeaponSort.Def:
						m_CountNum.text = m_Weapon.Def.ToString();
						break;
					case eWeaponSort.MAtk:
						m_CountNum.text = m_Weapon.MAtk.ToString();
						break;
					case eWeaponSort.MDef:
						m_CountNum.text = m_Weapon.MDef.ToString();
						break;
					case eWeaponSort.Agi:
						m_CountNum.text = m_Weapon.Agi.ToString();
						break;
					case eWeaponSort.Luck:
						m_CountNum.text = m_Weapon.Luck.ToString();
						break;
					case eWeaponSort.Faith:
						m_CountNum.text = m_Weapon.Faith.ToString();
						break;
					case eWeaponSort.Care:
						m_CountNum.text = m_Weapon.Care.ToString();
						break;
					case eWeaponSort.AtkCrt:
						m_CountNum.text = m_Weapon.Sp_Atk_Disp.ToString();
						break;
					case eWeaponSort.DefCrt:
						m_CountNum.text = m_Weapon.Sp_Def_Disp.ToString();
						break;
					case eWeaponSort.MAtkCrt:
						m_CountNum.text = m_Weapon.Sp_MAtk_Disp.ToString();
						break;
					case eWeaponSort.MDefCrt:
						m_CountNum.text = m_Weapon.Sp_MDef_Disp.ToString();
						break;
					default:
						isLevel = true;
						SetLevel(m_Weapon.Level, m_Weapon.CheckLevelMax());
					break;
			}
			CSTransform.SetSafeActive(m_Count, !isLevel);
			CSTransform.SetSafeActive(m_Level.gameObject, isLevel);
		}

		public void RepositionStar(){
			m_Rare.Reposition();
		}

		/**
		 * 外周大きさを切り替え
		 */
		public override void setThumbScale(float xy)
		{
			// The collider is sized from the prefab's 110 base, and only the Container node is
			// scaled, leaving the root transform alone; LIST_SCALE 0.9 gives a 99 by 99 collider.
			var collider = this.Object.GetComponent<BoxCollider>();
			
			// TIPS 一応ファイルで指定されている大きさ110を基準にして計算している
			collider.size = new Vector3(110f * xy, 110f * xy, 0f);
			
			var indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			// TIPS ツール等で配置したのと別に、container（プレハブ上でコンテナーになってるノード）以下の内容物を操作しているように見える。
			GameObject container = indexer.getGameObject("Container");
			// TIPS container以下の内容物だけ拡大縮小する
			container.transform.localScale = new Vector3(xy, xy, 1f);
		}
		
		/**
		 * アイコン表示を切り替え
		 */
		private void UpdateIcons()
		{
			// Simple maps to setVerySimple, Normal to setSimple and Full to setFull; None or any
			// other value leaves the icons unchanged.
			switch(m_ThumbType)
			{
				case eItemThumbType.Simple:
					setVerySimple();
					break;
				
				case eItemThumbType.Normal:
					setSimple();
					break;
				
				case eItemThumbType.Full:
					setFull();
					break;
			}
		}
		
		/**
		 * 最小
		 */
		public void setVerySimple()
		{
			// Both bare modes clear the lock, equip and rune-equip badges; they differ only in
			// whether the info block stays visible.
			setLock(false);
			setEquip(false);
			setRuneEquip(false);

			CSTransform.SetSafeActive(m_Info, false);
		}

		/**
		 * クラシック
		 */
		public void setSimple()
		{
			setLock(false);
			setEquip(false);
			setRuneEquip(false);

			CSTransform.SetSafeActive(m_Info, true);
		}
		
		public void setFull()
		{
			// Full mode needs a weapon for its lock and equip badges, so item and rune thumbs fall
			// back to the Normal layout.
			if(m_Weapon == null)
			{
				setSimple();
				return;
			}
			
			setLock(m_Weapon.Favo);
			setEquip(m_Weapon.Equip);
			setRuneEquip(false);

			CSTransform.SetSafeActive(m_Info, m_Weapon != null || m_Item != null);
		}
		
		public void setCatalogStyleWeapon(bool flag = true)
		{
			// Catalog mode forces the Normal layout, hides the broken effect and shows rarity only
			// when the thumb is not unknown. Turning it off restores none of these. In both cases
			// setInfoText then picks either the catalog number or the level for a weapon.
			m_isCatalog = flag;
			this.setCatalog(m_isCatalog);
			
			if(m_isCatalog)
			{
				setSimple();
				setBroken(false);
				CSTransform.SetSafeActive(m_Rare.gameObject, !Unknown);
			}
			
			setInfoText(true);
		}
		
		/// <summary>
		/// Marks the slot empty without clearing the stored sources: rarity, broken effect, info
		/// children and category icon are hidden, and the empty marker is shown. The closing
		/// setCategory shows the category icon again when an item is still set, and resets frame
		/// colour and shadow when none is.
		/// </summary>
		public void setEmpty()
		{
			// 空になると、
			// 表示していないアイコンもバグる？ので
			// 表示切替をやり直す
			UpdateIcons();

			// 空ならランクを消す
			CSTransform.SetSafeActive(m_Rare.gameObject, false);

			// 空なら壊れたサムライ演出を消す
			CSTransform.SetSafeActive(m_Broken, false);
			
			// 空ならサムライアイコンを切る
			CSTransform.SetSafeActive(m_Empty, true);

			CSTransform.SetSafeActive(m_InfoChilds, false);
			CSTransform.SetSafeActive(m_Category.gameObject, false);

			// null の場合のみ（上部で、カテゴリー設定などが上書きされるので）
			setCategory();
		}

		/**
		 * 空なら消すボタンも消す対応バージョン
		 */
		public void setEmpty_noPlus()
		{
			// 空になると、
			// 表示していないアイコンもバグる？ので
			// 表示切替をやり直す
			UpdateIcons();

			// 空ならランクを消す
			CSTransform.SetSafeActive(m_Rare.gameObject, false);

			// 空なら壊れたサムライ演出を消す
			CSTransform.SetSafeActive(m_Broken, false);
			
			// Same steps as setEmpty, except that the empty marker is never shown.
			CSTransform.SetSafeActive(m_InfoChilds, false);
			CSTransform.SetSafeActive(m_Category.gameObject, false);

			// null の場合のみ（上部で、カテゴリー設定などが上書きされるので）
			setCategory();
		}
		
		
		/// <summary>
		/// Only one source decides the badge, checked in the order weapon, samurai data,
		/// weapon-category item. Serial newness applies only to a weapon instance; for samurai and
		/// items a serial request gives false. The badge shows only when flag is true and the
		/// source reports new.
		/// </summary>
		public void setNew(bool flag = false, bool isnew_serial = false)
		{
			m_isShowNew = flag;
			m_isNewSerial = isnew_serial;
			
			bool isNew = false;
			// isNewの優先順位で武器、キャラ、CategoryがWeaponのアイテムの順番でチェック
			if(m_Weapon != null)
			{
				if(!isnew_serial)
				{
					isNew = this.m_Weapon.Data.IsNew;
				}
				else
				{
					isNew = this.m_Weapon.IsNewSerial;
				}
			}
			else if(m_SamuraiData != null)
			{
				if(!isnew_serial)
				{
					isNew = this.m_SamuraiData.IsNew;
				}
				else
				{
					isNew = false;
				}
			}
			else if(m_Item != null && m_Item.Category == eItemCategory.Weapon)
			{
				cWeaponData weaponData = GameManager.ParamManager.getWeaponData((eWeapon)m_Item.ID);
				if(!isnew_serial)
				{
					isNew = weaponData.IsNew;
				}
				else
				{
					isNew = false;
				}
			}

			CSTransform.SetSafeActive(m_New, m_isShowNew && isNew);
		}
		
		public override void setUnknown(bool flag = false)
		{
			// Setting the flag hides rarity, category and empty marker and swaps the element icon
			// for the eWeaponType.Max one. Clearing it only hides the unknown figure, and the rest
			// is restored by the next set call.
			m_Unknown = flag;
			
			if(Unknown)
			{
				CSTransform.SetSafeActive(m_Rare.gameObject, false);
				CSTransform.SetSafeActive(m_Category.gameObject, false);
				CSTransform.SetSafeActive(m_Empty.gameObject, false);
				m_Element.spriteName = Utility.getWeaponTypeIconName(eWeaponType.Max);
			}
			CSTransform.SetSafeActive(m_FigUnknown, Unknown);
		}

		public void setElementIconEnable(bool sw)
		{
			// The width changes only when visibility actually flips, which keeps the count label
			// at 74 with the icon and 92 without it.
			if(m_Element.gameObject.activeSelf != sw)
			{
				CSTransform.SetSafeActive(m_Element.gameObject, sw);
				m_CountNum.width = sw ? CountNumWidth_ElementON : CountNumWidth_ElementOFF;
			}
		}

		/**
		 * ボタン操作モードの設定
		 */
		public override void setButtonMode(eBtnInputMode mode)
		{
			m_Button.Mode = mode;
		}

		public  void  setButtonSE(ePermanentlySE queName)	// 効果音設定
		{
			// The sound component is optional on the prefab; without it this call does nothing.
			if(m_ButtonSound != null)
			{
				m_ButtonSound.m_SE = queName;
			}
		}


		/// <summary>
		/// Sprite names for the category icons. Categories without an icon return an empty string,
		/// but setCategory never requests one for them because it hides the icon instead.
		/// </summary>
		public string getCategory( eItemCategory category )
		{
			switch( category )
			{
				case eItemCategory.Material:
					return "ic_itmct03";
				case eItemCategory.Mobile:
					return "ic_itmct04";
				case eItemCategory.Equip:
					return "ic_itmct01";
				case eItemCategory.Parts:
					return "ic_itmct02";
				case eItemCategory.Boost:
				case eItemCategory.Ticket:
				case eItemCategory.Event:
				case eItemCategory.Casino:
				case eItemCategory.WeaponProgress:
				case eItemCategory.MultiContinue:
				case eItemCategory.SkipTicket:
					return "ic_itmct05";
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// Frame tints are written as 0 to 255 channel values divided by 255. The Samurai case
		/// reads m_Item rather than the argument, so it needs a samurai item to be set.
		/// </summary>
		public Color getCategoryColor( eItemCategory category )
		{
			switch( category )
			{
				case eItemCategory.Material:
					return new Color( 226.0f / 255.0f, 1.0f, 228.0f / 255.0f );
				case eItemCategory.Mobile:
					return new Color( 212.0f / 255.0f, 232.0f / 255.0f, 1.0f );
				case eItemCategory.Equip:
					return new Color( 1.0f, 253.0f / 255.0f, 209.0f / 255.0f );
				case eItemCategory.Parts:
					return new Color( 209.0f / 255.0f, 172.0f / 255.0f, 1.0f );
				case eItemCategory.Boost:
				case eItemCategory.Ticket:
				case eItemCategory.Event:
				case eItemCategory.Casino:
				case eItemCategory.WeaponProgress:
				case eItemCategory.MultiContinue:
				case eItemCategory.SkipTicket:
					return new Color( 211.0f / 255.0f, 211.0f / 255.0f, 211.0f / 255.0f );
				case eItemCategory.Samurai:
					return cPrefabControllerCommonSamuraiThumb.getColor(m_Item.SamuraiData.Element);
				default:
					return Color.white;
			}
		}
		/// <summary>
		/// Only weapon thumbs report a lock; items and runes always return false.
		/// </summary>
		public bool getLock()
		{
			if( m_Weapon != null )
			{
				return m_Weapon.Favo;
			}
			return false;
		}

		/**
		 * ボタン表記のリセット
		 */
		public void buttonReset()
		{
			m_Button.Reset();
		}

		/**
		 * フリックの際にリストのスクロールが止まらないように
		 * アイテム側のボタンを無効にするのに使っている関数。
		 */
		public void setUIListItemRootEnable( bool sw )
		{
			cMbUIListItemRoot root = this.Object.GetComponent<cMbUIListItemRoot>();
			if( root != null )
			{
				root.enabled = sw;
			}
		}

		/**
		 * サムネイルの形を将軍、姫モードにする
		 */
		private void setSamuraiThumbMode(bool is_samurai, bool is_rune = false)
		{
			// Samurai use a fixed frame sprite, a 116 frame at (0, -6) and a 128 figure at (0, 4).
			// Everything else returns to the prefab values captured in Awake. The rune override
			// runs after either branch, reading the size from m_Rune when no item is set and from
			// the item's data otherwise.
			if(is_samurai)
			{
				m_Frame.spriteName = "sm_thumbnail_b2";
				m_Frame.transform.localPosition = m_SamuraiPos_Back;
				m_Frame.width = (int)m_SamuraiSize_Back.x;
				m_Frame.height = (int)m_SamuraiSize_Back.y;
				m_Figure.transform.localPosition = m_SamuraiPos_Thumb;
				m_Figure.width = (int)m_SamuraiSize_Thumb.x;
				m_Figure.height = (int)m_SamuraiSize_Thumb.y;
			}
			else
			{
				m_Frame.spriteName = "sm_thumb_item";
				m_Frame.transform.localPosition = m_DefaultPos_Back;
				m_Frame.width = (int)m_DefaultSize_Back.x;
				m_Frame.height = (int)m_DefaultSize_Back.y;
				m_Figure.transform.localPosition = m_DefaultPos_Thumb;
				m_Figure.width = (int)m_DefaultSize_Thumb.x;
				m_Figure.height = (int)m_DefaultSize_Thumb.y;
			}

			// ルーンサムネイルは、サイズが単体ですこし特殊なので、そこはサイズを上書き
			if((m_Item != null && m_Item.Category == eItemCategory.Rune) || is_rune)
			{
				Vector2 runeSize;
				if(m_Item == null)
				{
					runeSize = m_Rune.Data.getThumbAtlasSize("thumbnail");
				}
				else
				{
					runeSize = m_Item.ItemData.getThumbAtlasSize("thumbnail");
				}
				m_Figure.width = (int)runeSize.x;
				m_Figure.height = (int)runeSize.y;
			}
		}

		// ccbPartsMobileUseController から、引っ張ってきました
		public void setOnlyUseText( string text )
		{
			// Both labels must exist on the prefab; otherwise nothing is written.
			if( m_OnlyUseSituationLabel == null || m_OnlyUseOnlyLabel == null ) return;
			
			m_OnlyUseSituationLabel.text = text;
			m_OnlyUseOnlyLabel.text = Text.Get( "CommonMobileItemOnly" );
		}

		public void setOnlyUseFieldText()
		{
			setOnlyUseText( Text.Get( "CommonMobileItemOnlyField" ) );
		}

		public void setOnlyUseBattleText()
		{
			setOnlyUseText( Text.Get("CommonMobileItemOnlyBattle") );
		}

		public override void ResetHold()
		{
			// Sends OnPress with false through NGUI's UICamera to the button object, so the button
			// leaves a held press without any user input.
			UICamera.Notify( m_Button.gameObject, "OnPress", false );
		}

		public void SetPossession( int count )
		{
			this.setCatalog(false);			// falseしないと値が表示されない

			CSTransform.SetSafeActive(m_Count, false);					// 所持数表示のラベルまで変更したくないので外からは非表示にならないようにする
			CSTransform.SetSafeActive(m_Level.gameObject, false);
			CSTransform.SetSafeActive(m_PossessionText.gameObject, true);

			// Positive counts show white text with the count after 所持, for example 所持3; zero or
			// negative counts show 未所持 in red.
			bool havePossession = count > 0;

			if(havePossession)
			{
				m_PossessionText.color = UnityEngine.Color.white;
				m_PossessionText.text = "所持" + count.ToString();
			}
			else
			{
				m_PossessionText.color = UnityEngine.Color.red;
				m_PossessionText.text = "未所持";
			}
		}

		public void SetLevel( int lv, bool change_color = false )
		{
			// With change_color, both level labels get a top-to-bottom gradient from the two hex
			// colours; otherwise the gradient is turned off and reset to white. Only the number
			// label's text changes.
			m_Level.applyGradient = change_color;
			m_LevelNum.applyGradient = change_color;

			m_Level.gradientTop = change_color ? Utility.calcHexColorRGBA( 0xffff00ff ) : Color.white;
			m_LevelNum.gradientTop = change_color ? Utility.calcHexColorRGBA( 0xffff00ff ) : Color.white;
			m_Level.gradientBottom = change_color ? Utility.calcHexColorRGBA( 0xff8502ff ) : Color.white;
			m_LevelNum.gradientBottom = change_color ? Utility.calcHexColorRGBA( 0xff8502ff ) : Color.white;

			m_LevelNum.text = lv.ToString();
		}
	}
}
