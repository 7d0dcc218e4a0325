/*
 * Holds a flat set of numeric, flag and array values for one entry, and converts them to and from
 * text. Serialize writes every field as a quoted key followed by its value, in declaration order.
 * Deserialize reads the same keys back from a dictionary that has already been parsed. The two
 * methods share only the private fields, and the properties are plain reads and writes with no
 * checks. Each key spelled in Serialize must match the one read in Deserialize, or a value sent
 * out will not come back in.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// Derives from aParam, which declares the Serialize and Deserialize members overridden here.
	/// It also supplies the static Cast, GetList, Serialize_Arr and Deserialize_Arr helpers used
	/// below.
	/// </summary>
	public class cPvpDeckParam : aParam
	{
		private uint m_SamuraiID;
		
		private byte m_SamuraiLevel;
		
		private byte m_Type;
		
		private byte m_Rank;
		
		private byte m_EquipComp;
		
		private byte m_Luck;
		
		/// <summary>
		/// The Equip fields from here on are int, wider than the byte fields above. Deserialize
		/// reads them with Cast&lt;int&gt;, so changing a field's type means changing its Cast type
		/// argument to match.
		/// </summary>
		private int m_EquipHP;
		
		private int m_EquipAtk;
		
		private int m_EquipDef;
		
		private int m_EquipMAtk;
		
		private int m_EquipMDef;
		
		private int m_EquipAgi;
		
		private int m_EquipLuck;
		
		private int m_EquipFaith;
		
		private int m_EquipCare;
		
		private int m_EquipSp_Atk;
		
		private int m_EquipSp_Def;
		
		private int m_EquipSp_MAtk;
		
		private int m_EquipSp_MDef;
		
		/// <summary>
		/// Starts as an empty array rather than null, so an instance that was never deserialized or
		/// assigned still has an array to hand to Serialize_Arr.
		/// </summary>
		private byte[] m_CommandLevel = new byte[0];
		
		private bool m_Star5Action;
		
		private byte m_Slot;
		
		private uint m_WeaponID;
		
		private byte m_WeaponLevel;
		
		private uint m_Effect;
		
		private byte m_EffectRatio;
		
		public uint SamuraiID
		{
			get
			{
				return this.m_SamuraiID;
			}
			set
			{
				this.m_SamuraiID = value;
			}
		}
		
		public byte SamuraiLevel
		{
			get
			{
				return this.m_SamuraiLevel;
			}
			set
			{
				this.m_SamuraiLevel = value;
			}
		}
		
		public byte Type
		{
			get
			{
				return this.m_Type;
			}
			set
			{
				this.m_Type = value;
			}
		}
		
		public byte Rank
		{
			get
			{
				return this.m_Rank;
			}
			set
			{
				this.m_Rank = value;
			}
		}
		
		public byte EquipComp
		{
			get
			{
				return this.m_EquipComp;
			}
			set
			{
				this.m_EquipComp = value;
			}
		}
		
		public byte Luck
		{
			get
			{
				return this.m_Luck;
			}
			set
			{
				this.m_Luck = value;
			}
		}
		
		public int EquipHP
		{
			get
			{
				return this.m_EquipHP;
			}
			set
			{
				this.m_EquipHP = value;
			}
		}
		
		public int EquipAtk
		{
			get
			{
				return this.m_EquipAtk;
			}
			set
			{
				this.m_EquipAtk = value;
			}
		}
		
		public int EquipDef
		{
			get
			{
				return this.m_EquipDef;
			}
			set
			{
				this.m_EquipDef = value;
			}
		}
		
		public int EquipMAtk
		{
			get
			{
				return this.m_EquipMAtk;
			}
			set
			{
				this.m_EquipMAtk = value;
			}
		}
		
		public int EquipMDef
		{
			get
			{
				return this.m_EquipMDef;
			}
			set
			{
				this.m_EquipMDef = value;
			}
		}
		
		public int EquipAgi
		{
			get
			{
				return this.m_EquipAgi;
			}
			set
			{
				this.m_EquipAgi = value;
			}
		}
		
		public int EquipLuck
		{
			get
			{
				return this.m_EquipLuck;
			}
			set
			{
				this.m_EquipLuck = value;
			}
		}
		
		public int EquipFaith
		{
			get
			{
				return this.m_EquipFaith;
			}
			set
			{
				this.m_EquipFaith = value;
			}
		}
		
		public int EquipCare
		{
			get
			{
				return this.m_EquipCare;
			}
			set
			{
				this.m_EquipCare = value;
			}
		}
		
		public int EquipSp_Atk
		{
			get
			{
				return this.m_EquipSp_Atk;
			}
			set
			{
				this.m_EquipSp_Atk = value;
			}
		}
		
		public int EquipSp_Def
		{
			get
			{
				return this.m_EquipSp_Def;
			}
			set
			{
				this.m_EquipSp_Def = value;
			}
		}
		
		public int EquipSp_MAtk
		{
			get
			{
				return this.m_EquipSp_MAtk;
			}
			set
			{
				this.m_EquipSp_MAtk = value;
			}
		}
		
		public int EquipSp_MDef
		{
			get
			{
				return this.m_EquipSp_MDef;
			}
			set
			{
				this.m_EquipSp_MDef = value;
			}
		}
		
		/// <summary>
		/// The setter stores the caller's array reference as it is. Later changes the caller makes
		/// to that array show up in this object and in the next Serialize.
		/// </summary>
		public byte[] CommandLevel
		{
			get
			{
				return this.m_CommandLevel;
			}
			set
			{
				this.m_CommandLevel = value;
			}
		}
		
		public bool Star5Action
		{
			get
			{
				return this.m_Star5Action;
			}
			set
			{
				this.m_Star5Action = value;
			}
		}
		
		public byte Slot
		{
			get
			{
				return this.m_Slot;
			}
			set
			{
				this.m_Slot = value;
			}
		}
		
		public uint WeaponID
		{
			get
			{
				return this.m_WeaponID;
			}
			set
			{
				this.m_WeaponID = value;
			}
		}
		
		public byte WeaponLevel
		{
			get
			{
				return this.m_WeaponLevel;
			}
			set
			{
				this.m_WeaponLevel = value;
			}
		}
		
		public uint Effect
		{
			get
			{
				return this.m_Effect;
			}
			set
			{
				this.m_Effect = value;
			}
		}
		
		public byte EffectRatio
		{
			get
			{
				return this.m_EffectRatio;
			}
			set
			{
				this.m_EffectRatio = value;
			}
		}
		
		/// <summary>
		/// Builds the text by joining fixed key fragments with each value's ToString, and applies
		/// no escaping. Every value is a number or a boolean literal, except CommandLevel, whose
		/// text comes from Serialize_Arr. For example, SamuraiID 12 and SamuraiLevel 3 start the
		/// output as {"SamuraiID":12,"SamuraiLevel":3, and the remaining keys follow the same
		/// pattern.
		/// </summary>
		public override string Serialize()
		{
			// For Star5Action, the conditional writes lowercase true or false, the JSON boolean
			// literals, rather than the capitalised True or False that bool.ToString returns.
			return string.Concat(new string[]
			{
				"{\"SamuraiID\":",
				this.m_SamuraiID.ToString(),
				",\"SamuraiLevel\":",
				this.m_SamuraiLevel.ToString(),
				",\"Type\":",
				this.m_Type.ToString(),
				",\"Rank\":",
				this.m_Rank.ToString(),
				",\"EquipComp\":",
				this.m_EquipComp.ToString(),
				",\"Luck\":",
				this.m_Luck.ToString(),
				",\"EquipHP\":",
				this.m_EquipHP.ToString(),
				",\"EquipAtk\":",
				this.m_EquipAtk.ToString(),
				",\"EquipDef\":",
				this.m_EquipDef.ToString(),
				",\"EquipMAtk\":",
				this.m_EquipMAtk.ToString(),
				",\"EquipMDef\":",
				this.m_EquipMDef.ToString(),
				",\"EquipAgi\":",
				this.m_EquipAgi.ToString(),
				",\"EquipLuck\":",
				this.m_EquipLuck.ToString(),
				",\"EquipFaith\":",
				this.m_EquipFaith.ToString(),
				",\"EquipCare\":",
				this.m_EquipCare.ToString(),
				",\"EquipSp_Atk\":",
				this.m_EquipSp_Atk.ToString(),
				",\"EquipSp_Def\":",
				this.m_EquipSp_Def.ToString(),
				",\"EquipSp_MAtk\":",
				this.m_EquipSp_MAtk.ToString(),
				",\"EquipSp_MDef\":",
				this.m_EquipSp_MDef.ToString(),
				",\"CommandLevel\":",
				aParam.Serialize_Arr(this.m_CommandLevel, false, false),
				",\"Star5Action\":",
				(!this.m_Star5Action) ? "false" : "true",
				",\"Slot\":",
				this.m_Slot.ToString(),
				",\"WeaponID\":",
				this.m_WeaponID.ToString(),
				",\"WeaponLevel\":",
				this.m_WeaponLevel.ToString(),
				",\"Effect\":",
				this.m_Effect.ToString(),
				",\"EffectRatio\":",
				this.m_EffectRatio.ToString(),
				",}"
			});
		}
		
		/// <summary>
		/// Each field is looked up by its key name, so the order of these lines need not match the
		/// order in Serialize. Every field is overwritten on each call. What a missing or
		/// out-of-range entry yields is decided by aParam.Cast, not here.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			this.m_SamuraiID = aParam.Cast<uint>(familyList, "SamuraiID");
			this.m_SamuraiLevel = aParam.Cast<byte>(familyList, "SamuraiLevel");
			this.m_Type = aParam.Cast<byte>(familyList, "Type");
			this.m_Rank = aParam.Cast<byte>(familyList, "Rank");
			this.m_EquipComp = aParam.Cast<byte>(familyList, "EquipComp");
			this.m_Luck = aParam.Cast<byte>(familyList, "Luck");
			this.m_EquipHP = aParam.Cast<int>(familyList, "EquipHP");
			this.m_EquipAtk = aParam.Cast<int>(familyList, "EquipAtk");
			this.m_EquipDef = aParam.Cast<int>(familyList, "EquipDef");
			this.m_EquipMAtk = aParam.Cast<int>(familyList, "EquipMAtk");
			this.m_EquipMDef = aParam.Cast<int>(familyList, "EquipMDef");
			this.m_EquipAgi = aParam.Cast<int>(familyList, "EquipAgi");
			this.m_EquipLuck = aParam.Cast<int>(familyList, "EquipLuck");
			this.m_EquipFaith = aParam.Cast<int>(familyList, "EquipFaith");
			this.m_EquipCare = aParam.Cast<int>(familyList, "EquipCare");
			this.m_EquipSp_Atk = aParam.Cast<int>(familyList, "EquipSp_Atk");
			this.m_EquipSp_Def = aParam.Cast<int>(familyList, "EquipSp_Def");
			this.m_EquipSp_MAtk = aParam.Cast<int>(familyList, "EquipSp_MAtk");
			this.m_EquipSp_MDef = aParam.Cast<int>(familyList, "EquipSp_MDef");
			// CommandLevel is first fetched as a list through GetList and then turned into a byte
			// array by Deserialize_Arr. The result replaces whatever array the field held,
			// including the initial empty one.
			this.m_CommandLevel = aParam.Deserialize_Arr<byte>(aParam.GetList(familyList, "CommandLevel", false));
			// Read with Cast<bool> to pair with the lowercase true or false literal that Serialize
			// writes under this key.
			this.m_Star5Action = aParam.Cast<bool>(familyList, "Star5Action");
			this.m_Slot = aParam.Cast<byte>(familyList, "Slot");
			this.m_WeaponID = aParam.Cast<uint>(familyList, "WeaponID");
			this.m_WeaponLevel = aParam.Cast<byte>(familyList, "WeaponLevel");
			this.m_Effect = aParam.Cast<uint>(familyList, "Effect");
			// EffectRatio is both the last key read here and the last written by Serialize. A new
			// field needs a key added in both methods with the same spelling so that a round trip
			// keeps it.
			this.m_EffectRatio = aParam.Cast<byte>(familyList, "EffectRatio");
		}
	}
}
