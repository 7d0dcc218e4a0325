/*
 * Shows a weapon's status panel, plus a demo subclass that animates EXP gain and the before/after
 * comparison. Create records the display mode, loads the prefab, creates the effect detail popup
 * and the status sub-prefabs, then applies simple mode. SetStatus fills the panel for one weapon.
 * SetStatusOld stores the earlier weapon, and ShowStatusChange displays the difference between the
 * two. The demo subclass first shows the previous weapon with SetDemoStatus, steps the EXP gauge
 * frame by frame in StartExpAdd (FinishExpAdd skips to the end), and ends with ApplyStatusChange.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIWeaponDetailStatus : aPrefabController
    {
        private const int WeaponStarMax = 7;
        private const int ParameterDispMax = 8;
		/// <summary>
		/// Added to the saved X of TopInfoRoot when catalog mode is turned on.
		/// </summary>
		const float CatalogTopInfoPosXDiff = 210f;
        
        // ---------- Assetとの依存関係あり
        cMbUIControlIndexer m_Indexer;

        private bool m_PressArrow;
        
        private cMbUIControlButton m_Favo;
        private bool m_PressFavo;
        private GameObject m_FavoIcon;
        
        /// <summary>
        /// The weapon last given to SetStatus. Update passes it to the effect popup, and
        /// ShowStatusChange uses it as the new side of the comparison.
        /// </summary>
        protected cWeapon m_Weapon = null;
        /// <summary>
        /// Built by SetStatusOld. It is the old side of the comparison, and ShowStatusChange does
        /// nothing while it is null.
        /// </summary>
        protected cWeapon m_WeaponOld = null;

        // 秘伝表示無効
        protected bool m_IsHideSpecial = false;

        cMbUICommonWeaponStatus m_mbWeaponStatus;        
        
        cMbUICommonStatusParam m_mbWeaponStatusLv;
        cMbUICommonStatusParam m_mbWeaponStatusLv_Catalog;
        GameObject m_DrillEffect;		
		cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup = null;
		GameObject m_DirCatalog;
		GameObject m_DirOther;
		GameObject m_InfoObj;
		GameObject m_LevelObjOther;
		GameObject m_LevelObjCatalog;
		GameObject m_TopInfoRoot;
		/// <summary>
		/// Captured in Awake so SetCatalogMode can restore the position after shifting it.
		/// </summary>
		Vector3 m_TopInfoRootPos;
        GameObject m_PersonalIconRoot = null;

        /// <summary>
        /// Set at the start of Create, before the prefab is instantiated, because Awake reads it to
        /// choose the layout.
        /// </summary>
        DispMode m_Mode = DispMode.Other;

		public enum DispMode
		{
			Catalog,
			Other,
		}
        public cPrefabControllerHomeUIWeaponDetailStatus(aSceneController parentScene) : base(parentScene)
        { }

        /// <summary>
        /// Assigning this reapplies the mode immediately. Create sets the backing field directly
        /// and calls ApplyMode once.
        /// </summary>
        public bool SimpleMode
        {
            get { return m_SimpleMode; }
            set
            {
                m_SimpleMode = value;
                ApplyMode();
            }
        }
        bool m_SimpleMode = false;

        /// <summary>
        /// Write-only. The popup acts on the request in its own Update, and only while it is shown.
        /// </summary>
        public bool CloseRequestEffectPopup
        {
            set
            {
                if( null != m_EffectPopup ) m_EffectPopup.CloseRequest = true;
            }
        }

        public IEnumerator Create( bool Simple = false, DispMode mode = DispMode.Other )
        {
			m_Mode = mode;

            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle bundle = rm.Load( "UI/Home/UIWeaponDetailStatus", false );
            while ( bundle.IsLoading ){ yield return null; }    // ロード終了するまでリソースマネージャに譲る

            rm.InstantiatePrefabUI( bundle.Object, this, eLayer.UI, string.Empty );
            bundle.Unload( false );

            m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup( ParentScene );
            yield return m_EffectPopup.Create( eLayer.UI );
            // The popup's X and Y are zeroed and its Z is kept.
            m_EffectPopup.Object.transform.localPosition = new Vector3( 0, 0, m_EffectPopup.Object.transform.localPosition.z );

            // m_mbWeaponStatus is bound in Awake, so this step depends on the prefab having been
            // instantiated above.
            yield return m_mbWeaponStatus.CreatePrefabs(this, eLayer.UI);

            m_SimpleMode = Simple;
            ApplyMode();
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void OnDestroy()
        {
            // Only the effect popup is destroyed here.
            if ( m_EffectPopup == null )
            {
                return;
            }
            m_EffectPopup.Destroy(true);
            m_EffectPopup = null;
        }

        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Favo = m_Indexer.getComponent<cMbUIControlButton>( "FavoBtn" );
            m_FavoIcon = m_Indexer.getGameObject( "Favo" );
            m_DrillEffect = m_Indexer.getGameObject( "DrillEffect" ); 
			m_DirCatalog		= m_Indexer.getGameObject( "DirCatalog" );
			m_DirOther			= m_Indexer.getGameObject( "DirOther" );
			m_InfoObj			= m_Indexer.getGameObject( "InfoObj" );
			m_LevelObjOther		= m_Indexer.getGameObject( "LevelOther" );
			m_LevelObjCatalog	= m_Indexer.getGameObject( "LevelCatalog" );
			m_TopInfoRoot		= m_Indexer.getGameObject( "TopInfoRoot" );

			m_TopInfoRootPos = m_TopInfoRoot.transform.localPosition;

			m_mbWeaponStatus  = m_Indexer.getComponent<cMbUICommonWeaponStatus>( "mbWeaponStatus" );
			m_mbWeaponStatusLv			= m_Indexer.getComponent<cMbUICommonStatusParam>( "mbStatusParam_Lv" );
            m_mbWeaponStatusLv_Catalog  = m_Indexer.getComponent<cMbUICommonStatusParam>( "mbStatusParam_Lv_Catalog" );
            m_PersonalIconRoot = m_Indexer.getGameObject( "PersonalIconRoot" );
            CSTransform.SetSafeActive( m_PersonalIconRoot, false );

			// Exactly one of the two level objects is active, depending on whether the mode is
			// Catalog.
			CSTransform.SetSafeActive( m_LevelObjOther, m_Mode != DispMode.Catalog );
			CSTransform.SetSafeActive (m_LevelObjCatalog, m_Mode == DispMode.Catalog);

			// InfoObj is moved under the directory for the current mode. Any mode other than
			// Catalog uses DirOther.
			switch ( m_Mode ) 
			{
				case DispMode.Catalog:
					CSTransform.SetParentAndResetTransform( m_InfoObj , m_DirCatalog, true );
				break;
				case DispMode.Other:
				default:
					CSTransform.SetParentAndResetTransform( m_InfoObj , m_DirOther, true );
				break;
			}

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if( IsInitialize == false )
            {
                return;
            }

            if( IsPlaying == true )
            {
                return;
            }

            // Cleared on every active frame, so PressFavo is true only in the frame the button is
            // released.
            m_PressFavo = false;
            if( m_Favo.State == eBtnState.Release )
            {
                m_PressFavo = true;
            }

            // Opens the popup when the status component reports an effect press while the popup is
            // hidden. It uses the weapon stored by SetStatus; with none stored, ShowEffectPopup
            // returns without showing.
            if (m_mbWeaponStatus.PressWeaponEffect == true && m_EffectPopup.IsShow == false)
            {
                m_EffectPopup.SetEffect(m_Weapon);
            }
        }

        public bool PressFavo
        {
            get { return m_PressFavo; }
        }

        public bool PressSpecial
        {
            get { return m_mbWeaponStatus.PressSpecial; }
        }

        public bool PressWeaponEffect
        {
            get { return m_mbWeaponStatus.PressWeaponEffect; }
        }

        public void HideFavobutton()
        {
            CSTransform.SetSafeActive(m_FavoIcon, false);
        }

        public void ShowFavobutton()
        {
            CSTransform.SetSafeActive(m_FavoIcon, true);
        }

        public void ShowPersonalIcon( bool show )
        {
            CSTransform.SetSafeActive( m_PersonalIconRoot, show );
        }

        public void SetStatus( cWeapon weapon, bool isHideFavo = false, bool is_Kunoichi = false, bool enableBtn = true )
        {
            // No old weapon is passed, so no difference is shown. The atlas coroutine is started
            // without waiting for it.
            m_mbWeaponStatus.SetWeapon( weapon, null, m_IsHideSpecial, is_Kunoichi, enableBtn );
            cGameManager.StartCoroutine(LoadAtlas());

            // Any open effect popup is asked to close. The favourite button is hidden when
            // isHideFavo is set but is not re-shown otherwise. The drill-effect marker is cleared
            // until ShowStatusChange runs.
            m_EffectPopup.CloseRequest = true;

            m_Weapon = weapon;

            if( isHideFavo == true)
            {
                HideFavobutton();
            }

            UpdateFavorites( weapon.Favo );

            CSTransform.SetSafeActive( m_DrillEffect, false );
        }

        public IEnumerator LoadAtlas()
        {
            return m_mbWeaponStatus.LoadAtlas();
        }

        public IEnumerator ReleaseAtlas()
        {
            return m_mbWeaponStatus.ReleaseAtlas();
        }

        public void UpdateExpGauge( cWeapon weapon )
        {
            m_mbWeaponStatus.OverwriteExpGauge( weapon );
        }

        public void UpdateFavorites(bool favo)
        {
            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "FavoSprite", sprite =>
            {
                // The favourite sprite is chosen from the flag and also copied into the button's
                // normal sprite. It is hidden in simple mode.
                sprite.spriteName = (favo == false) ? "co_k_unrock" : "co_k_rock";
                m_Favo.button.normalSprite = sprite.spriteName;
                CSTransform.SetSafeActive(sprite.gameObject, !m_SimpleMode);
            });
        }

        public void ApplyMode()
        {
            GameObject favoObj = m_Indexer.getGameObject("Favo");
            // Simple mode only affects the favourite object.
            CSTransform.SetSafeActive( favoObj, !m_SimpleMode );
        }

        public void ShowStatusChange( bool enebaleBtn = true )
        {
            if ( m_WeaponOld == null )
            {
                return;
            }

            cWeapon newWeapon = this.m_Weapon;
            cWeapon oldWeapon = this.m_WeaponOld;

            m_mbWeaponStatus.SetWeapon( newWeapon, oldWeapon, m_IsHideSpecial, false, enebaleBtn );
            m_mbWeaponStatus.ShowDiff();

            // ドリル効果の変更検知表示
            if( newWeapon.Effect != oldWeapon.Effect )
            {
	            CSTransform.SetSafeActive( m_DrillEffect , true);
            }
        }

        public void ClearStatusChange()
        {
            m_mbWeaponStatus.HideDiff();

            // 変更検知表示ドリル効果
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "SkillEffectDiff", text =>
            {
                CSTransform.SetSafeActive(text.gameObject, false);
            });
        }

        public void SetStatusOld( cWeapon wp )
        {
            // Cleared first so that passing null leaves no stale comparison. A non-null weapon is
            // stored as a new cWeapon built from it, not as the reference itself.
            m_WeaponOld = null;
            if ( wp == null )
            {
                return;
            }
            
            m_WeaponOld = new cWeapon( wp );
        }

		/// <summary>
		/// Catalog mode swaps in the catalog level widget and shifts the top info 210 to the right.
		/// Turning it off restores the position saved in Awake.
		/// </summary>
		public void SetCatalogMode( bool is_catalog )
		{
            CSTransform.SetSafeActive(m_mbWeaponStatusLv.gameObject, !is_catalog);
            CSTransform.SetSafeActive(m_mbWeaponStatusLv_Catalog.gameObject, is_catalog);

            if ( is_catalog)
            {
				CSTransform.SetLocalX( m_TopInfoRoot.transform , m_TopInfoRootPos.x + CatalogTopInfoPosXDiff );
                m_mbWeaponStatus.setLevel( m_mbWeaponStatusLv_Catalog );
            }
            else
            {
				m_TopInfoRoot.transform.localPosition = m_TopInfoRootPos;
                m_mbWeaponStatus.setLevel( m_mbWeaponStatusLv );
            }
        }
        /// <summary>
        /// Uses the same level widget swap as catalog mode but leaves the top info position
        /// unchanged.
        /// </summary>
        public void SetKunoichiMode( bool is_kunoichi )
        {
            CSTransform.SetSafeActive( m_mbWeaponStatusLv.gameObject, !is_kunoichi );
            CSTransform.SetSafeActive( m_mbWeaponStatusLv_Catalog.gameObject, is_kunoichi );

            if ( is_kunoichi )
            {
                m_mbWeaponStatus.setLevel( m_mbWeaponStatusLv_Catalog );
            }
            else
            {
                m_mbWeaponStatus.setLevel( m_mbWeaponStatusLv );
            }
        }
    }

    public class cPrefabControllerHomeUIWeaponDetailStatus_Demo : cPrefabControllerHomeUIWeaponDetailStatus
    {
        /// <summary>
        /// Each frame adds maxExp / 12 + 1 EXP, so one full gauge fills in about 12 frames. For
        /// example, a maxExp of 1000 gives 84 per frame, and 12 steps cover 1008.
        /// </summary>
        const int FramePerGauge = 12;
        const string SE_Add = "se316";
        const string SE_Stop = "se316_stop";
        /// <summary>
        /// Set by FinishExpAdd; it makes the next step add all remaining EXP at once.
        /// </summary>
        bool m_DemoSkip = false;
        bool m_DemoPlaying = false;
        /// <summary>
        /// The total of the level-up counts returned by addExp during the last run.
        /// </summary>
        int m_LevelUpCount = 0;
        /// <summary>
        /// Only updated when SetDemoStatus gets a previous weapon; otherwise it keeps its earlier
        /// value.
        /// </summary>
        bool m_EffectChange = false;
        cWeapon m_NewParam = null;
        cWeapon m_PreParam = null;

        public cPrefabControllerHomeUIWeaponDetailStatus_Demo( aSceneController parentScene )
            : base( parentScene )
        {
            m_IsHideSpecial = true;
        }

        public bool IsDemoPlaying
        {
            get { return m_DemoPlaying; }
        }
        public int LevelUpCount
        {
            get { return m_LevelUpCount; }
        }
        public bool EffectChange
        {
            get { return m_EffectChange; }
        }

        public IEnumerator StartExpAdd()
        {
            // Both the new and the previous weapon must have been supplied through SetDemoStatus.
            if ( m_NewParam == null || m_PreParam == null )
            {
                yield break;
            }

            m_DemoPlaying = true;
            m_DemoSkip = false;
            m_LevelUpCount = 0;

            // If the gap is zero or negative, the loop is skipped and only the start and stop
            // sounds play.
            int addExpRemain = m_NewParam.Exp - m_PreParam.Exp;
            SoundManager.PlaySE( SE_Add );
            // The steps are applied to a separate cWeapon built from m_PreParam, not to m_PreParam
            // itself.
            cWeapon currentParam = new cWeapon( m_PreParam );
            while ( addExpRemain > 0 )
            {
                int nowExp = 0;
                int maxExp = 0;
                GameManager.ParamManager.Smith.getNowlevelExp( currentParam, out nowExp, out maxExp );
                // If the current level reports no gauge size, the animation stops early, even with
                // EXP left over.
                if ( maxExp <= 0 )
                {
                    // ゲージ算出ができなければスキップ
                    break;
                }
                int addExpFrame = maxExp / FramePerGauge + 1;
                // On the last chunk, or after a skip request, all remaining EXP is added in one
                // step. For example, 50 remaining with an 84 step adds 50 and ends the loop.
                if ( addExpRemain < addExpFrame || m_DemoSkip )
                {
                    addExpFrame = addExpRemain;
                    addExpRemain = 0;
                }
                else
                {
                    addExpRemain -= addExpFrame;
                }

                int up = currentParam.addExp( addExpFrame );
                UpdateExpGauge( currentParam );
                m_LevelUpCount += up;

                // One step per frame drives the gauge animation.
                yield return null;
            }
            SoundManager.PlaySE( SE_Stop );

            m_DemoPlaying = false;
        }

        public IEnumerator FinishExpAdd()
        {
            // Waits until StartExpAdd reports it has finished. If no demo is running, it returns
            // at once.
            m_DemoSkip = true;
            while ( m_DemoPlaying )
            {
                yield return null;
            }
        }

        public void SetDemoStatus( cWeapon NewParam, cWeapon PreParam )
        {
            m_NewParam = NewParam;
            m_PreParam = PreParam;
            // Show the previous state (the new one when there is none) with the favourite button
            // hidden and the buttons disabled.
            SetStatus( m_PreParam ?? m_NewParam, true, false, false );
            if ( PreParam != null )
            {
                m_EffectChange = NewParam.Effect != PreParam.Effect;
            }
            // The personal icon always follows the new weapon.
            ShowPersonalIcon( NewParam.IsPersonal );
        }
        
        public void ApplyStatusChange()
        {
            // The old weapon is stored before SetStatus runs. SetStatus hides the drill marker,
            // and then ShowStatusChange may turn it back on, with buttons disabled.
            SetStatusOld( m_PreParam );
            SetStatus( m_NewParam, true, false, false );
            ShowStatusChange( false );
        }

    }

}
