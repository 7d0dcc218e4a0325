/*
 * Drives one CriAtomSource on the same GameObject for the sound manager. It keeps a base volume
 * and a fade multiplier and writes their product to the source on every FixedUpdate. It destroys
 * its GameObject once playback ends, stops or errors. Fades are stepped by FixedUpdate with a
 * fixed one-second length, and a finished fade-out destroys the object. Scene-crossing play loads
 * the cue sheet through cSoundManager and measures time in Update, while OnDestroy tells the
 * manager and releases that cue sheet. Awake must run before the other calls, since it fetches the
 * source and the manager.
 */
using UnityEngine;

using Samurai;
using Samurai.App;

namespace Samurai.Sound
{
    //---------------------------------------------------------------
    //
    //	cSoundManager で使用する
    //	CriAtomSourceの制御クラス
    //
    //		2015/09/10
    // 
    //--------------------------------------------------------------
    public class cMbCriAtomSource : aMbReferenceObject
    {
        //  フェードに使用する秒数
        const float m_fadeLength = 1.0f;

        /// <summary>
        /// Count of live instances: raised in Awake and lowered in OnDestroy.
        /// </summary>
        static int
          g_soundCounter = 0;
        /// <summary>
        /// Post-incremented in Awake, so the first instance gets UniqueCounter 0.
        /// </summary>
        static ulong g_UniqueCounter;

        cSoundManager
            m_manager;

        public static int Counter
        {
            get { return g_soundCounter; }
        }

        public ulong UniqueCounter { get; private set; }

        // フェードアウトフラグ
        bool
            m_FadeOut = false;
        // フェードインフラグ
        bool
            m_FadeIn = false;
        // フェードに使用する時間
        float
            m_FadeTime = 0f;

        /// <summary>
        /// デフォルトVolume
        /// </summary>
        float
            m_DefaultVolume = 0f;

        /// <summary>
        /// Volume
        /// </summary>
        float
            m_Volume = 0f;

        // フェードの途中で値を格納 
        float
            m_fade_volume = 1.0f;

        /// <summary>
        /// ミュートステータス
        /// </summary>
        public bool isMute { get; private set; }

        /// <summary>
        /// 破棄ステータス
        /// </summary>
        public virtual bool isDestroy { get; private set; }

        /// <summary>
        /// CriAtomSource
        /// </summary>
        public CriAtomSource source { get; private set; }
        
        /// <summary>
        /// 停止時定義
        /// </summary>
        public eSoundSourceSceneChangeBehaviour SceneChangeBehaviour { get; set; }

        /// <summary>
        /// Must be assigned before acrossScene, which looks up the cue length in its ACB.
        /// </summary>
        public CriAtomCueSheet cueSheet { get; set; }

        bool
            m_Stop = false;

        // シーンを跨ぐ長さ
        long
            m_acrossSceneLength = 0;

        // シーンを跨いだ時間計測
        long
            m_acrossSceneTimer = 0;

        /// <summary>
        /// シーンを跨ぐ再生に使用する時間
        /// </summary>
        /// <param name="length"></param>
        public void acrossScene(long length)
        {
            if (this.cueSheet == null)
            {
                Debug.LogWarning("cueSheet is not found! ");
                return;
            }

            var acb = this.cueSheet.acb;
            {
                CriAtomEx.CueInfo info;
                if (acb.GetCueInfo(source.cueName, out info))
                {
                    // Remaining time in milliseconds, matching the timer in Update: a 5000 ms cue
                    // with length 1000 ends the crossing after 4000 ms. It is recomputed even when
                    // a crossing is already running, but a second call neither resets the timer
                    // nor loads the cue sheet again.
                    m_acrossSceneLength = info.length - length;
                }
                else
                {
                    return;
                }
            }

            if (isAcrossScene)
            {
                return;
            }

            m_acrossSceneTimer = 0;

            // シーンを跨ぐフラグを立てる
            isAcrossScene = true;
            isAcrossSceneEnd = false;

            //  CueSheetのロード
            App.cGameManager.StartCoroutine(this.m_manager.LoadCueSheet(this.source.cueSheet, false));
        }

        /// <summary>
        /// Fades out instead of stopping at once, and the finished fade destroys the object.
        /// </summary>
        public void acrossSceneAbort()
        {
            StopFade();
        }

        public bool isAcrossScene { get; private set; }
        public bool isAcrossSceneEnd { get; private set; }

