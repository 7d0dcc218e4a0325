/*
 * Loads and releases one UI atlas per icon object through the resource manager, with a lock so
 * that loads on the same object run one after another. Atlases loaded with addedList are also kept
 * in a static list, so releaseAtlasAll can free them all at once. A generation counter then tells
 * each object whether its atlas was already freed that way, so it is not released twice.
 * Subclasses supply only the path for an icon number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
    /// 表情アトラス取得用抽象クラス
    /// </summary>
    public abstract class aCommonUI2DIcon
    {
        private static ArrayList s_AtlasAssetList = new ArrayList();
        private static int s_ReleaseAllCount = 0;
        // 登録時のreleaseAtlasAll回数（-1は未登録）
        private int m_ListGeneration = -1;
        /// <summary>
        /// An atlas belongs to this object when it was never listed (-1) or when releaseAtlasAll
        /// has not run since it was registered. Example: registered at count 2, a releaseAtlasAll
        /// raises the count to 3, and the atlas is then left alone.
        /// </summary>
        private bool isAtlasOwned(int generation)
        {
            return generation < 0 || generation == s_ReleaseAllCount;
        }
        /// <summary>
        /// Releases every listed atlas, clears the list and bumps the counter, so objects
        /// registered earlier stop releasing their atlas themselves.
        /// </summary>
        public static void releaseAtlasAll()
        {
            foreach(cUIAtlas atlas in s_AtlasAssetList)
            {
                if(atlas != null)
                {
                    atlas.Release();
                }
            }
            s_AtlasAssetList.Clear();
            s_ReleaseAllCount++;
        }

        public cUIAtlas AtlasAsset{get;private set;}
        /// <summary>
        /// ロック状態
        /// アトラスの参照/開放処理を非同期する為のロック処理
        /// </summary>
        public bool Lock{get;private set;}
        
        /// <summary>
        /// アイコンパスを取得する
        /// </summary>
        /// <param name="icon">アイコン</param>
        /// <returns>アイコンパス</returns>
        public abstract string getIconPath(int icon);

        /// <summary>
        /// アイコンのアトラス情報を非同期読み込み
        /// </summary>
        /// <param name="icon">差分情報</param>
        public IEnumerator loadAtlas(int icon, bool addedList)
        {
            //現在ロック状態から解放するまで待つ
            while(this.Lock == true)
            {
                yield return null;
            }
            
            //古いアトラスを取得
            var old_asset = this.AtlasAsset;
            // The old atlas and its generation are captured before loading, so the old atlas can
            // be released once the new one is in place.
            var old_generation = this.m_ListGeneration;
            
            //ロックを掛ける
            this.Lock = true;
            
            //アトラスを取得
            var rm = cGameManager.GetInstance().ResourceManager;
            var sync = rm.LoadUIAtlasAsync(this.getIconPath(icon));
            while(sync.IsLoading) yield return null;
            
            //アトラスを更新
            this.AtlasAsset = sync.UIAtlas;
            this.m_ListGeneration = addedList ? s_ReleaseAllCount : -1;
            
            //アトラスリストに登録（非同期処理なので必要になる）
            if(addedList)
                s_AtlasAssetList.Add(AtlasAsset);
            
            //非同期情報を解放
            sync.Release();
            
            //古いアトラスを解放
            if(old_asset != null && isAtlasOwned(old_generation))
            {
                // The old atlas is released only after the new one is assigned and only if it is
                // still owned.
                s_AtlasAssetList.Remove(old_asset);
                old_asset.Release();
            }
            
            //ロック解除
            this.Lock = false;
        }
        
        /// <summary>
        /// アトラス情報を解放
        /// </summary>
        public void releaseAtlas()
        {
            // While a load is running this returns without releasing anything, so a release
            // requested during loadAtlas has no effect.
            if(this.Lock)return;
            
            if(this.AtlasAsset != null)
            {
                if(isAtlasOwned(this.m_ListGeneration))
                {
                    s_AtlasAssetList.Remove(this.AtlasAsset);
                    
                    this.AtlasAsset.Release();
                }
                // The reference is cleared even when the atlas was not owned, leaving the object
                // empty and unregistered.
                this.AtlasAsset = null;
                this.m_ListGeneration = -1;
            }
        }
    }
}
