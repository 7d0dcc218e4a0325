/*
 * Shows a single reward item in a dialog and waits until its button is released. The caller runs
 * create first, which loads the prefab on the UI layer and looks up the thumbnail parent, count
 * label and button. CreateReward comes next and builds the thumbnail under that parent. execute
 * comes last and shows that thumbnail. Update turns the button state into m_ButtonPress each frame
 * after initialization.
 */
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeMainUIGenericMissionRewardDialog : aPrefabController
    {
        public cPrefabControllerHomeMainUIGenericMissionRewardDialog(aSceneController parentScene)
            : base(parentScene)
        {

        }

        private GameObject m_ThumParent = null;

        private UILabel m_ItemCount = null;

        /// <summary>
        /// Button.
        /// </summary>
        private cMbUIControlButton m_Button = null;


        /// <summary>
        /// Null until CreateReward runs; execute shows it.
        /// </summary>
        private cPrefabControllerCommonItemThumb m_itemThumb = null;

        /// <summary>
        /// Ends the wait loop in execute.
        /// </summary>
        private bool m_ButtonPress = false;

        /// <summary>
        /// 初期化処理を実行する.
        /// </summary>
        public override void Awake()
        {
            // Only resets display state; widget lookups happen in create, after the prefab exists.
            this.ShowInit();
        }

        public IEnumerator create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/HomeMain/UIGenericMissionRewardDialog", false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);

            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_ThumParent = indexer.getGameObject("ThumParent");
            this.m_ItemCount = indexer.getGameObject("ItemCountLabel").GetComponent<UILabel>();
            this.m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
        }

        /// <summary>
        /// 初期化完了後の処理を実行する.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新処理を行う.
        /// </summary>
        public override void Update()
        {
            if (this.IsInitialize == false)
            {
                return;
            }

            if (this.IsPlaying)
            {
                return;
            }


            // Recomputed every frame while initialized and not animating, so it is true only while
            // the button reports Release.
            this.m_ButtonPress = this.m_Button.State == eBtnState.Release;
        }

        /// <summary>
        /// このプレハブに定義された機能を実行する.
        /// </summary>
        /// <returns></returns>
        public IEnumerator execute()
        {
            while (this.IsInitialize == false)
            {
                yield return null;
            }
            // Dialog and thumbnail appear with zero duration.
            this.Show(0.0f);
            this.m_itemThumb.Show(0.0f);

            // ここまでは非表示にしない.
            while (true)
            {
                yield return null;
                if (this.m_ButtonPress)
                {
                    break;
                }
            }

            // ここから下は非表示にする.
            this.Hide(0.0f);
            while (this.IsPlaying)
            {
                yield return null;
            }
        }

        public IEnumerator CreateReward(eItemCategory category, uint itemId, int count)
        {
            yield return cGameManager.StartCoroutine(CreateIconThumb(category, itemId, count));
            // Count text is built from category, item ID and count once the thumbnail exists.
            this.m_ItemCount.text = Utility.getCounterSuffix(category, (int)itemId, count);
        }

        private IEnumerator CreateIconThumb(eItemCategory category, uint itemId, int count)
        {
            this.m_itemThumb = new cPrefabControllerCommonItemThumb(ParentScene);
            yield return cGameManager.StartCoroutine(this.m_itemThumb.create(eLayer.Generic, 1.0f));
            cItem item = new cItem(category, itemId);
            item.Count = count;
            this.m_itemThumb.setItem(item, eItemThumbType.Simple);
            // Parented under ThumParent keeping its local transform, and its buttons are disabled
            // so it is display-only; its atlas is loaded last.
            CSTransform.SetParentNoChangeLocalTransform(this.m_itemThumb.Object, this.m_ThumParent, true);
            this.m_itemThumb.enableButton(false, false);
            yield return cGameManager.StartCoroutine(this.m_itemThumb.loadAtlas());
        }
    }
}
