/*
 * Decides, for the up to two added statuses of a special command, which party slots each status
 * targets and whether it lands, then applies the result. calcAction or calcActionPvp fills
 * m_SupportHitArray with one cSupportHitSpecial per non-None status. Each entry rolls its Target
 * and Hit arrays in its constructor, reading the decks, enemy array and party sizes that the
 * setters stored on the parent. avoidAttackOverride can then clear hits in those entries, and
 * actionFeedback or actionFeedbackPvp walks the list to add the statuses. So the setters must be
 * called before the calc methods, and overrides only have an effect between calc and feedback.
 */
namespace Samurai.App.Battle
{
    using System;
    using System.Collections;
    using Samurai.App.Common;
    
    /// <summary>
    /// 追加特殊効果のヒット判定を行うクラスです。
    /// </summary>
    public class cBattleCalcSpecialAction
    {
        /// <summary>
        /// Battle calculator used by feedback to add statuses in non-PVP battles. It is the one set
        /// through BattleCalc, not the bc argument that calcAction passes to the entry
        /// constructors.
        /// </summary>
        private cBattleCalc m_BattleCalc;
        
        /// <summary>
        /// When true, checkHitSamurai reads the PVP player deck instead of m_SamuraiDeck.
        /// </summary>
        private bool m_isPvp;
        
        private cDeck m_SamuraiDeck;
        
        private cEnemy[] m_Enemy;
        
        private cPvpDeck m_PvpSamuraiDeck;
        
        private cPvpDeck m_PvpRivalDeck;
        
        /// <summary>
        /// Upper bound for loops over the player party. The constructors and feedback read it, so
        /// it must be set before calcAction runs.
        /// </summary>
        private int m_SamuraiMax;
        
        /// <summary>
        /// Same role for the opposing side: loops over m_Enemy or the rival deck stop at this
        /// count.
        /// </summary>
        private int m_EnemyMax;
        
        /// <summary>
        /// Shared result list. The calc methods fill it, avoidAttackOverride edits the Hit arrays
        /// inside it, the feedback methods consume it and ToString prints it. Entries are kept in
        /// status-slot order.
        /// </summary>
        private ArrayList m_SupportHitArray = new ArrayList();
        
        /// <summary>
        /// ヒット判定情報リスト。
        /// </summary>
        public ArrayList SupportHitArray
        {
            get
            {
                return m_SupportHitArray;
            }
        }
        
        /// <summary>
        /// BattleCalc を参照しています。
        /// </summary>
        public cBattleCalc BattleCalc
        {
            set
            {
                m_BattleCalc = value;
            }
        }
        
        /// <summary>
        /// バトルモードが PVP かどうかを取得および設定します。
        /// </summary>
        public bool isPvp
        {
            set
            {
                m_isPvp = value;
            }
        }
        
        /// <summary>
        /// 自軍侍パーティを参照しています。
        /// </summary>
        public cDeck SamuraiDeck
        {
            set
            {
                m_SamuraiDeck = value;
            }
        }
        
        /// <summary>
        /// 敵軍侍を参照しています。
        /// </summary>
        public cEnemy[] Enemy
        {
            set
            {
                m_Enemy = value;
            }
        }
        
        /// <summary>
        /// 自軍 PVP 侍パーティを参照しています。
        /// </summary>
        public cPvpDeck PvpSamuraiDeck
        {
            set
            {
                m_PvpSamuraiDeck = value;
            }
        }
        
        /// <summary>
        /// 敵軍 PVP 侍パーティを参照しています。
        /// </summary>
        public cPvpDeck PvpRivalDeck
        {
            set
            {
                m_PvpRivalDeck = value;
            }
        }
        
        /// <summary>
        /// 自軍侍パーティの人数を取得および設定します。
        /// </summary>
        public int SamuraiMax
        {
            set
            {
                m_SamuraiMax = value;
            }
        }
        
        /// <summary>
        /// 敵軍侍パーティの人数を取得および設定します。
        /// </summary>
        public int EnemyMax
        {
            set
            {
                m_EnemyMax = value;
            }
        }
        
        /// <summary>
        /// ゲームパラメータマネージャーインスタンスを取得します。
        /// </summary>
        private static cGameParamManager ParamManager
        {
            get
            {
                // Resolves through the game manager singleton on every read. Here it is used only
                // to look up command data for reflect walls in PVP.
                return cGameManager.GetInstance().ParamManager;
            }
        }
        
