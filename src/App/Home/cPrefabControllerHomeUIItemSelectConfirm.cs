/*
 * A confirmation popup for picking an item. setItem fills the labels and records the item ID.
 * setThumb attaches a thumbnail controller as a child. The caller polls isPressCancel and
 * isPressDone each frame and reads PressItem for the chosen ID. Update only checks the
 * initialization and playing state and handles no input.
 */
using System;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIItemSelectConfirm : aPrefabController
    {
        cMbUIControlIndexer m_indexer;
        cMbUIControlButton m_ButtonCancel;
        cMbUIControlButton m_ButtonDone;

        GameObject m_ThumbParent;
        int m_PressItemID;

        public cPrefabControllerHomeUIItemSelectConfirm(aSceneController parentScene):base(parentScene)
        {}

        public int PressItem
        {
            get { return m_PressItemID; }
        }

        /// <summary>
        /// m_indexer is kept because setItem looks up its labels later. setItem must therefore run
        /// after Awake.
        /// </summary>
        public override void Awake()
        {
            m_indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_ThumbParent = m_indexer.getGameObject( "ThumbParent" );

            m_ButtonCancel = m_indexer.getComponent<cMbUIControlButton>("Btn_Cancel");
            m_ButtonDone = m_indexer.getComponent<cMbUIControlButton>("Btn_Done");

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }


        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if ( IsPlaying )
            {
                return;
            }
        }


        public void setItem(cItem item)
        {
            // The item ID is stored as an int for PressItem.
            m_PressItemID = (int)item.ID;
            m_indexer.getComponent<UILabel>("ItemName").text = item.Name;
            m_indexer.getComponent<UILabel>("ItemSummary").text = item.Flavor;
            m_indexer.getComponent<UILabel>("ItemNum").text = item.Count.ToString();
            // The smaller of the owned count and MobileMax. A Count of 7 with MobileMax 5 gives 5,
            // and a Count of 3 gives 3.
            int getCnt = item.Count >= item.MobileMax ? item.MobileMax : item.Count;
            // The format receives the name, the capped count and MobileMax, in that order.
            m_indexer.getComponent<UILabel>("Setable").text = string.Format( Text.Get("HomePartyItemDialogConfirmMessage"), item.Name, getCnt, item.MobileMax );
        }

        public void setThumb(cPrefabControllerCommonItemThumb thumb)
        {
            // The thumbnail is placed under ThumbParent with zero offset and unit scale, then
            // becomes a child controller.
            thumb.Object.transform.parent = m_ThumbParent.transform;
            thumb.Object.transform.localPosition = Vector3.zero;
            thumb.Object.transform.localScale = new Vector3(1f, 1f, 1f);

            AddChildPrefabController(thumb);
        }

        public bool isPressCancel()
        {
            // The back button also counts as cancel. Done responds only to its own button.
            return m_ButtonCancel.State == eBtnState.Release || BackButton;
        }

        public bool isPressDone()
        {
            return m_ButtonDone.State == eBtnState.Release;
        }
    }
}
