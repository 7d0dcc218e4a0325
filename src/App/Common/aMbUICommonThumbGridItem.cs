/*
 * A virtual-grid cell that binds one list entry to a thumbnail controller and defers thumbnail
 * loading and releasing to its per-frame Update. The constructor hooks three base callbacks. A
 * change calls setParam with a forced update. A refresh calls setParam without one. An index
 * outside the array clears the cell. Clearing parks the cell, hides the figure and raises a clear
 * request. setParam either applies the entry at once or raises an update request. Update acts on
 * these requests only while the thumb is neither locked nor running a coroutine, so
 * SetThumbController must be called first or nothing is loaded.
 */
namespace Samurai.App.Common
{
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    public abstract class aMbUICommonThumbGridItem : cMbUIVirtualGridItem
    {
        protected iPrefabControllerCommonThumb m_ThumbController;
        protected object m_GridItemParam;
        protected cMbUIListItemRoot m_ListItemRoot;
        /// <summary>
        /// Raised by setParam when a new thumbnail is needed. Update lowers it only after
        /// requestLoad returns true, or in the plain update path when an atlas is already present,
        /// so a refused load is retried on later frames.
        /// </summary>
        private bool m_RqThumbUpdate;
        /// <summary>
        /// Raised by onClear only when a thumb controller exists. Update lowers it on the first
        /// frame the thumb is not busy, whatever that frame does.
        /// </summary>
        private bool m_RqThumbClear;
        /// <summary>
        /// Makes setHidePosition move the cell once per clear. setParam lowers it so the next clear
        /// moves the cell again, but setParam does not move the cell back itself.
        /// </summary>
        private bool m_hidePosition;

        public aMbUICommonThumbGridItem()
        {
            // The callbacks are set here, so they are in place before any grid call reaches this
            // item.
            this.initialize();
        }

        public abstract void applyListItemParam();

        public void Awake()
        {
        }

        private void initialize()
        {
            base.OnChangeParam = new CallBackOnChange(this.onChangeParam);
            base.OnClear = new CallBackOnClear(this.onClear);
            base.OnRefresh = new CallBackOnRefresh(this.onRefresh);
        }

        private void onChangeParam(ArrayList array, int index)
        {
            // Only indexes 0 to Count-1 are bound. For example, with 3 entries, index 3 or -1
            // clears the cell.
            if ((0 <= index) && (index < array.Count))
            {
                this.setParam(array[index], true);
            }
            else
            {
                this.onClear();
            }
        }

        private void onClear()
        {
            this.setHidePosition();
            if (this.m_ThumbController != null)
            {
                this.m_ThumbController.hideFigure();
                this.m_ThumbController.setButtonMode(eBtnInputMode.Disable);
                this.m_RqThumbClear = true;
                this.m_RqThumbUpdate = false;
            }
            if (this.m_ListItemRoot != null)
            {
                CSTransform.SetSafeActive(this.m_ListItemRoot.GetListItemObject(), false);
            }
        }

        /// <summary>
        /// Refresh passes thumbUpdate false. The same entry is then re-applied without reloading
        /// its thumbnail, while a different entry still forces a reload in setParam.
        /// </summary>
        private void onRefresh(ArrayList array, int index)
        {
            if ((0 <= index) && (index < array.Count))
            {
                this.setParam(array[index], false);
            }
            else
            {
                this.onClear();
            }
        }

        public void setParam(object GridItemParam, bool thumbUpdate)
        {
            this.m_hidePosition = false;
            // This is a reference comparison. A new object with equal contents still counts as a
            // change and forces a reload.
            if (this.m_GridItemParam != GridItemParam)
            {
                thumbUpdate = true;
            }
            if (thumbUpdate)
            {
                this.m_GridItemParam = GridItemParam;
                this.m_RqThumbUpdate = true;
            }
            else
            {
                // With no reload needed, the item is shown and filled now. On the reload path both
                // are done later in Update, just before the load is requested.
                if (this.m_ListItemRoot != null)
                {
                    CSTransform.SetSafeActive(this.m_ListItemRoot.GetListItemObject(), true);
                }
                this.applyListItemParam();
            }
        }

        private void setHidePosition()
        {
            if (!this.m_hidePosition)
            {
                Transform trans = base.transform;
                // Only x is moved; the current z is kept.
                trans.localPosition = new Vector3(-3000f, 0f, trans.localPosition.z);
                this.m_hidePosition = true;
            }
        }

        public void SetThumbController(iPrefabControllerCommonThumb thumb)
        {
            this.m_ThumbController = thumb;
            if (thumb != null)
            {
                cGameManager manager = cGameManager.GetInstance();
                // Fade-in and no-wait atlas loading are enabled only in high-spec mode and off
                // Android.
                bool useHighSpec = manager.HighSpecMode && (Application.platform != RuntimePlatform.Android);
                thumb.fadeInUsed = useHighSpec;
                thumb.loadAtlasNoWaitReference = useHighSpec;
                // The list item root is taken from the thumb's own object. It is disabled, and its
                // scroll-control widget becomes this grid item's widget.
                this.m_ListItemRoot = thumb.Object.GetComponent<cMbUIListItemRoot>();
                if (this.m_ListItemRoot != null)
                {
                    this.m_ListItemRoot.enabled = false;
                    base.Widget = this.m_ListItemRoot.GetScrollControlWidget();
                }
            }
        }

        private void Update()
        {
            iPrefabControllerCommonThumb thumb = this.m_ThumbController;
            if (thumb != null)
            {
                bool hasAtlas = thumb.Atlas != null;
                // Nothing is done while the thumbnail is locked or its load or release coroutine
                // runs.
                bool isBusy = thumb.checkState(iPrefabControllerCommonThumb.State_Lock) | thumb.checkState(iPrefabControllerCommonThumb.State_RequestCoroutine);
                bool isLoadRequested = thumb.checkState(iPrefabControllerCommonThumb.State_RequestLoad);
                bool isReleaseRequested = thumb.checkState(iPrefabControllerCommonThumb.State_RequestRelease | iPrefabControllerCommonThumb.State_RequestForceRelease);
                if (!isBusy)
                {
                    if (this.m_RqThumbClear)
                    {
                        // A pending load is cancelled so a cleared cell does not load the old
                        // entry.
                        if (isLoadRequested)
                        {
                            thumb.offState(iPrefabControllerCommonThumb.State_RequestLoad);
                        }
                        // If an atlas is still held, it is force-released and any update request
                        // is kept. Once the release request flags drop, the second branch then
                        // loads the new entry on a later frame.
                        if (hasAtlas)
                        {
                            thumb.requestForceRelease();
                        }
                        else if (this.m_RqThumbUpdate)
                        {
                            if (this.m_ListItemRoot != null)
                            {
                                CSTransform.SetSafeActive(this.m_ListItemRoot.GetListItemObject(), true);
                            }
                            this.applyListItemParam();
                            if (thumb.requestLoad(true))
                            {
                                this.m_RqThumbUpdate = false;
                            }
                        }
                        // The clear is dropped even when requestLoad failed. A still-raised update
                        // request is then retried through the branch below.
                        this.m_RqThumbClear = false;
                    }
                    else if (this.m_RqThumbUpdate && !isReleaseRequested)
                    {
                        if (this.m_ListItemRoot != null)
                        {
                            CSTransform.SetSafeActive(this.m_ListItemRoot.GetListItemObject(), true);
                        }
                        this.applyListItemParam();
                        if (hasAtlas)
                        {
                            Debug.Log("err.");
                            this.m_RqThumbUpdate = false;
                        }
                        else if (thumb.requestLoad(true))
                        {
                            this.m_RqThumbUpdate = false;
                        }
                    }
                }
            }
        }
    }
}