        /// <summary>
        /// 指定されたスキルエフェクトの追加と命中計算を行います。
        /// </summary>
        /// <param name="sd">追加効果テーブル。</param>
        /// <param name="range">アタックレンジ。</param>
        /// <param name="name">デバッグ出力用の識別文字列。</param>
        /// <param name="actorIndex">アクターインデックス。</param>
        /// <param name="targetIndex">ターゲットインデックス。</param>
        /// <param name="level">レベル。</param>
        /// <param name="bc">cBattleCalc インスタンス。</param>
        public void calcAction(cSpecialCommandActionData sd, eAttackRange range, string name, int actorIndex, int targetIndex, int level, cBattleCalc bc)
        {
            // Clearing first means the list holds only the effects of this command; entries from
            // an earlier call that were never fed back are dropped.
            this.m_SupportHitArray.Clear();            // 配列のクリア
            // A command carries at most two added-status slots, indexes 0 and 1.
            for (int i = 0; i < 2; ++i)
            {
                // Each entry gets the name plus its slot number, so a name "X" yields "X0" for
                // slot 0 and "X1" for slot 1.
                eBattleStatus status = sd.getAddStatus(i);
                // Empty slots make no entry, so the list can hold zero, one or two items. With
                // only slot 1 set, the list has a single entry.
                if (status == eBattleStatus.None)
                {
                    continue;
                }
                // 追加効果ごとの情報を配列に生成して格納する
                this.m_SupportHitArray.Add(new cSupportHitSpecial(this, sd, i, name+i, range, actorIndex, targetIndex, level, bc));
            }
        }
        
        /// <summary>
        /// 指定されたスキルエフェクトの追加と命中計算を行います。
        /// </summary>
        /// <param name="sd">追加効果テーブル。</param>
        /// <param name="actorSide">アクターサイド。</param>
        /// <param name="range">アタックレンジ。</param>
        /// <param name="name">デバッグ出力用の識別文字列。</param>
        /// <param name="actorIndex">アクターインデックス。</param>
        /// <param name="targetIndex">ターゲットインデックス。</param>
        /// <param name="level">レベル。</param>
        /// <param name="queue">PVP バトルアクションキュー。</param>
        public void calcActionPvp(cSpecialCommandActionData sd, eActorSide actorSide, eAttackRange range, string name, int actorIndex, int targetIndex, int level, cPvpActionQueue queue)
        {
            // Same as calcAction, but entries are built with the PVP constructor, which takes the
            // actor side and action queue in place of a calculator.
            this.m_SupportHitArray.Clear();            // 配列のクリア
            for (int i = 0; i < 2; ++i)
            {
                eBattleStatus status = sd.getAddStatus(i);
                if (status == eBattleStatus.None)
                {
                    continue;
                }
                // 追加効果ごとの情報を配列に生成して格納する
                this.m_SupportHitArray.Add(new cSupportHitSpecial(this, sd, i, name+i, range, actorSide, actorIndex, targetIndex, level, queue));
            }
        }
        
        /// <summary>
        /// このスキルエフェクトによって追加効果の命中判定を配列に入っている要素分行います。
        /// </summary>
        /// <param name="actorIndex">アクターインデックス。</param>
        public void actionFeedback(int actorIndex)
        {
            // Counts only processed entries. feedback uses it just to build the debug name it
            // passes to the calculator.
            int index = 0;        // 追加効果番号
            foreach (object o in m_SupportHitArray)
            {
                // The as-cast skips any element that is not a cSupportHitSpecial.
                cSupportHitSpecial sp = o as cSupportHitSpecial;
                if (sp == null)
                {
                    continue;
                }
                // 命中判定、効果追加を行う
                sp.feedback(index, actorIndex);
                // After the loop the list is emptied, so a second actionFeedback call does nothing
                // until calcAction runs again.
                ++index;
            }
            // 追加効果の配列を空にする
            m_SupportHitArray.Clear();
        }
        
        /// <summary>
        /// PVP バトルのときの追加効果を反映します。
        /// </summary>
        /// <param name="actorSide">アクターのサイド。</param>
        /// <param name="actorIndex">侍インデックス。</param>
        public void actionFeedbackPvp(eActorSide actorSide, int actorIndex)
        {
            // Unlike actionFeedback, this method does not clear the list. Entries stay until the
            // next calcActionPvp clears them, and ToString can still print them.
            int index = 0;
            foreach (object o in m_SupportHitArray)
            {
                cSupportHitSpecial sp = o as cSupportHitSpecial;
                if (sp == null)
                {
                    continue;
                }
                sp.feedbackPvp(index, actorSide, actorIndex);
                ++index;
            }
        }
        
