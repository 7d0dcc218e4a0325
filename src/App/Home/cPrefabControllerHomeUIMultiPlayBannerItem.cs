/*
 * Drives one multiplayer quest banner in a scrolling grid. Awake collects the button, the web
 * image sprite, the friend marker and the two badge objects from the control indexer, and hides
 * the friend marker and both badges. setInfomation stores the quest data and starts a coroutine
 * that downloads the banner picture by a name built from the quest's ID. Update turns the button's
 * Release state into the Press flag for the owning screen to poll, and addTo attaches the banner
 * to a grid and links its drag handler to the scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using System;
namespace Samurai.App.Home
{

    public class cPrefabControllerHomeUIMultiPlayBannerItem : aPrefabController
    {
        private cMbUIControlButton m_Button;
        private bool m_Press;
        /// <summary>
        /// Sized by Badge.MAX, so there is one slot for each badge kind, indexed by (int)Badge.
        /// </summary>
        private GameObject[] m_Notice = new GameObject[(int)Badge.MAX];
        private enum Badge { CLEAR,NEW,MAX}
        private UI2DSprite m_WebImage;
        private GameObject m_Friend;

        private cMultiplayQuestData m_Info;
        private int m_QuestID;
        private List<int> m_MulitiList;
        private float m_Y;
        private bool m_DownLoading;
        private UIDragScrollView m_Draggable;
        public cPrefabControllerHomeUIMultiPlayBannerItem(aSceneController parentScene):base(parentScene){}

        /// <summary>
        /// Exclusive display: only the badge at index is shown and every other badge is hidden. An
        /// index outside 0 to Length-1, such as Badge.MAX, hides them all.
        /// </summary>
        private void ShowBadge(int index)
        {
            for (int i = 0; i < m_Notice.Length; ++i)
            {
                if (i == index)
                {
                    m_Notice[i].SetSafeActive(true);
                    continue;
                }
                m_Notice[i].SetSafeActive(false);
            }
        }

        //ボタンが押されたか
        public bool Press
        {
            // Holds true only during a frame in which Update saw the button in the Release state.
            // It resets on the next Update.
            get { return m_Press; }
        }
        /// <summary>
        /// Stays true while DownLoadWebImage is running, so callers can wait for the banner picture
        /// to arrive.
        /// </summary>
        public bool DownLoading { get { return m_DownLoading; } }

        public void setInfomation(cMultiplayQuestData info)
        {
            cGameParamManager parManager = this.ParamManager;
            m_Info = info;
            m_QuestID = m_Info.QuestID;
            foreach (cQuestInfomation qi in parManager.QuestTable.listMulti())
            {
                if (qi.ID != m_QuestID)
                {
                    continue;
                }
                break;
            }
            // The coroutine runs on cGameManager rather than on this controller, and it targets
            // m_WebImage, which Awake assigns. For that reason this method must be called after
            // Awake.
            cGameManager.StartCoroutine(DownLoadWebImage(m_WebImage, getBannerFilename(m_Info.ID)));
        }

        //初期化
        public override void Awake(){
            cMbUIControlIndexer controls = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Button = controls.getComponent<cMbUIControlButton>("Button");
            m_Draggable = controls.getComponent<UIDragScrollView>("Button");
            m_WebImage = controls.getGameObject("WebImage").GetComponent<UI2DSprite>();
            m_Friend = controls.getGameObject("FriendPlaying");
            if (m_Friend != null)
            {
                m_Friend.SetSafeActive(false);
            }

            // Both badge slots have to be filled here before ShowBadge runs, because ShowBadge
            // touches every entry of m_Notice.
            m_Notice[(int)Badge.NEW] = controls.getGameObject("Notice_New");
            m_Notice[(int)Badge.CLEAR] = controls.getGameObject("Notice_Clear");
            m_Notice[(int)Badge.NEW].SetSafeActive(false);
            m_Notice[(int)Badge.CLEAR].SetSafeActive(false);

            this.ShowInit();
        }
        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if( IsInitialize == false ){
                return;
            }
            if(IsPlaying){
                return;
            }
            // Recomputed every frame, so a press is reported for a single frame only. Nothing is
            // read while the controller is uninitialized or playing.
            m_Press = m_Button.State == eBtnState.Release;
        }

        /// <summary>
        /// Adding the banner to the grid and pointing its UIDragScrollView at the view lets drags
        /// that start on the banner button scroll the list.
        /// </summary>
        public void addTo(UIScrollView view, UIGrid grid)
        {
            grid.AddChild(this.Object.transform);
            m_Draggable.scrollView = view;
        }

        /// <summary>
        /// Waits frame by frame for the web image. It assigns the sprite and shows the image object
        /// only when the load succeeds, and it releases the loader whether the load succeeded or
        /// failed.
        /// </summary>
        IEnumerator DownLoadWebImage(UI2DSprite sprite, string name)
        {
            m_DownLoading = true;
            cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(name);
            while (webimg.IsLoading)
            {
                yield return null;
            }
            if (webimg.Success == true)
            {
                sprite.sprite2D = webimg.sprite;
                m_WebImage.gameObject.SetSafeActive(true);
            }
            webimg.Release();
            m_DownLoading = false;
        }

        string getBannerFilename(int id)
        {
            // Builds a key from the ID padded to four digits, for example 7 gives "mq0007". If the
            // text table has an entry for that key, the entry's value is used as the base name
            // instead. Without an entry the result is "mq0007.png".
            string id_str = string.Format("mq{0:0000}", id);
            if (Text.Exists(id_str))
            {
                id_str = Text.Get(id_str);
            }
            return id_str + ".png";
        }

        /// <summary>
        /// Does nothing when the prefab has no FriendPlaying object, so banners without that marker
        /// are tolerated.
        /// </summary>
        public void setFriend(bool flg)
        {
            if (m_Friend == null)
            {
                return;
            }
            m_Friend.SetSafeActive(flg);
        }

    }
}
