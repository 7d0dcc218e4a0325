/*
 * Builds and tears down the thumbnail grid for a catalog page. CreateThumbList picks a thumbnail
 * controller type from the catalog type and creates the whole array. It fills the first
 * CountMaxList entries, showing entries that are not yet open as unknown with a buzzer tap, then
 * waits for every thumbnail to initialize before adding it to the grid. The grid is stored in a
 * static field, so ReleaseThumbList removes thumbnails from whichever grid the last complete build
 * used.
 */
namespace Samurai.App.Home
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Samurai.App.Common;
    using Samurai.App.Home.Catalog;

    /// <summary>
    /// サムネイルアイテムクラス
    /// </summary>
    public class cThumbItem
    {
        /// <summary>
        /// グリッド
        /// </summary>
        private static UIGrid m_Grid;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cThumbItem()
        {
            //処理なし
        }

        /// <summary>
        /// サムネイルリスト作成
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="grid">グリッド</param>
        /// <param name="thumblist">サムネイルリスト</param>
        /// <param name="catalog">カタログリスト</param>
        /// <returns>enumerator</returns>
        public static IEnumerator CreateThumbList(cSceneControllerHomeCatalog parent, UIGrid grid, iPrefabControllerCommonThumb[] thumblist, cCatalogList catalog)
        {
            // サムネ数を取得
            int len = catalog.CountMaxList;
            // An empty catalog exits before m_Grid is set, so any earlier grid stays stored.
            if (len == 0)
            {
                yield break;
            }

            // タイプによって作成するサムネイルを変えます
            switch (catalog.Type)
            {
                case eCatalogType.Enemy:
                    // Each case creates the array with the controller type its cast expects. The
                    // loops only fill entries up to len, and thumblist must hold at least len
                    // entries.
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonEnemyThumb.createArray(parent, thumblist, eLayer.UI, 0.9f));

                    for (int i = 0; i < len; i++)
                    {
                        // 敵サムネイル型へキャスト
                        cPrefabControllerCommonEnemyThumb item = (cPrefabControllerCommonEnemyThumb)thumblist[i];
                        // Unknown entries still get their enemy data. Only the unknown style and
                        // buzzer mode mark them as locked.
                        bool isOpen = catalog.IsOpen(i);
                        // Each enemy is built with the fixed values 1 and 1f.
                        item.setEnemy(new cEnemy(catalog.get<cEnemyData>(i, true), 1, 1f), true);
                        item.setUnknown(!isOpen);
                        item.setNew(false);
                        item.setCatalogStyle();
                        // Buzzer mode is set only when the entry is locked. Open entries keep the
                        // button mode that createArray gave them.
                        if (isOpen == false)
                        {
                            item.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }

                    break;

                case eCatalogType.Samurai:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(parent, thumblist, eLayer.UI, 0.9f));

                    // 侍サムネイル作成処理
                    for (int i = 0; i < len; i++)
                    {
                        // どんなもの? カタログが開いているかどうか
                        bool isopen = catalog.IsOpen(i);

                        // サムネイル侍型へキャスト
                        cPrefabControllerCommonSamuraiThumb item = (cPrefabControllerCommonSamuraiThumb)thumblist[i];
                        // setMax runs before the samurai goes into the thumbnail, so the thumbnail
                        // gets the maxed values.
                        cSamurai sam = new cSamurai(catalog.get<cSamuraiData>(i, true), 0);
                        sam.setMax();
                        item.setSamurai(sam, eSamuraiThumbType.None);
                        item.setCatalogStyle(true);
                        item.setUnknown(!isopen);
                        if (isopen == false)
                        {
                            item.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }

                    break;

                case eCatalogType.Weapon:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(parent, thumblist, eLayer.UI, 0.9f));

                    // 武器
                    for (int i = 0; i < len; i++)
                    {
                        // 武器作成
                        cWeapon weapon = new cWeapon(catalog.get<cWeaponData>(i, true).ID, 0);
                        // The Weapon catalog calls setMax on each weapon. The KunoichiWeapon case
                        // below does not.
                        weapon.setMax();

                        // どんなもの? カタログが開いているかどうか
                        bool isopen = catalog.IsOpen(i);

                        // サムネイルアイテム型へキャスト
                        cPrefabControllerCommonItemThumb item = (cPrefabControllerCommonItemThumb)thumblist[i];
                        item.setWeapon(weapon, true);
                        item.setCatalogStyleWeapon(true);
                        item.setUnknown(!isopen);
                        if (isopen == false)
                        {
                            item.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }

                    break;

                case eCatalogType.KunoichiWeapon:
                    // Apart from the missing setMax, this case matches the Weapon case.
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(parent, thumblist, eLayer.UI, 0.9f));
                    for (int i = 0; i < len; i++)
                    {
                        // 武器作成
                        cWeapon weapon = new cWeapon(catalog.get<cWeaponData>(i, true).ID, 0);

                        // どんなもの? カタログが開いているかどうか
                        bool isopen = catalog.IsOpen(i);

                        // サムネイルアイテム型へキャスト
                        cPrefabControllerCommonItemThumb item = (cPrefabControllerCommonItemThumb)thumblist[i];
                        item.setWeapon(weapon, true);
                        item.setCatalogStyleWeapon(true);
                        item.setUnknown(!isopen);
                        if (isopen == false)
                        {
                            item.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }

                    break;

                case eCatalogType.Item:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(parent, thumblist, eLayer.UI, 0.9f));

                    // ここから本題
                    for (int i = 0; i < len; i++)
                    {
                        // どんなもの? カタログが開いているかどうか
                        bool isopen = catalog.IsOpen(i);

                        // サムネイルアイテムへキャストしたもの
                        cPrefabControllerCommonItemThumb item = (cPrefabControllerCommonItemThumb)thumblist[i];

                        // アイテム
                        cItem citem = catalog.get<cItem>(i, true);

                        // Unlike the other cases, a locked item never receives its data and is
                        // given null instead.
                        item.setUnknown(!isopen);
                        if (isopen == false)
                        {
                            // citem is read for every entry but only used when the entry is open.
                            item.setItem(null, eItemThumbType.Simple);
                            item.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                        else
                        {
                            item.setItem(citem, eItemThumbType.Simple);
                        }
                    }

                    break;

                case eCatalogType.CharaQuest:
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(parent, thumblist, eLayer.UI, 0.9f));

                    // ここから本題
                    for (int i = 0; i < len; i++)
                    {
                        // 開くか
                        bool isopen = catalog.IsOpen(i);

                        // サムネイルアイテムへキャストしたもの
                        cPrefabControllerCommonSamuraiThumb item = (cPrefabControllerCommonSamuraiThumb)thumblist[i];

                        // Only the first quest for the entry is used, through its TermSamurai.
                        cQuestInfomation quest = catalog.getFirst<cQuestInfomation>(i, true);

                        if (isopen == true)
                        {
                            // The samurai is looked up from the scene's parameter manager by the
                            // quest's TermSamurai value.
                            cSamuraiData samdat = parent.ParamManager.getSamuraiData(quest.TermSamurai);
                            item.setSamurai(new cSamurai(samdat, 0), eSamuraiThumbType.Simple);
                        }
                        else
                        {
                            // A locked entry gets a null samurai, and the unknown flag is set only
                            // here. Open entries are never cleared.
                            item.setSamurai(null, eSamuraiThumbType.Simple);
                            item.setUnknown(true);
                            item.setButtonMode(eBtnInputMode.TapBuzzer);
                        }
                    }

                    break;
                // An unsupported type exits without creating thumbnails or setting the grid.
                default:
                    // どうしようもないのでreturn
                    yield break;
            }

            // グリッドを設定
            m_Grid = grid;

            // 全部作りましたよ
            foreach (iPrefabControllerCommonThumb item in thumblist)
            {
                // 初期化 待ち
                while (item.IsInitialize == false)
                {
                    yield return null;
                }

                // Every entry in the array is added, including any beyond len that were left
                // unfilled.
                m_Grid.AddChild(item.Object.transform);
            }

            // Reposition runs once, after all children have been added.
            m_Grid.Reposition();
        }

        /// <summary>
        /// サムネイルリスト解放
        /// </summary>
        /// <param name="thumbs">サムネイルリスト</param>
        /// <returns>enumerator</returns>
        public static IEnumerator ReleaseThumbList(iPrefabControllerCommonThumb[] thumbs)
        {
            // All releases are started before any waiting, so they run at the same time.
            foreach (var thumb in thumbs)
            {
                // サムネイルのアトラスを解除する
                cGameManager.StartCoroutine(thumb.releaseAtlas());
            }

            foreach (var thumb in thumbs)
            {
                // Each thumbnail is removed from the static grid only after it has left
                // State_Exist. Calling this before CreateThumbList has set m_Grid leaves nothing
                // to remove from.
                while (thumb.checkState(iPrefabControllerCommonThumb.State_Exist))
                {
                    yield return null;
                }
                m_Grid.RemoveChild(thumb.Object.transform);
            }
        }
    }
}
