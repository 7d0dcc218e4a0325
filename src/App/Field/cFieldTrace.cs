/*
 * Finds a path on the field grid with an A*-style search over a fixed pool of 20 nodes and exposes
 * only the first step toward the goal. The public Search resets the bank, open and closed lists,
 * then expands cells in four directions using the controller's checkEnemyMove test. It then walks
 * parent links back from the goal to record Next. All node storage is allocated in the constructor
 * and reused on every call, so a result holds only until the next search.
 */
using UnityEngine;

namespace Samurai.App.Field {
    /// <summary>
    /// パスの位置クラス
    /// </summary>
    public class cPoint {
        public cPoint(int _x, int _y) {
            x = _x;
            y = _y;
        }
        public int x;
        public int y;
    };
    /// <summary>
    /// フィールドトレース
    /// 追跡用の探索ノードの管理と探索を行う
    /// ※そのほかのクラスから直接アクセスしないで下さい。
    /// </summary>
    public class cFieldTrace {

        /// <summary>
        /// 探索ノードクラス
        /// </summary>
        private class cNode {
            /// <summary>
            /// A grid cell with its path data: cost_start counts steps from the start, cost_goal is
            /// the Manhattan estimate to the goal, and parent links back toward the start.
            /// </summary>
            public cPoint pos;
            public float cost_start;
            public float cost_goal;
            public float cost_total;
            public cNode parent;
        };

        /// <summary>
        /// Tells Search whether a successor was already open, already closed or newly taken from
        /// the bank. This decides whether its cost is compared and which list it moves through.
        /// </summary>
        private enum eFrom {
            open = 0,
            close,
            bank,
        };

        /// <summary>
        /// Caps the bank, open and closed lists alike. Once the bank is spent, new cells are
        /// skipped; once a list is full, further adds return false and are not stored.
        /// </summary>
        private const int NodeMax = 20;
        private const int DirMax = 4;
        private aFieldController m_Controller;

        /// <summary>
        /// Nodes handed out in order by GetNode and recycled by resetting m_BankPtr at the start of
        /// each search.
        /// </summary>
        private cNode[] m_BankBuf = new cNode[NodeMax];
        private int m_BankPtr;

        private cNode[] m_OpenBuf = new cNode[NodeMax];
        private int m_OpenPtr;
        private cNode[] m_CloseBuf = new cNode[NodeMax];
        private int m_ClosePtr;

        /// <summary>
        /// The step after the start on the last path found; null when the search failed or the
        /// start equals the goal.
        /// </summary>
        private cPoint m_Next;

        private cPoint[] m_Direct = new cPoint[DirMax];

        public cFieldTrace(aFieldController Controller) {
            m_Controller = Controller;
            for (int i = 0; i < NodeMax; ++i) {
                m_BankBuf[i] = new cNode();
            }

            // 上右下左
            m_Direct[0] = new cPoint(0, -1);
            m_Direct[1] = new cPoint(1, 0);
            m_Direct[2] = new cPoint(0, 1);
            m_Direct[3] = new cPoint(-1, 0);
        }

        /// <summary>
        /// 探索実行
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="gx">終了X座標</param>
        /// <param name="gy">終了Y座標</param>
        /// <returns>検索結果</returns>
        public bool Search(int sx, int sy, int gx, int gy) {
            cPoint start = new cPoint(sx, sy);
            cPoint goal = new cPoint(gx, gy);
            m_Next = null;

            // A*探索実行
            cNode node = this.Search(start, goal);
            cNode prevNode = null;

            // 探索完了で次のパスを記録
            if (node != null) {
                // Walks from the goal node through parent links, and the node visited just before
                // the start is the first step. With start (2, 2) and goal (2, 4) via (2, 3), the
                // chain is (2, 4), (2, 3), (2, 2), so Next becomes (2, 3).
                for (; node != null; node = node.parent) {
                    if (node.pos.x == sx
                            && node.pos.y == sy) {
                        m_Next = (prevNode != null) ? prevNode.pos : null;
                        break;
                    }
                    prevNode = node;
                }
                // Returns true whenever the goal was reached, even if Next stays null because
                // start and goal are the same cell.
                return true;
            }
            // 探索失敗
            return false;
        }

        /// <summary>
        /// 次パス座標の取得
        /// </summary>
        public cPoint Next {
            get { return m_Next; }
        }

        //--------------
        // ノードバンク管理
        //--------------

        /// <summary>
        /// ノードバンクをクリア
        /// </summary>
        private void ClearNodeBank() {
            m_BankPtr = 0;
        }

