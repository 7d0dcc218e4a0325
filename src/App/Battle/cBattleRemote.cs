/*
 * Carries battle commands from a multiplayer controller to the battle scene. cBattleRemote reads
 * the queue owned by the cMultiplayBattleController singleton and returns one cCommand per
 * DequeueCommand call. Each cCommand is built by a static create method that sets the eCommand
 * kind and packs its arguments into shared generic slots (m_Int to m_Int6, m_Float) or into a
 * nested info object, so a reader must know which slots each kind fills. Nested classes describe
 * players, enemies, the battle setup and per-action feedback.
 */
using System.Collections.Generic;
using Samurai.Network;
using Samurai.App.Field;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    public class cBattleRemote
    {
        #region Enum
        public enum eCommand
        {
            None = 0,		// なにも

            SetupBattle,	// 戦闘開始
            PlayKunoichiAttack,	// くノ一が攻撃する
            PlaySamuraiCommand,	// 侍がコマンドをする
            PlayEnemyCommand,	// 敵がコマンドをする
            AddKunoichi,	// くノ一を増やす
            DeleteKunoichi,	// くノ一を減らす
            ChangeTarget,	// 敵を切り替える
            ShowContinue,	// コンティニューボタンを表示
            ExitBattle,		// 戦闘終了
            Idle,			// 何もせず待機

            SyncBattle,		// 正規の(src/Battle/~で得られる)BattleCalcの戦闘状態を強制的に再現する
        }
        #endregion

        #region Method
        public cBattleRemote()
        {

        }

        /// <summary>
        /// Looked up from the controller singleton on every access and null while no controller
        /// exists. The returned queue is the controller's own object, so dequeuing here removes the
        /// command from the controller's queue.
        /// </summary>
        public Queue<cCommand> CommandQueue
        {
            get
            {
                cMultiplayBattleController ctrl = cMultiplayBattleController.GetInstance();
                if (ctrl != null)
                {
                    return ctrl.CommandQueue;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null both when there is no controller and when the queue is empty, so callers
        /// cannot tell the two cases apart. Each check reads the property again, calling
        /// GetInstance each time.
        /// </summary>
        public cCommand DequeueCommand()
        {
            if (CommandQueue == null)
            {
                return null;
            }
            else if (CommandQueue.Count > 0)
            {
                return CommandQueue.Dequeue();
            }
            else
            {
                return null;
            }
        }
        #endregion

        public class cCommand
        {
            #region Constant
            /// <summary>
            /// Single-bit values that can be OR'd into one mask, e.g. ENEMY1 | ENEMY3 = 0x5.
            /// </summary>
            public const uint ENEMY1 = 0x1u;
            public const uint ENEMY2 = 0x2u;
            public const uint ENEMY3 = 0x4u;
            #endregion

            #region Member
            // コマンド
            public eCommand m_Command;

            // 汎用
            public int m_Int;
            /// <summary>
            /// The meaning of the generic slots depends on m_Command. m_Int holds the action,
            /// battle result or target index. m_Int2 holds the owner or user ID. m_Int3 holds the
            /// target. m_Int4 to m_Int6 hold the samurai, weapon and skill as ints.
            /// </summary>
            public int m_Int2;
            public int m_Int3;
            public int m_Int4;
            public int m_Int5;
            public int m_Int6;
            /// <summary>
            /// Holds the wait time in seconds, set only by createIdle.
            /// </summary>
            public float m_Float;
            public string m_String = string.Empty;

            // バトル終了
            public cRewardList m_RewardList;

            //敵フラグ
            public List<int> m_IntList;

            public cPlayerInfo m_PlayerInfo;
            public cSetupInfo m_SetupInfo;
            public cFeedback m_Feedback;
            #endregion

            #region Method
            public cCommand()
            {

            }
            #region CreateBattleCommand
            public static cCommand createSetupBattle(cSetupInfo setup)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.SetupBattle;
                cmd.m_SetupInfo = setup;
                return cmd;
            }
            #endregion
            /// <summary>
            /// Same payload as createSetupBattle, and both keep the caller's cSetupInfo reference.
            /// Only m_Command differs.
            /// </summary>
            public static cCommand createSyncBattle(cSetupInfo setup)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.SyncBattle;
                cmd.m_SetupInfo = setup;
                return cmd;
            }
            /// <summary>
            /// The owner goes in m_Int2 and the target in m_Int3, the same slots the samurai and
            /// enemy commands use.
            /// </summary>
            public static cCommand createPlayKunoichiAttack(
                int owner,
                int target,
                cFeedback feedback)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.PlayKunoichiAttack;
                cmd.m_Int2 = owner;
                cmd.m_Int3 = target;
                cmd.m_Feedback = feedback;
                return cmd;
            }

            /// <summary>
            /// Enums are stored as ints and must be cast back on read. For example, m_Int4 is cast
            /// back to eSamurai, and m_Int holds the eCommandAction.
            /// </summary>
            public static cCommand createPlaySamuraiCommand(
                eCommandAction command,
                int owner,
                int target,
                eSamurai samurai,
                eWeapon weapon,
                eSamuraiSkill skill,
                cFeedback feedback)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.PlaySamuraiCommand;
                cmd.m_Int = (int)command;
                cmd.m_Int2 = owner;
                cmd.m_Int3 = target;
                cmd.m_Int4 = (int)samurai;
                cmd.m_Int5 = (int)weapon;
                cmd.m_Int6 = (int)skill;
                cmd.m_Feedback = feedback;
                return cmd;
            }
            public static cCommand createPlayEnemyCommand(
                eEnemyAction command,
                int owner,
                int target,
                cFeedback feedback)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.PlayEnemyCommand;
                cmd.m_Int = (int)command;
                cmd.m_Int2 = owner;
                cmd.m_Int3 = target;
                cmd.m_Feedback = feedback;
                return cmd;
            }

            /// <summary>
            /// Builds a cPlayerInfo through its parameterless constructor and direct field writes.
            /// Unlike the seven-argument cPlayerInfo constructor, this path does not replace an
            /// unpublished kunoichi with No001.
            /// </summary>
            public static cCommand createAddKunoichi(
                eKunoichi kunoichi,
                int user_id,
                string name,
                int hp,
                int hpmax,
                int tp,
                System.Collections.ArrayList battle_status)
            {
                cPlayerInfo info = new cPlayerInfo();
                info.m_KunoichiID = kunoichi;
                info.m_UserID = user_id;
                info.m_Name = name;
                info.m_HP = hp;
                info.m_HPMax = hpmax;
                info.m_TotalPower = tp;
                info.m_BattleStatus = battle_status;
                return createAddKunoichi(info);
            }

            public static cCommand createAddKunoichi(cPlayerInfo info)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.AddKunoichi;
                cmd.m_PlayerInfo = info;
                return cmd;
            }

            /// <summary>
            /// The user ID goes in m_Int2, the slot that holds the owner in other commands, and
            /// m_Int stays 0.
            /// </summary>
            public static cCommand createDeleteKunoichi(int user_id)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.DeleteKunoichi;
                cmd.m_Int2 = user_id;
                return cmd;
            }

            /// <summary>
            /// Unlike the play commands, the target index goes in m_Int rather than m_Int3.
            /// </summary>
            public static cCommand createChangeTarget(int target)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.ChangeTarget;
                cmd.m_Int = target;
                return cmd;
            }

            public static cCommand createShowContinue()
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.ShowContinue;
                return cmd;
            }

            /// <summary>
            /// The battle result is stored as an int in m_Int, and the reward list reference is
            /// kept as given.
            /// </summary>
            public static cCommand createExitBattle(eBattleResult result, cRewardList reward)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.ExitBattle;
                cmd.m_Int = (int)result;
                cmd.m_RewardList = reward;
                return cmd;
            }

            public static cCommand createIdle(float sec)
            {
                cCommand cmd = new cCommand();
                cmd.m_Command = eCommand.Idle;
                cmd.m_Float = sec;
                return cmd;
            }
            #endregion

            #region SubClass
            public class cPlayerInfo
            {
                public eKunoichi m_KunoichiID;
                public int m_UserID;
                public string m_Name;
                public int m_HP;
                public int m_HPMax;
                public int m_TotalPower;
                /// <summary>
                /// Starts as an empty list. The seven-argument constructor replaces it with the
                /// caller's list, null included.
                /// </summary>
                public System.Collections.ArrayList m_BattleStatus = new System.Collections.ArrayList();

                public cPlayerInfo()
                {

                }

                /// <summary>
                /// Reads the game manager's parameter data, so cGameManager and its ParamManager
                /// must already exist. A kunoichi with no data, or one that is not published, falls
                /// back to No001 before it is stored.
                /// </summary>
                public cPlayerInfo(eKunoichi kunoichi, int user, string name, int hp, int maxhp, int tp, System.Collections.ArrayList battle_status)
                {
                    cGameManager manager = cGameManager.GetInstance();

                    cKunoichiData data = manager.ParamManager.getKunoichiData(kunoichi);
                    if ((data == null) || (!data.IsPublished))
                    {
                        kunoichi = eKunoichi.No001;
                    }

                    m_KunoichiID = kunoichi;
                    m_UserID = user;
                    m_Name = name;
                    m_HP = hp;
                    m_HPMax = maxhp;
                    m_TotalPower = tp;
                    m_BattleStatus = battle_status;
                }
            }

            public class cEnemyInfo
            {
                public int m_point;
                public int m_Hp;
                public bool m_isDown;
                /// <summary>
                /// Replaced by battle_status in the constructor, so it ends up holding whatever the
                /// caller passed.
                /// </summary>
                public System.Collections.ArrayList m_BattleStatus = new System.Collections.ArrayList();

                public cEnemyInfo(int point, int hp, bool isDown, System.Collections.ArrayList battle_status)
                {
                    m_point = point;
                    m_Hp = hp;
                    m_isDown = isDown;
                    m_BattleStatus = battle_status;
                }
            }

            public class cSetupInfo
            {
                public uint m_ExistEnemy;
                public cPlayerInfo[] m_Players;
                public cEnemyInfo[] m_Enemys;
            }

            public class cFeedback
            {
                public bool m_Counter;
                public bool[] m_Enable;
                public bool[] m_Hit;
                public bool[] m_ElementCritical;
                public bool[] m_Critical;
                public bool[] m_SupportHit;
                public int[] m_Damage;
                public int[] m_Target;
                public eSamurai[] m_SkillSamurai;
                public eSamuraiSkill[] m_SkillID;

                public int m_AfterHPExecutor = 0;
                public bool m_Poison = false;
                public System.Collections.ArrayList m_BattleStatus;
                public System.Collections.ArrayList m_ExecutorBattleStatus;

                /// <summary>
                /// Each per-slot array gets four entries, indexed 0 to 3. m_SupportHit is not
                /// allocated here and stays null until assigned.
                /// </summary>
                public cFeedback()
                {
                    m_Enable = new bool[] { false, false, false, false };
                    m_Hit = new bool[] { false, false, false, false };
                    m_ElementCritical = new bool[] { false, false, false, false };
                    m_Critical = new bool[] { false, false, false, false };
                    m_Damage = new int[] { 0, 0, 0, 0 };
                    m_Target = new int[] { 0, 0, 0, 0 };
                    // The enum arrays start with each enum's zero value in all four slots.
                    m_SkillSamurai = new eSamurai[4];
                    m_SkillID = new eSamuraiSkill[4];
                    m_BattleStatus = new System.Collections.ArrayList();
                    m_ExecutorBattleStatus = new System.Collections.ArrayList();
                }
            }
            #endregion
        }
    }
}
