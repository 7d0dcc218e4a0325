/*
 * Reacts to the floor symbol under the player on the field grid: chakra floors, warps, gate and
 * barrier switches, locked gates, traps, power spots, chests, targets, stairs, portals and the
 * goal. Each kind has a check method and, for most kinds, an execute method. The check reads the
 * player's current floor, mostly as an inclusive range test on eFieldObject order. The execute
 * changes field data in m_Data, the per-cell objects in m_Object, player parameters, or the field
 * controller. Some execute methods, such as executeChest or executePowerSpot, do not test the
 * floor themselves, so their check should be called first. Gate, barrier, locked gate and unique
 * chest cells share one closed/open animation index pair, applied in bulk by initGate and per cell
 * by updateGateDisplay.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Field {
    //	@brief	シンボル動作制御
    public class cFieldSymbolController {
        //===============================================
        // 定数
        //===============================================
        private const float TrapEnemyAppearUpL = 3.0f;//罠の出現敵数（大）
        /// <summary>
        /// A2 passes this to AddEnemyAppear, A1 passes the larger TrapEnemyAppearUpL, and A3 passes
        /// the negative TrapEnemyAppearDown, which reduces the value instead.
        /// </summary>
        private const float TrapEnemyAppearUpS = 0.5f; //罠特性上昇（小）
        private const float TrapEnemyAppearDown = -0.8f;//罠特性下降（小）

        /// <summary>
        /// Amount handed to every B trap: the extra trap damage for B1 and the stat decrease for B2
        /// to B5.
        /// </summary>
        private const int TrapParamDamage = 3;     //罠特定ダメージパーセント値
        /// <summary>
        /// C1 subtracts this from the player's Life directly; C2 subtracts TrapLifeDamageL instead.
        /// </summary>
        private const int TrapLifeDamageS = 10;     //罠体力ダメージ(小)
        private const int TrapLifeDamageL = 100;    //罠体力ダメージ(大)

        /// <summary>
        /// Animation indices shared by gates, gate and barrier switches, locked gates and unique
        /// chests: 0 shows the closed look, 1 the open look (an opened gate or a looted unique
        /// chest).
        /// </summary>
        private const int GateCloseIndex = 0;   //門の閉状態のインデックス
        private const int GateOpenIndex = 1;   //門の開状態のインデックス

        /// <summary>
        /// Played when a vanishing trap fires in A1 and C2; it has the same value as
        /// GateCloseIndex.
        /// </summary>
        private const int TrapOpenIndex = 0;    //罠解除状態のインデックス

        //===============================================
        // メンバ変数
        //===============================================
        private cFieldData m_Data;
        /// <summary>
        /// Written by checkChakraGet and read by getChakraMessage, so the message reflects the last
        /// floor checked; it can also be set from outside through Chakra.
        /// </summary>
        private int m_ChakraCount; //回復するチャクラ

        /// <summary>
        /// Per-cell symbol objects indexed [x, y], taken from the resource controller in the
        /// constructor; updateEnemyDisplay guards against null cells, the other methods index
        /// directly.
        /// </summary>
        private cFieldObjectController[,] m_Object;      //シンボルリソース

        private cGameParamManager m_ParamManager;
        private aFieldController m_fieldController;
        private cFieldResourceController m_resourceController;

        //===============================================
        // メンバ関数
        //===============================================
        // コンストラクタ
        public cFieldSymbolController(cFieldData data, cFieldResourceController resourceController, aFieldController fieldController) {
            // The parameter manager comes from the game manager singleton; the B and C traps
            // change the player's deck and life through it.
            m_ParamManager = cGameManager.GetInstance().ParamManager;
            m_Data = data;
            m_resourceController = resourceController;
            m_Object = m_resourceController.FieldObjects;
            m_fieldController = fieldController;
        }

        // 文字回復用へアクセス
        public int Chakra {
            get { return m_ChakraCount; }
            set { m_ChakraCount = value; }
        }

        //敵の表示制御
        public void updateEnemyDisplay() {

            foreach (aMbFieldActorEnemy enemy in m_resourceController.Enemy) {
                if (enemy != null) {
                    // An enemy is visible only when its cell has an object and that object is
                    // displayed, so an enemy on a hidden cell stays hidden.
                    bool isTileShown = (m_Object[enemy.X, enemy.Y] != null) && m_Object[enemy.X, enemy.Y].getDisplay() ? true : false;
                    enemy.setDisplay(isTileShown);
                }
            }
        }

        // Other players are shown while the cell they stand on is shown.
        public void updateMultiplayPlayerDisplay() {
            // Index 0 is skipped; only entries from 1 upward that are cMbFieldActorMultiplay are
            // matched to their cell's visibility.
            for (int i = 1; i < m_resourceController.Kunoichi.Length; i++) {
                cMbFieldActorMultiplay kunoichi = m_resourceController.Kunoichi[i] as cMbFieldActorMultiplay;
                if (kunoichi != null) {
                    kunoichi.setDisplay(m_Object[kunoichi.X, kunoichi.Y].getDisplay());
                }
            }
        }

        // Other players on their way are shown while the cell they walk to is shown.
        public void updateMultiplayPlayerMoveDisplay() {
            for (int i = 1; i < m_resourceController.Kunoichi.Length; i++) {
                cMbFieldActorMultiplay kunoichi = m_resourceController.Kunoichi[i] as cMbFieldActorMultiplay;
                // Only players that are moving are updated here, by the cell they are walking to;
                // players standing still keep what updateMultiplayPlayerDisplay last set.
                if (kunoichi != null && kunoichi.isMoving) {
                    kunoichi.setDisplay(m_Object[kunoichi.targetX, kunoichi.targetY].getDisplay());
                }
            }
        }

        //チャクラを回復する床の判定と実行
        public bool checkChakraGet() {

            // 取得できるチャクラ取得
            m_ChakraCount = getChakraCount();

            //取得できるチャクラが無いとき
            if (m_ChakraCount == 0) {
                // Zero means the floor is not a chakra floor, so nothing is removed and no effect
                // runs.
                return false;
            }


            //床を何も無いフィールドオブジェクトに変更
            m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].removeSymbolObject();

            //床データを変更
            m_Data.cleanFloor(m_fieldController.Player.X, m_fieldController.Player.Y);

            //エフェクト
            m_resourceController.runEffect(eFieldEffect.ChakraGet1, Vector3.zero, m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].GameObject);
            // ChakraGet1 plays on the cell's GameObject and ChakraGet2 on the player's center
            // object; the symbol and floor data are already cleared, so a second check on this
            // cell returns false.
            m_resourceController.runEffect(eFieldEffect.ChakraGet2, Vector3.zero, m_fieldController.Player.CenterObject);

            //取得
            return true;
        }

        // 回復チャクラ値の取得
        private int getChakraCount() {
            // Chakra1, Chakra2 and Chakra3 map to CureMP entries 0, 1 and 2; every other floor
            // yields 0, which checkChakraGet treats as nothing to collect.
            switch (m_fieldController.Player.getCurrentFloor()) {
                case eFieldObject.Chakra1: return cFieldData.CureMP[0];
                case eFieldObject.Chakra2: return cFieldData.CureMP[1];
                case eFieldObject.Chakra3: return cFieldData.CureMP[2];
                default:return 0;
            }
        }

        // チャクラ回復文章の取得
        public string getChakraMessage() {
            // Picks the highest tier whose CureMP threshold the last amount reaches: an amount
            // equal to CureMP[1] but below CureMP[2] gives key FieldCureCP1, and anything below
            // CureMP[1] gives FieldCureCP0.
            int strIndex = 0;
            if (m_ChakraCount >= cFieldData.CureMP[2]) {
                strIndex = 2;
            }
            else if (m_ChakraCount >= cFieldData.CureMP[1]) {
                strIndex = 1;
            }
            return string.Format(Text.Get("FieldCureCP" + strIndex));
        }

        // フィールド検索用ワーク初期化
        // 0以外の場合計算されない
        private void clearWork() {
            //ワークエリアをクリア
            for (int y = 0; y < cFieldData.FieldSize; y++) {
                // Assumes a FieldSize by FieldSize object grid; a smaller m_Object array would throw here.
                for (int x = 0; x < cFieldData.FieldSize; x++) m_Object[x, y].Work = 0;
            }
        }
        // ワーク取得
        private byte getWork(int x, int y) {
            return m_Object[x, y].Work;
        }

        // ワーク設定
        private void setWork(int x, int y, byte value) {
            m_Object[x, y].Work = value;
        }

        // フィールドオブジェクトが指定の範囲内にいるかの判定
        // オブジェクト、開始オブジェクト、終了オブジェクトで判定するバージョン
        public bool checkFieldObject(eFieldObject start, eFieldObject end) {
            // Inclusive range test on eFieldObject order against the floor under the player, so a
            // range such as Warp1 to Warp8 relies on those members being declared one after
            // another.
            eFieldObject Object = m_fieldController.Player.getCurrentFloor();

            //開始のオブジェクトの値より判定するオブジェクトが大きく
            //かつ終了のオブジェクトの値より大きくないか
            if (Object >= start && Object <= end) {
                return true;
            }
            else {
                return false;
            }
        }

        // フィールドオブジェクトが指定の範囲内にいるかの判定
        // オブジェクト、開始オブジェクト、終了オブジェクトで判定するバージョン
        public bool checkFieldObject(eFieldObject obj, eFieldObject start, eFieldObject end) {

            //開始のオブジェクトの値より判定するオブジェクトが大きく
            //かつ終了のオブジェクトの値より大きくないか
            if (obj >= start && obj <= end) {
                return true;
            }
            else {
                return false;
            }
        }

        // フィールドオブジェクトの通行許可判定取得
        private bool getFieldObjectPermission(eFieldObject obj) {

            //ゲートの場合
            if (checkFieldObject(obj, eFieldObject.Gate1, eFieldObject.Gate8)) {
                // A gate's passability is its stored open state; obstacles always block, and every
                // other symbol, including an empty floor, lets the player pass.
                return m_Data.GetGateState(obj);
            }
            //障害物の場合
            else if (checkFieldObject(obj, eFieldObject.Obstacle01, eFieldObject.Obstacle40)) {
                return false;
            }

            //なにも無い場合
            return true;
        }

        // ワープに乗ったかどうか
        public bool checkWarp() {

            if (checkFieldObject(eFieldObject.Warp1, eFieldObject.Warp8)) {
                return true;
            }
            else {
                return false;
            }
        }

        // ワープを行う
        public void warp() {
            if (checkWarp()) {

                //階段から移動先を取得
                sPoint2 ret = m_Data.GetWarpPoint(m_fieldController.Player.getCurrentFloor());
                // The destination comes from m_Data for this warp symbol, and the player moves
                // only when checkFloor accepts that cell; otherwise nothing happens.
                if (m_resourceController.checkFloor(ret.x, ret.y)) {
                    m_fieldController.playerWarp(ret.x, ret.y);
                }
            }
        }

        // 門を開くシンボルに乗ったかどうか
        public bool checkGateSwitch() {

            if (checkFieldObject(eFieldObject.Switch1, eFieldObject.Switch8)) {
                return true;
            }
            else {
                return false;
            }
        }

        //門を開くシンボルに乗った際の処理
        public void switchGate() {
            // Toggles the gate paired with the switch: the gate's offset from Gate1 equals the
            // switch's offset from Switch1, so Switch3 drives Gate3. Permit is the inverse of that
            // gate's current state.
            if (checkGateSwitch()) {

                //シンボルのオブジェクトを取得
                eFieldObject sw = m_fieldController.Player.getCurrentFloor();

                //ボタンから門を取得。なおかつ配列のキーとしても使用
                eFieldObject gate = (eFieldObject)((int)sw - (int)eFieldObject.Switch1 + (int)eFieldObject.Gate1);

                //通行許可を取得し許可の逆を渡す。
                bool permit = !m_Data.GetGateState(gate);
                //設定
                switchGate(gate, sw, permit);
            }
        }

        // 門を開閉する
        public void switchGate(eFieldObject gate, eFieldObject gatesw, bool permit) {

            //最適化のため
            if (m_Data.GetGateState(gate) == permit) {
                // Returning early when the state already matches skips the whole-grid scan and
                // leaves the current animations as they are.
                return;
            }

            //ゲートの開閉を行う
            m_Data.SetGateState(gate, permit);
            // The state is stored before the scan, and the scan then updates every cell of this
            // gate and of its switch.
            switchGatePermission(gate, gatesw, permit);
        }

        public bool checkBarrierSwitch() {

            // True only on a barrier switch whose barrier is still closed, so an opened barrier
            // cannot be closed again by stepping on its switch. SwitchB3 maps to GateB3 by the
            // same offset rule as gate switches.
            if (checkFieldObject(eFieldObject.SwitchB1, eFieldObject.SwitchB8)) {
                //シンボルのオブジェクトを取得
                eFieldObject sw = m_fieldController.Player.getCurrentFloor();

                //ボタンから門を取得。なおかつ配列のキーとしても使用
                eFieldObject gate = (eFieldObject)((int)sw - (int)eFieldObject.SwitchB1 + (int)eFieldObject.GateB1);

                //すでに開いているときは巻き戻しの要求がないと動かないように
                if (!m_Data.GetBarrierState(gate)) return true;
            }

            return false;
        }

        public void switchBarrier() {
            // Because checkBarrierSwitch passes only for a closed barrier, permit below is always
            // true, so this path only opens barriers.
            if (checkBarrierSwitch()) {

                //シンボルのオブジェクトを取得
                eFieldObject sw = m_fieldController.Player.getCurrentFloor();

                //ボタンから門を取得。なおかつ配列のキーとしても使用
                eFieldObject gate = (eFieldObject)((int)sw - (int)eFieldObject.SwitchB1 + (int)eFieldObject.GateB1);

                //通行許可を取得し許可の逆を渡す。
                bool permit = !m_Data.GetBarrierState(gate);
                //設定
                switchBarrier(gate, sw, permit);
            }
        }

        // 門を開閉する
        public void switchBarrier(eFieldObject gate, eFieldObject gatesw, bool permit) {

            //最適化のため
            if (m_Data.GetBarrierState(gate) == permit) {
                return;
            }

            //ゲートの開閉を行う
            m_Data.SetBarrierState(gate, permit);
            // Barriers reuse the gate routine for cell permission and animation; only the stored
            // state lives in a different table of m_Data.
            switchGatePermission(gate, gatesw, permit);
        }

        // 門の通行許可フラグを変更する
        // 指定のオブジェクトに通行許可フラグを変更し
        // ボタンのシンボルをアニメを変更する
        private void switchGatePermission(eFieldObject gate, eFieldObject gatesw, bool permit) {
            // Scans the full FieldSize by FieldSize grid because one gate id can occupy several
            // cells. Each gate cell gets the new permission and animation; each matching switch
            // cell gets only the animation.
            for (int y = 0; y < cFieldData.FieldSize; y++) {
                for (int x = 0; x < cFieldData.FieldSize; x++) {

                    //ゲートと同じオブジェクトを探す
                    if (m_Data.getFloor(x, y) == gate) {

                        //すべての該当オブジェクトの許可フラグを変更する
                        m_Object[x, y].Permission = permit;

                        //このオブジェクトのアニメも変更
                        m_Object[x, y].changeAnimation(!permit ? GateCloseIndex : GateOpenIndex);
                    }
                    else if (m_Data.getFloor(x, y) == gatesw) {

                        //ボタンのアニメも変更
                        m_Object[x, y].changeAnimation(!permit ? GateCloseIndex : GateOpenIndex);
                    }
                }
            }
        }

        // 再度リソース取得時用のフラグ更新
        // 最適化によって初回リソース取得時以外では
        // ゲートの状態を画面へ反映出来ないため
        // 指定のフィールドオブジェクトの場合に専用にチェック
        public void updateGateDisplay(bool flag, int x, int y) {

            // Runs only when flag is set. Cells whose state is closed are left untouched, so this
            // method only ever plays the open animation.
            if (!flag) return;
            eFieldObject gate = m_Data.getFloor(x, y);

            // The range Switch1 to Gate8 takes in switch cells as well as gate cells in enum
            // order, and the cell's own value is passed to GetGateState.
            if (checkFieldObject(gate, eFieldObject.Switch1, eFieldObject.Gate8)) {
                //フィールド上に配置してあるゲートの場合
                //ゲートの状態から再生するアニメを判定
                if (m_Data.GetGateState(m_Data.getFloor(x, y))) {
                    m_Object[x, y].playAnimation(GateOpenIndex);
                }
            }
            else if (checkFieldObject(gate, eFieldObject.SwitchB1, eFieldObject.GateB8)) {
                //バリアゲートの場合
                //ゲートの状態から再生するアニメを判定
                if (m_Data.GetBarrierState(m_Data.getFloor(x, y))) {
                    m_Object[x, y].playAnimation(GateOpenIndex);
                }
            }
            else if (checkFieldObject(gate, eFieldObject.LockedGate1, eFieldObject.LockedGate4)) {
                //錠前付きの場合
                if (m_Data.GetLockedGateState(m_Data.getFloor(x, y), x, y)) {
                    m_Object[x, y].playAnimation(GateOpenIndex);
                }
            }
            else if (checkFieldObject(gate, eFieldObject.UniqueChest1, eFieldObject.UniqueChest4)) {
                //宝箱山場合
                //宝箱の状態から再生するアニメを判定
                if (m_Data.getChest(x, y) == null) {
                    // A unique chest shows the open look once m_Data returns no chest for its
                    // cell.
                    m_Object[x, y].playAnimation(GateOpenIndex);
                }
            }
        }

        // ゲート状態初期化
        public void initGate() {
            // Sets every gate-like cell to its closed or open animation from the stored state. It
            // uses the same classification as updateGateDisplay but also applies closed states,
            // and a unique chest shows closed while chest data is still present.
            for (int y = 0; y < cFieldData.FieldSize; y++) {
                for (int x = 0; x < cFieldData.FieldSize; x++) {

                    eFieldObject gate = m_Data.getFloor(x, y);

                    if (checkFieldObject(gate, eFieldObject.Switch1, eFieldObject.Gate8)) {
                        //フィールド上に配置してあるゲートの場合
                        m_Object[x, y].changeAnimation(!m_Data.GetGateState(gate) ? GateCloseIndex : GateOpenIndex);
                    }
                    else if (checkFieldObject(gate, eFieldObject.SwitchB1, eFieldObject.GateB8)) {
                        //バリアゲートの場合
                        m_Object[x, y].changeAnimation(!m_Data.GetBarrierState(gate) ? GateCloseIndex : GateOpenIndex);
                    }
                    else if (checkFieldObject(gate, eFieldObject.LockedGate1, eFieldObject.LockedGate4)) {
                        //錠前付きの場合
                        m_Object[x, y].changeAnimation(!m_Data.GetLockedGateState(gate, x, y) ? GateCloseIndex : GateOpenIndex);
                    }
                    else if (checkFieldObject(gate, eFieldObject.UniqueChest1, eFieldObject.UniqueChest4)) {
                        //宝箱場合
                        //宝箱の状態からアニメを変更
                        m_Object[x, y].changeAnimation(m_Data.getChest(x, y) != null ? GateCloseIndex : GateOpenIndex);
                    }
                }
            }
        }

        // 錠前付き門を開ける
        public void openLockedGate() {

            // Targets the cell in front of the player. If getVector returns (1, 0) for the
            // player's Dir and the player stands at (4, 6), the cell checked is (5, 6). Any symbol
            // other than a locked gate is left alone.
            aFieldController.sVector2 v = aFieldController.getVector(m_fieldController.Player.Dir);

            int x = m_fieldController.Player.X + v.X;
            int y = m_fieldController.Player.Y + v.Y;

            eFieldObject gate = m_Data.getFloor(x, y);

            //ゲートの開閉を行う
            if (checkFieldObject(gate, eFieldObject.LockedGate1, eFieldObject.LockedGate4)) {
                // State, animation and passability are all set, so initGate and updateGateDisplay
                // later show this gate open as well.
                m_Data.SetLockedGateState(gate, x, y, true);
                m_Object[x, y].changeAnimation(GateOpenIndex);
                m_Object[x, y].Permission = true;
            }
        }

        // シンボルオブジェクトの消失演出
        public void setSymbolAlpha(int x, int y, float alpha) {
            m_Object[x, y].setSymbolAlpha(alpha);
        }

        // フィールド上のトラップのチェック
        public bool checkTrap() {

            //フィールドオブジェクトが罠オブジェクトか判定
            if (checkFieldObject(eFieldObject.TrapA1, eFieldObject.TrapE1)) {
                // Inclusive enum range, so any member declared from TrapA1 through TrapE1 counts
                // as a trap.
                return true;
            }
            return false;
        }

        // トラップD1の判定
        public bool checkTrapD1() {
            //フィールドオブジェクトが罠オブジェクトか判定
            if (checkFieldObject(eFieldObject.TrapD1, eFieldObject.TrapD1)) {
                return true;
            }
            return false;
        }

        //消滅型トラップA1の実行
        //敵の出現上昇
        public IEnumerator executeTrapA1() {

            int x, y;

            //消える罠の発動
            x = m_fieldController.Player.X;
            y = m_fieldController.Player.Y;
            //罠発動アニメ
            m_Object[x, y].changeAnimation(TrapOpenIndex);
            // Waits 40 frames' worth of Time.deltaFrame so the trap animation can play before the
            // fade starts.
            float frame = 40f;
            while (frame > 0f) {
                frame -= Time.deltaFrame;
                yield return null;
            }
            //徐々に薄くして感覚を開ける
            float alpha = 1f;
            // With a deltaFrame of 1 per yield, alpha goes 0.875, 0.75 and on down to 0 over eight
            // steps, and the loop ends on the next step when alpha drops below zero.
            while (true) {
                alpha -= 0.125f * Time.deltaFrame;
                if (alpha < 0f) break;
                //アルファ値を変化
                setSymbolAlpha(m_fieldController.Player.X, m_fieldController.Player.Y, alpha);
                yield return null;
            }

            //メイン実行
            m_Data.AddEnemyAppear(TrapEnemyAppearUpL);

            //罠の消失
            m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].removeSymbolObject();
            // The fade and the removal read the player's position again instead of x and y, so
            // they reach the trap cell only while the player stays on it until the coroutine ends.
            m_Data.cleanFloor(m_fieldController.Player.X, m_fieldController.Player.Y);
        }

        // 敵の出現上昇トラップA2の実行
        public void executeTrapA2() {
            //メイン実行
            m_Data.AddEnemyAppear(TrapEnemyAppearUpS);
        }

        // 敵の出現上昇トラップA3の実行
        public void executeTrapA3() {
            //メイン実行
            m_Data.AddEnemyAppear(TrapEnemyAppearDown);
        }

        // パラメタ減少トラップB1の実行
        //  特定ダメージアップ
        public void executeTrapB1() {
            //メイン実行
            m_ParamManager.Player.Deck.addTrapDamage(TrapParamDamage);
        }

        // パラメタ減少トラップB2の実行
        //  攻撃力ダウン
        public void executeTrapB2() {
            //メイン実行
            m_ParamManager.Player.Deck.TrapStatus.decAttack(TrapParamDamage);
        }

        // パラメタ減少トラップB3の実行
        //  魔法力ダウン
        public void executeTrapB3() {
            //メイン実行
            m_ParamManager.Player.Deck.TrapStatus.decMagicAttack(TrapParamDamage);
        }

        // パラメタ減少トラップB4の実行
        //  素早さダウン
        public void executeTrapB4() {
            //メイン実行
            m_ParamManager.Player.Deck.TrapStatus.decAgility(TrapParamDamage);
        }

        // パラメタ減少トラップB5の実行
        //  全パラメタダウン
        public void executeTrapB5() {
            //メイン実行
            m_ParamManager.Player.Deck.TrapStatus.decAll(TrapParamDamage);
        }

        // 体力減少トラップC1の実行
        public void executeTrapC1() {
            //メイン実行
            m_ParamManager.Player.Kunoichi.Life -= TrapLifeDamageS;
        }

        // 体力減少トラップC2の実行
        public IEnumerator executeTrapC2() {

            // Unlike A1, this trap takes TrapLifeDamageL from Life at once, before the wait and
            // the fade.
            int x, y;

            //消える罠の発動
            x = m_fieldController.Player.X;
            y = m_fieldController.Player.Y;
            //罠発動アニメ
            m_Object[x, y].changeAnimation(TrapOpenIndex);

            //メイン実行
            m_ParamManager.Player.Kunoichi.Life -= TrapLifeDamageL;
            {
                // The >= test runs one more yield than A1's wait when frame lands exactly on zero.
                float frame = 40f;
                while (frame >= 0f) {
                    frame -= Time.deltaFrame;
                    yield return null;
                }
            }
            //徐々に薄くして感覚を開ける
            {
                float alpha = 1f;
                while (true) {
                    alpha -= 0.125f * Time.deltaFrame;
                    if (alpha < 0f) break;
                    //アルファ値を変化
                    setSymbolAlpha(m_fieldController.Player.X, m_fieldController.Player.Y, alpha);
                    yield return null;
                }
            }

            //罠の消失
            m_Object[x, y].removeSymbolObject();
            // The symbol is removed at the saved x and y, while the floor data is cleared at the
            // player's current position.
            m_Data.cleanFloor(m_fieldController.Player.X, m_fieldController.Player.Y);
        }

        //フィールド滑走罠のD1の実行
        public void executeTrapD1() {
            // The slide direction is read from m_Data for the player's cell and handed to
            // playerSlip.
            m_fieldController.playerSlip(m_Data.getSlideDir(
                m_fieldController.Player.X,
                m_fieldController.Player.Y));
        }

        //フィールド強制方向転換罠のD2の実行
        public void executeTrapD2() {
            // Random.Range with int bounds excludes the upper bound, so 0, 1 and 2 pick left,
            // right or back with equal chance.
            switch (Random.Range(0, 3)) {
                case 0: m_fieldController.playerTurn(eDir.Left); break;
                case 1: m_fieldController.playerTurn(eDir.Right); break;
                default: m_fieldController.playerTurn(eDir.Back); break;
            }
        }

        //パワースポットの判定
        public bool checkPowerSpot() {
            if (checkFieldObject(eFieldObject.Power1, eFieldObject.Power3)) return true;
            return false;
        }

        //パワースポットの実行
        public void executePowerSpot() {
            //パワースポットを消す
            m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].removeSymbolObject();
            // The symbol and floor data are cleared first, then PowerSpot1 plays on the cell's
            // object.
            m_Data.cleanFloor(m_fieldController.Player.X, m_fieldController.Player.Y);
            m_resourceController.runEffect(eFieldEffect.PowerSpot1, Vector3.zero, m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].GameObject);
        }

        //宝箱の判定
        public bool checkChest() {
            // The range ItemChest to UniqueChest4 includes the unique chests, which executeChest
            // keeps on the field.
            if (checkFieldObject(eFieldObject.ItemChest, eFieldObject.UniqueChest4)) return true;
            return false;
        }

        //宝箱の実行
        public cChest executeChest() {
            //消失か残すか
            bool isDelete = !checkFieldObject(
                eFieldObject.UniqueChest1,
                eFieldObject.UniqueChest4);
            //宝箱のアイテム入手処理
            cChest chest = m_Data.getChest(m_fieldController.Player.X, m_fieldController.Player.Y);
            // A money chest adds chest.ID to MoneyCount as the amount and plays Money1; any other
            // chest adds to the rare or normal item tally and plays Treasure1. A cell without
            // chest data skips all of this.
            if (chest != null) {
                eFieldEffect effect = eFieldEffect.Treasure1;
                if (chest.Category == eItemCategory.Money) {
                    m_Data.MoneyCount += (int)chest.ID;
                    effect = eFieldEffect.Money1;
                }
                else if (chest.Rare) m_Data.RareItemChestCount += 1;
                else m_Data.ItemChestCount += 1;

                chest.Got = true;
                m_resourceController.runEffect(effect, Vector3.zero, m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].GameObject);
            }

            // Ordinary chests vanish together with their floor data, while unique chests stay and
            // switch to the open animation. Either branch runs even when no chest data was found.
            if (isDelete) {
                //消失
                m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].removeSymbolObject();
                m_Data.cleanFloor(m_fieldController.Player.X, m_fieldController.Player.Y);
            }
            else {
                //画像を変えるのみ
                m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].changeAnimation(GateOpenIndex);
            }

            // This is null when the cell held no chest data.
            return chest;
        }

        //ターゲットスポットの判定
        public bool checkTarget() {
            return m_fieldController.Player.getCurrentFloor() == eFieldObject.EventTarget;
        }

        //ターゲットスポットの実行
        public void executeTarget() {
            //消失
            m_Object[m_fieldController.Player.X, m_fieldController.Player.Y].removeSymbolObject();
            m_Data.cleanFloor(m_fieldController.Player.X, m_fieldController.Player.Y);
            // Each target collected lowers the remaining target count by one.
            m_Data.TargetCount -= 1;
        }

        //階段の判定
        public bool checkStair() {

            // Up1 to Down4 inclusive covers every stair member declared in that span of the enum.
            if (checkFieldObject(eFieldObject.Up1, eFieldObject.Down4)) {
                return true;
            }
            return false;
        }

        //浮遊石の判定
        public bool checkPortal() {
            return m_fieldController.Player.getCurrentFloor() == eFieldObject.Portal;
        }

        //ゴールの判定
        public bool checkGoal() {
            return m_fieldController.Player.getCurrentFloor() == eFieldObject.Goal;
        }
        //ゴールの実行
        public void executeGoal() {
        }

        //指定の座標のGameObjectを渡す
        public GameObject getFieldObject(int x, int y) {
            // x and y must be valid grid indices.
            return m_Object[x, y].GameObject;
        }
    }
}
