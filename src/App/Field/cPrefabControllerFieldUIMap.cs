/*
 * Builds and shows a full-screen field map as a dialog. show() lays out one sprite per known floor
 * cell and symbol under the scaler, fills in the stage title and the three mission rows, then
 * shows the panel and plays an open sound. Floor and symbol sprites are clones of two hidden
 * template objects, and each clone is kept in m_Objects so destroy() can remove them as a batch.
 * hide() only flags the destroy and starts hiding; Update carries out the destroy once the panel
 * is no longer shown, and raises Cancel for one frame when a close input is released.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Field;

namespace Samurai.App.Field {
    // マップ表示
    public class cPrefabControllerFieldUIMap : aPrefabController {

        // サイズ定義
        const float ChipSize = 24.0f;
        const float ChipScale = 1.0f;

        // 領域クリア条件数
        const byte TermCount = 3;

        // 準備完了
        bool m_Enable;

        // 破壊要請
        bool m_RequestDestroy;

        // キャンセル
        bool m_Release;

        // マップ生成情報
        bool m_TileShow;
        /// <summary>
        /// With m_TileShow, these flags decide what create() adds for cells whose stamp is zero or
        /// exactly 4: m_TileShow adds a gray floor, and the others add their symbol group. They are
        /// read only while the map is built.
        /// </summary>
        bool m_ChakraShow;
        bool m_TreasureShow;
        bool m_PowerSpotShow;
       
        // ボタン
        cMbUIControlButton m_Button;
        /// <summary>
        /// Either this button, m_Button or the BackButton input sets Cancel for a frame.
        /// </summary>
        cMbUIControlButton m_ButtonClose;
        
        // スケーラー
        GameObject m_Scaler;

        // プレイヤー
        GameObject m_Player;

        // オリジナル
        GameObject m_OriginalFloor;
        /// <summary>
        /// Templates cloned by createObject. Awake deactivates them, so each clone must be switched
        /// on after it is set up.
        /// </summary>
        GameObject m_OriginalSymbol;

        // 探知の里効果
        GameObject m_BoostItem;
        /// <summary>
        /// This label is shown only when GetBoostItemDetail returns non-empty text; see the end of
        /// show().
        /// </summary>
        UILabel    m_BoostItemLabel;
        
        // タイトル
        UILabel m_Title;

        // 領域クリア条件
        UILabel       m_InfoTitle;
        /// <summary>
        /// Indexed by mission number, from 0 to TermCount - 1. setInfomation puts progress text in
        /// each label and a status icon in the sprite at the same index of m_TermMark.
        /// </summary>
        UILabel[]     m_TermLabel;
        UISprite[]    m_TermMark;

        // ゲームオブジェクト
        ArrayList m_Objects = new ArrayList();

        // 初期化
        public cPrefabControllerFieldUIMap(aSceneController parentScene) : base(parentScene) {
        }

        // 破棄
        public override void OnDestroy() {
            // Removes the cloned map sprites before the base teardown. destroy() does nothing if
            // the map was never built.
            destroy();

            base.OnDestroy();
        }

        // キャンセル
        public bool Cancel {
            get {
                // True only during the frame in which Update saw a close input released. Update
                // clears it at the start of every active frame.
                return m_Release;
            }
        }

        /// <summary>
        /// Caches the prefab's named children through the indexer and hides the two templates so
        /// they never show as cells themselves. It then leaves the panel hidden with an empty title
        /// until show() is called.
        /// </summary>
        public override void Awake() {
            // インデックサー取得
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            // ボタン取得
            m_Button      = CSTransform.GetSafeComponent<cMbUIControlButton>(indexer.getGameObject("Button"));
            m_ButtonClose = CSTransform.GetSafeComponent<cMbUIControlButton>(indexer.getGameObject("CloseButton"));
            m_Scaler      = indexer.getGameObject("Scaler");
            m_Scaler.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // プレイヤー
            m_Player = indexer.getGameObject("Player");

            // 原型取得
            m_OriginalFloor  = indexer.getGameObject("Floor");
            m_OriginalSymbol = indexer.getGameObject("Symbol");
            CSTransform.SetSafeActive(m_OriginalFloor,  false);
            CSTransform.SetSafeActive(m_OriginalSymbol, false);

            // タイトル
            m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();

            // 領域情報
            m_InfoTitle   = indexer.getGameObject("Info/Title").GetComponent<UILabel>();
            m_TermLabel   = new UILabel[TermCount];
            m_TermMark    = new UISprite[TermCount];
            m_TermLabel[0]= indexer.getGameObject("Term0/Label").GetComponent<UILabel>();
            m_TermLabel[1]= indexer.getGameObject("Term1/Label").GetComponent<UILabel>();
            m_TermLabel[2]= indexer.getGameObject("Term2/Label").GetComponent<UILabel>();
            m_TermMark[0] = indexer.getGameObject("Term0/Mark").GetComponent<UISprite>();
            m_TermMark[1] = indexer.getGameObject("Term1/Mark").GetComponent<UISprite>();
            m_TermMark[2] = indexer.getGameObject("Term2/Mark").GetComponent<UISprite>();

            //ブーストアイテム取得
            m_BoostItem      = indexer.getGameObject("Boost");
            m_BoostItemLabel = indexer.getComponent<UILabel>("BoostLabel");

            ShowInit();
            m_Title.text = string.Empty;
            this.Hide(0.0f);
        }

        public override void Start() {

            this.InitializeEnd();
        }

        /// <summary>
        /// Runs only after Start has ended initialization and while no show or hide animation is
        /// playing. Button input and a pending destroy therefore wait for the animation to finish.
        /// </summary>
        public override void Update() {
            if(!this.IsInitialize) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }

            m_Release = false;
            if(m_Button.State == eBtnState.Release || m_ButtonClose.State == eBtnState.Release || BackButton) {
                m_Release = true;
            }
            
            // hide() sets the request. The clones stay in place until the panel reports it is no
            // longer shown, and are destroyed at that point.
            if(m_RequestDestroy && !this.IsShow) {
                m_RequestDestroy = false;
                this.destroy();
            }
        }

        /// <summary>
        /// Each create...Symbol helper reads the minimap symbol at (x, y). If the symbol belongs to
        /// the helper's group, it draws it from the symbol template and returns true. Otherwise it
        /// draws nothing and returns false, so create() can try the next group.
        /// </summary>
        bool createChakraSymbol(aFieldController controller, int x, int y) {
            eFieldSymbol symbol = controller.Minimap.getSymbol(x, y);
            switch(symbol) {
                case eFieldSymbol.ChakraS:
                case eFieldSymbol.ChakraL:
                    createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(symbol), m_OriginalSymbol);
                    return true;
            }
            return false;
        }
        bool createPowerSpotSymbol(aFieldController controller, int x, int y) {
            eFieldSymbol symbol = controller.Minimap.getSymbol(x, y);
            switch(symbol) {
                case eFieldSymbol.PowerSpotS:
                case eFieldSymbol.PowerSpotL:
                    createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(symbol), m_OriginalSymbol);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Money symbols belong to the treasure group, so for unstamped cells they follow
        /// TreasureShow.
        /// </summary>
        bool createTreasureBoxSymbol(aFieldController controller, int x, int y) {
            eFieldSymbol symbol = controller.Minimap.getSymbol(x, y);
            switch(symbol) {
                case eFieldSymbol.TreasureS:
                case eFieldSymbol.TreasureL:
                case eFieldSymbol.Money:
                    createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(symbol), m_OriginalSymbol);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Used only for the goal landmark after the grid scan. It still draws nothing unless the
        /// minimap symbol at that cell is Goal.
        /// </summary>
        bool createGoalSymbol(aFieldController controller, int x, int y) {
            eFieldSymbol symbol = controller.Minimap.getSymbol(x, y);
            switch(symbol) {
                case eFieldSymbol.Goal:
                    createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(symbol), m_OriginalSymbol);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stairs up, stairs down and portals. create() draws these for any stamped cell but never
        /// for a stamp of zero.
        /// </summary>
        bool createMiscSymbol(aFieldController controller, int x, int y) {
            eFieldSymbol symbol = controller.Minimap.getSymbol(x, y);
            switch(symbol) {
                case eFieldSymbol.Up:
                case eFieldSymbol.Down:
                case eFieldSymbol.Portal:
                    createObject(x, y, Quaternion.identity, controller.Minimap.getSymbolName(symbol), m_OriginalSymbol);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Entry point for opening the map. It builds the sprites (once until destroy() runs),
        /// fills the title and mission rows from the current field data and quest table, then shows
        /// the panel.
        /// </summary>
        public void show(aFieldController controller) {

            // マップ作成
            create(controller);

            // タイトル設定
            cFieldData fieldData = GameManager.ParamManager.FieldData;
            // Without field data the method returns here, after the map is built but before the
            // panel is shown or the sound plays.
            if(fieldData == null) {
                return;
            }
            cQuestInfomation info = GameManager.ParamManager.QuestTable.get(fieldData.ID);
            // The format text receives the part title as argument 0 and the quest title as
            // argument 1.
            m_Title.text = string.Format(Text.Get("FieldMapStageNameFormat"), info.PartTitle, info.Title);
            setInfomation();

            // 表示開始
            this.Show(0.0f);

            // SE
            SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);

            //探知の里のアイテム効果テキスト設定
            m_BoostItemLabel.text = ParamManager.GetBoostItemDetail();
            //テキストがなければ非表示に
            CSTransform.SetSafeActive(m_BoostItem, !string.IsNullOrEmpty( m_BoostItemLabel.text ));
        }

        /// <summary>
        /// Destroys nothing directly. Update tears down the sprites once the panel is hidden, so a
        /// show() called before then reuses the existing map because m_Enable is still set.
        /// </summary>
        public void hide() {

            // 破壊要求
            m_RequestDestroy = true;

            // 非表示
            this.Hide(0.0f);

            // SE
            SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
        }

        /// <summary>
        /// Lays out the whole map once. m_Enable stops a second build, and destroy() clears it.
        /// </summary>
        void create(aFieldController controller) {
            if(m_Enable) {
                return;
            }

            // The same chip is reused for every cell: getFloorChip fills it, and cells where that
            // call returns false are skipped entirely.
            sFloorChip chip = new sFloorChip();

            // The scan covers a fixed FieldSize by FieldSize grid; cells outside it are never drawn even if the
            // minimap holds them.
            for(int y=0; y<cFieldData.FieldSize; ++y) {
                for(int x=0; x<cFieldData.FieldSize; ++x) {

                    if(!controller.Minimap.getFloorChip(ref chip, x, y)) {
                        continue;
                    }

                    byte stamp = controller.Minimap.getStamp(x, y);
                    if(stamp > 0) {

                        // Bit value 2 selects a normal-colour floor; without that bit the floor is
                        // gray. For example, stamp 3 gives a white floor, and stamp 1 or 4 gives a
                        // gray one.
                        bool fade = ((stamp & 2) > 0) ? false : true;
                        createObject(x, y, chip.rotate, chip.sprite, m_OriginalFloor, fade);


                        // With bit value 1 set, the symbol groups are tried in the order chakra,
                        // treasure, power spot, misc. Only the first group that matches the cell's
                        // symbol is drawn.
                        if((stamp & 1) > 0) {
                            if(createChakraSymbol(controller, x, y)) {
                                continue;
                            }

                            if(createTreasureBoxSymbol(controller, x, y)) {
                                continue;
                            }

                            if(createPowerSpotSymbol(controller, x, y)) {
                                continue;
                            }

                            if(createMiscSymbol(controller, x, y)) {
                                continue;
                            }

                        } else {
                            // A stamp of exactly 4 gets the same optional extras as an unstamped
                            // cell. With TileShow on, a second gray floor is laid over the first
                            // and the symbol checks are skipped.
                            if(stamp == 4) {
                                if(m_TileShow == true) {
                                    // createObject returns a Transform, which converts to true
                                    // while the object exists, so this branch continues after
                                    // drawing.
                                    if(createObject(x, y, chip.rotate, chip.sprite, m_OriginalFloor, true)) {
                                        continue;
                                    }
                                }
                                
                                if(m_ChakraShow == true) {
                                    if(createChakraSymbol(controller, x, y)) {
                                        continue;
                                    }
                                }

                                if(m_TreasureShow == true) {
                                    if(createTreasureBoxSymbol(controller, x, y)) {
                                        continue;
                                    }
                                }
                                
                                if (m_PowerSpotShow == true) {
                                    if (createPowerSpotSymbol(controller, x, y)) {
                                        continue;
                                    }
                                }
                            }
                            // Any other stamp with bit 1 clear, such as 2, still gets stairs and
                            // portal symbols. So does a stamp-4 cell where no optional symbol was
                            // drawn.
                            createMiscSymbol(controller, x, y);
                        }
                    } else {
                        // Stamp 0: nothing is drawn unless a Show flag asks for it, and misc
                        // symbols never appear here.
                        if(m_TileShow == true) {
                            if(createObject(x, y, chip.rotate, chip.sprite, m_OriginalFloor, true)) {
                                continue;
                            }
                        }

                        if(m_ChakraShow == true) {
                            if(createChakraSymbol(controller, x, y)) {
                                continue;
                            }
                        }

                        if(m_TreasureShow == true) {
                            if(createTreasureBoxSymbol(controller, x, y)) {
                                continue;
                            }
                        }
                        
                        if (m_PowerSpotShow == true) {
                            if (createPowerSpotSymbol(controller, x, y)) {
                                continue;
                            }
                        }
                    }
                }
            }

            // Only the first Goal landmark in the list is drawn; any later Goal landmarks are
            // ignored.
            foreach(cLandMark mark in controller.LandMark) {
                if(mark.Object == eFieldSymbol.Goal) {
                    createGoalSymbol(controller, mark.X, mark.Y);
                    break;
                }
            }

            // Uses the same mapping as createObject: cell 16 sits at the scaler origin, and y is
            // flipped because grid rows grow downward. For example, a player at (20, 10) lands at
            // (96, 144).
            float posX = (controller.Player.X - 16) * ChipSize;
            float posY = (16 - controller.Player.Y) * ChipSize;
            m_Player.transform.localPosition = new Vector3(posX, posY, 0.0f);
            // Each direction step is a 90 degree turn about the z axis.
            m_Player.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (int)controller.Player.Dir * 90.0f);

            // 準備完了
            m_Enable = true;
        }

        /// <summary>
        /// Destroys every clone made since the last build and clears Cancel. create() will then
        /// build again on the next show().
        /// </summary>
        void destroy() {
            if(!m_Enable) {
                return;
            }

            foreach(GameObject obj in m_Objects) {
                GameObject.Destroy(obj);
            }
            m_Objects.Clear();

            m_Enable  = false;
            m_Release = false;
        }

        public bool Enable {
            get {
                return m_Enable;
            }
        }

        /// <summary>
        /// Clones origin under the scaler at the pixel position of cell (x, y), sets its sprite and
        /// records it in m_Objects for destroy(). For example, cell (10, 20) is offset (-6, -4)
        /// cells, which gives (-144, -96).
        /// </summary>
        public Transform createObject(int x, int y, Quaternion rotate, string spname, GameObject origin, bool fade = false) {

            // 生成
            GameObject gameObj = GameObject.Instantiate(origin) as GameObject;

            // 地点取得
            float chipX = x - 16;
            float chipY = 16 - y;

            // 位置
            Vector3 pos = new Vector3(chipX * ChipSize, chipY * ChipSize, 0.0f);

            // セットアップ
            Transform tm = gameObj.transform;
            tm.parent        = m_Scaler.transform;
            tm.localPosition = pos;
            tm.localScale    = Vector3.one;
            // Floor pieces take the chip's rotation; symbols are passed the identity rotation.
            tm.transform.localRotation = rotate;

            UISprite sp = gameObj.GetComponent<UISprite>();
            sp.spriteName = spname;
            // MakePixelPerfect sizes the widget from the sprite itself and resets its scale, so
            // ChipSize sets only the spacing between cells, not their drawn size.
            sp.MakePixelPerfect();

            // fade tints the sprite gray; false leaves the template's colour untouched.
            if(fade == true) {
                sp.color = Color.gray;
            }

            // 有効化
            CSTransform.SetSafeActive(gameObj, true);

            // 記憶
            m_Objects.Add(gameObj);

            // Callers in this class use the returned Transform only as a truth value.
            return tm;
        }

        /// <summary>
        /// Like the other three Show flags, this is read by create() only while building. A change
        /// after show() takes effect only once the map is destroyed and rebuilt.
        /// </summary>
        public bool ChakraShow {
            get {
                return m_ChakraShow;
            }
            set {
                m_ChakraShow = value;
            }
        }

        public bool TileShow {
            get {
                return m_TileShow;
            }
            set {
                m_TileShow = value;
            }
        }

        public bool TreasureShow {
            get {
                return m_TreasureShow;
            }
            set {
                m_TreasureShow = value;
            }
        }

        public bool PowerSpotShow {
            get {
                return m_PowerSpotShow;
            }
            set {
                m_PowerSpotShow = value;
            }
        }

        /// <summary>
        /// Fills the three mission rows. Each row's icon reflects both the current run and the
        /// saved record for the current difficulty, and its label gets progress text.
        /// </summary>
        void setInfomation() {

            cFieldData fieldData = GameManager.ParamManager.FieldData;
            if(fieldData == null) {
                return;
            }
            cQuestInfomation info = GameManager.ParamManager.QuestTable.get(fieldData.ID);

            m_InfoTitle.text = Text.Get("FieldSingleClear");

            for(int i = 0; i < TermCount; ++i) {
                bool isMissionMet = fieldData.checkMission(i);
                // isMissionMet is the mission met in this run; isMissionCleared is the mission already cleared on
                // this difficulty before.
                bool isMissionCleared = info.checkMissionClear(fieldData.Difficulty, i);

                // showMark prefers the earlier-clear icon. If the mission was never cleared, it
                // shows whether it is met in this run.
                showMark(i, isMissionMet, isMissionCleared);
                
                // The second argument is true when the mission is met now or was cleared earlier.
                m_TermLabel[i].text = fieldData.getMissionProgress(i, isMissionMet ? true : isMissionCleared);
            }

            // Only rows 1 and 2 are activated here. Row 0 keeps whatever active state the prefab
            // gives it.
            showTerm(1, true);
            showTerm(2, true);
        }

        /// <summary>
        /// Toggles the label's parent object, the Term row named in the indexer path, rather than
        /// the label alone.
        /// </summary>
        void showTerm(int index, bool flag) {

            CSTransform.SetSafeActive(m_TermLabel[index].transform.parent.gameObject, flag);
        }

        /// <summary>
        /// flag2 (cleared before) wins over flag1 (met now): the icon is comp if flag2 is set, else
        /// attain if flag1 is set, else notcomp.
        /// </summary>
        void showMark(int index, bool flag1, bool flag2 = false) {

            if(flag2) {
                m_TermMark[index].spriteName = "st_mnp_comp";
                return;
            }

            m_TermMark[index].spriteName = (flag1) ? "st_mnp_attain" : "st_mnp_notcomp";
        }
    }
}
