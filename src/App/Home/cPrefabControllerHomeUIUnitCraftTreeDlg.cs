/*
 * Drives a dialog that shows how one equipped item of a samurai or kunoichi is crafted: its stats,
 * the recipe materials with owned and needed counts, the cost against the player's money, and the
 * quests that drop a chosen item. Create loads the thumbnails and the dialog prefab, Awake binds
 * the named controls, SetSamurai or SetKunoichi picks the unit, and Execute then runs the dialog
 * as a coroutine state machine. Execute repeatedly runs execCompose, execMaterialInfo or
 * execItemInfo; each one reads the button flags that Update polls every frame, sets
 * m_CraftTreeState and returns, until the state becomes None. Stage panels built by
 * CreateStagePanel stay alive after a return to compose mode and feed the campaign ID list that
 * the compose loop checks. After Execute ends, the caller reads Attached, isGotoQuest and the
 * quest properties.
 */
using System.Collections.Generic;

namespace Samurai.App.Home
{
    using System.Collections;
    using Common;
    using Samurai.UI;
    using UnityEngine;
    using Samurai.App.UICommon;
    using Samurai.Network;

    /// <summary>
    /// 装備生成ダイアログ
    /// </summary>
    public class cPrefabControllerHomeUIUnitCraftTreeDlg : aPrefabController
    {
        /// <summary>
        /// 装備生成行動状態
        /// </summary>
        private enum eCraftTreeState
        {
            // ダイアログ終了
            None,

            // 生成モード
            Compose,

            // 生成に使用する素材の情報
            MateInfo,

            // 装備品の素材情報
            ItemInfo,
        }

        /// <summary>
        /// 素材の最大数
        /// </summary>
        private const int MATERIALS_MAX = 4;

        /// <summary>
        /// Local Y positions that RepositionMaterials restores: Y1 for the composition block and Y2
        /// for the material info block. Both are 0.
        /// </summary>
        private const float FIRSTPOSITION_Y1 = 0.0f;
        private const float FIRSTPOSITION_Y2 = 0.0f;

        /// <summary>
        /// Shown as the denominator next to the owned count of the crafted item by
        /// setPossessionNum. It only formats the label and limits nothing here.
        /// </summary>
        private const int ITEM_MAX = 999;   // 所持アイテムの最大値

        /// <summary>
        /// Screen position passed to CreateUIParticleFromPosition for the craft effect. The same
        /// values give both the spawn point and the controller's local position.
        /// </summary>
        private const int COMPOSE_X = 234;
        private const int COMPOSE_Y = 42;

        // 侍
        private cSamurai m_Samurai = null;

        /// <summary>
        /// Set by SetKunoichi. GetEquipItem, canCompose, canEquip and IsEquip consult it only when
        /// m_Samurai is null, while canMaterialCompose lets it override m_Samurai when both are
        /// set.
        /// </summary>
        private cKunoichi m_Kunoichi = null;

        /// <summary>
        /// Looks up every named child of the dialog prefab. It is bound in Awake, so anything that
        /// touches labels, buttons or anchors must run after the prefab has been instantiated by
        /// Create.
        /// </summary>
        private cMbUIControlIndexer m_Indexer = null;

        // 装備を進化するボタン
        private cMbUIControlButton m_ExecButton = null;

        /// <summary>
        /// This and the other press flags are rewritten by Update each frame, either from the
        /// buttons when idle or to false while IsPlaying. The Press* properties read them.
        /// </summary>
        private bool m_pressExec = false;

        // ダイアログを閉じるボタン
        private cMbUIControlButton m_CloseButton = null;
        /// <summary>
        /// A tap on the background counts as a close; Update ORs it with CloseButton into
        /// m_pressClose.
        /// </summary>
        private cMbUIControlButton m_BgButton = null;

        private bool m_pressClose = false;

        // 戻るボタン
        private cMbUIControlButton m_BackButton = null;

        private bool m_pressBack = false;

        // 装着ボタン
        private cMbUIControlButton m_AttachButton = null;

        private bool m_pressAttach = false;

        // ウィンドウアニメーション
        private cMbUIInOutAnimationTween m_WindowAnim = null;

        /// <summary>
        /// Tween roots of the left and right windows. ResetWindowPosition zeroes their local
        /// positions at the start of the next Execute after a close.
        /// </summary>
        private GameObject m_LeftWinRoot = null;
        private GameObject m_RightWinRoot = null;

        // 装備素材アイコン
        private cPrefabControllerHomeUIUnitAccessoryItem m_ItemThumb_L = null;
        /// <summary>
        /// The right thumbnail is the tappable one. PressItem reads it and ItemInfoMode counts its
        /// item, while the left one is switched to NoInput in setupThumbnails.
        /// </summary>
        private cPrefabControllerHomeUIUnitAccessoryItem m_ItemThumb_R = null;

        // 素材アイコンプレハブ
        private cPrefabControllerHomeUIUnitAccessoryItem[] m_MaterialThumb = new cPrefabControllerHomeUIUnitAccessoryItem[MATERIALS_MAX];

        // 装備素材のアイコンの位置
        private GameObject m_ItmePosL;
        /// <summary>
        /// Anchors for the two equipment thumbnails; addThumbnail parents the thumbnails under them
        /// again on each SetUp.
        /// </summary>
        private GameObject m_ItmePosR;

        // 素材アイコンの位置
        private GameObject[] m_ItemPos = new GameObject[MATERIALS_MAX];

        // 装備合成の部分
        private GameObject m_Composition = null;

        // 素材情報モード時MaterialInfo以外を格納
        private GameObject m_OnlyCompositeMode = null;

        // 「ちょうごうするダイアログ」が上昇するときに必要
        private GameObject m_BtnAndCostObj = null;

        // 合成素材の部分
        private GameObject m_MaterialsObj = null;

        /// <summary>
        /// Laid out again by RepositionMaterials each time compose mode starts.
        /// </summary>
        private UIGrid m_MaterialsGrid = null;

        // 合成素材情報
        private GameObject m_MaterialInfo = null;

        // 装備素材を入手できる場所のない素材
        private GameObject m_NoGetPlace = null;

        /// <summary>
        /// Background behind the stat text. SetUp hides it when makeFlavor returns an empty string.
        /// </summary>
        private GameObject m_FlavorBG = null;

        // テキスト
        private UILabel m_NameL = null;
        private UILabel m_NameR = null;
        private UILabel m_InfoL = null;
        private UILabel m_NumL = null;
        private UILabel m_NumMaxL = null;
        private UILabel m_Money = null;
        private UILabel m_Cost = null;
        private UILabel m_GuideMessage = null;

        // 合成ボタンのスプライト
        private UISprite m_SpriteMaterialComposite = null;
        /// <summary>
        /// Sprite names that setEnableExecButton swaps onto m_SpriteMaterialComposite, depending on
        /// canMaterialCompose.
        /// </summary>
        private readonly string materialCompositeEnableButtonName = "btn_mt_compo";
        private readonly string materialCompositeDisableButtonName = "btn_mt_compo_disable";

        // 上位装備を持っている時には装備してはダメなりね
        private UILabel m_ItemCaution = null;

        // ダイアログアニメーション
        private cMbUIInOutAnimationTween m_DlgAnim = null;

        // ダイアログアニメーションボタン
        private cMbUIControlButton m_DlgAnimButton = null;

        /// <summary>
        /// Set by Update from DlgAnimButton. Unlike the other four flags, ResetButtonInput does not
        /// clear it.
        /// </summary>
        private bool m_pressDlgAnim = false;

        /// <summary>
        /// True while the slide-out dialog is open. PlayDlgAnim toggles it, and Execute with
        /// autoOpenMaterial opens the dialog only when this is false.
        /// </summary>
        private bool m_OpenDlg = false;

        /// <summary>
        /// Set whenever the close button ends the dialog. The next Execute then calls
        /// ResetWindowPosition, which clears it again.
        /// </summary>
        private bool m_ResetFlag = false;

        // 入力された装備の情報
        private cItem m_Item = null;

        // ウィンドウ上部に表示されている素材の情報
        private cItem m_StageInfoItem = null;

        /// <summary>
        /// Quest taken from a tapped stage panel. A nonzero value makes isGotoQuest true, which
        /// ends the info loops, and Execute sets it back to zero at its start.
        /// </summary>
        private int m_questID = 0;
        private int m_stageQuestID = 0;
        private eQuestDifficulty m_difficulty;