        /// <summary>
        /// 強制的に指定された侍に対する攻撃をかわす状態にします。
        /// </summary>
        /// <param name="targetSide">ターゲットサイド。</param>
        /// <param name="samurai">侍インスタンス。</param>
        public void avoidAttackOverride(eActorSide targetSide, cSamurai samurai)
        {
            // isPlayer is an absolute side and is compared with each entry's IsPlayerSide.
            bool isPlayer = targetSide == eActorSide.Player ? true : false;    // ターゲットがプレイヤーサイドか
            // Only the PVP decks are searched, so this overload locates the samurai by its slot in
            // a PVP party.
            cPvpDeck deck = isPlayer ?  m_PvpSamuraiDeck : m_PvpRivalDeck;     // ターゲットのサイドのデッキ
            int targetIndex = -1;                           // ターゲットの侍インデックス (見つからなければ -1 を返すが他の意味はない)
            // Matches by reference against slots 0 to MAX_SAMURAI_NUM-1, and the first match wins.
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
            {
                if (samurai == deck.getSamurai(i))
                {
                    targetIndex = i;
                    break;
                }
            }
            // If the samurai is not on that side's deck, every hit is left unchanged.
            if (targetIndex == -1)
            {
                return;
            }
            
            foreach (object o in m_SupportHitArray)
            {
                // Only Hit is cleared and Target stays true, so feedback treats the slot as a
                // targeted miss rather than as an untargeted slot.
                cSupportHitSpecial sp = o as cSupportHitSpecial;
                if (sp == null)
                {
                    continue;
                }
                // 反対サイドのは関係ないのでスルー
                if (isPlayer != sp.IsPlayerSide)
                {
                    continue;
                }
                // ヒット判定を上書き
                sp.Hit[targetIndex] = false;
            }
        }

        /// <summary>
        /// 指定サイドの全員に強制的に着弾判定しない状態にします。ガードは除きます。
        /// </summary>
        /// <param name="targetSide">対象サイド。</param>
        public void avoidAttackOverride(eActorSide targetSide)
        {
            bool isPlayer = targetSide == eActorSide.Player ? true : false;    // ターゲットがプレイヤーサイドか
            
            // Every entry aimed at that side loses its hits for all slots up to Hit.Length,
            // whether or not those slots were targets.
            foreach (object o in m_SupportHitArray)
            {
                cSupportHitSpecial sp = o as cSupportHitSpecial;
                if (sp == null)
                {
                    continue;
                }
                // 反対サイドのは関係ないのでスルー
                if (isPlayer != sp.IsPlayerSide)
                {
                    continue;
                }
                // ヒット判定を上書き
                for (int i = 0; i < sp.Hit.Length; ++i)
                {
                    sp.Hit[i] = false;
                }
            }
        }

        /// <summary>
        /// 追加情報を文字列で返します。
        /// </summary>
        /// <returns>デバッグ用の情報文字列。</returns>
        public override string ToString()
        {
            // An empty list yields an empty string.
            if (m_SupportHitArray.Count == 0)
            {
                return string.Empty;
            }
            // Example for one player-side entry: "SpecialAction::::0::PlayerSide, <status id>,
            // Hit:{1,0,...,}, Target:{1,0,...,}. ". Each slot up to Constants.ENEMY_MAX adds one
            // digit and a trailing comma.
            string buf = "SpecialAction::::";    // プレフィクス
            int index = 0;
            foreach (cSupportHitSpecial spec in m_SupportHitArray)
            {
                buf += index+"::";     // 追加特殊効果番号
                if (spec.IsPlayerSide)
                {
                    buf += "PlayerSide, ";
                }
                else
                {
                    buf += "EnemySide, ";
                }
                buf += spec.Status.ID+", ";
                buf += "Hit:{";
                for (int i = 0; i < Constants.ENEMY_MAX; ++i)
                {
                    buf += spec.Hit[i] ? "1" : "0";
                    buf += ",";
                }
                buf += "}, ";
                buf += "Target:{";
                for (int i = 0; i < Constants.ENEMY_MAX; ++i)
                {
                    buf += spec.Target[i] ? "1" : "0";
                    buf += ",";
                }
                buf += "}. ";
                ++index;
            }
            return buf;
        }
        
        /// <summary>
        /// 外部伝達情報クラスです。情報返却配列の要素型になります。
        /// </summary>
        public class cSupportHitSpecial
        {
            /// <summary>
            /// 親の cBattleCalcSpecialAction です。
            /// </summary>
            public cBattleCalcSpecialAction Parent = null;
            /// <summary>
            /// バトルステータスです。
            /// </summary>
            public cBattleStatus Status = null;
            /// <summary>
            /// プレイヤーサイドへの効果かどうか。
            /// </summary>
            public bool IsPlayerSide = false;
            /// <summary>
            /// 5 人分の命中判定情報です。true: 命中。 false: 外れ。
            /// </summary>
            public bool[] Hit = new bool[Constants.ENEMY_MAX];
            /// <summary>
            /// 5 人分の対象かどうかの情報です。
            /// </summary>
            public bool[] Target = new bool[Constants.ENEMY_MAX];
            
