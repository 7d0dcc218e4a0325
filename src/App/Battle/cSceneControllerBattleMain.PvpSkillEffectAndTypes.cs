/*
 * Handles PvP fast-forward syncing and PvP skill effect requests for the battle scene controller,
 * and declares the nested data types and state enums the rest of the controller switches on. A
 * skill request walks the skill's chain. For each skill it picks the target side and deck slots
 * from the skill's range, queues a hit or outside effect per slot on the shared effect buffer, and
 * queues the owner's cut-in under the same effect name. cMultiBattlePointStatus holds one
 * multi-battle participant's HP, usage and cut-in resources; the cut-in must be loaded before it
 * is played and released afterwards. The file also holds a standalone test scene that loads a
 * field and fixed actors, and cStateHolder, which pages status icons three at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Battle
{
    public partial class cSceneControllerBattleMain:aSceneController
    {
        //PvP時の早送り切り替え
        private void FastForwardPvp()
        {
            // Writes the UI's fast-forward mode into the demo only when the two differ, so
            // applyFFMode runs once per toggle instead of on every call.
            if (m_UIMain.FastForwardModePvp() != m_BattleDemo.FF)
            {
                m_BattleDemo.FF = m_UIMain.FastForwardModePvp();
                applyFFMode();
            }
        }

        //PvP時の侍スキル演出リクエスト（チェインしているスキルも含む）
        private void RequestSamuraiSkillEffectPvP(int effect_key, int skill_owner, int command_actor, int command_target, cSamuraiSkillData data, bool owner_is_player, bool actor_is_player)
        {
            // data must be non-null, because the first pass runs before any check. Each skill's
            // Chain value is looked up as the next skill ID, and the loop stops when Chain is zero
            // or less or the lookup yields null. For example, a skill whose Chain names a second
            // skill with Chain 0 produces two unit requests, both with the same effect key, owner,
            // actor and target.
            cSamuraiSkillData skill = data;
            do
            {
                RequestSamuraiSkillEffectPvPUnit(effect_key, skill_owner, command_actor, command_target, skill, owner_is_player, actor_is_player);
                if (skill.Chain > 0)
                {
                    skill = ParamManager.getSamuraiSkillData((eSamuraiSkill)skill.Chain);
                }
                else
                {
                    skill = null;
                }
            } while (skill != null);
        }

        //PvP時の侍スキル演出リクエスト（スキル単体）
        private void RequestSamuraiSkillEffectPvPUnit(int effect_key, int skill_owner, int command_actor, int command_target, cSamuraiSkillData data, bool owner_is_player, bool actor_is_player)
        {
            // Every hit, outside effect and cut-in from this one skill share this name; effect key
            // 5 gives "RequestSamuraiSkillEffectPvP_5".
            string effect_name = "RequestSamuraiSkillEffectPvP_" + effect_key.ToString();
            // The status is built from the skill data alone, with no acting unit.
            cBattleStatus status = cBattleCalcCommon.createBattleStatus((cBaseSamuraiSkill2Data)data, (cBattleActor)null);
            // When no status can be built, an empty one is used so each effect call below still
            // receives a non-null status.
            if (status == null)
            {
                status = new cBattleStatus((cBattleStatus)null);
            }

            //対象がプレイヤー側かどうか
            bool is_player_side = false;
            // Enemy-targeting ranges land on the side opposite the owner, and every other range
            // lands on the owner's own side; the result also picks which deck is walked below.
            switch (data.TargetUnit.Range)
            {
            case eAttackRange.EnemySingle:
            case eAttackRange.EnemyAll:
                is_player_side = !owner_is_player;
                break;
            default:
                is_player_side = owner_is_player;
                break;
            }

            cPvpDeck deck = is_player_side ? m_PvpMain.PlayerDeck : m_PvpMain.RivalDeck;
            // Each deck slot is filtered by the skill's range before it gets an effect, and slots
            // skipped by continue get nothing at all.
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
            {
                switch (data.TargetUnit.Range)
                {
                // When owner and actor are on the same side, the enemy hit is the command target.
                // When the actor is on the other side, the actor itself is the owner's enemy, so
                // the actor's slot is used.
                case eAttackRange.EnemySingle:
                    if (owner_is_player == actor_is_player)
                    {
                        if (i != command_target)
                            continue;
                    }
                    else if (i != command_actor)
                    {
                        continue;
                    }
                    break;
                // Mirror of the enemy case: on the same side the actor is the ally affected,
                // otherwise the command target is.
                case eAttackRange.PartySingle:
                    if (owner_is_player == actor_is_player)
                    {
                        if (i != command_actor)
                            continue;
                    }
                    else if (i != command_target)
                    {
                        continue;
                    }
                    break;
                // Only the owner's own slot, taken from the owner's deck because this range uses
                // the owner's side.
                case eAttackRange.Myself:
                    if (i != skill_owner)
                        continue;
                    break;
                // Every slot on the owner's deck except the owner's.
                case eAttackRange.PartyWithoutMyself:
                    if (i == skill_owner)
                        continue;
                    break;
                // Whole-side ranges keep every slot, and the target check below then splits them
                // into hits and outside effects.
                case eAttackRange.EnemyAll:
                case eAttackRange.PartyAll:
                    break;
                // Any other range skips every slot, so such a skill requests only the cut-in
                // below.
                default:
                    continue;
                }

                cSamurai target = deck.getSamurai(i);
                // Slots passing the skill's target check get a hit effect and the rest get the
                // outside variant, both with the same status and effect name.
                if (m_BattleCalcSamuraiSkill.checkSkillTarget((cBaseSamuraiSkill2Data)data, target))
                {
                    m_PvpMain.addBattleStatusEffectHit(m_BattleDemo, m_BattleCalc.BattleEffectBuffer, i, status, 0, is_player_side, effect_name);
                }
                else
                {
                    m_PvpMain.addBattleStatusEffectOutside(m_BattleDemo, m_BattleCalc.BattleEffectBuffer, i, status, 0, is_player_side, effect_name);
                }
            }

            //スキルカットイン
            cSamurai owner = owner_is_player ? m_PvpMain.PlayerDeck.getSamurai(skill_owner) : m_PvpMain.RivalDeck.getSamurai(skill_owner);
            // The owner is looked up from owner_is_player, not from the target side. The cut-in is
            // requested only for a real skill ID and an owner found in that deck.
            if ((eSamuraiSkill)data.ID != eSamuraiSkill.None && owner != null)
            {
                m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin(effect_name, owner, (eSamuraiSkill)data.ID, cBattleEffectBuffer.eCutinType.Pvp, string.Empty);
            }
        }

        /// <summary>
        /// Pairs an active skill with its samurai, a show flag and an effect key. The optional
        /// parameters apply only when at least one argument is written; a bare new
        /// sActiveSamuraiSkillData() or a default value gets Show false and null references.
        /// </summary>
        public struct sActiveSamuraiSkillData
        {
            public cBaseSamuraiSkill2Data Data;
            public cSamurai Samurai;
            public bool Show;
            public int EffectKey;
            public sActiveSamuraiSkillData(cBaseSamuraiSkill2Data data = null, 
                                           cSamurai samurai = null, bool show = true, int effectKey = 0)
            {
                Data = data;
                Samurai = samurai;
                Show = show;
                EffectKey = effectKey;
            }
        }
        /// <summary>
        /// Same layout and the same default-value rule as the samurai version, holding a cEnemy
        /// instead.
        /// </summary>
        public struct sActiveEnemySkillData
        {
            public cBaseSamuraiSkill2Data Data;
            public cEnemy Enemy;
            public bool Show;
            public int EffectKey;//for pvp
            public sActiveEnemySkillData(cBaseSamuraiSkill2Data data = null,
                                         cEnemy enemy = null,bool show = true, int effectKey = 0)
            {
                Data = data;
                Enemy = enemy;
                Show = show;
                EffectKey = effectKey;
            }
        }

        public enum eBGMCountry
        {
            Spring,
            Summer,
            Autumn,
            Winter,
        }

        //バトルモード
        public enum eMode
        {
            Solo,
            Multi,
            PVPStandard,
            /// <summary>
            /// Standard and Play are aliases of Solo, so all three compare equal and a switch
            /// cannot list them as separate cases.
            /// </summary>
            Standard = Solo,
            Play = Solo,
        }
        
        //バトルポイントの消費状態を表すクラス
        private class cMultiBattlePointStatus
        {
            /// <summary>
            /// Must be assigned before either cut-in coroutine runs, because both read the team
            /// order and cut-in state from it.
            /// </summary>
            public cPrefabControllerBattleUIMain m_UIMain = null;
            
            public int m_UserID;/// プレイヤーのユーザID
            public eKunoichi m_Kunoichi;/// 忍者
            public bool m_IsUsed;/// このターンで使ったか
            public int m_HpDisp;/// 表示HP
            public int m_HpCalc;/// 計算HP
            public int m_PoisonDamage;/// 毒
            public int m_HpMax;/// 最大HP
            public int m_TotalPower;/// 合計攻撃力
            public bool m_IsDown;/// 倒れているかどうか
            public ArrayList m_Status;/// 状態一覧
            
            /// <summary>
            /// Created on demand by the cut-in loader and dropped again by
            /// releaseSkillCutInResource.
            /// </summary>
            public cSamurai m_Samurai = null;//味方侍 スキルカットイン用
            public int m_AttackCnt = 0;
            
            public cMultiBattlePointStatus()
            {
                m_IsUsed = false;
                m_Status = new ArrayList();
            }
            
            /// <summary>
            /// Reuses an existing instance, so repeated loads build the samurai only once until
            /// releaseSamuraiInstance clears it.
            /// </summary>
            public void createSamuraiInstance(eSamurai samurai_id)
            {
                if(m_Samurai == null){
                    var samurai_data = cGameManager.GetInstance().ParamManager.getSamuraiData( samurai_id);
                    m_Samurai = new cSamurai( samurai_data);
                }
            }
            
            public void releaseSamuraiInstance()
            {
                m_Samurai = null;
            }
            
            //スキルカットインロード
            public IEnumerator loadSkillCutInResource(eSamuraiSkill skill , eSamurai samurai_id)
            {
                // None for either the skill or the samurai ends at once, leaving m_Samurai and the
                // stored skill data as they were.
                if(skill == eSamuraiSkill.None
                || samurai_id == eSamurai.None){
                    yield break;
                }
                createSamuraiInstance(samurai_id);
                
                var skill_data = cGameManager.GetInstance().ParamManager.getSamuraiSkillData( skill);
                
                // Waits for the samurai's thumbnail atlas; the skill data is stored only after
                // this finishes, so a cut-in played earlier still sees the previous value.
                yield return cGameManager.StartCoroutine( m_Samurai.loadThumbAtlas(false));
                
                m_SkillData = skill_data;
            }
            
            private cSamuraiSkillData m_SkillData = null;
            /// <summary>
            /// Plays nothing when no samurai was loaded. Otherwise the cut-in is parented under the
            /// actor's team order slot. After its coroutine returns, this keeps yielding while the
            /// UI still reports a cut-in, so callers resume only once it has fully closed.
            /// </summary>
            public IEnumerator playSkillcutIn(int actor_index)
            {
                if(m_Samurai != null){
                    var parentTransform = m_UIMain.GetSamuraiTeamOrder( actor_index).Object.transform;
                    yield return cGameManager.StartCoroutine( m_UIMain.SamuraiCutIn( actor_index, m_Samurai, m_SkillData, parentTransform));
                    while(m_UIMain.IsCutIn)yield return null;
                }
            }
            
            /// <summary>
            /// Same waiting pattern for a text-only command cut-in, which needs no loaded samurai.
            /// </summary>
            public IEnumerator playSamuraiCommandCutIn(int actor_index, string text)
            {
                var parentTransform = m_UIMain.GetSamuraiTeamOrder( actor_index).Object.transform;
                yield return cGameManager.StartCoroutine( m_UIMain.SamuraiCommandCutIn( actor_index, text, parentTransform));
                while(m_UIMain.IsCutIn)yield return null;
            }
            
            //スキルカットインリソース破棄
            public void releaseSkillCutInResource()
            {
                // Releases the thumbnail atlas before dropping the instance; with no instance this
                // does nothing, so a second call has no effect.
                if(m_Samurai != null){
                    m_Samurai.releaseThumbAtlas();
                    releaseSamuraiInstance();
                }
            }
            
            //毒ダメージ
            public void calcPoisonDamage(int after_hp)
            {
                // Poison damage is the drop from the last calculated HP: HpCalc 500 and after_hp
                // 420 give m_PoisonDamage 80 and HpCalc 420. A second call with the same value
                // records 0.
                m_PoisonDamage = m_HpCalc - after_hp;
                m_HpCalc = after_hp;
            }
        }
        
        //敵のバトルポイントの消費状態を表すクラス
        private class cMultiBattlePointStatusEnemy
        {
            public int m_ActionCnt;
            
            public int m_HpCalc;
        }

        //ステートリスト。開始前から終了までをカバーしている。
        private enum eMainState
        {
            None = 0,                   // 存在しない
            /// <summary>
            /// Initialize is pinned to 1 and each later state counts up from it, so None stays 0
            /// and differs from every real state.
            /// </summary>
            Initialize = 1,             // シーケンス全体の初期化（フェードインなども含む）
            Start,                      // 戦闘開始シーケンス
            Turn,                       // 1ターンのシーケンス
            LeaderSkill,                // リーダースキルシーケンス
            SamuraiSkill,               // 侍スキルシーケンス
            CooperationBeforeEnd,       // 共闘時に終了する前の発射処理をするシーケンス
            CooperationBeforeEndWait,   // 共闘時に終了する前の発射処理の完了を待つシーケンス
            End,                        // 戦闘終了シーケンス
            EndIdle,                    // 終了後のフェードインアウトなど待機中
            MWaitReception,             // 複数バトル:ユーザーのコマンド入力を待つ
            MCommandExecute,            // 複数バトル:ユーザーのコマンド実行中
            MEscape,                    // 複数バトル:撤退中
        }
        
        //ターンのステートリスト
        private enum eTurnState
        {
            None = 0,//存在しない
            Start, //ターン開始
            CooperationStart, 
            CooperationStartWait, 
            StartLogic, //ターン開始処理（ロジック）
            MoveAllCamera, //全景カメラに移行
            StartNotice, //開始通達（ユーザーへの通知）
            Tutorial, //チュートリアル開始のお知らせ
            ForkAction, //行動順分岐
            ShowKunoichiCommandEffect, //くノ一のコマンド発動演出
            ShowKunoichiCommandEffectEnd, // くノ一のコマンド発動演出待ち
            KunoichiCommand, //くノ一コマンド
            LeaderSkill, //リーダースキルシーケンス開始
            SamuraiSkill,  // 侍スキルシーケンス開始 
            EnemySkill, //敵スキルシーケンス開始
            CheckKunoichiStandAlone, //くノ一行動順
            WaitAction, //サムライ行動順
            Action, //行動シーケンス
            Lose, //負け
            LoseDemo, //敗北・撤退デモ
            Continue, //Continue?シーケンス
            ContinueAction, 
            //--pvp--
            CalcActivateSkill_EndTurn, 
            LeaderSkill_EndTurn, //リーダースキルシーケンス開始
            SamuraiSkill_EndTurn,  // 侍スキルシーケンス開始 
            EnemySkill_EndTurn, //敵スキルシーケンス開始
            //----
            End, //ターン終了
        }
        
        //開始のステートリスト
        private enum eStartState
        {
            None = 0,//存在しない
            Data,  //データ読み込み開始
            Display, //データ読み込みの終了待ちと作戦開始時表示
            WaitStartDemo, //開始デモ終了待ち
            PickupDemo, //ピックアップデモ開始待ちと終了処理
            WaitPickupDemo, //ピックアップデモ終了待ち
            ShowDirection, //ダイレクト（バトルデータ生成）
            LeaderSkill, //リーダースキルシーケンス開始
            SamuraiSkill,  // 侍スキルシーケンス開始 
            EnemySkill, //敵スキルシーケンス開始
            End, //終了
        }
        //リーダースキルのステートリスト
        private enum eLeaderSkillState
        {
            None = 0,//存在しない
            Start, //リーダースキル開始
            Show, //リーダースキルのテキスト表示
            Feedback, //リーダースキルのフィードバック発射
            Wait, //リーダースキル処理の完了待ち
            End, //リーダースキル終了
        }
        //くノ一コマンドシーケンスのステートリスト
        private enum eKunoichiCommandState
        {
            None = 0,
            SelectCommand, //くノ一コマンド選択待ち
            SelectTarget, //くノ一コマンドのターゲット選択
            Decision, //くノ一コマンドのロジック
            ShowCutIn, //くノ一コマンドのカットインの呼び出し
            ShowDirection, //くノ一コマンドの拡大表示の呼び出し
            ShowDirection2, //くノ一コマンドの拡大表示
            Report, //くノ一コマンドのメッセージの表示
            CheckEscape, //逃走成功かどうか
            FailedEscape, //逃走失敗のメッセージの表示
            End, //終了
        }
        //バトル行動シーケンスのキューから行動順確定までのステートリスト
        private enum eActionState
        {
            None = 0,            
            /// <summary>
            /// Start is pinned to 1 and later states count up in declared order, so inserting a
            /// member renumbers every state after it.
            /// </summary>
            Start = 1,                      // 処理開始

            SelectCharactor,                // Underコマンド用：選択されたキャラをバトルポイント順位2位以下のキャラで置き換える

            LeaderSkill_StartAction,        // リーダースキル：行動する
            SamuraiSkill_StartAction,       // 侍スキル：行動する
            EnemySkill_StartAction,         // 敵スキル：行動する

            CheckCharactor,                 // 行動キャラを確定する（くノ一・侍・敵すべて）

            CheckCharactor2,                // 行動キャラを確定する（侍・敵で、まだ行動していないキャラでバトルポイントが最大のキャラ）

            WaitGetaway,                    // 行動キャラが、現在行動中の場合は退場するまで待つ

            Wait,                           // 行動キャラがフェードインしてくるのを待つ

            LeaderSkill_CheckStatus,        // リーダースキル：移動の処理（忍者だけ）

            SamuraiSkill_CheckStatus,       // 侍スキル：移動の処理（忍者だけ）
            
            EnemySkill_CheckStatus,         // 敵スキル：移動の処理（忍者だけ）

            SelectCommand,                  // コマンド選択

            Decision,                       // コマンド判定

            LeaderSkill_CalcAction,         // リーダースキル：行動ロジック

            SamuraiSkill_CalcAction,        // 侍スキル：行動ロジック
            
            EnemySkill_CalcAction,          // 敵スキル：行動ロジック

            LeaderSkill_ShowDirection,      // リーダースキル：アクションデータ

            SamuraiSkill_ShowDirection,     // 侍スキル：アクションデータ
            
            EnemySkill_ShowDirection,       // 敵スキル：アクションデータ

            ShowCutInMoveCamera,            // 侍スキル：スキルカットイン表示カメラへ移行

            ShowCutIn,                      // スキルカットイン開始・演出完了待ち

            ShowCutIn2,                     // スキルカットイン演出完了待ち

            CalcAction,                     // 行動ロジック

            PreShowDirection,               // 演出開始準備

            PreShowDirectionWait,           // 演出の開始時間を確定したので、演出の開始時間まで何もしないで待つ

            ShowDirection,                  // 演出実行

            ShowDirection2,                 // 演出完了待ち
            
            CooperationStart,
            
            CooperationWait,

            Report,                         // レポート

            Report2,                        // レポート2

            DisplayAnnounce,                // 表示アナウンス

            LeaderSkill_EndAction,          // リーダースキル：行動終了

            SamuraiSkill_EndAction,         // 侍スキル：行動終了
            
            EnemySkill_EndAction,           // 敵スキル：行動終了

            AllAttackPreload,               // 全復：プロローグ前のプリロード
            AllAttackMoveCamera,            // 全復時のみ：オート
            AllAttackCutIn,                 // 全復時のみ：オート

            AllAttackDemo,                  // 全復：全復行動
            AllAttack,                      // 全復：全復行動全部終わるのを待つ
            AllAttackEndWait,               // 全復：全復決めゼリフが終わるのを待つ
            AllAttackAfterBonus,            // 全復：全復戦闘後ボーナスゲージ増加 

            PursuitPreload,                 // 忍び追い打ち
            PursuitMoveCamera,              // 忍び追い打ち
            PursuitMoveCamera2,              // 忍び追い打ち
            PursuitEndWait,               // 忍び追い打ち決めゼリフが終わるのを待つ

            End,                            // 終了

            FeedbackAbsorptionAndReflex,    // 吸収と反射の発動
            EndCameraMoveWait,              // 終了判定前と撃つカメラ移動待ち
            //--pvp--
            PoisonFeedback,                 //毒、火傷の処理（pvpの場合はフィードバック後)
            BattleEndCheck,                 //戦闘終了判定処理
            //--

            ShowDialogAllAttack,
            ShowDialogKunoichiPursuit,
            DeadSamuraiAdvent,
            DeadSamuraiAdventWait,
        }

        //バトル中のコマンド選択ステート リスト
        private enum eCommandSelectState
        {
            None = 0,
            Action,
            Target,
            End
        }

        //PvPのステートリスト
        private enum ePvpState
        {
            None,
            BattleStart,
            LeaderSkill,
            Dequeue,
            TurnAnnounce,
            MoveCamera,
            PlayDemo,
            AbsorptionAndReflex,
            AfterAction,
            PoisonDisplay,
            EndAction,
            EndTurn,
            Judge,
            JudgeWait,
            /// <summary>
            /// TimeOver shares JudgeWait's value, so code cannot tell the two apart, and JudgeVoice
            /// continues from it as JudgeWait plus one.
            /// </summary>
            TimeOver = JudgeWait,
            JudgeVoice,
            Finalize,
            End,
        }

        //コンティニュー処理の結果
        private enum eUpdateContinueReturn
        {
            Execute,
            Continue,
            GiveUp,
        }

        //オートプレイ動作モード
        public enum eAutoCommandMode
        {
            None,
            NoCommand,  //NPC戦で侍がコマンド無しの時。
            Command,    //NPC戦で侍がコマンドがある時。
            Special,    //オンライン・ランキング戦。
            /// <summary>
            /// The last four members alias earlier ones: Auto equals Command, AutoPlusSpecial and
            /// SamuraiAttack2 equal Special, and SamuraiAttack1 equals NoCommand.
            /// </summary>
            Auto = Command,
            AutoPlusSpecial = Special,
            SamuraiAttack1 = NoCommand,
            SamuraiAttack2 = Special,
        }
    }
    
    /// <summary>
    /// Standalone test scene. It loads one field, spawns fixed samurai and kunoichi actors at set
    /// positions, idles until destroyed, and then requests the next scene.
    /// </summary>
    public class cSceneControllerBattleTest:aSceneController
    {
        /// <summary>
        /// Six player slots; the enemy array has four slots, of which Load fills the first three.
        /// </summary>
        private cMbActorControllerCommonSamurai[] m_Actor = new cMbActorControllerCommonSamurai[6];
        /// <summary>
        /// Replaced by the loaded kunoichi in Load.
        /// </summary>
        private cMbActorControllerCommonKunoichi m_Kunoichi = new cMbActorControllerCommonKunoichi();
        private cMbActorControllerCommonSamurai[] m_EnemyActor = new cMbActorControllerCommonSamurai[4];
        
        /// <summary>
        /// Player samurai are mirrored across x = 0 in a shallow arc, with the outer slots furthest
        /// back at z -5.5.
        /// </summary>
        private Vector3[] c_SamuraiPosition = 
        {
            new Vector3(-3.25f,0f,-5.50f),
            new Vector3(-2.00f,0f,-4.50f),
            new Vector3(-0.75f,0f,-4.00f),
            new Vector3( 0.75f,0f,-4.00f),
            new Vector3( 2.00f,0f,-4.50f),
            new Vector3( 3.25f,0f,-5.50f),
        };
        
        private Vector3 c_KunoichiPosition = new Vector3(0f,0f,-6.25f);
        private Vector3 c_KunoichiSizeRate = new Vector3(0.9f,0.9f,0.9f);
        
        /// <summary>
        /// Enemy samurai stand in a wedge at positive z; the 180 degree yaw below turns them to
        /// face the player line.
        /// </summary>
        private Vector3[] c_EnemySamuraiPosition = 
        {
            new Vector3( 0f,0f, 4f),
            new Vector3(-2f,0f, 6f),
            new Vector3( 2f,0f, 6f),
        };
        
        private Quaternion c_EnemySamuraiRotation = Quaternion.Euler(0f, 180f, 0f);
        private Vector3 c_EnemySideSizeRate = new Vector3(1.5f,1.5f,1.5f);
        
        public cSceneControllerBattleTest()
        {
        }
        
        public override void Awake() 
        {
            base.Awake();
        }
        
        public override void Update() 
        {
            // Frame updates from the base class are held back until execution is allowed.
            if (!ExecWait)
            {
                return;
            }
            
            base.Update();
        }

        public override IEnumerator Load()
        {
            // Waits for permission, then loads the field, the samurai and the kunoichi in turn.
            // Each bundle is unloaded only after its instances exist, and LoadEnd signals
            // completion last.
            while (!LoadWait)
                yield return null;
            
            //  FIELD
            
            {
                // The field bundle is loaded, waited on, instantiated at the origin and then
                // unloaded.
                cAssetBundle abField = ResourceManager.Load( "Field/No001/F001_Battle");
                
                while (abField.IsLoading)
                    yield return null;
                
                ResourceManager.InstantiateField( abField.Object, Vector3.zero, Quaternion.identity, eLayer.Action3D);
                
                abField.Unload();
            }
            
            //  MbActorControllerCommonSamurai
            cAssetBundle abSamurai = ResourceManager.Load( "Actor/Samurai/samurai_001/samurai_0001");
            {
                cAssetBundle abAnimator = ResourceManager.Load( "AnimatorController/Samurai/samurai_0001");
                
                // Both the model and the animator bundle must finish before any actor is created,
                // because each actor takes both objects.
                while (abSamurai.IsLoading)
                    yield return null;
                
                while (abAnimator.IsLoading)
                    yield return null;
                
                for (int i = 0; i < 6; ++i)
                {
                    // A missing model object ends the loop, leaving the remaining slots null.
                    if (abSamurai.Object == null) break;

                    cMbActorControllerCommonSamurai actor = 
                        (cMbActorControllerCommonSamurai)ResourceManager.InstantiatePrefabActor( abSamurai.Object, cResourceManager.eActorScene.Battle, abAnimator.Object, "Battle.cMbActorControllerCommonSamurai", this, eLayer.Action3D, "Samurai" + i);
                    
                    actor.LoadRelatedResource( eActorCommonSetting.Battle);
                    
                    // Each actor finishes its related resources before the next is created, so
                    // actor loads run one at a time.
                    while (actor.IsLoading)
                        yield return null;
                    
                    m_Actor[i] = actor;
                    
                    m_Actor[i].transform.localPosition = c_SamuraiPosition[i];
                }
                
                // Enemy samurai reuse the same model and animator bundles, which is why those are
                // unloaded only after both loops.
                for (int i = 0; i < 3; ++i)
                {
                    if (abSamurai.Object == null) break;
                    
                    cMbActorControllerCommonSamurai actor = 
                        (cMbActorControllerCommonSamurai)ResourceManager.InstantiatePrefabActor( abSamurai.Object, cResourceManager.eActorScene.Battle, abAnimator.Object, "Battle.cMbActorControllerCommonSamurai", this, eLayer.Action3D, "EnemySamurai" + i);
                    
                    actor.LoadRelatedResource( eActorCommonSetting.Battle);
                    
                    while (actor.IsLoading)
                        yield return null;
                    
                    m_EnemyActor[i] = actor;
                    
                    m_EnemyActor[i].transform.localPosition = c_EnemySamuraiPosition[i];
                    m_EnemyActor[i].transform.localRotation = c_EnemySamuraiRotation;
                    m_EnemyActor[i].transform.localScale = c_EnemySideSizeRate;
                }
                
                abSamurai.Unload();
                abAnimator.Unload();
            }                
            
            //  MbActorControllerCommonKunoichi
            cAssetBundle abKunoichi = ResourceManager.Load( "Actor/Kunoichi/kunoichi_001/kunoichi_001");
            {
                cAssetBundle abAnimator = ResourceManager.Load( "AnimatorController/Kunoichi/ac_kunoichi_battle_001");
                
                while (abKunoichi.IsLoading)
                    yield return null;
                
                while (abAnimator.IsLoading)
                    yield return null;
                
                {
                    cMbActorControllerCommonKunoichi actor = 
                        (cMbActorControllerCommonKunoichi)ResourceManager.InstantiatePrefabActor( abKunoichi.Object, cResourceManager.eActorScene.Battle, abAnimator.Object, "Battle.cMbActorControllerCommonKunoichi", this, eLayer.Action3D, "Kunoichi");
                    
                    actor.LoadRelatedResource( eActorCommonSetting.Battle);
                    
                    while (actor.IsLoading)
                        yield return null;
                    
                    m_Kunoichi = actor;
                }
                
                // Applied after loading, this places the kunoichi behind the player line at z
                // -6.25 at 0.9 scale.
                m_Kunoichi.transform.localPosition = c_KunoichiPosition;
                m_Kunoichi.transform.localScale = c_KunoichiSizeRate;
                
                abKunoichi.Unload();
                abAnimator.Unload();
            }
            
            LoadEnd();
        }
        
        public override IEnumerator Exec()
        {
            // Holds until execution is allowed and passes the show wait. It then idles one frame
            // at a time until the scene is flagged for destruction, passes the hide wait, and
            // moves on.
            while (!ExecWait)
                yield return null;
            
            while (IsFirstShowWait())
                yield return null;
            
            while (!IsDestroy)
            {
                yield return null;
            }
            
            while (IsLastHideWait())
                yield return null;
            
            SceneManager.NextScene(string.Empty);
        }

        protected override bool IsFirstShowWait()
        {
            // Returning false here and in IsLastHideWait lets Exec pass both waits immediately.
            return false;
        }
        
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
    
    /// <summary>
    /// バトルの特殊状態を表示するUIのステートを保持するクラス
    /// </summary>
    public class cStateHolder
    {
        /// <summary>
        /// 特殊状態表示アイコンを表示しきれず2ページ分の表示を可能にするための処理　一画面に表示される数
        /// </summary>
        private const int StateMax = 3;

        /// <summary>
        /// 2ページ分の表示用　切り替えた枚数の変数
        /// </summary>
        private int m_Offset = 0;

        /// <summary>
        /// 2ページ分の表示用　時間
        /// </summary>
        private float m_Time = 0;

        /// <summary>
        /// バトルの特殊状態をアイコンを保持しているList
        /// </summary>
        private List<eBattleStatusIcon> m_List = new List<eBattleStatusIcon>();

        /// <summary>
        /// Listの更新
        /// </summary>
        private bool m_UpdateFlag = false;

        /// <summary>
        /// バトルの特殊状態リストを追加
        /// </summary>
        /// <param name="state"></param>
        public void Add(eBattleStatusIcon state)
        {
            // Duplicates are ignored, so each icon appears at most once; adding does not reset the
            // current page.
            if (m_List.IndexOf(state) < 0)
            {
                m_List.Add(state);
                m_UpdateFlag = true;
            }
        }

        /// <summary>
        /// バトルの特殊状態リストを削除
        /// </summary>
        /// <param name="state"></param>
        public void Remove(eBattleStatusIcon state)
        {
            // Removal resets paging to the first page and restarts the timer, so the offset cannot
            // point past a list that just shrank.
            if (m_List.IndexOf(state) >= 0)
            {
                m_List.Remove(state);
                m_Offset = 0;
                m_Time = 0f;
                m_UpdateFlag = true;
            }
        }

        /// <summary>
        /// すべてのクリア
        /// </summary>
        public void Clear()
        {
            // Also resets paging and flags a change even when the list was already empty.
            m_List.Clear();

            m_Offset = 0;
            m_Time = 0f;
            m_UpdateFlag = true;
        }

        /// <summary>
        /// バトルの特殊状態数を返す
        /// </summary>
        public int Count
        {
            get { return m_List.Count; }
        }

        /// <summary>
        /// バトルの特殊状態リストを0～StateMaxの間 / index番目で参照
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public eBattleStatusIcon Get(int index)
        {
            // index is relative to the current page: with offset 3, Get(0) reads the fourth icon.
            // Past the end it gives None, so a last page holding fewer than three icons is padded
            // with None.
            index += m_Offset;
            if (index >= 0 && index < m_List.Count)
            {
                return m_List[index];
            }

            return eBattleStatusIcon.None;
        }

        public string GetSprite(int index)
        {
            // Same paging as Get, but returns the sprite name from GetStatusIcon and null past the
            // end.
            index += m_Offset;
            if (index >= 0 && index < m_List.Count)
            {
                return cBattleUIUtility.GetStatusIcon(m_List[index]);
            }

            return null;
        }
        public string GetSprite2(int index)
        {
            // Same as GetSprite, mapped through GetStatusIcon2.
            index += m_Offset;
            if (index >= 0 && index < m_List.Count)
            {
                return cBattleUIUtility.GetStatusIcon2(m_List[index]);
            }
            
            return null;
        }

        /// <summary>
        /// アイコン表示切り替え
        /// </summary>
        public void Update()
        {
            // Must be called every frame, since it accumulates Time.deltaTime. Paging runs only
            // with more than three icons: each second the offset moves one page and wraps once it
            // reaches the end, so with 7 icons it goes 0, 3, 6, then back to 0.
            if (m_List.Count > StateMax)
            {
                m_Time += Time.deltaTime;
                if (m_Time >= 1f)
                {
                    m_Time = 0f;
                    m_Offset += StateMax;
                    if (m_Offset >= m_List.Count)
                    {
                        m_Offset = 0;
                    }

                    m_UpdateFlag = true;
                }
            }
        }

        /// <summary>
        /// Listの更新
        /// </summary>
        /// <returns></returns>
        public bool CheckUpdate()
        {
            // Reports a change once and clears the flag, so a caller polling each frame refreshes
            // only after Add, Remove, Clear or a page flip.
            if (m_UpdateFlag)
            {
                m_UpdateFlag = false;
                return true;
            }

            return false;
        }
    }
}
