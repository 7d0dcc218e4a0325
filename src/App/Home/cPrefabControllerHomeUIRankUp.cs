/*
 * Plays the rank-up presentation for a samurai. ExecRankUp is the entry point: it creates the
 * view, plays a sound, runs Execute, plays a second sound and destroys the view. Create loads the
 * samurai's atlas and the prefab. Execute waits for initialisation, loads the cue sheet, sets up
 * the sprites, shows the view and plays a voice line. It then waits for a fresh tap or back before
 * stopping the voice, hiding the view and releasing the cue sheet. ReleaseObj frees the atlases,
 * and OnDestroy and Create cooperate through m_Destroy.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.Sound;
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUIRankUp : aPrefabController
    {
        private cSamurai m_Samurai;
        /// <summary>
        /// OnDestroy sets this flag, and Create checks it after its last yield. This way an atlas
        /// acquired while Create was still loading is released even if destruction happened first.
        /// </summary>
        private bool m_Destroy;
        private UISprite m_Before;
        private UISprite m_After;
        private UISprite m_FigBlur;
        private UISprite m_Fig;
        private UISprite m_FigBlack;
        private UISprite m_FigYellow;
        private cUIAtlas m_EffShdAtlas;

        public cPrefabControllerHomeUIRankUp(aSceneController parentScene) : base(parentScene)
        {
        }

        public IEnumerator Create(cSamurai sam)
        {
            this.m_Destroy = false;
            // The samurai atlas is loaded before the prefab; m_Samurai is stored only after both
            // loads.
            yield return cGameManager.StartCoroutine(sam.loadAtlas(false));
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle ab = resourceManager.Load("UI/Home/UIRankUp", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);
            this.m_Samurai = sam;
            if (this.m_Destroy)
            {
                this.ReleaseObj();
            }
        }

        public IEnumerator Execute()
        {
            // This waits until Start has called InitializeEnd.
            while (!this.IsInitialize)
            {
                yield return null;
            }
            string cuesheet = this.m_Samurai.Data.CueSheetName;
            yield return cGameManager.StartCoroutine(base.ParentScene.SoundManager.LoadCueSheet(cuesheet, false));
            // The sprites are set up after the cue sheet load and before Show, so the figure and
            // numbers are in place when the view appears.
            this.InitObj();
            this.Show(0f);
            while (!base.IsShow)
            {
                yield return null;
            }
            cMbCriAtomSource voice = base.ParentScene.SoundManager.PlayVoice(cuesheet, "samurai_kyara_0012", false, string.Empty, string.Empty);
            if (voice != null)
            {
                // Turning off AutoDestroy keeps the voice object alive so it can be faded out
                // later, and AutoDestroy is turned back on after StopFade.
                voice.AutoDestroy = false;
            }
            cTapChecker TapChecker = new cTapChecker();
            // The first loop waits for any touch to end, so a finger still down when the screen
            // appears does not count as the closing tap.
            while (true)
            {
                TapChecker.Update();
                if (!TapChecker.Touch)
                {
                    break;
                }
                yield return null;
            }
            while (true)
            {
                TapChecker.Update();
                if (TapChecker.Tap || base.BackButton)
                {
                    break;
                }
                yield return null;
            }
            TapChecker = null;
            if (voice != null)
            {
                voice.StopFade();
                voice.AutoDestroy = true;
                voice = null;
            }
            this.Hide(0f);
            // The cue sheet is released only after the voice has stopped and the hide has started.
            base.ParentScene.SoundManager.ReleaseCueSheetImmediate(cuesheet);
        }

        public static IEnumerator ExecRankUp(aSceneController parent, cSamurai sam)
        {
            cPrefabControllerHomeUIRankUp rankup = new cPrefabControllerHomeUIRankUp(parent);
            yield return cGameManager.StartCoroutine(rankup.Create(sam));
            parent.SoundManager.PlaySE("se393", false, string.Empty, string.Empty);
            yield return cGameManager.StartCoroutine(rankup.Execute());
            parent.SoundManager.PlaySE("se003", false, string.Empty, string.Empty);
            rankup.Destroy(true);
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Before = indexer.getComponent<UISprite>("RankBefore");
            this.m_After = indexer.getComponent<UISprite>("RankAfter");
            this.m_FigBlur = indexer.getComponent<UISprite>("CharaBlur");
            this.m_Fig = indexer.getComponent<UISprite>("Chara");
            this.m_FigBlack = indexer.getComponent<UISprite>("CharaBlack");
            this.m_FigYellow = indexer.getComponent<UISprite>("CharaYellow");
            base.ShowInit();
        }

        private void InitObj()
        {
            // If getAtlas returns null, the sprites keep their prefab atlases and no silhouette
            // atlas is created; the numbers are still set.
            UIAtlas atlas = this.m_Samurai.getAtlas();
            if (atlas != null)
            {
                this.m_Fig.atlas = atlas;
                this.m_FigBlack.atlas = atlas;
                // This controller owns the silhouette atlas, which feeds the blur and yellow
                // figures, and ReleaseObj releases it.
                this.m_EffShdAtlas = cUIAtlas.CreateSilhouette(this.m_Samurai.Data.AtlasAsset);
                this.m_FigBlur.atlas = this.m_EffShdAtlas.UIAtlas;
                this.m_FigYellow.atlas = this.m_EffShdAtlas.UIAtlas;
            }
            this.SetNumber();
        }

        public override void OnDestroy()
        {
            this.m_Destroy = true;
            this.ReleaseObj();
        }

        /// <summary>
        /// Each field is checked and then nulled, so a second call (for example from Create after
        /// OnDestroy) releases nothing twice.
        /// </summary>
        private void ReleaseObj()
        {
            if (this.m_Samurai != null)
            {
                this.m_Samurai.releaseAtlas();
                this.m_Samurai = null;
            }
            if (this.m_EffShdAtlas != null)
            {
                this.m_EffShdAtlas.Release();
                this.m_EffShdAtlas = null;
            }
        }

        private void SetNumber()
        {
            int samuraiPartsLevel = this.m_Samurai.SamuraiPartsLevel;
            // The before-rank sprite uses one level lower than the current level: level 3 gives
            // after "no_pp3" and before "no_p2".
            int previousLevel = samuraiPartsLevel - 1;
            this.m_After.spriteName = "no_pp" + samuraiPartsLevel;
            this.m_Before.spriteName = "no_p" + previousLevel;
            this.m_After.MakePixelPerfect();
            this.m_Before.MakePixelPerfect();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !base.IsPlaying)
            {
            }
        }
    }
}
