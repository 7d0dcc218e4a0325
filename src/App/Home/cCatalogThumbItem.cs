/*
 * Builds the thumbnail objects for one catalog page from a cCatalogList, places them in a UIGrid,
 * and later releases them. CreateThumbList picks a thumbnail prefab family by catalog type and
 * waits for createArray to fill the thumbnail array. It then sets thumbnail idx from bucket idx,
 * marking closed buckets as unknown with a tap buzzer, and waits for each thumbnail to initialize
 * before adding it to the grid. The grid is kept in a static field, so ReleaseThumbList removes
 * thumbnails from the grid given to the most recent CreateThumbList that got past its early exits.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Home.Catalog;

namespace Samurai.App.Home
{
    public class cCatalogThumbItem
    {
        /// <summary>
        /// Shared across calls; a later CreateThumbList that reaches the grid step replaces it, and
        /// ReleaseThumbList reads it.
        /// </summary>
        private static UIGrid	m_Grid;

        /// <summary>
        /// Passed unchanged to every createArray call below.
        /// </summary>
        private const float     THUMB_SCALE = 0.9f;

        /// <summary>
        /// カタログファイルのリストからサムネイルに表示するobjを生成する
        /// </summary>
        public static IEnumerator CreateThumbList(cSceneControllerHomeCatalog parent, UIGrid grid, 
                                                  iPrefabControllerCommonThumb[] thumblist, cCatalogList catalog)
        {
            int     len;

            len = catalog.CountMaxList;
            // An empty catalog returns before anything is created and leaves m_Grid as it was.
            if (len == 0) {
                yield break;
            }

            cGameManager gm = cGameManager.GetInstance();
            // Fade-in is used only in high-spec mode on platforms other than Android.
            bool fadeInUsed = gm.HighSpecMode && (Application.platform != RuntimePlatform.Android);

            //------------------------------
            // Instantiate atlases and thumbnails.
            //
            eCatalogType ctype = catalog.Type;
            // Catalog types without a case here, such as StoryQuest and EventQuest, exit through
            // default without touching the grid.
            switch (ctype) {
                case eCatalogType.Enemy:
                    // The loop casts thumblist[idx] for every bucket index, so thumblist must hold
                    // at least CountMaxList enemy thumbnails once createArray has finished.
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonEnemyThumb.createArray(parent, thumblist, eLayer.UI, THUMB_SCALE, fadeInUsed));
                    for (int idx = 0; idx < len; idx++) {
                        cPrefabControllerCommonEnemyThumb enmthumb = (cPrefabControllerCommonEnemyThumb) thumblist[idx];
                        bool isOpen = catalog.IsOpen(idx);
                        // force is true, so closed buckets still supply enemy data; setUnknown
                        // then hides it.
                        enmthumb.setEnemy(new cEnemy(catalog.get<cEnemyData>(idx, true), 1, 1f), true);
                        enmthumb.setUnknown(!isOpen);
                        enmthumb.setNew(false);
                        enmthumb.setCatalogStyle();
                        if (!isOpen) {
                            enmthumb.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }
                    break;
                case eCatalogType.Samurai:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(parent, thumblist, eLayer.UI, THUMB_SCALE, fadeInUsed));
                    for (int idx = 0; idx < len; idx++) {
                        bool            isopen = catalog.IsOpen(idx);
                        cPrefabControllerCommonSamuraiThumb samthumb = (cPrefabControllerCommonSamuraiThumb) thumblist[idx];
                        // Data is fetched with force for closed buckets too, and setUnknown below
                        // decides what is shown.
                        cSamurai        sam = new cSamurai(catalog.get<cSamuraiData>(idx, true), 0u);
                        sam.setMax(-1, false);
                        samthumb.setSamurai(sam, eSamuraiThumbType.None);
                        samthumb.setCatalogStyle(true);
                        samthumb.setUnknown(!isopen);
                        if (!isopen) {
                            samthumb.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }
                    break;
                case eCatalogType.Weapon:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(parent, thumblist, eLayer.UI, THUMB_SCALE, 0, fadeInUsed));
                    for (int idx = 0; idx < len; idx++) {
                        // Unlike the KunoichiWeapon case, the weapon is raised with setMax before
                        // it is displayed.
                        cWeapon             weapon = new cWeapon(catalog.get<cWeaponData>(idx, true).ID, 0u);
                        weapon.setMax();
                        bool	                isopen = catalog.IsOpen(idx);
                        cPrefabControllerCommonItemThumb itmthumb = (cPrefabControllerCommonItemThumb) thumblist[idx];
                        itmthumb.setWeapon(weapon, true, eItemThumbType.None);
                        itmthumb.setCatalogStyleWeapon(true);
                        itmthumb.setUnknown(!isopen);
                        if (!isopen) {
                            itmthumb.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }
                    break;
                case eCatalogType.KunoichiWeapon:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(parent, thumblist, eLayer.UI, THUMB_SCALE, 0, fadeInUsed));
                    for (int idx = 0; idx < len; idx++) {
                        // Same setup as the weapon case but without setMax, so the weapon keeps
                        // the state it was constructed with.
                        cWeapon             weapon = new cWeapon(catalog.get<cWeaponData>(idx, true).ID, 0u);
                        bool	                isopen = catalog.IsOpen(idx);
                        cPrefabControllerCommonItemThumb itmthumb = (cPrefabControllerCommonItemThumb) thumblist[idx];
                        itmthumb.setWeapon(weapon, true, eItemThumbType.None);
                        itmthumb.setCatalogStyleWeapon(true);
                        itmthumb.setUnknown(!isopen);
                        if (!isopen) {
                            itmthumb.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }
                    break;
                case eCatalogType.Item:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(parent, thumblist, eLayer.UI, THUMB_SCALE, 0, fadeInUsed));
                    for (int idx = 0; idx < len; idx++) {
                        bool	                isopen = catalog.IsOpen(idx);
                        cPrefabControllerCommonItemThumb itmthumb = (cPrefabControllerCommonItemThumb) thumblist[idx];
                        cItem               citem = catalog.get<cItem>(idx, true);

                        // Unlike the other cases, a closed item gets no item data at all, not just
                        // an unknown mark.
                        itmthumb.setUnknown(!isopen);
                        if (isopen) {
                            itmthumb.setItem(citem, eItemThumbType.Simple);
                        } else {
                            itmthumb.setItem(null, eItemThumbType.Simple);
                            itmthumb.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }
                    break;
                case eCatalogType.CharaQuest:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(parent, thumblist, eLayer.UI, THUMB_SCALE, fadeInUsed));
                    for (int idx = 0; idx < len; idx++) {
                        bool            isopen = catalog.IsOpen(idx);
                        cPrefabControllerCommonSamuraiThumb samthumb = (cPrefabControllerCommonSamuraiThumb) thumblist[idx];
                        // The first quest stands for the bucket. Chara buckets are keyed by
                        // TermSamurai, so every quest in a bucket names the same samurai.
                        cQuestInfomation quest = catalog.getFirst<cQuestInfomation>(idx, true);
                        if (isopen) {
                            cSamuraiData  samdat = parent.ParamManager.getSamuraiData(quest.TermSamurai);

                            samthumb.setSamurai(new cSamurai(samdat, 0u), eSamuraiThumbType.Simple);
                        } else {
                            // A closed chara bucket shows no samurai and is marked unknown with a
                            // buzzer on tap.
                            samthumb.setSamurai(null, eSamuraiThumbType.Simple);
                            samthumb.setUnknown(true);
                            samthumb.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }
                    break;
                default:
                    yield break;
            }

            //------------------------------
            // Add thumbnails to the grid.
            //
            m_Grid = grid;
            // Each thumbnail is awaited frame by frame until it reports initialized, and only then
            // parented under the grid; Reposition runs once, after all of them are added.
            foreach (iPrefabControllerCommonThumb item in thumblist) {
                while (!item.IsInitialize) {
                    yield return null;
                }
                m_Grid.AddChild(item.Object.transform);
            }
            m_Grid.Reposition();
        }

        public static IEnumerator ReleaseThumbList(iPrefabControllerCommonThumb[] thumbs)
        {
            // All atlas releases are started first so they run side by side; the loop below then
            // waits on each in turn.
            foreach (iPrefabControllerCommonThumb thumb in thumbs) {
                cGameManager.StartCoroutine(thumb.releaseAtlas());
            }
            foreach (iPrefabControllerCommonThumb thumb in thumbs) {
                // Every thumbnail kind is polled with the item thumbnail's state enum, and its
                // transform is removed from the stored grid only after its release finishes.
                while (thumb.checkState(cPrefabControllerCommonItemThumb.eState.InReadyAtlasRelase)) {
                    yield return null;
                }
                m_Grid.RemoveChild(thumb.Object.transform);
            }
        }
    }
}