            /// <summary>
            /// 特殊コマンドのバトルステータスを生成し、特殊コマンドのレンジ情報からステータスをかける対象を
            /// 判定しそのバトルステータスの命中率から対象に命中するかどうかを判定します。
            /// </summary>
            /// <param name="parent">親の cBattleCalcSpecialAction インスタンスを参照しています。</param>
            /// <param name="sd">cSpecialCommandActionData インスタンス。</param>
            /// <param name="index">特殊コマンドのインデックス番号。</param>
            /// <param name="name">デバッグ用の識別文字列。</param>
            /// <param name="range">アタックレンジ。</param>
            /// <param name="actorIndex">効果発動者の侍インデックス。</param>
            /// <param name="targetIndex">効果の対象とされた侍インデックス。</param>
            /// <param name="level">攻撃レベル。</param>
            /// <param name="bc">cBattleCalc インスタンス。</param>
            public cSupportHitSpecial(cBattleCalcSpecialAction parent, cSpecialCommandActionData sd, int index, string name, eAttackRange range, int actorIndex, int targetIndex, int level, cBattleCalc bc)
            {
                // Parent must be set first, because the checkHit methods and feedback read the
                // decks, enemy list and sizes through it.
                Parent = parent;
                
                // 追加バトルステータスの生成
                eBattleStatus status = sd.getAddStatus(index);
                // The status strength comes from the table for this slot and the given level.
                int addStatusParam = getAddStatusSTParam(sd, level, index);
                // One cBattleStatus is built per entry and shared by every slot it hits. For that
                // reason feedback sets its Activated flag again before each add.
                Status = new cBattleStatus(status, addStatusParam, sd.getAddStatusSTTurn(index), name);
                
                // 跳ね返し反撃壁の場合、ターゲットの数値２を参照するようにする
                if (Status.isReflexWall())
                {
                    // Non-PVP reflect walls take their extra data from the calculator's current
                    // command. The PVP constructor instead looks the command up from the queue.
                    Status.setReflexWallInformation(bc.CommandActionData);
                }
                
                // rate selects a fixed activation chance. None means the level-based hitRate is
                // used for enemies, and allies are always hit.
                eCommandStatusRate rate = sd.getAddStatusRate(index);
                float hitRate = sd.getAddStatusHitRate(index, level);
                // The switch uses the status's own range, while range is the command's range. The
                // single-target cases only roll when the two agree.
                switch (sd.getAddStatusRange(index))
                {
                case eAttackRange.PartySingle: // パーティ単体
                    // Example: an ally-single status on an ally-single command with targetIndex 2
                    // checks only slot 2. On an all-ally command nothing is marked, so feedback
                    // later skips every slot.
                    if (range == eAttackRange.PartySingle || range == eAttackRange.Myself)
                    {
                        int begin = targetIndex;
                        int end = begin + 1;
                        checkHitSamurai(begin, end, rate);
                    }
                    // IsPlayerSide is set even when no slot was checked, so the entry still counts
                    // toward that side in avoidAttackOverride and ToString.
                    IsPlayerSide = true;
                    break;
                case eAttackRange.PartyAll: // パーティ全体
                    // Slots 0 to m_SamuraiMax-1 are checked; missing or dead samurai are skipped
                    // inside the check.
                    checkHitSamurai(0, Parent.m_SamuraiMax, rate);
                    IsPlayerSide = true;
                    break;
                case eAttackRange.Myself: // 自分自身
                    {
                        // Myself targets the actor's slot, not targetIndex.
                        int begin = actorIndex;
                        int end = begin + 1;
                        checkHitSamurai(begin, end, rate);
                    }
                    IsPlayerSide = true;
                    break;
                case eAttackRange.EnemySingle: // 敵パーティ単体
                    // An enemy-single status only rolls on an enemy-single command. With any other
                    // command range, the entry has no targets.
                    if (range == eAttackRange.EnemySingle)
                    {
                        int begin = targetIndex;
                        int end = begin + 1;
                        checkHitEnemy(begin, end, rate, actorIndex, targetIndex, sd.getAddStatusParam(index, level), bc, hitRate, status);
                    }
                    IsPlayerSide = false;
                    break;
                case eAttackRange.EnemyAll: // 敵パーティ全体
                    // All enemy slots up to m_EnemyMax are rolled against the same rate and hit
                    // rate.
                    checkHitEnemy(0, Parent.m_EnemyMax, rate, actorIndex, targetIndex, sd.getAddStatusParam(index, level), bc, hitRate, status);
                    IsPlayerSide = false;
                    break;
                }
            }
            