        /// <summary>
        /// バンクチェックし新しいノードを取得
        /// </summary>
        /// <returns>新規ノード</returns>
        private cNode GetNode() {
            // Returns null once all NodeMax nodes are handed out; GetSuccessorNode passes that on,
            // and Search skips the direction.
            cNode node = null;
            // バンクサイズチェック
            if (m_BankPtr < NodeMax) {
                node = m_BankBuf[m_BankPtr];
                ++m_BankPtr;
            }
            return node;
        }

        //--------------
        // オープンリスト管理
        //--------------

        /// <summary>
        /// オープンリストをクリアする
        /// </summary>
        private void ClearOpenNode() {
            m_OpenPtr = 0;
            for (int i = 0; i < NodeMax; ++i) {
                m_OpenBuf[i] = null;
            }
        }

        /// <summary>
        /// オープンリストに追加
        /// </summary>
        /// <param name="node">追加ノード</param>
        private bool PushOpenNode(cNode node) {
            // オープンリストの追加オーバーチェック
            if (m_OpenPtr >= NodeMax) {
                return false;
            }
            m_OpenBuf[m_OpenPtr] = node;
            ++m_OpenPtr;
            return true;
        }

        /// <summary>
        /// オープンリストから削除
        /// </summary>
        /// <returns>先頭ノード</returns>
        private cNode PopOpenNode() {
            // オープンリスト空チェック
            if (m_OpenPtr <= 0) {
                return null;
            }

            // Always takes slot 0, the earliest pushed node still open, and shifts the rest down
            // one place.
            cNode ret = m_OpenBuf[0];

            // 全体を先頭に詰める
            for (int i = 1; i < m_OpenPtr; ++i) {
                m_OpenBuf[i - 1] = m_OpenBuf[i];
            }
            --m_OpenPtr;

            return ret;
        }

        /// <summary>
        /// オープンリストから検索
        /// </summary>
        /// <param name="pos">検索位置</param>
        /// <returns>見つかったノード</returns>
        private cNode SearchOpenNode(cPoint pos) {
            for (int i = 0; i < m_OpenPtr; ++i) {
                cNode node = m_OpenBuf[i];
                if (node.pos.x == pos.x
                        && node.pos.y == pos.y) {
                    return node;
                }
            }
            return null;
        }

        //--------------
        // クローズドリスト管理
        //--------------

        /// <summary>
        /// クローズドリストをクリアする
        /// </summary>
        private void ClearCloseNode() {
            m_ClosePtr = 0;
            for (int i = 0; i < NodeMax; ++i) {
                m_CloseBuf[i] = null;
            }
        }

        /// <summary>
        /// クローズドリストに追加
        /// </summary>
        /// <param name="node">追加ノード</param>
        private bool AddCloseNode(cNode node) {
            // クローズドリストの追加オーバーチェック
            if (m_ClosePtr >= NodeMax) {
                return false;
            }
            m_CloseBuf[m_ClosePtr] = node;
            ++m_ClosePtr;

            return true;
        }

        /// <summary>
        /// クローズドリストから削除
        /// </summary>
        /// <param name="node">削除ノード</param>
        private void DeleteCloseNode(cNode node) {
            // Removes by reference and keeps the order of the remaining entries; a node not in the
            // list leaves the list unchanged.
            for (int i = 0; i < m_ClosePtr; ++i) {
                if (node == m_CloseBuf[i]) {
                    // 指定位置から詰める
                    for (int k = i + 1; k < m_ClosePtr; ++k) {
                        m_CloseBuf[k - 1] = m_CloseBuf[k];
                    }
                    --m_ClosePtr;
                    break;
                }
            }
        }

        /// <summary>
        /// クローズドリストから検索
        /// </summary>
        /// <param name="pos">検索位置</param>
        /// <returns>見つかったノード</returns>
        private cNode SearchCloseNode(cPoint pos) {
            for (int i = 0; i < m_ClosePtr; ++i) {
                cNode node = m_CloseBuf[i];
                if (node.pos.x == pos.x
                        && node.pos.y == pos.y) {
                    return node;
                }
            }
            return null;
        }

        //--------------
        // パス探索用処理
        //--------------

        /// <summary>
        /// オープンリストの空判定
        /// </summary>
        /// <returns>オープンリストの判定結果</returns>
        private bool IsOpenNodeEmpty() {
            return m_OpenPtr <= 0;
        }

        // ゴールノードの判定
        private bool IsGoal(cNode node, cPoint goal) {
            return (node.pos.x == goal.x)
                && (node.pos.y == goal.y);
        }

