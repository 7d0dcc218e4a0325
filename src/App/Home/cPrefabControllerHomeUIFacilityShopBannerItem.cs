/*
 * Drives one shop banner in a scrollable list. setInformation records an id, enables the button,
 * turns an optional end-time string into a countdown and then loads the banner picture through the
 * scene's resource manager. The countdown runs on a clock seeded from server time and, from
 * Update, rewrites the remaining-time labels only when that clock's minute changes; it blocks taps
 * once the end time passes. Awake must have cached the child widgets before setInformation or
 * EndTime is used.
 */
using System.Collections;
using UnityEngine;

using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
    // バナー
    public class cPrefabControllerHomeUIFacilityShopBannerItem : aPrefabController
    {
        private cMbUIControlButton	m_Button;
		/// <summary>
		/// True only on frames where the button reports Release; Update refreshes it each frame.
		/// </summary>
		private bool				m_Press;
        private UI2DSprite          m_WebImage;       // WEB画像
        private GameObject          m_Root;           // 本体

        private GameObject          m_LastTimeRoot;     // 残りの根元
        private UILabel             m_LastTimeTitle;    // X 残り
        private UILabel             m_LastTimeNumber;   // 数
        private UILabel             m_LastTimeUnit;     // 単位

        /// <summary>
        /// Clock seeded from server time when an end time is set; null means no countdown runs,
        /// including after it has expired.
        /// </summary>
        private cTime               m_CurrentTime;
        private cTime               m_EndTime;
        /// <summary>
        /// Minute last drawn; countTime skips work while the clock's minute equals it, and -1
        /// forces the next call to redraw.
        /// </summary>
        private int                 m_CurrentMinute;

        /// <summary>
        /// True while DownLoadWebImage waits on or applies the image, so callers can poll
        /// DownLoading.
        /// </summary>
        private bool                m_DownLoading;

        private int                 m_ID;

        // コンストラクタ
        public cPrefabControllerHomeUIFacilityShopBannerItem(aSceneController parentScene)
            : base(parentScene)
        {
        }

        public int ShopID{
            get{ return m_ID; }
        }

        public bool Press{
            get{ return m_Press; }
        }

        public bool DownLoading{
            get { return m_DownLoading; }
        }

        /// <summary>
        /// Coroutine that ends only after the image download coroutine ends, whether or not the
        /// image loaded. An empty endTime clears the countdown.
        /// </summary>
        public IEnumerator setInformation(int id, string bannerName, string endTime)
        {
            m_ID = id;

            enable(true);
            EndTime = endTime == string.Empty ? null : new cTime(endTime);
            yield return cGameManager.StartCoroutine(DownLoadWebImage(m_WebImage, bannerName));
        }

        private string getBannerFilename(int id)
        {
            string key = string.Format("eq{0:0000}", id);
            if(Text.Exists(key))
            {
                key = Text.Get(key);
            }

            return key + ".png";
        }

        public cTime EndTime
        {
            get { return m_EndTime; }
            set
            {
                m_EndTime = value;

                // Null hides the remaining-time block and drops the clock, so countTime returns at
                // once.
                if (m_EndTime == null)
                {
                    CSTransform.SetSafeActive(m_LastTimeRoot, false);
                    m_CurrentTime = null;
                }
                else
                {
                    m_CurrentTime = new cTime(GameManager.ParamManager.GameServer.Time);
                    CSTransform.SetSafeActive(m_LastTimeRoot, true);
                    m_LastTimeTitle.text = Text.Get("CommonTimeLeftTitle");
                    // Resetting to -1 makes the countTime call below redraw now instead of at the
                    // next minute change.
                    m_CurrentMinute = -1;

                    countTime();
                }
            }
        }

        /// <summary>
        /// Shows one unit, largest first: 2 days 5 hours shows 2 days, 3 hours 40 minutes shows 3
        /// hours, 12 minutes shows 12 minutes.
        /// </summary>
        private void countTime()
        {
            if (m_CurrentTime == null || m_EndTime == null)
                return;

            m_CurrentTime.update();

            if (m_CurrentTime.Minute == m_CurrentMinute)
                return;

            m_CurrentMinute = m_CurrentTime.Minute;

            System.TimeSpan ts = m_EndTime.Time - m_CurrentTime.Time;

            // Past the end time the labels show the no-time-left text, the clock is cleared so
            // later calls return early, and taps are blocked.
            if (ts.Ticks <= 0)
            {
                m_LastTimeTitle.text = Text.Get("CommonTimeLeftNone");
                m_LastTimeNumber.text = m_LastTimeUnit.text = string.Empty;
                m_CurrentTime = null;
                enable(false);
            }
            else if (ts.Days >= 100)
            {
                // At 100 days or more the block is hidden rather than showing a large count.
                if (m_LastTimeRoot.activeSelf)
                {
                    CSTransform.SetSafeActive(m_LastTimeRoot, false);
                }
            }
            else if (ts.Days > 0)
            {
                // Shown again here because the 100-day branch may have hidden it on an earlier
                // minute.
                if (!m_LastTimeRoot.activeSelf)
                {
                    CSTransform.SetSafeActive(m_LastTimeRoot, true);
                }

                m_LastTimeNumber.text = ts.Days.ToString();
                m_LastTimeUnit.text = Text.Get("CommonTimeLeftDays");
            }
            else if (ts.Hours > 0)
            {
                m_LastTimeNumber.text = ts.Hours.ToString();
                m_LastTimeUnit.text = Text.Get("CommonTimeLeftHours");
            }
            else
            {
                int m = ts.Minutes;

                // Under a minute still shows 1; 30 seconds left gives 1 minute, not 0.
                if (m <= 0)
                    m = 1;

                m_LastTimeNumber.text = m.ToString();
                m_LastTimeUnit.text = Text.Get("CommonTimeLeftMinutes");
            }
        }

        public void enable(bool flag)
        {
            // false keeps the banner visible but sets TapDisable.
            m_Button.Mode = flag ? eBtnInputMode.Enable : eBtnInputMode.TapDisable;
        }
#region 生成破棄関連
        //--------------------------------------------------
        // 生成.
        //--------------------------------------------------
        public override void Awake()
        {
            cMbUIControlIndexer li = Object.GetComponent<cMbUIControlIndexer>();

            m_Root = li.getGameObject("Root");
            m_Button = m_Root.GetComponent<cMbUIControlButton>();

            m_WebImage = li.getGameObject("WebImage").GetComponent<UI2DSprite>();

            m_LastTimeRoot     = li.getGameObject("LastTime");
            m_LastTimeTitle    = li.getGameObject("LastTitle").GetComponent<UILabel>();
            m_LastTimeNumber   = li.getGameObject("LastNumber").GetComponent<UILabel>();
            m_LastTimeUnit     = li.getGameObject("LastUnit").GetComponent<UILabel>();

            ShowInit();
        }
		
		//--------------------------------------------------
		// 初期化.
		//--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }

		//--------------------------------------------------
		// 毎フレーム処理.
		//--------------------------------------------------
        public override void Update()
        {
            // イニシャライズ待ち.
            if (!IsInitialize)
                return;

            // プレイ中.
            if (IsPlaying)
                return;

			m_Press = m_Button.State == eBtnState.Release;

            countTime();
        }
#endregion 生成破棄関連


        public void addTo(UIScrollView view, UIGrid grid)
        {
            // Reparents under the grid, links dragging to the scroll view so swipes on the banner
            // scroll the list, and resets local scale after the move.
            grid.AddChild(Object.transform);
            m_Root.GetComponent<UIDragScrollView>().scrollView = view;
            Object.transform.localScale = Vector3.one;
        }

        // WEB画像読み込み
        private IEnumerator DownLoadWebImage(UI2DSprite sprite, string name)
        {
            m_DownLoading = true;

            // Polled each frame; on success the sprite is assigned, shown and handed to the
            // fade-in manager, and the handle is released in either case.
            cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(name);

            while (webimg.IsLoading)
            {
                yield return null;
            }

            if (webimg.Success)
            {
                sprite.sprite2D = webimg.sprite;
                CSTransform.SetSafeActive(m_WebImage.gameObject, true);
                GameManager.UIWidgetFadeInManager.AddSprite(m_WebImage);
            }

            webimg.Release();

            m_DownLoading = false;
        }
    }
}