            /// <summary>
            /// 特殊コマンドのバトルステータスを生成し、特殊コマンドのレンジ情報からステータスをかける対象を
            /// 判定しそのバトルステータスの命中率から対象に命中するかどうかを判定します。
            /// </summary>
            /// <param name="parent">親の cBattleCalcSpecialAction インスタンスを参照しています。</param>
            /// <param name="sd">cSpecialCommandActionData インスタンス。</param>
            /// <param name="index">特殊コマンドのインデックス番号。</param>
            /// <param name="name">デバッグ用の識別文字列。</param>
            /// <param name="range">アタックレンジ。</param>
            /// <param name="actorSide">アクターサイド。</param>
            /// <param name="actorIndex">アクターインデックス。</param>
            /// <param name="targetIndex">ターゲットインデックス。</param>
            /// <param name="level">レベル。</param>
            /// <param name="queue">cPvpActionQueue インスタンス。</param>
            public cSupportHitSpecial(cBattleCalcSpecialAction parent, cSpecialCommandActionData sd, int index, string name, eAttackRange range, eActorSide actorSide, int actorIndex, int targetIndex, int level, cPvpActionQueue queue)
            {
                // In the PVP variant, sides are relative to actorSide, and rolls go through
                // checkHitSamuraiPvp against whichever PVP deck the target side names.
                Parent = parent;
                
                // 追加バトルステータスの生成
                eBattleStatus status = sd.getAddStatus(index);
                int addStatusParam = getAddStatusSTParam(sd, level, index);
                Status = new cBattleStatus(status, addStatusParam, sd.getAddStatusSTTurn(index), name);
                
                // 跳ね返し反撃壁の場合、ターゲットの数値２を参照するようにする
                if (Status.isReflexWall())
                {
                    cCommandActionData cmd = ParamManager.getCommandActionData(queue.CommandAction);
                    Status.setReflexWallInformation(cmd);
                }
                
                // These two values turn the relative party and enemy ranges into absolute sides.
                // For an enemy actor, Party ranges hit the rival deck and Enemy ranges hit the
                // player deck.
                bool isPlayerSide = actorSide == eActorSide.Player ? true : false;
                eActorSide targetSide = actorSide == eActorSide.Player ? eActorSide.Enemy : eActorSide.Player;
                
                eCommandStatusRate rate = sd.getAddStatusRate(index);
                float hitRate = sd.getAddStatusHitRate(index, level);
                switch (sd.getAddStatusRange(index))
                {
                case eAttackRange.PartySingle: // パーティ単体
                    if (range == eAttackRange.PartySingle || range == eAttackRange.Myself)
                    {
                        int begin = targetIndex;
                        int end = begin + 1;
                        // Ally cases pass actorSide as both sides, which makes checkHitSamuraiPvp
                        // force a hit.
                        checkHitSamuraiPvp(begin, end, rate, actorIndex, targetIndex, addStatusParam, actorSide, actorSide, queue, hitRate, status);
                    }
                    IsPlayerSide = isPlayerSide;
                    break;
                case eAttackRange.PartyAll: // パーティ全体
                    // The loop bound follows the actor's own side: m_SamuraiMax for the player and
                    // m_EnemyMax for the rival. Example: an enemy actor with PartyAll loops to
                    // m_EnemyMax over the rival deck.
                    checkHitSamuraiPvp(0, isPlayerSide ? Parent.m_SamuraiMax : Parent.m_EnemyMax, rate, actorIndex, targetIndex, addStatusParam, actorSide, actorSide, queue, hitRate, status);
                    IsPlayerSide = isPlayerSide;
                    break;
                case eAttackRange.Myself: // 自分自身
                    {
                        int begin = actorIndex;
                        int end = begin + 1;
                        checkHitSamuraiPvp(begin, end, rate, actorIndex, targetIndex, addStatusParam, actorSide, actorSide, queue, hitRate, status);
                    }
                    IsPlayerSide = isPlayerSide;
                    break;
                case eAttackRange.EnemySingle: // 敵パーティ単体
                    if (range == eAttackRange.EnemySingle)
                    {
                        int begin = targetIndex;
                        int end = begin + 1;
                        checkHitSamuraiPvp(begin, end, rate, actorIndex, targetIndex, addStatusParam, actorSide, targetSide, queue, hitRate, status);
                    }
                    // IsPlayerSide records the absolute side that receives the status, so here
                    // feedbackPvp walks the deck opposite the actor.
                    IsPlayerSide = !isPlayerSide;
                    break;
                case eAttackRange.EnemyAll: // 敵パーティ全体
                    // Example: with actorSide Enemy, the bound is m_SamuraiMax and the targets
                    // come from the player deck.
                    checkHitSamuraiPvp(0, isPlayerSide ? Parent.m_EnemyMax : Parent.m_SamuraiMax, rate, actorIndex, targetIndex, addStatusParam, actorSide, targetSide, queue, hitRate, status);
                    IsPlayerSide = !isPlayerSide;
                    break;
                }
            }
            
