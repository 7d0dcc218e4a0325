/*
 * Builds and runs the standby screen shown before a samurai's rarity-up evolution. It shows the
 * before and after status panels, the required material samurai with their owned counts, the cost
 * and the evolved portrait, then waits for the player to confirm or leave. Execute drives the
 * flow: it reads the source and target samurai from the parent scene, computes the cost, runs
 * Create (which runs CreateMatObj and CreateObjcts), applies text and button state, fades in and
 * polls input. The parent scene is shared state, and this class writes the cost, the evolved
 * samurai and the material serial array to it. Some work is deferred to Update through the
 * m_RqApply and m_RqItemsShow request flags, so it runs only once objects have finished
 * initializing.
 */
namespace Samurai.App.Home
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Samurai.App.Common;
    using Samurai.UI;
    using UnityEngine;

    /// <summary>
    /// 合成ベースクラス.
    /// </summary>
    public class cPrefabControllerHomeUIFusionEvolveStandby : aPrefabController
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerHomeUIFusionEvolveStandby(aSceneController parentScene) : base(parentScene)
        {
            // The cast requires the parent to be the evolve scene controller; any other scene type
            // throws an InvalidCastException here. Through this reference the class exchanges
            // m_Cost, m_NewSam, m_Materials and the old and target samurai.
            this.m_ParentScene = (cSceneControllerHomeFusionEvolve)this.ParentScene;
            this.m_PM = cGameManager.GetInstance().ParamManager;
            return;
        }

        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            // UI references must be bound before ShowInit and before any later method touches
            // labels, grids or the portrait sprite.
            this.initIndexer(this.Object);
            this.ShowInit();
            return;
        }

        /// <summary>
        /// Binds the named UI elements through the prefab's indexer; each string must match an
        /// entry registered on that indexer.
        /// </summary>
        private void initIndexer(GameObject obj)
        {
            this.m_Indexer = obj.GetComponent<cMbUIControlIndexer>();
            this.m_BtnFusion = this.m_Indexer.getComponent<cMbUIControlButton>("BtnEvo");
            this.m_CostTxt = this.m_Indexer.getComponent<UILabel>("CostEvo");
            this.m_Message = this.m_Indexer.getComponent<UILabel>("Message");
            this.m_MessageObj = this.m_Indexer.getGameObject("Message");
            this.m_GridMat = this.m_Indexer.getComponent<UIGrid>("MaterialGrid");
            this.m_GridMatLabel = this.m_Indexer.getComponent<UIGrid>("MaterialCountGrid");
            this.m_GridStatus = this.m_Indexer.getComponent<UIGrid>("StatusGrid");

            // Slots are looked up by index as MatCountObj0 to MatCountObj4 and MatCount0 to
            // MatCount4, which is the same slot index CreateObjcts uses.
            for (int idx = 0; idx < MaxMaterials; ++idx)
            {
                string name1 = string.Format("MatCountObj{0}", idx);
                string name2 = string.Format("MatCount{0}", idx);
                m_MatCnt[idx]    = this.m_Indexer.getGameObject(name1);
                m_MatCntTxt[idx] = this.m_Indexer.getComponent<UILabel>(name2);
            }

            this.m_Fig = this.m_Indexer.getComponent<UISprite>("SamuraiEvolve");
            // The sprite's layout height is read once here and later used as the target height
            // when CreateObjcts rescales the evolved portrait.
            this.m_FigHeight = this.m_Fig.height;
            return;
        }

        /// <summary>
        /// 素材所持数取得.
        /// </summary>
        /// <param name="id">素材id</param>
        /// <returns>値</returns>
        private int getMatCount(eSamurai id)
        {
            // Sums Count over every list entry with the given ID, so both stacked and repeated
            // entries contribute; for example, entries with counts 2 and 1 give 3.
            int count = 0;
            foreach (cSamurai sam in this.m_PM.Player.SamuraiList)
            {
                // Side effect: each distinct ID seen in the player's list is appended once to
                // m_MateCheckList, whether or not it matches id.
                bool check = false;
                for (int idx = 0; idx < this.m_MateCheckList.Count; ++idx)
                {
                    if (this.m_MateCheckList[idx] == sam.ID)
                    {
                        check = true;
                        break;
                    }
                }

                if (!check)
                {
                    this.m_MateCheckList.Add(sam.ID);
                }

                if (sam.ID != id)
                {
                    continue;
                }

                count = count + sam.Count;

                // 同じ武将をいくつも持てるのでbreakしない.
            }

            return count;
        }

        /// <summary>
        /// serial格納.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="idxtop">top.</param>
        /// <param name="count">Count.</param>
        private void addMatSerial(eSamurai id, int idxtop, int count)
        {
            // When findSamurai returns null, no slot is written and those m_Materials entries keep
            // their default of 0.
            cSamurai metarial = this.m_PM.Player.findSamurai(id);
            if (metarial == null)
            {
                return;
            }

            // Fills `count` consecutive slots from idxtop, taking each owned entry of this ID up to its Count.
            int idx = idxtop;
            foreach (cSamurai sam in this.m_PM.Player.SamuraiList)
            {
                if (sam.ID != id)
                {
                    continue;
                }

                // An entry with Count 3 writes its single Serial into up to three consecutive
                // slots; if the player owns fewer than count, the trailing slots stay 0.
                for (int n = 0; n < sam.Count && idx < idxtop + count; ++n, ++idx)
                {
                    this.m_ParentScene.m_Materials[idx] = sam.Serial;
                }
            }

            return;
        }

        /// <summary>
        /// パラメータ初期化.
        /// </summary>
        private void initParam()
        {
            // The cost is stored on the parent scene, and Apply and SetErrorMessage read it back
            // from there, so this must run before Apply.
            this.m_ParentScene.m_Cost = this.m_ParentScene.SynthUtil.getRareUpCost(this.m_Samurai);
            return;
        }

        /// <summary>
        /// オブジェクト生成.
        /// </summary>
        /// <returns>コルーチン.</returns>
        private IEnumerator CreateObjcts()
        {
            // Builds per-slot material data from the target's RarityUpFeedId table, decides per
            // slot whether owned stock covers it, fills the parent scene's serial array and sizes
            // the evolved portrait. m_MatList and m_MatCount must be empty on entry, which the
            // ReleaseMatObj call at the start of Create ensures.
            cSamurai sam = this.m_Samurai;

            // Three parallel lists keyed by position: the distinct material IDs, the remaining
            // owned count for each ID, and how many slots demand it.
            var tmpidlist  = new List<eSamurai>();
            var havecntlist = new List<int>();
            var needcntlist = new List<int>();

            for (int i = 0; i < MaxMaterials; i++)
            {
                eSamurai id = sam.Data.RarityUpFeedId[i];
                // A zero ID ends the feed list, so m_MaterialNum counts only the slots before the
                // first zero.
                if (id == 0)
                {
                    break;
                }

                bool check = tmpidlist.Any(v => v == id);

                // count is the total owned for this ID and is recorded for every slot, even a
                // repeated ID; a duplicate keeps its first-seen position in tmpidlist, and each
                // new ID starts with a need of 0.
                int count = this.getMatCount(id);
                if (!check)
                {
                    tmpidlist.Add(id);
                    havecntlist.Add(count);
                    needcntlist.Add(0);
                }

                cSamuraiData samuraidata = this.m_PM.getSamuraiData(id);
                cSamurai     mat = new cSamurai(samuraidata, 0);
                this.m_MatList.Add(mat);
                this.m_MatCount.Add(count);
            }

            // Fixes how many material cells CreateMatObj builds and how many ReleaseMatObj later
            // tears down.
            this.m_MaterialNum = this.m_MatList.Count;

            // GridにSamuraiObject作成
            yield return cGameManager.StartCoroutine(this.CreateMatObj());

            bool matok = true;

            // Second pass hands out owned stock slot by slot. Example: feed IDs A, A, B with one A
            // and no B owned. Slot 0 takes the A (enough), slot 1 finds A's remaining count at 0
            // (shortage), and slot 2 finds B at 0 (shortage). matok ends false, and needcntlist
            // ends as A=2, B=1.
            for (int i = 0; i < MaxMaterials; i++)
            {
                eSamurai id = sam.Data.RarityUpFeedId[i];

                // Zero entries hide their count label; unlike the first pass, this loop continues
                // past them.
                if (id == 0)
                {
                    CSTransform.SetSafeActive(this.m_MatCnt[i], false);
                    continue;
                }

                CSTransform.SetSafeActive(this.m_MatCnt[i], true);

                bool enf = false;
                for (int j = 0; j < tmpidlist.Count; j++)
                {
                    if (tmpidlist[j] != id)
                    {
                        continue;
                    }

                    // havecntlist can go negative, because only whether it was positive before
                    // this decrement matters. needcntlist still counts the slot, so addMatSerial
                    // is asked to fill it.
                    enf = (havecntlist[j] > 0);
                    --havecntlist[j];
                    ++needcntlist[j];
                    break;
                }

                cPrefabControllerHomeUICellItem itm = this.m_ItemMat[i];
                itm.Show();

                // The label shows the total owned for the ID, not the per-slot remainder, so
                // repeated slots of one ID show the same number; only the format switches to the
                // shortage style.
                int cnt = this.m_MatCount[i];
                if (!enf)
                {
                    this.m_MatCntTxt[i].text = string.Format(Text.Get("CommonPossessionFormatSimpleShortage"), cnt);
                    matok = false;
                }
                else
                {
                    this.m_MatCntTxt[i].text = string.Format(Text.Get("CommonPossessionFormatSimple"), cnt);
                }
            }

            // m_Materials gets one entry per required slot and is filled in blocks per distinct
            // ID: with needs A=2 and B=1, A fills indices 0–1 and B fills index 2.
            int idxtop = 0;
            this.m_ParentScene.m_Materials = new uint[this.m_MaterialNum];
            for (int i = 0; i < needcntlist.Count; i++)
            {
                this.addMatSerial(tmpidlist[i], idxtop, needcntlist[i]);
                idxtop += needcntlist[i];
            }

            // Stored for SetErrorMessage, which blocks the evolution when any slot is short.
            this.m_MatComp = matok;

            // 顔画像作成
            if (this.m_After != null)
            {
                cSamurai sm = this.m_After;

                this.m_Fig.atlas = sm.getAtlas();

                // Scales the portrait to keep its aspect ratio while matching the height captured
                // in initIndexer. Example: a captured height of 200 and an atlas size of 100x150
                // give a scale of 200/150, so the width is 133 and the height 200 after truncation
                // to int. A zero atlas height leaves the scale at 1 and uses the raw atlas size.
                Vector2 sz = sm.getAtlasSize(this.m_Fig.spriteName);
                float   sc = 1.0f;
                if (sz.y > 0.0f)
                {
                    sc = this.m_FigHeight / sz.y;
                }

                this.m_Fig.width = (int)(sz.x * sc);
                this.m_Fig.height = (int)(sz.y * sc);
            }
            
            yield break;
        }

        /// <summary>
        /// 開始呼び出し.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
            return;
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            // Deferred requests run only after initialization has ended and while no animation is
            // playing; until then they stay set and are retried each frame.
            if (!this.IsInitialize)
            {
                return;
            }

            if (this.IsPlaying)
            {
                return;
            }

            if (this.m_RqApply)
            {
                this.Apply();
            }

            // ShowItems keeps its own request flag set until every item is visible, so Update
            // retries it frame by frame.
            if (this.m_RqItemsShow)
            {
                this.ShowItems();
            }

            return;
        }

        /// <summary>
        /// 生成.
        /// </summary>
        /// <returns>コルーチン.</returns>
        public IEnumerator Create()
        {
            // Reset here so that an OnDestroy during this coroutine can be detected after
            // CreateObjcts.
            this.m_Destroy = false;
            // Clears the cells and status panels of any earlier run, so the lists and grids start
            // empty.
            this.ReleaseMatObj();
            // A non-zero NextId names the evolved form, which is also published to the parent
            // scene as m_NewSam.
            if (this.m_Before.Data.NextId != 0)
            {
                cSamuraiData dat = this.m_PM.getSamuraiData(this.m_Before.Data.NextId);
                this.m_After = new cSamurai(dat, 0);

                this.m_ParentScene.m_NewSam = this.m_After;
            }

            if (this.m_Before != null)
            {
                yield return cGameManager.StartCoroutine(this.m_Before.loadAtlas());
            }

            if (this.m_After != null)
            {
                yield return cGameManager.StartCoroutine(this.m_After.loadAtlas());
                if (this.m_Before != null)
                {
                    // The evolved preview takes the source's maximum private level, parts level,
                    // equipment and additive parameters, so the status panels compare the source
                    // with what it would become.
                    this.m_After.Level = this.m_Before.PrivateLevelMax;
                    this.m_After.SamuraiPartsLevel = this.m_Before.SamuraiPartsLevel;
                    this.m_After.setEquipItems(this.m_Before);

                    this.m_After.Additive = new cSamuraiAdditiveParam(this.m_Before.Additive);

                    // 武器はそのままコピーするとユニークIDが重複する可能性があるのでコピーを作ってセットする
                    if (this.m_Before.getWeapon() != null)
                    {
                        cWeapon weapon = new cWeapon(this.m_Before.getWeapon());
                        weapon.Equip = false;
                        this.m_After.setWeapon(weapon);
                    }
                }
            }

            // 進化前、進化後の順にStatusインスタンス作成.
            for (int idx = 0; idx < 2; idx++)
            {
                cSamurai sm = this.m_Before;
                if (idx == 1)
                {
                    sm = this.m_After;
                }

                // Index 0 shows the source and index 1 the evolved form. Both are started without
                // waiting, and each receives m_Before as the comparison base and true for the easy
                // layout.
                this.m_InfoSam[idx] = new cPrefabControllerHomeUIFusionItem(this.ParentScene);
                cGameManager.StartCoroutine(this.m_InfoSam[idx].Create(sm, this.m_Before, true));
            }

            for (int idx = 0; idx < 2; idx++)
            {
                if (this.m_InfoSam[idx] == null)
                {
                    continue;
                }

                // Waits for each panel to finish initializing before adding it to the status grid,
                // so the before panel is always added first.
                while (!this.m_InfoSam[idx].IsInitialize)
                {
                    yield return null;
                }

                this.m_GridStatus.AddChild (this.m_InfoSam[idx].Object.transform);
            }

            yield return cGameManager.StartCoroutine(this.CreateObjcts());

            // OnDestroy sets m_Destroy; if the controller was destroyed while loading, the objects
            // created here are released instead of applied.
            if (this.m_Destroy)
            {
                this.ReleaseObj();
                yield break;
            }

            // ここでObjectの生成を完了させ、次のフレームからUpdate()でApplyを実行します.
            yield return null;
            this.m_RqApply = true;
            yield break;
        }

        /// <summary>
        /// 素材オブジェクト生成.
        /// </summary>
        /// <returns>コルーチン.</returns>
        private IEnumerator CreateMatObj()
        {
            // With no materials, no cell array is created, and ReleaseMatObj has nothing to visit
            // because its loop runs to m_MaterialNum.
            if (this.m_MaterialNum == 0)
            {
                yield break;
            }

            // Cells are created into the fixed five-slot m_ItemMat array at thumbnail scale; only
            // the first m_MaterialNum of them are configured and attached below.
            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUICellItem.createCellItemArray(this.ParentScene, this.m_ItemMat, eLayer.UI, THUMBSCAlE));
            for (int i = 0; i < this.m_MaterialNum; i++)
            {
                cPrefabControllerHomeUICellItem item = this.m_ItemMat[i];

                // Serial is set to the slot index, and input is disabled on material cells.
                item.Serial = i;
                item.setButtonMode(eBtnInputMode.NoInput);
                this.m_GridMat.AddChild(item.Object.transform);
                item.setSamurai(this.m_MatList[i], eSamuraiThumbType.Simple);

                yield return cGameManager.StartCoroutine(item.loadAtlas());
            }

            // Grid.Repositionはここで呼ばない.
            yield break;
        }

        /// <summary>
        /// オブジェクト開放.
        /// </summary>
        private void ReleaseObj()
        {
            // Tears down the cells and panels first, then releases both atlases and drops the
            // before and after samurai.
            this.ReleaseMatObj();
            this.ReleaseAtlas();
            return;
        }

        private void ReleaseMatObj()
        {
            // Only the first m_MaterialNum cells are visited, so m_MaterialNum must still hold the
            // count from CreateObjcts when this runs; it is reset to 0 at the end.
            for (int i = 0; i < this.m_MaterialNum; i++)
            {
                cPrefabControllerHomeUICellItem gm = this.m_ItemMat[i];
                if (gm == null)
                {
                    continue;
                }

                this.m_GridMat.RemoveChild(gm.Object.transform);
                gm.Destroy();
                this.m_ItemMat[i] = null; 
            }
            this.m_MaterialNum = 0;

            this.m_MatList.Clear();
            this.m_MatCount.Clear();

            // Also destroys both status panels, which Create rebuilds on each run.
            for (int i = 0; i < 2; i++)
            {
                if (this.m_InfoSam[i] == null)
                {
                    continue;
                }

                this.m_GridStatus.RemoveChild(this.m_InfoSam[i].Object.transform);
                this.m_InfoSam[i].Destroy();
                this.m_InfoSam[i] = null;
            }
            return;
        }

        /// <summary>
        /// 廃棄.
        /// </summary>
        public override void OnDestroy()
        {
            this.ReleaseObj();
            // The flag lets a Create coroutine that is still running notice the destruction and
            // release again before it stops.
            this.m_Destroy = true;
            return;
        }

        /// <summary>
        /// Atlas解放.
        /// </summary>
        private void ReleaseAtlas()
        {
            // The after samurai's atlas also backs the portrait sprite, so the sprite's atlas
            // reference is cleared along with it.
            if (this.m_After != null)
            {
                this.m_After.releaseAtlas();
                this.m_After = null;
                this.m_Fig.atlas = null;
            }

            if (this.m_Before != null)
            {
                this.m_Before.releaseAtlas();
                this.m_Before = null;
            }

            return;
        }

        /// <summary>
        /// 進化決定ボタン取得プロパティ.
        /// </summary>
        public bool BtnFusion
        {
            get
            {
                // Returns false when the button was never bound.
                if (this.m_BtnFusion == null)
                {
                    return false;
                }

                // True only in the Release state; Execute polls this every frame to detect the
                // confirm tap.
                if (this.m_BtnFusion.State == eBtnState.Release)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 素材ボタンINDEX取得プロパティ.
        /// </summary>
        public int BtnMaterials
        {
            get
            {
                // Always -1; material cells on this screen are created with input disabled.
                return -1;
            }
        }

        /// <summary>
        /// 状態反映.
        /// </summary>
        private void Apply()
        {
            // Cleared so Update does not run Apply again until ShowItems or Create requests it.
            this.m_RqApply = false;

            int cost  = this.m_ParentScene.m_Cost;
            // Formats the cost with thousands separators, so 12345 becomes "12,345"; when the cost
            // exceeds the player's money, the CommonNumeratorOver format wraps it.
            string cs = string.Format("{0:#,0}", cost);
            if (cost <= this.m_PM.Player.Money)
            {
                this.m_CostTxt.text = cs;
            }
            else
            {
                this.m_CostTxt.text = string.Format(Text.Get("CommonNumeratorOver"), cs);
            }

            bool messageenable = false;

            // SetErrorMessage returns true when evolution is allowed, which enables the button and
            // hides the message; false switches the button to TapBuzzer mode and shows the reason.
            messageenable = this.SetErrorMessage(cost);

            if (messageenable)
            {
                this.m_BtnFusion.Mode = eBtnInputMode.Enable;
                CSTransform.SetSafeActive(this.m_MessageObj, false);
            }
            else
            {
                this.m_BtnFusion.Mode = eBtnInputMode.TapBuzzer;
                this.m_Message.text = this.m_TxtMessage;
                CSTransform.SetSafeActive(this.m_MessageObj, true);
            }

            // Both grids are repositioned here rather than in CreateMatObj, after the items have
            // been added and shown.
            this.m_GridMat.Reposition();
            this.m_GridMatLabel.Reposition();
            return;
        }

        /// <summary>
        /// Checks level, then materials, then money; the first failing check sets m_TxtMessage and
        /// returns false, so only one reason is shown. The level check requires the target to be at
        /// its PrivateLevelMax.
        /// </summary>
        public bool SetErrorMessage(int cost)
        {
            if (this.m_Samurai.Level < this.m_Samurai.PrivateLevelMax)
            {
                this.m_TxtMessage = Text.Get("HomeSynthShortageLv");
                return false;
            }
            if (!this.m_MatComp)
            {
                this.m_TxtMessage = Text.Get("HomeSynthShortageMaterial");
                return false;
            }

            if (ParentScene.ParamManager.Player.Money < cost)
            {
                this.m_TxtMessage = Text.Get("HomeSynthShortageMoney");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 進化待機処理.
        /// </summary>
        /// <returns>コルーチン.</returns>
        public IEnumerator Execute()
        {
            // Reset so that DoFusion reports false unless this run ends through the confirm
            // button.
            m_DoFusion = false;

            // 合成対象武将取得.
            this.m_Before = this.m_ParentScene.m_OldSam;
            // Both samurai must be set on the parent scene before Execute runs. m_Before is the
            // source shown in the before panel, and m_Samurai is the target whose level, cost and
            // feed list are checked.
            this.m_Samurai = this.m_ParentScene.m_Target;

            // 合成効果初期化.
            this.initParam();

            // ローディングマーク表示開始.
            GenericUI.ShowLoading(true);

            // プレハブ生成.
            yield return cGameManager.StartCoroutine(this.Create());

            // ローディングマーク表示終了.
            GenericUI.ShowLoading(false);

            // プレハブ生成終了を待つ.
            while (!this.IsInitialize)
            {
                // Waits for Start to call InitializeEnd before applying and showing.
                yield return null;
            }

            // Apply and ShowItems run at once here; ShowItems also leaves its request flag set, so
            // Update finishes showing any items that are not yet initialized.
            this.Apply();
            this.Show();
            this.ShowItems();

            // フェードイン.
            ParentScene.GenericUI.FadeIn();

            // 入力待ち.
            while (true)
            {
                // The first of three conditions ends the loop: the confirm button sets DoFusion;
                // the exit button counts only while the generic menu is closed; or the parent's
                // CheckMenu reports a menu action.
                if (this.BtnFusion)
                {
                    m_DoFusion = true;
                    break;
                }
                else if (m_ParentScene.BtnExit && !GenericUI.IsGenericMenuShow)
                {
                    break;
                }
                else if (m_ParentScene.CheckMenu())
                {
                    break;
                }

                yield return null;
            }

            // フェードアウト時に表示を消す.
            ParentScene.GenericUI.FadeOut();

            // Items are hidden only after the fade-out finishes, so they stay visible while the
            // screen fades.
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            this.Hide();
            this.HideItems();
            yield break;
        }

        public bool DoFusion
        {
            get
            {
                return this.m_DoFusion;
            }
        }

        /// <summary>
        /// 表示項目.
        /// </summary>
        public void ShowItems()
        {
            // Set first, so that an early return below leaves the request pending for Update to
            // retry.
            this.m_RqItemsShow = true;

            // Any status panel or material cell that is missing or not yet initialized postpones
            // showing everything.
            for (int idx = 0; idx < 2; idx++)
            {
                if (this.m_InfoSam[idx] == null)
                {
                    return;
                }
                else if (!this.m_InfoSam[idx].IsInitialize)
                {
                    return;
                }
            }

            for (int idx = 0; idx < this.m_MaterialNum; idx++)
            {
                if (this.m_ItemMat[idx] == null)
                {
                    return;
                }
                else if (!this.m_ItemMat[idx].IsInitialize)
                {
                    return;
                }
            }

            // check stays true only if every item was already showing. A pass that has to call
            // Show leaves the request set, and a later pass that finds everything visible clears
            // it and requests Apply.
            bool check = true;
            for (int idx = 0; idx < 2; idx++)
            {
                if (!this.m_InfoSam[idx].IsShow)
                {
                    check = false;
                    this.m_InfoSam[idx].Show();
                }
            }

            for (int idx = 0; idx < this.m_MaterialNum; idx++)
            {
                if (!this.m_ItemMat[idx].IsShow)
                {
                    check = false;
                    this.m_ItemMat[idx].Show();
                }
            }

            if (check)
            {
                this.m_RqItemsShow = false;
                this.m_RqApply = true;
            }
            return;
        }

        /// <summary>
        /// 非表示項目.
        /// </summary>
        public void HideItems()
        {
            // Null entries are skipped, so this can be called before creation or after release.
            for (int idx = 0; idx < 2; idx++)
            {
                if (this.m_InfoSam[idx] != null)
                {
                    this.m_InfoSam[idx].Hide();
                }
            }

            for (int idx = 0; idx < this.m_MaterialNum; idx++)
            {
                if (this.m_ItemMat[idx] != null)
                {
                    this.m_ItemMat[idx].Hide();
                }
            }
            return;
        }

        #region 定数.

        // サムネイルスケール
        private const float THUMBSCAlE = 0.6f;

        // 素材最大数
        private const int MaxMaterials = 5;

        #endregion

        #region フィールド.

        // インデックサアクセス用.
        private cMbUIControlIndexer m_Indexer;

        // 進化決定ボタン.
        private cMbUIControlButton m_BtnFusion;
        
        // 合成費用テキスト.
        private UILabel m_CostTxt;

        // メッセージテキスト.
        private UILabel m_Message;

        // メッセージ非表示用.
        private GameObject m_MessageObj;

        // 素材テキスト配列.
        private UILabel[] m_MatCntTxt = new UILabel[MaxMaterials];

        // 素材カウント配列.
        private GameObject[] m_MatCnt = new GameObject[MaxMaterials];

        // 素材グリッド.
        private UIGrid m_GridMat;

        // 素材テキストグリッド.
        private UIGrid m_GridMatLabel;

        // ステータスターゲットグリッド.
        private UIGrid m_GridStatus;

        // 顔グラフィック.
        private UISprite m_Fig;

        // ターゲットサムライ.
        private cSamurai m_Samurai = null;

        // 合成先.
        private cSamurai m_After = null;

        // 合成元.
        private cSamurai m_Before = null;

        // ターゲットサムライ表示用.
        private cPrefabControllerHomeUIFusionItem[] m_InfoSam = new cPrefabControllerHomeUIFusionItem[2];

        // 素材用.
        private cPrefabControllerHomeUICellItem[] m_ItemMat = new cPrefabControllerHomeUICellItem[MaxMaterials];

        // 反映要求.
        private bool m_RqApply = false;

        // 廃棄.
        private bool m_Destroy = false;

        /// <summary>
        /// True only when Execute ended through the confirm button; read through DoFusion.
        /// </summary>
        private bool m_DoFusion = false;

        // 項目表示要求.
        private bool m_RqItemsShow = false;

        // メッセージ.
        private string m_TxtMessage = string.Empty;

        /// <summary>
        /// Parameter manager captured in the constructor and used for the player's samurai list,
        /// money and samurai data lookups.
        /// </summary>
        private cGameParamManager m_PM;

        // 素材数
        private int m_MaterialNum = 0;

        // 素材リスト.
        private List<eSamurai> m_MateCheckList = new List<eSamurai>();
        /// <summary>
        /// One display samurai per required slot in feed order; m_MatCount holds the total owned
        /// for the same slot index.
        /// </summary>
        private List<cSamurai> m_MatList = new List<cSamurai>();
        private List<int> m_MatCount    = new List<int>();

        // 親シーン.
        private cSceneControllerHomeFusionEvolve m_ParentScene;

        /// <summary>
        /// True when owned stock covers every material slot; set at the end of CreateObjcts.
        /// </summary>
        private bool m_MatComp = false;

        /// <summary>
        /// Portrait height read from the sprite in initIndexer, used as the target height when the
        /// evolved portrait is rescaled.
        /// </summary>
        private int m_FigHeight;

        #endregion
    }
}