        // 期限のあるキャンペーンIDリスト
        private uint[] m_ApCampaignIDList = null;

        // 説明が現在選択しているスロット
        private int m_StageInfoSlot = -1;

        // 各素材情報
        private cItem[] m_Materials = new cItem[MATERIALS_MAX];

        // ステージパネルの一覧
        private ArrayList m_StagePanel = new ArrayList();

        /// <summary>
        /// Equipment slot chosen by SetUp. Every check in setEnableExecButton is made against this
        /// slot.
        /// </summary>
        private int m_EquipSlot = -1;

        /// <summary>
        /// When true, the next execCompose (or an Execute with autoOpenMaterial) skips SetUp. A
        /// return from an info mode therefore keeps the current selection and thumbnails instead of
        /// rebuilding them. The flag is cleared right after that check.
        /// </summary>
        private bool m_NoSet = false;

        /// <summary>
        /// Exposed through Attached. Only the attach button sets it, and only when that button ends
        /// the dialog.
        /// </summary>
        private bool m_AttachAccessory = false;
        /// <summary>
        /// The caller's permission to attach. setEnableExecButton ANDs it with canEquip to decide
        /// the attach button's mode.
        /// </summary>
        private bool m_canset = true;

        /// <summary>
        /// Slot passed to Execute; SetUp reuses it on each fresh round of compose mode.
        /// </summary>
        private int m_AccessorySelectSlot = 0;

        /// <summary>
        /// Current mode of the Execute loop. Each exec* method sets the next mode before it
        /// returns, and None ends the loop.
        /// </summary>
        private eCraftTreeState m_CraftTreeState = eCraftTreeState.Compose;

        // 生成する装備ID
        private eEquipItem m_AccessoryID = eEquipItem.None;

        /// <summary>
        /// Effect settings loaded on the first craft and released at the end of Execute. While this
        /// is null, CreateUIParticleFromPosition spawns nothing.
        /// </summary>
        private cSoCommonSettings m_Particles = null;


        /// <summary>
        /// 装備生成補助責務クラス
        /// </summary>
        private cSynthUtil m_SynthUtil;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene"></param>
        /// <param name="synthUtil"></param>
        public cPrefabControllerHomeUIUnitCraftTreeDlg(aSceneController parentScene, cSynthUtil synthUtil) : base(parentScene)
        {
            // Kept for makeEquipItem, which is the only call made on this instance; every other
            // helper is called statically on cSynthUtil.
            this.m_SynthUtil = synthUtil;
        }

        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <returns></returns>
        public IEnumerator Create()
        {
            // Loads the thumbnail asset bundle first, yielding one frame at a time until the load
            // finishes.
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Home/UIUnitAccessoryItem", false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            // The six thumbnail create coroutines (left, right and four materials) are pooled
            // here. cCoroutine.Run then advances them together until all are done, rather than
            // running them one after another.
            ArrayList corList = new ArrayList();

            m_ItemThumb_L = new cPrefabControllerHomeUIUnitAccessoryItem(ParentScene, true);
            cCoroutine.Pool(m_ItemThumb_L.Create(null, -1, ab, "ItemL", null), corList, false);

            m_ItemThumb_R = new cPrefabControllerHomeUIUnitAccessoryItem(ParentScene, true);
            cCoroutine.Pool(m_ItemThumb_R.Create(null, -1, ab, "ItemR", null), corList, false);

            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                m_MaterialThumb[i] = new cPrefabControllerHomeUIUnitAccessoryItem(ParentScene, true);
                cCoroutine.Pool(m_MaterialThumb[i].Create(null, -1, ab, "Item" + i, null), corList, false);
            }

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }

            // The thumbnail bundle is unloaded with false once every thumbnail exists. The dialog
            // prefab bundle is then loaded and awaited the same way.
            ab.Unload(false);

            ab = rm.Load("UI/Home/UIUnitCraftTreeDlg", false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            // Instantiates the dialog on the UI_Over layer with this controller attached. Awake
            // binds the controls from this object, so SetSamurai, SetKunoichi and SetUp can only
            // run after this step.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);

            ab.Unload(false);
        }

        /// <summary>
        /// 所持サムライを登録
        /// </summary>
        /// <param name="sam"></param>
        public void SetSamurai(cSamurai sam)
        {
            this.m_Samurai = sam;

            // m_ItemCaution is assigned in Awake, so this call needs the prefab instantiated
            // first. SetKunoichi writes a different caution key.
            this.m_ItemCaution.text = Text.Get("GrowthAccessoryDlgCaution_2");
        }

        public void SetKunoichi(cKunoichi kuno)
        {
            this.m_Kunoichi = kuno;
            // Setting the kunoichi does not clear m_Samurai. If both are set, most checks still go
            // through the samurai.
            this.m_ItemCaution.text = Text.Get("GrowthAccessoryDlgCaution_Kumoichi");
        }

        /// <summary>
        /// 表示するサムライを変更する
        /// </summary>
        /// <param name="sam"></param>
        public void ChangeSamurai(cSamurai sam)
        {
            // Updates the unit and refreshes counts, cost and buttons for the same slot. m_Item,
            // the names and the thumbnails stay as SetUp last built them.
            this.SetSamurai(sam);
            this.ShowUpdate();
        }

        /// <summary>
        /// 装着装備IDを取得
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="equipCheck"></param>
        /// <returns>装備ID</returns>
        private eEquipItem GetEquipItem(int slot, bool equipCheck = false)
        {
            // The samurai takes precedence over the kunoichi. With neither unit set, the result is
            // None.
            if (null != m_Samurai)
            {
                return m_Samurai.getEquipItem(slot, false);
            }
            else if (null != m_Kunoichi)
            {
                return m_Kunoichi.getEquipItem(slot);
            }

            return eEquipItem.None;
        }

        /// <summary>
        /// 表示する情報を登録
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="canset"></param>
        public void SetUp(int slot, bool canset = true)
        {
            this.ResetButtonInput();

            m_EquipSlot = slot;

            // 合成履歴によるツリー方式を撤廃
            eEquipItem eid = GetEquipItem(m_EquipSlot);

            // The equipped ID is wrapped as a standalone Equip-category item. The recipe, the
            // cost, the names and the thumbnails are all keyed off its ID.
            cItem item = new cItem(eItemCategory.Equip, (uint)eid);

            m_AccessoryID = eid;

            this.m_Item = item;

            this.m_canset = canset;

            this.m_NameL.text = this.m_Item.Name;
            this.m_NameR.text = this.m_Item.Name;

            // An empty flavor string, meaning no positive stat, hides FlavorBG on the next line.
            string flavorText = this.makeFlavor(eid);

            this.m_InfoL.text = flavorText;
            CSTransform.SetSafeActive(this.m_FlavorBG, !string.IsNullOrEmpty(flavorText));

            // ShowUpdate needs m_Item and m_EquipSlot, which are set above. The thumbnails are
            // rebuilt after it.
            this.ShowUpdate();
            this.setupThumbnails();
        }

        /// <summary>
        /// ボタン入力の初期化をはかる
        /// </summary>
        public void ResetButtonInput()
        {
            this.m_pressExec = false;
            this.m_pressBack = false;
            this.m_pressAttach = false;
            this.m_pressClose = false;
        }

        /// <summary>
        /// 素材の登録
        /// </summary>
        private void setMaterials()
        {
            // 素材情報を取得,参照のみだが、軽量なので値コピーで
            cCompositeMaterials material = cSynthUtil.getEquipMaterials((eEquipItem)this.m_Item.ID);

            // 必要な素材数を取得
            int matarialNum = cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID);

            // 必要素材分のみ処理
            int i = 0;
            // For each recipe slot i (0-based), the prefab children are numbered i+1. For example,
            // slot 0 fills Material1, Count1 and Need1.
            for (; i < matarialNum; i++)
            {
                // 対象となる素材とそれを持っていれば
                // その個数を取得
                CSTransform.SetSafeActive(this.m_Indexer.getGameObject("Material" + (i + 1)), true);

                // The owned count falls back to 0 when the player has none of the material.
                // m_Materials[i] keeps whatever find returned, null included.
                cItem item = GameManager.ParamManager.Player.ItemList.find(material.getItem(i));
                m_Materials[i] = item;
                var poss = 0;

                if (item != null)
                {
                    poss = item.Count;
                }

                // 必要な素材数を取得
                var need = material.getCount(i);

                // それを表示に登録
                cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Count" + (i + 1), text =>
                {
                    text.text = poss.ToString();
                });

                cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "Need" + (i + 1), text =>
                {
                    text.text = need.ToString();
                });
            }

            // 必要素材分以下は無効化
            for (; i < MATERIALS_MAX; i++)
            {
                // i continues from the material count. With 2 needed materials, Material3 and
                // Material4 are hidden.
                CSTransform.SetSafeActive(this.m_Indexer.getGameObject("Material" + (i + 1)), false);
            }

            // 必要素材の数に合わせて、長さを変更
            cUtility.searchIndexAndSetupComponent<UISprite>(this.m_Indexer, "HorizontalLine", spr =>
            {
                // The connector line grows by 100 for each extra material: 1 material gives 6, 3
                // give 206, and 4 give 306.
                spr.width = 6 + (matarialNum - 1) * 100;
            });
        }

        /// <summary>
        /// 注釈文章を構築する
        /// </summary>
        /// <param name="id">対象となる装備</param>
        /// <returns></returns>
        private string makeFlavor(eEquipItem id)
        {
            cGameParamManager parm = cGameManager.GetInstance().ParamManager;

            var data = parm.getEquipItemData(id);

            var flavor = string.Empty;
            var format = "{0}+{1}";
            // Counts the stats on the current line and is reset to 0 at each line break.
            int disp_count = 0;

            // Zero or negative stats are skipped, so an item with no positive stat yields an empty
            // string. The order of these checks fixes the order of the stats in the text.
            if (data.HP > 0) // HP
            {
                flavor += string.Format(format, Text.Get("CommonHPTitle"), data.HP);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }

            if (data.Atk > 0) // 攻撃
            {
                flavor += string.Format(format, Text.Get("CommonAtkTitle"), data.Atk);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Sp_Atk_Disp > 0) // 精神攻撃
            {
                flavor += string.Format(format, Text.Get("CommonCrtAtkTitle2"), data.Sp_Atk_Disp);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.MAtk > 0)
            {
                flavor += string.Format(format, Text.Get("CommonMAtkTitle"), data.MAtk);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Sp_MAtk_Disp > 0) // 精神魔法攻撃
            {
                flavor += string.Format(format, Text.Get("CommonCrtMAtkTitle2"), data.Sp_MAtk_Disp);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Def > 0)
            {
                flavor += string.Format(format, Text.Get("CommonDefTitle"), data.Def);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Sp_Def_Disp > 0) // 精神防御
            {
                flavor += string.Format(format, Text.Get("CommonCrtDefTitle2"), data.Sp_Def_Disp);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.MDef > 0)
            {
                flavor += string.Format(format, Text.Get("CommonMDefTitle"), data.MDef);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Sp_MDef_Disp > 0) // 精神魔法防御表示
            {
                flavor += string.Format(format, Text.Get("CommonCrtMDefTitle2"), data.Sp_MDef_Disp);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Agi > 0)
            {
                flavor += string.Format(format, Text.Get("CommonAgiTitle"), data.Agi);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Luck > 0)
            {
                flavor += string.Format(format, Text.Get("CommonLuckTitle"), data.Luck);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Faith > 0)
            {
                flavor += string.Format(format, Text.Get("CommonFaithTitle"), data.Faith);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }
            if (data.Care > 0)
            {
                flavor += string.Format(format, Text.Get("CommonCareTitle"), data.Care);
                if (++disp_count == 3)
                {
                    disp_count = 0;
                    flavor += "\n";
                }
                else
                {
                    flavor += "　";
                }
            }

            return flavor;
        }

        /// <summary>
        /// 素材情報を再構成しにいく
        /// </summary>
        public void RepositionMaterials()
        {
            // Restores the compose layout: the grid is laid out again, both blocks return to their
            // starting Y, the compose parts are shown and the material info block is hidden.
            this.m_MaterialsGrid.Reposition();
            this.m_Composition.transform.SetLocalY(FIRSTPOSITION_Y1);
            CSTransform.SetSafeActive(this.m_OnlyCompositeMode, true);
            CSTransform.SetSafeActive(this.m_BtnAndCostObj, true);
            CSTransform.SetSafeActive(this.m_MaterialsObj, true);
            this.m_MaterialInfo.transform.SetLocalY(FIRSTPOSITION_Y2);
            CSTransform.SetSafeActive(this.m_MaterialInfo, false);

            // 文字を緑に 
            var materialCount = cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID);
            // Every recipe thumbnail is highlighted. The info modes later highlight only the
            // selected one.
            for (var i = 0; i < materialCount; i++)
            {
                this.m_MaterialThumb[i].SetHighLight(true);
            }
        }

        /// <summary>
        /// サムネイル追加関数
        /// </summary>
        /// <param name="thumb_prefab"></param>
        /// <param name="place"></param>
        /// <param name="scale"></param>
        private void addThumbnail(cPrefabControllerHomeUIUnitAccessoryItem thumb_prefab, GameObject place, float scale = 1.0f)
        {
            // Registers the thumbnail as a child controller, then parents it under the anchor at
            // its origin with the given scale; z scale stays 1.
            this.AddChildPrefabController(thumb_prefab);
            // アイテムアイコンの設定
            thumb_prefab.Object.transform.parent = place.transform;
            thumb_prefab.Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            thumb_prefab.Object.transform.localScale = new Vector3(scale, scale, 1.0f);
        }

        /// <summary>
        /// サムネイルの設定をはかる
        /// </summary>
        private void setupThumbnails()
        {
            // アイテムアイコンの設定
            this.m_ItemThumb_L.setData(this.m_Item);
            this.addThumbnail(this.m_ItemThumb_L, this.m_ItmePosL, 1.0f);
            // Only the right thumbnail answers taps, which is the one PressItem reads.
            this.m_ItemThumb_L.setButtonMode(eBtnInputMode.NoInput);

            // アイテムアイコンの設定
            this.m_ItemThumb_R.setData(this.m_Item);
            this.addThumbnail(this.m_ItemThumb_R, this.m_ItmePosR, 1.0f);

            // 素材情報を取得,参照のみだが、軽量なので値コピーで
            cCompositeMaterials material = cSynthUtil.getEquipMaterials((eEquipItem)this.m_Item.ID);

            // Material thumbnails are built as Material-category items from the recipe IDs,
            // whether or not the player owns them. Only the first getEquipMaterialsNum slots get
            // data and an anchor.
            for (var i = 0; i < cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID); i++)
            {
                // 対象となる素材とそれを持っていれば
                // その個数を取得
                var item = new cItem(eItemCategory.Material, (uint)material.getItem(i));

                // その素材アイコンの設定
                this.m_MaterialThumb[i].setData(item);
                this.addThumbnail(this.m_MaterialThumb[i], this.m_ItemPos[i], 1.0f);
            }
        }

        /// <summary>
        /// 情報を更新しにいく
        /// </summary>
        public void ShowUpdate()
        {
            // 素材再構成
            this.setMaterials();

            // 所持数を更新
            this.setPossessionNum();

            // 所持金を更新
            this.setMoney();

            // お値段は?
            this.setPrice();

            // 合成ボタンの有効状態を更新
            this.setEnableExecButton();
        }

        /// <summary>
        /// 装備アイテムの個数更新
        /// </summary>
        private void setPossessionNum()
        {
            // Looks up the owned count of the crafted equipment by its equip ID; if none is owned,
            // 0 is shown. The max label formats ITEM_MAX with the denominator text.
            cItem item = GameManager.ParamManager.Player.ItemList.find(this.m_Item.EquipItem.ID);

            int possessionCount = 0;

            if (item != null)
            {
                possessionCount = item.Count;
            }

            this.m_NumL.text = possessionCount.ToString();
            this.m_NumMaxL.text = string.Format(Text.Get("CommonDenominator"), ITEM_MAX);
        }

        /// <summary>
        /// お金の更新
        /// </summary>
        private void setMoney()
        {
            int money = GameManager.ParamManager.Player.Money;

            // The money label is optional; when it is missing, the update is skipped.
            if (this.m_Money != null)
            {
                this.m_Money.text = money.ToString();
            }
        }

        /// <summary>
        /// 装備生成値段更新
        /// </summary>
        private void setPrice()
        {
            int money = GameManager.ParamManager.Player.Money;

            // The pink format is used only when the cost exceeds the player's money; equal money
            // shows the plain number. For example, money 500 with cost 600 shows the pink text,
            // while money 600 with cost 600 shows "600".
            int cost = cSynthUtil.calcEquipSynthCost((eEquipItem)this.m_Item.ID);

            if (cost > money)
            {
                this.m_Cost.text = string.Format(Text.Get("HomePharmacyNumPink"), cost);
            }
            else
            {
                this.m_Cost.text = cost.ToString();
            }
        }

        /// <summary>
        /// 現在の装備を合成素材として他の装備に利用することが
        /// できるか
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        private bool canCompose(int slot)
        {
            // The samurai is checked first. With no unit set, crafting is reported as impossible.
            if (m_Samurai != null)
            {
                return cSynthUtil.canSynthEquip(m_Samurai, slot);
            }
            else if (m_Kunoichi != null)
            {
                return cSynthUtil.canSynthEquip(m_Kunoichi, slot);
            }

            return false;
        }

        /// <summary>
        /// 現在の装備は他の生成素材として利用できるか
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        private bool canMaterialCompose(int slot)
        {
            // Unlike the other checks, a kunoichi overrides a samurai here when both are set. With
            // neither set, the None ID is passed to canMaterialCompose.
            eEquipItem eid = eEquipItem.None;

            if (m_Samurai != null)
            {
                eid = m_Samurai.getEquipItem(slot, false);
            }

            if (m_Kunoichi != null)
            {
                eid = m_Kunoichi.getEquipItem(slot);
            }

            return cSynthUtil.canMaterialCompose(eid);
        }

        /// <summary>
        /// 装着できるかどうか
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        private bool canEquip(int slot)
        {
            // The samurai is checked first. With no unit set, nothing can be attached.
            if (m_Samurai != null)
            {
                cItem item = null;

                bool can_set = cSynthUtil.canEquip(m_Samurai, slot, ref item);

                return can_set;
            }
            else if (m_Kunoichi != null)
            {
                return cSynthUtil.canEquip(m_Kunoichi, slot);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reports whether the slot counts as equipped. setEnableExecButton uses it to switch the
        /// guide text to the equipped warning.
        /// </summary>
        private bool IsEquip(int slot)
        {
            if (m_Samurai != null)
            {
                return cSynthUtil.checkEquipped(m_Samurai, slot);
            }
            else if (m_Kunoichi != null)
            {
                return m_Kunoichi.IsEquipAccessory(slot);
            }

            return false;
        }

        /// <summary>
        /// 合成boutanを使用可能にするかどうか
        /// </summary>
        private void setEnableExecButton()
        {
            // 対象装備IDを取得
            // bool 合成可能かどうか
            bool cancompose = this.canCompose(m_EquipSlot);

            // 無効なら灰色にする
            this.m_ExecButton.Mode = cancompose ? eBtnInputMode.Normal : eBtnInputMode.NoInput;

            // 装着可能かどうか？
            bool canequip = m_canset && this.canEquip(m_EquipSlot);

            // Attaching needs both the caller's permission given to SetUp and canEquip for the
            // slot.
            this.m_AttachButton.Mode = canequip ? eBtnInputMode.Normal : eBtnInputMode.NoInput;

            bool canMaterialCompose = this.canMaterialCompose(m_EquipSlot);

            // The same check drives both the sprite and DlgAnimButton. The slide-out panel can
            // therefore only be toggled when the equipment is usable as a material.
            this.m_SpriteMaterialComposite.spriteName = canMaterialCompose ? materialCompositeEnableButtonName : materialCompositeDisableButtonName;

            this.m_DlgAnimButton.Mode = canMaterialCompose ? eBtnInputMode.Normal : eBtnInputMode.NoInput;

            // 装着中以上か？
            bool isEquip = IsEquip(m_EquipSlot);

            // The guide label is optional. The equipped warning wins over the unit-specific key,
            // and the kunoichi variant is chosen only when a kunoichi is set.
            if (m_GuideMessage != null)
            {
                var isKunoichi = m_Kunoichi != null;
                var key = isKunoichi ? "CommonAccessoryWarnKuno_2" : "CommonAccessoryWarn_2";

                this.m_GuideMessage.text = Text.Get(isEquip ? "CommonAccessoryWarn_Equipped_2" : key);
            }
        }

        // ---------素材参照モード ---------

        /// <summary>
        /// 素材の情報モードにする
        /// </summary>
        public void ItemInfoMode()
        {
            // Old stage panels are destroyed first; execItemInfo builds new ones afterwards
            // through CreateStagePanel.
            this.ClearStagePanel();

            // Item info hides the material row and the button/cost block and shows the info block,
            // unlike MaterialInfoMode, which keeps the material row visible.
            CSTransform.SetSafeActive(this.m_MaterialsObj, false);
            CSTransform.SetSafeActive(this.m_OnlyCompositeMode, true);
            CSTransform.SetSafeActive(this.m_BtnAndCostObj, false);
            CSTransform.SetSafeActive(this.m_MaterialInfo, true);
            CSTransform.SetSafeActive(this.m_NoGetPlace, false);

            // 装備の所持数を表示
            cItem checkItem = GameManager.ParamManager.Player.ItemList.find(this.m_ItemThumb_R.Item.EquipItem.ID);

            // Owned count of the right thumbnail's equipment; 0 when the player has none.
            var HavePossessions = (checkItem == null) ? 0 : checkItem.Count;

            var lbl = this.m_Indexer.getComponent<UILabel>("ItemCount_Info");

            lbl.text = string.Format(Text.Get("GrowthAccessoryMaterialItemCount"), HavePossessions);
        }

        /// <summary>
        /// 素材の情報モードにする
        /// </summary>
        public void MaterialInfoMode()
        {
            // Entered only from execCompose after PressMaterials has stored a slot in
            // m_StageInfoSlot, so that slot indexes a material thumbnail here.
            ClearStagePanel();

            CSTransform.SetSafeActive(this.m_OnlyCompositeMode, true);
            CSTransform.SetSafeActive(this.m_BtnAndCostObj, false);
            CSTransform.SetSafeActive(this.m_MaterialInfo, true);
            CSTransform.SetSafeActive(this.m_MaterialsObj, true);
            CSTransform.SetSafeActive(this.m_NoGetPlace, false);

            // 文字を緑に 
            int matarialNum = cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID);

            for (int i = 0; i < matarialNum; i++)
            {
                // Only the selected material stays highlighted.
                this.m_MaterialThumb[i].SetHighLight((i == m_StageInfoSlot) && (m_StageInfoSlot != -1));
            }

            cItem checkItem = GameManager.ParamManager.Player.ItemList.find(m_MaterialThumb[m_StageInfoSlot].Item.MaterialItem.ID);

            var possessions = (checkItem != null) ? checkItem.Count : 0;
            var lbl = this.m_Indexer.getComponent<UILabel>("ItemCount_Info");
            lbl.text = string.Format(Text.Get("GrowthAccessoryMaterialItemCount"), possessions);

            // ステージ選択用の文言
            if (m_StageInfoSlot != -1)
            {
                // The right-hand name switches from the crafted item to the selected material.
                this.m_NameR.text = m_MaterialThumb[m_StageInfoSlot].Name;
            }
        }

        /// <summary>
        /// 入手方法が記されたパネルを表示
        /// </summary>
        public void ShowStagePanel()
        {
            // そんなに一度に処理しても嬉しくないかもよ
            for (int i = 0; i < m_StagePanel.Count; i++)
            {
                // Shows every panel created by CreateStagePanel in one pass.
                cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];
                panel.Show();
            }
        }

        /// <summary>
        /// 合成モードにする
        /// </summary>
        /// <param name="activeInfo"></param>
        public void CompositeMode(bool activeInfo = false)
        {
            // Clears the material selection, so the next material tapped counts as a change in
            // PressMaterials. Stage panels and the campaign list are left as they are.
            m_StageInfoItem = null;
            m_StageInfoSlot = -1;

            // activeInfo keeps the info block visible during the return animation. The callers
            // that pass true call HideInfo once the animation ends.
            CSTransform.SetSafeActive(this.m_MaterialInfo, activeInfo);
            CSTransform.SetSafeActive(this.m_OnlyCompositeMode, true);
            CSTransform.SetSafeActive(this.m_BtnAndCostObj, true);
            CSTransform.SetSafeActive(this.m_MaterialsObj, true);
            CSTransform.SetSafeActive(this.m_NoGetPlace, false);

            // 文字を緑に 
            int matarialNum = cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID);

            for (int i = 0; i < matarialNum; i++)
            {
                this.m_MaterialThumb[i].SetHighLight(true);
            }

            // Restores the crafted item's name in place of a selected material's name.
            this.m_NameR.text = this.m_Item.Name;
        }

        /// <summary>
        /// 素材情報モード中に素材の説明を表示しない
        /// </summary>
        public void HideInfo()
        {
            CSTransform.SetSafeActive(this.m_MaterialInfo, false);
        }

        /// <summary>
        /// 素材情報を動的に変更する
        /// </summary>
        public void ChangeMaterialInfo()
        {
            // Called from execMaterialInfo after PressMaterials picks a different slot. It updates
            // the highlight, the name and the owned count, and the loop then rebuilds the stage
            // panels for the new material.
            CSTransform.SetSafeActive(this.m_NoGetPlace, false);

            var matarialNum = cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID);

            for (var i = 0; i < matarialNum; i++)
            {
                this.m_MaterialThumb[i].SetHighLight(i == m_StageInfoSlot);
            }

            if (m_StageInfoSlot != -1)
            {
                this.m_NameR.text = m_MaterialThumb[m_StageInfoSlot].Name;
            }

            cItem checkItem = GameManager.ParamManager.Player.ItemList.find(m_MaterialThumb[m_StageInfoSlot].Item.MaterialItem.ID);

            var possessions = (checkItem != null) ? checkItem.Count : 0;

            var lbl = this.m_Indexer.getComponent<UILabel>("ItemCount_Info");

            lbl.text = string.Format(Text.Get("GrowthAccessoryMaterialItemCount"), possessions);
        }

        /// <summary>
        /// 要求したIDリストをサーバーへ問い合わせ回復薬クエストの入場回数を更新する
        /// </summary>
        /// <param name="dropQuest"></param>
        /// <returns></returns>
        public static IEnumerator syncEntryCount(List<cQuestMaterialDrop.cQuestData> dropQuest)
        {
            // Collects each distinct quest ID in the drop list whose quest has an entry limit,
            // then asks the server for play counts in batches of 20.
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cQuestTable qt = pm.QuestTable;

            ArrayList limitList = new ArrayList();

            for (int i = 0; i < dropQuest.Count; ++i)
            {
                int questID = dropQuest[i].ID;
                // Duplicate IDs are skipped, so each limited quest is requested once.
                if (limitList.Contains(questID))
                {
                    continue;
                }

                cQuestInfomation q_info = qt.get(questID);

                if (q_info.checkEntryLimit())
                {
                    limitList.Add(questID);
                }
            }

            // Nothing is sent when no quest in the list has an entry limit.
            if (limitList.Count > 0)
            {
                // The MultiDifficulty flag of the first limited quest picks the server call for
                // every batch.
                cQuestInfomation info = pm.QuestTable.get((int)limitList[0]);

                // Batches hold at most 20 IDs. For example, 45 IDs are sent as 0–19, 20–39 and
                // 40–44, with the last count trimmed from 20 to 45 - 40 = 5.
                for (int i = 0; i < limitList.Count; i += 20)
                {
                    int start = i;
                    int count = 20;

                    if (start + count > limitList.Count)
                    {
                        count = limitList.Count - start;
                    }

                    // ArrayList.ToArray(typeof(int)) returns an Array, which is cast to int[] for
                    // the server call.
                    int[] idlist = (int[])limitList.GetRange(start, count).ToArray(typeof(int));

                    if (info.MultiDifficulty)
                    {
                        // Each batch waits for its request to finish before the next one starts.
                        yield return cGameManager.StartCoroutine(pm.GameServer.getQuestPlayCount2(idlist));
                    }
                    else
                    {
                        yield return cGameManager.StartCoroutine(pm.GameServer.getQuestPlayCount(idlist));
                    }
                }
            }
        }

        /// <summary>
        /// ステージ表示パネルを生成する
        /// </summary>
        /// <returns></returns>
        public IEnumerator CreateStagePanel()
        {
            // m_StageInfoItem, set by PressItem or PressMaterials, is the item whose drop quests
            // are listed.
            ClearStagePanel();

            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cQuestMaterialDrop questTable = pm.GetQuestMaterialDrop();

            // A null result means the item has no drop quests; the NoGetPlace notice is shown
            // below in that case.
            List<cQuestMaterialDrop.cQuestData> dropQuest = questTable.GetData(m_StageInfoItem.Category, (int)m_StageInfoItem.ID);

            var rm = ParentScene.ResourceManager;
            // The panel bundle starts loading here and keeps loading while the campaign and
            // entry-count requests are awaited.
            var ab = rm.Load("UI/Home/UIUnitStagePanel", false);

            if (null != dropQuest)
            {
                cGameServer gs = cGameManager.GetInstance().ParamManager.GameServer;

                // キャンペーンが切り替わっていたら最新に切り替える
                if (GameManager.ParamManager.ManagementData.CheckUpdateCampaignInfomation(true))
                {
                    yield return gs.getCampaignInfomation();
                }

                yield return syncEntryCount(dropQuest);

                // ソートされたリストを取得
                dropQuest = cGameManager.GetInstance().ParamManager.GetQuestMaterialDrop().GetSortedList(dropQuest);
            }

            while (ab.IsLoading)
            {
                yield return null;
            }

            if (null != dropQuest)
            {
                // スラースラー読み込み
                for (int i = 0; i < dropQuest.Count; i++)
                {
                    // クエストの種類を取得（ダンジョン、チップ、なにもなし）
                    int questID = dropQuest[i].ID;
                    // One panel is instantiated on the UI layer per drop entry and given that
                    // entry's quest and difficulty.
                    eQuestDifficulty difficulty = dropQuest[i].Difficulty;

                    cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = new cPrefabControllerHomeUIFacilityPharmacyStagePanel(this.ParentScene);
                    rm.InstantiatePrefabUI(ab.Object, panel, eLayer.UI, string.Empty);
                    panel.SetQuest(questID, difficulty);

                    m_StagePanel.Add(panel);
                }

                // ロード終わり
                ab.Unload(false);

                // The bundle is unloaded once every panel exists.
                var grid = this.m_Indexer.getComponent<UIGrid>("StageGrid");

                // グリッドに登録する
                GameObject scrollview = this.m_Indexer.getGameObject("StageScrollView");

                // Each panel is set up against the scroll view, registered as a child controller
                // and parented under the grid. The grid is laid out later by RepositionItem.
                for (int i = 0; i < m_StagePanel.Count; i++)
                {
                    var panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];
                    cListPanelUtility.Initialize(scrollview, panel.Object);

                    this.AddChildPrefabController(panel);
                    panel.Object.transform.parent = grid.transform;
                }

                // 何もないんだよ！
            }
            else
            {
                ab.Unload(false);

                // With no drop quests, no panels are made and only the NoGetPlace notice appears.
                CSTransform.SetSafeActive(this.m_NoGetPlace, true);
            }

            // Runs on both branches. With no panels, the list becomes empty rather than null.
            updateCampaignIDList();
        }

        /// <summary>
        /// 最新の状態で期限キャンペーンIDリストを更新する
        /// </summary>
        private void updateCampaignIDList()
        {
            if (m_StagePanel == null)
            {
                m_ApCampaignIDList = null;
                return;
            }

            // Gathers the distinct effective AP campaign IDs of all panel quests. For example,
            // panels with {5,7} and {7} give [5,7]. checkEndApCampaign tests this array.
            List<uint> ids = new List<uint>();

            foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in m_StagePanel)
            {
                cQuestInfomation q_info = ParamManager.QuestTable.get(panel.questStageID);

                foreach (var id in q_info.getEffectiveApCampaignID())
                {
                    if (!ids.Contains(id))
                    {
                        ids.Add(id);
                    }
                }

            }
            m_ApCampaignIDList = ids.ToArray();
        }

        /// <summary>
        /// ステージ選択用のデータを破棄する
        /// </summary>
        public void ClearStagePanel()
        {
            // Each panel is hidden, removed from the grid's UIGrid when the grid is its parent,
            // and destroyed. Null entries are skipped.
            var grid = this.m_Indexer.getGameObject("StageGrid");

            for (int i = 0; i < m_StagePanel.Count; i++)
            {
                var panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];

                if (panel == null)
                {
                    continue;
                }

                if (panel.Object != null)
                {
                    CSTransform.SetSafeActive(panel.Object, false);

                    if (CSTransform.GetParent(panel.Object) == grid)
                    {
                        grid.GetComponent<UIGrid>().RemoveChild(panel.Object.transform);
                    }
                }

                panel.Destroy(true);
            }

            // The campaign list is also cleared, so checkEndApCampaign stays false until new
            // panels exist.
            m_StagePanel.Clear();
            m_ApCampaignIDList = null;
        }

        /// <summary>
        /// クエスト選択を再配置する
        /// </summary>
        public void RepositionItem()
        {
            // Lays out the grid, resets the scroll to its start and recomputes the bounds. Runs
            // after the panels are shown.
            var grid = this.m_Indexer.getComponent<UIGrid>("StageGrid");
            var list_scroll_view = this.m_Indexer.getComponent<UIScrollView>("StageScrollView");

            grid.Reposition();
            list_scroll_view.ResetPosition();
            list_scroll_view.InitScrollBounds(false, true);
        }

        /// <summary>
        /// Read by the caller after Execute when isGotoQuest is true; PressStagePanel sets these
        /// values.
        /// </summary>
        public int questID { get { return m_questID; } }

        public int stageQuestID { get { return m_stageQuestID; } }

        public eQuestDifficulty difficulty { get { return m_difficulty; } }

        /// <summary>
        /// Zero means no stage panel has been tapped since Execute began.
        /// </summary>
        public bool isGotoQuest { get { return m_questID != 0; } }

        /// <summary>
        /// Windowアニメーションを再生する
        /// </summary>
        /// <param name="num"></param>
        public void PlayWindowAnim(int num)
        {
            // Numbers used by this class: 1 for compose to material info, 3 for compose to item
            // info, 0 for material info back to compose, and 2 for item info back to compose.
            this.m_WindowAnim.Play(num, null, false);
        }

        /// <summary>
        /// Windowアニメーション再生中か チェック
        /// </summary>
        public bool IsPlayWindowAnim { get { return this.m_WindowAnim.IsPlaying; } }

        /// <summary>
        /// ダイアログをスライドさせる
        /// </summary>
        public void PlayDlgAnim()
        {
            // Works as a toggle. When closed it plays 200 and marks the dialog open; when open it
            // plays 201 and marks it closed.
            int anim_no = this.m_OpenDlg ? 201 : 200;
            this.m_OpenDlg = !this.m_OpenDlg;

            this.m_DlgAnim.Play(anim_no, null, false);
        }

        public void PlayDlgAnimClose()
        {
            // Closes only when open, so 201 is never played on an already closed dialog.
            if (!this.m_OpenDlg)
            {
                return;
            }

            int anim_no = 201;
            this.m_OpenDlg = false;

            this.m_DlgAnim.Play(anim_no, null, false);
        }

        /// <summary>
        /// アイコンを破棄する
        /// </summary>
        /// <returns></returns>
        public IEnumerator releaseIcon()
        {
            // Releases the atlases of all six thumbnails together, skipping null material slots,
            // then clears the selected slot.
            ArrayList corList = new ArrayList();

            cCoroutine.Pool(this.m_ItemThumb_L.ReleaseAtlas(), corList, false);
            cCoroutine.Pool(this.m_ItemThumb_R.ReleaseAtlas(), corList, false);

            // 対象モード
            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                if (null == m_MaterialThumb[i])
                {
                    continue;
                }

                cCoroutine.Pool(this.m_MaterialThumb[i].ReleaseAtlas(), corList, false);
            }

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }

            this.m_StageInfoSlot = -1;
        }

        /// <summary>
        /// 装着ボタン検知
        /// </summary>
        public bool PressAttach
        {
            get
            {
                // Reading consumes the flag, so one tap is seen by only one check.
                bool ret = this.m_pressAttach;
                this.m_pressAttach = false;
                return ret;
            }
        }

        /// <summary>
        /// 戻るボタン検知
        /// </summary>
        public bool PressBack
        {
            get
            {
                // Also true when the base class reports BackButton. Only the local flag is
                // consumed on read.
                bool ret = this.m_pressBack || BackButton;
                this.m_pressBack = false;
                return ret;
            }
        }

        /// <summary>
        /// 装備強化ボタン検知
        /// </summary>
        public bool PressExec
        {
            // Not cleared on read; Update sets it again from the button each frame.
            get { return this.m_pressExec; }
        }

        /// <summary>
        /// 終了ボタン検知
        /// </summary>
        public bool PressClose
        {
            // Also true on BackButton. Not cleared on read.
            get { return this.m_pressClose || BackButton; }
        }

        /// <summary>
        /// ダイアログボタン検知
        /// </summary>
        public bool PressDlgAnim
        {
            get { return this.m_pressDlgAnim; }
        }

        /// <summary>
        /// 装備のアイテムタップ検知
        /// </summary>
        /// <returns></returns>
        public bool PressItem()
        {
            // A tap also sets m_StageInfoItem to the equipment, which CreateStagePanel then uses.
            bool tap = this.m_ItemThumb_R.Press;

            if (tap)
            {
                this.m_StageInfoItem = this.m_ItemThumb_R.Item;
            }

            return tap;
        }

        /// <summary>
        /// 素材のアイテムタップ検知
        /// </summary>
        /// <returns></returns>
        public int PressMaterials()
        {
            // 選択した素材が変わっていないか
            // 必要素材数を取得
            var needcount = cSynthUtil.getEquipMaterialsNum((eEquipItem)this.m_Item.ID);

            // Returns the first tapped slot that differs from m_StageInfoSlot and selects it.
            // Tapping the material already selected, or nothing, gives -1. For example, with slot
            // 1 selected, a tap on slot 1 gives -1 and a tap on slot 2 gives 2.
            for (var i = 0; i < needcount; i++)
            {
                var press = this.m_MaterialThumb[i].Press;

                if (press && i != m_StageInfoSlot)
                {
                    m_StageInfoItem = m_MaterialThumb[i].Item;
                    m_StageInfoSlot = i;
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// ステージパネルが押下されたか
        /// </summary>
        public void PressStagePanel()
        {
            // Every panel is polled. If several report a press in the same frame, the last one in
            // the list wins.
            for (int i = 0; i < m_StagePanel.Count; i++)
            {
                cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];

                if (panel.Press())
                {
                    m_questID = panel.questID;
                    m_stageQuestID = panel.questStageID;
                    m_difficulty = panel.Difficulty;
                }
            }
        }

        #region > **継承 aPrefabController

        public override void Awake()
        {
            // Binds every named control through the indexer. The names must match the children of
            // the dialog prefab.
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            // ボタンの取得
            this.m_ExecButton = this.m_Indexer.getUIController<cMbUIControlButton>("ExecButton");
            // クローズボタン
            this.m_CloseButton = this.m_Indexer.getUIController<cMbUIControlButton>("CloseButton");
            this.m_BgButton = this.m_Indexer.getUIController<cMbUIControlButton>("BgButton");
            // 戻るボタン
            this.m_BackButton = this.m_Indexer.getUIController<cMbUIControlButton>("BackButton");
            // 分割アニメーションの取得
            this.m_WindowAnim = this.m_Indexer.getComponent<cMbUIInOutAnimationTween>("Window_R");
            this.m_AttachButton = this.m_Indexer.getComponent<cMbUIControlButton>("BtnAdd");

            this.m_ItmePosL = this.m_Indexer.getGameObject("ItemThumb_L");
            this.m_ItmePosR = this.m_Indexer.getGameObject("ItemThumb_R");

            // サムネイルの位置
            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                // Anchors mThumb1 to mThumb4 belong to material slots 0 to 3.
                this.m_ItemPos[i] = this.m_Indexer.getGameObject("mThumb" + (i + 1));
            }

            // 名前の取得
            this.m_NameL = this.m_Indexer.getComponent<UILabel>("Name_L");
            this.m_NameR = this.m_Indexer.getComponent<UILabel>("Name_R");
            // 説明の取得
            this.m_InfoL = this.m_Indexer.getComponent<UILabel>("Info_L");
            // 所持数
            this.m_NumL = this.m_Indexer.getComponent<UILabel>("Num_L");
            this.m_NumMaxL = this.m_Indexer.getComponent<UILabel>("NumMax_L");
            // 所持金
            this.m_Money = this.m_Indexer.getComponent<UILabel>("Money");
            // お値段は
            this.m_Cost = this.m_Indexer.getComponent<UILabel>("Cost");

            // 案内文章
            this.m_GuideMessage = this.m_Indexer.getComponent<UILabel>("GuideMessage");

            // すべてを含む素材情報
            this.m_MaterialsGrid = this.m_Indexer.getComponent<UIGrid>("MaterialsGrid");

            // 装備合成の部分
            this.m_Composition = this.m_Indexer.getGameObject("Composition");

            this.m_OnlyCompositeMode = this.m_Indexer.getGameObject("OnlyCompositeMode");

            // 素材情報モード時に使うボタンとお金
            this.m_BtnAndCostObj = this.m_Indexer.getGameObject("BtnAndCost");

            // 合成素材の部分
            this.m_MaterialsObj = this.m_Indexer.getGameObject("Materials");

            // 素材情報部分の取得
            this.m_MaterialInfo = this.m_Indexer.getGameObject("MaterialInfo");

            // 素材情報が存在しない説明記
            this.m_NoGetPlace = this.m_Indexer.getGameObject("NoGetPlace");

            this.m_FlavorBG = this.m_Indexer.getGameObject("FlavorBG");

            // ダイアログアニメーション
            this.m_DlgAnim = this.m_Indexer.getComponent<cMbUIInOutAnimationTween>("Root");

            // ダイアログアニメーションボタン
            this.m_DlgAnimButton = this.m_Indexer.getComponent<cMbUIControlButton>("DlgAnimButton");

            this.m_SpriteMaterialComposite = this.m_Indexer.getComponent<UISprite>("SpriteMaterialCompsite");

            // 上位装備を持っている時には装備してはダメなりね
            m_ItemCaution = this.m_Indexer.getComponent<UILabel>("ItemCaution");

            this.m_LeftWinRoot = this.m_Indexer.getGameObject("LeftWinTween");
            this.m_RightWinRoot = this.m_Indexer.getGameObject("RightWinTween");

            // Activates the dialog object, starts a fresh panel list and calls ShowInit.
            CSTransform.SetSafeActive(this.Object, true);

            this.m_StagePanel = new ArrayList();

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            // Nothing is polled before initialization ends.
            if (!this.IsInitialize)
            {
                return;
            }

            // While IsPlaying, every flag is forced to false, so taps made during an animation are
            // dropped.
            if (this.IsPlaying)
            {
                this.m_pressExec = false;
                this.m_pressClose = false;
                this.m_pressBack = false;
                this.m_pressAttach = false;
                this.m_pressDlgAnim = false;
            }
            else
            {
                // ボタンの処理
                this.m_pressExec = this.m_ExecButton.SafeCheckTap();
                // Either the close button or the background closes the dialog.
                this.m_pressClose = this.m_CloseButton.SafeCheckTap() || this.m_BgButton.SafeCheckTap();
                this.m_pressBack = this.m_BackButton.SafeCheckTap();
                this.m_pressAttach = this.m_AttachButton.SafeCheckTap();
                this.m_pressDlgAnim = this.m_DlgAnimButton.SafeCheckTap();
                // Stage panel taps are checked on each idle frame, so isGotoQuest can become true
                // in any mode that has panels.
                this.PressStagePanel();
            }
        }

        public override void OnDestroy()
        {
            // Destroys the thumbnails created in Create and sets their references to null.
            if (this.m_ItemThumb_L != null)
            {
                this.m_ItemThumb_L.Destroy(true);
                this.m_ItemThumb_L = null;
            }

            if (this.m_ItemThumb_R != null)
            {
                this.m_ItemThumb_R.Destroy(true);
                this.m_ItemThumb_R = null;
            }

            for (int i = 0; i < MATERIALS_MAX; i++)
            {
                if (this.m_MaterialThumb[i] != null)
                {
                    this.m_MaterialThumb[i].Destroy(true);
                    this.m_MaterialThumb[i] = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// 現装備を装着する必要があるか
        /// </summary>
        public bool Attached { get { return this.m_AttachAccessory; } }

        /// <summary>
        /// 強化ダイアログを実行する
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="autoOpenMaterial"></param>
        /// <returns></returns>
        public IEnumerator Execute(int slot, bool autoOpenMaterial = false)
        {
            // Resets the results of any previous run (quest choice and attach result) and starts
            // in Compose.
            this.m_questID = 0;
            this.m_stageQuestID = 0;
            this.m_AccessorySelectSlot = slot;
            this.m_AttachAccessory = false;
            this.m_CraftTreeState = eCraftTreeState.Compose;

            // After a previous close, the window roots are put back before anything is shown.
            if (m_ResetFlag)
            {
                this.ResetWindowPosition();
            }

            // With autoOpenMaterial, the slot is set up, the info block is shown, the dialog
            // slides open if it is closed, the window animation is awaited, and then the info
            // block is hidden.
            if (autoOpenMaterial)
            {
                if (!m_NoSet)
                {
                    this.SetUp(this.m_AccessorySelectSlot, true);
                }

                m_NoSet = false;

                if (!m_OpenDlg)
                {
                    this.CompositeMode(true);
                    PlayDlgAnim();

                    while (IsPlayWindowAnim)
                    {
                        yield return null;
                    }

                    this.HideInfo();
                }
            }

            // Each exec method returns after setting the next state. The loop re-enters the
            // matching method until the state is None.
            while (m_CraftTreeState != eCraftTreeState.None)
            {
                switch (m_CraftTreeState)
                {
                    case eCraftTreeState.Compose:
                        yield return cGameManager.StartCoroutine(this.execCompose());

                        break;

                    case eCraftTreeState.MateInfo:
                        yield return cGameManager.StartCoroutine(this.execMaterialInfo());

                        break;

                    case eCraftTreeState.ItemInfo:
                        yield return cGameManager.StartCoroutine(this.execItemInfo());

                        break;
                }
            }

            // Waits for any running animation, such as the Hide, to finish before the icons are
            // released.
            while (this.IsPlaying)
            {
                yield return null;
            }

            // Icons are released and the particles uninitialized each time Execute finishes, so
            // the next run loads the particles again.
            yield return cGameManager.StartCoroutine(this.releaseIcon());

            // パーティクル解放
            if (m_Particles != null)
            {
                m_Particles.Uninitialize();
                m_Particles = null;
            }
        }

        /// <summary>
        /// 装備合成を実行する
        /// </summary>
        /// <returns></returns>
        public IEnumerator execCompose()
        {
            // SetUp is skipped when returning from an info mode (m_NoSet), which keeps the current
            // selection.
            if (!m_NoSet)
            {
                this.SetUp(this.m_AccessorySelectSlot, true);
            }

            // 開いていないなら開く
            if (!this.IsShow)
            {
                // The dialog is shown with a sound only when it is hidden.
                SoundManager.PlaySE("se009");
                this.Show();
            }

            // m_NoSet is cleared so that the next fresh entry rebuilds the view.
            m_NoSet = false;

            // 素材再構築作業
            this.RepositionMaterials();

            // 強化時間じゃ！へんしんじゃ！演出
            while (true)
            {
                // 値が入力されるのは素材or装備の押下時のみ

                // 素材の押下状態を取得 素材が押されていなければ -1 が返る
                int materialSlot = this.PressMaterials();
                // Both taps are read every frame before the checks below, and only the first
                // matching branch acts in a frame.
                bool itemThumbTap = this.PressItem();

                // An ended campaign takes priority: an OK dialog is shown and awaited, then each
                // panel is reapplied and the ID list rebuilt.
                if (this.checkEndApCampaign())
                {
                    GenericUI.ShowOkDialog(Text.Get("QuestCampaignApIsGoneTitle3"), Text.Get("QuestCampaignApIsGoneMain3"));
                    yield return new WaitWhile(() => GenericUI.IsShowDialog);

                    // ステージパネルを更新する
                    foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in m_StagePanel)
                    {
                        panel.Apply();
                        updateCampaignIDList();
                    }
                }
                else if (this.PressExec)// 変更実行
                {
                    // makeEquipItem performs the craft through the helper. ShowUpdate then
                    // refreshes the counts, money, cost and buttons.
                    yield return cGameManager.StartCoroutine(
                        m_SynthUtil.makeEquipItem(m_AccessoryID)
                    );

                    this.ShowUpdate();

                    // Particles load once per Execute. The effect name carries the material count,
                    // so a 3-material recipe spawns "Compose3" at (234, 42).
                    if (m_Particles == null)
                    {
                        cAssetBundle particles_ab = ResourceManager.Load("UI/Home/Home001", false);
                        while (particles_ab.IsLoading)
                        {
                            yield return null;
                        }

                        m_Particles = particles_ab.Object as cSoCommonSettings;

                        yield return m_Particles.Initialize();

                        particles_ab.Unload(false);
                    }

                    // 合成母体数
                    int compose_num = cSynthUtil.getEquipMaterialsNum(m_AccessoryID);

                    // 装備強化音鳴らしたいですなぁ
                    this.CreateUIParticleFromPosition("Compose" + compose_num, COMPOSE_X, COMPOSE_Y);

                    applyStatus();
                }
                else if (materialSlot != -1)
                {
                    // The state becomes MateInfo and the loop breaks, so Execute runs
                    // execMaterialInfo next.
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.MateInfo;
                    this.MaterialInfoMode();
                    this.PlayWindowAnim(1);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    break;
                }
                else if (itemThumbTap)
                {
                    // The state becomes ItemInfo and the loop breaks after the window animation.
                    this.m_CraftTreeState = eCraftTreeState.ItemInfo;
                    this.ItemInfoMode();
                    PlayWindowAnim(3);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    break;
                }
                else if (this.PressClose)
                {
                    // Closing sets m_ResetFlag so the next Execute resets the window positions.
                    this.m_CraftTreeState = eCraftTreeState.None;
                    this.Hide();
                    this.m_ResetFlag = true;
                    break;
                }
                else if (PressDlgAnim)
                {
                    // The slide toggle does not leave the loop.
                    this.PlayDlgAnim();
                }
                //装着
                else if (this.PressAttach)
                {
                    // Attaching ends the dialog with Attached true.
                    this.m_AttachAccessory = true;
                    this.m_CraftTreeState = eCraftTreeState.None;
                    this.Hide();
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 素材情報の表示状態実行する
        /// </summary>
        public IEnumerator execMaterialInfo()
        {
            // Builds panels for m_StageInfoItem and waits one more frame; the panels are then
            // shown and laid out.
            yield return cGameManager.StartCoroutine(this.CreateStagePanel());

            yield return null;

            this.ShowStagePanel();
            this.RepositionItem();

            while (true)
            {
                int materialSlot = this.PressMaterials();

                if (this.PressBack)
                {
                    // Back returns to compose with m_NoSet set, so the selection is kept.
                    // CompositeMode runs before animation 0.
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.Compose;
                    this.m_NoSet = true;
                    this.CompositeMode();
                    this.PlayWindowAnim(0);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    break;
                }
                else if (materialSlot != -1)
                {
                    // Breaks with the state still MateInfo, so Execute re-enters this method and
                    // rebuilds the panels for the new material.
                    this.ChangeMaterialInfo();
                    break;
                }
                else if (this.PressClose)
                {
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.None;
                    this.Hide();
                    this.m_ResetFlag = true;
                    break;
                }
                else if (this.PressDlgAnim)
                {
                    // The slide button first returns to compose, then toggles the slide-out
                    // dialog.
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.Compose;
                    this.m_NoSet = true;
                    this.CompositeMode();
                    this.PlayWindowAnim(0);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    this.PlayDlgAnim();
                    break;
                }
                else if (this.isGotoQuest)
                {
                    // Before leaving for a quest, the quest-select statics are initialized and
                    // CapacityLimitDialogCaller is cleared. execItemInfo does neither.
                    cSceneControllerHomeQuestSelect.InitializeStaticComponent();

                    cSceneControllerHomeUnitGrowthDetail.Prop.CapacityLimitDialogCaller = null;

                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.None;
                    this.Hide();
                    break;
                }
                else if (this.PressAttach)
                {
                    // Attaching ends the dialog with Attached true.
                    this.m_AttachAccessory = true;
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.None;
                    this.Hide();
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 装備情報の表示状態
        /// </summary>
        public IEnumerator execItemInfo()
        {
            // Builds panels for the equipment chosen in PressItem, waits one more frame, then
            // shows and lays them out.
            yield return cGameManager.StartCoroutine(this.CreateStagePanel());

            yield return null;

            this.ShowStagePanel();
            this.RepositionItem();

            while (true)
            {
                // Back plays animation 2 while CompositeMode(true) keeps the info block visible,
                // and HideInfo runs after the animation.
                if (this.PressBack)
                {
                    this.m_CraftTreeState = eCraftTreeState.Compose;
                    this.m_NoSet = true;
                    this.PlayWindowAnim(2);
                    this.CompositeMode(true);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    this.HideInfo();
                    break;
                }
                else if (this.PressClose)
                {
                    // Close plays the same return animation first, then hides the dialog and sets
                    // m_ResetFlag.
                    this.m_CraftTreeState = eCraftTreeState.None;
                    this.PlayWindowAnim(2);
                    this.CompositeMode(true);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    this.HideInfo();
                    this.Hide();
                    this.m_ResetFlag = true;
                    break;
                }
                else if (this.PressDlgAnim)
                {
                    // The slide button returns to compose like Back, then toggles the slide-out
                    // dialog.
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.Compose;
                    this.m_NoSet = true;
                    this.PlayWindowAnim(2);
                    this.CompositeMode(true);

                    while (this.IsPlayWindowAnim)
                    {
                        yield return null;
                    }
                    this.HideInfo();
                    this.PlayDlgAnim();

                    break;
                }
                else if (this.isGotoQuest)
                {
                    // Leaving for a quest hides the dialog at once, without the return animation.
                    this.m_CraftTreeState = cPrefabControllerHomeUIUnitCraftTreeDlg.eCraftTreeState.None;

                    this.Hide();
                    break;
                }
                else if (this.PressAttach)
                {
                    // Attaching ends the dialog with Attached true.
                    this.m_AttachAccessory = true;
                    this.m_CraftTreeState = eCraftTreeState.None;

                    this.Hide();
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 現在の状態を適用していく
        /// </summary>
        private void applyStatus()
        {
        }

        /// <summary>
        /// ウィンドウアニメーションを考慮したうえで初期化
        /// </summary>
        public void ResetWindowPosition()
        {
            // Zeroes both window roots and marks the slide-out dialog closed.
            this.m_LeftWinRoot.transform.localPosition = Vector3.zero;
            this.m_RightWinRoot.transform.localPosition = Vector3.zero;

            this.m_OpenDlg = false;
            this.m_ResetFlag = false;
        }

        /// <summary>
        /// 合成に利用する装備のキャンペーンが終了したかチェック
        /// </summary>
        /// <returns></returns>
        private bool checkEndApCampaign()
        {
            // Returns false while there is no list; otherwise the management data decides.
            return m_ApCampaignIDList != null && ParamManager.ManagementData.checkEndCampaign(m_ApCampaignIDList);
        }

        public cMbParticleController CreateUIParticleFromPosition(string name, float x, float y)
        {
            // Returns null until execCompose has loaded the particles.
            if (this.m_Particles == null)
            {
                return null;
            }

            // Particles use the camera of the UIEffect3D_Over layer.
            Camera camera = cUtility.GetRootCamera(eLayer.UIEffect3D_Over, true);

            cMbParticleController controller = this.m_Particles.InstantiateReservedParticleUI(name, x, y, camera, true);

            // The local position takes x and y with z at 0, and the effect is then scaled for the
            // screen aspect.
            Vector3 pos = new Vector3(x, y);

            controller.transform.localPosition = pos;
            controller.SetScaleForScreenAspect();

            return controller;
        }
    }
}
