/*
 * Drives one thumbnail cell in the training selection and confirmation lists. SetUp binds a
 * samurai and a sort mode, starts the thumbnail load, and fills the element, frame, rank,
 * equipment, favourite and party badges plus the stat text that depends on the sort. Each Update
 * turns the button state into press and long-press flags for the owning screen to poll. It also
 * acts on load or unload requests raised when the cell enters or leaves the view collider. Select
 * and NotSelect track the cell's own selection, and SetButtonEnable keeps training samurai locked
 * and selected ones pressable.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityTrainingCharaSelectItem : aPrefabController
	{
		public cPrefabControllerHomeUIFacilityTrainingCharaSelectItem(aSceneController parentScene)
			: base( parentScene ) { }
		
		/// <summary>
		/// The sort is stored before the apply calls because applySwitchShow picks the displayed
		/// stat from it. A samurai that is already training starts with its button disabled.
		/// </summary>
		public void SetUp(
			cSamurai samurai,
			eTrainingSamuraiSort sort
		) {
			m_Samurai = samurai;
			m_Sort    = sort;
			if (m_Samurai != null) {
				cGameManager.StartCoroutine(LoadIcon());
				
				applyElement();
				applyGrade();
				applyRank();
				applyEquip();
				applyFavo();
				applyParty();
				applySwitchShow();
			}
			
			bool isButtonEnable = true;
			if( m_Samurai.Training != eTraining.None ) {
				isButtonEnable = false;
			}
			SetButtonEnable( isButtonEnable );
		}
		
		/// <summary>
		/// Shows exactly one of the Rare, Text and WeaponType objects for the current sort. Rare
		/// displays the rarity enum plus one, so 0 reads as 1. Cost, Luck and Type each have their
		/// own text or icon, and every other sort, Level included, shows the level.
		/// </summary>
		private void applySwitchShow() {
			if (m_Samurai == null) {
				return;
			}
			switch (m_Sort) {
			case eTrainingSamuraiSort.Rare:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Rare"), true);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Text"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("WeaponType"), false);
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "RareValue", delegate(UILabel text) {
					text.text = string.Format("{0}", (int)m_Samurai.Rare + 1);
				} );
				break;
			case eTrainingSamuraiSort.Cost:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Rare"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Text"), true);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("WeaponType"), false);
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Text", delegate(UILabel text) {
					text.text = string.Format(Text.Get("HomeTrainingThumbnailCost"), m_Samurai.DeckCost );
				} );
				break;
			case eTrainingSamuraiSort.Type:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Rare"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Text"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("WeaponType"), true);
				applyWeaponType();
				break;
			case eTrainingSamuraiSort.Luck:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Rare"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Text"), true);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("WeaponType"), false);
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Text", delegate(UILabel text) {
					text.text = string.Format(Text.Get("HomeTrainingThumbnailLuck"), m_Samurai.Luck );
				} );
				break;
			default:
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Rare"), false);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Text"), true);
				CSTransform.SetSafeActive(m_Indexer.getGameObject("WeaponType"), false);
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Text", delegate(UILabel text) {
					text.text = string.Format(Text.Get("HomeTrainingThumbnailLevel"), m_Samurai.Level );
				} );
				break;
			}
		}
		
		/// <summary>
		/// Searches ten decks for this samurai by reference. A match shows the Party badge, using
		/// s_party1 when the deck index equals the player's current deck number and s_party2
		/// otherwise. The break leaves only the slot loop, so the remaining decks are still
		/// scanned. The badge is hidden only when no deck holds the samurai.
		/// </summary>
		private void applyParty() {
			if (m_Samurai == null) {
				return;
			}
			cPlayer player = GameManager.ParamManager.Player;
			int currentDeckNum = player.DeckNo;
			var decks = new cDeck[10]; // パフォ的にかなり糞.
			bool isParty = false;
			for (int i = 0; i < decks.Length; ++i )
			{
				decks[i] = player.getDeck(i);
			}
			for (int i = 0; i < decks.Length; ++i )
			{
				for (int j = 0; j < cDeck.SamuraiMax; ++j)
				{
					if( m_Samurai == decks[i].getSamurai( j ) )
					{
						isParty = true;
						CSTransform.SetSafeActive( m_Indexer.getGameObject( "Party" ), isParty );
						cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Party",
							delegate(UISprite spr) {
								if (i == currentDeckNum)
									spr.spriteName = "s_party1";
								else
									spr.spriteName = "s_party2";
							}
						);
						break;
					}
				}
			}
			if (isParty == false)
			{
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Party" ), isParty );
			}
		}
		
		private void applyFavo() {
			if (m_Samurai == null) {
				return;
			}
			bool isFavo = m_Samurai.Favo;
			cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Favo",
				delegate(UISprite spr) {
					if (isFavo)
						spr.spriteName = "favorites1";
					else
						spr.spriteName = "favorites0";
				}
			);
		}
		
		/// <summary>
		/// Without a weapon the sprite is left as it was. An equipped weapon gets e_mark, which is
		/// replaced by e_mark_b when the weapon is broken.
		/// </summary>
		private void applyEquip() {
			if (m_Samurai == null) {
				return;
			}
			bool ItemBreak = false;          // アイテムの壊れている
			bool ItemEquip = false;          // アイテム装備
			cWeapon weapon = m_Samurai.getWeapon();
			if( weapon != null ) {
				ItemBreak = weapon.Break;
				ItemEquip = true;
			}
			cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Equip",
				delegate(UISprite spr) {
					if( ItemEquip == true) {
						spr.spriteName = "e_mark";
						if (ItemBreak == true)
						{
							spr.spriteName = "e_mark_b";
						}
					}
				}
			);
		}
		
		/// <summary>
		/// Only types above Shield and up to Grade3 get an icon, named from the two-digit type
		/// value, so a type of 3 becomes Weapon03. Other types leave the sprite untouched.
		/// </summary>
		private void applyWeaponType() {
			if (m_Samurai == null) {
				return;
			}
			eWeaponType type = m_Samurai.WeaponType;
			if( eWeaponType.Shield < type && type <= eWeaponType.Grade3 ) {
				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "WeaponType",
					delegate(UISprite spr) {
						spr.spriteName =  string.Format("Weapon{0:00}", (int)type);
					}
				);
			}
		}
		
		/// <summary>
		/// Rank 0 hides the whole frame. Otherwise frame1 to frame4 all take the sprite for rank
		/// plus one, so rank 2 gives s_thumb_rank03, and each is resized to that sprite's size in
		/// the atlas.
		/// </summary>
		private void applyRank() {
			if (m_Samurai == null) {
				return;
			}
			int rank = m_Samurai.SamuraiPartsLevel;
			
			// ランク無しならば枠表示しない.
			if( rank == 0 ) {
				CSTransform.SetSafeActive( m_Indexer.getGameObject("Frame"), false );
				return;
			}
			
			for( int i = 1; i < 5; ++i ) {
				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "frame"+i,
					delegate(UISprite spr) {
						spr.spriteName = string.Format("s_thumb_rank{0:00}", rank+1);
						UISpriteData data = spr.GetAtlasSprite();
						spr.SetDimensions( data.width, data.height );
					}
				);
			}
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Frame"), true );
		}
		
		/// <summary>
		/// The base sprite and the button's normal sprite both get s_thumb_frame with grade plus
		/// one. For example, grade 0 gives s_thumb_frame01. Setting the button as well stops it
		/// from restoring a different sprite when it returns to its normal state.
		/// </summary>
		private void applyGrade() {
			if (m_Samurai == null) {
				return;
			}
			int grade = m_Samurai.EquipCompCount;
			
			// グレードベース画像.
			cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Base",
				delegate(UISprite spr) {
					spr.spriteName = string.Format("s_thumb_frame{0:00}", grade+1);
				}
			);
			// ボタンもっすかねぇ。
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "Base", 
				delegate(UIButton button) {
					button.normalSprite = string.Format("s_thumb_frame{0:00}", grade+1);
				}
			);
		}
		
		/// <summary>
		/// A samurai with no element has the element object hidden. Any other samurai gets the
		/// chakra animation prefix for its element before the object is shown.
		/// </summary>
		private void applyElement() {
			if (m_Samurai == null) {
				return;
			}
			if (m_Samurai.Element != eElement.Non) {
				cUtility.searchIndexAndSetupComponent<UISpriteAnimation>( m_Indexer, "Element", delegate(UISpriteAnimation anim) {
					anim.namePrefix =  cBattleUIUtility.GetChakraAnimation(m_Samurai.Element);
				} );
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Element"), true);
			} else {
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Element"), false);
			}
		}
		
		//ソートを変更.
		public void SetSort (eTrainingSamuraiSort sort)
		{
			// Only the stat display depends on the sort, so applySwitchShow is the only part
			// rerun.
			m_Sort = sort;
			if (m_Samurai != null) {
				applySwitchShow();
			}

		}
		/// <summary>
		/// Toggles the selection and its marker, and returns the new state along with the bound
		/// samurai so the caller can add it to or remove it from its list.
		/// </summary>
		public bool Select( out cSamurai samurai ) {
			m_Select = !m_Select;
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Select"), m_Select);
			samurai = m_Samurai;
			return m_Select;
		}
		
		/// <summary>
		/// Training always overrides the requested value, and a selected cell stays enabled even
		/// when the caller asks to disable it. The Mask object is shown whenever the button ends up
		/// disabled.
		/// </summary>
		public void SetButtonEnable( bool enable ) {
			if( m_Samurai.Training != eTraining.None ) {
				enable = false;
			} else if( m_Select == true ) {
				enable = true;
			}
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Mask" ), !enable);
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "Base", delegate(UIButton button) {
				button.isEnabled = enable;
			} );
		}
		
		/// <summary>
		/// Clears the selection and its marker without touching the button state; the owning screen
		/// refreshes enablement afterwards through UpdateShow.
		/// </summary>
		public void NotSelect() {
			m_Select = false;
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Select"), false);
		}
		
		
		// サムネイル用画像読み込み.
		private IEnumerator LoadIcon() {
			// A recorded m_ThumbSamurai means the atlas is already loaded, so the coroutine stops.
			// Otherwise it waits for the samurai's thumb atlas, assigns it to the Thumbnail
			// sprite, and records the samurai so releaseIcon knows what to free.
			if (m_ThumbSamurai != null) {
				// ここに入ってきた場合はLoadとUnloadがほぼ同時にされた状態で、
				// LoadのStartCoroutine後の途中でUnloadが走ってしまったということ。
				yield break;
			}
			
			if (m_Samurai != null) {
				yield return cGameManager.StartCoroutine(m_Samurai.loadThumbAtlas());
				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Thumbnail",
					delegate(UISprite spr) {
						spr.atlas		= m_Samurai.getThumbAtlas();
						spr.spriteName	= "thumbnail";
					}
				);
				m_ThumbSamurai	= m_Samurai;
			}
		}
		
		// サムネイル用画像開放.
		public void releaseIcon() {
			// Releases only an atlas that LoadIcon finished loading, then clears the record, so a
			// second call does nothing.
			if (m_ThumbSamurai != null) {
				m_ThumbSamurai.releaseThumbAtlas();
				m_ThumbSamurai	= null;
			}
		}
		
		public bool Press() {
			return m_press;
		}
		
		public bool LongPress() {
			return m_longPress;
		}
		
		// 継承関数
		public override void Awake() {
			// Registers view-collider events so that entering and leaving the view raise load and
			// unload requests. The stored collider is passed here in case ViewCollider was set
			// before Awake.
			m_Indexer		= Object.GetComponent<cMbUIControlIndexer>();

			m_Button		= m_Indexer.getUIController<cMbUIControlButton>("Base");

			// ViewColliderの制御のためのイベントを登録
			m_viewevent				= Object.AddComponent<cMbUIViewColliderEvent>();
			m_viewevent.onEnter		= this.OnEnter;
			m_viewevent.onExit		= this.OnExit;
			m_viewevent.ViewCollider	= m_viewcollider;

			ShowInit();
		}
		public override void Start() {
			InitializeEnd();
		}
		public override void Update() {
			if( IsInitialize == false ) { return; }
			if( IsPlaying ) { return; }
			// Release sets the press flag and Hold sets the long-press flag. Both stay set until
			// the button reports Idle, so the owner may see them over several frames.
			if( m_Button.State == eBtnState.Release ) {
				m_press = true;
			}
			
			if( m_Button.State == eBtnState.Hold ) {
				m_longPress = true;
			}

			if( m_Button.State == eBtnState.Idle ) {
				m_press = false;
				m_longPress = false;
			}

			// A load and an unload request raised in the same frame cancel each other. Only a lone
			// request is acted on, and both flags end every frame cleared.
			if (m_reqLoad == true && m_reqUnload == false) {
				m_reqLoad	= false;
				cGameManager.StartCoroutine(LoadIcon());
			} else if (m_reqUnload == true && m_reqLoad == false) {
				m_reqUnload	= false;
				releaseIcon();
			} else {
				m_reqLoad	= false;
				m_reqUnload	= false;
			}
		}
		
		public void ResetButton() {
			if( m_Button != null ) {
				m_Button.Reset();
			}
		}

		// ゲッター&セッター
		public Collider ViewCollider { set { m_viewcollider = value; if (m_viewevent != null) { m_viewevent.ViewCollider = value; } } }
		
		// イベントで画面内に入った時、ロード要求をあげるようにする
		private void OnEnter() { m_reqLoad		= true; }
		
		// イベントで画面外に出た時、アンロード要求をあげるようにする
		private void OnExit() { m_reqUnload	= true; }
		
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton	m_Button;
		/// <summary>
		/// Set from the button state in Update and read through Press and LongPress.
		/// </summary>
		private bool				m_press;
		private bool				m_longPress;
		private cMbUIViewColliderEvent	m_viewevent;
		private Collider				m_viewcollider;
		private bool					m_reqLoad;					// サムネイル
		private bool					m_reqUnload;				// サムネイル
		/// <summary>
		/// Samurai whose thumb atlas this cell currently holds; null when nothing is loaded.
		/// </summary>
		private cSamurai				m_ThumbSamurai	= null;

		private cSamurai m_Samurai;
		private eTrainingSamuraiSort m_Sort;
		/// <summary>
		/// Toggled by Select and cleared by NotSelect. It also keeps the button enabled in
		/// SetButtonEnable.
		/// </summary>
		private bool m_Select;
	}
}