        /// <summary>
        /// シーン跨ぎのBGM
        /// </summary>
        public bool isAcrossSceneBgm { get; private set; }
        /// <summary>
        /// The flag guards against loading the cue sheet twice; OnDestroy releases the sheet when
        /// this flag or isAcrossScene is set.
        /// </summary>
        public void acrossSceneBgm()
        {
            if (isAcrossSceneBgm)
            {
                return;
            }
            this.isAcrossSceneBgm = true;

            //  CueSheetのロード
            App.cGameManager.StartCoroutine(this.m_manager.LoadCueSheet(this.source.cueSheet, false));
        }

        /// <summary>
        /// Only clears the flag, so OnDestroy no longer releases the cue sheet for this source
        /// unless isAcrossScene is also set.
        /// </summary>
        public void cancelAcrossSceneBgm()
        {
            if (this.isAcrossSceneBgm)
            {
                this.isAcrossSceneBgm = false;
            }
        }

        public bool AutoDestroy { get; set; }

        //---------------------------------------------------------------
        //	Desc:	初期化
        //
        //		作成日	2015/09/10
        //--------------------------------------------------------------
        public override void Awake()
        {
            cMbCriAtomSource.g_soundCounter++;
            // By default the object is destroyed when playback ends and fades on a scene change;
            // callers can override both afterwards.
            this.AutoDestroy = true;
            this.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.AutoFade;
            this.UniqueCounter = g_UniqueCounter++;

            //  コンポーネントの取得
            this.source = base.GetComponent<CriAtomSource>();
            this.m_manager = cSoundManager.GetInstance();
        }

        //  破棄
        public override void OnDestroy()
        {
            // Destroy sets isDestroy before it notifies the manager, so this check keeps
            // DestroyActiveSound from running twice for one source.
            if( isDestroy == false ) {
                this.m_manager.DestroyActiveSound(this);
            }
            this.isDestroy = true;
            // Releases the cue sheet loaded by acrossScene or acrossSceneBgm.
            if (this.isAcrossScene == true || this.isAcrossSceneBgm == true)
            {
                this.m_manager.ReleaseCueSheetImmediate(this.source.cueSheet);
            }

            cMbCriAtomSource.g_soundCounter--;
        }

        //---------------------------------------------------------------
        //	Desc:	初期化
        // 
        //		作成日	2015/09/10
        //--------------------------------------------------------------
        public void Start()
        {
            // The volume set on the source before Start becomes the base and default volume, and
            // the fade multiplier starts at full.
            this.m_Volume = this.source.volume;
            m_DefaultVolume = m_Volume;
            m_fade_volume = 1.0f;

        }

        //---------------------------------------------------------------
        //	Desc:	更新
        // 
        //		作成日2015/09/10
        //--------------------------------------------------------------
        public void Update()
        {
            // A stopped source whose base volume is 0, such as a muted one after StopFade, is
            // removed at once instead of waiting for the fade.
            if (this.source.status == CriAtomSource.Status.PlayEnd
                || this.source.status == CriAtomSource.Status.Stop
                || (this.m_Stop == true && this.m_Volume <= 0)
                )
            {
                if (this.AutoDestroy)
                {
                    // Destroying the GameObject triggers OnDestroy, which reports the sound to the
                    // manager.
                    MonoBehaviour.Destroy(this.gameObject);
                }
            }
            else if (this.source.status == CriAtomSource.Status.Error)
            {
                Debug.LogWarning("error! : " + this.source.status);
                if (this.AutoDestroy)
                {
                    MonoBehaviour.Destroy(this.gameObject);
                }
            }

            if (isAcrossScene == true)
            {
                // Unscaled time keeps counting while Time.timeScale is 0; the cast truncates, so a
                // 16.7 ms frame adds 16.
                m_acrossSceneTimer += (long)(Time.unscaledDeltaTime * 1000);
                if (m_acrossSceneLength <= m_acrossSceneTimer)
                {
                    isAcrossSceneEnd = true;
                }
            }
        }

        //  フェードアウト
        private float VolumeFadeOut(ref float fadetime, ref bool flag, float length, bool destroy)
        {
            // A zero or negative length ends the fade at once with silence.
            if (length <= 0)
            {
                if (destroy) { Destroy(); }
                flag = false;
                return 0;
            }
            // Returns the multiplier before stepping. With a 1-second length and a 0.02 s fixed
            // step it gives 1.0, 0.98 and so on, and after about 50 steps it returns 0 and clears
            // the flag.
            float rate = fadetime / length;
            float result = rate;

            fadetime -= Time.fixedDeltaTime;
            if (fadetime <= 0f)
            {
                if (destroy) { Destroy(); }
                flag = false;
                result = 0f;
                fadetime = 0f;
            }
            return result;
        }

