/*
 * Records and prints the state of one PvP battle step. cPvpActionQueue is either an Action entry
 * or a marker entry (AnnounceTurn with a number, StartBattleSamuraiSkill, EndTurn). An Action
 * entry holds the actor and target slots, the command, per-slot cSamuraiActionCondition results
 * for both sides, support-skill sub-entries and result flags. cSamuraiActionCondition keeps before
 * and after HP and hate, so a calculation can be rolled back to its snapshot. The
 * aSamuraiResourceBase family keeps reference-counted asset bundles found by name and tagged with
 * deck indices: NewOrAddRef and Release<T> are meant to be called in pairs, and load must be
 * iterated before the bundle is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// A single queue entry. Which fields matter depends on QueueType: actor, target and condition
	/// fields for Action, Num for AnnounceTurn, and the condition arrays alone for
	/// StartBattleSamuraiSkill and EndTurn.
	/// </summary>
	public class cPvpActionQueue
	{
		//Member variables.
		private eActorSide m_ActorSide;
		/// <summary>
		/// Stays -1 until a constructor or the setter assigns it. copyParamsFromTargetToActor uses
		/// it as an array index, so it must be a valid slot before that call.
		/// </summary>
		private int m_ActorIndex    = -1;
		private eActorSide m_TargetSide;
		/// <summary>
		/// -1 means no single target. ToString leaves out TIndex and the single-target condition
		/// line in that case.
		/// </summary>
		private int m_TargetIndex   = -1;
		private bool m_ForAll       = false;
		/// <summary>
		/// ToString prints this only when it is above zero.
		/// </summary>
		private int m_ActCycle      = 0;
		private bool m_Counter      = false;	// カウンターか否か.
		private bool m_ResistanceReflex = false;	// 反発効果を持つ耐魔か否か.
		
		/// <summary>
		/// Slots start null and are filled by callers through the getter, which has no setter.
		/// ToString skips null slots.
		/// </summary>
		private cSamuraiActionCondition[] m_PlayerCondition = new cSamuraiActionCondition[Constants.c_PvpSamuraiMax];
		private cSamuraiActionCondition[] m_RivalCondition = new cSamuraiActionCondition[Constants.c_PvpEnemyMax];
		
		/// <summary>
		/// Constructors that take no queue type leave this at the enum's first member, Action.
		/// </summary>
		private eQueueType m_QueueType;
		/// <summary>
		/// Set only by the (type, number) constructor and printed only for AnnounceTurn entries.
		/// </summary>
		private int m_Num;
		private eCommandAction m_CommandAction;
		
		/// <summary>
		/// Null by default. copyParamsFromTargetToActor and calcCommandCost do nothing while it is
		/// null.
		/// </summary>
		private cSamuraiActionCondition m_ActorCondition = null;
		
		/// <summary>
		/// Appended to the end of ToString output for Action entries when not null.
		/// </summary>
		private cBattleCalcSpecialAction m_SpecialAction = null;
		
		// PvP サポートスキル キュー.
		private ArrayList m_PvpSupportSkillQueueList = new ArrayList();
		
		private bool m_OneMore  = false;
		private bool m_Stunned  = false;
		private bool m_Absorption = false;
		private bool m_Reflex   = false;
		
		private bool m_isApprovedAttackSeries = false;	// 高速化による２回攻撃許容確認済み.
		private int  m_AttackSeriesCount      = 0;		// 攻撃スキルの多重度.
		
		/// <summary>
		/// ActionUnit is an alias with the same value as Action, so either name passes the Action
		/// checks in ToString.
		/// </summary>
		public enum eQueueType
		{
			Action, AnnounceTurn, StartBattleSamuraiSkill, EndTurn,
			ActionUnit = Action,
		};
		
		//Constructor/Destructor
		public cPvpActionQueue() 
		{
		}
		/// <summary>
		/// Leaves the queue type at Action and the target unset, with TargetIndex still -1.
		/// </summary>
		public cPvpActionQueue(eActorSide side, int index)
		{
			m_ActorSide = side;
			m_ActorIndex = index;
		}
		public cPvpActionQueue(eActorSide side, int index, int actCycle)
			: this(side, index)
		{
			m_ActCycle = actCycle;
		}
		/// <summary>
		/// Marker entry: the actor and target fields keep their defaults.
		/// </summary>
		public cPvpActionQueue(eQueueType type, int number)
		{
			m_QueueType = type;
			m_Num = number;
		}
		
		//Properties
		public eQueueType QueueType
		{
			get { return m_QueueType; }
		}
		
		public eActorSide ActorSide
		{
			get { return m_ActorSide; }
			set { m_ActorSide = value; }
		}
		
		public int ActorIndex
		{
			get { return m_ActorIndex; }
			set { m_ActorIndex = value; }
		}
		
		public eActorSide TargetSide
		{
			get { return m_TargetSide; }
			set { m_TargetSide = value; }
		}
		
		public int TargetIndex
		{
			get { return m_TargetIndex; }
			set { m_TargetIndex = value; }
		}
		
		public bool ForAll
		{
			get { return m_ForAll; }
			set { m_ForAll = value; }
		}
		
		public eCommandAction CommandAction
		{
			get { return m_CommandAction; }
			set { m_CommandAction = value; }
		}
		public int ActCycle
		{
			get { return m_ActCycle; }
			set { m_ActCycle = value; }
		}
		public bool Counter
		{
			get { return m_Counter; }
			set { m_Counter = value; }
		}
		public bool ResistanceReflex
		{
			get { return m_ResistanceReflex; }
			set { m_ResistanceReflex = value; }
		}
		public int Num
		{
			get { return m_Num; }
		}
		
		public cSamuraiActionCondition ActorCondition
		{
			get { return m_ActorCondition; }
			set { m_ActorCondition = value; }
		}
		
		public cSamuraiActionCondition[] PlayerCondition
		{
			get { return m_PlayerCondition; }
		}
		
		public cSamuraiActionCondition[] RivalCondition
		{
			get { return m_RivalCondition; }
		}
		
		/// <summary>
		/// True when the actor and target sides are equal. For example, a Rival actor aimed at
		/// Rival gives true, and a Player actor aimed at Rival gives false.
		/// </summary>
		public bool ForParty
		{
			get
			{
				bool ret = false;
				if(m_ActorSide == m_TargetSide) ret = true;
				return ret;
			}
		}
		
		public cBattleCalcSpecialAction SpecialAction
		{
			get { return m_SpecialAction; }
			set { m_SpecialAction = value; }
		}
		
		// PvP サポートスキル キュー.
		public ArrayList PvpSupportSkillQueueList {
			get { return m_PvpSupportSkillQueueList; }
		}
		
		// もう一度行動.
		public bool OneMore
		{
			get { return m_OneMore; }
			set { m_OneMore = value; }
		}
		
		//追加行動でスタン表示をするかどうか
		public bool Stunned
		{
			get { return m_Stunned; }
			set { m_Stunned = value; }
		}
		
		//吸収されたかどうか
		public bool Absorption
		{
			get { return m_Absorption; }
			set { m_Absorption = value; }
		}
		
		//反発をしたかどうか
		public bool Reflex
		{
			get { return m_Reflex; }
			set { m_Reflex = value; }
		}
		
		// 高速化による２回攻撃許容確認済みフラグ.
		//  (2回目以降の攻撃スキルには設定しない.)
		public bool isApprovedAttackSeries {
			get { return m_isApprovedAttackSeries; }
			set { m_isApprovedAttackSeries = value; }
		}
		
		// 攻撃スキルの多重度.
		//  (通常1. 不死鳥斬りは2. 閻魔斬りは4.)
		public int AttackSeriesCount {
			get { return m_AttackSeriesCount; }
			set { m_AttackSeriesCount = value; }
		}
		
		
		//Method
		
		public void SetTargetSide(bool flag)
		{
			// A true flag picks the opposing side and a false flag picks the actor's own side. Any
			// actor side other than Player is handled like Rival: a Rival actor with a true flag
			// targets Player.
			if(m_ActorSide == eActorSide.Player){
				m_TargetSide = (!flag) ? eActorSide.Player : eActorSide.Rival;
			}else{
				m_TargetSide = (flag)  ? eActorSide.Player : eActorSide.Rival;
			}
		}
		
		public bool actorIsPlayer()
		{
			return m_ActorSide==eActorSide.Player;
		}
		
		public bool targetIsPlayer()
		{
			return m_TargetSide==eActorSide.Player;
		}
		
		// PvPサポートスキルキュー追加.
		public void addPvpSupportSkillQueue(cPvpSupportSkillQueue queue)
		{
			// Null entries are dropped. The rest keep insertion order, and ToString prints them in
			// that order.
			if(queue == null) return;
			m_PvpSupportSkillQueueList.Add(queue);
		}
		
		// 攻撃スキルの追加ヒットへのターゲットパス引き継ぎ.
		public void takeOverParamsAttackSeries(cPvpActionQueue src)
		{
			// The count is copied along with the targeting. Because of that, calcCommandCost
			// returns early on the receiving entry whenever the source count is above 1. The
			// actor, conditions and flags are not copied.
			AttackSeriesCount	= src.AttackSeriesCount;
			
			CommandAction		= src.CommandAction;
			TargetSide			= src.TargetSide;
			TargetIndex			= src.TargetIndex;
			ForAll				= src.ForAll;
		}
		
		// Targetの現在HPパラメータを攻撃側にコピーする.
		public void copyParamsFromTargetToActor()
		{
			// Reads the array of the actor's own side at the actor's index and copies that slot's
			// AfterHP into ActorCondition.
			if(ActorCondition == null) return;
			cSamuraiActionCondition[] targetcon =
				(ActorSide == eActorSide.Player) ? PlayerCondition : RivalCondition;
			// An empty slot leaves ActorCondition.AfterHP unchanged.
			if(targetcon[ActorIndex] != null) {
				ActorCondition.AfterHP = targetcon[ActorIndex].AfterHP;
			}
		}
		
		// 攻撃パラメータHPのコストを算出.
		public void calcCommandCost(cSamurai actor)
		{
			if(AttackSeriesCount > 1) return; // 多重攻撃スキルの追加ヒットはコストを重複計算しない.
			if(ActorCondition == null) return;
			if(actor        == null) return;
			// A negative index means the actor has no such command, and no cost is taken.
			int index = actor.getCommandActionIndex( CommandAction );
			if(index < 0) return;
			cCommandActionData cmd = cGameManager.GetInstance().ParamManager.getCommandActionData(this.CommandAction);
			// Only HP-type costs change AfterHP here. For example, AfterHP 500 with a value of 40
			// from getCommandMp gives 460. Other cost types leave it alone.
			if(cmd.CostType == eCommandCostType.HP) {
				ActorCondition.AfterHP -= actor.getCommandMp(index);
			}
		}
		
		// ToString 関数.
		public new string ToString()
		{
			return this.ToString(false);
		}
		
		//全部の情報を取り出す
		public string ToString(bool shortly)
		{
			// Builds debug text. Action entries get a header with sides, indices and command. The
			// long form also adds target and actor condition lines, and both forms add
			// support-skill entries and the special action. Marker entries print their type, with
			// Num for AnnounceTurn or each slot's activated samurai skills for the other two.
			string str = string.Empty;
			
			if (m_QueueType == eQueueType.Action)
			{
				str += "\n";
				if(shortly){
				// Prints "P" for Player and "E" for every other side.
				str += string.Format("ASide:{0}", m_ActorSide==eActorSide.Player? "P":"E");
				str += string.Format(",AIndex:{0}", m_ActorIndex);
				str += string.Format(",TSide:{0}", m_TargetSide==eActorSide.Player? "P":"E");
				if(m_TargetIndex!=-1)
				str += string.Format(",TIndex:{0}", m_TargetIndex);
				str += "\n";
				if (m_CommandAction != eCommandAction.NONE)
					str += string.Format("CommandAction:{0}", m_CommandAction);
					cCommandActionData cmd = cGameManager.GetInstance().ParamManager.getCommandActionData(this.CommandAction);
					if (cmd != null)
						str += string.Format(":{0}", cmd.Name);
				if(m_ActCycle>0)
				str += string.Format(",ActCycle:{0}", m_ActCycle);
				if(m_OneMore)
				str += string.Format(",OneMore");
				if(m_Stunned)
				str += string.Format(",Stunned");
				if(m_Absorption)
				str += string.Format(",Absorption");
				if(m_Reflex)
				str += string.Format(",Reflex");
				str += "\n";
				}else{
				str += string.Format("ASide:{0}", m_ActorSide==eActorSide.Player? "P":"E");
				str += string.Format(",AIndex:{0}", m_ActorIndex);
				str += string.Format(",TSide:{0}", m_TargetSide==eActorSide.Player? "P":"E");
				if(m_TargetIndex!=-1)
				str += string.Format(",TIndex:{0}", m_TargetIndex);
				if(m_ActCycle>0)
				str += string.Format(",ActCycle:{0}", m_ActCycle);
				if(m_ForAll)
				str += string.Format(",ForAll");
				str += "\n";
				if (m_CommandAction != eCommandAction.NONE)
				{
					str += string.Format("CommandAction:{0}", m_CommandAction);
					cCommandActionData cmd = cGameManager.GetInstance().ParamManager.getCommandActionData(this.CommandAction);
					if (cmd != null)
						str += string.Format(":{0}", cmd.Name);
					if(m_ActCycle>0)
					str += string.Format(",ActCycle:{0}", m_ActCycle);
					if(m_OneMore)
					str += string.Format(",OneMore");
					if(m_Stunned)
					str += string.Format(",Stunned");
				}
				if(m_Absorption)
				str += string.Format(",Absorption");
				if(m_Reflex)
				str += string.Format(",Reflex");
				str += "\n";
				
				// Condition lines are chosen by the target side. With ForAll every filled slot of
				// that side is printed; otherwise only the slot at TargetIndex is printed.
				if (TargetSide == eActorSide.Player)
				{
					if (ForAll)
					{
						for (int i = 0; i < Constants.c_PvpSamuraiMax; i++)
						{
							if (m_PlayerCondition[i] == null) continue;
							str += string.Format("Player{0}:", i) + m_PlayerCondition[i].ToString();
							str += "\n";
						}
					}
					else
					{
						// On the Player-target branch only, a Counter entry prints ActorCondition
						// under "Counter:" in place of the targeted player slot.
						if (m_Counter)
						{
							str += string.Format("Counter:") + m_ActorCondition.ToString();
							str += "\n";
						}
						else if (m_TargetIndex != -1 && m_PlayerCondition[m_TargetIndex] != null)
						{
							str += string.Format("Player{0}:", m_TargetIndex) + m_PlayerCondition[m_TargetIndex].ToString();
							str += "\n";
						}
					}
				}
				else
				{
					if (ForAll)
					{
						for (int i = 0; i < Constants.c_PvpEnemyMax; i++)
						{
							if (m_RivalCondition[i] == null) continue;
							str += string.Format("Rival{0}:", i) + m_RivalCondition[i].ToString();
							str += "\n";
						}
					}
					else if (m_TargetIndex != -1 && m_RivalCondition[m_TargetIndex] != null)
					{
						str += string.Format("Rival{0}:", m_TargetIndex) + m_RivalCondition[m_TargetIndex].ToString();
						str += "\n";
					}
				}
				
				if (m_ActorCondition != null)
				{
					str += string.Format("AActor:") + m_ActorCondition.ToString();
				}
				}
				// Runs for both the short and long forms of an Action entry.
				str += "\n";
				// PvPサポートスキルののキュー.
				foreach(cPvpSupportSkillQueue queue in m_PvpSupportSkillQueueList)
				{
					if(queue == null) continue;
					str += queue.ToString();
					str += "\n";
				}
				
				// 特殊行動.
				if (m_SpecialAction != null)
				{
					str += m_SpecialAction.ToString();
				}
			}
			else if (m_QueueType == eQueueType.AnnounceTurn)
			{
				str += string.Format("AnnounceTurn:{0}",m_Num);
			}
			else if (m_QueueType == eQueueType.StartBattleSamuraiSkill)
			{
				str += "\n";
				str += "StartBattleSamuraiSkill\n";
				// Walks a combined index: the first c_PvpSamuraiMax values are player slots and
				// the rest are rival slots shifted down. For example, were c_PvpSamuraiMax 3, i =
				// 4 would print as Rival1.
				for(int i=0; i<Constants.c_PvpActorMax; ++i)
				{
					string    pfix;
					cSamuraiActionCondition con;
					if(i<Constants.c_PvpSamuraiMax){
						con  = PlayerCondition[i];
						pfix = string.Format("Player{0}:", i);
					}else{
						int no = i - Constants.c_PvpSamuraiMax;
						con  = RivalCondition[no];
						pfix = string.Format("Rival{0}:", no );
					}
					if(con==null) continue;
					ArrayList list = con.SamuraiSkillList;
					if(list.Count > 0){
						foreach(eSamuraiSkill skill in list){
							str += pfix;
							cSamuraiSkillData skData = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(skill);
							str += string.Format("{0}:{1},",skill,skData.Name);
							str += "\n";
						}
					}
				}
			}
			else if(m_QueueType == eQueueType.EndTurn){
				// Same listing as StartBattleSamuraiSkill, but with no leading blank line.
				str += "EndTurn\n";
				for(int i=0; i<Constants.c_PvpActorMax; ++i)
				{
					string    pfix;
					cSamuraiActionCondition con;
					if(i<Constants.c_PvpSamuraiMax){
						con  = PlayerCondition[i];
						pfix = string.Format("Player{0}:", i);
					}else{
						int no = i - Constants.c_PvpSamuraiMax;
						con  = RivalCondition[no];
						pfix = string.Format("Rival{0}:", no );
					}
					if(con==null) continue;
					ArrayList list = con.SamuraiSkillList;
					if(list.Count > 0){
						foreach(eSamuraiSkill skill in list){
							str += pfix;
							cSamuraiSkillData skData = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(skill);
							str += string.Format("{0}:{1},",skill,skData.Name);
							str += "\n";
						}
					}
				}
			}
			return str;
		}
		
		//最短の情報を取り出す
		public string ToStringShortly()
		{
			return this.ToString(true);
		}
	}
	
	/// <summary>
	/// One support skill triggered during an Action. It is stored with its owner's side and slot
	/// plus an IsActorSide flag, then attached to a cPvpActionQueue through
	/// addPvpSupportSkillQueue.
	/// </summary>
	public class cPvpSupportSkillQueue
	{
		// Member variables.
		private int m_ActorIndex = -1;
		private bool m_IsActorSide = true;
		
		private eSamuraiSkill m_SamuraiSkill;
		private eActorSide m_ActorSide;
		
		// Constructor.
		public cPvpSupportSkillQueue(eSamuraiSkill id, eActorSide actorSide, int actorIndex, bool isActorSide)
		{
			m_SamuraiSkill = id;
			m_ActorSide = actorSide;
			m_ActorIndex = actorIndex;
			m_IsActorSide = isActorSide;
		}
		
		// Properties
		public eSamuraiSkill SamuraiSkill
		{
			get { return m_SamuraiSkill; }
			set { m_SamuraiSkill = value; }
		}
		
		public eActorSide ActorSide
		{
			get { return m_ActorSide; }
			set { m_ActorSide = value; }
		}
		
		public int ActorIndex
		{
			get { return m_ActorIndex; }
			set { m_ActorIndex = value; }
		}
		
		public bool IsActorSide
		{
			get { return m_IsActorSide; }
			set { m_IsActorSide = value; }
		}
		
		// to string.
		public override string ToString()
		{
			string str = "SupportSkill:";
			
			// Looks up skill data only to print its name.
			cSamuraiSkillData skillData = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(m_SamuraiSkill);
			str += string.Format("id:{0},", m_SamuraiSkill);
			str += string.Format("name:{0},", skillData.Name);
			str += string.Format("ActorSide:{0},", m_ActorSide);
			str += string.Format("ActorIndex:{0},", m_ActorIndex);
			str += string.Format("IsActorSide:{0}.", m_IsActorSide);
			
			return str;
		}
	}
	
	/// <summary>
	/// Result of one action for one character. The Before values are the snapshot, and
	/// rollbackDamage restores the After values from them; the remaining fields hold what the
	/// calculation produced.
	/// </summary>
	public class cSamuraiActionCondition
	{
		//Member variables
		private int m_BeforeHP    = 0;
		private int m_AfterHP     = 0;
		private int m_BeforeHate  = 0;
		private int m_AfterHate   = 0;
		private int m_Damage	  = 0;
		private int m_DamageAbsorption = 0;
		private int m_DamageReflex = 0;
		private int m_DamageReflexAbs = 0;
		private int m_DamageReflexRef = 0;
		private int m_PoisonDamage = 0;
		private int m_DebilityDamage = 0;
		private int m_Heal	  = 0;
		
		private bool m_Hit	  = false;
		private bool m_SupportHit = false;
		private bool m_WeaponSupportHit = false;
		private bool m_Critical   = false;
		private bool m_ElementCritical = false;
		private bool m_Down	  = false;
		private bool m_Stun	  = false;
		private bool m_Slip	  = false;
		
		private bool m_SupportActivateSkill = false;
		
		private eDamageType m_DamageType = eDamageType.Normal;
		
		// 吸収効果用.
		private float m_AbsorptionRate = 0.0f;
		private int m_Absorption = 0;
		
		// 反発効果用.
		private float m_ReflexRate = 0.0f;
		private int m_ReflexDamage = 0;
		private float m_ReflexToAbsorptionRate = 0.0f;
		private int m_ReflexToAbsorption = 0;
		private bool m_ReflexToInvalid = false;
		private bool m_ReflexStatus = false; // 反発行動のコマンド.
		
		private ArrayList   m_SamuraiSkillList = new ArrayList();//発動した侍スキルの番号
		
		// 自キャラ.
		private bool m_WallStatus = false; // 障壁成功か否か.
		/// <summary>
		/// 1.0 is the neutral value, and ToString prints WallRate only when it differs from 1.0.
		/// </summary>
		private float m_WallRate = 1.0f;   // 障壁効果.
		
		//Constructor/Destructor
		public cSamuraiActionCondition() 
		{
		}
		
		public cSamuraiActionCondition(int hp)
		{
			// Before and after start equal, so no change shows until a calculation alters AfterHP.
			m_BeforeHP = m_AfterHP = hp;
		}
		
		public cSamuraiActionCondition(int hp, int hate)
			: this(hp)
		{
			m_BeforeHate = m_AfterHate = hate;
		}

		//Properties
		public int BeforeHP
		{
			get { return m_BeforeHP; }
			set { m_BeforeHP = value; }
		}
		
		public int AfterHP
		{
			get { return m_AfterHP; }
			set { m_AfterHP = value; }
		}
		
		public int BeforeHate
		{
			get { return m_BeforeHate; }
			set { m_BeforeHate = value; }
		}
		
		public int AfterHate
		{
			get { return m_AfterHate; }
			set { m_AfterHate = value; }
		}
		
		public int Damage
		{
			get { return m_Damage; }
			set { m_Damage = value; }
		}
		
		public int DamageAbsorption
		{
			get { return m_DamageAbsorption; }
			set { m_DamageAbsorption = value; }
		}
		
		public int DamageReflex
		{
			get { return m_DamageReflex; }
			set { m_DamageReflex = value; }
		}
		
		public int DamageReflexAbs
		{
			get { return m_DamageReflexAbs; }
			set { m_DamageReflexAbs = value; }
		}
		
		public int DamageReflexRef
		{
			get { return m_DamageReflexRef; }
			set { m_DamageReflexRef = value; }
		}
		public int PoisonDamage
		{
			get { return m_PoisonDamage; }
			set { m_PoisonDamage = value; }
		}
		
		public int DebilityDamage
		{
			get { return m_DebilityDamage; }
			set { m_DebilityDamage = value; }
		}
		
		public int Heal
		{
			get { return m_Heal; }
			set { m_Heal = value; }
		}
		
		public bool Hit
		{
			get { return m_Hit; }
			set { m_Hit = value; }
		}
		
		public bool SupportHit
		{
			get { return m_SupportHit; }
			set { m_SupportHit = value; }
		}
		
		public bool WeaponSupportHit
		{
			get { return m_WeaponSupportHit; }
			set { m_WeaponSupportHit = value; }
		}
		
		public bool Critical
		{
			get { return m_Critical; }
			set { m_Critical = value; }
		}
		
		public bool ElementCritical
		{
			get { return m_ElementCritical; }
			set { m_ElementCritical = value; }
		}
		
		public bool Down
		{
			get { return m_Down; }
			set { m_Down = value; }
		}
		
		public bool Stun
		{
			get { return m_Stun; }
			set { m_Stun = value; }
		}
		
		public bool Slip
		{
			get { return m_Slip; }
			set { m_Slip = value; }
		}
		
		public ArrayList SamuraiSkillList
		{
			get { return m_SamuraiSkillList; }
		}
		
		// スキル発動フラグ.
		public bool SupportActivateSkill
		{
			get { return m_SupportActivateSkill; }
			set { m_SupportActivateSkill = value; }
		}
		
		public eDamageType DamageType
		{
			get { return m_DamageType; }
			set { m_DamageType = value; }
		}
		
		// 吸収効果用.
		public float AbsorptionRate
		{
			get { return m_AbsorptionRate; }
			set { m_AbsorptionRate = value; }
		}
		
		public int Absorption
		{
			get { return m_Absorption; }
			set { m_Absorption = value; }
		}
		
		// 反発効果用.
		public float ReflexRate
		{
			get { return m_ReflexRate; }
			set { m_ReflexRate = value; }
		}
		
		public int ReflexDamage
		{
			get { return m_ReflexDamage; }
			set { m_ReflexDamage = value; }
		}
		
		public float ReflexToAbsorptionRate
		{
			get { return m_ReflexToAbsorptionRate; }
			set { m_ReflexToAbsorptionRate = value; }
		}
		
		public int ReflexToAbsorption
		{
			get { return m_ReflexToAbsorption; }
			set { m_ReflexToAbsorption = value; }
		}
		
		public bool ReflexToInvalid
		{
			get { return m_ReflexToInvalid; }
			set { m_ReflexToInvalid = value; }
		}
		
		public bool ReflexStatus
		{
			get { return m_ReflexStatus; }
			set { m_ReflexStatus = value; }
		}
		
		// 障壁発生用(自キャラ).
		public bool WallStatus
		{
			get { return m_WallStatus; }
			set { m_WallStatus = value; }
		}
		
		public float WallRate
		{
			get { return m_WallRate; }
			set { m_WallRate = value; }
		}
		
		//Method
		//ダメージ計算から戻ります
		// recalc : true:  再計算でロールバックしているなら true を指定するそんな機会はほぼないだろうけど
		public void rollbackDamage(bool recalc=false)
		{
			// For example, BeforeHP 800, AfterHP 650 and Damage 150 become AfterHP 800 and Damage
			// 0. DamageAbsorption, the DamageReflex fields, PoisonDamage, DebilityDamage,
			// WeaponSupportHit, SupportActivateSkill, ReflexToAbsorption, ReflexToInvalid,
			// ReflexStatus, the wall fields and the skill list are left as they are.
			m_AfterHP = m_BeforeHP;
			m_AfterHate = m_BeforeHate;
			m_Damage = 0;
			m_Heal = 0;
			
			m_SupportHit = false;
			m_ElementCritical = false;
			m_Down = false;
			m_Stun = false;
			m_Slip = false;
			
			m_DamageType = eDamageType.Normal;
			
			m_AbsorptionRate = 0.0f;
			m_Absorption = 0;
			
			m_ReflexRate = 0.0f;
			m_ReflexDamage = 0;
			m_ReflexToAbsorptionRate = 0.0f;
			
			// 再計算のときはHitとCriticalは引き継がれるのでリセットしないように修正.
			if(!recalc) {
				m_Hit = false;
				m_Critical = false;
			}
		}
		public void rollbackBeforeRecalc()
		{
			// Same reset as rollbackDamage, but Hit and Critical keep their values.
			rollbackDamage(true);
		}
		// サポート効果の稼働判定分ロールバック：サポートジェネレータ内での個体ごとの稼働判定をロールバックするために利用.
		public void rollbackSupportAction()
		{
			// Clears only SupportHit; every other result stays.
			m_SupportHit = false;
		}
		
		//発動している侍スキルの追加
		public void addSamuraiSkill(eSamuraiSkill skill)
		{
			// The list is recreated if null before the append. The same skill added twice is
			// stored twice.
			if(m_SamuraiSkillList==null){
				m_SamuraiSkillList = new ArrayList();
			}
			Debug.LogInfo(eTTY.Battle, string.Format("addSamuraiSkill:{0}", skill));
			m_SamuraiSkillList.Add( skill );
		}
		
		public override string ToString()
		{
			// Output starts with a comma so it can follow a label such as "Player0:". Skill
			// entries come after the "." with no separator between them.
			string str = string.Format(",HP:{0}",m_AfterHP);
			str += string.Format(",Damage:{0}", m_Damage);
			if (m_Hit) 
				str += string.Format(",Hit");
			if (m_SupportHit) 
				str += string.Format(",SupportHit");
			if (m_Critical) 
				str += string.Format(",Critical");
			if (m_ElementCritical) 
				str += string.Format(",ElementCritical");
			if (m_Down) 
				str += string.Format(",Down");
			if (m_Stun) 
				str += string.Format(",Stun");
			if (m_Slip) 
				str += string.Format(",Slip");
			str += ".";
			foreach (eSamuraiSkill skill in m_SamuraiSkillList)
			{
				str += string.Format("SamuraiSkill! {0}",skill);
				cSamuraiSkillData skillData = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(skill);
				if (skillData != null)
					str += string.Format(":{0}",skillData.Name);
			}
			// Rate and amount fields are printed only when non-zero.
			if (m_AbsorptionRate != 0)
				str += string.Format(",AbsorptionRate:{0}", m_AbsorptionRate);
			if (m_Absorption != 0)
				str += string.Format(",Absorption:{0}", m_Absorption);
			
			if (m_ReflexRate != 0)
				str += string.Format(",ReflexRate:{0}", m_ReflexRate);
			if (m_ReflexDamage != 0)
				str += string.Format(",ReflexDamage:{0}", m_ReflexDamage);
			if (m_ReflexToAbsorptionRate != 0)
				str += string.Format(",ReflexToAbsorptionRate:{0}", m_ReflexToAbsorptionRate);
			if (m_ReflexToAbsorption != 0)
				str += string.Format(",ReflexToAbsorption:{0}", m_ReflexToAbsorption);
			if (m_ReflexToInvalid)
				str += string.Format(",ReflexToInvalid");
			if (m_ReflexStatus)
				str += string.Format(",ReflexStatus");
			if (m_WallStatus)
				str += string.Format(",WallStatus");
			if (m_WallRate != 1.0f)
				str += string.Format(",WallRate:{0}", m_WallRate);
			
			return str;
		}
	}
	
	// 侍とかの共通resource参照管理.
	public abstract class aSamuraiResourceBase : aReferenceObject
	{
		/// <summary>
		/// Deck indices using this resource. AddDeck keeps each index at most once, and the list is
		/// emptied when Release brings the reference count to zero or below.
		/// </summary>
		private List<int> m_DeckIndex = new List<int>();

		//戦士の生き来
		// 汎用resource Contentsのリソースを利用する場合.
		// これをロードして、
		//  cActorRelatedResource.CreateFromAssetBundle(cSamuraiResource.assetBundle)で作る.
		public cAssetBundle assetBundle { get; protected set; }

		protected aSamuraiResourceBase()
		{
		}
		
		/// <summary>
		/// Asks the resource manager for the bundle by DetermineName and returns
		/// cCoroutine.IsLoading for the caller to iterate. assetBundle is assigned at once, so its
		/// contents may not be ready until that enumerator finishes.
		/// </summary>
		public virtual IEnumerator load()
		{
			cResourceManager man = cResourceManager.GetInstance();

			this.assetBundle = man.Load(this.DetermineName, false);
			this.assetBundle.Permanently = true; //解除されない事
			
			return cCoroutine.IsLoading(this.assetBundle, true);
		}
		
		public bool ContainsDeck(int deckIndex)
		{
			// Linear search; the list is expected to stay small.
			return m_DeckIndex.FindIndex(x => x == deckIndex) >= 0;
		}
		public void AddDeck(int deckIndex)
		{
			// A repeated index is not added again and only logs an error.
			if (m_DeckIndex.FindIndex(x => x == deckIndex) < 0)
			{
				m_DeckIndex.Add(deckIndex);
			}
			else
			{
				Debug.LogError("Samurai Battle Demo Double registration! deckIndex = " + deckIndex);
			}
		}
		public void RemoveDeck(int deckIndex)
		{
			// An index that is not registered only logs an error.
			int index = m_DeckIndex.FindIndex(x => x == deckIndex);
			if (index >= 0)
			{
				m_DeckIndex.RemoveAt(index);
			}
			else
			{
				Debug.LogError("Samurai Battle Demo remove failure! deckIndex = " + deckIndex);
			}
		}

		//参照を解放する　戻値：残りの参照数
		public override int Release()
		{
			// Cleanup runs only when the remaining count from the base class is zero or below.
			// Then the bundle is unloaded with false, the reference is dropped and the deck list
			// is cleared.
			int refCount = base.Release();
			if(refCount <= 0)
			{
				//全無くなった
				if(this.assetBundle != null)
				{
					this.assetBundle.Unload(false);
				}
				this.assetBundle = null;
				m_DeckIndex.Clear();
			}

			return refCount;
		}
		
		public override string ToString()
		{
			// JSON-like debug text. It prints "(none)" once Release has dropped the bundle.
			return "\"assetBundle\":"+(this.assetBundle==null?"(none)":this.assetBundle.DetermineName)+
				", \"refCount:\":"+this.ReferenceCount+
				", \"m_DeckIndex\":" + CSObject.ToStringList(this.m_DeckIndex);
		}
		
		
		// 基底クラスからリストから作成 || 加算して戻す=.
		public static T NewOrAddRef<T>(List<T> list, string name, int deckIndex) where T : aSamuraiResourceBase, new()
		{
			// Finds an entry by name, or creates one with that name and appends it. It then
			// registers the deck and calls AddReference once. A repeated deck for the same name
			// logs a double registration but still adds a reference.
			int index = list.FindIndex(x => x.DetermineName == name);
			T obj = index < 0 ? null : list[index];
			if (obj == null)
			{
				obj = new T();
				obj.DetermineName = name;
				list.Add(obj);
			}
			obj.AddDeck(deckIndex);
			obj.AddReference();
			
			return obj;
		}
		
		//リストから検索.
		public static T Find<T>(List<T> list, string name) where T : aSamuraiResourceBase, new()
		{
			// Returns null when no entry has that name.
			int index = list.FindIndex(x => x.DetermineName == name);
			T obj = index < 0 ? null : list[index];

			return obj;
		}
		
		//リストから検索.
		public static T Find<T>(List<T> list, int decIndex) where T : aSamuraiResourceBase, new()
		{
			// Returns the first entry whose deck list holds the index, or null.
			int index = list.FindIndex(x => x.ContainsDeck(decIndex));
			T obj = index < 0 ? null : list[index];
			
			return obj;
		}
		
		// 基底クラスからリストから破棄.
		public static void Release<T>(List<T> list, int deckIndex) where T : aSamuraiResourceBase, new()
		{
			// Only the first entry holding the deck is released. If that release leaves zero or
			// fewer references, the entry is removed from the list so a later NewOrAddRef creates
			// a fresh one. If no entry holds the deck, nothing happens.
			int index = list.FindIndex(x => x.ContainsDeck(deckIndex));
			T obj = index < 0 ? null : list[index];
			if (obj != null)
			{
				obj.RemoveDeck(deckIndex);
				if (obj.Release() <= 0) 
				{
					list.Remove(obj);
				}
			}
		}

	}

	//戦士(主にActor)の生き来
	// 戦士専用ResourceBundleAsset　汎用resource Contentsのリソースは利用しない.
	public class cSamuraiResource : aSamuraiResourceBase
	{
		/// <summary>
		/// Null until load has run past the base bundle load.
		/// </summary>
		public cActorRelatedResource relatedResource { get; private set; }
		
		public cSamuraiResource() : base()
		{
		}
		
		/// <summary>
		/// Ordering matters: the base enumerator is yielded first so the bundle is loaded before
		/// cActorRelatedResource.CreateFromAssetBundle reads it. Then the related resource's own
		/// asynchronous load is yielded.
		/// </summary>
		public override IEnumerator load()
		{
			//ロードするぞ！
			yield return base.load();

			//戦士専用ResourceBundle
			this.relatedResource = cActorRelatedResource.CreateFromAssetBundle(this.assetBundle);
			yield return this.relatedResource.LoadRelatedResourceAsync(false, null);
		}
		
		//参照を解放する　戻値：残りの参照数
		public override int Release()
		{
			// The base release runs first and may clear assetBundle. After that, the related
			// resource is unloaded once no references remain.
			int refCount = base.Release();
			if(refCount <= 0)
			{
				this.relatedResource.UnloadRelatedResourceAsync();
			}

			return refCount;
		}
	}
	
	//Weapon(主にActorWeapon)の生き来
	public class cWeaponResource : aSamuraiResourceBase
	{
		/// <summary>
		/// Adds nothing to the base class, so weapons use the plain bundle load and release.
		/// </summary>
		public cWeaponResource() : base()
		{
		}
	}
}
