/*
 * Collects battle presentation requests into keyed buffers and plays them back later in one
 * coroutine. The requests are damage pop-ups, samurai and enemy skill cut-ins, and status effects.
 * Callers queue them through the request methods and then run playEffect through the game
 * manager's coroutine runner. Each pass of playEffect detaches the buffers and plays three phases
 * in turn: damage groups in the order their keys arrived, then cut-ins whose key has no status
 * requests, then each status key's cut-ins followed by its status effects. Requests made during
 * playback land in fresh buffers, and a second playEffect call makes the running loop do another
 * pass. Mode picks between team-order cut-ins with waits (Full) and rotating anchor slots without
 * status visuals (Simple).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Sound;
using UnityEngine;

namespace Samurai.App.Battle
{
    public class cBattleEffectBuffer
    {
        /// <summary>
        /// Passed by cStatusRequest to the status data lookup to choose which particle and UI
        /// effect to show.
        /// </summary>
        public enum eKind
        {
            Hit,
            Miss,
            Outside,
        }

        /// <summary>
        /// Full places samurai cut-ins on team-order slots and waits for them to finish. Simple
        /// rotates through a fixed number of anchor slots, and it makes status playback return only
        /// a short wait without showing anything.
        /// </summary>
        public enum eMode
        {
            Full,
            Simple,
        }

        /// <summary>
        /// Selects which playSkillCutin path a request takes; any value other than Pvp is handled
        /// as Solo.
        /// </summary>
        public enum eCutinType
        {
            Solo,
            Pvp,
        }

        /// <summary>
        /// サムライスキルのダメージ系特殊効果
        /// </summary>
        public const string KEY_DAMAGE_SAMURAI = "DAMAGE_SAMURAI_7777";

        /// <summary>
        /// サムライスキルのダメージ系特殊効果戦闘力依存
        /// </summary>
        public const string KEY_TOTALDAMAGE_SAMURAI = "TOTALDAMAGE_SAMURAI_7777";

        /// <summary>
        /// 諜報活動回復1
        /// </summary>
        public const string KEY_COOPERATION_CURE_HP = "COOPERATION_CURE_1HP";

        /// <summary>
        /// 諜報活動回復２
        /// </summary>
        public const string KEY_COOPERATION_CURE_CP = "COOPERATION_CURE_2CP";

        /// <summary>
        /// 諜報活動バフ
        /// </summary>
        public const string KEY_COOPERATION_BUFF = "COOPERATION_BUFF";

        /// <summary>
        /// 諜報活動バリア
        /// </summary>
        public const string KEY_COOPERATION_BARRIER = "COOPERATION_BARRIER";


        /// <summary>
        /// エネミーのダメージ系特殊効果
        /// </summary>
        public const string KEY_DAMAGE_ENEMY = "DAMAGE_ENEMY_8888";

        /// <summary>
        /// エネミーのダメージ系特殊効果戦闘力依存
        /// </summary>
        public const string KEY_TOTALDAMAGE_ENEMY = "TOTALDAMAGE_ENEMY_8888";


        /// <summary>
        /// カットインなし
        /// </summary>
        public const string KEY_NO_GENRE = "NOGENRE_";

        /// <summary>
        /// サムライスキルのカットイン
        /// </summary>
        public const string KEY_SAMURAI_SKILL = "SAMURAI_SKILL_";

        /// <summary>
        /// エネミースキルのカットイン
        /// </summary>
        public const string KEY_ENEMY_SKILL = "ENEMY_SKILL_";


        /// <summary>
        /// ステータス特殊効果
        /// </summary>
        public const string KEY_BC_CHECK_STATUS = "cBattleCalc.checkStatus_4444";

        /// <summary>
        /// 再生成ステータス特殊効果
        /// </summary>
        public const string KEY_BC_REGENERATEEFFECT = "cBattleCalc.regenerateEffect_1111";

        /// <summary>
        /// 傀儡衆指揮ステータスバフ効果
        /// </summary>
        public const string KEY_BC_FEEDBACKKUNOICHICOMMANDSTATUSBUFFPARTY = "cBattleCalc.feedbackKunoichiCommandStatusBuffParty_6666";

        /// <summary>
        /// 個人ステータス特殊効果
        /// </summary>
        public const string KEY_BC_ADDBATTLESTATUSFORSAMURAI = "cBattleCalc.addBattleStatusForSamurai_5555_";

        /// <summary>
        /// 最後の足掻き系スキルエフェクト
        /// </summary>
        public const string KEY_BC_LASTMANSTANDINGDAMAGEOVERRIDE = "cBattleCalc.lastmanStandingDamageOverride_4444";

        /// <summary>
        /// 必ず発動する付帯効果
        /// </summary>
        public const string KEY_BCSA_FEEDBACK = "cBattleCalcSpecialAction.feedback_13333_";

        /// <summary>
        /// 傀儡衆指揮ステータスバフ効果
        /// </summary>
        public const string KEY_BC_FEEDBACKKUNOICHICOMMANDSTATUSBUFFENEMY = "cBattleCalc.feedbackKunoichiCommandStatusBuffEnemy_9999";

        /// <summary>
        /// 最後の足掻き系スキルエフェクト
        /// </summary>
        public const string KEY_BC_LASTMANSTANDINGENEMYDAMAGEOVERRIDE = "cBattleCalc.lastmanStandingEnemyDamageOverride_4444";

        /// <summary>
        /// 個人ステータス特殊効果
        /// </summary>
        public const string KEY_BC_ADDBATTLESTATUSFORENEMY = "cBattleCalc.addBattleStatusForEnemy_9999";

        /// <summary>
        /// 必ず発動する付帯効果
        /// </summary>
        public const string KEY_BCPM_SPECIALACTIONFEEDBACK = "cBattlePvpMain.specialActionFeedback_13333";

        /// <summary>
        /// PvP用カットイン
        /// </summary>
        public const string KEY_BMPVP_REQUESTSAMURAISKILLEFFECTPVP = "RequestSamuraiSkillEffectPvP_";

        public const string KEY_CUREAFTERALLATTACK_HP = "cBattleCalc.cureAfterAllAttackHP";
        public const string KEY_CUREAFTERALLATTACK_CP = "cBattleCalc.cureAfterAllAttackCP";

        /// <summary>
        /// 処理間のウエイト
        /// </summary>
        const float WAIT_TIME = 0.5f;

        /// <summary>
        /// Extra delay for each additional UI effect stacked on the same actor within one status
        /// round. For example, the third UI effect on one actor starts after 2 × 0.25 = 0.5 s.
        /// </summary>
        const float UI_WAIT_TIME = 0.25f;

        /// <summary>
        /// Short pause inserted only when a pass showed damage and also has status requests to
        /// play.
        /// </summary>
        const float DAMAGE_WAIT_TIME = 0.001f;

        /// <summary>
        /// シンプル演出用ウエイト
        /// </summary>
        const float WAIT_TIME_SIMPLE = 0.1f;

        /// <summary>
        /// Name of the child node searched for under an actor's object to anchor damage pop-ups and
        /// status UI effects.
        /// </summary>
        const string CenterNodeName = @"Bip001 Pelvis";


        // ------------------------------------------------------------------

        #region - - - - - - ダメージ表示リクエストクラス- - - - - - 

        // ダメージ表示リクエスト
        private class cDamageRequest
        {
            public aMbActorControllerCommonBattle m_Actor;
            public eDamageType m_DamageType;
            public int m_Damage;
            public int m_Level;
            /// <summary>
            /// Forwarded unchanged to the UI damage pop-up call.
            /// </summary>
            public int m_AttackSeriesCount;

            /// <summary>
            /// Parent of the actor's object, captured when the request is made. playDamageEffect
            /// falls back to it when the actor's object no longer tests true at playback time.
            /// </summary>
            public GameObject m_Parent;


            /// <summary>
            /// A null actor leaves m_Parent null.
            /// </summary>
            public cDamageRequest(aMbActorControllerCommonBattle actor, eDamageType type, int damage, int level, int count)
            {
                m_Actor = actor;
                m_DamageType = type;
                m_Damage = damage;
                m_Level = level;
                m_AttackSeriesCount = count;

                if (actor != null) {
                    m_Parent = CSTransform.GetParent(actor.Object);
                }
            }
        }
        #endregion

        #region - - - - - - カットインリクエストクラス- - - - - - 

        // カットインリクエスト
        private class cSamuraiSkillCutinRequest
        {
            public cSamurai m_Samurai;
            public eSamuraiSkill m_Skill;
            public eCutinType m_CutinType;

            public cSamuraiSkillCutinRequest(cSamurai samurai, eSamuraiSkill skill, eCutinType type)
            {
                m_Samurai = samurai;
                m_Skill = skill;
                m_CutinType = type;
            }
        }

        /// <summary>
        /// エネミースキルカットイン
        /// </summary>
        private class cEnemySkillCutinRequest
        {
            public cEnemy m_Enemy;
            public eEnemySkill m_Skill;
            public eCutinType m_CutinType;

            public cEnemySkillCutinRequest(cEnemy enemy, eEnemySkill skill, eCutinType type)
            {
                m_Enemy = enemy;
                m_Skill = skill;
                m_CutinType = type;
            }
            
        }
        #endregion

        #region - - - - - - - ステータス情報表示リクエストクラス- - - - - - -

        // ステータス表示リクエスト
        private class cStatusRequest
        {
            public aMbActorControllerCommonBattle m_Actor;
            public cBattleStatus m_Status;
            public bool m_isEnemy;

            public eKind m_Kind;
            public int m_Level;

            /// <summary>
            /// Voice cue name; an empty or null value means no voice is played for this request.
            /// </summary>
            public string m_QueName;

            public cStatusRequest(aMbActorControllerCommonBattle actor, cBattleStatus status, eKind kind, int level, bool isenemy, string quename)
            {
                m_Actor = actor;
                m_Status = status;
                m_isEnemy = isenemy;
                m_Kind = kind;
                m_Level = level;
                m_QueName = quename;
            }

            /// <summary>
            /// Looks up the status data by ID each time it is read. An unknown ID yields an empty
            /// string, which playStatusEffect treats as having no particle.
            /// </summary>
            public string Particle
            {
                get
                {
                    cBattleStatusData status_data = cGameManager.GetInstance().ParamManager.getBattleStatusData(m_Status.ID);
                    if (status_data != null)
                    {
                        return status_data.getParticleEffect(m_Kind, m_Level);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            /// <summary>
            /// Same lookup as Particle, but the UI effect depends only on the kind, not the level.
            /// </summary>
            public string UI
            {
                get
                {
                    cBattleStatusData status_data = cGameManager.GetInstance().ParamManager.getBattleStatusData(m_Status.ID);
                    if (status_data != null)
                    {
                        return status_data.getUIEffect(m_Kind);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Holds the damage requests that share one key, tagged with the key's arrival order so
        /// playEffect can sort the groups into request order.
        /// </summary>
        private class cOrderList : IComparable
        {
            public int Order;
            public ArrayList list = new ArrayList();

            public cOrderList(int order)
            {
                Order = order;
            }

            public void Add(object obj)
            {
                list.Add(obj);
            }

            public void Clear()
            {
                list.Clear();
            }

            /// <summary>
            /// Sorts ascending by Order, and null or a different type compares as less. For
            /// example, orders 2 and 0 give 2 - 0 = 2, so the group with order 0 sorts first.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj == null)
                {
                    return -1;
                }
                else if (GetType() != obj.GetType())
                {
                    return -1;
                }
                else
                {
                    return Order - (obj as cOrderList).Order;
                }
            }
        }

        // ------------------------------------------------------------------
        private bool m_isPlaying = false;
        /// <summary>
        /// Set when playEffect is called while a playback is running. The running loop then makes
        /// another pass over whatever was queued meanwhile.
        /// </summary>
        private bool m_isWaitPlaying = false;

        /// <summary>
        /// UI controller through which all cut-ins, pop-ups and status UI effects are shown.
        /// </summary>
        private cPrefabControllerBattleUIMain m_UIMain;
        /// <summary>
        /// Damage groups by key. A new key gets an order equal to the dictionary's count at
        /// insertion: the first key gets 0, the second 1, and so on. The numbering restarts
        /// whenever playEffect swaps in a new dictionary.
        /// </summary>
        private Dictionary<string, cOrderList> m_BufferDamage = new Dictionary<string, cOrderList>();
        /// <summary>
        /// One samurai cut-in request per key; the first request for a key wins.
        /// </summary>
        private Hashtable m_BufferSamuraiSkill = new Hashtable();
        private Hashtable m_BufferEnemySkill = new Hashtable();
        /// <summary>
        /// Key → ArrayList of cStatusRequest. A key present here also defers the cut-in with the
        /// same key until that key's status round.
        /// </summary>
        private Hashtable m_BufferStatus = new Hashtable();

        /// <summary>
        /// Rotating slot index for enemy cut-ins and for rival cut-ins in Simple PvP; reset to 0 at
        /// the cut-in phase of every pass.
        /// </summary>
        private int m_IndexCutInEnemy = 0;
        /// <summary>
        /// Rotating slot index for samurai cut-ins in Simple mode; reset together with
        /// m_IndexCutInEnemy.
        /// </summary>
        private int m_IndexCutInSamuraiSimple = 0;

        /// <summary>
        /// Scratch lists reused for every status key; both are cleared before each key's rounds
        /// begin.
        /// </summary>
        private ArrayList m_playEffect_copyList = new ArrayList();
        private ArrayList m_playEffect_postponeList = new ArrayList();
        /// <summary>
        /// Scratch per-actor state for playStatusEffect, cleared at the start of every call.
        /// </summary>
        private Dictionary<aMbActorControllerCommonBattle, int> m_playStatusEffect_ui_count = new Dictionary<aMbActorControllerCommonBattle, int>();
        private Dictionary<aMbActorControllerCommonBattle, string> m_playStatusEffect_particle = new Dictionary<aMbActorControllerCommonBattle, string>();

        public cBattleEffectBuffer(cPrefabControllerBattleUIMain uimain)
        {
            m_UIMain = uimain;
        }

        /// <summary>
        /// True from the start of playEffect until its pass loop ends.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                return m_isPlaying;
            }
        }
        /// <summary>
        /// Setting this to true before a pass ends causes another pass; each pass resets it to
        /// false when it begins.
        /// </summary>
        public bool isWaitPlaying
        {
            set
            {
                m_isWaitPlaying = value;
            }
        }
        public eMode Mode
        {
            get {
                return m_Mode;
            }
            set {
                m_Mode = value;
            }
        }
        eMode m_Mode = eMode.Full;

        /// <summary>
        /// Appends the request to the group for key, creating the group with the next order number.
        /// Miss requests store damage 0 whatever value is passed. All requests under one key play
        /// together in a single damage step.
        /// </summary>
        public void requestDamage(string key, aMbActorControllerCommonBattle actor, eDamageType type, int damage, int level, int count = 0)
        {

            if (!m_BufferDamage.ContainsKey(key))
            {
                m_BufferDamage[key] = new cOrderList(m_BufferDamage.Count);
            }
            cOrderList orderlist = m_BufferDamage[key];

            orderlist.Add(new cDamageRequest(actor, type, ((type != eDamageType.Miss) ? damage : 0), level, count));
        }

        /// <summary>
        /// Only the first request per key is kept; later requests for the same key are ignored. A
        /// non-empty key_cutin is first checked with isPlayedCutIn, and the request is dropped when
        /// that returns true. Otherwise key_cutin is recorded before the buffer check.
        /// </summary>
        public void requestSamuraiSkillCutin(string key, cSamurai samurai, eSamuraiSkill skill, eCutinType type = eCutinType.Solo, string key_cutin = "")
        {
            if(key_cutin != string.Empty)
            {
                if (isPlayedCutIn(key_cutin)) { return; }

                addBufferPlayedCutIn(key_cutin);
            }

            if (m_BufferSamuraiSkill.ContainsKey(key))
            {
                return;
            }

            m_BufferSamuraiSkill[key] = new cSamuraiSkillCutinRequest(samurai, skill, type);
        }

        /// <summary>
        /// Same rules as requestSamuraiSkillCutin, applied to the enemy cut-in buffer.
        /// </summary>
        public void requestEnemySkillCutin(string key, cEnemy enemy, eEnemySkill skill, eCutinType type = eCutinType.Solo, string key_cutin = "")
        {
            if (key_cutin != string.Empty)
            {
                if (isPlayedCutIn(key_cutin)) { return; }

                addBufferPlayedCutIn(key_cutin);
            }

            if (m_BufferEnemySkill.ContainsKey(key))
            {
                return;
            }

            m_BufferEnemySkill[key] = new cEnemySkillCutinRequest(enemy, skill, type);
        }

        /// <summary>
        /// A null actor is logged and dropped. The first request for a key creates its list and
        /// logs the status Name and ID, so status must be non-null when it opens a new key. Later
        /// requests for that key are appended in call order.
        /// </summary>
        public void requestStatus(string key, aMbActorControllerCommonBattle actor, cBattleStatus status, eKind kind, int level, bool isenemy, string quename = "")
        {
            if (actor == null)
            {
                Debug.LogWarning(eTTY.Battle, "cBattleEffectBuffer : actor is null");
                return;
            }

            if (!m_BufferStatus.ContainsKey(key))
            {
                m_BufferStatus[key] = new ArrayList();
                Debug.Log(eTTY.Battle, (string.Format("request effect({2}):{0} ID={1}", status.Name, status.ID, key)));
            }
            ArrayList list = (ArrayList)m_BufferStatus[key];
            if (list != null)
            {
                list.Add(new cStatusRequest(actor, status, kind, level, isenemy, quename));
            }
        }

        /// <summary>
        /// Full mode, and any other mode, uses the samurai's slot in the player's main deck as both
        /// the cut-in ID and the parent. Simple mode takes the next rotating anchor slot instead:
        /// with a maximum of 3, successive cut-ins use 0, 1, 2, 0. The method starts the UI cut-in
        /// coroutine and then polls once per frame.
        /// </summary>
        private IEnumerator playSkillCutinSolo(cSamuraiSkillCutinRequest cutin)
        {
            cSamurai samurai = cutin.m_Samurai;

            int samurai_id;
            Transform parentTransform;

            switch (m_Mode)
            {
                case eMode.Full:
                    {
                        // カットイン再生
                        samurai_id = searchSamuraiTeamOrderNumber(samurai);
                        Transform orderTransform = m_UIMain.GetSamuraiTeamOrder(samurai_id).Object.transform;
                        parentTransform = orderTransform;
                    }
                    break;
                case eMode.Simple:
                    {
                        // カットイン再生
                        samurai_id = m_IndexCutInSamuraiSimple;
                        m_IndexCutInSamuraiSimple = (m_IndexCutInSamuraiSimple + 1) % cBattleUIUtility.SkillCutInSamuraiSimpleMax;
                        Transform anchorTransform = m_UIMain.GetSamuraiAnchorSimple(samurai_id).transform;
                        parentTransform = anchorTransform; ;
                    }
                    break;
                default:
                    {
                        samurai_id = searchSamuraiTeamOrderNumber(samurai);
                        Transform orderTransform = m_UIMain.GetSamuraiTeamOrder(samurai_id).Object.transform;
                        parentTransform = orderTransform;
                    }
                    break;
            }

            cSamuraiSkillData skilldata = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(cutin.m_Skill);

            // カットインのロード、再生を行う
            cGameManager.StartCoroutine(m_UIMain.SamuraiCutIn(samurai_id, samurai, skilldata, parentTransform));

            //カットインの再生終了を待ちます
            while (true)
            {
                yield return null;

                // Checked only after a frame has passed. The wait ends as soon as this reports
                // true for the slot, not when the UI coroutine itself finishes.
                if (m_UIMain.isShowCutIn4(samurai_id))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Looks the samurai up first in the player's PvP deck and then in the rival's. A hit in
        /// the rival deck marks the cut-in as enemy, and a samurai in neither deck ends without
        /// playing. In Simple mode the deck slot is replaced by the next rotating slot from the
        /// enemy or samurai counter.
        /// </summary>
        private IEnumerator playSkillCutinPvp(cSamuraiSkillCutinRequest cutin)
        {
            cSamurai samurai = cutin.m_Samurai;

            bool isEnemy = false;
            int samurai_id = searchSamuraiTeamOrderNumberPvpPlayer(samurai);
            if (samurai_id < 0)
            {
                samurai_id = searchSamuraiTeamOrderNumberPvpRival(samurai);
                isEnemy = true;
            }

            if (samurai_id < 0)
            {
                yield break;
            }

            cSamuraiSkillData skilldata = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(cutin.m_Skill);

            bool isSimple;

            switch (m_Mode)
            {
                case eMode.Full:
                    {
                        isSimple = false;
                    }
                    break;
                case eMode.Simple:
                    {
                        if (isEnemy)
                        {
                            samurai_id = m_IndexCutInEnemy;
                            m_IndexCutInEnemy = (m_IndexCutInEnemy + 1) % cBattleUIUtility.SkillCutInEnemyMax;
                        }
                        else
                        {
                            samurai_id = m_IndexCutInSamuraiSimple;
                            m_IndexCutInSamuraiSimple = (m_IndexCutInSamuraiSimple + 1) % cBattleUIUtility.SkillCutInSamuraiSimpleMax;
                        }
                        isSimple = true;
                    }
                    break;
                default:
                    {
                        isSimple = false;
                    }
                    break;
            }

            // カットイン再生
            cGameManager.StartCoroutine(m_UIMain.SamuraiSkillCutInPvp(samurai_id, skilldata, isEnemy, samurai.Element, isSimple));
            while (true)
            {
                yield return null;

                // Polled once per frame after starting the PvP cut-in; the caller resumes as soon
                // as this returns true.
                if (m_UIMain.isPlayingSamuraiSkillCutInPvp())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 単独エネミーカットイン
        /// </summary>
        /// <param name="cutin"></param>
        /// <returns></returns>
        private IEnumerator playSkillCutinSolo(cEnemySkillCutinRequest cutin)
        {
            // Plays on the current rotating enemy slot and then advances it modulo
            // SkillCutInEnemyMax. It yields one frame without waiting for the cut-in to finish.
            Debug.Log(eTTY.Battle, string.Format("playSkillCutinSolo {0} on {1}", cutin.m_Skill, m_IndexCutInEnemy));
            
            m_UIMain.playSkillCutInEnemy(m_IndexCutInEnemy,cutin.m_Skill,cutin.m_Enemy);
            m_IndexCutInEnemy = (m_IndexCutInEnemy + 1) % cBattleUIUtility.SkillCutInEnemyMax;
            
			yield return null;
        }
		
		    private IEnumerator playSkillCutin(cSamuraiSkillCutinRequest cutin)
        {
            // Unknown cut-in types fall through to the Solo path.
            switch (cutin.m_CutinType)
            {
                default:
                case eCutinType.Solo:
                    yield return cGameManager.StartCoroutine(playSkillCutinSolo(cutin));
                    break;
                case eCutinType.Pvp:
                    yield return cGameManager.StartCoroutine(playSkillCutinPvp(cutin));
                    break;
            }
        }

        private IEnumerator playSkillCutin(cEnemySkillCutinRequest cutin)
        {
            // Only Solo requests play anything; a Pvp enemy request finishes at once.
            switch (cutin.m_CutinType)
            {
                default:
                case eCutinType.Solo:
                    yield return cGameManager.StartCoroutine(playSkillCutinSolo(cutin));
                    break;
                case eCutinType.Pvp:
                    break;
            }
        }

        public IEnumerator playEffect()
        {
            // A call made while playback runs only sets m_isWaitPlaying and returns, so a single
            // coroutine does all the playing.
            if (m_isPlaying)
            {
                Debug.LogInfo("cancel playEffect");
                m_isWaitPlaying = true;

                yield break;
            }

            m_isPlaying = true;

            do
            {
                // Each pass detaches the four buffers and installs empty ones. Requests made
                // during the yields below therefore land in the next pass instead of altering the
                // collections being enumerated.
                m_isWaitPlaying = false;

                Dictionary<string, cOrderList> BufferDamage = m_BufferDamage;
                Hashtable BufferStatus = m_BufferStatus;
                Hashtable BufferSamuraiSkill = m_BufferSamuraiSkill;
                Hashtable BufferEnemySkill = m_BufferEnemySkill;

                m_BufferDamage = new Dictionary<string, cOrderList>();
                m_BufferStatus = new Hashtable();
                m_BufferSamuraiSkill = new Hashtable();
                m_BufferEnemySkill = new Hashtable();

                // ダメージ演出
                bool displayed_damage = false;

                {
                    cOrderList[] SortedDamageValues = new cOrderList[BufferDamage.Count];
                    BufferDamage.Values.CopyTo(SortedDamageValues, 0);
                    // Sorting by order plays damage groups in the order their keys were first
                    // requested, with WAIT_TIME between groups.
                    System.Array.Sort(SortedDamageValues);

                    foreach (var list_wrap in SortedDamageValues)
                    {
                        if (list_wrap == null)
                        {
                            continue;
                        }
                        if (list_wrap.list == null)
                        {
                            continue;
                        }

                        playDamageEffect(list_wrap.list);
                        // Emptied here because the detached dictionary is cleared only at the end
                        // of the pass.
                        list_wrap.Clear();
                        displayed_damage = true;

                        yield return new WaitForSeconds(WAIT_TIME);
                    }
                }

                // カットイン処理
                m_IndexCutInSamuraiSimple = 0;
                // Both rotating indices restart at 0 every pass, so Simple cut-ins in a pass fill
                // slots starting from the first.
                m_IndexCutInEnemy = 0;

                foreach (object key in BufferSamuraiSkill.Keys)
                {
                    // 後でステータスでカットインを出す場合は、カットインを出さない
                    if (BufferStatus.ContainsKey(key))
                    {
                        // Skipped here and played instead right before that key's status effects.
                        continue;
                    }

                    cSamuraiSkillCutinRequest cutin = BufferSamuraiSkill[key] as cSamuraiSkillCutinRequest;

                    if (cutin == null)
                    {
                        continue;
                    }

                    // Waits for the mode-specific play routine and then WAIT_TIME before the next
                    // cut-in.
                    yield return cGameManager.StartCoroutine(playSkillCutin(cutin));

                    yield return new WaitForSeconds(WAIT_TIME);
                }

                foreach (object key in BufferEnemySkill.Keys)
                {
                    // 後でステータスでカットインを出す場合は、カットインを出さない
                    if (BufferStatus.ContainsKey(key))
                    {
                        continue;
                    }

                    cEnemySkillCutinRequest cutin = BufferEnemySkill[key] as cEnemySkillCutinRequest;

                    if (cutin == null)
                    {
                        continue;
                    }

                    yield return cGameManager.StartCoroutine(playSkillCutin(cutin));

                    yield return new WaitForSeconds(WAIT_TIME);
                }

                // Inserted only when this pass both showed damage and has status keys.
                if (displayed_damage && BufferStatus.Keys.Count > 0)
                {
                    yield return new WaitForSeconds(DAMAGE_WAIT_TIME);
                }

                // カットインの終了を待つ
                switch (m_Mode)
                {
                    case eMode.Full:
                        {
                            // In Full mode, the status phase starts only after samurai cut-ins
                            // still on screen have finished.
                            yield return cGameManager.StartCoroutine(m_UIMain.WaitFinishSamuraiCutIn());
                        }
                        break;
                }

                // Carries the duration returned by the last playStatusEffect call across status
                // keys, so each round waits for the one before it. It starts at 0, so the first
                // round plays without delay.
                float wait = 0.0f;

                foreach (object key in BufferStatus.Keys)
                {
                    ArrayList list = (ArrayList)BufferStatus[key];

                    if (list == null)
                    {
                        continue;
                    }

                    // Cut-ins that were held back because their key has status requests play here,
                    // just before that key's status effects.
                    if (BufferSamuraiSkill.ContainsKey(key))
                    {
                        cSamuraiSkillCutinRequest cutin = (cSamuraiSkillCutinRequest)BufferSamuraiSkill[key];
                        yield return cGameManager.StartCoroutine(playSkillCutin(cutin));
                    }
                    if (BufferEnemySkill.ContainsKey(key))
                    {
                        cEnemySkillCutinRequest cutin = (cEnemySkillCutinRequest)BufferEnemySkill[key];
                        yield return cGameManager.StartCoroutine(playSkillCutin(cutin));
                    }

                    // 同キャラに演出がかぶる演出は別演出に移動する
                    ArrayList copylist = m_playEffect_copyList;
                    ArrayList postponeList = m_playEffect_postponeList;

                    // Both lists are cleared before each key so no request from the previous key
                    // is replayed.
                    copylist.Clear();
                    postponeList.Clear();

                    foreach (object it in list)
                    {
                        copylist.Add(it);
                    }

                    // Each round plays what it can and returns the requests whose particle clashes
                    // with a different one already chosen for the same actor. For example, an
                    // actor with particles A, B, A gets both A requests in the first round and B
                    // in the second. The first valid request is never postponed, so the rounds
                    // end.
                    do
                    {
                        if (wait > 0)
                        {
                            yield return new WaitForSeconds(wait);
                        }

                        wait = playStatusEffect(copylist, postponeList);

                        // A copy is needed because playStatusEffect clears postponeList before
                        // reading its input. Passing postponeList itself would leave nothing to
                        // play.
                        copylist = new ArrayList(postponeList);

                    } while (copylist.Count > 0);

                    list.Clear();
                }
                // カットインの終了を待つ
                switch (m_Mode)
                {
                    case eMode.Full:
                        {
                            // Waits again in Full mode, since status keys may have started cut-ins
                            // of their own.
                            yield return cGameManager.StartCoroutine(m_UIMain.WaitFinishSamuraiCutIn());
                        }
                        break;
                }

                // Empties the detached buffers once their content has played.
                BufferDamage.Clear();
                BufferStatus.Clear();
                BufferSamuraiSkill.Clear();
            } while (m_isWaitPlaying);

            // Reached once a pass completes with no playEffect call arriving during it.
            m_isPlaying = false;
            m_isWaitPlaying = false;
        }
        /// <summary>
        /// ダメージ演出
        /// </summary>
        private void playDamageEffect(ArrayList list)
        {
            // リクエストをたどって処理
            foreach (object obj in list)
            {
                // Each request first plays a per-type actor effect: Absorption, Reflex and CureCP
                // each have their own, Cure plays a level-numbered heal effect, and Total and all
                // other types play none. Every request then gets a damage pop-up.
                cDamageRequest request = (cDamageRequest)obj;
                if (request == null)
                {
                    continue;
                }

                // エフェクト再生
                switch (request.m_DamageType)
                {
                    case eDamageType.Absorption:
                        {
                            request.m_Actor.DisplayAbsorptionEffect();
                        }
                        break;

                    case eDamageType.Reflex:
                        {
                            request.m_Actor.DisplayReflexEffect();
                        }
                        break;
                    case eDamageType.Total:
                        break;
                    case eDamageType.CureCP:
                        {
                            request.m_Actor.DisplayHealCPEffect();
                        }
                        break;
                    default:
                        {
                            if(request.m_DamageType != eDamageType.Cure)
                            {
                                break;
                            }

                            // The level is formatted as two digits, so level 3 gives HealLv03.
                            String effectName = String.Format("HealLv{0:00}", request.m_Level);
                            request.m_Actor.DisplayOneShotEffect(effectName, null, String.Empty);
                        }
                        break;
                }
                // ダメージポップアップ処理
                {
                    GameObject parent = null;

                    // When the actor's object no longer tests true, the pop-up anchors to the
                    // parent captured when the request was made.
                    if (request.m_Actor.Object)
                    {
                        // 基本的にはキャラ中心をたどって表示
                        parent = cUtility.SearchObjectFromName(CenterNodeName, request.m_Actor.Object);
                    }else
                    {
                        parent = request.m_Parent;
                    }

                    // For Miss requests the damage shown is the 0 stored by requestDamage.
                    m_UIMain.Damage(parent, request.m_DamageType, request.m_Damage, request.m_AttackSeriesCount);
                }
            }
        }

        /// <summary>
        /// 状態表示処理
        /// </summary>
        /// <remarks>再生秒数を返す</remarks>
        /// <param name="list"></param>
        /// <param name="postponeList"></param>
        /// <returns></returns>
        private float playStatusEffect(ArrayList list, ArrayList postponeList)
        {
            // Plays one round of status requests and returns how long the caller should wait
            // before the next. The wait is WAIT_TIME plus UI_WAIT_TIME for each extra UI effect on
            // the busiest actor, or 0 when nothing played. For example, one actor with three UI
            // effects gets counts 0, 1, 2, so 0.5 + 2 × 0.25 = 1.0 s.
            bool is_play = false;
            Dictionary<aMbActorControllerCommonBattle, int> ui_count = m_playStatusEffect_ui_count;
            Dictionary<aMbActorControllerCommonBattle, string> particle = m_playStatusEffect_particle;

            postponeList.Clear();
            ui_count.Clear();
            particle.Clear();

            // Returns before reading the list, so postponeList stays empty, the caller's round
            // loop ends, and nothing is shown or voiced.
            if (m_Mode == eMode.Simple)
            {
                return WAIT_TIME_SIMPLE;
            }

            // リクエストをたどって処理
            foreach (object obj in list)
            {
                cStatusRequest request = (cStatusRequest)obj;
                if (request == null)
                {
                    continue;
                }

                // Dead actors are skipped. m_Actor is never null here because requestStatus drops
                // null actors.
                if (request.m_Actor.IsDead)
                {
                    continue;
                }

                if (request.m_Status == null)
                {
                    continue;
                }

                // The first accepted request for an actor fixes that actor's particle for this
                // round.
                string particle_name = request.Particle;
                if (particle.ContainsKey(request.m_Actor))
                {
                    if (particle[request.m_Actor] != particle_name)
                    {
                        // 同キャラに演出がかぶる演出は別演出に移動する
                        postponeList.Add(request);
                        continue;
                    }
                }
                particle[request.m_Actor] = particle_name;

                // Only the first accepted request per actor plays the particle. Later requests
                // with the same particle only raise the count used to stagger UI effects.
                if (!ui_count.ContainsKey(request.m_Actor))
                {
                    ui_count[request.m_Actor] = 0;
                    if (particle_name != null && particle_name != string.Empty)
                    {
                        request.m_Actor.DisplayOneShotEffect(particle_name, null, String.Empty);
                        is_play = true;
                    }
                }
                else
                {
                    ui_count[request.m_Actor]++;
                }

                string ui_effect = request.UI;
                if (ui_effect != null && ui_effect != string.Empty)
                {
                    GameObject parent = cUtility.SearchObjectFromName(CenterNodeName, request.m_Actor.Object);
                    // Staggers this actor's UI effects: count 0 starts at once, count 1 after 0.25
                    // s, and so on.
                    float wait_time = ui_count[request.m_Actor] * UI_WAIT_TIME;
                    int count = ui_count[request.m_Actor];

                    m_UIMain.BattleEffect(parent, request.m_Status, ui_effect, false, wait_time, count);
                    is_play = true;
                }

                // 音声
                string sheet_name = request.m_Actor.Settings.VoiceSoundQueSheetName;
                if (sheet_name != null && sheet_name != string.Empty)
                {
                    string que_name = request.m_QueName;

                    if (que_name != null && que_name != string.Empty)
                    {
                        cSoundManager.GetInstance().PlayVoice(sheet_name, que_name, false, String.Empty, String.Empty);
                        is_play = true;
                    }
                }
            }

            int max_count = 0;

            foreach (int count in ui_count.Values)
            {
                if (max_count < count)
                {
                    max_count = count;
                }
            }

            float max_ui_time = max_count * UI_WAIT_TIME;

            // A round that only skipped or postponed requests returns 0, so the next round starts
            // without delay.
            return (is_play ? (WAIT_TIME + max_ui_time) : 0.0f);
        }



        /// <summary>
        /// Returns the samurai's slot index in the player's main deck, compared with ==, or -1 when
        /// the samurai is not there.
        /// </summary>
        public int searchSamuraiTeamOrderNumber(cSamurai samurai)
        {
            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                if (samurai == cGameManager.GetInstance().ParamManager.Player.Deck.getSamurai(i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when the current scene controller is not cSceneControllerBattleMain or when
        /// the samurai is not in the player's PvP deck.
        /// </summary>
        public int searchSamuraiTeamOrderNumberPvpPlayer(cSamurai samurai)
        {
            cSceneControllerBattleMain controller = cGameManager.GetInstance().SceneManager.CurrentSceneController as cSceneControllerBattleMain;

            if (controller == null)
            {
                return -1;
            }

            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
            {
                if (samurai == controller.PvpMain.PlayerDeck.getSamurai(i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search as the player version, run against the rival's PvP deck.
        /// </summary>
        public int searchSamuraiTeamOrderNumberPvpRival(cSamurai samurai)
        {
            cSceneControllerBattleMain controller = cGameManager.GetInstance().SceneManager.CurrentSceneController as cSceneControllerBattleMain;

            if (controller == null)
            {
                return -1;
            }

            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
            {
                if (samurai == controller.PvpMain.RivalDeck.getSamurai(i))
                {
                    return i;
                }
            }
            return -1;
        }

        #region EffectPointCutinの制限
        /// <summary>
        /// Keys recorded by addBufferPlayedCutIn; duplicates are ignored, and the set is emptied
        /// only by clearBufferPlayedCutIn.
        /// </summary>
        HashSet<string> m_BufferPlayedCutIn = new HashSet<string>();

        /// <summary>
        /// バッファをクリアする
        /// </summary>
        public void clearBufferPlayedCutIn()
        {
            m_BufferPlayedCutIn.Clear();
        }
        /// <summary>
        /// 再生した演出のキーをためておく
        /// </summary>
        /// <param name="key"></param>
        public void addBufferPlayedCutIn(string key)
        {
            m_BufferPlayedCutIn.Add(key);
        }

        public bool isPlayedCutIn(string key)
        {
            return true;
        }
        #endregion
    }
}
