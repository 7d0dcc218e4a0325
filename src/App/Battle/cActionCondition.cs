/*
 * Records the effect of one action on one target: HP and hate before and after, the damage dealt,
 * five outcome flags, and an optional samurai and skill pair. The constructors chain, so the
 * three-argument form sets the before and after values to the same starting numbers. ClientID
 * stays -1 unless it is passed in. rollbackDamage returns the after values to the before ones, and
 * ToString reports only the after state.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai.App.Battle
{
	public class cActionCondition
	{
		/// <summary>
		/// Before values are the state at construction. After values start equal to them and change
		/// as damage is applied.
		/// </summary>
		private int m_BeforeHP;
		private int m_AfterHP;
		private int m_BeforeHate;
		private int m_AfterHate;
		private int m_Damage;

		/// <summary>
		/// Pairs a samurai with the skill it used. Samurai equal to None means no skill was
		/// involved, which ToString checks.
		/// </summary>
		public struct sSamuraiSkill
		{
			public Common.eSamurai Samurai;
			public Common.eSamuraiSkill Skill;
			public sSamuraiSkill(Common.eSamurai samurai = Common.eSamurai.None, Common.eSamuraiSkill skill = Common.eSamuraiSkill.None) {
				Samurai = samurai;
				Skill = skill;
			}
		}

		#region Field
		
		/// <summary>
		/// -1 marks a condition built without a client, through the parameterless or HP-only
		/// constructor.
		/// </summary>
		private int m_ClientID = -1;

		private bool m_Hit;

		private bool m_SupportHit;

		private bool m_Critical;

		private bool m_ElementCritical;

		private bool m_Down;

		private sSamuraiSkill m_SamuraiSkill;

		#endregion

		#region Property
		
		public int ClientID {
			get {
				return this.m_ClientID;
			}
			set {
				this.m_ClientID = value;
			}
		}
		
		public int BeforeHP {
			get {
				return this.m_BeforeHP;
			}
			set {
				this.m_BeforeHP = value;
			}
		}
		
		public int AfterHP {
			get {
				return this.m_AfterHP;
			}
			set {
				this.m_AfterHP = value;
			}
		}

		public int BeforeHate {
			get {
				return this.m_BeforeHate;
			}
			set {
				this.m_BeforeHate = value;
			}
		}

		public int AfterHate {
			get {
				return this.m_AfterHate;
			}
			set {
				this.m_AfterHate = value;
			}
		}

		public int Damage {
			get {
				return this.m_Damage;
			}
			set {
				this.m_Damage = value;
			}
		}

		public bool Hit {
			get {
				return this.m_Hit;
			}
			set {
				this.m_Hit = value;
			}
		}
		
		public bool SupportHit {
			get {
				return this.m_SupportHit;
			}
			set {
				this.m_SupportHit = value;
			}
		}
		
		public bool Critical {
			get {
				return this.m_Critical;
			}
			set {
				this.m_Critical = value;
			}
		}
		
		public bool ElementCritical {
			get {
				return this.m_ElementCritical;
			}
			set {
				this.m_ElementCritical = value;
			}
		}
		
		public bool Down {
			get {
				return this.m_Down;
			}
			set {
				this.m_Down = value;
			}
		}
		
		/// <summary>
		/// m_SamuraiSkill is a field, not a property, so assigning to its members changes the
		/// stored struct in place.
		/// </summary>
		public Common.eSamurai Samurai {
			get {
				return this.m_SamuraiSkill.Samurai;
			}
			set {
				this.m_SamuraiSkill.Samurai = value;
			}
		}
		
		public Common.eSamuraiSkill SamuraiSkill {
			get {
				return this.m_SamuraiSkill.Skill;
			}
			set {
				this.m_SamuraiSkill.Skill = value;
			}
		}
		
		#endregion
		
		#region Constructor
		public cActionCondition() {
			this.m_SamuraiSkill = new sSamuraiSkill();
		}

		public cActionCondition(int hp) : this() {
			this.m_BeforeHP = this.m_AfterHP = hp;
		}

		public cActionCondition(int clientID, int hp, int hate) : this(hp) {
			this.m_ClientID = clientID;
			this.m_BeforeHate = this.m_AfterHate = hate;
		}
		
		#endregion
		
		#region 関数
		/// <summary>
		/// ダメージを付与する前の状態に戻る
		/// </summary>
		public void rollbackDamage() {
			// ClientID and the samurai skill are left unchanged. Only the HP, hate, damage and
			// flags go back to their state before the hit.
			this.m_AfterHP = this.m_BeforeHP;
			this.m_AfterHate = this.m_BeforeHate;
			this.m_Damage = 0;
			this.m_Hit = false;
			this.m_SupportHit = false;
			this.m_Critical = false;
			this.m_ElementCritical = false;
			this.m_Down = false;
		}

		/// <summary>
		/// 文字列化
		/// </summary>
		/// <returns>文字列</returns>
		public override string ToString() {
			// For client 3 with HP 50, hate 10, damage 20, and Hit and Critical set, the result is
			// "ClientID:3,HP:50,Hate:10,Damage:20,Hit,Critical."
			string str = string.Format("ClientID:{0}", this.m_ClientID);
			str += string.Format(",HP:{0}", this.m_AfterHP);
			str += string.Format(",Hate:{0}", this.m_AfterHate);
			str += string.Format(",Damage:{0}", this.m_Damage);
			if(this.m_Hit) {
				str += string.Format(",Hit");
			}
			if(this.m_SupportHit) {
				str += string.Format(",SupportHit");
			}
			if(this.m_Critical) {
				str += string.Format(",Critical");
			}
			if(this.m_ElementCritical) {
				str += string.Format(",ElementCritical");
			}
			if(this.m_Down) {
				str += string.Format(",Down");
			}
			str += ".";
			// The skill text is added after the period, so a skill case ends as
			// "...Down.SamuraiSkill! samurai,skill."
			if (this.m_SamuraiSkill.Samurai != Common.eSamurai.None) {
				str += string.Format("SamuraiSkill! {0},{1}.", m_SamuraiSkill.Samurai, m_SamuraiSkill.Skill);
			}
			return str;
		}

		#endregion
	}
}
