/*
 * Drives the screen where a kunoichi swaps or removes her weapon. Create loads a confirm dialog
 * and builds one thumbnail for each of the player's weapons that passes checkShow. Execute shows
 * the thumbnails and runs a phase loop, and Finish hides everything, sends the equip change to the
 * server and tears it all down. Update, through checkButton, turns taps into an ePhase value that
 * the Execute loop consumes each frame, so the two share only m_Phase, m_Weapon and m_HoldWeapon.
 * Callers must run Create, then Execute, then Finish; Finish ends with Init so the object can be
 * reused.
 */
namespace Samurai.App.Common
{
    using Samurai;
    using Samurai.Network;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cMbPrefabControllerCommonUIKunoichiEquip : cMbPrefabController
    {
        #region Field
        /// <summary>
        /// Cast from the scene passed to Create; it supplies the resource manager and is handed on
        /// to the dialog and the info popup.
        /// </summary>
        private cSceneControllerCommonKunoichiDetail m_ParentScene = null;
        [SerializeField]
        private UIScrollView m_View;
        [SerializeField]
        private UIGrid m_Grid;
        [SerializeField]
        private BoxCollider m_BoxColider;
        [SerializeField]
        private GameObject m_NoItemLabel;
        [SerializeField]
        private cMbUIControlButton m_SortBtn;
        [SerializeField]
        private cMbUIControlButton m_RemoveBtn;

        /// <summary>
        /// One thumb per listed weapon, at the same index as the filtered list in CreateWepObj;
        /// null before Create and after Finish, and an empty array when no weapon qualifies.
        /// </summary>
        private cPrefabControllerCommonItemThumb[] m_Items = null;
        private cMbPrefabControllerCommonUIKunoichiEquipDialogParent m_Dialog = null;
        /// <summary>
        /// Set by Execute. checkButton does nothing until it is set, and its PressReturn and
        /// PressMenu flags feed the phase.
        /// </summary>
        private Samurai.App.Home.cPrefabControllerHomeUIKunoichiDetailCommon m_Common = null;

        private cPlayer m_Player = null;
        private cThumbAtlasManager m_ThumbManager = null;

        private cKunoichi m_Kunoichi = null;
        /// <summary>
        /// Weapon last pressed, shown in the confirm dialog and stored as the change when
        /// confirmed.
        /// </summary>
        private cWeapon m_Weapon = null;
        /// <summary>
        /// Pending result for the server call in Finish: it starts as the worn weapon, becomes the
        /// confirmed pick, and null means unequip.
        /// </summary>
        private cWeapon m_ChangeWeapon = null;
        /// <summary>
        /// Weapon whose thumb was held; shown in the detail popup and cleared after it.
        /// </summary>
        private cWeapon m_HoldWeapon = null;

        /// <summary>
        /// Written by checkButton from Update, then read and reset by the Execute loop; Exit ends
        /// that loop.
        /// </summary>
        private ePhase m_Phase = ePhase.None;

        /// <summary>
        /// Filled when the generic menu asks for another scene, so the caller can leave after
        /// Finish; Init does not clear it.
        /// </summary>
        private string m_NextSceneName = string.Empty;
        #endregion Field

        #region Property
        public string NextSceneName { get { return this.m_NextSceneName; } }
        #endregion Property

        #region Constructor
        public cMbPrefabControllerCommonUIKunoichiEquip(aSceneController parentScene)
        {
        }

        /// <summary>
        /// The engine makes the component of the view with this one.
        /// </summary>
        public cMbPrefabControllerCommonUIKunoichiEquip()
        {
        }
        #endregion Constructor

        #region Method
        public override void Awake()
        {
            base.Awake();
            this.ShowInit();
            // Starts hidden and Execute activates it. Unity defers Start until the object is
            // active, so the InitializeEnd in Start only runs then.
            CSTransform.SetSafeActive(gameObject, false);
        }

        public void Start()
        {
            this.InitializeEnd();
        }

        public void Update()
        {
            // Input is ignored until both init stages are done and while a show or hide animation
            // plays.
            if (IsInitializeEnded == false) { return; }
            if (IsInitizlizeStartEnd == false) { return; }
            if (IsPlaying == true) { return; }
            this.checkButton();
        }

        private void checkButton()
        {
            // There is nothing to poll before Create has built thumbs and Execute has supplied the
            // shared header controls.
            if (this.m_Items == null || this.m_Common == null) { return; }
            // Remove takes priority over return/back, which takes priority over the menu. A held
            // or pressed thumb found below sets the phase after these, so it has the last word in
            // the same call.
            if (this.m_RemoveBtn.State == eBtnState.Release)
            {
                this.m_Phase = ePhase.Remove;
            }
            else if (this.m_Common.PressReturn == true || BackButton == true)
            {
                this.m_Phase = ePhase.Exit;
            }
             else if( this.m_Common.PressMenu )
            {
                // メインメニュー表示（共通）
                GenericUI.ShowGenericMenu();
            }

            // A held thumb opens the detail popup and is checked before a plain press, so a hold
            // wins when both flags are up.
            cPrefabControllerCommonItemThumb control = this.m_Items.FirstOrDefault(x => x.Hold == true);
            if (control != null)
            {
                this.m_Phase = ePhase.Detail;
                this.m_HoldWeapon = control.Weapon;
                return;
            }

            control = this.m_Items.FirstOrDefault(x => x.Press == true);
            if (control == null) { return; }
            this.m_Weapon = control.Weapon;
            this.m_Phase = ePhase.Select;


        }

        public void Setting(eLayer layer)
        {
            // Attaches under the root for the layer and resets local position and scale; with no
            // root the parent becomes null and the object sits at the scene root.
            GameObject root = cUtility.GetRoot(layer, true);
            Transform parent = root == null ? null : root.transform;
            Transform self = this.transform;
            self.parent        = parent;
            self.localPosition = Vector3.zero;
            self.localScale    = Vector3.one;

        }

        public IEnumerator Create(cKunoichi kunoichi, aSceneController parentScene)
        {
            // Init runs first so a dialog left from an earlier run is destroyed and all per-run
            // state is cleared.
            this.Init();
            this.m_ParentScene = (cSceneControllerCommonKunoichiDetail)parentScene;
            
            this.m_Kunoichi = kunoichi;
            // 呼び出し用prefab作成
            cResourceManager rm = this.m_ParentScene.ResourceManager;
            // Loads the dialog prefab bundle, waits for it, instantiates one copy and places it on
            // UI_Over, above this screen.
            cAssetBundle ab = rm.Load("UI/Common/UIKunoichiEquipDialogParent", false);
            while (ab.IsLoading == true) { yield return null; }
            GameObject objTmp = ab.GetObjectFromName("UIKunoichiEquipDialogParent") as GameObject;
            ab.Unload(false);
            GameObject dialogObject = (GameObject)Instantiate(objTmp);
            this.m_Dialog = dialogObject.GetComponent<cMbPrefabControllerCommonUIKunoichiEquipDialogParent>();
            this.m_Dialog.Setting(eLayer.UI_Over, this.m_ParentScene);

            // Thumbs are built only after the dialog exists, and Create completes only when they
            // are ready.
            yield return cGameManager.StartCoroutine(this.CreateWepObj());
            
        }

        private IEnumerator CreateWepObj()
        {
            // 武器一覧を作る
            List<cWeapon> wepLists = new List<cWeapon>();
            // The player is cached lazily; Init clears it, so each Create reads it again.
            if (this.m_Player == null) { this.m_Player = this.GameManager.ParamManager.Player; }

            foreach (cWeapon wep in this.m_Player.KunoichiWeaponList)
            {
                if (this.checkShow(wep) == true) { wepLists.Add(wep); }
            }
            // Preselects the first listed weapon, or null when the list is empty.
            this.m_Weapon = wepLists.Count <= 0 ? null : wepLists[0];
            // Thumbs are created at 0.9 scale. With a count of zero the array stays empty and the
            // loops below do nothing.
            yield return cGameManager.StartCoroutine(createItemArray(this.m_ParentScene, wepLists.Count, eLayer.UI, 0.9f));

            // 描画前にボタンを有効にしておく
            this.m_Items.ForEach(x => x.enableButton(true, true));

            // ThumbAtlasManagerの初期化
            this.m_ThumbManager = new cThumbAtlasManager();
            // The atlas manager receives all thumbs and the collider; Execute starts it and Finish
            // stops it.
            this.m_ThumbManager.add(this.m_Items,this.m_BoxColider);

            // 生成
            Enumerable.Range(0, wepLists.Count).ForEach(i =>
            {
                cPrefabControllerCommonItemThumb constructor = this.m_Items[i];
                constructor.addTo(this.m_View, this.m_Grid);
                constructor.setWeapon(wepLists[i], false, eItemThumbType.Full);
                constructor.setNew(true, true);
                // Only thumbs that pass checkEquip accept presses. The weapon she already wears
                // (same serial) is listed but set to NoInput.
                constructor.setButtonMode(this.checkEquip(wepLists[i]) == false ? eBtnInputMode.NoInput : eBtnInputMode.OnlyPress);
            });

            bool isEmpty = wepLists.Count <= 0;
            // The empty-list label shows only when no weapon passed checkShow.
            CSTransform.SetSafeActive(this.m_NoItemLabel, isEmpty);


        }
        private void DestroyWepObj()
        {
            if (this.m_Items == null) { return; }
            foreach (cPrefabControllerCommonItemThumb item in this.m_Items) { item.Destroy(true); }
            // Nulling the array makes checkButton stop polling until the next Create.
            this.m_Items = null;
        }

        /// <summary>
        /// Waits for every thumb to finish initialising before touching any. It then re-applies
        /// button modes, shows the hidden thumbs and lays out the grid.
        /// </summary>
        private IEnumerator ShowWepObj()
        {
            // thumbItemがなかったら何もしない
            if (this.m_Items.Length <= 0) { yield break; }

            // Itemの準備が完了しているか
            foreach (cPrefabControllerCommonItemThumb itm in this.m_Items)
            {
                while (itm.IsInitialize == false) { yield return null; }
            }

            // セット
            foreach (cPrefabControllerCommonItemThumb itm in this.m_Items)
            {
                // 設定
                itm.setButtonMode(this.checkEquip(itm.Weapon) == false ? eBtnInputMode.NoInput : eBtnInputMode.OnlyPress);
                if (itm.IsShow == false) { itm.Show(0f); }
            }

            // Repositions after showing, so grid spacing and scroll start match the visible
            // thumbs.
            this.m_Grid.Reposition();
            this.m_View.ResetPosition();
            yield return null;
        }

        private void HideWepObj()
        {
            // WepObjがなかったら何もしない
            if (this.m_Items.Length <= 0) { return; }

            foreach (cPrefabControllerCommonItemThumb itm in this.m_Items)
            {
                itm.Hide(0f);
            }
        }

        /// <summary>
        /// Releases atlases one thumb at a time, waiting for each before the next.
        /// </summary>
        private IEnumerator ReleaseThumb()
        {
            // weaponItemがなかったら何もしない
            if (this.m_Items.Length <= 0) { yield break; }

            foreach (cPrefabControllerCommonItemThumb itm in this.m_Items)
            {
                yield return cGameManager.StartCoroutine(itm.releaseAtlas());
            }
        }

        /// <summary>
        /// Starts every atlas load at once without waiting; Execute carries on while they load.
        /// </summary>
        private void LoadThumb()
        {
            // weaponItemがなかったら何もしない
            if (this.m_Items.Length <= 0) { return; }

            foreach (cPrefabControllerCommonItemThumb itm in this.m_Items)
            {
                cGameManager.StartCoroutine(itm.loadAtlas());
            }
        }



        /// <summary>
        /// Runs the screen until the phase reaches Exit, leaving the outcome in m_ChangeWeapon and
        /// NextSceneName for Finish and the caller.
        /// </summary>
        public IEnumerator Execute(Samurai.App.Home.cPrefabControllerHomeUIKunoichiDetailCommon common)
        {
            this.m_Common = common;

            CSTransform.SetSafeActive(gameObject, true);
            // Activation lets Unity run Start, which ends initialisation; this waits for that
            // before loading.
            while (IsInitialize == false) { yield return null; }
            // 読み込み開始
            LoadThumb();
            cGameManager.StartCoroutine(this.m_ThumbManager.execute());

            GenericUI.FadeIn(0);
            this.Show(0);
            yield return cGameManager.StartCoroutine(ShowWepObj());
            // The remove button's parent is shown only when a weapon is currently equipped.
            CSTransform.SetSafeActive(CSTransform.GetParent(this.m_RemoveBtn.gameObject), this.m_Kunoichi.IsWeaponEquip);
            // 演出終了待ち
            while (this.IsPlaying == true) { yield return null; }

            // Starting from the worn weapon means that leaving without a choice gives no change,
            // so ConnectionServerEquip sends nothing.
            this.m_ChangeWeapon = this.m_Kunoichi.Weapon;
            this.m_NextSceneName = string.Empty;
            // ループ呼び出し
            while (this.m_Phase != ePhase.Exit)
            {
                switch (this.m_Phase)
                {
                    case ePhase.Remove:
                        // Null tells the server call in Finish to take the weapon off.
                        this.m_ChangeWeapon = null;
                        this.m_Phase = ePhase.Exit;
                        break;
                    case ePhase.Select:
                        // With a weapon equipped the dialog compares old and new; otherwise it
                        // shows only the new one.
                        if (this.m_Kunoichi.IsWeaponEquip == true)
                        {
                            yield return cGameManager.StartCoroutine(this.m_Dialog.SetDialogIsEquip(this.m_Kunoichi.Weapon, this.m_Weapon, this.m_Kunoichi.Name));
                        }
                        else 
                        {
                            yield return cGameManager.StartCoroutine(this.m_Dialog.SetDialogNonEquip(this.m_Weapon, this.m_Kunoichi.Name));
                        }
                        // 武器の入れ替え
                        if (this.m_Dialog.ChangeWeapon == true)
                        {
                            this.m_ChangeWeapon = this.m_Weapon;
                            this.m_Phase = ePhase.Exit;
                        }
                        else { this.m_Phase = ePhase.None; }
                        break;
                    case ePhase.Detail:
                        // 武器の詳細を呼ぶ
                        if (this.m_HoldWeapon != null)
                        {
                            yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(this.m_ParentScene, this.m_HoldWeapon, eLayer.UI_Over));
                            this.m_HoldWeapon = null;
                        }
                        this.m_Phase = ePhase.None;
                        break;
                    default:
                        // Idle: the generic menu may have asked for another scene, which also ends
                        // this screen.
                        if (GenericUI.GetNextSceneName() != string.Empty)
                        {
                            this.m_NextSceneName = GenericUI.GetNextSceneName();
                            this.m_Phase = ePhase.Exit;
                        }
                        break;
                }
                // One step per frame, which gives Update a chance to set the next phase.
                yield return null;
            }
        }

