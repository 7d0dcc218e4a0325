/*
 * Plain data records carried by the battle RPC. The client's Parse reads RewardList, Queue arrays,
 * PlayerLogin arrays and StartInfo from incoming packets, and its send methods write AuthRequest
 * and ActionInfo into outgoing ones. Records nest: StartInfo holds PlayerLogin, StartCondition and
 * FieldEnemyUnit values, and Queue holds ActionCondition and ExecutorCondition. Every condition
 * type and PlayerLogin carries a MultiplayBattleStatus array. Each class has only public fields
 * plus a ToString override that renders every field as a label followed by its value in
 * parentheses, for logging.
 */
using System.Text;
using System.Linq;

namespace Battle.BattleRpc
{
    /// <summary>
    /// Payload of the MultiplayFieldEncount call.
    /// </summary>
    public class MultiplayBattleAuthRequest
    {
        public int Id;
        public int hp;
        public int battleId;
        public string json;
        public ReauthStatus reauthStatus;

        /// <summary>
        /// With Id 5 and hp 120, the output begins "MultiplayBattleAuthRequest:  Id(5) hp(120)".
        /// The double space comes from the prefix's trailing space plus each label's leading one. A
        /// null json renders as empty parentheses.
        /// </summary>
        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleAuthRequest: ");
            b.Append(" Id(");
            b.Append(Id);
            b.Append(")");
            b.Append(" hp(");
            b.Append(hp);
            b.Append(")");
            b.Append(" battleId(");
            b.Append(battleId);
            b.Append(")");
            b.Append(" json(");
            b.Append(json ?? string.Empty);
            b.Append(")");
            b.Append(" reauthStatus(");
            // The enum goes through Append(object), so it prints the member name, or the number if
            // the value is not a defined member.
            b.Append(reauthStatus);
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Every field is a byte, so each value is limited to 0–255.
    /// </summary>
    public class MultiplayFieldEnemyUnit
    {
        public byte Id;
        public byte EnemyPartyId;
        public byte Disappear;
        public byte Direction;
        public byte X;
        public byte Y;
        public byte Encount;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayFieldEnemyUnit: ");
            b.Append(" Id(");
            b.Append(Id);
            b.Append(")");
            b.Append(" EnemyPartyId(");
            b.Append(EnemyPartyId);
            b.Append(")");
            b.Append(" Disappear(");
            b.Append(Disappear);
            b.Append(")");
            b.Append(" Direction(");
            b.Append(Direction);
            b.Append(")");
            b.Append(" X(");
            b.Append(X);
            b.Append(")");
            b.Append(" Y(");
            b.Append(Y);
            b.Append(")");
            b.Append(" Encount(");
            b.Append(Encount);
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Payload of the exit-battle push that Parse passes to OnMultiplayBattleExitBattle.
    /// </summary>
    public class MultiplayBattleRewardList
    {
        public byte[] reward;
        public int addSamuraiExp;
        public int hp;
        public string json;
        public string sign;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleRewardList: ");
            b.Append(" reward(");
            // A null array prints "[0]" while an empty one prints "[]", so the two cases stay
            // distinguishable in logs.
            if (reward != null)
            {
                b.Append("[");
                foreach (var x in reward)
                {
                    // AppendLine puts each byte, in decimal, on its own line. For example, reward
                    // {1, 2} gives "[1", newline, "2", newline, "]".
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            b.Append(" addSamuraiExp(");
            b.Append(addSamuraiExp);
            b.Append(")");
            b.Append(" hp(");
            b.Append(hp);
            b.Append(")");
            b.Append(" json(");
            b.Append(json ?? string.Empty);
            b.Append(")");
            b.Append(" sign(");
            b.Append(sign ?? string.Empty);
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// One entry of the array delivered to OnMultiplayBattleQueue. It nests per-target conditions
    /// and the executor's condition.
    /// </summary>
    public class MultiplayBattleQueue
    {
        public bool isPlayer;
        public bool isCounter;
        /// <summary>
        /// actionId and the three index fields are short, so each holds -32768 to 32767.
        /// </summary>
        public short actionId;
        public short samuraiIndex;
        public short weaponIndex;
        public short skillIndex;
        public int actorIndexInt;
        public long waitTime;
        public MultiplayBattleActionCondition[] Condition;
        public MultiplayBattleExecutorCondition ConditionExecutor;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleQueue: ");
            b.Append(" isPlayer(");
            b.Append(isPlayer);
            b.Append(")");
            b.Append(" isCounter(");
            b.Append(isCounter);
            b.Append(")");
            b.Append(" actionId(");
            b.Append(actionId);
            b.Append(")");
            b.Append(" samuraiIndex(");
            b.Append(samuraiIndex);
            b.Append(")");
            b.Append(" weaponIndex(");
            b.Append(weaponIndex);
            b.Append(")");
            b.Append(" skillIndex(");
            b.Append(skillIndex);
            b.Append(")");
            b.Append(" actorIndexInt(");
            b.Append(actorIndexInt);
            b.Append(")");
            b.Append(" waitTime(");
            b.Append(waitTime);
            b.Append(")");
            b.Append(" Condition(");
            if (Condition != null)
            {
                b.Append("[");
                foreach (var x in Condition)
                {
                    // ToString is called directly on each element, so every entry must be
                    // non-null. Each nested record ends with a line break.
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            b.Append(" ConditionExecutor(");
            // Append(object) calls the nested record's ToString. A null ConditionExecutor appends
            // nothing and leaves empty parentheses, unlike null arrays, which print "[0]".
            b.Append(ConditionExecutor);
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Per-target record inside a queue entry's Condition array.
    /// </summary>
    public class MultiplayBattleActionCondition
    {
        public int targetIndex;
        public int AfterHP;
        public ushort SkillSamurai;
        public ushort SkillID;
        public bool Hit;
        public bool SupportHit;
        public bool Critical;
        public bool ElementCritical;
        public MultiplayBattleStatus[] BattleStatus;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleActionCondition: ");
            b.Append(" targetIndex(");
            b.Append(targetIndex);
            b.Append(")");
            b.Append(" AfterHP(");
            b.Append(AfterHP);
            b.Append(")");
            b.Append(" SkillSamurai(");
            b.Append(SkillSamurai);
            b.Append(")");
            b.Append(" SkillID(");
            b.Append(SkillID);
            b.Append(")");
            b.Append(" Hit(");
            b.Append(Hit);
            b.Append(")");
            b.Append(" SupportHit(");
            b.Append(SupportHit);
            b.Append(")");
            b.Append(" Critical(");
            b.Append(Critical);
            b.Append(")");
            b.Append(" ElementCritical(");
            b.Append(ElementCritical);
            b.Append(")");
            b.Append(" BattleStatus(");
            if (BattleStatus != null)
            {
                b.Append("[");
                foreach (var x in BattleStatus)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Condition of the acting unit; there is one per queue entry.
    /// </summary>
    public class MultiplayBattleExecutorCondition
    {
        public bool Poison;
        public int AfterHP;
        public MultiplayBattleStatus[] BattleStatus;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleExecutorCondition: ");
            b.Append(" Poison(");
            b.Append(Poison);
            b.Append(")");
            b.Append(" AfterHP(");
            b.Append(AfterHP);
            b.Append(")");
            b.Append(" BattleStatus(");
            if (BattleStatus != null)
            {
                b.Append("[");
                foreach (var x in BattleStatus)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Per-unit state held in StartInfo's PlayerCondition and EnemyCondition arrays.
    /// </summary>
    public class MultiplayBattleStartCondition
    {
        public bool isDown;
        public byte point;
        public int HP;
        public MultiplayBattleStatus[] BattleStatus;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleStartCondition: ");
            b.Append(" isDown(");
            b.Append(isDown);
            b.Append(")");
            b.Append(" point(");
            b.Append(point);
            b.Append(")");
            b.Append(" HP(");
            b.Append(HP);
            b.Append(")");
            b.Append(" BattleStatus(");
            if (BattleStatus != null)
            {
                b.Append("[");
                foreach (var x in BattleStatus)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Arrives both in OnMultiplayBattleAssign's login array and in StartInfo.logins. Id here is a
    /// string, while PlayerIntId is an int.
    /// </summary>
    public class MultiplayBattlePlayerLogin
    {
        public string questToken;
        public short Kunoichi;
        public string Id;
        public int PlayerIntId;
        public int Hp;
        public int HpMax;
        public int TotalPower;
        public string Name;
        public MultiplayBattleStatus[] BattleStatus;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattlePlayerLogin: ");
            b.Append(" questToken(");
            // Each string field falls back to empty, so a null questToken, Id or Name shows as
            // "()".
            b.Append(questToken ?? string.Empty);
            b.Append(")");
            b.Append(" Kunoichi(");
            b.Append(Kunoichi);
            b.Append(")");
            b.Append(" Id(");
            b.Append(Id ?? string.Empty);
            b.Append(")");
            b.Append(" PlayerIntId(");
            b.Append(PlayerIntId);
            b.Append(")");
            b.Append(" Hp(");
            b.Append(Hp);
            b.Append(")");
            b.Append(" HpMax(");
            b.Append(HpMax);
            b.Append(")");
            b.Append(" TotalPower(");
            b.Append(TotalPower);
            b.Append(")");
            b.Append(" Name(");
            b.Append(Name ?? string.Empty);
            b.Append(")");
            b.Append(" BattleStatus(");
            if (BattleStatus != null)
            {
                b.Append("[");
                foreach (var x in BattleStatus)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Body of the start response passed to OnMultiplayBattleStartResponse. It combines the
    /// participants, both sides' conditions and a single field enemy.
    /// </summary>
    public class MultiplayBattleStartInfo
    {
        public int Id;
        public int PlayerIntId;
        public long nowTicks;
        public MultiplayBattlePlayerLogin[] logins;
        public MultiplayBattleStartCondition[] PlayerCondition;
        public MultiplayBattleStartCondition[] EnemyCondition;
        public MultiplayFieldEnemyUnit FieldEnemyUnit;
        public int BattleID;
        public bool reserveCommand;
        public bool encountError;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleStartInfo: ");
            b.Append(" Id(");
            b.Append(Id);
            b.Append(")");
            b.Append(" PlayerIntId(");
            b.Append(PlayerIntId);
            b.Append(")");
            b.Append(" nowTicks(");
            b.Append(nowTicks);
            b.Append(")");
            b.Append(" logins(");
            // Each of the three arrays is rendered independently, so any mix of null and filled
            // arrays prints without error, as long as the elements themselves are non-null.
            if (logins != null)
            {
                b.Append("[");
                foreach (var x in logins)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            b.Append(" PlayerCondition(");
            if (PlayerCondition != null)
            {
                b.Append("[");
                foreach (var x in PlayerCondition)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            b.Append(" EnemyCondition(");
            if (EnemyCondition != null)
            {
                b.Append("[");
                foreach (var x in EnemyCondition)
                {
                    b.AppendLine(x.ToString());
                }
                b.Append("]");
            }
            else
            {
                b.Append("[0]");
            }
            b.Append(")");
            b.Append(" FieldEnemyUnit(");
            // Append(object) embeds FieldEnemyUnit's full ToString output; a null value yields
            // "FieldEnemyUnit()".
            b.Append(FieldEnemyUnit);
            b.Append(")");
            b.Append(" BattleID(");
            b.Append(BattleID);
            b.Append(")");
            b.Append(" reserveCommand(");
            b.Append(reserveCommand);
            b.Append(")");
            b.Append(" encountError(");
            b.Append(encountError);
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// Written after the command and, in the Simple variants, after the target, in every
    /// ExecSamuraiCommand call. All three fields are ushort, so each ranges over 0–65535.
    /// </summary>
    public class MultiplayBattleActionInfo
    {
        public ushort samurai;
        public ushort weapon;
        public ushort skill;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleActionInfo: ");
            b.Append(" samurai(");
            b.Append(samurai);
            b.Append(")");
            b.Append(" weapon(");
            b.Append(weapon);
            b.Append(")");
            b.Append(" skill(");
            b.Append(skill);
            b.Append(")");
            return b.ToString();
        }
    }

    /// <summary>
    /// The smallest record, nested in the BattleStatus arrays. For id 3 and param 10, ToString
    /// gives "MultiplayBattleStatus:  id(3) param(10)".
    /// </summary>
    public class MultiplayBattleStatus
    {
        public ushort id;
        public int param;

        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append("MultiplayBattleStatus: ");
            b.Append(" id(");
            b.Append(id);
            b.Append(")");
            b.Append(" param(");
            b.Append(param);
            b.Append(")");
            return b.ToString();
        }
    }
}
