/*
 * Shows an item-get dialog. The expected order is create, then SetItem, then execute, then
 * Release. create instantiates the UIItemGet prefab and builds an item thumbnail. SetItem attaches
 * the thumbnail under the icon base. execute fills in the dialog, plays a sound, shows it, waits
 * for the player and hides it. Release frees the thumbnail atlas and destroys the thumbnail.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIItemGet : aPrefabController
    {
        cMbUIControlIndexer m_Indexer;
        UILabel m_ItemName;
        UISprite m_IconBase;

        cPrefabControllerCommonItemThumb m_Thumb;
        /// <summary>
        /// The proceed signal. It is set either by the OnNextButton click or by the back button.
        /// </summary>
        bool m_IsNext;

        cItem m_Item;

        public cPrefabControllerCommonUIItemGet(aSceneController parentScene) :
            base(parentScene)
        {
        }

        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_ItemName = m_Indexer.getComponent<UILabel>("ItemNameText");
            m_IconBase = m_Indexer.getComponent<UISprite>("IconBase");

            UIButton onNextButton = m_Indexer.getComponent<UIButton>("OnNextButton");
            // Clicking the button sets m_IsNext through OnNext.
            onNextButton.onClick.Add(new EventDelegate(OnNext));

            // 初期化時にはHidePlayしない
            this.ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false)
            {
                return;
            }
            // アニメーション再生中（開始 or 終了）の場合、処理しない
            if (IsPlaying)
            {
                return;
            }

            // The back button proceeds the same way as the on-screen button.
            if (BackButton == true)
            {
                m_IsNext = true;
            }
        }

        public IEnumerator create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UIItemGet", false);
            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic, string.Empty);
            ab.Unload(false);

            // The thumbnail is created on eLayer.UI at scale 1, and create waits until it is
            // built.
            m_Thumb = new cPrefabControllerCommonItemThumb(ParentScene);
            yield return cGameManager.StartCoroutine(m_Thumb.create(eLayer.UI, 1f));
        }

        public IEnumerator Release()
        {
            yield return m_Thumb.releaseAtlas();
            m_Thumb.Destroy(true);
        }

        /// <summary>
        /// SetItem stores the item for execute, moves the thumbnail to the icon base's origin at
        /// unit scale, and disables its buttons. The thumbnail stays hidden until InitDialog loads
        /// its atlas and shows it.
        /// </summary>
        public void SetItem(cItem item)
        {
            m_Item = item;
            CSTransform.SetParent(m_Thumb.Object, m_IconBase.gameObject, true);

            //  サムネイル調整
            m_Thumb.Object.transform.localPosition = Vector3.zero;
            m_Thumb.Object.transform.localScale = Vector3.one;
            m_Thumb.enableButton(false, false);

            m_Thumb.setItem(item, eItemThumbType.None);

            m_Thumb.SetSafeActive(false);
        }

        /// <summary>
        /// Relies on SetItem having stored m_Item.
        /// </summary>
        public IEnumerator execute()
        {
            yield return cGameManager.StartCoroutine(this.InitDialog(m_Item));

            //  SE
            Samurai.Sound.cSoundManager.GetInstance().PlaySE("se021", false, string.Empty, string.Empty);

            //  表示開始
            this.Show(0f);
            while( this.IsPlaying ){
                yield return null;
            }

            //  再生開始
            m_IsNext = false;
            while (m_IsNext == false)
            {
                yield return null;
            }

            // The dialog is hidden only after the player proceeds, and execute ends when the hide
            // animation finishes.
            this.Hide(0f);
            while (this.IsPlaying)
            {
                yield return null;
            }

            yield break;
        }

        public void OnNext()
        {
            m_IsNext = true;
        }

        /// <summary>
        /// ダイアログ初期化
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private IEnumerator InitDialog(cItem item)
        {
            //  アイテム
            m_ItemName.text = item.Name;

            //  アイコン
            if (m_Thumb != null)
            {
                // Any previously loaded thumbnail atlas is released before the new item's atlas is
                // loaded.
                yield return cGameManager.StartCoroutine(m_Thumb.releaseAtlas());
            }

            // The icon base's own atlas and sprite are cleared before the thumbnail is set up,
            // leaving the thumbnail as the visible icon.
            m_IconBase.atlas     = null;
            m_IconBase.spriteName = string.Empty;
            m_Thumb.setItem(item, eItemThumbType.None);
            yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());
            m_Thumb.Show(0);
        }
    }
}