        public IEnumerator Finish()
        {
            // The order matters: hide, stop the atlas manager, release atlases, then send the
            // equip change, and only after that destroy the thumbs and reset state.
            this.Hide(0);
            this.HideWepObj();
            yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());
            yield return cGameManager.StartCoroutine(this.ReleaseThumb());
            // 装着情報の更新
            yield return cGameManager.StartCoroutine(this.ConnectionServerEquip());

            this.DestroyWepObj();
            this.Init();
        }

        /// <summary>
        /// True only for a weapon of the kunoichi's equip type that is not the one she wears,
        /// compared by serial. A null weapon or no kunoichi gives false.
        /// </summary>
        private bool checkEquip(cWeapon wep)
        {
            if (wep == null) { return false; }
            if (this.m_Kunoichi == null) { return false; }
            if (wep.Data.Type != this.m_Kunoichi.WeaponEquipType) { return false; }
            if (wep.Serial == this.m_Kunoichi.WeaponSerial) { return false; }
            return true;

        }

        /// <summary>
        /// Listing filter: same equip type as the kunoichi and not a material. Unlike checkEquip,
        /// it keeps the worn weapon.
        /// </summary>
        private bool checkShow(cWeapon wep)
        {
            if (wep == null) { return false; }
            if (this.m_Kunoichi == null) { return false; }
            if (wep.Data.Type != this.m_Kunoichi.WeaponEquipType) { return false; }
            if (wep.Data.IsMaterial == true) { return false; }
            return true;
        }

        private IEnumerator ConnectionServerEquip()
        {
            // 武器の変更がなかったらなにもしない
            if (this.m_Kunoichi.Weapon == this.m_ChangeWeapon) { yield break; }

            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            // Sends the kunoichi and the new weapon, or null to remove it, then passes the
            // response code on.
            yield return cGameManager.StartCoroutine(server.kunoichiWeaponEquip(this.m_Kunoichi, this.m_ChangeWeapon));
            eApiResponseCode code = server.ResponseCode;

            yield return cGameManager.StartCoroutine(this.FinishedConnectionServerEquip(code));
        }
        private IEnumerator FinishedConnectionServerEquip(eApiResponseCode responseCode)
        {
            yield break;
        }
        /// <summary>
        /// ThumbItemの配列を作る
        /// </summary>
        /// <param name="parentScene">画面遷移を行うシーンクラス</param>
        /// <param name="count">生成するプレハブの個数</param>
        /// <param name="layer">生成するレイヤー番号</param>
        /// <param name="scale_xy">拡大率</param>
        private IEnumerator createItemArray(aSceneController parentScene, int count, eLayer layer = eLayer.UI, float scale_xy = 1f)
        {
            // 配列
            this.m_Items = new cPrefabControllerCommonItemThumb[count];
            // 配列が無かったら何もしない
            if (this.m_Items == null) { yield break; }
            // With zero thumbs it returns before loading the bundle.
            if (this.m_Items.Length == 0) { yield break; }
            // プレハブの読み込みが終わるまで待つ
            cAssetBundle ab = null;
            cResourceManager rm = parentScene.ResourceManager;
            ab = rm.Load("UI/Common/ItemThumb", false);
            while (ab.IsLoading == true) { yield return null; }
            // 生成

            yield return null;
            // The bundle is loaded once, each thumb is instantiated from it and scaled, and the
            // bundle is unloaded afterwards.
            for (int i = 0; i < m_Items.Length; ++i)
            {
                // 生成
                m_Items[i] = new cPrefabControllerCommonItemThumb(parentScene);
                rm.InstantiatePrefabUI(ab.Object, m_Items[i], layer, string.Empty);
                // スケール変更
                m_Items[i].setThumbScale(scale_xy);
            }
            // 不要になったアセットバンドルを開放
            ab.Unload(false);
            yield break;
        }

        /// <summary>
        /// Resets per-run state and destroys the dialog; m_Common, m_HoldWeapon and m_NextSceneName
        /// are kept.
        /// </summary>
        private void Init()
        {
            this.m_Items = null;
            this.m_Weapon = null;
            this.m_ChangeWeapon = null;
            this.m_Kunoichi = null;
            this.m_Player = null;
            if (this.m_Dialog != null) { this.m_Dialog.Destroy(); }
            this.m_Dialog = null;
            this.m_Phase = ePhase.None;
        }
        #endregion Method

        #region Serialize

        /// <summary>
        /// None polls for a scene change, Select opens the confirm dialog, Detail opens the info
        /// popup, Remove clears the weapon and Exit ends Execute.
        /// </summary>
        private enum ePhase
        {
            None,
            Select,
            Exit,
            Remove,
            Detail,
        }
        #endregion Serialize
    }
}
