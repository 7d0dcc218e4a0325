/*
 * Drives the small field minimap. A 7 by 7 grid of floor and symbol sprites, minus its four
 * corners, is built once in Awake and refreshed around the player by updateMinimap. The player
 * marker stays at the grid centre and only turns, so grid cell (x, y) shows field cell (player.X -
 * 3 + x, player.Y - 3 + y). Goal, stair, portal and boss markers that fall outside the grid are
 * pinned to the frame circle in their direction. The panel also carries a ten-segment encounter
 * gauge and reports base-button releases through Touch.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Field;

namespace Samurai.App.Field {
    // ミニマップ
    public class cPrefabControllerFieldUIMinimap : aPrefabController {

        // ミニマップサイズ
        const float ChipSize = 20.0f;

        // 外縁の円の半径。フレームが正方形につき、それを円表記した場合
        const float FrameRadius = 65.0f;

        // エンカウントゲージ数
        public const int EncountGaugeMax = 10;

        /// <summary>
        /// MinimapSize is the grid width in cells. Its centre index is 3, which the fixed offsets
        /// of 3 elsewhere in this class assume.
        /// </summary>
        const int MinimapSize = 7;  // ミニマップチップの大きさ
        const int MinimapDir = 8;   // ミニマップチップが画面方向に存在する範囲

        // 床
        GameObject[,] m_Floor = new GameObject[MinimapSize, MinimapSize];

        // シンボル
        GameObject[,] m_Symbol = new GameObject[MinimapSize, MinimapSize];

        // チップ
        GameObject m_ChipsObject;

        // 自機
        GameObject m_PlayerObject;

        // ゴール
        GameObject m_GoalObject;

        // 次の階層
        GameObject m_PrevObject;
        GameObject m_NextObject;
        GameObject m_PortalObject;

        // EN,Bossレーダー
        GameObject m_BossObject;

        // ボタン
        cMbUIControlButton m_Button;

        // ボタン押下
        bool m_ButtonRelease;

        // チップ情報
        sFloorChip m_Chip = new sFloorChip();

        // エンカウントゲージ
        GameObject[] m_EncountGauge = new GameObject[EncountGaugeMax];
        GameObject   m_EncountGaugeRoot;

        // エンカウントゲージレベル
        int m_EncountLevel = -1;


        // チップスケール
        Vector3 m_ChipScale;

        // 初期化
        public cPrefabControllerFieldUIMinimap(aSceneController parentScene) : base(parentScene) {
            // Chips are drawn at 50/60, about 0.83, of their sprite size. The same scale is
            // applied to both floor and symbol objects.
            float scale = 50.0f / 60.0f;
            m_ChipScale = new Vector3(scale, scale, 1.0f);
        }

        // タッチ
        public bool Touch {
            get {
                // True only in frames where Update saw the base button released.
                return m_ButtonRelease;
            }
        }

        // マップ作成
        private void createMinimap() {

            // 元コンポーネント取得
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            // The prefab's own Floor and Symbol objects serve as the sprites of the first accepted
            // cell; every later cell gets clones of them.
            GameObject originalFloor  = indexer.getGameObject("Floor");
            GameObject originalSymbol = indexer.getGameObject("Symbol");

            // 元かどうか
            bool original = false;

            // カバーの半径
            float cover = 4 * 4;

            // 生成
            for(int y = 0; y < MinimapSize; ++y) {
                for(int x = 0; x < MinimapSize; ++x) {

                    // フレームの円の面積検査
                    float dx = x - 3;
                    float dy = 3 - y;

                    // Keeps cells within 4 cells of the centre (squared distance at most 16). With
                    // offsets from -3 to 3, only the four corners (squared distance 18) fail, so
                    // 45 cells get objects and the corner slots stay null.
                    if(dx * dx + dy * dy <= cover) {

                        // ゲームオブジェクト生成
                        GameObject floor;
                        GameObject symbol;
                        // The first accepted cell is (1, 0), since (0, 0) is a corner, and it
                        // takes the templates themselves. OnDestroy relies on the same scan order
                        // to skip them.
                        if(original) {
                            floor  = GameObject.Instantiate(originalFloor)  as GameObject;
                            symbol = GameObject.Instantiate(originalSymbol) as GameObject;
                        } else {
                            floor  = originalFloor;
                            symbol = originalSymbol;
                            original = true;
                        }

                        // 地点取得
                        Vector3 localPos = new Vector3(dx * ChipSize, dy * ChipSize, 0.0f);

                        Transform tm = floor.transform;
                        tm.parent = m_ChipsObject.transform;
                        tm.localPosition = localPos;
                        tm.localScale    = m_ChipScale;

                        tm = symbol.transform;
                        tm.parent = m_ChipsObject.transform;
                        tm.localPosition = localPos;
                        tm.localScale    = m_ChipScale;

                        // 記憶
                        m_Floor [x, y] = floor;
                        m_Symbol[x, y] = symbol;
                    }
                }
            }
        }

        // ランドマーク初期化
        public void initLandMark(aFieldController controller) {

            // Starts with every marker hidden, then enables each kind that has at least one
            // landmark on this field. The boss marker is enabled whenever a boss exists.
            CSTransform.SetSafeActive(m_BossObject, false);
            CSTransform.SetSafeActive(m_GoalObject, false);
            CSTransform.SetSafeActive(m_NextObject, false);
            CSTransform.SetSafeActive(m_PrevObject, false);
            CSTransform.SetSafeActive(m_PortalObject, false);

            foreach(cLandMark mark in controller.LandMark) {
                if (mark.Object == eFieldSymbol.Goal) {
                    CSTransform.SetSafeActive(m_GoalObject, true);
                } else if (mark.Object == eFieldSymbol.Up) {
                    CSTransform.SetSafeActive(m_NextObject, true);
                } else if (mark.Object == eFieldSymbol.Down) {
                    CSTransform.SetSafeActive(m_PrevObject, true);
                } else if (mark.Object == eFieldSymbol.Portal) {
                    CSTransform.SetSafeActive(m_PortalObject, true);
                }
            }

            // ボスがいればシンボルを初めから表示する
            if (controller.Boss != null) {
                CSTransform.SetSafeActive(m_BossObject, true);
            }
        }

        // ミニマップ情報の更新
        public void updateMinimap(aFieldController controller) {

            // プレイヤー位置から探索開始地点を取得
            int sx = controller.Player.X - 3;
            // Offsetting by 3 puts the player's cell on the centre slot (3, 3). For example, a
            // player at (10, 12) sees field columns 7 to 13 and rows 9 to 15.
            int sy = controller.Player.Y - 3;

            // 開始地点からミニマップの大きさ分走査し
            for(int y=0; y < MinimapSize; ++y) {
                for(int x=0; x < MinimapSize; ++x) {

                    // ミニマップが有効かどうか
                    if(m_Floor[x, y] != null) {

                        // 現在位置取得
                        int xx = x + sx;
                        int yy = y + sy;

                        // 更新
                        updateMinimap(controller, xx, yy, x, y);
                    }
                }
            }

            // Boss 用
            if (controller.Boss != null) {
                updateBoss(controller);
            }

            // ゴール目印
            updateLandMark(controller, m_GoalObject, eFieldSymbol.Goal);

            // 次の階層目印
            updateLandMark(controller, m_NextObject, eFieldSymbol.Up);
            // Each landmark kind is resolved independently to its own nearest instance.
            updateLandMark(controller, m_PrevObject, eFieldSymbol.Down);
            updateLandMark(controller, m_PortalObject, eFieldSymbol.Portal);
        }

        /// <summary>
        /// Places the boss marker. Within 3 cells it sits on the grid at ChipSize per cell with y
        /// flipped; farther away it moves onto the frame circle along the direction to the boss.
        /// For example, offset (6, -8) is 10 cells away and goes to (39, 52), while offset (2, 1)
        /// goes to (40, -20).
        /// </summary>
        void updateBoss(aFieldController controller) {

            // 存在フラグ
            bool exist = true;

            int bx = controller.Boss.X;
            int by = controller.Boss.Y;

            // プレイヤーとの乖離
            float x = controller.Boss.X - controller.Player.X;
            float y = controller.Boss.Y - controller.Player.Y;

            float dist = Mathf.Sqrt(x * x + y * y);
            if (dist > 3.0f) {
                x =  FrameRadius * x / dist;
                y = -FrameRadius * y / dist;
            } else {
                x =  ChipSize * x;
                y = -ChipSize * y;
            }

            // 表示対象外なら座標を更新しない
            if (controller.updateIgnoreMinimapSymbol(eFieldSymbol.Boss, bx, by)) {
                // When the controller reports the boss symbol as ignored, the marker is hidden and
                // keeps its last position.
                exist = false;
            }

            // 存在する場合は、座標の更新
            if (exist) {
                m_BossObject.transform.localPosition = new Vector3(x, y, 0.0f);
            }

            // 表示切替
            if (m_BossObject.activeSelf != exist) {
                // SetActive is called only when the visible state actually changes.
                CSTransform.SetSafeActive(m_BossObject, exist);
            }
        }

        /// <summary>
        /// Finds the landmark of kind sym nearest the player by straight-line distance; on a tie
        /// the earlier one in the list is kept. gameObj is shown on the frame circle only when that
        /// landmark is more than 3 cells away. If it is closer, or no such landmark exists, gameObj
        /// is hidden.
        /// </summary>
        void updateLandMark(aFieldController controller, GameObject gameObj, eFieldSymbol sym)
        {
            cLandMark markObj = null;
            // The first match overwrites this starting value, so it never decides the result.
            float squares = 1024.0f;   // 乖離が一番小さい目印が勝者
            float gapX = 0;
            float gapY = 0;
            foreach(cLandMark mark in controller.LandMark) {
                if (mark.Object == sym) {
                    if (markObj == null) {
                        markObj = mark;
                        gapX = mark.X - controller.Player.X;
                        gapY = mark.Y - controller.Player.Y;
                        squares = Mathf.Sqrt(gapX * gapX + gapY * gapY);
                    } else {
                        float gx = mark.X - controller.Player.X;
                        float gy = mark.Y - controller.Player.Y;
                        float s = Mathf.Sqrt(gx * gx + gy * gy);
                        if (s < squares) {
                            markObj = mark;
                            squares = s;
                            gapX = gx;
                            gapY = gy;
                        }
                    }
                }
            }

            // プレイヤーと目印の乖離がミニマップの範囲外の場合
            // 枠上に表示する
            if (markObj != null && squares > 3.0f) {
                // For example, with the player at (10, 10) and the nearest Up at (10, 4), the
                // distance is 6 and the gap (0, -6) becomes (0, 65) on the frame, straight up.
                gapX =  FrameRadius * gapX / squares;
                gapY = -FrameRadius * gapY / squares;

                gameObj.transform.localPosition = new Vector3(gapX, gapY, 0.0f);
                CSTransform.SetSafeActive(gameObj, true);
            }else {
                CSTransform.SetSafeActive(gameObj, false);
            }
        }

        /// <summary>
        /// Refreshes grid slot (x, y) from field cell (mx, my). No chip or a zero stamp hides the
        /// floor and symbol. Otherwise the floor takes the chip's sprite and rotation, and the
        /// symbol is shown unless it is None or the controller reports it as ignored.
        /// </summary>
        void updateMinimap(aFieldController controller, int mx, int my, int x, int y) {

            // マス情報取得
            if(!controller.Minimap.getFloorChip(ref m_Chip, mx, my)) {
                // Both objects are switched off only while the floor is active, which avoids
                // repeated SetActive calls on every refresh.
                if(m_Floor[x, y].activeSelf) {
                    CSTransform.SetSafeActive(m_Floor[x, y], false);
                    CSTransform.SetSafeActive(m_Symbol[x, y], false);
                }
                return;
            }

            // 情報取得
            byte stamp = controller.Minimap.getStamp(mx, my);
            if(stamp > 0) {

                // 表示訂正
                if(!m_Floor[x, y].activeSelf) {
                    CSTransform.SetSafeActive(m_Floor[x, y], true);
                }

                // マス更新
                m_Floor[x, y].transform.localRotation = m_Chip.rotate;
                UISprite sp = m_Floor[x, y].GetComponent<UISprite>();
                sp.spriteName = m_Chip.sprite;
                // Stamp 1 draws gray and any higher stamp draws white. The full-screen map instead
                // keys the colour to bit value 2.
                sp.color = (stamp > 1) ? Color.white : Color.gray;

                // 存在シンボル取得
                eFieldSymbol symbol = controller.Minimap.getSymbol(mx, my);

                // シンボル更新
                if(symbol != eFieldSymbol.None) {

                    if (controller.updateIgnoreMinimapSymbol(symbol,mx,my)) {

                        // x,yに位置する場所にいるプレイヤーにとって未確定のシンボルは、
                        // いないものとして扱う
                        if (m_Symbol[x,y].activeSelf) {
                            CSTransform.SetSafeActive(m_Symbol[x, y], false);
                        }
                    } else {
                        if (!m_Symbol[x,y].activeSelf) {
                            CSTransform.SetSafeActive(m_Symbol[x, y], true);
                        }

                        sp = m_Symbol[x, y].GetComponent<UISprite>();
                        sp.spriteName = controller.Minimap.getSymbolName(symbol);
                        sp.MakePixelPerfect();
                        // MakePixelPerfect resets the transform scale, so the chip scale is
                        // applied again afterwards.
                        m_Symbol[x, y].transform.localScale = m_ChipScale;
                    }

                } else {
                    if(m_Symbol[x, y].activeSelf) {
                        CSTransform.SetSafeActive(m_Symbol[x, y], false);
                    }
                }

            } else {
                if(m_Floor[x, y].activeSelf) {
                    CSTransform.SetSafeActive(m_Floor[x, y], false);
                    CSTransform.SetSafeActive(m_Symbol[x, y], false);
                }
            }
        }

        // プレイヤー情報更新
        public void updateMinimapPlayer(aFieldController controller) {

            // Only the heading changes; the player marker keeps its place at the grid centre.
            m_PlayerObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (int)controller.Player.Dir * 90.0f);
        }

        /// <summary>
        /// Nulls every grid slot but destroys only the clones. The first non-null slot in scan
        /// order holds the prefab's own template objects, which are left in place.
        /// </summary>
        public override void OnDestroy() {

            // インスタンス削除
            bool original = false;
            for(int y = 0; y < MinimapSize; ++y) {
                for(int x = 0; x < MinimapSize; ++x) {
                    if(m_Floor[x, y] != null) {

                        if(original) {
                            GameObject.Destroy(m_Floor [x, y]);
                            GameObject.Destroy(m_Symbol[x, y]);
                        }

                        m_Floor [x, y] = null;
                        m_Symbol[x, y] = null;
                        original = true;
                    }
                }
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Caches the named children and builds the chip grid under Chips. updateMinimap only
        /// touches slots filled in here.
        /// </summary>
        public override void Awake() {
            // インデックサー取得
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            // ボタン取得
            m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(indexer.getGameObject("Base"));

            // オブジェクト
            m_ChipsObject = indexer.getGameObject("Chips");
            m_PlayerObject= indexer.getGameObject("Player");

            m_GoalObject  = indexer.getGameObject("Goal");
            
            m_PrevObject  = indexer.getGameObject("Prev");
            m_NextObject  = indexer.getGameObject("Next");
            m_PortalObject  = indexer.getGameObject("Portal");
            
            m_BossObject  = indexer.getGameObject("Boss");

            m_EncountGaugeRoot = indexer.getGameObject("EncountGauge");
            // Gauge segments are named Gauge1 to Gauge10 and stored at indexes 0 to 9.
            for(int i=1; i<=EncountGaugeMax; ++i) {
                m_EncountGauge[i-1] = indexer.getGameObject("Gauge" + i);
            }

            createMinimap();
            ShowInit();
        }

        public override void Start() {

            this.InitializeEnd();
        }

        public override void Update() {

            if(!this.IsInitialize) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }

            // ボタン
            m_ButtonRelease = false;
            if(m_Button.State == eBtnState.Release) {
                m_ButtonRelease = true;
            }

        }

        /// <summary>
        /// Rounds value times ten to the nearest segment count, caps it at ten and lights that many
        /// segments from index 0. For example, 0.37 gives 4.2, so 4 segments, and values below 0.05
        /// light none. Objects are touched only when the count changes; m_EncountLevel starts at
        /// -1, so the first call always applies.
        /// </summary>
        public void SetEncountGauge( float value ) {

            int level = (int)(value * EncountGaugeMax + 0.5f);

            if(level > EncountGaugeMax) {
                level = EncountGaugeMax;
            }

            if(m_EncountLevel != level) {

                m_EncountLevel = level;

                for(int i=0; i<EncountGaugeMax; ++i) {
                    CSTransform.SetSafeActive(m_EncountGauge[i], (i < level) );
                }
            }

        }

        public void SetDepth( int d ) {
            // Sets this panel's NGUI draw depth relative to other panels.
            this.Object.GetComponent<UIPanel>().depth = d;
        }

        public void ShowEncountGauge( bool enable ) {
            // Hides or shows the whole gauge without changing which segments are lit.
            CSTransform.SetSafeActive(m_EncountGaugeRoot, enable);
        }
    }
}
