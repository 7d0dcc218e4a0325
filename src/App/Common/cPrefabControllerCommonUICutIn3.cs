/*
 * Plays a battle cut-in that shows a character figure with a text label and closes on a tap or
 * when a line animation finishes. One of three Create overloads loads the prefab. The kunoichi and
 * samurai overloads first store the character and load its atlas, which Awake then uses to dress
 * both figure sprites. Show replays the tween and clears the finished flag, and IsFinished turns
 * true once the tap or the tween callback hides the cut-in. OnDestroy detaches the figures from
 * the atlas and releases it.
 */
using System.Collections;
using Samurai.UI;
using Samurai.App.Battle;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// バトルカットイン.
    /// </summary>
    public class cPrefabControllerCommonUICutIn3 : aPrefabController
    {
        /// <summary>
        /// Number of figure sprites: the figure and its shadow, both set to the same sprite.
        /// </summary>
        private const int FigureMax = 2;

        private cKunoichi m_Kunoichi;
        private cSamurai m_Samurai;

        private bool m_Finished;

        private cMbUIControlButton m_Button;
        private UISprite[] m_Figure = new UISprite[FigureMax];
        private UILabel m_Label;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUICutIn3(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// 作成.
        /// </summary>
        /// <returns>コルーチン.</returns>
        public IEnumerator Create()
        {
            // Loads the cut-in without a character, so Awake leaves the figures as the prefab
            // defines them.
            var rm = this.ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UICutIn3");
            while (ab.IsLoading == true) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();
        }

        /// <summary>
        /// 作成.
        /// </summary>
        /// <param name="chr">キャラクター.</param>
        /// <returns>コルーチン.</returns>
        public IEnumerator Create(cKunoichi chr)
        {
            // Stored before instantiation because Awake reads it to choose the atlas.
            this.m_Kunoichi = chr;

            // The kunoichi atlas is loaded in WithEvent skin mode; the samurai overload calls
            // loadAtlas with no arguments.
            yield return cGameManager.StartCoroutine(chr.loadAtlas(eKunoichiSkinMode.WithEvent));

            var rm = this.ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UICutIn3");
            while (ab.IsLoading == true) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();
        }

        /// <summary>
        /// 作成.
        /// </summary>
        /// <param name="chr">キャラクター.</param>
        /// <returns>コルーチン.</returns>
        public IEnumerator Create(cSamurai chr)
        {
            this.m_Samurai = chr;

            yield return cGameManager.StartCoroutine(chr.loadAtlas());

            var rm = this.ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UICutIn3");
            while (ab.IsLoading == true) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public override void OnDestroy()
        {
            // For whichever character was given, the sprites' atlas references are cleared before
            // the atlas is released.
            if (this.m_Kunoichi != null)
            {
                for (int i = 0; i < FigureMax; ++i)
                {
                    this.m_Figure[i].atlas = null;
                }

                this.m_Kunoichi.releaseAtlas();
                this.m_Kunoichi = null;
            }
            if (this.m_Samurai != null)
            {
                for (int i = 0; i < FigureMax; ++i)
                {
                    this.m_Figure[i].atlas = null;
                }
                
                this.m_Samurai.releaseAtlas();
                this.m_Samurai = null;
            }
        }

        /// <summary>
        /// 表示.
        /// </summary>
        /// <param name="delay">遅延.</param>
        public override void Show(float delay = 0f)
        {
            // The play tween is enabled only for this Play call and is kept disabled otherwise, as
            // Awake leaves it, so Show is what plays it.
            var uitw = this.Object.GetComponent<UIPlayTween>();

            uitw.enabled = true;
            uitw.Play(true);
            uitw.enabled = false;

            base.Show(delay);


            this.ParentScene.SoundManager.PlaySE( "se005" );

            // Cleared after base.Show, so IsFinished turns false again for each showing.
            m_Finished = false;
        }

        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            // Update checks this for null before reading its state.
            this.m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(this.Object);

            this.m_Label = this.SearchObjectFromName("Label").GetComponent<UILabel>();

            this.m_Figure[0] = this.SearchObjectFromName("Figure1").GetComponent<UISprite>();
            this.m_Figure[1] = this.SearchObjectFromName("Figure2-shadow").GetComponent<UISprite>();

            // Both figures use the cutin2 sprite, sized from the character's atlas. With neither
            // character set, the figures keep the prefab's settings.
            var spriteName = "cutin2";
            if (this.m_Kunoichi != null)
            {
                var size = this.m_Kunoichi.getAtlasSize(spriteName);
                for (int i = 0; i < FigureMax; ++i)
                {
                    this.m_Figure[i].atlas = this.m_Kunoichi.getAtlas();
                    this.m_Figure[i].keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    this.m_Figure[i].spriteName = spriteName;
                    this.m_Figure[i].width = (int)size.x;
                    this.m_Figure[i].height = (int)size.y;
                }
            }
            else if (this.m_Samurai != null)
            {
                var size = this.m_Samurai.getAtlasSize(spriteName);
                for (int i = 0; i < FigureMax; ++i)
                {
                    this.m_Figure[i].atlas = this.m_Samurai.getAtlas();
                    this.m_Figure[i].keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    this.m_Figure[i].spriteName = spriteName;
                    this.m_Figure[i].width = (int)size.x;
                    this.m_Figure[i].height = (int)size.y;
                }
            }

            var o = this.SearchObjectFromName("root-battle_line_02");
            TweenAlpha ta = o.GetComponent<TweenAlpha>();
            // When the line's alpha tween finishes, TweenCallback ends the cut-in just as a tap
            // does.
            ta.AddOnFinished(TweenCallback);

            this.Object.GetComponent<UIPlayTween>().enabled = false;

            this.ShowInit();
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Update.
        /// </summary>
        public override void Update()
        {
            // Taps count only after initialization and while nothing is playing; m_Finished stops
            // a second tap from hiding again.
            if (this.IsInitialize == false) return;
            if (this.IsPlaying == true) return;


            // タップで処理終了.
            if (m_Finished == false && this.m_Button != null && this.m_Button.State == eBtnState.Release)
            {
                m_Finished = true;

                this.Hide(0f);
            }
        }

        /// <summary>
        /// Tween-finished handler. It sets the finished flag and hides without delay, even if a tap
        /// already did.
        /// </summary>
        private void TweenCallback()
        {
            m_Finished = true;
            this.Hide(0f);
        }

        public bool IsFinished
        {
            get { return m_Finished; }
        }

        /// <summary>
        /// Call after Create, since the label is found in Awake.
        /// </summary>
        public void SetText(string text)
        {
            this.m_Label.text = text;
        }
    }
}
