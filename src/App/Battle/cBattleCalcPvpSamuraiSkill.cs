namespace Samurai.App.Battle {
    using Samurai.App.Common;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no fields: every method works on the decks, queue, condition objects and skill list
    /// passed in, plus the parameter tables reached through ParamManager.
    /// </summary>
    public static class cBattleCalcPvpSamuraiSkill {
        #region データ取得
        /// <summary>
        /// Resolves the manager through cGameManager.GetInstance() on each access, so the skill,
        /// command and battle-status data read here come from whatever parameter manager the game
        /// holds at that moment.
        /// </summary>
        private static cGameParamManager ParamManager {
            get { return cGameManager.GetInstance().ParamManager; }
        }
        #endregion

        #region 侍スキル評価
        /// <summary>
        /// Evaluates skills triggered at the given timing by one queued action: first the acting
        /// samurai's own and command skills, then each collected target, then supporters on both
        /// sides through CalcSupport. Entries are appended to skillInfoList in that order, so actor
        /// entries precede target entries, which precede support entries.
        /// </summary>
        public static bool Calc(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn, ArrayList skillInfoList) {
            //  キューチェック
            if (queue == null) {
                // Without a queue there is no actor, target or command to evaluate, so
                // skillInfoList is left untouched.
                return false;
            }

            //  行動サイドチェック
            cSamurai actor;
            cSamuraiActionCondition actorCondition;
            cPvpDeck actorDeck;
            // The queue's ActorSide picks the acting deck; both branches take the same
            // ActorCondition from the queue, and only the deck differs.
            if (queue.ActorSide == eActorSide.Player) {
                actorDeck = playerDeck;
                actor = actorDeck.getSamurai(queue.ActorIndex);
                actorCondition = queue.ActorCondition;
            } else {
                actorDeck = rivalDeck;
                actor = actorDeck.getSamurai(queue.ActorIndex);
                actorCondition = queue.ActorCondition;
            }

            //  デッキ設定されていないと判定しない
            if (actorDeck == null) {
                return false;
            }

            //  サムライが居ないと判定しない
            if (actor == null) {
                return false;
            }

            //  既に死んでいると判定しない
            if (actor.IsDead) {
                // A dead actor stops the whole evaluation, including targets and supporters;
                // targets below are filtered by checkEnableSkillAllowDead instead of IsDead.
                return false;
            }

            //  行動条件がないと判定しない
            if (actorCondition == null) {
                // The actor's condition feeds every term check made for the actor, so one has to
                // exist before any skill is looked at.
                return false;
            }

            //  対象サムライを構築する
            List<cSamurai> targetList = new List<cSamurai>();
            targetList.Clear();
            List<int> targetIndexList = new List<int>();
            targetIndexList.Clear();
            List<cSamuraiActionCondition> targetConditionList = new List<cSamuraiActionCondition>();
            targetConditionList.Clear();

            // Both decks stay null when the queue has no target (TargetIndex -1 and not ForAll);
            // the lists then stay empty and no target evaluation happens.
            cPvpDeck targetDeck = null;
            cPvpDeck targetRivalDeck = null;
            if (queue.TargetIndex != -1 || queue.ForAll) {
                if (queue.TargetSide == eActorSide.Player) {
                    targetDeck = playerDeck;
                    targetRivalDeck = rivalDeck;

                    //  対象がプレイヤー側で単体
                    if (queue.ForAll) {
                        // With ForAll every occupied slot of the player deck becomes a target;
                        // empty slots are skipped, so list positions can differ from slot numbers,
                        // which is why the slot is stored separately in targetIndexList.
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                            //  対象のサムライが居るか確認する
                            cSamurai targetSamurai = targetDeck.getSamurai(i);
                            if (targetSamurai == null) {
                                continue;
                            }

                            //  侍を対象リストに追加する
                            targetList.Add(targetSamurai);

                            //  インデックスを対象に追加する
                            targetIndexList.Add(i);

                            //  侍の行動条件を追加する
                            cSamuraiActionCondition targetCondition = queue.PlayerCondition[i];
                            // A slot with no recorded condition gets a fresh one seeded from the
                            // samurai's current HP; it is only added to the local list and is not
                            // stored into queue.PlayerCondition here.
                            if (targetCondition == null) {
                                targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                            }
                            targetConditionList.Add(targetCondition);
                        }
                    } else {
                        // Single-target case: the samurai at queue.TargetIndex is collected when
                        // the slot is occupied.
                        cSamurai targetSamurai = targetDeck.getSamurai(queue.TargetIndex);
                        if (targetSamurai != null) {
                            targetIndexList.Add(queue.TargetIndex);
                            targetList.Add(targetSamurai);
                        }

                        //  侍の行動条件を追加する
                        cSamuraiActionCondition targetCondition = queue.PlayerCondition[queue.TargetIndex];
                        if (targetCondition == null) {
                            targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                        }
                        targetConditionList.Add(targetCondition);
                    }

                } else {
                    // Rival-side targets: the rival deck becomes targetDeck and the player deck
                    // becomes its opposing deck for term checks, mirroring the player branch with
                    // queue.RivalCondition.
                    targetDeck = rivalDeck;
                    targetRivalDeck = playerDeck;

                    //  対象がライバル側で単体
                    if (queue.ForAll) {
                        // Same ForAll walk over the rival deck, taking conditions from
                        // queue.RivalCondition with the same HP-based fallback.
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                            //  対象のサムライが居るか確認する
                            cSamurai targetSamurai = targetDeck.getSamurai(i);
                            if (targetSamurai == null) {
                                continue;
                            }

                            //  侍を対象リストに追加する
                            targetList.Add(targetSamurai);

                            //  インデックスを対象に追加する
                            targetIndexList.Add(i);

                            //  侍の行動条件を追加する
                            cSamuraiActionCondition targetCondition = queue.RivalCondition[i];
                            if (targetCondition == null) {
                                targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                            }
                            targetConditionList.Add(targetCondition);
                        }
                    } else {
                        cSamurai targetSamurai = targetDeck.getSamurai(queue.TargetIndex);
                        if (targetSamurai != null) {
                            targetList.Add(targetSamurai);
                            targetIndexList.Add(queue.TargetIndex);
                        }

                        //  侍の行動条件を追加する
                        cSamuraiActionCondition targetCondition = queue.RivalCondition[queue.TargetIndex];
                        if (targetCondition == null) {
                            targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                        }
                        targetConditionList.Add(targetCondition);
                    }
                }
            }

            //  行動したサムライの評価を行う
            CalcActor(actor, actorCondition, actorDeck, (queue.ActorSide == eActorSide.Player) ? rivalDeck : playerDeck, queue, timing, turn, skillInfoList, queue.ActorSide, queue.ActorIndex);

            //  行動した対象のサムライの評価を行う
            for (int i = 0; i < targetList.Count; i++) {
                //  生存者以外はチェックしない
                cSamurai targetSamurai = targetList[i];
                // Targets failing checkEnableSkillAllowDead are skipped here; private Calc repeats
                // the same check before reading any skill.
                if (false == targetSamurai.checkEnableSkillAllowDead()) {
                    continue;
                }
                // Passes queue.TargetSide and the target's slot so the resulting entries identify
                // that target; FeedbackWithAction later matches the slot against its rebuilt
                // target list.
                CalcTarget(targetSamurai, targetConditionList[i], targetDeck, targetRivalDeck, queue, timing, turn, skillInfoList, queue.TargetSide, targetIndexList[i]);
            }

            //  サポート能力を評価する
            CalcSupport(playerDeck, rivalDeck, queue, timing, turn, skillInfoList);

            // The return value is false on every path, even after entries are added; callers learn
            // what triggered by reading skillInfoList.
            return false;
        }

        /// <summary>
        /// Evaluates skills with the given trigger timing for each occupied slot on both sides that
        /// passes checkEnableSkill(false), independently of who acts. Entries carry eType.None and
        /// no queue, and are later applied by Feedback with an info. Returns true when at least one
        /// entry was appended.
        /// </summary>
        public static bool CalcAll(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn, ArrayList skillInfoList) {
            bool ret = false;
            // i walks global actor numbers: values below MAX_SAMURAI_NUM are player slots and the
            // rest are rival slots shifted down, so i = MAX_SAMURAI_NUM + 1 reads rival slot 1.
            for (int i = 0; i < Constants.c_PvpActorMax; i++) {
                cPvpDeck deck;
                cPvpDeck rivalDeck2;
                cSamurai actor;
                eActorSide side;
                int index;
                if (i < cPvpDeck.MAX_SAMURAI_NUM) {
                    deck = playerDeck;
                    rivalDeck2 = rivalDeck;
                    actor = deck.getSamurai(i);
                    side = eActorSide.Player;
                    index = i;
                } else {
                    deck = rivalDeck;
                    rivalDeck2 = playerDeck;
                    actor = deck.getSamurai(i - cPvpDeck.MAX_SAMURAI_NUM);
                    side = eActorSide.Enemy;
                    index = i - cPvpDeck.MAX_SAMURAI_NUM;
                }

                // Empty slots are skipped, and after them samurai for which
                // checkEnableSkill(false) is false, so neither contributes entries in this pass.
                if (actor == null) {
                    continue;
                }

                //  交代してない奴とか除外
                if (actor.checkEnableSkill(false) == false) {
                    continue;
                }

                // Unlike private Calc, repeated skills in slots 0 and 1 are not collapsed here, so
                // a skill equipped twice can roll and append twice.
                for (int k = 0; k < cSamuraiData.SamuraiSkillMax; k++) {
                    eSamuraiSkill skill = actor.getSamuraiSkill(k);
                    if (skill == eSamuraiSkill.Empty) {
                        continue;
                    }

                    // A skill with no data in the parameter tables is ignored, and the trigger
                    // timing must equal the timing this pass was called with.
                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null) {
                        continue;
                    }

                    //  タイミングが違ったらスキップ
                    if (data.TimingTrigger != timing) {
                        continue;
                    }

                    //  PVPで使用可能なものか確認する
                    if (false == checkUseForPvp(data)) {
                        continue;
                    }

                    //  全員攻撃バージョンじゃなかったら弾く
                    if (false == checkEnableForAll(data, queue)) {
                        continue;
                    }

                    //  発動率をチェックする
                    int rakuda = cBattleCalcCommon.RandomRange(0, 100);
                    // The chance is the skill's Ratio scaled by the samurai's skill-rate status
                    // and truncated: Ratio 40 with a rate of 1.25 gives 50, so a roll of 50 passes
                    // and 51 fails.
                    int probability = (int)((float)data.Ratio * actor.getBattleStatusSamuraiSkillRate());
                    if (rakuda > probability) {
                        continue;
                    }

                    //  条件チェック
                    bool enable = true;
                    // Every term slot up to TermMax must pass; the first failing term ends the
                    // check for this skill.
                    for (int j = 0; j < cBaseSamuraiSkill2Data.TermMax; j++) {
                        cBaseSamuraiSkill2Data.sTerm term = data.Term[j];
                        // Terms are checked against a condition built fresh from current HP rather
                        // than one from the queue, and with isActor true, so the incoming-attack,
                        // received-status and opposing-heal checks return false here because they
                        // reject isActor true.
                        if (false == checkActivateSkillTerm(term, data, actor, new cSamuraiActionCondition(actor.HP), deck, rivalDeck2, queue, true, turn)) {
                            enable = false;
                            break;
                        }
                    }
                    if (false == enable) {
                        continue;
                    }

                    // ret turns true once any skill clears every filter for any samurai.
                    ret = true;

                    // The entry has type None and no queue, which makes the public Feedback route
                    // it to Feedback with an info, where the owner is found again from side and
                    // index.
                    cBattlePvpSamuraiSkillInfo info = new cBattlePvpSamuraiSkillInfo(skill, data.TimingWake, cBattlePvpSamuraiSkillInfo.eType.None, side, index);
                    skillInfoList.Add(info);
                }
            }
            return ret;
        }
        /// <summary>
        /// 戦闘開始時の侍スキル能力を評価する
        /// </summary>
        /// <param name="playerDeck">プレイヤーデッキ情報</param>
        /// <param name="rivalDeck">ライバルデッキ情報</param>
        public static bool CalcStartBattle(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, int turn, ArrayList skillInfoList) {
            // Returns whether a battle-start skill was queued; the turn wrappers below discard
            // CalcAll's result.
            return CalcAll(playerDeck, rivalDeck, queue, eSkillTiming.StartBattle, turn, skillInfoList);
        }

        /// <summary>
        /// ターン開始時の侍スキル能力を評価する
        /// </summary>
        /// <param name="playerDeck">プレイヤーデッキ情報</param>
        /// <param name="rivalDeck">ライバルデッキ情報</param>
        /// <param name="queue">アクションキュー情報</param>
        public static void CalcStartTurn(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, int turn, ArrayList skillInfoList) {
            // Queues StartTurn skills across both decks with the same filters as CalcAll; the
            // result is dropped.
            CalcAll(playerDeck, rivalDeck, queue, eSkillTiming.StartTurn, turn, skillInfoList);
        }

        /// <summary>
        /// ターン終了時の侍スキル能力を評価する
        /// </summary>
        /// <param name="playerDeck">プレイヤーデッキ情報</param>
        /// <param name="rivalDeck">ライバルデッキ情報</param>
        /// <param name="queue">アクションキュー情報</param>
        public static void CalcEndTurn(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, int turn, ArrayList skillInfoList) {
            // Same pass with EndTurn timing; skills reach skillInfoList with their TimingWake and
            // take effect only when a later Feedback call uses that timing.
            CalcAll(playerDeck, rivalDeck, queue, eSkillTiming.EndTurn, turn, skillInfoList);
        }

        /// <summary>
        /// Looks for a samurai who has not yet acted this round and holds a StartAction skill with
        /// the QuickActionMyself effect that passes its roll. On the first success it returns a new
        /// queue for that samurai, whose condition already carries the skill, and moves the samurai
        /// to position actorTurn in actorTurnArray. Without a success it returns null and leaves
        /// the array unchanged. Terms and the for-all restriction are not checked in this path.
        /// </summary>
        public static cPvpActionQueue CalcBeforeAction(cPvpDeck playerDeck, cPvpDeck rivalDeck, int[] actorTurnArray, int actorTurn, int turn, ArrayList skillInfoList) {
            eSkillTiming timing = eSkillTiming.StartAction;
            // Player slots are scanned before rival slots and lower slots first, so when several
            // samurai qualify the earliest in that order wins.
            for (int i = 0; i < Constants.c_PvpActorMax; i++) {
                cSamurai actor;
                if (i < cPvpDeck.MAX_SAMURAI_NUM) {
                    actor = playerDeck.getSamurai(i);
                } else {
                    actor = rivalDeck.getSamurai(i - cPvpDeck.MAX_SAMURAI_NUM);
                }
                if (actor == null) {
                    continue;
                }

                //  交代してない奴とか除外
                if (actor.checkEnableSkill(false) == false) {
                    continue;
                }

                //  行動済みなら無視
                if (System.Array.IndexOf(actorTurnArray, i) <= actorTurn) {
                    // Skipped when the position of global number i in actorTurnArray is at or
                    // before actorTurn, meaning its turn has come already: with {3, 0, 4, 1} and
                    // actorTurn 1, i = 0 sits at position 1 and is skipped, while i = 4 at
                    // position 2 is kept. A number missing from the array gives -1 and is skipped
                    // too whenever actorTurn is -1 or more.
                    continue;
                }

                // Skill slots are read in order, and the first qualifying skill ends the search.
                for (int k = 0; k < cSamuraiData.SamuraiSkillMax; k++) {
                    eSamuraiSkill skill = actor.getSamuraiSkill(k);
                    if (skill == eSamuraiSkill.Empty) {
                        continue;
                    }

                    // Skills without data, with another trigger timing, or excluded from PvP are
                    // passed over before the effect is checked.
                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null) {
                        continue;
                    }

                    //  タイミングが違ったらスキップ
                    if (data.TimingTrigger != timing) {
                        continue;
                    }

                    //  PVPで使用可能なものか確認する
                    if (false == checkUseForPvp(data)) {
                        continue;
                    }

                    //  条件
                    if (data.Effect != eSkillEffect.QuickActionMyself) {
                        // Only QuickActionMyself is acted on here; other StartAction skills are
                        // not handled by this method.
                        continue;
                    }

                    //  発動率をチェックする
                    int rakuda = cBattleCalcCommon.RandomRange(0, 100);
                    // Same multiplicative chance as CalcAll: truncated Ratio times the skill-rate
                    // status, with the skill skipped only when the roll is higher.
                    int probability = (int)((float)data.Ratio * actor.getBattleStatusSamuraiSkillRate());
                    if (rakuda > probability) {
                        continue;
                    }

                    //  専用キューを作成する
                    cPvpActionQueue ret;
                    // The new queue uses side and local slot, converting global number i back by
                    // subtracting MAX_SAMURAI_NUM for rival samurai.
                    if (i < cPvpDeck.MAX_SAMURAI_NUM) {
                        ret = new cPvpActionQueue(eActorSide.Player, i);
                    } else {
                        ret = new cPvpActionQueue(eActorSide.Enemy, i - cPvpDeck.MAX_SAMURAI_NUM);
                    }
                    // The fresh condition starts from current HP and receives the triggering skill
                    // through addSamuraiSkill, so feedback on this queue can find the skill in the
                    // condition.
                    ret.ActorCondition = new cSamuraiActionCondition(actor.HP);
                    ret.ActorCondition.addSamuraiSkill(skill);

                    //  キューをシフトする
                    quickActorTurn(actorTurnArray, actorTurn, i);

                    // quickActorTurn has already reordered the caller's array in place, and
                    // returning here ends the scan after one quick actor per call.
                    return ret;
                }
            }

            // null means no samurai took a quick action; actorTurnArray is untouched in that case.
            return null;
        }
        #endregion

        #region [侍スキル計算]スキル計算
        /// <summary>
        /// 侍スキル能力を評価する
        /// </summary>
        /// <param name="samurai">評価する侍</param>
        /// <param name="condition">行動条件</param>
        /// <param name="deck">デッキ情報</param>
        /// <param name="rivalDeck">ライバルデッキ情報</param>
        /// <param name="isActor">trueで行動者、falseで対象</param>
        /// <param name="skillInfoList">スキル情報</param>
        private static bool Calc(cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, bool isActor, int turn, ArrayList skillInfoList, eActorSide skillActorSide, int skillActorIndex) {
            // 死んでる奴をスキルを判定しない
            if (false == samurai.checkEnableSkillAllowDead()) {
                // Samurai failing checkEnableSkillAllowDead produce no entries, not even from
                // command skills.
                return false;
            }

            bool enable = false;

            //  侍スキルを検証する
            for (int i = 0; i < cSamuraiData.SamuraiSkillMax; i++) {
                eSamuraiSkill skill = samurai.getSamuraiSkill(i);
                if (skill == eSamuraiSkill.Empty) {
                    continue;
                }

                //  同値判定
                if (i == 1 && samurai.getSamuraiSkill(0) == samurai.getSamuraiSkill(1)) {
                    // When slots 0 and 1 hold the same skill, slot 1 is skipped so the skill rolls
                    // once; later slots are not compared with earlier ones.
                    continue;
                }

                // Skills missing from the parameter tables are ignored rather than treated as
                // errors.
                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                if (data == null) {
                    continue;
                }

                //  タイミングが違ったらスキップ
                if (data.TimingTrigger != timing) {
                    continue;
                }

                //  PVPで使用可能なものか確認する
                if (false == checkUseForPvp(data)) {
                    continue;
                }

                //  全員攻撃バージョンじゃなかったら弾く
                if (false == checkEnableForAll(data, queue)) {
                    continue;
                }

                //  発動率をチェックする
                int rakuda = cBattleCalcCommon.RandomRange(0, 100);
                // The activation chance is Ratio times the skill-rate status, truncated; Ratio 30
                // at a rate of 1.5 gives 45, so rolls up to 45 activate.
                int probability = (int)((float)data.Ratio * samurai.getBattleStatusSamuraiSkillRate());
                if (rakuda > probability) {
                    continue;
                }

                //  条件チェック
                bool enable2 = true;
                // All term slots must pass for this samurai and its own condition, with isActor
                // telling the term checks which side of the action the samurai is on.
                for (int j = 0; j < cBaseSamuraiSkill2Data.TermMax; j++) {
                    cBaseSamuraiSkill2Data.sTerm term = data.Term[j];
                    if (checkActivateSkillTerm(term, data, samurai, condition, deck, rivalDeck, queue, isActor, turn) == false) {
                        enable2 = false;
                        break;
                    }
                }
                if (enable2 == false) {
                    continue;
                }

                //  予約される タイミングによって処理が変わる
                cBattlePvpSamuraiSkillInfo.eType type = cBattlePvpSamuraiSkillInfo.eType.Actor;
                if (false == isActor) {
                    type = cBattlePvpSamuraiSkillInfo.eType.Target;
                }
                // The queue is stored with the entry, and skillActorSide with skillActorIndex name
                // the samurai whose skill this is.
                cBattlePvpSamuraiSkillInfo info = new cBattlePvpSamuraiSkillInfo(skill, data.TimingWake, type, skillActorSide, skillActorIndex, queue);
                skillInfoList.Add(info);

                enable = true;
            }

            //  行動したサムライだけは行動で使用するスキルも判定する
            if(queue.CommandAction != eCommandAction.Empty) {
                // Command-bound skills belong to the acting samurai, so a target evaluation never
                // reads them.
                if (isActor) {
                    //  行動設定データを引く
                    cCommandActionData command = ParamManager.getCommandActionData(queue.CommandAction);

                    //  侍スキルを検証する
                    for (int i = 0; i < 3; i++) {
                        // Reads command skill slots 0 to 2; each goes through the same filters as
                        // the samurai's own skills but without the duplicate-slot check.
                        eSamuraiSkill skill = command.getSamuraiSkill(i);
                        if (skill == eSamuraiSkill.Empty) {
                            continue;
                        }

                        cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                        if (data == null) {
                            continue;
                        }

                        //  タイミングが違ったらスキップ
                        if (data.TimingTrigger != timing) {
                            continue;
                        }

                        //  PVPで使用可能なものか確認する
                        if (false == checkUseForPvp(data)) {
                            continue;
                        }

                        //  全員攻撃バージョンじゃなかったら弾く
                        if (false == checkEnableForAll(data, queue)) {
                            continue;
                        }

                        //  発動率をチェックする
                        int rakuda = cBattleCalcCommon.RandomRange(0, 100);
                        // Command skills use the acting samurai's skill-rate status for their
                        // chance, not a value from the command data.
                        int probability = (int)((float)data.Ratio * samurai.getBattleStatusSamuraiSkillRate());
                        if (rakuda > probability) {
                            continue;
                        }

                        //  条件チェック
                        bool enable2 = true;
                        for (int j = 0; j < cBaseSamuraiSkill2Data.TermMax; j++) {
                            cBaseSamuraiSkill2Data.sTerm term = data.Term[j];
                            if (checkActivateSkillTerm(term, data, samurai, condition, deck, rivalDeck, queue, isActor, turn) == false) {
                                enable2 = false;
                                break;
                            }
                        }
                        if (enable2 == false) {
                            continue;
                        }

                        //  予約される タイミングによって処理が変わる
                        cBattlePvpSamuraiSkillInfo info = new cBattlePvpSamuraiSkillInfo(skill, data.TimingWake, cBattlePvpSamuraiSkillInfo.eType.Actor, skillActorSide, skillActorIndex, queue);
                        skillInfoList.Add(info);

                        enable = true;
                    }
                }
            }

            // True when any own or command skill produced an entry.
            return enable;
        }

        /// <summary>
        /// 行動侍の侍スキル能力を評価する
        /// </summary>
        /// <param name="samurai">行動侍</param>
        /// <param name="condition">行動条件</param>
        /// <param name="deck">デッキ情報</param>
        /// <param name="rivalDeck">ライバル情報</param>
        /// <param name="skillInfoList">スキル情報</param>
        private static bool CalcActor(cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn, ArrayList skillInfoList, eActorSide skillActorSide, int skillActorIndex) {
            // Fixes isActor to true so term checks treat the samurai as the one performing the
            // queued action.
            return Calc(samurai, condition, deck, rivalDeck, queue, timing, true, turn, skillInfoList, skillActorSide, skillActorIndex);
        }

        /// <summary>
        /// 対象侍の侍スキル能力を評価する
        /// </summary>
        /// <param name="samurai">対象侍</param>
        /// <param name="condition">行動条件</param>
        /// <param name="deck">デッキ情報</param>
        /// <param name="rivalDeck">ライバル情報</param>
        /// <param name="skillInfoList">スキル情報</param>
        private static bool CalcTarget(cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn, ArrayList skillInfoList, eActorSide skillActorSide, int skillActorIndex) {
            // Fixes isActor to false; term checks about incoming attacks, heals or statuses then
            // look at the opposing deck for the acting samurai.
            return Calc(samurai, condition, deck, rivalDeck, queue, timing, false, turn, skillInfoList, skillActorSide, skillActorIndex);
        }
        #endregion

        #region スキルの発動条件項目チェック
        /// <summary>
        /// Tests one term for one skill and returns false as soon as the term fails. Term values
        /// without a case in the switch fall through to true, so unused term slots do not block a
        /// skill as long as their value has no case.
        /// </summary>
        private static bool checkActivateSkillTerm(cBaseSamuraiSkill2Data.sTerm term, cBaseSamuraiSkill2Data skill, cSamurai samurai, cSamuraiActionCondition condition, cPvpDeck deck, cPvpDeck rivalDeck, cPvpActionQueue queue, bool isActor, int turn) {

            // actor is read from deck at queue.ActorIndex and is passed only to the No005 to No010
            // and No020 checks, which reject isActor false; in Calc's actor evaluation and
            // CalcSupport's actor-side calls, deck is the acting side's deck.
            cSamurai actor = null;
            if(queue.ActorIndex >= 0) {
                actor = deck.getSamurai(queue.ActorIndex);
            }

            switch (term.Term) {
                //  001:パーティのHPが残り％以上
                case eSkillTerm.No001:
                    // No001 compares the evaluating samurai's own deck against term.Value read as
                    // a percent.
                    if (false == checkActivateSkillTermPartyHPRate(deck, term.Value)) {
                        return false;
                    }
                    break;
                //  003:パーティに混乱状態の者がいる
                case eSkillTerm.No003:
                    // No003 passes if a living member of the samurai's own deck is confused.
                    if (false == checkActivateSkillTermPartyConfuse(deck)) {
                        return false;
                    }
                    break;
                //  004:パーティに瀕死状態の者がいる
                case eSkillTerm.No004:
                    // No004 fails unconditionally, so a skill using it cannot activate through
                    // these checks.
                    return false;
                //  005:指定したパーティメンバーが状態異常
                case eSkillTerm.No005:
                    // No005 looks at the statuses of the TermActor candidates and requires the
                    // actor role.
                    if (false == checkActivateSkillTermNegativeStatus(isActor, deck, rivalDeck, actor, samurai, skill)) {
                        return false;
                    }
                    break;
                //  006:行動をしたターン（切り札行動以外も含む）
                case eSkillTerm.No006:
                    // No006 to No010 share checkActivateSkillTermAttackAction, narrowing by attack
                    // type and by whether damage is required.
                    if(false == checkActivateSkillTermAttackAction(isActor, deck, rivalDeck, queue.CommandAction, queue.TargetIndex, actor, samurai, skill)) {
                        return false;
                    }
                    break;
                //  007:行動をしたターン（物理攻撃を行った時のみ）
                case eSkillTerm.No007:
                    if (false == checkActivateSkillTermAttackAction(isActor, deck, rivalDeck, queue.CommandAction, queue.TargetIndex, actor, samurai, skill, eAttackType.Physical)) {
                        return false;
                    }
                    break;
                //  008:行動をしたターン（魔法攻撃を行った時のみ）
                case eSkillTerm.No008:
                    if (false == checkActivateSkillTermAttackAction(isActor, deck, rivalDeck, queue.CommandAction, queue.TargetIndex, actor, samurai, skill, eAttackType.Magic)) {
                        return false;
                    }
                    break;
                //  009:行動をしたターン（ダメージを与えた物理攻撃のみ）
                case eSkillTerm.No009:
                    // The trailing true demands a damaging action, so support-type commands are
                    // rejected.
                    if (false == checkActivateSkillTermAttackAction(isActor, deck, rivalDeck, queue.CommandAction, queue.TargetIndex, actor, samurai, skill, eAttackType.Physical, true)) {
                        return false;
                    }
                    break;
                //  010:行動をしたターン（ダメージを与えた魔法攻撃時のみ）
                case eSkillTerm.No010:
                    if (false == checkActivateSkillTermAttackAction(isActor, deck, rivalDeck, queue.CommandAction, queue.TargetIndex, actor, samurai, skill, eAttackType.Magic, true)) {
                        return false;
                    }
                    break;
                //  011:以下の状態異常を付与する行動を行う
                case eSkillTerm.No011:
                    // No011 uses the overload that accepts a status whose trend is Negative; No030
                    // below uses the one that matches the skill's own status list.
                    if (false == checkActivateSkillTermAddNegativeStatus(isActor, queue.CommandAction)) {
                        return false;
                    }
                    break;
                //  012:物理攻撃を受けたターン
                case eSkillTerm.No012:
                    // No012 and No013 are evaluated from the receiving side and reject isActor
                    // true.
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.Physical)) {
                        return false;
                    }
                    break;
                //  013:魔法攻撃を受けたターン
                case eSkillTerm.No013:
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.Magic)) {
                        return false;
                    }
                    break;
                //  014:以下の状態異常を受けたターン
                case eSkillTerm.No014:
                    // No014 uses the receive check without its badStatus flag, so any command with
                    // data passes once attacker and receiver match.
                    if (false == checkActivateSkillTermReceiveNegativeStatus(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill)) {
                        return false;
                    }
                    break;
                //  015:回復行動をしたターン
                case eSkillTerm.No015:
                    // No015 covers both an allied healer and an opposing healer, depending on the
                    // side of the skill's TermActor.
                    if (false == checkActivateSkillTermHealAction(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill)) {
                        return false;
                    }
                    break;
                //  016:交代をしたターン
                case eSkillTerm.No016:
                    //  PVP処理でこの発動条件は判断しない
                    return false;
                //  017:死亡を状態にしたターン
                case eSkillTerm.No017:
                    // No017 reads only the condition passed in, requiring a hit that left AfterHP
                    // at exactly 0.
                    if (false == checkActivateSkillTermDead(condition)) {
                        return false;
                    }
                    break;
                //  018:戦闘不能ターンの発動
                case eSkillTerm.No018:
                    // No018 needs the samurai and its condition both flagged Down.
                    if (false == checkActivateSkillTermDown(samurai, condition)) {
                        return false;
                    }
                    break;
                //  019:戦闘不能を起こしたターンの発動
                case eSkillTerm.No019:
                    // No019 reads the condition's Down flag alone, without the samurai's own flag.
                    if (false == checkActivateSkillTermWillDown(condition)) {
                        return false;
                    }
                    break;
                //  020:ダメージを与えたターン
                case eSkillTerm.No020:
                    // No020 accepts physical and magic attacks alike but requires a damaging
                    // action.
                    if (false == checkActivateSkillTermAttackAction(isActor, deck, rivalDeck, queue.CommandAction, queue.TargetIndex, actor, samurai, skill, eAttackType.None, true)) {
                        return false;
                    }
                    break;
                //  021:ダメージを受けたターン
                case eSkillTerm.No021:
                    // No021 takes any attack type and element as long as the command is not a
                    // support-type action.
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.None, true)) {
                        return false;
                    }
                    break;
                //  022:火属性ダメージを受けたターン
                case eSkillTerm.No022:
                    // No022 to No027 fix one element each and pass no damage flag, so enemy-range
                    // support commands of that element still count.
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.Fire)) {
                        return false;
                    }
                    break;
                //  023:水属性ダメージを受けたターン
                case eSkillTerm.No023:
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.Water)) {
                        return false;
                    }
                    break;
                //  024:雷属性ダメージを受けたターン
                case eSkillTerm.No024:
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.Thunder)) {
                        return false;
                    }
                    break;
                //  025:風属性ダメージを受けたターン
                case eSkillTerm.No025:
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.Wind)) {
                        return false;
                    }
                    break;
                //  026:光属性ダメージを受けたターン
                case eSkillTerm.No026:
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.Light)) {
                        return false;
                    }
                    break;
                //  027:闇属性ダメージを受けたターン
                case eSkillTerm.No027:
                    if (false == checkActivateSkillTermUnderAttack(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, eAttackType.None, eElement.Dark)) {
                        return false;
                    }
                    break;
                //  028:指定の属性のダメージを受けたターン
                case eSkillTerm.No028:
                    // No028 takes the element list from the skill data instead of a fixed element.
                    if (false == checkActivateSkillTermUnderAttackSelectedElement(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill)) {
                        return false;
                    }
                    break;
                //  029:悪い状態異常を受けたターン
                case eSkillTerm.No029:
                    // No029 sets badStatus, so the incoming command must add a status listed by
                    // the skill.
                    if (false == checkActivateSkillTermReceiveNegativeStatus(isActor, deck, rivalDeck, queue.CommandAction, queue.ActorIndex, queue.TargetIndex, samurai, skill, true)) {
                        return false;
                    }
                    break;
                //  030:悪い状態異常を付与するターン
                case eSkillTerm.No030:
                    // No030 requires the actor's command to add a status the skill lists; the
                    // status trend is not consulted.
                    if (false == checkActivateSkillTermAddNegativeStatus(isActor, queue.CommandAction, skill)) {
                        return false;
                    }
                    break;
                //  031:指定したターン 
                case eSkillTerm.No031:
                    // With turn 3 and term.Value 3, No031, No032 and No033 all pass; on turn 4
                    // only No032 passes.
                    if (false == checkActivateSkillTermTriggerTurn(turn, term.Value)) {
                        return false;
                    }
                    break;
                //  032:指定したターン数、もしくはそれ以降（以上）のターン 
                case eSkillTerm.No032:
                    if (false == checkActivateSkillTermTriggerTurnOver(turn, term.Value)) {
                        return false;
                    }
                    break;
                //  033:指定したターン数、もしくはそれ以前（以下）のターン
                case eSkillTerm.No033:
                    if (false == checkActivateSkillTermTriggerTurnBefore(turn, term.Value)) {
                        return false;
                    }
                    break;
                //  034:指定したサムライ IDのものがパーティにいる
                case eSkillTerm.No034:
                    // No034 and No039 both search the samurai's own deck for the id in term.Value;
                    // No040 searches the opposing deck.
                    if (false == checkActivateSkillTermUniqueSamuraiInDeck(deck, term.Value)) {
                        return false;
                    }
                    break;
                //  035:指定のパーティメンバーがいる
                case eSkillTerm.No035:
                    // No035, No036 and No041 pass when the skill's TermActor filter finds at least
                    // one member of the own deck.
                    if (false == checkActivateSkillTermSpecificUnitInParty(deck, rivalDeck, skill)) {
                        return false;
                    }
                    break;
                //  036:指定のパーティメンバーがいる
                case eSkillTerm.No036:
                    if (false == checkActivateSkillTermSpecificUnitInParty(deck, rivalDeck, skill)) {
                        return false;
                    }
                    break;
                //  037:パーティのHP
                case eSkillTerm.No037:
                    // No037 and No038 use the same percent helper, one on the own deck and one on
                    // the opposing deck.
                    if (false == checkActivateSkillTermDeckHPRate(deck, term.Value)) {
                        return false;
                    }
                    break;
                //  038:ライバルのHP
                case eSkillTerm.No038:
                    if (false == checkActivateSkillTermDeckHPRate(rivalDeck, term.Value)) {
                        return false;
                    }
                    break;
                //  039:指定したサムライ IDのものがパーティにいる
                case eSkillTerm.No039:
                    if (false == checkActivateSkillTermUniqueSamuraiInDeck(deck, term.Value)) {
                        return false;
                    }
                    break;
                //  040:ライバルパーティにサムライ IDのものがいる
                case eSkillTerm.No040:
                    if (false == checkActivateSkillTermUniqueSamuraiInDeck(rivalDeck, term.Value)) {
                        return false;
                    }
                    break;
                //  041:指定のパーティメンバーがいる
                case eSkillTerm.No041:
                    if (false == checkActivateSkillTermSpecificUnitInParty(deck, rivalDeck, skill)) {
                        return false;
                    }
                    break;
                //  042:ライバルパーティに指定のメンバーがいる
                case eSkillTerm.No042:
                    // No042 runs the TermActor filter with isActorSide false, so an unset range
                    // searches the opposing deck.
                    if (false == checkActivateSkillTermSpecificUnitInRivalParty(deck, rivalDeck, skill)) {
                        return false;
                    }
                    break;
            }

            // Reaching the end means the term passed or had no case.
            return true;
        }

        /// <summary>
        /// Turns term.Value into a fraction, 30 becoming 0.3, and leaves the comparison to
        /// cPvpDeck.checkUnderHPRateIncludeDead.
        /// </summary>
        private static bool checkActivateSkillTermPartyHPRate(cPvpDeck deck, int percent) {
            float rate = ((float)percent * 0.01f);
            return deck.checkUnderHPRateIncludeDead(rate);
        }

        /// <summary>
        /// Same computation as checkActivateSkillTermPartyHPRate; No037 and No038 reach it with
        /// different decks.
        /// </summary>
        private static bool checkActivateSkillTermDeckHPRate(cPvpDeck deck, int percent) {
            float rate = ((float)percent * 0.01f);
            return deck.checkUnderHPRateIncludeDead(rate);
        }

        /// <summary>
        /// Returns true at the first occupied, living slot with Confuse; a deck with none returns
        /// false.
        /// </summary>
        private static bool checkActivateSkillTermPartyConfuse(cPvpDeck deck) {
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                cSamurai actor = deck.getSamurai(i);
                if (actor == null) {
                    continue;
                }

                //  生きてないの除外
                if (actor.IsDead) {
                    continue;
                }

                if(actor.checkBattleStatus(eBattleStatus.Confuse)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the actor role can pass. Candidates come from the skill's TermActor filter, and the
        /// method returns true when a candidate has a status the skill names or, in the second
        /// pass, when checkBattleStatusNegative is true for a candidate.
        /// </summary>
        private static bool checkActivateSkillTermNegativeStatus(bool isActor, cPvpDeck deck, cPvpDeck rivalDeck, cSamurai actor, cSamurai samurai, cBaseSamuraiSkill2Data data) {
            if (isActor == false) {
                return false;
            }

            // A null or empty candidate list fails the term.
            List<cSamurai> actorList = getTermActorSamuraiList(deck, rivalDeck, data, actor, samurai, true);
            if(actorList == null || actorList.Count == 0) {
                return false;
            }

            //  基本指定の状態異常のみ
            foreach (cSamurai cal in actorList) {
                // First pass: a status the skill data names, as judged by
                // checkActorNegativeStatus.
                if(data.checkActorNegativeStatus(cal)) {
                    return true;
                }
            }

            //  その他もか
            foreach (cSamurai cal in actorList) {
                // Second pass: any negative status according to checkBattleStatusNegative.
                if(cal.checkBattleStatusNegative()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks an outgoing action in this order: actor role, the queue's actor among TermActor
        /// candidates, a non-empty command with data, an enemy range, an optional attack type, no
        /// support command when damage is required, an element the skill accepts, and finally the
        /// target among TermCoactee candidates.
        /// </summary>
        private static bool checkActivateSkillTermAttackAction(bool isActor, cPvpDeck deck, cPvpDeck rivalDeck, eCommandAction commandAction, int targetIndex, cSamurai actor, cSamurai samurai, cBaseSamuraiSkill2Data data, eAttackType type = eAttackType.None, bool damage = false) {
            if (isActor == false) {
                return false;
            }

            List<cSamurai> skillActor = getTermActorSamuraiList(deck, rivalDeck, data, actor, samurai, true);
            if( skillActor == null || skillActor.Count == 0) {
                return false;
            }
            //  行動キャラクター
            if(false == skillActor.Contains(actor)) {
                // The queue's acting samurai must itself be a TermActor candidate, not merely
                // someone on its side.
                return false;
            }

            //  行動に何もない
            if(eCommandAction.Empty == commandAction) {
                return false;
            }

            cCommandActionData commandActionData = ParamManager.getCommandActionData(commandAction);
            if (commandActionData == null) {
                return false;
            }

            if (commandActionData.Range != eAttackRange.EnemySingle && commandActionData.Range != eAttackRange.EnemyAll) {
                //  全体攻撃・単体攻撃が対象
                return false;
            }

            //  物理・魔法攻撃の条件
            if (eAttackType.None != type && commandActionData.AttackType != type) {
                // A type of None accepts physical and magic commands alike.
                return false;
            }

            //  ダメージ条件
            if (damage == true) {
                // When damage is required, commands that cBattleCalcCommon.checkSupportAction
                // classifies as support are rejected.
                if (cBattleCalcCommon.checkSupportAction(commandActionData)) {
                    return false;
                }
            }

            //  スキルに設定されている属性かどうか
            if (data.checkActionElement(commandActionData.Element) == false) {
                // The command's element must be one the skill data accepts.
                return false;
            }

            cSamurai target = null;
            // The target is read from the opposing deck; a negative TargetIndex leaves it null,
            // and then only a non-empty coactee list is required.
            if(targetIndex >= 0) {
                target = rivalDeck.getSamurai(targetIndex);
            }

            // isRivalSide true makes an unset TermCoactee range default to EnemyAll, so targets
            // are looked for on the opposing deck.
            List<cSamurai> coacteeSamurai = getTermCoacteeSamuraiList(deck, rivalDeck, data, target, null, true);
            if(coacteeSamurai == null || coacteeSamurai.Count == 0) {
                return false;
            }
            //   対象がいるときだけ処理する
            if(target != null) {
                // With no target the coactee check reduces to the list being non-empty.
                if (false == coacteeSamurai.Contains(target)) {
                    return false;
                }
            }
 
            return true;
        }

        /// <summary>
        /// No011: the actor's command must reach enemies and add at least one status whose
        /// battle-status data has a Negative trend; Empty statuses and statuses without data are
        /// skipped.
        /// </summary>
        private static bool checkActivateSkillTermAddNegativeStatus(bool isActor, eCommandAction commandAction) {
            if (isActor == false) {
                return false;
            }

            eCommandAction id = commandAction;
            if (id == eCommandAction.Empty) {
                return false;
            }

            // A command without data fails rather than passing.
            cCommandActionData data = ParamManager.getCommandActionData(id);
            if (data == null) {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle && data.Range != eAttackRange.EnemyAll) {
                //  全体攻撃・単体攻撃が対象
                return false;
            }

            //  状態異常が付与されているか
            foreach (eBattleStatus status in data.AddStatusList) {
                if (status == eBattleStatus.Empty) {
                    continue;
                }

                // Statuses without data are skipped, not counted as negative.
                cBattleStatusData statusData = ParamManager.getBattleStatusData(status);
                if (statusData == null) {
                    continue;
                }

                if (statusData.StatusTrend != eStatusTrend.Negative) {
                    continue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// No030: like the No011 check, but the added status must be one listed by the skill
        /// through checkNegativeStatus, whatever its trend.
        /// </summary>
        private static bool checkActivateSkillTermAddNegativeStatus(bool isActor, eCommandAction commandAction, cBaseSamuraiSkill2Data skill) {
            if (isActor == false) {
                return false;
            }

            eCommandAction id = commandAction;
            if (id == eCommandAction.Empty) {
                return false;
            }

            cCommandActionData data = ParamManager.getCommandActionData(id);
            if (data == null) {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle && data.Range != eAttackRange.EnemyAll) {
                //  全体攻撃・単体攻撃が対象
                return false;
            }

            foreach (eBattleStatus status in data.AddStatusList) {
                if (status == eBattleStatus.Empty) {
                    continue;
                }

                //  スキルに設定されているステータスかどうか
                if (false == skill.checkNegativeStatus(status)) {
                    continue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks an incoming attack from the receiving side, so isActor must be false. deck is the
        /// receiver's deck and rivalDeck the attacker's: the attacker is read from rivalDeck at
        /// actorIndex and must be a TermActor candidate, and a target read from deck at targetIndex
        /// must be a TermCoactee candidate. The command must then reach enemies and match the
        /// optional type, element and damage filters, and a known target must not absorb or reflect
        /// the element or hold an Interrupt against a single physical attack.
        /// </summary>
        private static bool checkActivateSkillTermUnderAttack(bool isActor, cPvpDeck deck, cPvpDeck rivalDeck, eCommandAction id, int actorIndex, int targetIndex, cSamurai samurai, cBaseSamuraiSkill2Data data, eAttackType type = eAttackType.None, eElement element = eElement.None, bool damage = false) {
            if (samurai == null) {
                return false;
            }

            if (isActor) {
                return false;
            }

            if(actorIndex < 0) {
                return false;
            }
            cSamurai skillActor = rivalDeck.getSamurai(actorIndex);
            if (skillActor == null) {
                return false;
            }

            // isActorSide false makes an unset TermActor range default to EnemyAll, pointing at
            // rivalDeck where the attacker sits; a Myself range returns null here because
            // skillActor is null.
            List<cSamurai> skillActors = getTermActorSamuraiList(deck, rivalDeck, data, skillActor, null, false);
            if (skillActors == null || skillActors.Count == 0) {
                return false;
            }
            //  同一キャラクター判定
            if (false == skillActors.Contains(skillActor)) {
                return false;
            }

            cSamurai skillTarget = null;
            if(targetIndex >= 0) {
                skillTarget = deck.getSamurai(targetIndex);
            }

            // The evaluating samurai is passed as skillActor, so Myself means the samurai itself
            // and PartyWithoutMyself leaves it out.
            List<cSamurai> skills = getTermCoacteeSamuraiList(deck, rivalDeck, data, skillTarget, samurai, false);
            if (skills == null || skills.Count == 0) {
                return false;
            }
            //  対象が存在するときだけ処理する
            if(skillTarget != null) {
                //  判定対象に含まれないときは無視する
                if (false == skills.Contains(skillTarget)) {
                    return false;
                }
            }
            
            //  行動が存在するか
            if (eCommandAction.Empty == id) {
                return false;
            }

            // Command data is looked up only after attacker and receiver have matched.
            cCommandActionData actionData = ParamManager.getCommandActionData(id);
            if (actionData == null) {
                return false;
            }

            //  単体攻撃・全体攻撃
            if (actionData.Range != eAttackRange.EnemySingle && actionData.Range != eAttackRange.EnemyAll) {
                return false;
            }

            //  物理攻撃・魔法攻撃判定
            if (eAttackType.None != type) {
                // The attack type is compared only when a type was requested.
                if (actionData.AttackType != type) {
                    return false;
                }
            }

            //  属性判定
            if (eElement.None != element) {
                // No022 to No027 pass one element each; None skips this check.
                if (actionData.Element != element) {
                    return false;
                }
            }

            //  ダメージ条件
            if (damage == true) {
                // Damage-required checks reject support-type commands.
                if (cBattleCalcCommon.checkSupportAction(actionData)) {
                    return false;
                }
            }

            //  防御属性
            if (skillTarget != null) {
                // A target for which checkAbsorptionElement or checkReflexElement is true for the
                // command's element fails the term.
                if (skillTarget.checkAbsorptionElement(actionData.Element) || skillTarget.checkReflexElement(actionData.Element)) {
                    return false;
                }
                //  インタラプトチェック
                if(actionData.AttackType == eAttackType.Physical && actionData.Range == eAttackRange.EnemySingle) {
                    // An Interrupt on the target blocks the term for single-target physical
                    // attacks; other attacks ignore it.
                    if(skillTarget.Interrupt != null) {
                        return false;
                    }
                }
            }


            // With a null skillTarget the defence and interrupt checks are skipped.
            return true;
        }

        /// <summary>
        /// Same flow as checkActivateSkillTermUnderAttack, but the element must be in the skill's
        /// own list and there is no attack-type or damage filter.
        /// </summary>
        private static bool checkActivateSkillTermUnderAttackSelectedElement(bool isActor, cPvpDeck deck, cPvpDeck rivalDeck, eCommandAction id, int actorIndex, int targetIndex, cSamurai samurai, cBaseSamuraiSkill2Data data) {
            if (samurai == null) {
                return false;
            }

            if (isActor) {
                return false;
            }

            if (actorIndex < 0) {
                return false;
            }
            cSamurai skillActor = rivalDeck.getSamurai(actorIndex);
            if (skillActor == null) {
                return false;
            }

            List<cSamurai> skillActors = getTermActorSamuraiList(deck, rivalDeck, data, skillActor, null, false);
            if (skillActors == null || skillActors.Count == 0) {
                return false;
            }
            //  同一キャラクター判定
            if (false == skillActors.Contains(skillActor)) {
                return false;
            }

            cSamurai skillTarget = null;
            if (targetIndex >= 0) {
                skillTarget = deck.getSamurai(targetIndex);
            }

            List<cSamurai> skills = getTermCoacteeSamuraiList(deck, rivalDeck, data, skillTarget, samurai, false);
            if (skills == null || skills.Count == 0) {
                return false;
            }
            //  対象が存在するときだけ処理する
            if (skillTarget != null) {
                //  判定対象に含まれないときは無視する
                if (false == skills.Contains(skillTarget)) {
                    return false;
                }
            }

            //  行動が存在するか
            if (eCommandAction.Empty == id) {
                return false;
            }

            cCommandActionData actionData = ParamManager.getCommandActionData(id);
            if (actionData == null) {
                return false;
            }

            //  単体攻撃・全体攻撃
            if (actionData.Range != eAttackRange.EnemySingle && actionData.Range != eAttackRange.EnemyAll) {
                return false;
            }

            //  属性判定
            if (data.checkActionElement(actionData.Element) == false) {
                // Uses the skill's element list through checkActionElement instead of a single
                // fixed element.
                return false;
            }

            //  防御属性
            if (skillTarget != null) {
                if (skillTarget.checkAbsorptionElement(actionData.Element) || skillTarget.checkReflexElement(actionData.Element)) {
                    return false;
                }
                //  インタラプトチェック
                if (actionData.AttackType == eAttackType.Physical && actionData.Range == eAttackRange.EnemySingle) {
                    if (skillTarget.Interrupt != null) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Receiving-side check shared by No014 and No029. After the same attacker and receiver
        /// matching as the under-attack checks, a non-empty command with data is enough when
        /// badStatus is false, and its range is not checked; with badStatus the command must add a
        /// status the skill lists.
        /// </summary>
        private static bool checkActivateSkillTermReceiveNegativeStatus(bool isActor, cPvpDeck deck, cPvpDeck rivalDeck, eCommandAction id, int actorIndex, int targetIndex, cSamurai samurai, cBaseSamuraiSkill2Data data, bool badStatus = false) {
            if (samurai == null) {
                return false;
            }

            if (isActor) {
                return false;
            }

            if (actorIndex < 0) {
                return false;
            }
            // The attacker is read from rivalDeck, the acting side as seen from the receiver.
            cSamurai skillActor = rivalDeck.getSamurai(actorIndex);
            if(skillActor == null) {
                return false;
            }

            List<cSamurai> skillActors = getTermActorSamuraiList(deck, rivalDeck, data, skillActor, null, false);
            if (skillActors == null || skillActors.Count == 0) {
                return false;
            }
            //  同一キャラクター判定
            if (false == skillActors.Contains(skillActor)) {
                return false;
            }

            cSamurai skillTarget = null;
            if(targetIndex >= 0) {
                skillTarget = deck.getSamurai(targetIndex);
            }

            List<cSamurai> skills = getTermCoacteeSamuraiList(deck, rivalDeck, data, skillTarget, samurai, false);
            if (skills == null || skills.Count == 0) {
                return false;
            }
            //  対象が存在するときだけ処理する
            if(skillTarget != null) {
                //  判定対象に含まれないときは無視する
                if (false == skills.Contains(skillTarget)) {
                    return false;
                }
            }

            //  行動が存在するか
            if (eCommandAction.Empty == id) {
                return false;
            }

            cCommandActionData commandActionData = ParamManager.getCommandActionData(id);
            if (commandActionData == null) {
                return false;
            }

            //  悪い状態異常のみか
            if (badStatus) {
                // Returns at the first added status the skill lists; a command adding none of them
                // fails.
                foreach (eBattleStatus status in commandActionData.AddStatusList) {
                    if (status == eBattleStatus.Empty) {
                        continue;
                    }

                    //  スキルに設定されているステータスかどうか
                    if (false == data.checkNegativeStatus(status)) {
                        continue;
                    }
                    
                    return true;
                }
                return false;
            }

            // Reached only without badStatus.
            return true;
        }

        /// <summary>
        /// Branches on the side of the skill's TermActor. On the actor side the healer and heal
        /// target both come from deck, the acting side; otherwise the samurai is a receiver and
        /// both come from rivalDeck, so the term watches the opposing side heal its own. Either way
        /// the command must have the Heal icon or the Heal1 special type.
        /// </summary>
        private static bool checkActivateSkillTermHealAction(bool isActor, cPvpDeck deck, cPvpDeck rivalDeck, eCommandAction id, int actorIndex, int targetIndex, cSamurai samurai, cBaseSamuraiSkill2Data data) {
            if (data.TermActor.isActorSide()) {
                if (isActor == false) {
                    return false;
                }
                //  行動キャラクター
                cSamurai skillActor = deck.getSamurai(actorIndex);
                if (skillActor == null) {
                    return false;
                }

                // The evaluating samurai is passed as skillActor, so a Myself range only accepts
                // that samurai as the healer.
                List<cSamurai> skillActors = getTermActorSamuraiList(deck, rivalDeck, data, skillActor, samurai, true);
                if (skillActors == null || skillActors.Count == 0) {
                    return false;
                }
                //  同一キャラクター判定
                if (false == skillActors.Contains(skillActor)) {
                    return false;
                }

                // The heal target is read from the same deck as the healer.
                cSamurai skillTarget = deck.getSamurai(targetIndex);
                List<cSamurai> skills = getTermCoacteeSamuraiList(deck, rivalDeck, data, skillTarget, samurai, true);
                if (skills == null || skills.Count == 0) {
                    return false;
                }
                //  対象が存在するときだけ処理する
                if (skillTarget != null) {
                    //  判定対象に含まれないときは無視する
                    if (false == skills.Contains(skillTarget)) {
                        return false;
                    }
                }
                
                //  行動が存在するか
                if (eCommandAction.Empty == id) {
                    return false;
                }

                // Accepted when the icon is Heal or, failing that, the special type is Heal1; the
                // empty branches only fall through to the final return true.
                cCommandActionData actionData = ParamManager.getCommandActionData(id);
                if (actionData == null) {
                    return false;
                }

                //  回復
                if(actionData.Icon == eCommandActionIcon.Heal) {
                }
                else if(actionData.SpecialDataType == eSamuraiSpecialType.Heal1) {
                } else {
                    return false;
                }
            } else {
                // Opposing-healer branch: only a non-actor evaluation can pass.
                if (isActor == true) {
                    return false;
                }
                //  行動キャラクター
                cSamurai skillActor = rivalDeck.getSamurai(actorIndex);
                if (skillActor == null) {
                    return false;
                }

                List<cSamurai> skillActors = getTermActorSamuraiList(deck, rivalDeck, data, skillActor, null, false);
                if (skillActors == null || skillActors.Count == 0) {
                    return false;
                }
                //  同一キャラクター判定
                if (false == skillActors.Contains(skillActor)) {
                    return false;
                }

                // Both healer and heal target are read from rivalDeck, the healer's own side.
                cSamurai skillTarget = rivalDeck.getSamurai(targetIndex);
                List<cSamurai> skills = getTermCoacteeSamuraiList(deck, rivalDeck, data, skillTarget, null, false);
                if (skills == null || skills.Count == 0) {
                    return false;
                }
                //  対象が存在するときだけ処理する
                if (skillTarget != null) {
                    //  判定対象に含まれないときは無視する
                    if (false == skills.Contains(skillTarget)) {
                        return false;
                    }
                }

                //  行動が存在するか
                if (eCommandAction.Empty == id) {
                    return false;
                }

                cCommandActionData actionData = ParamManager.getCommandActionData(id);
                if (actionData == null) {
                    return false;
                }

                //  回復
                if (actionData.Icon == eCommandActionIcon.Heal) {
                }
                else if (actionData.SpecialDataType == eSamuraiSpecialType.Heal1) {
                } else {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails without a hit; with a hit, only AfterHP equal to 0 passes, so 1 HP left fails.
        /// </summary>
        private static bool checkActivateSkillTermDead(cSamuraiActionCondition condition) {
            if (!condition.Hit) {
                return false;
            }

            if (0 == condition.AfterHP) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both flags are required: the samurai's Down and the condition's Down.
        /// </summary>
        private static bool checkActivateSkillTermDown(cSamurai samurai, cSamuraiActionCondition condition) {
            if (samurai.Down && condition.Down) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the condition's flag alone.
        /// </summary>
        private static bool checkActivateSkillTermWillDown(cSamuraiActionCondition condition) {
            return condition.Down;
        }

        private static bool checkActivateSkillTermTriggerTurn(int turn, int triggerTurn) {
            if (turn == triggerTurn) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turn 5 with a trigger of 3 passes; turn 2 fails.
        /// </summary>
        private static bool checkActivateSkillTermTriggerTurnOver(int turn, int triggerTurn) {
            if (turn >= triggerTurn) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turn 2 with a trigger of 3 passes; turn 5 fails.
        /// </summary>
        private static bool checkActivateSkillTermTriggerTurnBefore(int turn, int triggerTurn) {
            if (turn <= triggerTurn) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// term.Value is passed unchanged as the samurai id to cPvpDeck.checkUniqueSamurai.
        /// </summary>
        private static bool checkActivateSkillTermUniqueSamuraiInDeck(cPvpDeck deck, int id) {
            if (deck.checkUniqueSamurai(id)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Casts 0 to 7 to eElement and returns true at the first element the skill's TermActor
        /// accepts and the deck holds.
        /// </summary>
        private static bool checkActivateSkillTermElementSamuraiInDeck(cPvpDeck deck, cBaseSamuraiSkill2Data skill) {
            for (int i = 0; i < 8; i++) {
                eElement element = (eElement)i;

                //  スキルが設定している属性 
                if (skill.TermActor.checkElement(element) == false) {
                    continue;
                }

                //  デッキに存在している属性
                if (deck.checkElementSamurai(element)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Casts 0 to 11 to eWeaponType and returns true at the first weapon type the skill's
        /// TermActor accepts and the deck holds.
        /// </summary>
        private static bool checkActivateSkillTermWeaponTypeSamuraiInDeck(cPvpDeck deck, cBaseSamuraiSkill2Data skill) {
            for (int i = 0; i < 12; i++) {
                eWeaponType weapon = (eWeaponType)i;

                //  スキルが設定している武器種 
                if (skill.TermActor.checkWeaponType(weapon) == false) {
                    continue;
                }

                //  デッキに存在している武器種
                if (deck.checkWeaponTypeSamurai(weapon)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes when the TermActor filter yields someone on the own side; with no samurai given,
        /// a Myself range yields null and fails.
        /// </summary>
        public static bool checkActivateSkillTermSpecificUnitInParty(cPvpDeck deck, cPvpDeck rivalDeck, cBaseSamuraiSkill2Data data) {
            List<cSamurai> actors = getTermActorSamuraiList(deck, rivalDeck, data, null, null, true);
            if (actors == null || actors.Count == 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// isActorSide false makes an unset range look at rivalDeck; a configured range is followed
        /// as it stands.
        /// </summary>
        public static bool checkActivateSkillTermSpecificUnitInRivalParty(cPvpDeck deck, cPvpDeck rivalDeck, cBaseSamuraiSkill2Data data) {
            List<cSamurai> actors = getTermActorSamuraiList(deck, rivalDeck, data, null, null, false);
            if (actors == null || actors.Count == 0) {
                return false;
            }

            return true;
        }
        #endregion

        #region スキルの効果実行項目チェック
        /// <summary>
        /// 侍スキルの効果を発動する
        /// </summary>
        /// <param name="performer">スキル発動元</param>
        /// <param name="actor">行動キャラクター</param>
        /// <param name="actorDeck">行動デッキ</param>
        /// <param name="condition">行動条件</param>
        /// <param name="rival">対象キャラクター</param>
        /// <param name="rivalDeck">対象の元デッキ</param>
        /// <param name="queue">アクション</param>
        /// <param name="isActorSide">対象は行動者サイドか</param>
        /// <returns></returns>
        private static bool Feedback(cSamurai performer, cSamurai actor, cPvpDeck actorDeck, cSamuraiActionCondition condition, cSamurai rival, cPvpDeck rivalDeck, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList, cPvpActionQueue queue, bool isActorSide) {
            bool feedback = false;

            // Records each skill already applied so a Chain that leads back, A to B to A, ends
            // after B instead of looping.
            List<eSamuraiSkill> failsafeList = new List<eSamuraiSkill>();
            // Only the skill added last to the condition is applied by this call.
            int skillNo = 0;
            foreach (eSamuraiSkill skill in condition.SamuraiSkillList) {
                if (++skillNo < condition.SamuraiSkillList.Count) {
                    continue;
                }
                eSamuraiSkill target = skill;
                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(target);
                if (data == null) {
                    // Returns immediately when the skill has no data, and feedback is reported as
                    // false.
                    return false;
                }
                // Loops while a chained skill with data remains.
                while (data != null) {
                    // A false result means the effect is not a one-shot one and has to become a
                    // status.
                    if(FeedbackOneShotSkill(data, actor, actorDeck, condition, targetList, targetConditionList, queue) == false) {
                        //  一発処理で終わらないスキル

                        //  スキルの状態を作る
                        cBattleStatus status = cBattleCalcCommon.createBattleStatus(data, actor);
                        // createBattleStatus can give null; break leaves the chain walk too, so
                        // later chained skills are not applied.
                        if (null == status) {
                            break;
                        }

                        // Only status creation sets feedback.
                        feedback = true;

                        // The same status object is handed to every selected samurai, and
                        // Activated is rewritten just before each AddBattleStatus call.
                        cBaseSamuraiSkill2Data.sTermUnit unit = data.TargetUnit;

                        switch (unit.Range) {
                            //  味方全体
                            case eAttackRange.PartyAll:
                                // Living occupied members of actorDeck that pass
                                // checkTargetSamurai receive the status; Activated is true only
                                // for actor when isActorSide is set.
                                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                    cSamurai subject = actorDeck.getSamurai(i);
                                    if (subject == null) {
                                        continue;
                                    }
                                    //  死亡判定
                                    if (subject.IsDead) {
                                        continue;
                                    }
                                    //  併せる条件チェック
                                    if (false == data.checkTargetSamurai(subject)) {
                                        continue;
                                    }
                                    //  行動者自身かどうか
                                    status.Activated = false;
                                    if (subject == actor) {
                                        if (isActorSide) {
                                            status.Activated = true;
                                        }
                                    }
                                    //  状態を適用する
                                    subject.AddBattleStatus(status);
                                }

                                break;
                            //  味方全体（自分を除く）
                            case eAttackRange.PartyWithoutMyself:
                                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                    cSamurai subject = actorDeck.getSamurai(i);
                                    if (subject == null) {
                                        continue;
                                    }
                                    //  死亡判定
                                    if (subject.IsDead) {
                                        continue;
                                    }
                                    //  行動者のみ除外
                                    if (subject == performer) {
                                        // PartyWithoutMyself excludes performer, the samurai whose
                                        // skill is applied, which can differ from actor.
                                        continue;
                                    }
                                    //  併せる条件チェック
                                    if (false == data.checkTargetSamurai(subject)) {
                                        continue;
                                    }
                                    //  行動者自身かどうか
                                    status.Activated = false;
                                    if (subject == actor) {
                                        if (isActorSide) {
                                            status.Activated = true;
                                        }
                                    }
                                    //  状態を適用する
                                    subject.AddBattleStatus(status);
                                }

                                break;
                            //  味方単体
                            case eAttackRange.PartySingle:
                                //  ForAllの場合は見に行く
                                if (queue.ForAll) {
                                    //  味方全体
                                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                        // With a ForAll queue a PartySingle skill is handed out
                                        // like PartyAll; otherwise the actor alone receives it.
                                        cSamurai subject = actorDeck.getSamurai(i);
                                        if (subject == null) {
                                            continue;
                                        }
                                        //  死亡判定
                                        if (subject.IsDead) {
                                            continue;
                                        }
                                        //  併せる条件チェック
                                        if (false == data.checkTargetSamurai(subject)) {
                                            continue;
                                        }
                                        //  行動者自身かどうか
                                        status.Activated = false;
                                        if (subject == actor) {
                                            if (isActorSide) {
                                                status.Activated = true;
                                            }
                                        }
                                        //  状態を適用する
                                        subject.AddBattleStatus(status);
                                    }
                                } else {
                                    //  行動者のみ
                                    if (actor != null) {
                                        //  行動者自身かどうか
                                        status.Activated = false;
                                        // Activated follows isActorSide directly for the single
                                        // recipient.
                                        if (isActorSide != false) {
                                            status.Activated = true;
                                        }
                                        //  状態を適用する
                                        actor.AddBattleStatus(status);
                                    }
                                }
                                break;
                            //  自分自身
                            case eAttackRange.Myself:
                                if (performer != null) {
                                    //  ここでの行動者は完全自分自身であることが前提
                                    status.Activated = false;
                                    // Myself goes to performer; Activated is true only when
                                    // performer is also the actor on the acting side.
                                    if (isActorSide != false && actor != null && performer == actor) {
                                        status.Activated = true;
                                    }
                                    performer.AddBattleStatus(status);
                                }
                                break;
                            //  敵単体
                            case eAttackRange.EnemySingle:
                                // EnemySingle goes to rival alone. Activated is set true when
                                // isActorSide is false and otherwise keeps its prior value, since
                                // this branch does not reset it.
                                if (rival != null) {
                                    //  対象はプレイヤーではなく敵なのでactiveはfalse
                                    if (isActorSide == false) {
                                        status.Activated = true;
                                    }
                                    rival.AddBattleStatus(status);
                                }
                                break;
                            //  敵全体
                            case eAttackRange.EnemyAll:
                                // EnemyAll walks rivalDeck with the same living and
                                // checkTargetSamurai filters as the party branches.
                                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                    cSamurai subject = rivalDeck.getSamurai(i);
                                    if (subject == null) {
                                        continue;
                                    }
                                    //  死亡判定
                                    if (subject.IsDead) {
                                        continue;
                                    }
                                    //  併せる条件チェック
                                    if (false == data.checkTargetSamurai(subject)) {
                                        continue;
                                    }
                                    //  行動者自身かどうか
                                    status.Activated = false;
                                    // Across the opposing deck, Activated is true only for rival
                                    // and only when isActorSide is false.
                                    if (subject == rival && isActorSide == false) {
                                        status.Activated = true;
                                    }
                                    subject.AddBattleStatus(status);
                                }
                                break;
                        }
                    }

                    // Recorded before following Chain; this step also runs after one-shot effects,
                    // so they chain too.
                    failsafeList.Add(target);

                    // Chain is cast to eSamuraiSkill; Empty or an already applied skill stops the
                    // walk by leaving data null.
                    target = (eSamuraiSkill)data.Chain;
                    data = null;
                    if (eSamuraiSkill.Empty != target && failsafeList.Contains(target) == false) {
                        data = ParamManager.getSamuraiSkillData(target);
                    }
                }

            }

            // False when no status was created, for example when each chained step was a one-shot
            // effect.
            return feedback;
        }

        /// <summary>
        /// ワンショットスキルを発動する
        /// </summary>
        /// <param name="data">スキルID</param>
        /// <param name="actor">行動キャラクター</param>
        /// <param name="actorDeck">行動デッキ</param>
        /// <param name="condition">行動条件</param>
        /// <param name="targetList">対象キャラクター</param>
        /// <param name="targetConditionList">対象行動条件</param>
        /// <param name="queue">行動キュー</param>
        /// <returns></returns>
        private static bool FeedbackOneShotSkill(cSamuraiSkillData data, cSamurai actor, cPvpDeck actorDeck, cSamuraiActionCondition condition, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList, cPvpActionQueue queue) {
            if (data == null) {
                return false;
            }
            switch (data.Effect) {
                //  混乱状態を解除する
                case eSkillEffect.CureConfuse:
                    // Confusion is cleared on the acting deck according to the skill's target
                    // range.
                    cureConfuse(data, actor, actorDeck);
                    break;
                //  交代なしで行動する
                case eSkillEffect.QuickActionMyself:
                    // CalcBeforeAction handles QuickActionMyself by building a queue and
                    // reordering turns; here it only has to avoid becoming a status.
                    break;
                //  悪い状態異常を全て解除する
                case eSkillEffect.ClearNegativeStatus:
                    cureAllNegativeStatus(data, actor, actorDeck);
                    break;
                //  自分に対する物理攻撃を無効化する
                case eSkillEffect.AvoidPhysical:
                    // AvoidPhysical, AvoidMagic, AvoidPhysicalAndMagic and AvoidAgainstAction
                    // share avoidAttackOverride, which branches on TargetUnit.Range and not on the
                    // effect.
                    avoidAttackOverride(data, actor, condition, queue, targetList, targetConditionList);
                    break;
                //  自分に対する魔法攻撃を無効化する
                case eSkillEffect.AvoidMagic:
                    avoidAttackOverride(data, actor, condition, queue, targetList, targetConditionList);
                    break;
                //  自分に対する物理攻撃、魔法攻撃を無効化する
                case eSkillEffect.AvoidPhysicalAndMagic:
                    avoidAttackOverride(data, actor, condition, queue, targetList, targetConditionList);
                    break;
                //  対象が行う攻撃行動ダメージが無効になる
                case eSkillEffect.AvoidAgainstAction:
                    avoidAttackOverride(data, actor, condition, queue, targetList, targetConditionList);
                    break;
                //  状態異常の付与攻撃を無効化する
                case eSkillEffect.AvoidNegativeStatus:
                    avoidNegativeStatusOverride(data, actor, condition, queue, targetList, targetConditionList);
                    // Rolls back the status part of the action rather than the damage.
                    break;
                //  全体攻撃本数が+2される
                case eSkillEffect.AddAllAttackCount:
                    // AddAllAttackCount and KunoichiPursuit are filtered out by checkUseForPvp in
                    // the Calc paths, but a chained skill can still arrive here; returning true
                    // keeps it from becoming a status.
                    break;
                //  クノイチ追撃
                case eSkillEffect.KunoichiPursuit:
                    break;
                //  HPが1残る
                case eSkillEffect.LastmanStanding:
                    // The actor keeps 1 HP whatever the incoming damage.
                    lastmanStandingOverride(actor, condition);
                    break;
                //  瀕死を解除する
                case eSkillEffect.RecoveryDown:
                    // Clears the actor's Down flag directly.
                    actor.Down = false;
                    break;
                // Any other effect is left to the status path in the caller.
                default:
                    //  ワンショットスキルじゃないので判断しない
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 混乱状態を解除する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="actor"></param>
        /// <param name="deck"></param>
        private static void cureConfuse(cSamuraiSkillData data, cSamurai actor, cPvpDeck deck) {
            if (data.TargetUnit.Range == eAttackRange.PartyAll || data.TargetUnit.Range == eAttackRange.PartySingle) {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    cSamurai tmpSamurai = deck.getSamurai(i);
                    if (tmpSamurai == null) {
                        continue;
                    }

                    //  死んでるキャラ除外
                    if (tmpSamurai.IsDead) {
                        continue;
                    }

                    tmpSamurai.clearBattleStatusConfuse();
                }
            } else if (data.TargetUnit.Range == eAttackRange.Myself) {
                actor.clearBattleStatusConfuse();
            } else if (data.TargetUnit.Range == eAttackRange.PartyWithoutMyself) {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    cSamurai tmpSamurai = deck.getSamurai(i);
                    if (tmpSamurai == null) {
                        continue;
                    }

                    //  自分自身は除去
                    if (tmpSamurai == actor) {
                        continue;
                    }

                    //  死んでるキャラクター除去
                    if (tmpSamurai.IsDead) {
                        continue;
                    }

                    tmpSamurai.clearBattleStatusConfuse();
                }
            } else {
            }
        }

        /// <summary>
        /// 悪い状態異常を全て解除する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="actor"></param>
        /// <param name="deck"></param>
        private static void cureAllNegativeStatus(cSamuraiSkillData data, cSamurai actor, cPvpDeck deck) {
            if (data.TargetUnit.Range == eAttackRange.PartyAll || data.TargetUnit.Range == eAttackRange.PartySingle) {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    cSamurai tmpSamurai = deck.getSamurai(i);
                    if (tmpSamurai == null) {
                        continue;
                    }

                    //  死んでるキャラ除外
                    if (tmpSamurai.IsDead) {
                        continue;
                    }

                    tmpSamurai.clearBattleStatusNegative();
                }
            } else if (data.TargetUnit.Range == eAttackRange.Myself) {
                actor.clearBattleStatusNegative();
            } else if (data.TargetUnit.Range == eAttackRange.PartyWithoutMyself) {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    cSamurai tmpSamurai = deck.getSamurai(i);
                    if (tmpSamurai == null) {
                        continue;
                    }

                    //  自分自身は除去
                    if (tmpSamurai == actor) {
                        continue;
                    }

                    //  死んでるキャラクター除去
                    if (tmpSamurai.IsDead) {
                        continue;
                    }

                    tmpSamurai.clearBattleStatusNegative();
                }
            } else {
            }
        }

        /// <summary>
        /// For party ranges, each living target in targetList that passes checkTargetSamurai has
        /// the damage in its matching targetConditionList entry rolled back and is reported to
        /// queue.SpecialAction; Myself rolls back the given condition for actor. The two lists must
        /// be index-aligned. Enemy ranges do nothing.
        /// </summary>
        private static void avoidAttackOverride(cSamuraiSkillData data, cSamurai actor, cSamuraiActionCondition condition, cPvpActionQueue queue, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList) {
            switch (data.TargetUnit.Range) {
                //  パーティ全体
                case eAttackRange.PartyAll:
                    for (int i = 0; i < targetList.Count; i++) {
                        cSamurai target = targetList[i];
                        if (target == null) {
                            continue;
                        }

                        //  死んでるキャラクター除去
                        if (target.IsDead) {
                            continue;
                        }

                        if (false == data.checkTargetSamurai(target)) {
                            continue;
                        }

                        // The condition is looked up by the same position as the samurai, so the
                        // pairing of the lists decides whose damage is undone.
                        cSamuraiActionCondition damageCondition = targetConditionList[i];
                        damageCondition.rollbackDamage(false);

                        // SpecialAction is given the queue's target side and the samurai so the
                        // avoided hit is recorded on the queue's special action.
                        queue.SpecialAction.avoidAttackOverride(queue.TargetSide, target);
                    }
                    break;
                //  使用者のみ
                case eAttackRange.Myself:
                    // Myself undoes damage on the condition passed in, which in the Feedback paths
                    // belongs to actor.
                    condition.rollbackDamage(false);

                    queue.SpecialAction.avoidAttackOverride(queue.TargetSide, actor);

                    break;
                //  パーティ単体
                case eAttackRange.PartySingle:
                    // PartySingle handles the same list as PartyAll; the range does not narrow it
                    // to one samurai here.
                    for (int i = 0; i < targetList.Count; i++) {
                        cSamurai target = targetList[i];
                        if (target == null) {
                            continue;
                        }

                        //  死んでるキャラクター除去
                        if (target.IsDead) {
                            continue;
                        }

                        if (false == data.checkTargetSamurai(target)) {
                            continue;
                        }

                        cSamuraiActionCondition damageCondition = targetConditionList[i];
                        damageCondition.rollbackDamage(false);

                        queue.SpecialAction.avoidAttackOverride(queue.TargetSide, target);
                    }
                    break;
                case eAttackRange.PartyWithoutMyself:
                    // Same as PartyAll but actor is left out.
                    for (int i = 0; i < targetList.Count; i++) {
                        cSamurai target = targetList[i];
                        if (target == null) {
                            continue;
                        }

                        //  自分自身除外
                        if (target == actor) {
                            continue;
                        }

                        //  死んでるキャラクター除去
                        if (target.IsDead) {
                            continue;
                        }

                        if (false == data.checkTargetSamurai(target)) {
                            continue;
                        }

                        cSamuraiActionCondition damageCondition = targetConditionList[i];
                        damageCondition.rollbackDamage(false);

                        queue.SpecialAction.avoidAttackOverride(queue.TargetSide, target);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors avoidAttackOverride but calls rollbackSupportAction on the conditions, undoing
        /// the status part of the action; SpecialAction is still notified through
        /// avoidAttackOverride.
        /// </summary>
        private static void avoidNegativeStatusOverride(cSamuraiSkillData data, cSamurai actor, cSamuraiActionCondition condition, cPvpActionQueue queue, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList) {
            switch (data.TargetUnit.Range) {
                //  パーティ全体
                case eAttackRange.PartyAll:
                    for (int i = 0; i < targetList.Count; i++) {
                        cSamurai target = targetList[i];
                        if (target == null) {
                            continue;
                        }

                        //  死んでるキャラクター除去
                        if (target.IsDead) {
                            continue;
                        }

                        if (false == data.checkTargetSamurai(target)) {
                            continue;
                        }
                        
                        cSamuraiActionCondition damageCondition = targetConditionList[i];
                        damageCondition.rollbackSupportAction();

                        queue.SpecialAction.avoidAttackOverride(queue.TargetSide, target);
                    }
                    break;
                //  使用者のみ
                case eAttackRange.Myself:
                    // Myself rolls back the given condition alone.
                    condition.rollbackSupportAction();

                    queue.SpecialAction.avoidAttackOverride(queue.TargetSide, actor);

                    break;
                //  パーティ単体
                case eAttackRange.PartySingle:
                    for (int i = 0; i < targetList.Count; i++) {
                        cSamurai target = targetList[i];
                        if (target == null) {
                            continue;
                        }

                        //  死んでるキャラクター除去
                        if (target.IsDead) {
                            continue;
                        }

                        if (false == data.checkTargetSamurai(target)) {
                            continue;
                        }

                        cSamuraiActionCondition damageCondition = targetConditionList[i];
                        damageCondition.rollbackSupportAction();

                        queue.SpecialAction.avoidAttackOverride(queue.TargetSide, target);
                    }
                    break;
                case eAttackRange.PartyWithoutMyself:
                    for (int i = 0; i < targetList.Count; i++) {
                        cSamurai target = targetList[i];
                        if (target == null) {
                            continue;
                        }

                        //  死んでるキャラクター除去
                        if (target.IsDead) {
                            continue;
                        }

                        //  自分自身除外
                        if (target == actor) {
                            continue;
                        }

                        if (false == data.checkTargetSamurai(target)) {
                            continue;
                        }

                        cSamuraiActionCondition damageCondition = targetConditionList[i];
                        damageCondition.rollbackSupportAction();

                        queue.SpecialAction.avoidAttackOverride(queue.TargetSide, target);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Forces the result to 1 HP: with BeforeHP 120, AfterHP becomes 1 and Damage 119. The
        /// samurai's HP is set to 1 even if the hit would not have brought it that low.
        /// </summary>
        private static void lastmanStandingOverride(cSamurai actor, cSamuraiActionCondition condition) {
            condition.AfterHP = 1;
            condition.Damage = condition.BeforeHP - condition.AfterHP;
            actor.HP = 1;
        }

        /// <summary>
        /// Scales the recorded damage by data.Param read as a percent and recomputes AfterHP from
        /// BeforeHP.
        /// </summary>
        private static void underDamageOverride(cSamuraiSkillData data, cSamurai actor, cSamuraiActionCondition condition) {
            float rate = ((float)data.Param * 0.01f);
            // Damage 200 with Param 50 gives 100; fractional results are truncated toward zero.
            int damage = (int)((float)condition.Damage * rate);
            condition.Damage = damage;
            condition.AfterHP = condition.BeforeHP - damage;
            // With BeforeHP 80 and damage 100, AfterHP would be -20 and is clamped to 0.
            if (condition.AfterHP < 0) {
                condition.AfterHP = 0;
            }
        }

        /// <summary>
        /// Moves global actor number index to position actorTurnOrigin in actorTurnArray, shifting
        /// the entries in between one place later. With {2, 5, 0, 3}, origin 1 and index 3, the
        /// result is {2, 3, 5, 0}.
        /// </summary>
        private static void quickActorTurn(int[] actorTurnArray, int actorTurnOrigin, int index) {
            int actorTurnIndex = actorTurnOrigin;
            int insertIndex = -1;

            insertIndex = System.Array.IndexOf(actorTurnArray, index);
            // Nothing moves when index sits before the origin or is missing, since IndexOf then
            // gives -1, which is below any origin of 0 or more.
            if (actorTurnIndex > insertIndex) {
                return;
            }

            // Shifts from the back so each entry is copied before its slot is overwritten; the old
            // slot of index receives the first copy.
            for (int i = insertIndex - 1; i >= actorTurnIndex; i--) {
                actorTurnArray[i + 1] = actorTurnArray[i];
            }
            // Puts index at the origin, so it takes the next turn.
            actorTurnArray[actorTurnIndex] = index;
        }
        #endregion

        #region シンプルな判定
        /// <summary>
        /// Excludes three effects from PvP: AddAllAttackCount, KunoichiPursuit and QuickAction.
        /// QuickActionMyself is a different value and stays allowed. Null data is rejected.
        /// </summary>
        private static bool checkUseForPvp(cSamuraiSkillData data) {
            if (data == null) {
                return false;
            }

            switch (data.Effect) {
                //  一人あたりの攻撃本数が増えるスキルは、相手が複数いる状態での発動中のみ効果を発揮します。
                case eSkillEffect.AddAllAttackCount:
                //  一人あたりの攻撃本数が増えるスキルは、相手が複数いる状態での発動中のみ効果を発揮します。
                case eSkillEffect.KunoichiPursuit:
                case eSkillEffect.QuickAction:
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// An unset flag always allows the skill; Disable blocks it only when the queue acts on all
        /// targets.
        /// </summary>
        private static bool checkEnableForAll(cSamuraiSkillData data, cPvpActionQueue queue) {
            if (data.EnableForAll == eSamuraiSkillEnableForAll.Empty) {
                return true;
            }
            if (data.EnableForAll == eSamuraiSkillEnableForAll.Disable && queue.ForAll) {
                return false;
            }
            return true;
        }
        #endregion

        #region 対象サムライ作成
        #region サポート能力
        /// <summary>
        /// Runs support evaluation for the acting side, skipping the actor's slot, and, when the
        /// queue has a single target, for the target's side, skipping the target's slot. ForAll
        /// queues leave targetSamurai null, so they get no target-side supporters. Returns true if
        /// a supporter added an entry.
        /// </summary>
        private static bool CalcSupport(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, int turn, ArrayList skillInfoList) {
            //  アクターの侍の取得
            bool ret = false;
            cSamurai actorSamurai = null;
            cSamurai targetSamurai = null;
            cSamuraiActionCondition actorCondition = null;
            cSamuraiActionCondition targetCondition = null;
            cPvpDeck actorDeck = null;
            cPvpDeck targetDeck = null;
            cPvpDeck targetRivalDeck = null;
            // Actor, condition and deck are picked by ActorSide as in Calc.
            if (queue.ActorSide == eActorSide.Player) {
                actorSamurai = playerDeck.getSamurai(queue.ActorIndex);
                actorDeck = playerDeck;
            } else {
                actorSamurai = rivalDeck.getSamurai(queue.ActorIndex);
                actorDeck = rivalDeck;
            }
            actorCondition = queue.ActorCondition;

            //  対象の侍を取得する
            if (!queue.ForAll && queue.TargetIndex != -1) {
                // Target data is gathered only for a single-target queue.
                if (queue.TargetSide == eActorSide.Player) {
                    targetSamurai = playerDeck.getSamurai(queue.TargetIndex);
                    targetCondition = queue.PlayerCondition[queue.TargetIndex];
                    targetDeck = playerDeck;
                    targetRivalDeck = rivalDeck;
                } else {
                    targetSamurai = rivalDeck.getSamurai(queue.TargetIndex);
                    targetCondition = queue.RivalCondition[queue.TargetIndex];
                    targetDeck = rivalDeck;
                    targetRivalDeck = playerDeck;
                }
            }

            //  行動アクターサイドのサポート侍スキルを評価する
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                //  行動アクターは除外
                if (i == queue.ActorIndex) {
                    // The actor does not support itself; the comparison is against slots of the
                    // acting deck.
                    continue;
                }

                //  サポート
                if (CalcSupport(queue.ActorSide, i, actorSamurai, actorCondition, actorDeck, (queue.ActorSide == eActorSide.Player) ? rivalDeck : playerDeck, queue, timing, true, turn, skillInfoList)) {
                    // actorSamurai is the supported samurai and i the supporter's slot; isActor
                    // true makes the term checks treat the supported samurai as the one acting.
                    ret = true;
                }
            }

            //  対象がいる場合は、対象アクターサイドのサポート能力を評価する
            if (targetSamurai != null) {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    //  対象アクターは除外
                    if (i == queue.TargetIndex) {
                        continue;
                    }

                    //  サポート
                    if (CalcSupport(queue.TargetSide, i, targetSamurai, targetCondition, targetDeck, targetRivalDeck, queue, timing, false, turn, skillInfoList)) {
                        // Target-side supporters pass isActor false and the target's condition, so
                        // receiving-side terms can match.
                        ret = true;
                    }

                }
            }

            return ret;
        }

        /// <summary>
        /// Examines one potential supporter at deck slot index. Term checks run against the
        /// supported samurai and its condition, not the supporter, which contributes its skills and
        /// skill-rate status. Returns after its first qualifying skill, so a supporter adds at most
        /// one entry per call.
        /// </summary>
        private static bool CalcSupport(eActorSide side, int index, cSamurai actor, cSamuraiActionCondition condition, cPvpDeck deck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, bool isActor, int turn, ArrayList skillInfoList) {
            cSamurai supporter = deck.getSamurai(index);
            if(supporter == null) {
                return false;
            }

            //  交代してない、死んでる奴は除外
            if (supporter.IsDead ||  supporter.checkEnableSkill(false) == false) {
                // Dead supporters and those failing checkEnableSkill(false) cannot support.
                return false;
            }

            //  スキルチェック
            for (int i = 0; i < cSamuraiData.SamuraiSkillMax; i++) {
                eSamuraiSkill skill = supporter.getSamuraiSkill(i);
                if (skill == eSamuraiSkill.Empty) {
                    continue;
                }

                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                if (data == null) {
                    continue;
                }
                
                //   サポート条件
                if (data.SupportActive == false) {
                    // Only skills flagged SupportActive act as supports.
                    continue;
                }

                //  タイミングチェック
                if (data.TimingTrigger != timing) {
                    continue;
                }

                //  使用タイミングチェック
                if (false == checkUseForPvp(data)) {
                    continue;
                }

                //  全員攻撃発動チェック
                if (false == checkEnableForAll(data, queue)) {
                    continue;
                }

                //  含まれないとスキルの発動をしない
                //  対象サムライ
                if (false == data.checkTargetSamurai(actor)) {
                    // The supported samurai must fit the skill's target filter.
                    continue;
                }

                //  発動率をチェックする
                int rakuda = cBattleCalcCommon.RandomRange(0, 100);
                // The support chance is additive: Ratio plus (int)(rate - 1) times 100, with the
                // cast applied before the multiplication. A rate of 1.0 gives Ratio, 1.5 gives
                // (int)0.5 = 0 and again Ratio, and 2.0 gives Ratio + 100.
                int probability = data.Ratio + ((int)(supporter.getBattleStatusSamuraiSkillRate()-1)*100);
                if (rakuda > probability) {
                    continue;
                }

                //  条件チェック
                bool enable = true;
                for (int j = 0; j < cBaseSamuraiSkill2Data.TermMax; j++) {
                    cBaseSamuraiSkill2Data.sTerm term = data.Term[j];
                    // Terms see the supported samurai, its condition and the decks from its point
                    // of view.
                    if (checkActivateSkillTerm(term, data, actor, condition, deck, rivalDeck, queue, isActor, turn) == false) {
                        enable = false;
                        break;
                    }
                }
                if (enable == false) {
                    continue;
                }

                //  予約される タイミングによって処理が変わる
                cBattlePvpSamuraiSkillInfo info = new cBattlePvpSamuraiSkillInfo(skill, data.TimingWake, cBattlePvpSamuraiSkillInfo.eType.Support, side, index, queue);
                skillInfoList.Add(info);

                // Stops at the first skill that qualifies.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the support skills queued on the action. It rebuilds the actor, its condition,
        /// and either the single target or the ForAll target list with their conditions, then for
        /// each non-null queued support runs FeedbackSupport once for an acting-side support or
        /// once per collected target for a target-side support.
        /// </summary>
        private static bool FeedbackSupport(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue) {
            bool feedback = false;
            //  判定処理

            cSamurai actor = null;
            cSamurai target = null;
            List<cSamurai> targetList = new List<cSamurai>();
            List<cSamurai> targetRivalList = new List<cSamurai>();
            cSamuraiActionCondition actorCondition = null;
            List<cSamuraiActionCondition> targetConditionList = new List<cSamuraiActionCondition>(); targetConditionList.Clear();
            List<cSamuraiActionCondition> targetRivalConditionList = new List<cSamuraiActionCondition>(); targetRivalConditionList.Clear();
            cPvpDeck actorDeck = null;
            cPvpDeck targetDeck = null;
            
            if (queue.ActorSide == eActorSide.Player) {
                actor = playerDeck.getSamurai(queue.ActorIndex);
                actorDeck = playerDeck;
            } else {
                actor = rivalDeck.getSamurai(queue.ActorIndex);
                actorDeck = rivalDeck;
            }
            actorCondition = queue.ActorCondition;

            targetList.Add(actor);
            targetConditionList.Add(actorCondition);
            
            if (queue.TargetSide == eActorSide.Player) {
                targetDeck = playerDeck;
            } else {
                targetDeck = rivalDeck;
            }
            // A single target sets target and one list entry; with ForAll target stays null and
            // every occupied slot of the target deck goes into the list.
            if (!queue.ForAll && queue.TargetIndex != -1) {
                if (queue.TargetSide == eActorSide.Player) {
                    target = playerDeck.getSamurai(queue.TargetIndex);
                    targetRivalList.Add(target);
                    cSamuraiActionCondition targetCondition = queue.PlayerCondition[queue.TargetIndex];
                    targetRivalConditionList.Add(targetCondition);
                } else {
                    target = rivalDeck.getSamurai(queue.TargetIndex);
                    targetRivalList.Add(target);
                    cSamuraiActionCondition targetCondition = queue.RivalCondition[queue.TargetIndex];
                    targetRivalConditionList.Add(targetCondition);
                }
            } else if (queue.ForAll) {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    if (queue.TargetSide == eActorSide.Player) {
                        cSamurai sam = playerDeck.getSamurai(i);
                        if (sam == null) {
                            continue;
                        }
                        targetRivalList.Add(sam);
                        cSamuraiActionCondition targetCondition = queue.PlayerCondition[i];
                        targetRivalConditionList.Add(targetCondition);
                    } else {
                        cSamurai sam = rivalDeck.getSamurai(i);
                        if (sam == null) {
                            continue;
                        }
                        targetRivalList.Add(sam);
                        cSamuraiActionCondition targetCondition = queue.RivalCondition[i];
                        targetRivalConditionList.Add(targetCondition);
                    }
                }
            }

            // PvpSupportSkillQueueList holds entries added through addPvpSupportSkillQueue, such
            // as those from the public Feedback.
            foreach (cPvpSupportSkillQueue support in queue.PvpSupportSkillQueueList) {
                if (support == null) {
                    continue;
                }
                //  actorに関するサポート能力
                if (support.IsActorSide) {
                    // For acting-side supports the supporter is read from actorDeck at the
                    // support's slot; it becomes performer, actor receives the party effects and
                    // target is the rival.
                    cSamurai supporter = actorDeck.getSamurai(support.ActorIndex);
                    if (FeedbackSupport(supporter, actor, actorDeck, actorCondition, target, (queue.ActorSide == eActorSide.Player) ? rivalDeck : playerDeck, targetRivalList, targetRivalConditionList, queue, support.SamuraiSkill, true)) {
                        feedback = true;
                    }
                } else {
                    //  対象側のサポート能力
                    for (int i = 0; i < targetRivalList.Count; i++) {
                        // Target-side supports run once per collected target, each as performer
                        // with its own condition, while target, null for ForAll, is passed as
                        // actor and the acting samurai as rival.
                        if (FeedbackSupport(targetRivalList[i], target, targetDeck, targetRivalConditionList[i], actor, actorDeck, targetRivalList, targetRivalConditionList, queue, support.SamuraiSkill, false)) {
                            feedback = true;
                        }
                    }
                }
            }

            return feedback;
        }
        #endregion
        #region 全体共通
        /// <summary>
        /// Applies one support skill and its chain, like private Feedback but starting from the
        /// given skill instead of the condition's skill list. PartySingle here goes to actor alone
        /// even for ForAll queues, and the PartySingle and Myself branches set Activated without
        /// resetting it to false first.
        /// </summary>
        private static bool FeedbackSupport(cSamurai performer, cSamurai actor, cPvpDeck actorDeck, cSamuraiActionCondition condition, cSamurai rival, cPvpDeck rivalDeck, List<cSamurai> targetList, List<cSamuraiActionCondition> targetConditionList, cPvpActionQueue queue, eSamuraiSkill skill, bool isActorSide) {
            bool feedback = false;

            // Guards the Chain walk against revisits, as in private Feedback.
            List<eSamuraiSkill> failsafeList = new List<eSamuraiSkill>();
            cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
            if (data == null) {
                return false;
            }
            while (data != null) {
                // One-shot effects act on actor, its deck and the given lists; other effects
                // become a status.
                if(FeedbackOneShotSkill(data, actor, actorDeck, condition, targetList, targetConditionList, queue) == false) {
                    //  スキルの状態を作る
                    cBattleStatus status = cBattleCalcCommon.createBattleStatus(data, actor);
                    // A null status ends the chain walk entirely.
                    if (null == status) {
                        break;
                    }

                    feedback = true;

                    cBaseSamuraiSkill2Data.sTermUnit unit = data.TargetUnit;

                    // Recipients are chosen by TargetUnit.Range as in private Feedback except for
                    // PartySingle.
                    switch (unit.Range) {
                        //  味方全体
                        case eAttackRange.PartyAll:
                            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                cSamurai subject = actorDeck.getSamurai(i);
                                if (subject == null) {
                                    continue;
                                }
                                //  死亡判定
                                if (subject.IsDead) {
                                    continue;
                                }
                                //  併せる条件チェック
                                if (false == data.checkTargetSamurai(subject)) {
                                    continue;
                                }
                                //  行動者自身かどうか
                                status.Activated = false;
                                // Activated is true only when the subject is actor on the acting
                                // side.
                                if (isActorSide) {
                                    if (subject == actor) {
                                        status.Activated = true;
                                    }
                                }
                                //  状態を適用する
                                subject.AddBattleStatus(status);
                            }

                            break;
                        //  味方全体（自分を除く）
                        case eAttackRange.PartyWithoutMyself:
                            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                cSamurai subject = actorDeck.getSamurai(i);
                                if (subject == null) {
                                    continue;
                                }
                                //  死亡判定
                                if (subject.IsDead) {
                                    continue;
                                }
                                //  行動者のみ除外
                                if (subject == performer) {
                                    // performer, the supporter, is left out; actor can still
                                    // receive the status.
                                    continue;
                                }
                                //  併せる条件チェック
                                if (false == data.checkTargetSamurai(subject)) {
                                    continue;
                                }
                                //  行動者自身かどうか
                                status.Activated = false;
                                if (isActorSide) {
                                    if (subject == actor) {
                                        status.Activated = true;
                                    }
                                }
                                //  状態を適用する
                                subject.AddBattleStatus(status);
                            }
                            break;
                        //  味方単体
                        case eAttackRange.PartySingle:
                            //  行動者のみ
                            if (actor != null) {
                                //  行動者自身かどうか
                                if (isActorSide) {
                                    status.Activated = true;
                                }
                                //  状態を適用する
                                actor.AddBattleStatus(status);
                            }
                            break;
                        //  自分自身
                        case eAttackRange.Myself:
                            if (performer != null) {
                                //  ここでの行動者は完全自分自身であることが前提
                                if (isActorSide && actor != null && performer == actor) {
                                    status.Activated = true;
                                }
                                performer.AddBattleStatus(status);
                            }
                            break;
                        //  敵単体
                        case eAttackRange.EnemySingle:
                            if (rival != null) {
                                //  対象はプレイヤーではなく敵なのでactiveはfalse
                                if (isActorSide == false) {
                                    status.Activated = true;
                                }
                                rival.AddBattleStatus(status);
                            }
                            break;
                        //  敵全体
                        case eAttackRange.EnemyAll:
                            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                                cSamurai subject = rivalDeck.getSamurai(i);
                                if (subject == null) {
                                    continue;
                                }
                                //  死亡判定
                                if (subject.IsDead) {
                                    continue;
                                }
                                //  併せる条件チェック
                                if (false == data.checkTargetSamurai(subject)) {
                                    continue;
                                }
                                //  行動者自身かどうか
                                status.Activated = false;
                                // As in private Feedback, only rival on the non-acting side is
                                // marked Activated.
                                if (subject == rival && isActorSide == false) {
                                    status.Activated = true;
                                }
                                subject.AddBattleStatus(status);
                            }
                            break;
                    }

                    // Both branches take the same chain step, so one-shot and status steps
                    // continue the chain alike.
                    failsafeList.Add(skill);

                    skill = (eSamuraiSkill)data.Chain;
                    data = null;
                    if (eSamuraiSkill.Empty != skill && failsafeList.Contains(skill) == false) {
                        data = ParamManager.getSamuraiSkillData(skill);
                    }
                } else {
                    failsafeList.Add(skill);

                    skill = (eSamuraiSkill)data.Chain;
                    data = null;
                    if (eSamuraiSkill.Empty != skill && false == failsafeList.Contains(skill) ) {
                        data = ParamManager.getSamuraiSkillData(skill);
                    }
                }
            }

            return feedback;
        }
        #endregion
        /// <summary>
        /// Builds candidates for a term's actor filter. An unset range becomes PartyAll for
        /// isActorSide true and EnemyAll otherwise. Party ranges read deck and enemy ranges read
        /// rivalDeck, each filtered through TermActor.check; Myself yields just skillActor; an
        /// unhandled range returns null. Single ranges gather the same members as the matching all
        /// ranges.
        /// </summary>
        private static List<cSamurai> getTermActorSamuraiList(cPvpDeck deck, cPvpDeck rivalDeck, cBaseSamuraiSkill2Data data, cSamurai actor, cSamurai skillActor, bool isActorSide) {
            List<cSamurai> ret = new List<cSamurai>();

            // TermActor.Range picks where candidates come from, and TermActor.check then filters
            // each occupied slot.
            eAttackRange range = data.TermActor.Range;
            if (range == eAttackRange.Empty) {
                if (isActorSide) {
                    range = eAttackRange.PartyAll;
                } else {
                    range = eAttackRange.EnemyAll;
                }
            }

            switch (range) {
                case eAttackRange.PartySingle:
                case eAttackRange.PartyAll:
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                        cSamurai tmp = deck.getSamurai(i);
                        if (tmp == null) {
                            continue;
                        }
                        if (!data.TermActor.check(tmp)) {
                            continue;
                        }
                        ret.Add(tmp);
                    }
                    break;
                case eAttackRange.Myself:
                    //  対象のサムライがいなければ打ち切り
                    if (skillActor == null) {
                        // Returns null, not an empty list, when there is no skillActor; callers
                        // treat both as failure.
                        return null;
                    }
                    ret.Add(skillActor);
                    break;

                case eAttackRange.PartyWithoutMyself:
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                        cSamurai tmp = deck.getSamurai(i);
                        if (tmp == null) {
                            continue;
                        }
                        //  影響を与えるサムライがいなかったら排除
                        if (tmp == skillActor) {
                            continue;
                        }
                        if (!data.TermActor.check(tmp)) {
                            continue;
                        }
                        ret.Add(tmp);
                    }
                    break;
                case eAttackRange.EnemySingle:
                case eAttackRange.EnemyAll:
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                        cSamurai tmp = rivalDeck.getSamurai(i);
                        if (tmp == null) {
                            continue;
                        }
                        if (!data.TermActor.check(tmp)) {
                            continue;
                        }
                        ret.Add(tmp);
                    }
                    break;
                default:
                    // Unhandled ranges return null.
                    return null;
            }

            return ret;
        }

        /// <summary>
        /// Same construction for a term's coactee filter through TermCoactee, with the default
        /// reversed: isRivalSide true gives EnemyAll and false gives PartyAll.
        /// </summary>
        private static List<cSamurai> getTermCoacteeSamuraiList(cPvpDeck deck, cPvpDeck rivalDeck, cBaseSamuraiSkill2Data data, cSamurai target, cSamurai skillActor, bool isRivalSide) {
            List<cSamurai> ret = new List<cSamurai>();

            eAttackRange range = data.TermCoactee.Range;
            if (range == eAttackRange.Empty) {
                if (isRivalSide) {
                    range = eAttackRange.EnemyAll;
                } else {
                    range = eAttackRange.PartyAll;
                }
            }

            switch (range) {
                case eAttackRange.PartySingle:
                case eAttackRange.PartyAll:
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                        cSamurai tmp = deck.getSamurai(i);
                        if (tmp == null) {
                            continue;
                        }
                        if (!data.TermCoactee.check(tmp)) {
                            continue;
                        }
                        ret.Add(tmp);
                    }
                    break;
                case eAttackRange.Myself:
                    //  対象のサムライがいなければ打ち切り
                    if (skillActor == null) {
                        // As in getTermActorSamuraiList, Myself without skillActor returns null.
                        return null;
                    }
                    ret.Add(skillActor);
                    break;

                case eAttackRange.PartyWithoutMyself:
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                        cSamurai tmp = deck.getSamurai(i);
                        if (tmp == null) {
                            continue;
                        }
                        //  影響を与えるサムライがいなかったら排除
                        if (tmp == skillActor) {
                            continue;
                        }
                        if (!data.TermCoactee.check(tmp)) {
                            continue;
                        }
                        ret.Add(tmp);
                    }
                    break;
                case eAttackRange.EnemySingle:
                case eAttackRange.EnemyAll:
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                        cSamurai tmp = rivalDeck.getSamurai(i);
                        if (tmp == null) {
                            continue;
                        }
                        if (!data.TermCoactee.check(tmp)) {
                            continue;
                        }
                        ret.Add(tmp);
                    }
                    break;
                default:
                    return null;
            }

            return ret;
        }
        #endregion

        #region フィードバック処理
        /// <summary>
        /// スキル発動処理（アタック）
        /// </summary>
        /// <param name="playerDeck">プレイヤーデッキ</param>
        /// <param name="rivalDeck">ライバルデッキ</param>
        /// <param name="queue">アクションキュー</param>
        public static bool Feedback(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, eSkillTiming timing, ArrayList skillInfoList) {
            // An empty list does nothing, not even support feedback.
            if (skillInfoList.Count == 0) {
                return false;
            }

            bool feedback = false;
            bool feedbackSupport = false;

            //  侍スキル処理をする
            for (int i = 0; i < skillInfoList.Count;) {
                // i only advances on skipped entries because RemoveAt shifts later ones down: with
                // [A wake X, B wake Y, C wake X] and timing X, A is removed, B is skipped at i =
                // 0, and C is removed at i = 1, leaving [B].
                cBattlePvpSamuraiSkillInfo info = (cBattlePvpSamuraiSkillInfo)skillInfoList[i];

                //  タイミングチェック
                if (timing != info.TimingWake) {
                    ++i;
                    continue;
                }

                // Type None comes from CalcAll and is not tied to the queued action's actor or
                // target.
                if (info.Type == cBattlePvpSamuraiSkillInfo.eType.None) {
                    //  コア部分の処理
                    //  全員に影響を与えるスキルを処理する
                    if (Feedback(playerDeck, rivalDeck, queue, info)) {
                        feedback = true;
                    }
                } else if (info.Type == cBattlePvpSamuraiSkillInfo.eType.Actor || info.Type == cBattlePvpSamuraiSkillInfo.eType.Target) {
                    //  追加処理の場合
                    if (FeedbackWithAction(playerDeck, rivalDeck, queue, info)) {
                        feedback = true;
                    }
                } else if (info.Type == cBattlePvpSamuraiSkillInfo.eType.Support) {
                    //  サポート処理の場合
                    cPvpSupportSkillQueue support = new cPvpSupportSkillQueue(info.Skill, info.SkillActorSide, info.SkillActorIndex, info.isActorSide());
                    // The support is only queued here; it takes effect in FeedbackSupport after
                    // the matching entries are handled.
                    queue.addPvpSupportSkillQueue(support);
                    feedbackSupport = true;
                }

                // Every processed entry is removed, whatever its type.
                skillInfoList.RemoveAt(i);
            }
            // FeedbackSupport runs once even when several support entries were queued.
            if (feedbackSupport) {
                if (FeedbackSupport(playerDeck, rivalDeck, queue)) {
                    feedback = true;
                }
            }

            return feedback;
        }

        /// <summary>
        /// フィードバック処理（行動、スキル使用者）
        /// </summary>
        /// <param name="playerDeck">プレイヤーデッキ</param>
        /// <param name="rivalDeck">ライバルデッキ</param>
        /// <param name="queue">アクションキュー</param>
        /// <param name="info">侍スキル情報</param>
        /// <returns></returns>
        public static bool Feedback(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, cBattlePvpSamuraiSkillInfo info) {
            bool feedback = false;
            //  判定処理

            for (int i = 0; i < Constants.c_PvpActorMax; i++) {
                // Here isActorSide means the slot is on the player deck, not that it belongs to
                // the queue's actor; private Feedback below receives false in both branches.
                bool isActorSide = false;
                cPvpDeck targetDeck;
                cPvpDeck targetRivalDeck;
                cSamurai target;
                cSamuraiActionCondition targetCondition = null;
                int targetIndex;
                if (i < cPvpDeck.MAX_SAMURAI_NUM) {
                    isActorSide = true;
                    targetDeck = playerDeck;
                    targetRivalDeck = rivalDeck;
                    target = targetDeck.getSamurai(i);
                    targetCondition = queue.PlayerCondition[i];
                    targetIndex = i;
                } else {
                    targetDeck = rivalDeck;
                    targetRivalDeck = playerDeck;
                    target = targetDeck.getSamurai(i - cPvpDeck.MAX_SAMURAI_NUM);
                    targetCondition = queue.RivalCondition[i - cPvpDeck.MAX_SAMURAI_NUM];
                    targetIndex = i - cPvpDeck.MAX_SAMURAI_NUM;
                }

                //  対象が居ない場合は除外
                if (target == null) {
                    continue;
                }

                //  行動スキルの対象チェック
                cPvpDeck skillActorDeck;
                // The owner's deck is chosen from info.SkillActorSide, and only slots on that deck
                // are examined below.
                if (info.SkillActorSide == eActorSide.Player) {
                    skillActorDeck = playerDeck;
                } else {
                    skillActorDeck = rivalDeck;
                }

                // サイドチェック
                if (skillActorDeck != targetDeck) {
                    // Slots on the other deck are skipped by comparing deck references.
                    continue;
                }

                //  対象インデックスチェック
                if (targetIndex != info.SkillActorIndex) {
                    // Only the owner's slot passes, so at most one iteration reaches the feedback
                    // below.
                    continue;
                }

                // Set once the owner is found, before knowing whether private Feedback applies
                // anything.
                feedback = true;

                //  処理
                if (targetCondition == null) {
                    // A missing condition is created from current HP and stored into the queue
                    // after feedback.
                    targetCondition = new cSamuraiActionCondition(target.HP);
                }
                //  スキル発動
                targetCondition.addSamuraiSkill(info.Skill);

                //  行動処理
                //  必要になりそうな変数を取ってくる
                cSamurai anotherActor = null;
                // samuraiList, conditionList and indexList are index-aligned over the occupied
                // slots of the opposing deck, serving the avoid effects and the write-back loop.
                List<cSamurai> samuraiList = new List<cSamurai>(); samuraiList.Clear();
                List<cSamuraiActionCondition> conditionList = new List<cSamuraiActionCondition>(); conditionList.Clear();
                List<int> indexList = new List<int>(); indexList.Clear();
                // For a rival-side owner the opposing deck is the player deck; anotherActor
                // becomes the queue's actor if it acts from the player side, otherwise the samurai
                // at the queue's target slot on the player deck, and is passed as rival.
                if (isActorSide == false) {
                    cPvpDeck enemyDeck = playerDeck;
                    for (int j = 0; j < cPvpDeck.MAX_SAMURAI_NUM; j++) {
                        cSamurai tmp = enemyDeck.getSamurai(j);
                        if (tmp == null) {
                            continue;
                        }
                        samuraiList.Add(tmp);
                        indexList.Add(j);

                        cSamuraiActionCondition actCondition = queue.PlayerCondition[j];
                        if (actCondition == null) {
                            // Missing conditions on the opposing deck are created from HP so the
                            // lists stay aligned; the loop at the end stores them.
                            actCondition = new cSamuraiActionCondition(tmp.HP);
                        }
                        conditionList.Add(actCondition);

                        if (queue.ActorSide == eActorSide.Player) {
                            //  アクター
                            if (queue.ActorIndex == j) {
                                anotherActor = tmp;
                            }
                        } else {
                            //  ターゲット
                            if (queue.TargetIndex == j) {
                                anotherActor = tmp;
                            }
                        }
                    }
                } else {
                    cPvpDeck enemyDeck = rivalDeck;
                    for (int j = 0; j < cPvpDeck.MAX_SAMURAI_NUM; j++) {
                        cSamurai tmp = enemyDeck.getSamurai(j);
                        if (tmp == null) {
                            continue;
                        }
                        samuraiList.Add(tmp);
                        indexList.Add(j);

                        cSamuraiActionCondition actCondition = queue.RivalCondition[j];
                        if (actCondition == null) {
                            actCondition = new cSamuraiActionCondition(tmp.HP);
                        }
                        conditionList.Add(actCondition);

                        // Mirror of the branch above for a player-side owner, reading the rival
                        // deck and queue.RivalCondition.
                        if (queue.ActorSide == eActorSide.Enemy) {
                            //  アクター
                            if (queue.ActorIndex == j) {
                                anotherActor = tmp;
                            }
                        } else {
                            //  ターゲット
                            if (queue.TargetIndex == j) {
                                anotherActor = tmp;
                            }
                        }
                    }
                }

                //  スキルフィードバック
                //  この状態で上で発動された侍スキルの状態が付与されていないと
                //  判断がおかしくなる
                if (targetCondition != null) {
                    // targetCondition cannot be null here after the fallback above; both branches
                    // differ only in which queue array is written.
                    if (i < cPvpDeck.MAX_SAMURAI_NUM) {
                        //  サポート処理は入らない
                        Feedback(target, target, targetDeck, targetCondition, anotherActor, targetRivalDeck, samuraiList, conditionList, queue, false);
                        // Writes the owner's condition, possibly new, back into its queue slot.
                        queue.PlayerCondition[i] = targetCondition;
                    } else {
                        //  サポート処理は入らない
                        Feedback(target, target, targetDeck, targetCondition, anotherActor, targetRivalDeck, samuraiList, conditionList, queue, false);
                        queue.RivalCondition[i - cPvpDeck.MAX_SAMURAI_NUM] = targetCondition;
                    }
                }

                // Writes back conditions to the deck slots recorded in indexList.
                for (int j = 0; j < indexList.Count; j++) {
                    // Writes the opposing side's conditions back, including ones newly created
                    // above.
                    if (isActorSide == false) {
                        queue.PlayerCondition[indexList[j]] = conditionList[j];
                    } else {
                        queue.RivalCondition[indexList[j]] = conditionList[j];
                    }
                }
            }

            return feedback;
        }

        /// <summary>
        /// 行動周りを結果に反映する
        /// </summary>
        /// <param name="playerDeck">プレイヤーデッキ情報</param>
        /// <param name="rivalDeck">ライバルデッキ情報</param>
        /// <param name="queue">アクション情報</param>
        /// <param name="info">侍スキル情報</param>
        /// <returns></returns>
        public static bool FeedbackWithAction(cPvpDeck playerDeck, cPvpDeck rivalDeck, cPvpActionQueue queue, cBattlePvpSamuraiSkillInfo info) {
            cSamurai actor;
            cSamuraiActionCondition actorCondition;
            cPvpDeck actorDeck;
            cPvpDeck targetRivalDeck;
            // actorConditionArray refers to the queue's own array for the acting side, so
            // assignments into it change the queue.
            cSamuraiActionCondition[] actorConditionArray;
            //  行動サイド
            if (queue.ActorSide == eActorSide.Player) {
                actorDeck = playerDeck;
                targetRivalDeck = rivalDeck;
                actor = actorDeck.getSamurai(queue.ActorIndex);
                actorCondition = queue.ActorCondition;
                actorConditionArray = queue.PlayerCondition;
            } else {
                actorDeck = rivalDeck;
                targetRivalDeck = playerDeck;
                actor = actorDeck.getSamurai(queue.ActorIndex);
                actorCondition = queue.ActorCondition;
                actorConditionArray = queue.RivalCondition;
            }

            //  デッキ設定されていないと判定しない
            if (actorDeck == null) {
                return false;
            }

            //  サムライが居ないと判定しない
            if (actor == null) {
                return false;
            }

            //  既に死んでいると判定しない
            if (actor.IsDead) {
                return false;
            }

            //  行動条件がないと判定しない
            if (actorCondition == null) {
                return false;
            }

            //  行動条件がないと判定しない
            if (actorConditionArray == null) {
                return false;
            }

            //  対象を探索
            bool feedback = false; 

            // rival is set only for a single target; ForAll leaves it null, so for Actor entries
            // EnemySingle statuses reach nobody.
            cSamurai rival = null;
            List<cSamurai> targetList = new List<cSamurai>(); targetList.Clear();
            List<int> targetIndexList = new List<int>(); targetIndexList.Clear();
            List<cSamuraiActionCondition> targetConditionList = new List<cSamuraiActionCondition>(); targetConditionList.Clear();
            cPvpDeck targetDeck = null;
            // Same target collection as Calc, but a missing single target adds no condition, which
            // keeps the three lists the same length.
            if (queue.TargetIndex != -1 || queue.ForAll) {
                if (queue.TargetSide == eActorSide.Player) {
                    targetDeck = playerDeck;

                    //  対象がプレイヤー側
                    if (queue.ForAll) {
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                            //  対象のサムライが居るか確認する
                            cSamurai targetSamurai = targetDeck.getSamurai(i);
                            if (targetSamurai == null) {
                                continue;
                            }

                            //  侍を対象リストに追加する
                            targetList.Add(targetSamurai);

                            //  インデックスを対象に追加する
                            targetIndexList.Add(i);

                            //  侍の行動条件を追加する
                            cSamuraiActionCondition targetCondition = queue.PlayerCondition[i];
                            if (targetCondition == null) {
                                targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                            }
                            targetConditionList.Add(targetCondition);
                        }
                    } else {
                        cSamurai targetSamurai = targetDeck.getSamurai(queue.TargetIndex);
                        if (targetSamurai != null) {
                            targetIndexList.Add(queue.TargetIndex);
                            targetList.Add(targetSamurai);
                            rival = targetSamurai;

                            //  侍の行動条件を追加する
                            cSamuraiActionCondition targetCondition = queue.PlayerCondition[queue.TargetIndex];
                            if (targetCondition == null) {
                                targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                            }
                            targetConditionList.Add(targetCondition);
                        }
                    }
                } else {
                    targetDeck = rivalDeck;

                    //  対象がライバル側
                    if (queue.ForAll) {
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                            //  対象のサムライが居るか確認する
                            cSamurai targetSamurai = targetDeck.getSamurai(i);
                            if (targetSamurai == null) {
                                continue;
                            }

                            //  侍を対象リストに追加する
                            targetList.Add(targetSamurai);

                            //  インデックスを対象に追加する
                            targetIndexList.Add(i);

                            //  侍の行動条件を追加する
                            cSamuraiActionCondition targetCondition = queue.RivalCondition[i];
                            if (targetCondition == null) {
                                targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                            }
                            targetConditionList.Add(targetCondition);
                        }
                    } else {
                        cSamurai targetSamurai = targetDeck.getSamurai(queue.TargetIndex);
                        if (targetSamurai != null) {
                            targetList.Add(targetSamurai);
                            targetIndexList.Add(queue.TargetIndex);
                            rival = targetSamurai;

                            //  侍の行動条件を追加する
                            cSamuraiActionCondition targetCondition = queue.RivalCondition[queue.TargetIndex];
                            if (targetCondition == null) {
                                targetCondition = new cSamuraiActionCondition(targetSamurai.HP);
                            }
                            targetConditionList.Add(targetCondition);
                        }
                    }
                         
                }
            }

            //  行動者はフィードバック
            if (info.Type == cBattlePvpSamuraiSkillInfo.eType.Actor) {
                //  フィードバックする
                actorCondition.addSamuraiSkill(info.Skill);

                //  処理
                if (Feedback(actor, actor, actorDeck, actorCondition, rival, targetRivalDeck, targetList, targetConditionList, queue, true)) {
                    // The skill has just been added to ActorCondition, and private Feedback
                    // applies the last entry of that condition's SamuraiSkillList with the actor
                    // as performer and actor.
                    feedback = true;
                }
            } else if (info.Type == cBattlePvpSamuraiSkillInfo.eType.Target) {
                // Finds the list position of the target whose slot equals SkillActorIndex; with
                // targets at slots 0 and 2 and SkillActorIndex 2 this gives 1. Without a match it
                // stays 0.
                int targetConditionIndex = 0;
                int tmpTargetIndex;
                for (tmpTargetIndex = 0; tmpTargetIndex < targetList.Count; ++tmpTargetIndex) {
                    if (targetIndexList[tmpTargetIndex] == info.SkillActorIndex) {
                        targetConditionIndex = tmpTargetIndex;
                        break;
                    }
                }
                // The skill is added to that target's condition so private Feedback picks it up.
                targetConditionList[targetConditionIndex].addSamuraiSkill(info.Skill);

                //  誰の効果かわからなくて、指定した全パーティに状態が入っていたバグの修正
                List<cSamurai> tmpActorList = new List<cSamurai>(); tmpActorList.Clear();
                List<cSamuraiActionCondition> tmpActorConditionList = new List<cSamuraiActionCondition>(); tmpActorConditionList.Clear();
                // Fills empty entries of the acting side's condition array with HP-based
                // conditions, which stay in the queue afterwards.
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
                    cSamurai tmp = actorDeck.getSamurai(i);
                    if (tmp == null) {
                        continue;
                    }
                    tmpActorList.Add(tmp);
                    cSamuraiActionCondition tmpCondition = actorConditionArray[i];
                    if (tmpCondition == null) {
                       tmpCondition = new cSamuraiActionCondition(tmp.HP);
                    }
                    actorConditionArray[i] = tmpCondition;
                    tmpActorConditionList.Add(tmpCondition);
                }
                // The target is performer and actor with its own deck for party ranges; the acting
                // samurai is rival and actorDeck the enemy deck, and targetList with
                // targetConditionList are the lists the avoid effects roll back.
                if (Feedback(targetList[targetConditionIndex], targetList[targetConditionIndex], targetDeck, targetConditionList[targetConditionIndex], actor, actorDeck, targetList, targetConditionList, queue, false)) {
                    feedback = true;
                }

                // Stores the target's condition, possibly newly created, in the queue slot for its
                // side.
                if (queue.TargetSide == eActorSide.Player) {
                    queue.PlayerCondition[targetIndexList[targetConditionIndex]] = targetConditionList[targetConditionIndex];
                } else {
                    queue.RivalCondition[targetIndexList[targetConditionIndex]] = targetConditionList[targetConditionIndex];
                }
            }

            return feedback;
        }
        #endregion
    }
}
