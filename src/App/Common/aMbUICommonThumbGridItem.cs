namespace Samurai.App.Common
{
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Base for virtual grid cells that show a thumbnail. Param changes are only flagged here, and
    /// Update applies them once the thumbnail's load state allows it.
    /// </summary>
    public abstract class aMbUICommonThumbGridItem : cMbUIVirtualGridItem
    {
        protected iPrefabControllerCommonThumb m_ThumbController;
        protected object m_GridItemParam;
        protected cMbUIListItemRoot m_ListItemRoot;
        private bool m_RqThumbUpdate;
        private bool m_RqThumbClear;
        private bool m_hidePosition;

        public aMbUICommonThumbGridItem()
        {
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
            // A different param object forces a thumbnail reload even on a refresh.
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
                // Moves the cell off-screen to x -3000 instead of deactivating it. It runs once
                // until setParam clears the flag.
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
                // Fade-in and no-wait atlas loading are used only in high-spec mode and never on
                // Android.
                bool flag = manager.HighSpecMode && (Application.platform != RuntimePlatform.Android);
                thumb.fadeInUsed = flag;
                thumb.loadAtlasNoWaitReference = flag;
                this.m_ListItemRoot = thumb.Object.GetComponent<cMbUIListItemRoot>();
                if (this.m_ListItemRoot != null)
                {
                    // The list item root is disabled so that this cell's Update drives it instead.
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
                bool flag = thumb.Atlas != null;
                // The thumbnail state bits are opaque flags. Nothing is done while bit 8 or 0x80
                // is set.
                bool flag2 = thumb.checkState(8) | thumb.checkState(0x80);
                bool flag3 = thumb.checkState(0x10);
                bool flag4 = thumb.checkState(0x60);
                if (!flag2)
                {
                    if (this.m_RqThumbClear)
                    {
                        if (flag3)
                        {
                            thumb.offState(0x10);
                        }
                        // While an atlas is still present on a clear, a forced release is
                        // requested. The pending update then waits for a later frame with no
                        // atlas.
                        if (flag)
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
                            // The update request stays pending until requestLoad accepts it, so it
                            // is retried every frame.
                            if (thumb.requestLoad(true))
                            {
                                this.m_RqThumbUpdate = false;
                            }
                        }
                        this.m_RqThumbClear = false;
                    }
                    else if (this.m_RqThumbUpdate && !flag4)
                    {
                        if (this.m_ListItemRoot != null)
                        {
                            CSTransform.SetSafeActive(this.m_ListItemRoot.GetListItemObject(), true);
                        }
                        this.applyListItemParam();
                        if (flag)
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
