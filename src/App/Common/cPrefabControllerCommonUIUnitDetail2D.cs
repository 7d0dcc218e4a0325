/*
 * Shows a single picture for a samurai, an enemy or a weapon. The picture is made of a standing
 * figure, a figure background and a full-body image, plus name, voice and illustrator labels when
 * a samurai is set. The caller picks the unit with SetSamurai, SetEnemy or SetWeapon and then runs
 * Create. Create loads that unit's atlas, builds a separate background controller for a samurai or
 * enemy, and instantiates the prefab. Awake then runs initObj, which connects the sprites to the
 * atlas and chooses which parts are visible. The Show and Hide methods play in and out tweens on
 * one shared tween component, and OnDestroy removes the background and releases the atlas through
 * the unit's data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {
    /// <summary>
    /// 汎用１枚絵表示.
    /// </summary>
    public class cPrefabControllerCommonUIUnitDetail2D : aPrefabController {
        /// <summary>
        /// Picks which background object initObj turns on: Square shows only BgSquare, Circle shows
        /// only BgCircle, and None shows neither. Create stores the mode before instantiating, so
        /// it is already fixed when Awake runs.
        /// </summary>
        public enum BGMode {
            None,
            Square,
            Circle,
        }

        /// <summary>
        /// 立ち絵のアトラス.
        /// </summary>
        private UIAtlas m_Atlas;
        /// <summary>
        /// サムライデータ
        /// </summary>
        private cSamurai m_Samurai;
        /// <summary>
        /// エネミー
        /// </summary>
        private cEnemy m_Enemy;
        /// <summary>
        /// 武器
        /// </summary>
        private cWeapon m_Weapon;
        /// <summary>
        /// 立ち絵の背景.
        /// </summary>
        private UISprite m_FigBG;
        /// <summary>
        /// 立ち絵.
        /// </summary>
        private UISprite m_Fig2D;
        /// <summary>
        /// 全身絵
        /// </summary>
        private UISprite m_FigFull;
        /// <summary>
        /// The standing-figure part. It stays visible only for a samurai whose feed type is Human.
        /// </summary>
        private GameObject m_Stand;
        /// <summary>
        /// Looked up under the name BGGrowth and switched off on every initObj run.
        /// </summary>
        private GameObject m_BGErase;
        /// <summary>
        /// The full-body part. initObj sets its widget alpha to zero on every run.
        /// </summary>
        private GameObject m_Full;
        /// <summary>
        /// 画像ボタン
        /// </summary>
        private cMbUIControlButton m_Btn;
        /// <summary>
        /// アニメ用
        /// </summary>
        private cMbUIInOutAnimationTween m_InOut;
        /// <summary>
        /// 侍名ラベル
        /// </summary>
        private UILabel m_NameLabel;
        /// <summary>
        /// イラストレーターラベル
        /// </summary>
        private UILabel m_IllustLabel;
        /// <summary>
        /// 声優ラベル
        /// </summary>
        private UILabel m_VoiceLabel;
        /// <summary>
        /// The square and circle backgrounds, switched on or off according to m_BgMode.
        /// </summary>
        private GameObject m_BgSquare;

        private GameObject m_BgCircle;

        /// <summary>
        /// 詳細画面のモード
        /// </summary>
        private Detail.eDetailMode m_mode;

        /// <summary>
        /// 詳細画面で表示する背景のモード
        /// </summary>
        private BGMode m_BgMode;

        /// <summary>
        /// A separate background controller, built only for a samurai or an enemy. When it exists
        /// it takes the atlas in place of m_FigBG, which is then disabled.
        /// </summary>
        private cPrefabControllerCommonUIBackgroundSamurai m_BGSamurai;

        public cPrefabControllerCommonUIUnitDetail2D(aSceneController parentScene, Detail.eDetailMode mode) : base(parentScene) {
            // The mode decides whether initObj treats the picture as a weapon catalog entry.
            m_mode = mode;
        }

        //------------------------------------------------------------
        // 生成と破棄.
        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake() {
            this.initObj();

            // 基本データ表示
            this.ShowInit();
        }

        /// <summary>
        /// Builds the view from the current fields. It runs from Awake and again from
        /// ChangeValiation, so it looks up the components and resets visibility on each run.
        /// </summary>
        private void initObj() {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            // The button sits on the root object itself, not on a named child from the indexer.
            m_Btn = this.Object.GetComponent<cMbUIControlButton>();
            m_InOut = indexer.getComponent<cMbUIInOutAnimationTween>("InOut");

            m_Full = indexer.getGameObject("Full");
            m_FigFull = indexer.getComponent<UISprite>("FigFull");

            m_BGErase = indexer.getGameObject("BGGrowth");
            m_Fig2D = indexer.getComponent<UISprite>("Fig2D");
            m_FigBG = indexer.getComponent<UISprite>("FigBG");
            m_Stand = indexer.getGameObject("Stand");

            m_BgSquare = indexer.getGameObject("BgSquare");
            m_BgCircle = indexer.getGameObject("BgCircle");

            // 背景の表示切り替え
            m_BgSquare.SetSafeActive(this.m_BgMode == BGMode.Square);
            m_BgCircle.SetSafeActive(this.m_BgMode == BGMode.Circle);

            m_BGErase.SetSafeActive(false);

            // Without an atlas, for example when no unit was set before Create, the sprites keep
            // their prefab images.
            if (m_Atlas) {
                m_Fig2D.atlas = m_Atlas;
                m_Fig2D.MakePixelPerfect();
                m_FigFull.atlas = m_Atlas;
                m_FigFull.MakePixelPerfect();
                // For a samurai or an enemy, the atlas goes to the background controller, which is
                // shown at once, and the plain figure background is disabled. For a weapon,
                // m_FigBG uses the atlas itself.
                if (m_BGSamurai != null) {
                    m_BGSamurai.setAtlas(m_Atlas);
                    m_BGSamurai.Show(0);
                    m_FigBG.enabled = false;
                }
                else {
                    m_FigBG.atlas = m_Atlas;
                    m_FigBG.MakePixelPerfect();
                    m_FigBG.enabled = true;
                }

                // Both weapon catalog modes reset the picture's parent to unit scale, hide the
                // figure background and play the figure's in-tween right away, without waiting for
                // a caller.
                if (m_mode == Detail.eDetailMode.StatusCatalogWeapon ||
                        m_mode == Detail.eDetailMode.StatusCatalogKunoichiWeapon) {
                    GameObject picObj = m_Fig2D.gameObject.transform.parent.gameObject;
                    picObj.transform.localScale = Vector3.one;

                    m_FigBG.enabled = false;
                    ShowFig2D();
                }
            }

            // When no samurai is set, as for an enemy or a weapon, the standing part is hidden as
            // well.
            if (m_Samurai == null || m_Samurai.Data.FeedType != eFeedType.Human) {
                m_Stand.SetSafeActive(false);
            }

            m_Full.GetComponent<UIWidget>().alpha = 0f;

            m_NameLabel = indexer.getComponent<UILabel>("Name");
            m_IllustLabel = indexer.getComponent<UILabel>("Illust");
            m_VoiceLabel = indexer.getComponent<UILabel>("Voice");
            // Labels are written only for a samurai. For an enemy or a weapon they keep their
            // existing text, including text left from an earlier initObj run.
            if (m_Samurai != null) {
                m_NameLabel.text = m_Samurai.Name;
                m_VoiceLabel.text = m_Samurai.Data.VoiceActor;
                m_IllustLabel.text = m_Samurai.Data.Illustrator;
            }
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void Start() {
            // 初期化完了通知.
            this.InitializeEnd();
        }

        /// <summary>
        /// Update.
        /// </summary>
        public override void Update() {
            //----------------------------------------------------------
            // 初期化終了待ち.
            if (this.IsInitialize == false) {
                return;
            }

            // ダイアログ遷移中は抜ける.
            if (this.IsPlaying == true) {
                return;
            }
        }

        /// <summary>
        /// このインスタンスの作成
        /// </summary>
        public System.Collections.IEnumerator Create(BGMode mode = BGMode.Square) {
            m_BgMode = mode;

            //----------------------------------------------------------
            // AssetBundleの登録.
            cResourceManager rm = this.ParentScene.ResourceManager;

            cAssetBundle bgsamuraiAB = null;
            cAssetBundle instanceAB = null;

            // 立ち絵のアトラス取得用.
            bool bgsamurai = false;

            // The priority is enemy, then samurai, then weapon: if both an enemy and a samurai are
            // set, only the enemy's atlas is loaded. For example, calling only SetWeapon leaves
            // bgsamurai false and m_BGSamurai null.
            m_Atlas = null;
            if (m_Enemy != null) {
                // 立ち絵.
                yield return cGameManager.StartCoroutine(m_Enemy.Data.loadAtlas());
                this.m_Atlas = m_Enemy.Data.getAtlas();
                bgsamurai = true;
            }
            else if (m_Samurai != null) {
                // 立ち絵.
                yield return cGameManager.StartCoroutine(m_Samurai.Data.loadAtlas());
                this.m_Atlas = m_Samurai.Data.getAtlas();
                bgsamurai = true;
            }
            else if (m_Weapon != null) {
                // 武器立ち絵.
                yield return cGameManager.StartCoroutine(m_Weapon.Data.loadAtlas());
                this.m_Atlas = m_Weapon.Data.getAtlas();
            }

            // The background prefab is instantiated before the main prefab, so m_BGSamurai already
            // exists when initObj hands it the atlas.
            if (bgsamurai) {
                //きのこ花火背景作成
                m_BGSamurai = new cPrefabControllerCommonUIBackgroundSamurai(ParentScene);
                bgsamuraiAB = rm.Load("UI/Common/UIBackgroundSamurai");

                while (bgsamuraiAB.IsLoading) {
                    yield return null;
                }
                rm.InstantiatePrefabUI(bgsamuraiAB.Object, m_BGSamurai, eLayer.UI);

                // 生成したらもうAssetBundleはアンロードしていい.
                bgsamuraiAB.Unload(false);
            }
            else {
                m_BGSamurai = null;
            }
            
            //----------------------------------------------------------
            // インスタンスの生成
             instanceAB = rm.Load("UI/Common/UIUnitDetail2D");
            
            // Yields at least one frame before checking the main bundle.
            yield return null;
            while (instanceAB.IsLoading) {
                yield return null;
            }
            rm.InstantiatePrefabUI(instanceAB.Object, this, eLayer.UI);

            // 生成したらもうAssetBundleはアンロードしていい.
            instanceAB.Unload(false);
        }

        /// <summary>
        /// Swaps in another weapon on the existing prefab. ReleaseAtlas clears every unit reference
        /// only when an atlas was loaded, and in that case the weapon branch below is taken. If no
        /// atlas was loaded, a samurai or enemy set earlier is kept and still takes priority over
        /// the new weapon. initObj then applies the new atlas to the existing sprites.
        /// </summary>
        public System.Collections.IEnumerator ChangeValiation(cWeapon weapon) {
            ReleaseAtlas();

            SetWeapon(weapon);
            if (m_Enemy != null) {
                // 立ち絵.
                yield return cGameManager.StartCoroutine(m_Enemy.Data.loadAtlas());
                this.m_Atlas = m_Enemy.Data.getAtlas();
            }
            else if (m_Samurai != null) {
                // 立ち絵.
                yield return cGameManager.StartCoroutine(m_Samurai.Data.loadAtlas());
                this.m_Atlas = m_Samurai.Data.getAtlas();
            }
            else if (m_Weapon != null) {
                // 武器立ち絵.
                yield return cGameManager.StartCoroutine(m_Weapon.Data.loadAtlas());
                this.m_Atlas = m_Weapon.Data.getAtlas();
            }
            
            this.initObj();
        }

        /// <summary>
        /// Only the name label changes; the atlas and the other labels stay as they were.
        /// m_NameLabel must already have been assigned by Awake.
        /// </summary>
        public void ChangeValiation(cSamurai samurai) {
            m_NameLabel.text = samurai.Name;
        }

        public override void OnDestroy() {
            // The background controller was instantiated as its own object in Create, so its
            // object is destroyed here directly.
            if(m_BGSamurai != null) {
                GameObject.Destroy(m_BGSamurai.Object);
                m_BGSamurai = null;
            }

            this.ReleaseAtlas();
        }

        /// <summary>
        /// Releases through whichever unit data is set, then clears the unit references and
        /// m_Atlas, so a second call releases nothing. When no atlas is loaded, nothing is released
        /// and the unit references stay.
        /// </summary>
        private void ReleaseAtlas() {
            // アトラスの参照を解除する.
            // 解除はテクスチャではなく武器やサムライなどのデータ値から行う.
            // GBからはテクスチャは削除されないため.
            if (this.m_Atlas) {
                if (this.m_Samurai != null) {
                    this.m_Samurai.Data.releaseAtlas();
                    this.m_Samurai = null;
                }

                if (this.m_Enemy != null) {
                    this.m_Enemy.Data.releaseAtlas();
                    this.m_Enemy = null;
                }

                if (this.m_Weapon != null) {
                    this.m_Weapon.Data.releaseAtlas();
                    this.m_Weapon = null;
                }

                this.m_Atlas = null;
            }
        }

        /// <summary>
        /// 武器立ち絵のイン.
        /// </summary>
        public void ShowFig2D() {
            // Each Show and Hide method returns quietly when the prefab has no InOut tween. Each
            // one passes its own id to that one shared tween.
            if (this.m_InOut == null) {
                return;
            }
            // アニメを終端まで再生させる.
            this.m_InOut.Play(301, null, false, true);
        }
        /// <summary>
        /// 武器立ち絵のアウト.
        /// </summary>
        public void HideFig2D() {
            if (this.m_InOut == null) {
                return;
            }
            // アニメを終端まで再生させる.
            this.m_InOut.Play(302, null, false, true);
        }
        /// <summary>
        /// 立ち絵背景のイン.
        /// </summary>
        public void ShowFigBG() {
            // The background controller is shown even when there is no tween, because its check
            // comes before the tween check.
            if (m_BGSamurai != null) {
                m_BGSamurai.Show(0);
            }
            if (this.m_InOut == null) {
                return;
            }
            // アニメを終端まで再生させる.
            this.m_InOut.Play(201, null, false, true);
        }
        /// <summary>
        /// 立ち絵背景のアウト.
        /// </summary>
        public void HideFigBG() {
            if (m_BGSamurai != null) {
                m_BGSamurai.Hide(0);
            }
            if (this.m_InOut == null) {
                return;
            }
            // アニメを終端まで再生させる.
            this.m_InOut.Play(202, null, false, true);
        }
        /// <summary>
        /// 全身絵のイン.
        /// </summary>
        public void ShowFigFull() {
            if (this.m_InOut == null) {
                return;
            }
            // アニメを終端まで再生させる.
            this.m_InOut.Play(401, null, false, true);
        }
        /// <summary>
        /// 全身絵のアウト.
        /// </summary>
        public void HideFigFull() {
            if (this.m_InOut == null) {
                return;
            }
            // アニメを終端まで再生させる.
            this.m_InOut.Play(402, null, false, true);
        }

        /// <summary>
        /// 立ち絵
        /// </summary>
        public cMbUIControlButton FigBtn {
            get {
                // m_Btn stays null until Awake has run, or when the root has no button.
                if (this.m_Btn == null) {
                    return null;
                }
                return this.m_Btn;
            }
        }

        /// <summary>
        /// 立ち絵のアニメが再生中かどうか
        /// </summary>
        public bool IsInOutPlaying {
            get {
                // Without a tween nothing can be playing, so callers waiting on this value are not
                // held up.
                if (this.m_InOut == null) {
                    return false;
                }
                return this.m_InOut.IsPlaying;
            }
        }

        /// <summary>
        /// アトラス用にサムライデータ設定.
        /// </summary>
        /// <param name="sam">Sam.</param>
        public void SetSamurai(cSamurai sam) {
            // These setters only record the unit. They take effect at the next Create, or, for a
            // weapon, through ChangeValiation.
            m_Samurai = sam;
        }
        /// <summary>
        /// アトラス用に敵データ設定.
        /// </summary>
        /// <param name="enem">Enem.</param>
        public void SetEnemy(cEnemy enem) {
            m_Enemy = enem;
        }
        /// <summary>
        /// アトラス用に武器データ設定.
        /// </summary>
        public void SetWeapon(cWeapon weap) {
            m_Weapon = weap;
        }
    }
}
