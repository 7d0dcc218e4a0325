/*
 * Shows the first-download screen: it instantiates the UI prefab, preloads one BGM cue sheet, runs
 * the data download when the attached first-DLC component says one is needed, and keeps sprites
 * loaded around the current animation frame. Create must run first. Download waits for the
 * resource manager, this controller's initialization and the component's wake-up before it starts.
 * Execute runs once per frame until Finish is set from outside, then stops the BGM, waits for it
 * to end, releases the cue sheet and sets Finished so callers know teardown is done.
 */
using System;
using System.Collections;

using UnityEngine;

using Samurai.UI;

namespace Samurai.App.Title
{
    public class cPrefabControllerTitleUIFirstDownload : aPrefabController
    {
        private const string BgmName = "BGM_0066";

        private cMbFirstDLC m_FirstDLC;
        private cMbFirstDLCAnimations m_Animations;

        /// <summary>
        /// Stop signal set by callers through Finish; it ends the Execute loop and stops PlayBGM
        /// from starting the music again.
        /// </summary>
        private bool m_Finish;
        public bool Finish
        {
            get
            {
                return m_Finish;
            }
            set
            {
                m_Finish = value;
            }
        }

        /// <summary>
        /// Becomes true only at the very end of Execute, after the cue sheet has been released.
        /// </summary>
        private bool m_Finished;
        public bool Finished
        {
            get
            {
                return m_Finished;
            }
        }

        public cPrefabControllerTitleUIFirstDownload( aSceneController parentScene ) : base( parentScene ) { }

        public IEnumerator Create()
        {
            cAssetBundle ab = ResourceManager.Load( "UI/Title/UIFirstDownload", false );
            while( ab.IsLoading ) yield return null;
            
            ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
            
            // The bundle is unloaded only after the prefab has been instantiated from ab.Object.
            ab.Unload( false );

            yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( BgmName, false ) );
        }

        public void PlayBGM()
        {
            // Starts the music only if none is playing and no finish has been requested, so
            // reaching the loop-back index again does not restart it.
            if( !SoundManager.IsPlayBGM && !m_Finish ) SoundManager.PlayBGM( BgmName, false, string.Empty, string.Empty );
        }

        public IEnumerator Download( Action<int,int,float> dataCheckProgressCallback , Action<long, long, string> downloadProgressCallback )
        {
            while( !ResourceManager.IsInitialize ) yield return null;
            while( !IsInitialize ) yield return null;
            
            while( !m_FirstDLC.IsAwaked ) yield return null;
            // When no download is needed, control goes straight to setting the animation wait
            // flag.
            if( m_FirstDLC.IsNeedDownload )
            {
                cDlcDownloader downloader = cDlcDownloader.Start( cDlcDownloader.eType.DataDownload );
                // The component's data-check step and asset-bundle callback are passed together
                // with the caller's two progress callbacks, and this coroutine waits until the
                // downloader finishes.
                yield return cGameManager.StartCoroutine( downloader.doneForDataDownload(
                    0,
                    null,
                    m_FirstDLC.DataCheckProcess,
                    dataCheckProgressCallback,
                    downloadProgressCallback,
                    m_FirstDLC.assetBundleCallback
                ));
            }

            // Runs after the download or after skipping it, so the animations get the flag in both
            // cases.
            if( m_Animations != null ) m_Animations.SetWaitFlag( true );

            yield return null;
        }

        public IEnumerator Execute()
        {
            // Starts at -1 so that the first index read counts as a change and triggers the first
            // sprite load, unless the index itself is -1.
            int current = -1;

            while( !m_Finish )
            {
                yield return null;

                // Without an animations component the loop only waits for Finish.
                if( m_Animations == null ) continue;

                int no = m_Animations.CurrentIndex;
                // Sprite work happens only when the index moves. The previous frame is unloaded
                // and the next one is loaded unless either is the current frame, which stays
                // loaded. The loop pauses until the next sprite is ready.
                if( current != no )
                {
                    // 一世代前は解除
                    if( m_Animations.Previous != m_Animations.Current ) m_FirstDLC.UnloadSprite( m_Animations.Previous );
                    // 次の世代を読み込む
                    if( m_Animations.Next != m_Animations.Current ) yield return cGameManager.StartCoroutine( m_FirstDLC.LoadSprite( m_Animations.Next ) );

                    current = no;

                    // The BGM starts when the animation reaches its loop-back frame, not when the
                    // screen first appears.
                    if( current == m_Animations.LoopBackIndex )
                    {
                        PlayBGM();
                    }
                }
            }

            // The cue sheet is released only after the last BGM has stopped playing.
            SoundManager.StopBGM();
            while( SoundManager.IsPlayLastBGM ) yield return null;
            SoundManager.ReleaseCueSheet( BgmName );

            m_Finished = true;
        }

        public override void Awake()
        {
            Object.transform.localPosition = Vector3.zero;

            // Download and Execute read these components, so both depend on Awake having run on
            // the instantiated prefab.
            m_FirstDLC = Object.GetComponent<cMbFirstDLC>();
            m_Animations = Object.GetComponent<cMbFirstDLCAnimations>();

            ShowInit();
        }

        public override void Start() { InitializeEnd(); }

        public override void Update()
        {
            if( !IsInitialize ) return;
            if( IsPlaying ) return;
        }
    }
}