        /// <summary>
        /// ２位置のコスト計算
        /// </summary>
        /// <param name="start">スタート位置</param>
        /// <param name="goal">ゴール位置</param>
        /// <returns>コスト値</returns>
        private float CalculateCost(cPoint start, cPoint goal) {
            // Manhattan distance, matching four-direction moves of one step each: from (1, 1) to
            // (4, 3) it gives 3 + 2 = 5.
            float x = Mathf.Abs(((float)goal.x) - ((float)start.x));
            float y = Mathf.Abs(((float)goal.y) - ((float)start.y));
            return x + y;
        }

        /// <summary>
        /// ノードから特定方向へオープンノードを作成
        /// </summary>
        /// <param name="node">元ノード</param>
        /// <param name="dir">方向インデックス</param>
        /// <param name="from">どこのリストにあったか判定</param>
        /// <returns>生成ノード</returns>
        private cNode GetSuccessorNode(cNode node, int dir, ref eFrom from) {
            // 検索位置を求める
            int x = node.pos.x + m_Direct[dir].x;
            int y = node.pos.y + m_Direct[dir].y;

            // 通行可能判定
            if (!m_Controller.checkEnemyMove(x, y)) {
                // Cells the controller rejects for enemy movement never become nodes.
                return null;
            }

            cPoint pos = new cPoint(x, y);
            // オープンリストから検索
            node = SearchOpenNode(pos);
            // A node already open or closed for the same cell is returned as it is, so its costs
            // can be compared with the new route.
            if (node != null) {
                from = eFrom.open;
                return node;
            }

            // クローズドリストから検索
            node = SearchCloseNode(pos);
            if (node != null) {
                from = eFrom.close;
                return node;
            }

            // どちらにもない場合新規に確保したノードを返す
            from = eFrom.bank;
            node = GetNode();
            if (node != null) {
                // A bank node keeps the costs from its previous use; Search overwrites them before
                // pushing it, since bank nodes skip the cost comparison.
                node.pos = pos;
                node.parent = null;
            }

            return node;
        }

        /// <summary>
        /// パス探索実行
        /// </summary>
        /// <param name="start">開始座標</param>
        /// <param name="goal">終了座標</param>
        /// <returns>検索結果のノード</returns>
        private cNode Search(cPoint start, cPoint goal) {
            // ノードバンククリア
            ClearNodeBank();
            // オープンリストクリア
            ClearOpenNode();
            // クローズドリストクリア
            ClearCloseNode();

            // ノードバンクから新規開始ノードを取得
            cNode startNode = GetNode();
            // The bank was just reset, so this first GetNode cannot return null.
            startNode.pos = new cPoint(start.x, start.y);
            startNode.cost_start = 0.0f;
            startNode.cost_goal = this.CalculateCost(start, goal);
            startNode.parent = null;
            // オープンリストに追加
            PushOpenNode(startNode);

            // オープンリストが空になるまで繰り返す
            while (!IsOpenNodeEmpty()) {
                // オープンリストから一つ取得
                cNode node = PopOpenNode();

                // ゴール判定
                if (IsGoal(node, goal)) {
                    return node;
                }

                float cost;
                // 特定方向へのノードをすべてチェック
                for (int d = 0; d < DirMax; ++d) {
                    // オープンノード生成
                    eFrom from = eFrom.bank;
                    cNode successor = GetSuccessorNode(node, d, ref from);
                    if (successor == null) {
                        continue;
                    }

                    // Every move costs one, so cost_start equals the number of steps from the
                    // start along the parent chain.
                    cost = 1.0f;
                    cost = node.cost_start + cost;

                    // 移動の場合コストチェック
                    if ((from != eFrom.bank)
                            && (successor.cost_start <= cost)) {
                        // A cell already open or closed is kept as it is unless this route reaches
                        // it in fewer steps.
                        continue;
                    }

                    successor.parent = node;
                    successor.cost_start = cost;
                    successor.cost_goal = CalculateCost(successor.pos, goal);
                    successor.cost_total = successor.cost_start + successor.cost_goal;

                    switch (from) {
                        case eFrom.open:
                            PushOpenNode(successor);
                            break;
                        case eFrom.close:
                            // A closed node reached more cheaply is taken out of the closed list
                            // and opened again, so its neighbours can get the lower cost.
                            DeleteCloseNode(successor);
                            PushOpenNode(successor);
                            break;
                        default:
                            PushOpenNode(successor);
                            break;
                    }
                }

                // クローズドリストに追加
                AddCloseNode(node);
            }
            // Reached when the open list runs dry without touching the goal, including when the
            // node limits cut the search short.
            return null;
        }
    };
}