            /// <summary>
            /// 指定された範囲内の自軍侍の中でステータスが来弾するかどうかを判定します。
            /// </summary>
            /// <param name="begin">侍チェックの開始インデックス。</param>
            /// <param name="end">侍チェックの終了インデックス。</param>
            /// <param name="rate">スキルエフェクトの効果時間。</param>
            private void checkHitSamurai(int begin, int end, eCommandStatusRate rate)
            {
                // Samurai come from the PVP player deck when m_isPvp is set, otherwise from
                // m_SamuraiDeck. Empty and dead slots are neither targets nor hits.
                cGameParamManager param = cGameManager.GetInstance().ParamManager;
                for (int index = begin; index < end; ++index)
                {
                    cSamurai sam = Parent.m_isPvp ? Parent.m_PvpSamuraiDeck.getSamurai(index) : Parent.m_SamuraiDeck.getSamurai(index);
                    if (sam == null)
                    {
                        continue;
                    }
                    if (sam.IsDead)
                    {
                        continue;
                    }
                    Target[index] = true;
                    // 命中判定を行う
                    if (rate == eCommandStatusRate.None)
                    {
                        // With no fixed rate, an ally status always lands. This side has no guard,
                        // stun or accuracy check.
                        Hit[index] = true;
                    }
                    else
                    {
                        // Otherwise a normalized random draw is compared with the fixed chance.
                        // For Fix30, a draw of 0.25 hits and a draw of 0.35 misses.
                        Hit[index] = ((float)CSObject.NextNormalizedValue(param.Random)) <= getRateValue(rate);
                    }
                }
            }            
            
            /// <summary>
            /// 指定された範囲内の敵軍侍の中でステータスが来弾するかどうかを判定します。
            /// </summary>
            /// <param name="begin">侍チェックの開始インデックス。</param>
            /// <param name="end">侍チェックの終了インデックス。</param>
            /// <param name="rate">発動確率。</param>
            /// <param name="actorIndex">アクターインデックス。</param>
            /// <param name="targetIndex">ターゲットインデックス。</param>
            /// <param name="param">判定値。</param>
            /// <param name="bc">cBattleCalc インスタンス。</param>
            /// <param name="hitRate">命中率。</param>
            /// <param name="status">バトルステータス。</param>
            private void checkHitEnemy(int begin, int end, eCommandStatusRate rate, int actorIndex, int targetIndex, int param, cBattleCalc bc, float hitRate, eBattleStatus status)
            {
                cGameParamManager manager = cGameManager.GetInstance().ParamManager;
                // The actor is read from m_SamuraiDeck. Its direct-hit-negative check decides
                // whether negative statuses use a base of 100 instead of the table hit rate.
                cSamurai actor = Parent.m_SamuraiDeck.getSamurai(actorIndex);
                bool isSupportDirectNegativeHit = actor.checkBattleStatusDirectHitNegativeStatus();
                for (int index = begin; index < end; ++index)
                {
                    cBattleActor actor2 = null;
                    bool stun = false;
                    // Enemies come from m_Enemy by slot; a null or dead enemy leaves Target and
                    // Hit false.
                    cEnemy enemy = Parent.m_Enemy[index];
                    if (enemy == null)
                    {
                        continue;
                    }
                    if (enemy.IsDead)
                    {
                        continue;
                    }
                    actor2 = enemy;
                    // stun is passed on to the accuracy helper in the two calcSupportAccuracyBase
                    // branches.
                    stun = enemy.Stun;
                    Target[index] = true;
                    // 命中判定を行う
                    if (!cBattleCalcCommon.checkSupportAction(bc.CommandActionData) && !bc.Hit[index] && index == targetIndex)
                    {
                        // The branches run in priority order. First: if the command is not a
                        // support action, the main attack missed this slot, and this slot is the
                        // chosen target, then the added status misses as well.
                        Hit[index] = false;
                    }
                    else if (Status.checkNegativeStatus() && isSupportDirectNegativeHit)
                    {
                        // Second: a negative status from an actor with the direct-hit property
                        // uses 100 plus the enemy's condition rate for that status as its base.
                        Hit[index] = cBattleCalcCommon.calcSupportAccuracyBase(100 + enemy.ConditionRate(status), stun);
                    }
                    else if (rate == eCommandStatusRate.None)
                    {
                        // Third: with no fixed rate, the level-based hitRate plus the condition
                        // rate goes to the same helper.
                        Hit[index] = cBattleCalcCommon.calcSupportAccuracyBase(hitRate + enemy.ConditionRate(status), stun);
                    }
                    else
                    {
                        // Last: a random draw is compared with the fixed chance plus the condition
                        // rate. With Fix50 and a condition rate of 0, a draw of 0.4 hits.
                        Hit[index] = ((float)CSObject.NextNormalizedValue(manager.Random)) <= getRateValue(rate) + enemy.ConditionRate(status);
                    }
                    // Guard is checked after all branches, so a guarding enemy is missed whatever
                    // the roll was.
                    if (actor2.IsGuard)
                    {
                        // ガード中の場合
                        Hit[index] = false;
                    }
                }
            }            
            