        //  フェードイン
        private float VolumeFadeIn(ref float fadetime, ref bool flag, float length)
        {
            if (length <= 0)
            {
                flag = false;
                return m_Volume;
            }
            // Mirrors the fade-out: it counts up from the current fade time and returns 1.0 once
            // length is reached.
            float rate = fadetime / length;
            float result = rate;
            fadetime += Time.fixedDeltaTime;
            if (fadetime >= length)
            {
                flag = false;
                result = 1.0f;
                fadetime = length;
            }
            return result;
        }

        //---------------------------------------------------------------
        //	Desc:	何フレームかに一回
        // 
        //		作成日2015/09/10
        //--------------------------------------------------------------
        public void FixedUpdate()
        {
            // フェードアウト中?
            if (this.m_FadeOut)
            {
                // Fade-out is checked first, so it wins when both flags are set.
                this.m_fade_volume = this.VolumeFadeOut(ref m_FadeTime, ref m_FadeOut, m_fadeLength, true);
            }
            else if (this.m_FadeIn == true)
            {
                this.m_fade_volume = this.VolumeFadeIn(ref m_FadeTime, ref m_FadeIn, m_fadeLength);
            }
            
            if (this.source != null)
            {
                // The product is written on every step, so a volume set directly on the source is
                // overwritten; change Volume instead.
                this.source.volume = this.m_fade_volume * this.m_Volume;
            }
        }

        //---------------------------------------------------------------
        //	Desc:	ループ停止
        // 
        //		作成日2015/09/10
        //--------------------------------------------------------------
        public void StopLoop()
        {
            if (this.source != null)
            {
                // Lets the current play run to its end, after which Update sees the finished
                // status and destroys the object.
                this.source.loop = false;
            }
        }

        //---------------------------------------------------------------
        //	Desc:	即座に停止
        // 
        //		//	2015/09/10
        //--------------------------------------------------------------
        public void StopImmediate()
        {
            if (this.source != null)
            {
                this.source.Stop();
            }
            this.m_Stop = true;
        }

        //---------------------------------------------------------------
        //	Desc:	フェードアウト開始
        // 
        //		作成日2015/09/10
        //--------------------------------------------------------------
        public void StopFade()
        {
            // Starts a one-second fade-out from full; FixedUpdate steps it and destroys the object
            // at the end.
            this.m_FadeOut = true;
            this.m_FadeTime = m_fadeLength;
            this.m_Stop = true;
        }

        public void StopRevert()
        {
            // Clears only m_Stop, so a fade-out that is already running still ends in Destroy.
            this.m_Stop = false;
        }

        //---------------------------------------------------------------
        //	Desc:	Volume操作関連
        // 
        //		作成日2015/09/10
        //--------------------------------------------------------------
        public void Mute()
        {
            if (this.source != null)
            {
                // Zeroing m_Volume keeps FixedUpdate writing 0, and cancelling a fade-in stops it
                // from lifting the multiplier; nothing happens when source is null.
                this.source.volume = 0f;
                this.m_Volume = 0f;
                this.m_FadeIn = false;
                this.isMute = true;
            }
        }
        public void MuteOff()
        {
            // Restores the default volume and fades in from 0 over m_fadeLength. During a
            // fade-out, resetting m_FadeTime to 0 makes that fade end and destroy the object on
            // the next step.
            this.m_FadeIn = true;
            this.m_FadeTime = 000f;
            this.m_Volume = this.m_DefaultVolume;
            this.isMute = false;

        }

        //---------------------------------------------------------------
        //	Desc:	破棄
        // 
        //		作成日2015/09/10
        //--------------------------------------------------------------
        public void Destroy()
        {
            // Set first so that OnDestroy skips its own DestroyActiveSound call; when source is
            // null, setting the flag is the only effect.
            this.isDestroy = true;
            if (this.source != null)
            {
                this.source.loop = false;
                this.m_manager.DestroyActiveSound(this);
                MonoBehaviour.Destroy(this.gameObject);
            }
        }

        public bool IsPlaying
        {
            // Reads source directly, so it needs Awake to have found a CriAtomSource.
            get { return this.source.status == CriAtomSource.Status.Playing; }
        }

        public bool IsPlayEnd
        {
            get { return this.source.status == CriAtomSource.Status.PlayEnd; }
        }

        public float Volume
        {
            get { return m_Volume; }
            // Sets the default as well, so MuteOff returns to this value.
            set { m_Volume = m_DefaultVolume = value; }
        }
    }
}
