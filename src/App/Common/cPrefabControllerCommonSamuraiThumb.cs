/*
 * Drives one reusable thumbnail widget for a samurai unit, built from the shared
 * "UI/Common/SamuraiThumb" prefab: createArray fills a whole array from one bundle load, and
 * create builds a single one. Awake caches every child widget by indexer path and puts them in a
 * neutral state. After that, setSamurai fills in stars, info text, element icon, frame colours and
 * badges from the unit's data, and the thumb type and sort type decide which of those show. The
 * thumbnail atlas is loaded and released on its own through coroutines that share this thumb's
 * state flags, so a release waits for a load that is still running. Update copies the button state
 * into Press and Hold once the widget is initialised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.UICommon;


namespace Samurai.App.Common
{
	public class cPrefabControllerCommonSamuraiThumb : iPrefabControllerCommonThumb 
	{
		public static class eMode
		{
			/// <summary>
			/// The release mode is the base class's State_Lock value under another name.
			/// </summary>
			public const int release = State_Lock;
		}

		private eSamuraiSort m_SortType       = eSamuraiSort.Rare;
		private eSamuraiThumbType m_ThumbType = eSamuraiThumbType.Normal;
		public const float LIST_SCALE = 0.9f;

		private cSamurai	m_Samurai 		     = null;
		private cMbUIControlIndexer m_Indexer    = null;
		private UISprite m_Figure                = null;
		private GameObject m_FigUnknown          = null;
		private GameObject m_Empty               = null;
		private GameObject m_Blank               = null;
		private UILabel m_BlankLabel             = null;

		private GameObject m_Check               = null;
		private UILabel    m_SelectNum           = null;
		private GameObject m_New                 = null;
		private GameObject m_Party               = null;
		private GameObject m_Tower               = null;
		private GameObject m_PartyTower          = null;
		private GameObject m_Lock                = null;
		private UISprite   m_Equip               = null;
		private GameObject m_Grade               = null;
		private UILabel    m_GradeNum            = null;
		private GameObject m_Info                = null;

		private GameObject m_CheckMark           = null;
		private GameObject m_SelectNumBg         = null;

		private UILabel    m_Level               = null;
		private UILabel    m_LevelNum            = null;
		private GameObject m_InfoText			 = null;
		private UILabel    m_InfoTextLabel       = null;
		private GameObject m_Element             = null;
		private GameObject m_Element2            = null;
		private GameObject m_CatalogNo           = null;
		private UILabel    m_CatalogNum          = null;

		private UISprite m_Leader                = null;
		
		private UISprite   m_SoulPlus            = null;


		private UILabel m_PossessionText        = null;
		private UISprite m_Frame                = null;
		private UISprite m_BaseShadow           = null;
		
		private UIGrid m_Rare;
		private int m_No                  = 0;
		private cMbUIControlButton m_Button = null;
		private bool m_ButtonPress          = false;
		private bool m_ButtonHold           = false;

		//新規表示を押されたときに確認する為に、前回の表示状態を保持しておく
		private bool m_isShowNew          = false;
		//新規の検知をしてIsNewがtureで表示した場合、
		//すでに解析したモーションされてた場合は、再度解析表示する為に
		//isNewのためだけのやつをつくる。
		private bool m_isNewSerial          = false;
		
		//素材で使うかどうか
		private Transform  m_CheckValueCheck           = null;
		/// <summary>
		/// Local position of the material check marker, captured once in Awake, so checkMaterial
		/// always offsets from the same base and the shift never builds up over repeated calls.
		/// </summary>
		private Vector3    m_CheckValueCheckPos        = Vector3.zero;
		private UIGrid     m_CheckValueGrid            = null;
		private UISprite   m_CheckValue100             = null;
		private UISprite   m_CheckValue010             = null;
		private UISprite   m_CheckValue001             = null;
		
		//カタログの模様替え
		private bool m_isCatalog = false;
		
		//在庫
		private UILabel m_Stock = null;
		
		private GameObject m_Spa = null;

		private GameObject m_BonusSprite;

		private cUIWidgetFadeIn m_figureFadeIn;
		/// <summary>
		/// ソートのタイプを設定
		/// </summary>
		public eSamuraiSort SortType { 
			// Write-only. It redraws the element icon and the info text at once, so the thumb
			// follows a new sort without a full setSamurai; stars and badges are not touched.
			set { 
				m_SortType = value;
				setElement(true);
				setInfoText(true);
			} 
		}
		
		/// <summary>
		/// サムライサムネイルタイプを設定
		/// </summary>
		public eSamuraiThumbType ThumbType {
			// Write-only. It only re-applies badge and info-block visibility through UpdateIcons;
			// stars, text and colours stay as they were.
			set { 
				m_ThumbType = value;
				UpdateIcons();
			} 
		}

		public cPrefabControllerCommonSamuraiThumb(aSceneController parentScene) : base(parentScene) { }
		public override bool Press { get { return m_ButtonPress; } }
		public override bool Hold { get { return m_ButtonHold; } }
		public GameObject BlankObject { get { return m_Blank; } }


		/// <summary>
		/// Loads the bundle once, makes one template instance, and gives each array slot its own
		/// controller and copy through InstantiatePrefabUI, overwriting whatever the slots held. A
		/// null or empty array ends the coroutine before anything is loaded.
		/// </summary>
		public static IEnumerator createArray(
			aSceneController parentScene, 
			iPrefabControllerCommonThumb[] array, 
			eLayer layer = eLayer.UI, 
			float scale_xy = 1.0f, 
			bool fadeInUsed = true) 
		{
			if(array == null) {
				yield break;
			}
			
			if(array.Length == 0) {
				yield break;
			}
			
			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab     = rm.Load("UI/Common/SamuraiThumb", false);
			while (ab.IsLoading==true) { yield return null;}
			
			GameObject gb = (GameObject)GameObject.Instantiate(ab.Object);
			// The template is kept inactive so it never appears; it only exists to be copied and
			// is destroyed once the loop ends.
			CSTransform.SetSafeActive(gb, false);
			
			for (int i=0; i<array.Length; ++i) {
				array[i] = new cPrefabControllerCommonSamuraiThumb(parentScene);
				array[i].fadeInUsed = fadeInUsed;
				// Each copy takes its no-wait atlas referencing from the same flag as fade-in, so
				// the two are always on or off together for a batch.
				array[i].loadAtlasNoWaitReference = fadeInUsed;
				rm.InstantiatePrefabUI(gb, array[i], layer, string.Empty);
				// Scaling has to come after instantiation because setThumbScale reads components
				// from the instantiated Object.
				array[i].setThumbScale(scale_xy);
			}
			// Unload(false) drops the bundle but keeps assets already loaded from it, so the
			// copies made above keep their content.
			ab.Unload(false);
			GameObject.Destroy(gb); //これはすぐ消して良い
		}
		
		/// <summary>
		/// Builds this single instance from the bundle. Unlike createArray, the bundle object
		/// itself is instantiated, and the instance is kept for good.
		/// </summary>
		public IEnumerator create(eLayer layer = eLayer.UI, float scale_xy = 1.0f) {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab     = rm.Load("UI/Common/SamuraiThumb", false);
			while (ab.IsLoading==true) { yield return null;}
			rm.InstantiatePrefabUI(ab.Object, this, layer); //これはずっと消さないで使い続ける
			ab.Unload(false);
			setThumbScale(scale_xy);
		}

		/// <summary>
		/// Every lookup has to come before the initial-state calls further down, because check,
		/// setNew, setCatalogStyle and the others write straight into the cached widgets.
		/// </summary>
		public override void Awake() {
			m_Indexer    = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button     = CSTransform.GetSafeComponent<cMbUIControlButton>(this.Object);
			m_Figure     = m_Indexer.getComponent<UISprite>("Figure");
			m_FigUnknown = m_Indexer.getGameObject("Unknown");

			m_Check      = m_Indexer.getGameObject("Check");
			m_SelectNum  = m_Indexer.getComponent<UILabel>("Select/Num");
			m_SelectNumBg  = m_Indexer.getGameObject("SelectNumBg");
			m_CheckMark  = m_Indexer.getGameObject("CheckMark");

			m_New        = m_Indexer.getGameObject("New");
			m_Party      = m_Indexer.getGameObject("Party");
			m_Tower      = m_Indexer.getGameObject("Tower");
			m_PartyTower = m_Indexer.getGameObject("PartyTower");
			m_Lock       = m_Indexer.getGameObject("Lock");
			m_Equip      = m_Indexer.getComponent<UISprite>("Equip");
			m_Grade      = m_Indexer.getGameObject("Grade");
			m_GradeNum   = m_Indexer.getComponent<UILabel>("Grade/Num");
			m_Info       = m_Indexer.getGameObject("Info");
			m_Empty      = m_Indexer.getGameObject("Empty");

			m_Level        = m_Indexer.getComponent<UILabel>("Level");
			m_LevelNum     = m_Indexer.getComponent<UILabel>("Level/Num");
			m_InfoText     = m_Indexer.getGameObject("Count");
			m_InfoTextLabel = m_Indexer.getComponent<UILabel>("Count/Num");
			m_Element      = m_Indexer.getGameObject("Element");
			m_Element2     = m_Indexer.getGameObject("Element2");
			m_CatalogNo    = m_Indexer.getGameObject("No");
			m_CatalogNum   = m_Indexer.getComponent<UILabel>("No/Num");
			m_Frame        = m_Indexer.getComponent<UISprite>("Frame");
			m_BaseShadow   = m_Indexer.getComponent<UISprite>("BaseShadow");
			
			m_Rare        = m_Indexer.getComponent<UIGrid>("Rare");
			m_Leader      = m_Indexer.getComponent<UISprite>("Leader");
			
			m_Blank 		= m_Indexer.getGameObject("Blank");
			m_BlankLabel    = m_Indexer.getComponent<UILabel>("BlankLabel");
			
			m_SoulPlus      = m_Indexer.getComponent<UISprite>("SoulPlus");

			m_CheckValueGrid = m_Indexer.getComponent<UIGrid>("CheckValueGrid");
			m_CheckValue100 = m_Indexer.getComponent<UISprite>("CheckValue100");
			m_CheckValue010 = m_Indexer.getComponent<UISprite>("CheckValue010");
			m_CheckValue001 = m_Indexer.getComponent<UISprite>("CheckValue001");
			// The marker is kept as a Transform, and its starting localPosition is recorded right
			// away as the base for checkMaterial.
			m_CheckValueCheck = m_Indexer.getGameObject("CheckValueCheck").transform;
			m_CheckValueCheckPos = m_CheckValueCheck.localPosition;

			m_Stock = m_Indexer.getComponent<UILabel>("Stock");

			m_PossessionText = m_Indexer.getComponent<UILabel>("Possession");
			m_Spa = m_Indexer.getGameObject("Spa");
			m_BonusSprite = m_Indexer.getGameObject("PointBonus");

			CSTransform.SetSafeActive(m_FigUnknown, false);
			// Number 0 hides the selection check. setCatalogStyle(false) below also ends in
			// setInfoText(true), which hides the count and level because no samurai is set yet.
			check(0);
			setCheckNumEnable(true);
			setNew(false, false);
			DispPlusSoul(false);

			setCatalogStyle(false);
			
			setUnknown(false);
			CSTransform.SetSafeActive(m_Empty, false);
			CSTransform.SetSafeActive(m_Blank, false);
			CSTransform.SetSafeActive(m_Rare.gameObject, true);
			CSTransform.SetSafeActive(m_Info, true);
			
			CSTransform.SetSafeActive(m_Leader.gameObject, false);

			CSTransform.SetSafeActive(m_CheckValueGrid.gameObject, false);
			
			CSTransform.SetSafeActive(m_Stock.gameObject, false);

			CSTransform.SetSafeActive(m_Spa, false);

			CSTransform.SetSafeActive(m_BonusSprite, false);
			
			// The base Awake runs only after every widget is cached and reset.
			base.Awake();
		}

		public override void Start() {
			InitializeEnd();
		}

		/// <summary>
		/// Press and Hold change only once initialisation has finished, no animation is playing and
		/// the widget is enabled. Otherwise they keep their last values.
		/// </summary>
		public override void Update() {
			if(!IsInitialize) {
				return;
			}
			
			if(IsPlaying) {
				return;
			}

			if(isEnabled == true ){
				// Press is true on the frame the button reports Release, so a tap counts when the
				// finger lifts.
				m_ButtonPress = (m_Button.State == eBtnState.Release);
				m_ButtonHold  = (m_Button.State == eBtnState.Hold);
			}
		}

		/// <summary>
		/// The root object must carry a UIDragScrollView, so that dragging on the thumb scrolls the
		/// view it is added to.
		/// </summary>
		public override void addTo(UIScrollView view, UIGrid grid) {
			grid.AddChild(this.Object.transform);
			this.Object.GetComponent<UIDragScrollView>().scrollView = view;
		}

		/// <summary>
		/// Redraws everything for the current samurai and passes the stored thumb type along, so
		/// the display mode does not change.
		/// </summary>
		public void reload() {
			setSamurai(m_Samurai, m_ThumbType);
		}

		/// <summary>
		/// A thumb type of None keeps the previous type. The atlas is not handled here: swapping to
		/// another samurai while an atlas is held only logs a warning, so releaseAtlas has to be
		/// called first.
		/// </summary>
		public void setSamurai(cSamurai samurai, eSamuraiThumbType type = eSamuraiThumbType.None) {
			if(this.Atlas != null && m_Samurai != samurai) {
				Debug.LogWarning((object)("thumb atlas leaked"));
			}
			m_Samurai = samurai;
			if(type != eSamuraiThumbType.None) {
				m_ThumbType = type;
			}
			// Re-enables the frame, which setBlank switches off.
			m_Frame.gameObject.SetActive(true);
			// With no samurai, the badges and info block are hidden and the method returns early;
			// stars, text and colours are left as they were.
			if(m_Samurai == null) {
				setSimple(false);
				if(Unknown) {
					setUnknown(Unknown);
				}
				return;
			}

			CSTransform.SetSafeActive(m_Rare.gameObject, true);
			string name = getStarName(m_Samurai.SamuraiPartsLevel);
			string blankStarName = getBlankStarName();
			int level = (int)m_Samurai.Rare;
			int maxLevel = (int)m_Samurai.getRareMax();
			// Star1 to Star7 map to i = 0 to 6. Stars up to Rare are filled, stars up to the rare
			// maximum show the blank sprite, and the rest are hidden. For example, Rare 2 with
			// maximum 4 fills Star1 to Star3, blanks Star4 and Star5, and hides Star6 and Star7.
			for(int i=0;i<7;++i) {
				UISprite star = m_Indexer.getComponent<UISprite>("Star" + (i+1));
				if(i <= level) {
					CSTransform.SetSafeActive(star.gameObject, true);
					star.spriteName = name;
				}
				else if(i <= maxLevel) {
					CSTransform.SetSafeActive(star.gameObject, true);
					star.spriteName = blankStarName;
				}
				else {
					CSTransform.SetSafeActive(star.gameObject, false);
				}
			}

			// The grid has to be re-laid out after stars are shown or hidden, or the gaps left by
			// hidden stars would remain.
			RepositionStar();

			setInfoText(true);
			setElement(true);
			CSTransform.SetSafeActive(m_Empty, false);
			CSTransform.SetSafeActive(m_Blank, false);

			int count = m_Samurai.EquipCompCount;
			// Two-digit padding: 3 becomes "03", while 123 stays "123".
			m_GradeNum.text = string.Format("{0:00}", count);

			int sortNo = m_Samurai.Data.SortNo;
			// Three-digit padding: 7 becomes "007".
			m_CatalogNum.text = string.Format("{0:000}", sortNo);

			UpdateIcons();

			// Re-applies the stored New flags, because whether the badge shows depends on the
			// samurai that was just assigned.
			setNew(m_isShowNew, m_isNewSerial);

			CSTransform.SetSafeActive(m_FigUnknown, Unknown);

			// Runs last so catalog mode can override the badge and info visibility set above.
			setCatalogStyle(m_isCatalog);
		}

		/// <summary>
		/// Marks this thumb as loading, waits until no other load or release holds
		/// IS_PARENT_LOADING, then claims it. Both flags are cleared at the end on every path, even
		/// when no samurai is set.
		/// </summary>
		public override IEnumerator loadAtlas() {
			this.onState(eCommonThumbState.IS_LOADING_ATLAS);
			if(m_Samurai != null) {
				while(checkState(eCommonThumbState.IS_PARENT_LOADING) == true) { yield return null; }
				if(this.Atlas == null) {
					//アトラスを読み込む
					this.onState(eCommonThumbState.IS_PARENT_LOADING);	
					if(m_Samurai != null) {
						// With no-wait referencing on, and the data already holding a loaded atlas
						// (the call also adds a reference), the load coroutine is skipped.
						// Otherwise the load is awaited.
						if(!(loadAtlasNoWaitReference && m_Samurai.Data.isLoadedThumbAtlasAndAddRefer())) {
							yield return m_Samurai.loadThumbAtlas();
						}
						this.Atlas = m_Samurai.getThumbAtlas();
						if(this.Atlas != null) {
							CSTransform.SetSafeActive(m_Figure.gameObject, true);
						}
						// The figure sprite is pointed at the atlas only for a known unit. An
						// Unknown unit keeps its placeholder.
						if(!Unknown) {
							CSTransform.SetSafeActive(m_FigUnknown, false);
							CSTransform.SetSafeActive(m_Figure.gameObject, true);
							m_Figure.atlas = this.Atlas;
							m_Figure.spriteName = "thumbnail";
							// Any earlier fade-in registration for this figure is removed first,
							// so repeated loads do not register the same sprite twice.
							if (fadeInUsed) {
								if (m_figureFadeIn != null)
									m_figureFadeIn.RemoveSprite(m_Figure);
								m_figureFadeIn = GameManager.UIWidgetFadeInManager.AddSprite(m_Figure);
							}
						}
					}
				}
			}
			this.offState(eCommonThumbState.IS_PARENT_LOADING);
			this.offState(eCommonThumbState.IS_LOADING_ATLAS);
		}
		
		/// <summary>
		/// The mirror of loadAtlas: it clears HAS_EXEC_RELEASE, waits for a running load, then
		/// detaches the atlas from the figure and drops the samurai's atlas reference. Nothing
		/// happens when no atlas is held.
		/// </summary>
		public override IEnumerator releaseAtlas() {
			this.onState(eCommonThumbState.IS_LOADING_ATLAS);
			if(m_Samurai != null) {
				this.offState(eCommonThumbState.HAS_EXEC_RELEASE);
				while(checkState(eCommonThumbState.IS_PARENT_LOADING)== true) { yield return null;}
				if(this.Atlas != null) {
					this.onState(eCommonThumbState.IS_PARENT_LOADING);
					if(m_Samurai != null) {
						m_Figure.atlas = this.Atlas = null;
						m_Samurai.releaseThumbAtlas();
					}
				}
			}
			this.offState(eCommonThumbState.IS_PARENT_LOADING);
			this.offState(eCommonThumbState.IS_LOADING_ATLAS);
		}

		/// <summary>
		/// Returns a coroutine only when a load is still running, and the caller must run it to
		/// finish the release. Otherwise the release is done at once and null comes back, so
		/// callers have to check for null before starting it.
		/// </summary>
		public IEnumerator tryNoWaitReleaseAtlasAndGetCoroutine(){
			//リソースのロード中なら、ローディングが完了するまで待って解放
			if(checkState(eCommonThumbState.IS_PARENT_LOADING)== true){
				return releaseAtlas();
			}
			//リソースのロードに関係のない解放処理
			if(m_Samurai != null && this.Atlas != null) {
				m_Figure.atlas = this.Atlas = null;
				m_Samurai.releaseThumbAtlas();
			}
			return null;
		}

		public override void setFigureColor(Color color) {
			m_Figure.color = color;
		}
		
		// 透明にするのではないので、見た目は変わらない
		public override void hideFigure() {
			if(m_Figure != null) {
				CSTransform.SetSafeActive(m_Figure.gameObject, false);
			}
		}

		public override void showFigure() {
			if(m_Figure != null) {
				CSTransform.SetSafeActive(m_Figure.gameObject, true);
			}
		}

		public cSamurai Samurai {
			get { return m_Samurai; }
			set { setSamurai(value); } 
		}

		/// <summary>
		/// A number above 0 shows the check with that number. 0 hides it, although the label is
		/// still set to "0".
		/// </summary>
		public override void check(int no) { 
			m_No = no;
			m_SelectNum.text = m_No.ToString();
			CSTransform.SetSafeActive(m_Check, (m_No > 0));
		}

		/// <summary>
		/// The value is clamped to 0 to 999 and split into digit sprites. For 57, the hundreds
		/// sprite is hidden, the tens shows "n5" and the ones "n7". For 5, only the ones sprite
		/// shows. The marker is placed 4 units left of its Awake position; when disabled, only the
		/// grid is hidden and the marker stays where it is.
		/// </summary>
		public void checkMaterial(bool enable, int value = 0) {
			CSTransform.SetSafeActive(m_CheckValueGrid.gameObject, enable);
			if(enable) {
				value = Mathf.Clamp(value, 0, 999);
				CSTransform.SetSafeActive(m_CheckValue100.gameObject, (value >= 100));
				CSTransform.SetSafeActive(m_CheckValue010.gameObject, (value >= 10));

				m_CheckValue100.spriteName = string.Format("n{0}", (value / 100) % 10);
				m_CheckValue010.spriteName = string.Format("n{0}", (value / 10) % 10);
				m_CheckValue001.spriteName = string.Format("n{0}", value % 10);
				m_CheckValueGrid.Reposition();

				var pos = m_CheckValueCheck.localPosition;
				pos.x = m_CheckValueCheckPos.x - 4;
				m_CheckValueCheck.localPosition = pos;
			}
		}

		/// <summary>
		/// The text is written even when the stock label is hidden.
		/// </summary>
		public void setStock(bool enable, int value = 0) {
			CSTransform.SetSafeActive(m_Stock.gameObject, enable);
			m_Stock.text = string.Format("x{0}", value);
		}
		
		/// <summary>
		/// The numbered badge and the plain check mark are exclusive: exactly one of them is
		/// active.
		/// </summary>
		public void setCheckNumEnable(bool show_num){
			if(show_num == true){
				CSTransform.SetSafeActive(m_CheckMark, false);
				CSTransform.SetSafeActive(m_SelectNumBg, true);
			}else{
				CSTransform.SetSafeActive(m_CheckMark, true);
				CSTransform.SetSafeActive(m_SelectNumBg, false);
			}
		}

		public override int getCheckNo() { return m_No; }
		
		/// <summary>
		/// At most one of the three badges shows: Party for the main deck only, Tower for the tower
		/// deck only, PartyTower for both. A false flag or no samurai hides all three.
		/// </summary>
		public void setParty(bool flag) { 
			if(m_Samurai != null) {
				bool inDeck = m_Samurai.InDeck;
				bool inTowerDeck = cGameManager.GetInstance().ParamManager.Player.isTowerSamurai(m_Samurai.Serial);
				CSTransform.SetSafeActive(m_Party,      (flag == true) && (inDeck == true) && (inTowerDeck == false));
				CSTransform.SetSafeActive(m_Tower,      (flag == true) && (inDeck == false) && (inTowerDeck == true));
				CSTransform.SetSafeActive(m_PartyTower, (flag == true) && (inDeck == true) && (inTowerDeck == true));
			} else {
				CSTransform.SetSafeActive(m_Party, false);
				CSTransform.SetSafeActive(m_Tower, false);
				CSTransform.SetSafeActive(m_PartyTower, false);
			}
		}

		public void setLock(bool flag) { 
			CSTransform.SetSafeActive(m_Lock, flag);
		}

		/// <summary>
		/// The sprite is only picked when the badge is to be shown. It is the equipment sprite
		/// unless the equipped weapon is broken, and a missing weapon also gets the equipment
		/// sprite.
		/// </summary>
		public void setEquip(bool flag) {
			if(flag) {
				string sprite = "sm_equipment_e";
				cWeapon w = m_Samurai.getWeapon();
				if(w!= null)
				{
					sprite = (w.Break==false)? "sm_equipment_e" : "sm_break";
				}
				m_Equip.spriteName = sprite;
			}

			CSTransform.SetSafeActive(m_Equip.gameObject, flag);
		}
		
		/// <summary>
		/// 装備個数下地の表示
		/// </summary>
		public void setGrade(bool flag){
			if (m_Samurai == null) {
				CSTransform.SetSafeActive(m_Grade, false);
				return;
			}
			
			//エサの場合は表示しない
			if(m_Samurai.Data.FeedType != eFeedType.None ){
				CSTransform.SetSafeActive(m_Grade, false);
			}
			else {
				CSTransform.SetSafeActive(m_Grade, flag);
			}
		}

		/// <summary>
		/// The possession label is always hidden here. Simple and ElementOnly thumbs, a false flag,
		/// or a missing samurai hide both the count and the level. Otherwise the feed type wins
		/// over the sort type.
		/// </summary>
		public void setInfoText(bool flag) {
			CSTransform.SetSafeActive(m_PossessionText.gameObject, false);
			var visible = (m_ThumbType != eSamuraiThumbType.Simple && m_ThumbType != eSamuraiThumbType.ElementOnly);
			
			// レベルまたは合成用素材であれば合成によるレベルアップ量を表示
			if(visible && flag && m_Samurai != null) {
				if(m_Samurai.Data.FeedType != eFeedType.None) {
					setInfoTypeByFeedType(m_Samurai.Data.FeedType);
				}
				else {
					setInfoTextBySortType(m_SortType);
				}
			}
			else {
				CSTransform.SetSafeActive(m_InfoText, false);
				CSTransform.SetSafeActive(m_Level.gameObject, false);
			}
		}

		/// <summary>
		/// 種族の表示を切り替えるかどうか
		/// </summary>
		public bool IsDisassembly { private get; set; }

		/// <summary>
		/// The five command level-up types share one label, and the parameter type puts the
		/// parameter's name into a localised format. Any other feed type falls through to the level
		/// display, with a gradient when the unit is at max level; isLevelMax really marks that
		/// path.
		/// </summary>
		private void setInfoTypeByFeedType(eFeedType feedType) {
            bool isLevelMax = false;
            switch (feedType) {
                case eFeedType.CommandLevelupType1:
                case eFeedType.CommandLevelupType2:
                case eFeedType.CommandLevelupType3:
                case eFeedType.CommandLevelupType4:
                case eFeedType.CommandLevelupType5:
                    m_InfoTextLabel.text = Text.Get("CommonThumbInfo_Command");
                    break;
                case eFeedType.LevelupType:
                    m_InfoTextLabel.text = Text.Get("CommonThumbInfo_LevelUp");
                    break;
                case eFeedType.PramUp:
                    m_InfoTextLabel.text = string.Format(Text.Get("CommonThumbInfo_ParamUp"), cSamuraiAdditiveParam.getUpParamName(m_Samurai));
                    break;
                case eFeedType.Progress:
                    m_InfoTextLabel.text = Text.Get("CommonThumbInfo_Evolve");
                    break;
                default:
                    isLevelMax = true;
                    SetLevel(m_Samurai.Level.ToString(), m_Samurai.isLevelMax);
                    break;
            }
			if (isLevelMax) {
				CSTransform.SetSafeActive(m_InfoText, false);
				CSTransform.SetSafeActive(m_Level.gameObject, true);				
			}
			else {
				CSTransform.SetSafeActive(m_InfoText, true);
				CSTransform.SetSafeActive(m_Level.gameObject, false);
			}
		}
		
		/// <summary>
		/// Each stat sort writes that stat into the count label. Sorts with no case here, the
		/// default branch, show the level instead.
		/// </summary>
		private void setInfoTextBySortType(eSamuraiSort sortType) {
			bool isLevelMax = false;

			switch(sortType) {
			case eSamuraiSort.SLuck:
				m_InfoTextLabel.text = m_Samurai.SamuraiLuck.ToString();
				break;
			case eSamuraiSort.Rank:
				// Rank shows the current parts level and its private maximum through a localised
				// format string.
				m_InfoTextLabel.text = string.Format(Text.Get("CommonSamuraiThumbFormat_Rank"), m_Samurai.SamuraiPartsLevel, m_Samurai.PrivateSamuraiPartsLevelMax);	
				break;
			case eSamuraiSort.Cost:
				m_InfoTextLabel.text = m_Samurai.DeckCost.ToString();	
				break;
			case eSamuraiSort.HP:
				m_InfoTextLabel.text = m_Samurai.HP.ToString();		
				break;
			case eSamuraiSort.Power:
				m_InfoTextLabel.text = m_Samurai.TotalPower.ToString();		
				break;
			case eSamuraiSort.Atk:
				m_InfoTextLabel.text = m_Samurai.Atk.ToString();		
				break;
			case eSamuraiSort.Def:
				m_InfoTextLabel.text = m_Samurai.Def.ToString();		
				break;
			case eSamuraiSort.MAtk:
				m_InfoTextLabel.text = m_Samurai.MAtk.ToString();		
				break;
			case eSamuraiSort.MDef:
				m_InfoTextLabel.text = m_Samurai.MDef.ToString();		
				break;
			case eSamuraiSort.Agi:
				m_InfoTextLabel.text = m_Samurai.Agi.ToString();		
				break;
			case eSamuraiSort.Luck:
				m_InfoTextLabel.text = m_Samurai.Luck.ToString();		
				break;
			case eSamuraiSort.Faith:
				m_InfoTextLabel.text = m_Samurai.Faith.ToString();		
				break;
			case eSamuraiSort.Care:
				m_InfoTextLabel.text = m_Samurai.Care.ToString();		
				break;
			case eSamuraiSort.AtkCrt:
				m_InfoTextLabel.text = m_Samurai.Sp_Atk_Disp.ToString();		
				break;
			case eSamuraiSort.DefCrt:
				m_InfoTextLabel.text = m_Samurai.Sp_Def_Disp.ToString();		
				break;
			case eSamuraiSort.MAtkCrt:
				m_InfoTextLabel.text = m_Samurai.Sp_MAtk_Disp.ToString();		
				break;
			case eSamuraiSort.MDefCrt:
				m_InfoTextLabel.text = m_Samurai.Sp_MDef_Disp.ToString();		
				break;
			default:
				isLevelMax = true;
				SetLevel(m_Samurai.Level.ToString(), m_Samurai.isLevelMax);
				break;
			}

			if(isLevelMax) {
				CSTransform.SetSafeActive(m_InfoText, false);
				CSTransform.SetSafeActive(m_Level.gameObject, true);		
			}
			else {
				CSTransform.SetSafeActive(m_InfoText, true);
				CSTransform.SetSafeActive(m_Level.gameObject, false);	
			}
			
			// 規格統合でここで種族の表示を切り替えていたが、範囲に収まっているかのチェックも必要だったので
			// 元々の処理に法則性があるか？ということも調べることになってしまったので少しタイミングを遅らせて表示を切り替える処理に変更
            if(IsDisassembly) {
                if(m_Samurai != null) {
                    var minRare = ParamManager.findSamuraiDatas(x => m_Samurai.Data.SortNo == x.SortNo).Min(x => x.Rare);
                    var percent = ParamManager.ConstantsSamuraiLevelupData.getPartsBonus(minRare);
                    m_InfoTextLabel.text = percent.ToString();
                }
                CSTransform.SetSafeActive(m_InfoText, true);
				CSTransform.SetSafeActive(m_Level.gameObject, false);
            }
		}
		
		/// <summary>
		/// The flag toggles only the first element icon. Unknown units hide the stars and New
		/// badge, take the icon for eElement.Max as a placeholder, and get neutral colours.
		/// </summary>
		private void setElement(bool flag) { 
			CSTransform.SetSafeActive(m_Element, flag);
			
			if(Unknown) {
				CSTransform.SetSafeActive(m_Rare.gameObject, false);
				string icon = Utility.getElementIconName(eElement.Max);	
				m_Element.GetComponent<UISprite>().spriteName = icon;
				m_Element2.GetComponent<UISprite>().spriteName = icon;
				m_Frame.color = Color.white;
				m_BaseShadow.color = Color.gray;
				CSTransform.SetSafeActive(m_New, false);
			} else if(m_Samurai != null) {
				string icon;
				// The icon follows the sort: weapon type, display samurai type, or element by
				// default. The frame and shadow colours always follow the element.
				if(m_SortType == eSamuraiSort.WeaponType) {
					icon = Utility.getWeaponTypeIconName(m_Samurai.WeaponType);
				}
				else if(m_SortType == eSamuraiSort.SamuraiType) {
					icon = Utility.getDispSamuraiTypeIconName(m_Samurai.Data.DispSamuraiType);
				}
				else {
					icon = Utility.getElementIconName(m_Samurai.Element);
				}
				m_Element.GetComponent<UISprite>().spriteName  = icon;
				m_Element2.GetComponent<UISprite>().spriteName = icon;
				m_Frame.color = getColor(m_Samurai.Element);
				m_BaseShadow.color = getBaseColor(m_Samurai.Element);
			}
		}
		
		/// <summary>
		/// Both element sprites switch to the intimacy icon. The level is raised to at least 1, and
		/// at or above the cooperation maximum a localised text replaces the number. The level
		/// block shows with no gradient.
		/// </summary>
		public void setIntimacy(cKunoichi kuno){
			if (m_Samurai != null) {
				m_Element.GetComponent<UISprite>().spriteName  = "ck_friendly";
				m_Element2.GetComponent<UISprite>().spriteName = "ck_friendly";
				
				int lv = kuno.GetIntimacyLevel(m_Samurai.UniqueId);
				if (lv < 1) {
					lv = 1;
				}
				string sLv = (lv >= ParamManager.KunoichiIntimacyLevelMax_Cooperate) ? Text.Get("KunoichiIntimacyEx") : lv.ToString();
				SetLevel(sLv);
				CSTransform.SetSafeActive (m_InfoText, false);
				CSTransform.SetSafeActive (m_Level.gameObject, true);
				CSTransform.SetSafeActive (m_Info, true);
			}
		}
		
		public void setCatalog(bool flag) {
			CSTransform.SetSafeActive(m_CatalogNo, flag);
		}

		/// <summary>
		/// ElementOnly is the simple layout plus the second element icon. None and any other type
		/// change nothing.
		/// </summary>
		public void UpdateIcons() {
			switch (m_ThumbType) {
			case eSamuraiThumbType.ElementOnly: setSimple(true);  break;
			case eSamuraiThumbType.Simple:      setSimple();  break;
			case eSamuraiThumbType.Normal:      setNormal();  break;
			case eSamuraiThumbType.Full:        setFull();    break;
			}
		}
		
		/// <summary>
		/// Without a samurai this falls back to the simple layout. Otherwise every badge is hidden
		/// while the info block stays visible.
		/// </summary>
		private void setNormal() {
			if(m_Samurai == null) {
				setSimple();
				return;
			}
			
			setEquip(false);	
			setLock(false);
			setGrade(false);
			setParty(false);

			CSTransform.SetSafeActive(m_Info, true);
			CSTransform.SetSafeActive(m_Element2, false);
		}

		/// <summary>
		/// Hides every badge and the info block; the flag decides only whether the second element
		/// icon shows.
		/// </summary>
		private void setSimple(bool element = false) {
			setEquip(false);	
			setLock(false);
			setGrade(false);
			setParty(false);

			CSTransform.SetSafeActive(m_Info, false);
			CSTransform.SetSafeActive(m_Element2, element);
		}

		/// <summary>
		/// The equip badge shows only when a weapon is equipped, the lock follows the favourite
		/// flag, and the party badges follow deck and tower membership.
		/// </summary>
		private void setFull() {
			if(m_Samurai == null) {
				setSimple();
				return;
			}

			cWeapon w = m_Samurai.getWeapon();
			setEquip(w != null);	
			setLock(m_Samurai.Favo);
			setGrade(true);
			setParty(m_Samurai.InDeckAndTower);

			CSTransform.SetSafeActive(m_Info, true);
			CSTransform.SetSafeActive(m_Element2, false);
		}
		
		/// <summary>
		/// The flag is stored so setSamurai can apply it again. Catalog mode hides the badges,
		/// hides the stars for Unknown units, and hides the info text.
		/// </summary>
		public void setCatalogStyle(bool flag = false){

			m_isCatalog = flag;
			setCatalog(m_isCatalog);
			
			if(m_isCatalog){
				setSimple(false);
				CSTransform.SetSafeActive(m_Rare.gameObject, !Unknown);
			}
			setInfoText(!m_isCatalog);
		}
		
		/// <summary>
		/// Clears the samurai and shows the Empty marker. The frame stays visible, unlike in
		/// setBlank.
		/// </summary>
		public virtual void setEmpty() {
			m_Samurai = null;
			setSimple();
			CSTransform.SetSafeActive(m_Rare.gameObject, false);
			CSTransform.SetSafeActive(m_Empty, true);
			CSTransform.SetSafeActive(m_Blank, false);
		}

		/// <summary>
		/// Clears the samurai, shows the Blank label with the rental-disabled text or the normal
		/// blank text, and hides the frame until setSamurai turns it back on.
		/// </summary>
		public virtual void setBlank(bool friendDisable = false) {
			m_Samurai = null;
			setSimple(false);
			CSTransform.SetSafeActive(m_Rare.gameObject, false);
			CSTransform.SetSafeActive(m_Empty, false);
			CSTransform.SetSafeActive(m_Blank, true);

			m_BlankLabel.text = friendDisable ? Text.Get("HomeQuestEntry_RentalDisable") : Text.Get("CommonThumbBlank");

			m_Frame.gameObject.SetActive(false);
		}

		/// <summary>
		/// The flags are stored for setSamurai to apply again. isnew_serial picks the per-serial
		/// New flag over the data-level one, and friend units never show the badge.
		/// </summary>
		public void setNew(bool flag = false, bool isnew_serial = false) {

			m_isShowNew = flag;
			m_isNewSerial = isnew_serial;

			// #03444 [表示不具合]ユニットをタップした時の3Dモデルのプレビュー表示が意図しない表示もありました
			// おおもとの原因ではないんですが、cSerial()がnullだとエラーが発生するので、その対処です。
			var newFlag = false;
			if (m_Samurai != null) {
				newFlag = !isnew_serial ? m_Samurai.Data.IsNew : m_Samurai.IsNewSerial;
			}
			CSTransform.SetSafeActive(m_New,  (m_isShowNew == true) && (newFlag == true) && (m_Samurai.Friend == false));
		}
		
		public void DispPlusSoul(bool disp){
			CSTransform.SetSafeActive(m_SoulPlus.gameObject, disp);
		}
		
		public void SetPlusSoulAlpha(float alpha){
			m_SoulPlus.alpha = alpha;
		}
		
		/// <summary>
		/// Writes the base class's Unknown state, then refreshes the placeholder and the element
		/// icon. The info block stays visible only in catalog mode.
		/// </summary>
		public override void setUnknown(bool flag = false) {
			m_Unknown = flag;
			CSTransform.SetSafeActive(m_FigUnknown, Unknown);
			setElement(true);
			CSTransform.SetSafeActive(m_Info, m_isCatalog);
		}

		/// <summary>
		/// The parts level is mapped to a star tier through the exp table. Tiers 0 to 4 have their
		/// own sprites, and any other value, negative ones included, uses the last sprite.
		/// </summary>
		public static string getStarName(int level) {
			int starLv = cGameManager.GetInstance().ParamManager.ExpTable.getSamuraiPartsStar(level);
			switch(starLv) {
			case 0:  return "sm_star";
			case 1:  return "sm_star_r2";
			case 2:  return "sm_star_r3";
			case 3:  return "sm_star_r4";
			case 4:  return "sm_star_r5";
			default: return "sm_star_r6";
			}
		}

		public static string getBlankStarName() {
			return "sm_star_r_none";
		}
		
		/// <summary>
		/// Frame tint per element. Elements with no case here, including none, get gray.
		/// </summary>
		public static Color getColor(eElement e) {
			switch(e) {
			case eElement.Fire:    return new Color(0.8784314f, 0.12156863f, 0.12156863f); 
			case eElement.Water:   return new Color(0.2901961f, 0.7372549f, 1.0f);    
			case eElement.Thunder: return new Color(1.0f,    0.9019608f, 0.09411765f); 
			case eElement.Wind:    return new Color(0.72156864f, 0.9490196f, 0.23529412f); 
			case eElement.Light:   return new Color(1.0f,    1.0f,    1.0f);    
			case eElement.Dark:    return new Color(0.627451f, 0.3137255f, 0.83137256f); 
			}
			// none
			return Color.gray; 
		}

		/// <summary>
		/// Shadow tint per element. Elements with no case here get the fixed fallback colour.
		/// </summary>
		public static Color getBaseColor(eElement e) {
			switch(e) {
			case eElement.Fire:    return new Color(0.49019608f, 0.0000f, 0.0000f); 
			case eElement.Water:   return new Color(0.0000f, 0.3647059f, 0.7019608f); 
			case eElement.Thunder: return new Color(0.7764706f, 0.54901963f, 0.0000f); 
			case eElement.Wind:    return new Color(0.3529412f, 0.8156863f, 0.09411765f); 
			case eElement.Light:   return new Color(0.627451f, 0.627451f, 0.627451f); 
			case eElement.Dark:    return new Color(0.3647059f, 0.0000f, 0.5568628f);
			}
			// none
			return new Color(0.4862745f, 0.37254903f, 0.2784314f); 
		}
		
		/// <summary>
		/// The effect value is padded to three digits, so 7 gives "ic_wpef_007".
		/// </summary>
		public static string getWeaponEffect(eWeaponEffect e) {
			return string.Format("ic_wpef_{0:000}", (int)e);
		}

		/// <summary>
		/// The touch collider and the Container scale together. At LIST_SCALE 0.9, the collider
		/// becomes 99 by 99 and the Container is scaled 0.9 on x and y, with z left at 1.
		/// </summary>
		public override void setThumbScale(float xy) {
			BoxCollider box              = this.Object.GetComponent<BoxCollider>();
			box.size                     = new Vector3(110.0f * xy, 110.0f * xy, 0.0f);

			cMbUIControlIndexer indexer  = this.Object.GetComponent<cMbUIControlIndexer>();
			GameObject pants             = indexer.getGameObject("Container");
			
			pants.transform.localScale   = new Vector3(xy, xy, 1.0f);		
		}

		public override void setButtonMode(eBtnInputMode mode) {
			m_Button.Mode = mode;
		}

		public void RepositionStar() {
			// A hidden grid is only re-enabled here, so its own start-up can lay out the stars
			// later.
			if(m_Rare.gameObject.activeInHierarchy) {
				m_Rare.Reposition();
			} else {
				m_Rare.enabled = true;	// Createされても★が出ていない時にStartでRepositionするためのフラグ
			}
		}

		/// <summary>
		/// The button is reset before hiding, so a press or hold state does not carry over when the
		/// thumb is shown again.
		/// </summary>
		public override void Hide(float delay = 0.0f) {

			m_Button.Reset();

			base.Hide(delay);
		}

		/// <summary>
		/// Always uses the leader sprite, whatever the unit.
		/// </summary>
		public void SetLeader(bool enable) {
			CSTransform.SetSafeActive(m_Leader.gameObject, enable);
			m_Leader.spriteName = "ic_leader";
		}

		/// <summary>
		/// Party slot 0 always gets the leader icon. Other slots get the guest or friend icon for
		/// friend units, and own units in those slots have the icon hidden.
		/// </summary>
		public void SetRole(int party_index) {
			string sprite = null;
			cSamurai se = m_Samurai;
			if(se != null) {
				if(party_index == 0) {
					sprite = "ic_leader";
				} else if(se.Friend == true) {
					if(se.Guest == true) {
						sprite = "ic_guest";
					} else {
						sprite = "ic_friend";
					}
				}
			}
			if(sprite != null) {
				CSTransform.SetSafeActive(m_Leader.gameObject, true);
				m_Leader.spriteName = sprite;
			} else {
				CSTransform.SetSafeActive(m_Leader.gameObject, false);
			}
		}

		/// <summary>
		/// The collider is switched off along with the button, so touches stop reaching the thumb
		/// too.
		/// </summary>
		public override void enableButton(bool flag, bool fade = true) {

			BoxCollider box = this.Object.GetComponent<BoxCollider>();
			if(box != null) {
				box.enabled = flag;
			}

			base.enableButton(flag, fade);
		}

		public void SetStarDisp(bool disp) {
			if(m_Rare != null) {
				CSTransform.SetSafeActive(m_Rare.gameObject, disp);
			}
		}

		/// <summary>
		/// Sends a synthetic release to the button, which ends any hold in progress.
		/// </summary>
		public override void ResetHold() {
			UICamera.Notify(m_Button.gameObject, "OnPress", /*isPressed*/false);
		}

		/// <summary>
		/// Shows the possession label in place of the count and level: white with the count when it
		/// is above 0, red with the not-owned text when it is 0 or below.
		/// </summary>
		public void SetPossession(int count) {
			CSTransform.SetSafeActive(m_InfoText, false);
			CSTransform.SetSafeActive(m_Level.gameObject, false);
			CSTransform.SetSafeActive(m_PossessionText.gameObject, true);

			var hasEnough = (count > 0);
			if(hasEnough) {
				m_PossessionText.color = Color.white;
				m_PossessionText.text = "所持" + count;				
			} else {
				m_PossessionText.color = Color.red;
				m_PossessionText.text = "未所持";
			}
		}

		public void SetSpa(bool flag) {
			CSTransform.SetSafeActive(m_Spa, flag);
		}

		/// <summary>
		/// Both level labels get the gradient only when change_color is set, and plain white
		/// otherwise. Only the number label's text changes.
		/// </summary>
		public void SetLevel(string lv, bool change_color = false) {
			m_Level.applyGradient = change_color;
			m_LevelNum.applyGradient = change_color;

			m_Level.gradientTop = !change_color ? Color.white : Utility.calcHexColorRGBA(0xFFFF00FF);
			m_LevelNum.gradientTop = !change_color ? Color.white : Utility.calcHexColorRGBA(0xFFFF00FF);
			m_Level.gradientBottom = !change_color ? Color.white : Utility.calcHexColorRGBA(0xFF8502FF);
			m_LevelNum.gradientBottom = !change_color ? Color.white : Utility.calcHexColorRGBA(0xFF8502FF);
			m_LevelNum.text = lv;
		}

		public void SetPointBonus(bool isBonusUnit) {
			CSTransform.SetSafeActive(m_BonusSprite, isBonusUnit);
		}
	}
}
