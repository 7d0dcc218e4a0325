/*
 * Builds and runs the PvP battle record list. Create has the game server update info, then makes
 * one thumbnail per record and loads their atlases. It then builds one row per record and marks as
 * new each row whose ID was missing from the saved ID set. Finally it saves the current IDs.
 * Execute shows the list, waits until every thumbnail is initialized and polls for back or close.
 * On close it hides, releases the atlases and destroys its own object. Create must finish before
 * Execute.
 */
namespace Samurai.App.PVP
{
    using Samurai.App.Common;
    using Samurai.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cMbPrefabControllerPVPUIPvPRecord : cMbPrefabController
    {
        /// <summary>
        /// Cache key under which the comma-joined IDs of the last shown records are stored.
        /// </summary>
        private const string KEY_NAME_PVP_RECODE_NEW = "587b87403eea6e6945f406d5452fa972";
        [SerializeField]
        private GameObject m_Scroll;
        [SerializeField]
        private UIGrid m_Grid;
        [SerializeField]
        private UIScrollView m_ScrollView;
        [SerializeField]
        private GameObject m_ScrollItem;
        [SerializeField]
        private GameObject m_NoRecordLabel;
        private cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;
        private bool m_IsClose;
        private List<cMbPrefabControllerPVPUIPvPRecordItem> m_RecordItems = new List<cMbPrefabControllerPVPUIPvPRecordItem>();

        public override void Awake()
        {
            base.Awake();
            this.ShowInit();
        }

        public IEnumerator Create(cPvPGenericInfo info, aSceneController sc)
        {
            // info.Record is read only after this update completes.
            yield return ParamManager.GameServer.PvpRecordUpdate(info);
            cPvPRecodeParam[] records = info.Record;
            // The no-record label shows only for an empty list; the scroll area is hidden in that
            // case further down.
            CSTransform.SetSafeActive(this.m_NoRecordLabel, records.Length <= 0);
            // The array has one entry per record, so thumbnail i always belongs to record i.
            this.m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[records.Length];
            yield return cPrefabControllerCommonSamuraiThumb.createArray(sc, this.m_ThumbArray, eLayer.UI, 1f, true);

            ArrayList colList = new ArrayList();
            for (int i = 0; i < this.m_ThumbArray.Length; i++)
            {
                cPrefabControllerCommonSamuraiThumb thumb = this.m_ThumbArray[i];
                cSamurai samurai = new cSamurai(records[i].Samurai, false, false);
                // Thumbnails of samurai with Friend set get no samurai or atlas, yet are still
                // passed to their rows below.
                if ((samurai != null) && !samurai.Friend)
                {
                    thumb.setSamurai(samurai, eSamuraiThumbType.None);
                    thumb.setButtonMode(eBtnInputMode.NoInput);
                    cCoroutine.Pool(thumb.loadAtlas(), colList);
                }
            }
            while (cCoroutine.Run(colList, 50))
            {
                yield return null;
            }

            CSTransform.SetSafeActive(this.m_Scroll, records.Length != 0);
            var id_table = LoadNew();
            for (int i = 0; i < records.Length; i++)
            {
                // The first row reuses m_ScrollItem itself and every later row is a clone of it;
                // with no records the template is left untouched.
                cMbPrefabControllerPVPUIPvPRecordItem recodeItem = this.CloneAndGetItemComponent(i != 0);
                recodeItem.SetSafeActive(true);
                // A row is new when its ID is absent from the saved set, for example saved "a,b"
                // with records a and c marks only c.
                recodeItem.Set(records[i], this.m_ThumbArray[i], !id_table.Contains(records[i].ID));
                m_RecordItems.Add(recodeItem);
            }
            // Overwrites the saved set with only the current IDs, so IDs the server no longer
            // returns are dropped.
            SaveNew(records.Select(v => v.ID).ToArray());
            this.m_Grid.Reposition();
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
        }

        public IEnumerator Execute()
        {
            this.Show(0f);
            // Thumbnails are shown only once every one reports IsInitialize.
            while (this.m_ThumbArray.Any(x => !x.IsInitialize)) { yield return null; }
            foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_ThumbArray)
            {
                thumb.Show(0f);
            }
            while (true)
            {
                if (this.BackButton || this.m_IsClose)
                {
                    SoundManager.PlaySE("se003", false, string.Empty, string.Empty);
                    this.Hide(0f);
					while (this.IsPlaying)
					{
						yield return null;
					}
                    yield return this.ReleaseAtlas();
                    // The object destroys itself, so Execute can run only once per instance.
                    UnityEngine.Object.Destroy(this.gameObject);
                    break;
                }
                yield return null;
            }
        }

        public void OnClose()
        {
            this.m_IsClose = true;
        }

        /// <summary>
        /// Parents the item under the grid, keeping its local transform, and returns its row
        /// component.
        /// </summary>
        private cMbPrefabControllerPVPUIPvPRecordItem CloneAndGetItemComponent(bool isClone)
        {
            GameObject g = this.m_ScrollItem;
            if (isClone)
            {
                g = UnityEngine.Object.Instantiate(this.m_ScrollItem) as GameObject;
            }
            CSTransform.SetParentNoChangeLocalTransform(g, this.m_Grid.gameObject);
            return g.GetComponent<cMbPrefabControllerPVPUIPvPRecordItem>();
        }

        private IEnumerator ReleaseAtlas()
        {
            ArrayList colList = new ArrayList();
            for (int i = 0; i < this.m_ThumbArray.Length; i++)
            {
                cPrefabControllerCommonSamuraiThumb thumb = this.m_ThumbArray[i];
                if (thumb.Samurai != null)
                {
                    cCoroutine.Pool(thumb.releaseAtlas(), colList);
                }
            }
            while (cCoroutine.Run(colList, 50))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Stores the IDs comma-joined; if saving throws, the cache entry is deleted and the error
        /// logged.
        /// </summary>
        private void SaveNew(string[] data)
        {
            cDataCache cache = new cDataCache(KEY_NAME_PVP_RECODE_NEW, string.Empty);
            try
            {
                cache.SaveText(string.Join(",", data));
            }
            catch(Exception e)
            {
                cache.Delete();
                Debug.LogError("cMbPrefabControllerPVPUIPvPRecord.SaveNew() ... " + e.Message + ", " + e.Source);
            }
        }

        /// <summary>
        /// Any exception while loading is swallowed, and the set gathered so far is returned; empty
        /// text gives an empty set, so every record counts as new.
        /// </summary>
        private HashSet<string> LoadNew()
        {
            HashSet<string> dummy = new HashSet<string>();
            cDataCache cache = new cDataCache(KEY_NAME_PVP_RECODE_NEW, string.Empty);
            try
            {
                string text = cache.LoadText();
                if(!string.IsNullOrEmpty(text))
                {
                    string[] ids = text.Split(',');
                    foreach (string id in ids)
                    {
                        dummy.Add(id);
                    }
                }
            }
            catch
            {
            }
            return dummy;
        }
    }
}