            /// <summary>
            /// 指定された範囲内の侍の中でステータスが来弾するかどうかを判定します (PVP)。
            /// </summary>
            /// <param name="begin">侍チェックの開始インデックス。</param>
            /// <param name="end">侍チェックの終了インデックス。</param>
            /// <param name="rate">発動確率。</param>
            /// <param name="actorIndex">アクターインデックス。</param>
            /// <param name="targetIndex">ターゲットインデックス。</param>
            /// <param name="param">判定値。</param>
            /// <param name="actorSide">アクターサイド。</param>
            /// <param name="targetSide">ターゲットサイド。</param>
            /// <param name="queue">cPvpActionQueue インスタンス。</param>
            /// <param name="hitRate">命中率。</param>
            /// <param name="status">バトルステータス。</param>
            private void checkHitSamuraiPvp(int begin, int end, eCommandStatusRate rate, int actorIndex, int targetIndex, int param, eActorSide actorSide, eActorSide targetSide, cPvpActionQueue queue, float hitRate, eBattleStatus status)
            {
                cGameParamManager manager = cGameManager.GetInstance().ParamManager;
                // The actor is taken from the deck of its own side. Its direct-hit-negative check
                // plays the same role as in checkHitEnemy.
                cSamurai actor = actorSide == eActorSide.Player ? Parent.m_PvpSamuraiDeck.getSamurai(actorIndex) : Parent.m_PvpRivalDeck.getSamurai(actorIndex);
                bool isSupportDirectNegativeHit = actor.checkBattleStatusDirectHitNegativeStatus();
                for (int index = begin; index < end; ++index)
                {
                    bool stun = false;
                    // Targets are read from the deck named by targetSide, so the same index means
                    // a different samurai depending on the side.
                    cSamurai samurai = targetSide == eActorSide.Player ? Parent.m_PvpSamuraiDeck.getSamurai(index) : Parent.m_PvpRivalDeck.getSamurai(index);
                    if (samurai == null)
                    {
                        continue;
                    }
                    if (samurai.IsDead)
                    {
                        continue;
                    }
                    stun = samurai.Stun;
                    Target[index] = true;
                    // 命中判定を行う
                    cSamuraiActionCondition[] conditions = queue.ActorSide == eActorSide.Player ? queue.RivalCondition : queue.PlayerCondition;
                    if (conditions != null && conditions[index] != null && !conditions[index].Hit && index == targetIndex)
                    {
                        Hit[index] = false;
                    }
                    else if (Status.checkNegativeStatus() && isSupportDirectNegativeHit)
                    {
                        // A negative status from a direct-hit actor starts from 100 plus the
                        // target's condition rate, as in checkHitEnemy.
                        Hit[index] = cBattleCalcCommon.calcSupportAccuracyBase(100 + samurai.ConditionRate(status), stun);
                    }
                    else if (rate == eCommandStatusRate.None)
                    {
                        Hit[index] = cBattleCalcCommon.calcSupportAccuracyBase(hitRate + samurai.ConditionRate(status), stun);
                    }
                    else
                    {
                        // A random draw is compared with the fixed chance plus the target's
                        // condition rate.
                        Hit[index] = CSObject.NextNormalizedValue(manager.Random) <= getRateValue(rate) + samurai.ConditionRate(status);
                    }
                    // These final checks override every branch above. A same-side status always
                    // lands, even on a slot the main action missed or on a guarding ally;
                    // otherwise a guarding target is always missed.
                    if (actorSide == targetSide)
                    {
                        // 自軍には必ず当たる
                        Hit[index] = true;
                    }
                    else if (samurai.IsGuard)
                    {
                        // ガード中の場合
                        Hit[index] = false;
                    }
                }
            }
            
            /// <summary>
            /// バトルステータスの追加効果の効果時間を取得します。
            /// </summary>
            /// <param name="sd">追加効果テーブル。</param>
            /// <param name="level">レベル。</param>
            /// <param name="index">追加効果番号。</param>
            /// <returns>効果時間効果t。</returns>
            public int getAddStatusSTParam(cSpecialCommandActionData sd, int level, int index)
            {
                // Returns the table strength for this slot and level unchanged. Both constructors
                // use it as the cBattleStatus parameter.
                int param = sd.getAddStatusSTParam(index, level);
                return param;
            }
            
