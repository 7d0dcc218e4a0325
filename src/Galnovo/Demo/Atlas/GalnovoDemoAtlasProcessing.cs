/*
 * Loads NGUI atlases for samurai, kunoichi, weapon, weapon-progress and generic item records,
 * assigns them to UISprite targets, and records each loaded entry in a per-kind list so that
 * PurgeAtlas can release them together later. Each Set coroutine, and LoadAtlasWeapon, fetches the
 * record from the scene's ParamManager. It then waits on that record's loader coroutine, started
 * through cGameManager, before it reads the atlas and records the entry.
 * GetItemDataByCategoryAndId turns a category number and an item number into an item record, which
 * can then be passed to SetItemThumbAtlas. The remaining helpers only pick a sprite name within
 * whatever atlas a sprite already holds, or copy a texture between materials.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Galnovo.Demo.StringExtensions;
using Debug = Samurai.Debug;

namespace Galnovo.Demo.Atlas
{
    public class GalnovoDemoAtlasProcessing : aMb
    {
        /// <summary>
        /// Most recently fetched records. The Get methods overwrite these fields on every call, so
        /// each field holds whichever entry was fetched last, not one entry per caller.
        /// </summary>
        Samurai.App.Common.cSamuraiData samuraiData;
        Samurai.App.Common.cWeaponData weaponData;
        Samurai.App.Common.cWeaponProgressItemData weaponProgressItemData;
        /// <summary>
        /// Records whose full atlas was loaded here; PurgeAtlas calls releaseAtlas on these.
        /// Loading the same ID twice records it twice, so it is released once per load.
        /// </summary>
        List<cSamuraiData> samuraiDataList = new List<cSamuraiData>();
        List<cWeaponData> weaponDataList = new List<cWeaponData>();
        List<cWeaponProgressItemData> weaponProgressItemDataList = new List<cWeaponProgressItemData>();
        /// <summary>
        /// Holds any iItemData passed to SetItemThumbAtlas, whatever its category.
        /// </summary>
        List<iItemData> itemDataList = new List<iItemData>();
        List<cKunoichiData> kunoichiDataList = new List<cKunoichiData>();
        /// <summary>
        /// Samurai whose thumbnail atlas was loaded. They are kept apart from samuraiDataList
        /// because the two are released with different calls.
        /// </summary>
        List<cSamuraiData> samuraiThumbDataList = new List<cSamuraiData>();
        

        /// <summary>
        /// サムライデータ取得
        /// </summary>
        public cSamuraiData GetSamuraiData(aSceneController sceneController, eSamurai samuraiID)
        {
            // This only looks the record up in the scene's ParamManager and loads no atlas. The
            // Set methods load the atlas before they read it.
            samuraiData = sceneController.ParamManager.getSamuraiData(samuraiID);
            return samuraiData;
        }

        /// <summary>
        /// サムライアトラスの設定
        /// </summary>
        /// <param name="sceneController"></param>
        /// <param name="samuraiID">サムライキャラクターID</param>
        /// <param name="targetSprite">UISpriteオブジェクト</param>
        /// <param name="spriteName">スプライトプレハブの名前</param>
        /// <returns></returns>
        public IEnumerator SetSamuraiAtlas(aSceneController sceneController, eSamurai samuraiID, UISprite targetSprite, string spriteName)
        {
            samuraiData = GetSamuraiData(sceneController, samuraiID);
            // Runs the loader as its own coroutine through cGameManager and waits for it to
            // finish, so the atlas is ready before the next line reads it.
            yield return cGameManager.StartCoroutine(samuraiData.loadAtlas(false));
            // The atlas is assigned before the sprite name so that the name refers to the newly
            // loaded atlas.
            targetSprite.atlas = samuraiData.getAtlas();
            targetSprite.spriteName = spriteName;
            // The entry is recorded only after the load completes. If this coroutine is stopped
            // before this line, PurgeAtlas will not release this atlas.
            samuraiDataList.Add(samuraiData);
            // This extra yield makes a caller that waits on this coroutine continue one frame
            // later.
            yield return null;
        }

        /// <summary>
        /// サムライサムネイルアトラスの設定
        /// </summary>
        /// <param name="sceneController"></param>
        /// <param name="samuraiID">サムライキャラクターID</param>
        /// <param name="targetSprite">UISpriteオブジェクト</param>
        /// <param name="spriteName">スプライトプレハブの名前</param>
        /// <returns></returns>
        public IEnumerator SetSamuraiThumbnailAtlas(aSceneController sceneController, eSamurai samuraiID, UISprite targetSprite, string spriteName)
        {
            samuraiData = GetSamuraiData(sceneController, samuraiID);
            // Same flow as SetSamuraiAtlas but with the thumbnail atlas. The entry goes to
            // samuraiThumbDataList, so it is released with releaseThumbAtlas.
            yield return cGameManager.StartCoroutine(samuraiData.loadThumbAtlas(false));
            targetSprite.atlas = samuraiData.getThumbAtlas();
            targetSprite.spriteName = spriteName;
            samuraiThumbDataList.Add(samuraiData);
            yield return null;
        }

        /// <summary>
        /// 女忍サムネイルアトラスの設定
        /// </summary>
        /// <param name="sceneController"></param>
        /// <param name="id">女忍ID</param>
        /// <param name="targetSprite">UISpriteオブジェクト</param>
        /// <param name="spriteName">スプライトプレハブの名前</param>
        /// <returns></returns>
        public IEnumerator SetKunoichiThumbnailAtlas(aSceneController sceneController, eKunoichi id, UISprite targetSprite, string spriteName)
        {
            // This path uses a local variable instead of one of the shared fields that the samurai
            // and weapon paths overwrite.
            cKunoichiData data = sceneController.ParamManager.getKunoichiData(id);
            yield return cGameManager.StartCoroutine(data.loadThumbAtlas(false));
            targetSprite.atlas = data.getThumbAtlas();
            targetSprite.spriteName = spriteName;
            kunoichiDataList.Add(data);
            yield return null;
        }

        /// <summary>
        /// 武器データ取得
        /// </summary>
        public cWeaponData GetWeaponData(aSceneController sceneController, eWeapon id)
        {
            weaponData = sceneController.ParamManager.getWeaponData(id);
            return weaponData;
        }

        /// <summary>
        /// 武器アトラスの設定
        /// </summary>
        /// <param name="sceneController"></param>
        /// <param name="id">武器ID</param>
        /// <param name="targetSprite">UISpriteオブジェクト</param>
        /// <param name="spriteName">スプライトプレハブの名前</param>
        /// <returns></returns>
        public IEnumerator SetWeaponAtlas(aSceneController sceneController, eWeapon id, UISprite targetSprite, string spriteName)
        {
            // Recording goes through SetWeaponData, so weapons loaded here and weapons loaded by
            // LoadAtlasWeapon share one list and are purged together.
            weaponData = GetWeaponData(sceneController, id);
            yield return cGameManager.StartCoroutine(weaponData.loadAtlas(false));
            targetSprite.atlas = weaponData.getAtlas();
            targetSprite.spriteName = spriteName;
            SetWeaponData(weaponData);
            yield return null;
        }

        /// <summary>
        /// 武器データをリストに追加する
        /// </summary>
        public void SetWeaponData(cWeaponData weaponData)
        {
            // Records the weapon for PurgeAtlas without loading anything. Any weapon passed here
            // gets releaseAtlas at purge time, whether or not this class loaded its atlas.
            weaponDataList.Add(weaponData);
        }

        /// <summary>
        /// Use this variant when the caller needs the atlas itself instead of a sprite. It loads
        /// and records the weapon as SetWeaponAtlas does, then hands the atlas to callback. A null
        /// callback throws only after the weapon has already been recorded.
        /// </summary>
        public IEnumerator LoadAtlasWeapon(aSceneController scene, eWeapon id, Action<UIAtlas> callback)
        {
            // Even with a local here, GetWeaponData still overwrites the shared weaponData field.
            cWeaponData _data = GetWeaponData(scene, id);
            yield return cGameManager.StartCoroutine(_data.loadAtlas(false));
            UIAtlas _atlas = _data.getAtlas();
            SetWeaponData(_data);
            callback(_atlas);
        }

        /// <summary>
        /// 武器開発素材データ取得
        /// </summary>
        public cWeaponProgressItemData GetWeaponProgressItemData(aSceneController sceneController, eWeaponProgressItem id)
        {
            weaponProgressItemData = sceneController.ParamManager.getWeaponProgressItemData(id);
            return weaponProgressItemData;
        }

        /// <summary>
        /// 武器開発素材アイコンアトラスの設定
        /// </summary>
        /// <param name="sceneController"></param>
        /// <param name="id">武器開発素材ID</param>
        /// <param name="targetSprite">UISpriteオブジェクト</param>
        /// <param name="spriteName">スプライトプレハブの名前</param>
        /// <returns></returns>
        public IEnumerator SetWeaponProgressItemAtlas(aSceneController sceneController, eWeaponProgressItem id, UISprite targetSprite, string spriteName)
        {
            weaponProgressItemData = GetWeaponProgressItemData(sceneController, id);
            // Weapon-progress items are loaded as thumbnail atlases, which matches the
            // releaseThumbAtlas call that PurgeAtlas uses for them.
            yield return cGameManager.StartCoroutine(weaponProgressItemData.loadThumbAtlas(false));
            targetSprite.atlas = weaponProgressItemData.getThumbAtlas();
            targetSprite.spriteName = spriteName;
            weaponProgressItemDataList.Add(weaponProgressItemData);
            yield return null;
        }

        /// <summary>
        /// アイテムアトラスの設定
        /// </summary>
        public IEnumerator SetItemThumbAtlas(Samurai.App.Common.iItemData data, UISprite targetSprite, string spriteName)
        {
            // The caller supplies the record, for example one returned by
            // GetItemDataByCategoryAndId. A null record throws here before anything is recorded.
            yield return cGameManager.StartCoroutine(data.loadThumbAtlas(false));
            targetSprite.atlas = data.getThumbAtlas();
            targetSprite.spriteName = spriteName;
            itemDataList.Add(data);
            yield return null;
        }

        /// <summary>
        /// カテゴリとIDからアイテムデータを取得する
        /// </summary>
        /// <param name="pmng"></param>
        /// <param name="categoryId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public iItemData GetItemDataByCategoryAndId(cGameParamManager pmng, int categoryId, int itemId)
        {
            // Starts as null, so unsupported categories and values with no case fall through to
            // the warning below and are returned as null.
            iItemData _item = null;
            // categoryId is cast to eItemCategory and itemId to that category's own ID enum. For
            // example, a Weapon category with itemId 3 calls getWeaponData((eWeapon)3). Neither
            // number is range-checked here.
            switch ((eItemCategory)categoryId)
            {
                // None, Mark, Samurai, Kunoichi and MultiContinue produce no record. The last four
                // of these also log a warning naming the unsupported category.
                case eItemCategory.None:
                    break;
                case eItemCategory.Boost:
                    _item = pmng.getBoostItemData((eBoostItem)itemId);
                    break;
                case eItemCategory.Mobile:
                    _item = pmng.getMobileItemData((eMobileItem)itemId);
                    break;
                case eItemCategory.Equip:
                    _item = pmng.getEquipItemData((eEquipItem)itemId);
                    break;
                case eItemCategory.Material:
                    _item = pmng.getMaterialItemData((eMaterialItem)itemId);
                    break;
                case eItemCategory.Parts:
                    _item = pmng.getSamuraiPartsData((eSamuraiParts)itemId);
                    break;
                case eItemCategory.Ticket:
                    _item = pmng.getGachaTicketData((eGachaTicket)itemId);
                    break;
                case eItemCategory.SkipTicket:
                    _item = pmng.getSkipTicketData((eSkipTicket)itemId);
                    break;
                case eItemCategory.Event:
                    _item = pmng.getEventItemData((eEventItem)itemId);
                    break;
                case eItemCategory.Casino:
                    _item = pmng.getCasinoItemData((eCasinoItem)itemId);
                    break;
                case eItemCategory.Mark:
                    Debug.LogWarning(name + " error:eItemCategory.Markに対応していません", this);
                    break;
                case eItemCategory.Weapon:
                    _item = pmng.getWeaponData((eWeapon)itemId);
                    break;
                // Money, Gem and Point each have a single record, so itemId is ignored for these
                // categories.
                case eItemCategory.Money:
                    _item = pmng.getMoneyItemData();
                    break;
                case eItemCategory.Samurai:
                    Debug.LogWarning(name + " error:eItemCategory.Samuraiに対応していません", this);
                    break;
                case eItemCategory.Kunoichi:
                    Debug.LogWarning(name + " error:eItemCategory.Kunoichiの取得に対応していません", this);
                    break;
                case eItemCategory.Gem:
                    _item = pmng.getGemItemData();
                    break;
                case eItemCategory.Point:
                    _item = pmng.getPointItemData();
                    break;
                case eItemCategory.WeaponProgress:
                    _item = pmng.getWeaponProgressItemData((eWeaponProgressItem)itemId);
                    break;
                case eItemCategory.MultiContinue:
                    Debug.LogWarning(name + " error:マルチプレイコンティニューアイテムデータのの取得に対応していません", this);
                    break;
            }

            // A missing record is only logged and never thrown, so callers must handle a null
            // return themselves.
            if (_item == null)
            {
                Debug.LogWarning("GetItemDataByCategoryAndId error : GalnovoDemoDataPool.SamuraiPowerup_PreParam is not found");
            }
            // This line logs on every call, whether or not a record was found.
            Debug.Log("categoryId:" + categoryId + " itemId:" + itemId + " data:" + _item);

            return _item;
        }

        /// <summary>
        /// Releases every atlas recorded by the Set methods, LoadAtlasWeapon and SetWeaponData,
        /// then empties the lists, so a second call straight after releases nothing. Records
        /// fetched only through the Get methods are not touched.
        /// </summary>
        public void PurgeAtlas()
        {
            // The count sums all six lists, so a record that was loaded twice is counted twice.
            Debug.Log("PurgeAtlas:" + (samuraiDataList.Count + weaponDataList.Count +
                weaponProgressItemDataList.Count + itemDataList.Count + kunoichiDataList.Count +
                samuraiThumbDataList.Count) + " 個のアトラス削除開始");

            foreach (cSamuraiData data in samuraiDataList)
            {
                data.releaseAtlas();
            }
            // Each list is cleared right after its loop, so a later purge does not release the
            // same entries again.
            samuraiDataList.Clear();

            foreach (cWeaponData data in weaponDataList)
            {
                data.releaseAtlas();
            }
            weaponDataList.Clear();

            // Progress items, generic items, kunoichi entries and samurai thumbnails were loaded as
            // thumbnail atlases, so they are released with the thumbnail call; full samurai atlases
            // and weapons use the full-atlas release.
            foreach (cWeaponProgressItemData data in weaponProgressItemDataList)
            {
                data.releaseThumbAtlas();
            }
            weaponProgressItemDataList.Clear();

            foreach (iItemData data in itemDataList)
            {
                data.releaseThumbAtlas();
            }
            itemDataList.Clear();

            foreach (cKunoichiData data in kunoichiDataList)
            {
                data.releaseThumbAtlas();
            }
            kunoichiDataList.Clear();

            foreach (cSamuraiData data in samuraiThumbDataList)
            {
                data.releaseThumbAtlas();
            }
            samuraiThumbDataList.Clear();
            Debug.Log("PurgeAtlas:アトラス削除完了");
        }

        /// <summary>
        /// 忍者の得意属性アイコンを決める
        /// </summary>
        public void SetElementIcon(UISprite sprite, eElement type)
        {
            Debug.Log("<color=yellow>SetElementIcon:" + type + "</color>");
            // Only the sprite name changes, so the sprite's current atlas must already contain
            // these icon names. None shows the unknown icon, while Max and any value without a
            // case leave the previous name in place.
            switch (type)
            {
                case eElement.None:
                    sprite.spriteName = "c_unknown";
                    break;
                case eElement.Fire:
                    sprite.spriteName = "ck_fire001";
                    break;
                case eElement.Water:
                    sprite.spriteName = "ck_water001";
                    break;
                case eElement.Thunder:
                    sprite.spriteName = "ck_thunder001";
                    break;
                case eElement.Wind:
                    sprite.spriteName = "ck_wind001";
                    break;
                case eElement.Light:
                    sprite.spriteName = "ck_light001";
                    break;
                case eElement.Dark:
                    sprite.spriteName = "ck_dark001";
                    break;
                case eElement.Max:
                    break;
            }
        }
        
        /// <summary>
        /// Copies the texture stored under one property name of getMaterial onto a property of
        /// setMaterial. The copy happens on the coroutine's first step, and the yield only delays
        /// the coroutine's end by one frame.
        /// </summary>
        public IEnumerator getTextureForMaterialSettingTexture(Material getMaterial, string getTextureName, Material setMaterial, string setTextureName)
        {
            setMaterial.SetTexture(setTextureName, getMaterial.GetTexture(getTextureName));
            yield return null;
        }

        /// <summary>
        /// 武器のアイコンを決める
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="type"></param>
        public void SetWeaponTypeIcon(UISprite sprite, eWeaponType type)
        {
            Debug.Log(("SetElementIcon:" + type).LightBlue());

            // As in SetElementIcon, only the name changes, and None and Max keep the previous
            // sprite name. Axe and Staff use sprite names that differ from their enum names.
            switch (type)
            {
                case eWeaponType.None:
                    break;
                case eWeaponType.Sword:
                    sprite.spriteName = "we_sword";
                    break;
                case eWeaponType.Axe:
                    sprite.spriteName = "we_ax";
                    break;
                case eWeaponType.Spear:
                    sprite.spriteName = "we_spear";
                    break;
                case eWeaponType.Bow:
                    sprite.spriteName = "we_bow";
                    break;
                case eWeaponType.Gun:
                    sprite.spriteName = "we_gun";
                    break;
                case eWeaponType.Staff:
                    sprite.spriteName = "we_cane";
                    break;
                case eWeaponType.Material:
                    sprite.spriteName = "we_material";
                    break;
                case eWeaponType.Max:
                    break;
            }
        }
    }
}
