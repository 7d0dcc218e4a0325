/*
 * Shows one present entry in a virtual grid of gifts. The grid item drives it through the three
 * callbacks wired in initialize: each picks an entry from the shared list by index and either
 * fills the cell or hides it. SetParam writes the title, reward text, date and received state at
 * once, switching between a normal layout and a choosable-gacha layout by the entry's CanChoose
 * flag. Thumbnail work is deferred, because SetParam and OnClear only raise request flags and
 * Update acts on them each frame once the thumbnail controller is not busy. Until
 * SetThumbController is called, Update does nothing and no thumbnail appears.
 */
namespace Samurai.App.Home {
    using UnityEngine;
    using System.Collections;
    using Samurai.App.Common;
    
    public class cMbHomeUIGiftItem : aMb {
        [SerializeField]
        GameObject m_ThumbParent ;
        [SerializeField]
        cMbUIVirtualGridItem m_GridItem ;
        [SerializeField]
        Samurai.UI.cMbUIControlButton m_Button ;
        [SerializeField]
        GameObject m_LoadingFilter ;
        [SerializeField]
        GameObject m_ReceivedFilter ;
        [SerializeField]
        UILabel m_Title ;
        [SerializeField]
        UILabel m_MainText ;
        [SerializeField]
        UILabel m_Day ;
        [SerializeField]
        UILabel m_Time ;
        [SerializeField]
        private GameObject m_MainTextObj ;
        [SerializeField]
        private GameObject m_DateObj ;
        [SerializeField]
        private GameObject m_SelectGachaTextObj ;
        [SerializeField]
        private GameObject m_SelectGachaDateObj ;
        [SerializeField]
        UILabel m_SelectGachaTitle ;
        [SerializeField]
        UILabel m_SelectGachaText ;
        [SerializeField]
        UILabel m_SelectGachaDay ;
        [SerializeField]
        UILabel m_SelectGachaTime ;
        [SerializeField]
        private GameObject m_SelectGachaButtonObj ;
        [SerializeField]
        private BoxCollider m_SelectGachaButtonCollider ;
        [SerializeField]
        Samurai.UI.cMbUIControlButton m_SelectGachaButton ;

        /// <summary>
        /// Set from outside by SetThumbController; every thumbnail step in OnClear and Update is
        /// skipped while this is null.
        /// </summary>
        cPrefabControllerCommonItemThumb m_ThumbController = null ;
        cPresentItem m_Present = null ;
        /// <summary>
        /// Raised by SetParam and lowered by Update only once requestLoad(true) returns true, so a
        /// refused load is retried on later frames.
        /// </summary>
        bool m_RqThumbUpdate = false ;
        /// <summary>
        /// Raised by OnClear, which also drops any pending update; Update lowers it after handling
        /// the clear once.
        /// </summary>
        bool m_RqThumbClear = false ;

        public Samurai.UI.cMbUIControlButton Button { get { return m_Button ; } }
        public Samurai.UI.cMbUIControlButton SelectGachaButton { get { return m_SelectGachaButton ; } }

        public cMbUIVirtualGridItem GridItem { get { return m_GridItem ; } }

        /// <summary>
        /// Reads straight through m_GridItem, so it needs the serialized grid item to be assigned.
        /// </summary>
        public int ParamIndex { get { return m_GridItem.ParamIndex ; } }

        public class cParam {
            public bool Selectable = false ;
        }

        public void SetSummonButtonCollider(bool enable)
        {
            m_SelectGachaButtonCollider.enabled = enable;
        }

        public override void Awake()
        {
            initialize() ;
        }

		/// <summary>
		/// Reparents the thumbnail under m_ThumbParent with zero local offset and unit scale so it
		/// fits the cell, then hides it at once until Update loads an item.
		/// </summary>
		public void SetThumbController(cPrefabControllerCommonItemThumb item) {
			m_ThumbController = item ;
            CSTransform.SetParent(m_ThumbController.Object, m_ThumbParent) ;
            m_ThumbController.Object.transform.localPosition = Vector3.zero ;
            m_ThumbController.Object.transform.localScale = Vector3.one ;
            m_ThumbController.Hide(0.0f) ;
			}

		/// <summary>
		/// Fills every text and filter for the entry right away, while the thumbnail only gets a
		/// request flag for Update to handle. A choosable entry shows the Flavor of its converted
		/// item as reward text instead of its Comment.
		/// </summary>
		public void SetParam(cPresentItem gift) {
			m_Present = gift ;

            // 名前の設定
            string title = Utility.getItemNameWithCounterSuffix(gift.Category, gift.Name, gift.ID, gift.Count);

            // プレゼント内容の設定
            string reward = (! gift.CanChoose) ? gift.Comment : gift.convert().Flavor;

            // メッセージの表示
            setText(title, reward, gift.CanChoose) ;

            // 時間の設定
			setTime(gift.Time, gift.CanChoose) ;

            // 受取済みか？
            CSTransform.SetSafeActive(m_ReceivedFilter, gift.Got) ;

            // ガチャ召喚ボタンの有効化
            SetSummonButton(gift.CanChoose);

            // The thumbnail is not loaded here; Update picks this up on a later frame.
            m_RqThumbUpdate = true ;
			}

		/// <summary>
		/// Called when the grid assigns an entry to this cell. An index below 0 or at or past the
		/// list end hides the cell, and an element that is not a cPresentItem makes the cast throw.
		/// The object is re-activated first because OnClear deactivates it.
		/// </summary>
		public void OnChangeParam(ArrayList array, int index) {
            if (0 <= index && index < array.Count) {
				cPresentItem gift = (cPresentItem)array[index] ;
                CSTransform.SetSafeActive(this.gameObject, true) ;
				SetParam(gift) ;
				} else {
                OnClear() ;
				}
			}