            /// <summary>
            /// 命中判定と効果追加をします。
            /// </summary>
            /// <param name="index">追加効果番号。</param>
            /// <param name="actorIndex">アクターインデックス。</param>
            public void feedback(int index, int actorIndex)
            {
                // The index only labels this call's debug name; for example, index 1 gives a name
                // ending in "_1".
                string name = "cBattleCalcSpecialAction.feedback_13333_"+index;
                if (IsPlayerSide)
                {
                    // Player-side entries walk m_SamuraiDeck, and only slots that are marked as
                    // targets and still present and alive.
                    for (int i = 0; i < Parent.m_SamuraiMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }
                        cSamurai sam = Parent.m_SamuraiDeck.getSamurai(i);
                        if (sam == null)
                        {
                            continue;
                        }
                        if (sam.IsDead)
                        {
                            continue;
                        }
                        if (Hit[i])
                        {
                            // Activated is true only when the slot belongs to the acting samurai.
                            // It is set before every add because the same Status object is passed
                            // for each slot.
                            if (i == actorIndex)
                            {
                                Status.Activated = true;
                            }
                            else
                            {
                                Status.Activated = false;
                            }
                            Parent.m_BattleCalc.addBattleStatusForSamurai(name, i, Status, true, false);
                        }
                        else
                        {
                            // A targeted miss is still reported to the calculator through the
                            // no-hit call.
                            Parent.m_BattleCalc.addBattleStatusEffectNoHitForSamurai(name, i, Status);
                        }
                    }
                }
                else
                {
                    // Enemy-side entries go through the same target, null and dead filters against
                    // m_Enemy, without the Activated handling.
                    for (int i = 0; i < Parent.m_EnemyMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }
                        cEnemy ene = Parent.m_Enemy[i];
                        if (ene == null)
                        {
                            continue;
                        }
                        if (ene.IsDead)
                        {
                            continue;
                        }
                        if (Hit[i])
                        {
                            Parent.m_BattleCalc.addBattleStatusForEnemy(name, i, Status, true);
                        }
                        else
                        {
                            Parent.m_BattleCalc.addBattleStatusEffectNoHitForEnemy(name, i, Status);
                        }
                    }
                }
            }
            
            /// <summary>
            /// PVP バトルのときの追加効果を反映します。
            /// </summary>
            /// <param name="index">追加効果番号。</param>
            /// <param name="actorSide">アクターのサイド。</param>
            /// <param name="actorIndex">侍インデックス。</param>
            public void feedbackPvp(int index, eActorSide actorSide, int actorIndex)
            {
                // Hits are applied directly to the samurai through
                // cBattleCalcCommon.AddBattleStatus, and misses make no call.
                if (IsPlayerSide)
                {
                    for (int i = 0; i < Parent.m_SamuraiMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }
                        cSamurai sam = Parent.m_PvpSamuraiDeck.getSamurai(i);
                        if (sam == null)
                        {
                            continue;
                        }
                        if (sam.IsDead)
                        {
                            continue;
                        }
                        if (Hit[i])
                        {
                            // Because IsPlayerSide is absolute, the actor's slot only matches when
                            // the actor's side equals the deck being walked. For a rival actor on
                            // the player deck, Activated is always false.
                            if (actorSide == eActorSide.Player && i == actorIndex)
                            {
                                Status.Activated = true;
                            }
                            else
                            {
                                Status.Activated = false;
                            }
                            cBattleCalcCommon.AddBattleStatus(sam, Status);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Parent.m_EnemyMax; ++i)
                    {
                        if (!Target[i])
                        {
                            continue;
                        }
                        // Rival-side entries read m_PvpRivalDeck, bounded by m_EnemyMax.
                        cSamurai ene = Parent.m_PvpRivalDeck.getSamurai(i);
                        if (ene == null)
                        {
                            continue;
                        }
                        if (ene.IsDead)
                        {
                            continue;
                        }
                        if (Hit[i])
                        {
                            // This mirrors the player branch: Activated is true only for the rival
                            // actor's own slot.
                            if (actorSide == eActorSide.Enemy && i == actorIndex)
                            {
                                Status.Activated = true;
                            }
                            else
                            {
                                Status.Activated = false;
                            }
                            cBattleCalcCommon.AddBattleStatus(ene, Status);
                        }
                    }
                }
            }
            
            /// <summary>
            /// 効果発動率を数値に変換します。
            /// </summary>
            /// <param name="rate">効果発動率。</param>
            /// <returns>0 ～ 1 の値を返します。</returns>
            private float getRateValue(eCommandStatusRate rate)
            {
                // Maps each fixed tier to its fraction; for example, Fix70 gives 0.7.
                switch (rate)
                {
                case eCommandStatusRate.Fix10:
                    return 0.1f;
                case eCommandStatusRate.Fix20:
                    return 0.2f;
                case eCommandStatusRate.Fix30:
                    return 0.3f;
                case eCommandStatusRate.Fix40:
                    return 0.4f;
                case eCommandStatusRate.Fix50:
                    return 0.5f;
                case eCommandStatusRate.Fix60:
                    return 0.6f;
                case eCommandStatusRate.Fix70:
                    return 0.7f;
                case eCommandStatusRate.Fix80:
                    return 0.8f;
                case eCommandStatusRate.Fix90:
                    return 0.9f;
                case eCommandStatusRate.Fix100:
                    return 1.0f;
                }
                // Any other value, including None, gives 0. The callers reach this method only
                // when rate is not None.
                return 0.0f;
            }
            
        }
    }
}
