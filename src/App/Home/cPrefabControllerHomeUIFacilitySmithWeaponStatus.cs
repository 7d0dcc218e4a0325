/*
 * Shows a weapon's status panel in the smith facility, reusing the shared cMbUICommonWeaponStatus
 * component, and owns an effect detail popup. Create loads the panel prefab, builds the popup
 * under this object, caches the three title objects, and then creates the status component's own
 * prefabs. SetUp is called per weapon with a mode that sets the title, and for two modes a
 * background color or window height. Update opens the effect popup when the status component
 * reports a press. ReleaseThumb and OnDestroy free the atlases and the popup.
 */
namespace Samurai.App.Home {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;
	using Samurai.App.UICommon;

	public class cPrefabControllerHomeUIFacilitySmithWeaponStatus : aPrefabController {

		/// <summary>
		/// Window height used only in EvolutionBase mode.
		/// </summary>
		private static readonly int EvolutionBaseWindowHeight = 460;

		private cMbUIControlIndexer	m_Indexer;
		private cWeapon				m_Weapon;
		private cMbUICommonWeaponStatus m_mbWeaponStatus;
		private eHomeSmithWeaponStatusMode	m_Mode;

		private GameObject m_TitleStrengthBase;
		private GameObject m_TitleEvoBase;
		private GameObject m_TitleEvoResult;


		//Popup
		private cPrefabControllerHomeUIWeaponEffectDetailPopup	m_EffectPopup;

		//===============================================================
		// プロパティ
		//===============================================================
		public bool PressSpecial {
			get { return m_mbWeaponStatus.PressSpecial; }
		}

		public bool PressPersonal {
			get { return m_mbWeaponStatus.PressPersonalSamuraiList; }
		}


		//===============================================================
		// コンストラクタ
		//===============================================================
		public cPrefabControllerHomeUIFacilitySmithWeaponStatus(aSceneController parentScene) : base(parentScene) { }


		//===============================================================
		// プレハブ
		//===============================================================
		public IEnumerator Create() {

			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;


			//===============================================================
			// プレハブ生成
			//===============================================================
			ab = rm.Load("UI/Home/UIFacilitySmithWeaponStatus");
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this);
			ab.Unload(false);

			//===============================================================
			//Popup
			//===============================================================

			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup(this.ParentScene);
			// The popup is fully created before it is reparented under this panel's object.
			yield return cGameManager.StartCoroutine(m_EffectPopup.Create(eLayer.UI));
			CSTransform.SetParent(m_EffectPopup.Object, Object);

			// These lookups need m_Indexer, which Awake assigns once the prefab above has been
			// instantiated.
			m_TitleStrengthBase = m_Indexer.getGameObject("TitleStrengthBase");
			m_TitleEvoBase = m_Indexer.getGameObject("TitleEvoBase");
			m_TitleEvoResult = m_Indexer.getGameObject("TitleEvoResult");

			// m_mbWeaponStatus comes from Awake, so this step also depends on the prefab already
			// being instantiated.
			yield return m_mbWeaponStatus.CreatePrefabs(this, eLayer.UI);
		}

		public override void OnDestroy() {
			// Setting the field to null after Destroy makes a repeated call return early.
			if (m_EffectPopup == null) return;
			m_EffectPopup.Destroy();
			m_EffectPopup = null;
		}


		//===============================================================
		// セットアップ
		//===============================================================
		public void SetUp(eHomeSmithWeaponStatusMode mode, cWeapon wpn, cWeapon tmpwpn = null, List<cWeapon> material = null, bool showTitle = true) {

			m_Mode = mode;

			// m_Weapon is kept for the popups and Update, which always show the weapon from the
			// latest SetUp.
			m_Weapon = wpn;
			m_mbWeaponStatus.SetWeapon(wpn, tmpwpn, true, false, true);	// 一時情報あれば一時情報を表示
			m_mbWeaponStatus.ShowDiff();								// 一時情報と本情報との差分を表示
			// The atlas load is started and not awaited.
			cGameManager.StartCoroutine(m_mbWeaponStatus.LoadAtlas());

			//一時進化結果の場合は、進化ベースの色で表示させる処理を入れる
			if (m_Mode == eHomeSmithWeaponStatusMode.TemporaryEvolResult) {

				cUtility.searchIndexAndSetupComponent<UISprite>(
					m_Indexer,
					"Back",
					delegate (UISprite spr) {
						// Nothing in this class resets this color or the window height below, so
						// they remain on this instance after a later SetUp with another mode.
						spr.color = new Color(1, 0.945098f, 0);
					}
				);
			}

			// 進化ベースレイアウトの場合は裏のウィンドウを大きくする
			if (m_Mode == eHomeSmithWeaponStatusMode.EvolutionBase) {

				cUtility.searchIndexAndSetupComponent<UIWidget>(
					m_Indexer,
					"Window",
					delegate (UIWidget widget) {
						widget.height = EvolutionBaseWindowHeight;
					}
				);
			}

			this.SetWinTitle(m_Mode);
		}

		private void SetWinTitle(eHomeSmithWeaponStatusMode mode) {
			// At most one title is shown: CompositeBase shows the strength title, EvolutionBase
			// the evolution-base title and TemporaryEvolResult the result title. Any other mode
			// hides all three.
			CSTransform.SetSafeActive(m_TitleStrengthBase, mode == eHomeSmithWeaponStatusMode.CompositeBase);
			CSTransform.SetSafeActive(m_TitleEvoBase, mode == eHomeSmithWeaponStatusMode.EvolutionBase);
			CSTransform.SetSafeActive(m_TitleEvoResult, mode == eHomeSmithWeaponStatusMode.TemporaryEvolResult);
		}

		public IEnumerator ReleaseThumb() {
			yield return m_mbWeaponStatus.ReleaseAtlas();
		}


		//===============================================================
		//
		// Awake
		// 
		//===============================================================
		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_mbWeaponStatus = m_Indexer.getComponent<cMbUICommonWeaponStatus>("mbWeaponStatus");
			this.ShowInit();
		}


		//===============================================================
		//
		// Start
		// 
		//===============================================================
		public override void Start() {
			this.InitializeEnd();
		}

		//===============================================================
		//
		// Update
		// 
		//===============================================================
		public override void Update() {
			if( !this.IsInitialize ) {
				return;
			}

			if (IsPlaying) {
				return;
			}

			// The popup opens only when it is not already shown, and it is reset to world origin
			// before being filled with m_Weapon.
			if (m_mbWeaponStatus.PressWeaponEffect == true && m_EffectPopup.IsShow == false) {
				m_EffectPopup.Object.transform.position = Vector3.zero;
				m_EffectPopup.SetEffect(m_Weapon);
			}
		}


		//===============================================================
		//
		// 固有効果詳細ウインドウ生成
		// 
		//===============================================================
		public IEnumerator ExecuteUniquePopup() {
			// Runs on eLayer.UI_Over, while the personal popup below runs on eLayer.UI.
			yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(m_Weapon, ParentScene, eLayer.UI_Over);
		}

		public IEnumerator ExecutePersonalPopup() {
			yield return cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(m_Weapon, ParentScene, eLayer.UI);
		}
	}
}