		/// <summary>
		/// Hides the figure and swaps a pending update for a clear request, then deactivates the
		/// whole cell, which also stops its Update calls.
		/// </summary>
		public void OnClear() {
            if (m_ThumbController != null) {
				m_ThumbController.hideFigure() ;
                m_RqThumbClear = true ;
                m_RqThumbUpdate = false ;
				}
            CSTransform.SetSafeActive(this.gameObject, false) ;
			}

		/// <summary>
		/// Same bounds rule as OnChangeParam, but it does not re-activate the object, so it only
		/// refreshes a cell that is already shown.
		/// </summary>
		public void OnRefresh(ArrayList array, int index) {
            if (0 <= index && index < array.Count) {
				cPresentItem gift = (cPresentItem)array[index] ;
				SetParam(gift) ;
				} else {
                OnClear() ;
				}
			}

		/// <summary>
		/// Called from Awake, so m_GridItem must be assigned in the inspector before the object
		/// wakes.
		/// </summary>
		void initialize() {
			m_GridItem.OnChangeParam = OnChangeParam ;
			m_GridItem.OnClear = OnClear ;
			m_GridItem.OnRefresh = OnRefresh ;
			}

        /// <summary>
        /// Polls the controller's state flags each frame and only starts work when no mask-release
        /// request is running.
        /// </summary>
        public void Update() {
            if (m_ThumbController != null) {
                var ref_atlas = (m_ThumbController.Atlas != null) ;
                var ref_exec = m_ThumbController.checkState(cPrefabControllerCommonItemThumb.eState.REQUEST_WORKING_MASK_RELEASE) ;
                var ref_wait = m_ThumbController.checkState(cPrefabControllerCommonItemThumb.eState.SETUP_WAIT_RELEASE_MASK) ;
                var ref_wait_clear = m_ThumbController.checkState(cPrefabControllerCommonItemThumb.eState.UPDATE_WAIT_UNMASK) ;
                // While a mask-release request is running, both flags are kept, so the request
                // waits for a later frame.
                if (! ref_exec) {
                    // 登録中でない場合
                    if (m_RqThumbClear) {
                        // クリア要求
                        if (ref_wait_clear) {
                            m_ThumbController.offState(cPrefabControllerCommonItemThumb.eState.UPDATE_WAIT_UNMASK) ;
                            }
                        // A loaded atlas is force-released first and any pending update waits for
                        // a later frame. With no atlas, an update raised after the clear, for
                        // example when the cell is reused in the same frame, loads at once.
                        if (ref_atlas) {
                            m_ThumbController.requestForceRelease() ;
                        } else if (m_RqThumbUpdate) {
                            m_ThumbController.setItem(m_Present, eItemThumbType.Simple) ;
                            if (m_ThumbController.requestLoad(true)) {
                                m_RqThumbUpdate = false ;
                                }
                            }
                        // The clear is handled exactly once, even if the load it started was
                        // refused.
                        m_RqThumbClear = false ;
                    } else if (m_RqThumbUpdate && ! ref_wait) {
                        if (ref_atlas) {
                            Debug.Log("err.") ;
                            }
                        m_ThumbController.setItem(m_Present, eItemThumbType.Simple) ;
                        m_ThumbController.requestLoad(false) ;
                        if (m_ThumbController.requestLoad(true)) {
                            m_RqThumbUpdate = false ;
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Exactly one of each pair of labels is active, and the text goes to the visible one.
        /// </summary>
        public void setText(string title, string reward, bool isSelectGacha)
        {
            CSTransform.SetSafeActive(m_Title.gameObject, ! isSelectGacha) ;
            CSTransform.SetSafeActive(m_SelectGachaTitle.gameObject, isSelectGacha) ;
            var title_text = (! isSelectGacha) ? m_Title : m_SelectGachaTitle ;
            title_text.text = title;

            CSTransform.SetSafeActive(m_MainTextObj, ! isSelectGacha) ;
            CSTransform.SetSafeActive(m_SelectGachaTextObj, isSelectGacha) ;
            var reward_text = (! isSelectGacha) ? m_MainText : m_SelectGachaText ;
            reward_text.text = reward;
            }

        /// <summary>
        /// Dates use the localized "HomeGiftDay" and "HomeGiftTime" formats, filled with month and
        /// day, then hour and minute, of the given time.
        /// </summary>
        public void setTime(cTime t, bool isSelectGacha)
        {
            CSTransform.SetSafeActive(m_DateObj, ! isSelectGacha) ;
            CSTransform.SetSafeActive(m_SelectGachaDateObj, isSelectGacha) ;
            var day_text = (! isSelectGacha) ? m_Day : m_SelectGachaDay ;

            CSTransform.SetSafeActive(m_SelectGachaTextObj, isSelectGacha) ;
            day_text.text = string.Format(Text.Get("HomeGiftDay"), t.Month, t.Day);

            var time_text = (! isSelectGacha) ? m_Time : m_SelectGachaTime ;

            CSTransform.SetSafeActive(m_SelectGachaTextObj, isSelectGacha) ;
            time_text.text = string.Format(Text.Get("HomeGiftTime"), t.Hour, t.Minute);
            }

        /// <summary>
        /// The selectable-gacha button and the normal button are mutually exclusive.
        /// </summary>
        private void SetSummonButton(bool isSelectGacha)
        {
            CSTransform.SetSafeActive(m_SelectGachaButtonObj, isSelectGacha) ;
            CSTransform.SetSafeActive(m_Button.gameObject, ! isSelectGacha) ;
        }
    }
}
