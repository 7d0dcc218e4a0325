/*
 * Models one owned weapon: it wraps a shared cWeaponData row taken from the parameter manager and
 * adds per-instance serial, level, experience, effect, broken, favourite and equip state. Stats
 * are worked out on each read. The data row's base value is scaled by the experience table's
 * growth factor for the current level, then any special bonus is added; that bonus is only
 * attached while the weapon is equipped to a samurai that qualifies. Instances are built from a
 * data ID, a network parameter block or a saved cWeaponAtom, and convertToAtom writes the saved
 * subset back out. cWeaponData loads weapon rows from a binary stream and keeps per-ID new flags
 * in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cWeapon
	{
		/// <summary>
		/// New weapons start with m_Team 0, which Favo reads as not favourite.
		/// </summary>
		private const int TeamStart = 0;

		public static readonly uint MatrialSirialBase	 = 10000000;

		/// <summary>
		/// Shared mask XORed into m_Level and m_EffectRatio on write and again on read. XOR undoes
		/// itself, so any mask gives back the value that was set. Changing the mask while instances
		/// exist makes their stored values read back differently.
		/// </summary>
		public static int XorMask = 0;

		private int Xor(int count)	
		{
			return count ^ XorMask;
		}

		//---------------------------------------------------------------------
		public cWeapon(eWeapon id, uint serial = 0)
		{
			// Looks the data row up by ID through the game manager, so the parameter manager must
			// already be loaded. Effect and ratio start as the row's defaults, and Level and Count
			// start at 1.
			m_Serial    = serial;
			Level		= 1;
			Count		= 1;
			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData(id);
			m_Effect    = m_Data.Effect;
			EffectRatio = m_Data.EffectRatio;
			m_Team      = TeamStart;
		}
		//---------------------------------------------------------------------
		public cWeapon(cWeaponData data, uint serial)
		{
			// Same defaults as the ID constructor, but takes the data row directly and skips the
			// manager lookup.
			m_Serial    = serial;
			Level		= 1;
			Count		= 1;
			m_Data = data;
			m_Effect    = m_Data.Effect;
			EffectRatio = m_Data.EffectRatio;
			m_Team      = TeamStart;
		}
		//---------------------------------------------------------------------
		public cWeapon(cWeapon src) {
			// Copies raw fields, so the masked level and ratio carry over as they are. The data
			// and special-data objects are shared with the source, not cloned.
			m_Serial			= src.m_Serial;
			m_Level				= src.m_Level;
			m_Count				= src.m_Count;
			m_Data				= src.m_Data;
			m_Effect			= src.m_Effect;
			m_EffectRatio		= src.m_EffectRatio;
			m_Equip				= src.m_Equip;
			m_Team				= src.m_Team;
			m_Exp				= src.m_Exp;
			m_Break				= src.Break;
			m_SpecialData		= src.m_SpecialData;
			m_SpecialDataEscape	= src.m_SpecialDataEscape;
		}
		//---------------------------------------------------------------------
		public cWeapon(Network.cWeaponParam param)
		{
			// m_Serial must be set before update, because update rejects a param whose Serial
			// differs from m_Serial; update also repeats the data lookup.
			m_Serial = param.Serial;
			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)param.ID);
			update(param);
		}
		//---------------------------------------------------------------------
		public cWeapon(cWeaponAtom atom) {
			// Restores from a saved atom. Count keeps its field default of 1, and equip state is
			// not read from the atom, so m_Equip starts false.
			m_Serial = atom.m_Serial;
			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData(atom.m_ID);
			Level       = atom.m_Level;
			m_Effect    = atom.m_Effect;
			EffectRatio = atom.m_EffectRatio;
			m_Break     = atom.m_Break;
			m_Team 	    = atom.m_Team;
			Exp = atom.m_Exp;
		}
		//---------------------------------------------------------------------
		private static cExpTable ExpTable
		{
			get
			{
				cGameParamManager gpm = cGameManager.GetInstance().ParamManager;
				return gpm.ExpTable;
			}
		}
		//---------------------------------------------------------------------
		public uint				 Serial				{ get{return m_Serial;} }
		private cWeaponData		 m_Data;
		public cWeaponData		 Data {
			set { m_Data = value;}
			get { return m_Data;}
		}
		public cSamuraiParam			 Param
		{
			get
			{
				// Builds a new cSamuraiParam on every read from the level-scaled stats, which
				// already include any special bonus.
				cSamuraiParam param = new cSamuraiParam( HP, MP, Atk, Def, MAtk, MDef, Agi,
					Luck, Faith, Care, Sp_Atk, Sp_Def, Sp_MAtk, Sp_MDef);
				return param;
			}
		}
		private uint			 m_Serial;
		private int				 m_Level;
		public int				 Level
		{
			set { m_Level = Xor(value);}
			get { return Xor(m_Level);}
		}
		public eWeapon			 ID					{ get{return m_Data.ID;} }
		private int				 m_Exp;
		private eWeaponEffect	 m_Effect;
		private int				 m_EffectRatio;
		private int				 m_Team;
		private bool			 m_Equip;
		private bool			 m_Break;
		private cWeaponSpecialData m_SpecialData;
		private cWeaponSpecialData m_SpecialDataEscape;	// 特殊ステータス退避用
		/// <summary>
		/// A broken weapon reports no element; ElementTrue ignores the broken flag.
		/// </summary>
		public eElement			 Element			{ get{return (m_Break == false) ? m_Data.Element : eElement.None;} }
		public eElement			 ElementTrue		{ get{return m_Data.Element;} }
		public eRare			 Rare				{ get{return m_Data.Rare;} }
		public eWeaponType		 Type				{ get{return m_Data.Type;} }
		public eSex				 Sex				{ get{return m_Data.Sex;} }
		/// <summary>
		/// Each stat is the data row's base value scaled for the current level by FixedParam, plus
		/// the special bonus when special data is attached. Example: base Atk 100 with growth 0.2
		/// gives 120, and a special Atk of 15 makes it 135.
		/// </summary>
		public int				 HP					{ get{return FixedParam( eBattleParameter.Hp, m_Data.HP ) + ((m_SpecialData == null)?0:m_SpecialData.HP);} }
		public int				 MP					{ get{return FixedParam( eBattleParameter.Mp, m_Data.MP ) + ((m_SpecialData == null)?0:m_SpecialData.MP);} }
		public int				 Atk				{ get{return FixedParam( eBattleParameter.Atk, m_Data.Atk ) + ((m_SpecialData == null)?0:m_SpecialData.Atk);} }
		public int				 Def				{ get{return FixedParam( eBattleParameter.Def, m_Data.Def ) + ((m_SpecialData == null)?0:m_SpecialData.Def);} }
		public int				 MAtk				{ get{return FixedParam( eBattleParameter.MAtk, m_Data.MAtk ) + ((m_SpecialData == null)?0:m_SpecialData.MAtk);} }
		public int				 MDef				{ get{return FixedParam( eBattleParameter.MDef, m_Data.MDef ) + ((m_SpecialData == null)?0:m_SpecialData.MDef);} }
		public int				 Agi				{ get{return FixedParam( eBattleParameter.Agi, m_Data.Agi ) + ((m_SpecialData == null)?0:m_SpecialData.Agi);} }
		public int				 Luck				{ get{return FixedParam( eBattleParameter.Luck, m_Data.Luck ) + ((m_SpecialData == null)?0:m_SpecialData.Luck);} }
		public int				 Faith				{ get{return FixedParam( eBattleParameter.Faith, m_Data.Faith ) + ((m_SpecialData == null)?0:m_SpecialData.Faith);} }
		public int				 Care				{ get{return FixedParam( eBattleParameter.Care, m_Data.Care ) + ((m_SpecialData == null)?0:m_SpecialData.Care);} }
		public int				 Sp_Atk				{ get{ return FixedParam(eBattleParameter.Sp_Atk, m_Data.Sp_Atk) + ((m_SpecialData == null) ? 0 : m_SpecialData.Sp_Atk); } }
		public int				 Sp_Def				{ get{ return FixedParam(eBattleParameter.Sp_Def, m_Data.Sp_Def) + ((m_SpecialData == null) ? 0 : m_SpecialData.Sp_Def); } }
		public int				 Sp_MAtk			{ get{ return FixedParam(eBattleParameter.Sp_MAtk, m_Data.Sp_MAtk) + ((m_SpecialData == null) ? 0 : m_SpecialData.Sp_MAtk); } }
		public int				 Sp_MDef			{ get{ return FixedParam(eBattleParameter.Sp_MDef, m_Data.Sp_MDef) + ((m_SpecialData == null) ? 0 : m_SpecialData.Sp_MDef); } }

		/// <summary>
		/// Integer division truncates, so an Sp_Atk of 157 displays as 15.
		/// </summary>
		public int				 Sp_Atk_Disp		{ get{ return Sp_Atk / 10; } }
		public int				 Sp_Def_Disp		{ get{ return Sp_Def / 10; } }
		public int				 Sp_MAtk_Disp		{ get{ return Sp_MAtk / 10; } }
		public int				 Sp_MDef_Disp		{ get{ return Sp_MDef / 10; } }

		/// <summary>
		/// Permil values scale the base stat by level but leave out the special bonus, then divide
		/// by 10 as a float, so 157 becomes 15.7.
		/// </summary>
		public float			 HP_Permil			{ get{return FixedParam( eBattleParameter.Hp, m_Data.HP ) / 10f;} }
		public float			 MP_Permil			{ get{return FixedParam( eBattleParameter.Mp, m_Data.MP ) / 10f;} }
		public float			 Atk_Permil			{ get{return FixedParam( eBattleParameter.Atk, m_Data.Atk ) / 10f;} }
		public float			 Def_Permil			{ get{return FixedParam( eBattleParameter.Def, m_Data.Def ) / 10f;} }
		public float			 MAtk_Permil		{ get{return FixedParam( eBattleParameter.MAtk, m_Data.MAtk ) / 10f;} }
		public float			 MDef_Permil		{ get{return FixedParam( eBattleParameter.MDef, m_Data.MDef ) / 10f;} }
		public float			 Agi_Permil			{ get{return FixedParam( eBattleParameter.Agi, m_Data.Agi ) / 10f;} }
		public float			 Luck_Permil		{ get{return FixedParam( eBattleParameter.Luck, m_Data.Luck ) / 10f;} }
		public float			 Faith_Permil		{ get{return FixedParam( eBattleParameter.Faith, m_Data.Faith ) / 10f;} }
		public float			 Care_Permil		{ get{return FixedParam( eBattleParameter.Care, m_Data.Care ) / 10f; } }
		public float			 Sp_Atk_Permil		{ get{ return FixedParam(eBattleParameter.Sp_Atk, m_Data.Sp_Atk) / 10f; } }
		public float			 Sp_Def_Permil		{ get{ return FixedParam(eBattleParameter.Sp_Def, m_Data.Sp_Def ) / 10f; } }
		public float			 Sp_MAtk_Permil		{ get{ return FixedParam(eBattleParameter.Sp_MAtk, m_Data.Sp_MAtk)/ 10f; } }
		public float			 Sp_MDef_Permil		{ get{ return FixedParam(eBattleParameter.Sp_MDef, m_Data.Sp_MDef)/ 10f; } }

		/// <summary>
		/// Base_ values use exactly the same formula as the plain stat properties, special bonus
		/// included.
		/// </summary>
		public int				 Base_HP			{ get{return FixedParam( eBattleParameter.Hp, m_Data.HP ) + ((m_SpecialData == null)?0:m_SpecialData.HP);} }
		public int				 Base_Atk			{ get{return FixedParam( eBattleParameter.Atk, m_Data.Atk ) + ((m_SpecialData == null)?0:m_SpecialData.Atk);} }
		public int				 Base_Def			{ get{return FixedParam( eBattleParameter.Def, m_Data.Def ) + ((m_SpecialData == null)?0:m_SpecialData.Def);} }
		public int				 Base_MAtk			{ get{return FixedParam( eBattleParameter.MAtk, m_Data.MAtk ) + ((m_SpecialData == null)?0:m_SpecialData.MAtk);} }
		public int				 Base_MDef			{ get{return FixedParam( eBattleParameter.MDef, m_Data.MDef ) + ((m_SpecialData == null)?0:m_SpecialData.MDef);} }
		public int				 Base_Agi			{ get{return FixedParam( eBattleParameter.Agi, m_Data.Agi ) + ((m_SpecialData == null)?0:m_SpecialData.Agi);} }
		public int				 Base_Luck			{ get{return FixedParam( eBattleParameter.Luck, m_Data.Luck ) + ((m_SpecialData == null)?0:m_SpecialData.Luck);} }
		public int				 Base_Faith			{ get{return FixedParam( eBattleParameter.Faith, m_Data.Faith ) + ((m_SpecialData == null)?0:m_SpecialData.Faith);} }
		public int				 Base_Care			{ get{return FixedParam( eBattleParameter.Care, m_Data.Care ) + ((m_SpecialData == null)?0:m_SpecialData.Care);} }
		public int				 Base_Sp_Atk		{ get{return FixedParam( eBattleParameter.Sp_Atk, m_Data.Sp_Atk ) + ((m_SpecialData == null)?0:m_SpecialData.Sp_Atk);} }
		public int				 Base_Sp_Def		{ get{return FixedParam( eBattleParameter.Sp_Def, m_Data.Sp_Def ) + ((m_SpecialData == null)?0:m_SpecialData.Sp_Def);} }
		public int				 Base_Sp_MAtk		{ get{return FixedParam( eBattleParameter.Sp_MAtk, m_Data.Sp_MAtk ) + ((m_SpecialData == null)?0:m_SpecialData.Sp_MAtk);} }
		public int				 Base_Sp_MDef		{ get{return FixedParam( eBattleParameter.Sp_MDef, m_Data.Sp_MDef ) + ((m_SpecialData == null)?0:m_SpecialData.Sp_MDef);} }
		
		public int				 Base_Sp_Atk_Disp	{ get{ return Base_Sp_Atk / 10; } }
		public int				 Base_Sp_Def_Disp	{ get{ return Base_Sp_Def / 10; } }
		public int				 Base_Sp_MAtk_Disp	{ get{ return Base_Sp_MAtk / 10; } }
		public int				 Base_Sp_MDef_Disp	{ get{ return Base_Sp_MDef / 10; } }
		/// <summary>
		/// The special effect replaces the weapon's own effect only when special data is attached
		/// and its effect is not None. The broken flag is not applied here; getEffect applies it.
		/// </summary>
		public eWeaponEffect	 Effect				{ get{ return	(m_SpecialData == null || m_SpecialData.Effect == eWeaponEffect.None)
																				?	m_Effect
																				:	m_SpecialData.Effect;
																		} }
		public eWeaponEffect	 BaseEffect	{ get{ return	m_Effect; } }
		/// <summary>
		/// A broken weapon reports 0; otherwise a positive special ratio wins over the weapon's own
		/// unmasked ratio. Example: own 30 with special 0 gives 30, and with special 50 gives 50.
		/// The setter masks the value and leaves special data alone.
		/// </summary>
		public int				 EffectRatio		{ get{return (m_Break == false)?((m_SpecialData == null || m_SpecialData.EffectRatio <= 0) ? Xor(m_EffectRatio) : m_SpecialData.EffectRatio):0;} set { m_EffectRatio = Xor(value); } }
		public int				 MixValue			{ get{return m_Data.MixValue;} }
		public int				 Exp				{ set{m_Exp = value;} get{return m_Exp;} }
		public bool				 Equip {
			set {
				m_Equip = value;
				// Unequipping drops the special bonus, so stats fall back to the weapon's own
				// values; setting Equip to true never attaches a bonus by itself.
				if( m_Equip == false ) {
					m_SpecialData = null;
				}
			}
			get {
				return m_Equip;
			}
		}
		public bool Break {
			set { m_Break = value; }
			get { return m_Break; }
		}
		/// <summary>
		/// Any non-zero m_Team reads as favourite. Setting Favo writes only 1 or 0, so a FavoValue
		/// of 3 becomes 1 after Favo is set to true.
		/// </summary>
		public bool				 Favo				{ set{m_Team = value ? 1 : 0;} get{return (m_Team!=0);} }
		public int FavoValue {
			set { m_Team = value; }
			get { return m_Team; }
		}
		
		public int				 LevelMax			{
			get{
				return m_Data.LevelMax;
			}
		}
		public int				 Count				{ set{m_Count = value;} get{return m_Count;} }
		/// <summary>
		/// This default of 1 is the Count for constructors that never set it, such as the atom
		/// constructor.
		/// </summary>
		private int				 m_Count = 1;
		//---------------------------------------------------------------------
		public void	SetEquipmentSamurai(cSamurai sam)
		{
			// Cleared first so a previous samurai's bonus never survives a change of owner; a null
			// samurai then also sets Equip to false.
			m_SpecialData	= null;
			if( sam != null ) {
				Equip	= true;
				if( m_Data.SpecialData != null ) {
					// Special data is attached only if the row has it and its check accepts this
					// samurai's ID.
					if( m_Data.SpecialData.check( sam.ID ) == true ) {
						m_SpecialData	= m_Data.SpecialData;
					}
				}
			} else {
				Equip = false;
			}
		}
		//---------------------------------------------------------------------
		public bool CheckLevelMax() {
			bool ret = false;

			// True once Level reaches or passes the data row's LevelMax.
			if (Level < m_Data.LevelMax) {
				ret = false;
			} else {
				ret = true;
			}
			return ret;
		}
		//---------------------------------------------------------------------
		private int FixedParam(eBattleParameter bp, int param)
		{
			// The growth factor comes from the exp table for this level and stat, and the int cast
			// truncates the product toward zero. Example: param 7 with growth 0.1 gives 7.7, which
			// becomes 7; param 100 with growth 0.25 gives 125.
			float adj = 1.0f + ExpTable.getWeaponGrowthParam(Level, bp); 
			return (int)(param * adj);
		}
		//---------------------------------------------------------------------
		public void setEffect(eWeaponEffect eff, int ratio)
		{
			// Replaces the weapon's own effect and ratio; an attached special override still takes
			// precedence in Effect and EffectRatio.
			m_Effect = eff;
			EffectRatio = ratio;
		}
		//---------------------------------------------------------------------
		public eWeaponEffect getEffect()
		{
			// Unlike Effect, this returns None while the weapon is broken.
			return (m_Break == false)?Effect:eWeaponEffect.None;
		}
		//---------------------------------------------------------------------
		public bool checkEquip( cSamurai obj, bool ignore_equiped = false )
		{
			// Checks run in order: a material row is never equippable, and an already equipped
			// weapon is rejected unless ignore_equiped is set. After that the weapon type must
			// match the samurai's. obj is dereferenced from the type check on, so it must not be
			// null by then.
			if( Data.IsMaterial == true ) { return false; }

			if( m_Equip == true && ignore_equiped == false ) { return false; }
			if( m_Data.Type == obj.Data.WeaponType ) {
				// A personal weapon also needs the samurai's ID in its personal list.
				if( m_Data.IsPersonal == true ) {
					if( m_Data.checkPersonal( obj.ID ) == false ) {
						return false;
					}
				}
				// EvsNull accepts any sex; otherwise the sex must match exactly.
				if( m_Data.Sex == eSex.EvsNull ) { return true; }
				if( m_Data.Sex == obj.Sex ) { return true; }
			}
			return false;
		}
		//---------------------------------------------------------------------
		public bool update(Network.cWeaponParam param)
		{
			// A serial mismatch returns false and changes nothing.
			if(m_Serial != param.Serial){ return false; }
			m_Data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)param.ID);
			Level       = param.Level;
			m_Effect    = (eWeaponEffect)param.Effect;
			EffectRatio = param.EffectRatio;
			// A refresh from a network param clears the broken flag and resets Count to 1; equip
			// state and special data stay as they were.
			m_Break     = false;
			m_Team	    = param.Team;
			m_Exp       = (int)param.Exp;
			Count		= 1;
			return true;
		}
		//---------------------------------------------------------------------
		public int SellPrice
		{
			get
			{
				cConstantsWeapon cs						= cGameManager.GetInstance().ParamManager.ConstantsWeapon;
				string			 paramLevelSellPriceEval= cs.SellLevelParamEval;
				// Every "Level" substring in the configured expression is replaced with the
				// current level before it is evaluated. For example, "Level*10" at level 3 becomes
				// "3*10", which evaluates to 30.
				paramLevelSellPriceEval = paramLevelSellPriceEval.Replace("Level", Level.ToString());
				int				 paramLevelSellPrice	= cMath.EvaluateInteger(paramLevelSellPriceEval);

				// Element and effect read the data row, not the special override. Each picks its
				// Exist constant when a value is present and its None constant otherwise.
				int				 paramElement			= (m_Data.Element != eElement.None)
															? ((m_Data.Element != eElement.None)?cs.SellElementParamExist:0)
															: cs.SellElementParamNone;
				int				 paramEffect			= (m_Data.Effect  != eWeaponEffect.None)
															? ((m_Data.Effect  != eWeaponEffect.None )?cs.SellEffectParamExist:0) 
															: cs.SellEffectParamNone;
				// Broken picks SellBrokenExist and intact picks SellBrokenNone.
				int				 paramBroken			= (m_Break == false)
															?cs.SellBrokenNone
															:((m_Break == true)?cs.SellBrokenExist:0);


				// Placeholders are plain substring replacements made in this order. None of the
				// later names contains "Price", so replacing it first leaves them intact.
				string sellPriceEval = cs.SellPriceEval;
				sellPriceEval = sellPriceEval.Replace("Price",			m_Data.Price.ToString());
				sellPriceEval = sellPriceEval.Replace("LevelParam",		paramLevelSellPrice.ToString());
				sellPriceEval = sellPriceEval.Replace("ElementParam",	paramElement.ToString());
				sellPriceEval = sellPriceEval.Replace("EffectParam",	paramEffect.ToString());
				sellPriceEval = sellPriceEval.Replace("BrokenParam",	paramBroken.ToString());
				
				int sellPrice = cMath.EvaluateInteger(sellPriceEval);
				return	sellPrice;
			}
		}
		public bool IsPersonal {	// 固有化武器か
			get { return	m_Data.IsPersonal; }
		}
		public bool IsSpecial {	// 特殊ステータスを持っているか
			get { return	m_SpecialData != null; }
		}
		public cWeaponSpecialData SpecialData {
			get { return		m_SpecialData; }
		}
		/// <summary>
		/// Works as a pair with RecoverySpecialData. This method moves the attached special data
		/// aside, so stats read without the bonus, and returns whether there was any. A second call
		/// before recovery overwrites the saved copy.
		/// </summary>
		public bool EscapeSpecialData() {
			m_SpecialDataEscape	= m_SpecialData;
			m_SpecialData		= null;
			return (m_SpecialDataEscape != null);
		}
		public void RecoverySpecialData() {
			m_SpecialData		= m_SpecialDataEscape;
			// Calling this without a prior escape sets the special data to null.
			m_SpecialDataEscape	= null;
		}
		public uint GetEquipSamuraiSerial {
			get {
				// Returns 0 when the weapon is unequipped or there is no game manager. Otherwise
				// it returns the serial of the first samurai in the player's list whose weapon has
				// the same serial, or 0 if none matches.
				if( Equip == false ) { return 0; }
				cGameManager gm = cGameManager.GetInstance();
				if( gm == null ) { return 0; }
				List<cSamurai>.Enumerator iter = gm.ParamManager.Player.SamuraiList.GetEnumerator();
				while( iter.MoveNext() ) {
					cSamurai sam = iter.Current;
					cWeapon weapon = sam.getWeapon();
					if( weapon == null ) { continue; }
					// Matching is by serial, not by reference, so a copied cWeapon still finds its
					// owner.
					if( Serial == weapon.Serial ) { return	sam.Serial; }
				}
				return	0;
			}
		}
		public bool IsNewSerial {
			get { return m_IsNewSerial; }
			set { m_IsNewSerial = value; }
		}
		private bool m_IsNewSerial	= false;
		public bool	IsNew {
			// Combines the per-ID flag stored in PlayerPrefs with this instance's flag. Setting it
			// false clears both, and the shared per-ID flag is cleared for every weapon of that
			// ID.
			get { return	m_Data.IsNew || m_IsNewSerial; }
			set {
				if( value == true ) {	// trueにするのは新しくサーバーから送られてきたシリアルのみ.
					m_IsNewSerial	= true;
				} else {				// falesは「←」「→」で装備アイコンを見たときのみ.
					m_Data.IsNew	= m_IsNewSerial = false;
				}
			}
		}
		//---------------------------------------------------------------------
		public int addExp(int exp)
		{
			// Returns the number of levels gained. At or above LevelMax nothing happens: the exp
			// is discarded and 0 is returned.
			int level = 0;

			int levelMax = m_Data.LevelMax;

			if (Level < levelMax) {
				cExpTable table = cGameManager.GetInstance().ParamManager.ExpTable;
				// Total exp is capped at the amount needed for the maximum level of this rarity.
				int expLimit = table.getWeaponExpFromLevel(levelMax, Rare);
				exp += m_Exp;
				if (exp > expLimit) {
					exp = expLimit;
				}
				m_Exp = exp;

				// Levels up one step at a time while the total reaches the next level's threshold.
				// Example: at Level 1 with m_Exp 0 and thresholds of 100 for level 2 and 250 for
				// level 3, adding 260 stores 260, reaches Level 3 and returns 2.
				while (Level < levelMax) {
					if (exp >= table.getWeaponExpFromLevel(Level + 1, Rare)) {
						++Level;
						++level;
					} else {
						break;
					}
				}
			}

			return level;
		}

		public eRare getRareMax() {
			return	GetRareMax(m_Data);
		}

		public static eRare GetRareMax(cWeaponData _data) {
			// 進化先をもっているなら「そちらのランク」を返す.
			
			cWeaponData data = _data;
			
			// A null row returns eRare.Level1.
			if (data == null) {
				return eRare.Level1;
			}

			// Follows ProgressWeapon links to the end of the chain, stopping early if a target has
			// no data; the chain must not loop back on itself.
			while (data.ProgressWeapon != eWeapon.None) {
				cWeaponData progressData = cGameManager.GetInstance().ParamManager.getWeaponData(data.ProgressWeapon);
				if (progressData == null) {
					break;
				}
				data = progressData;
			}
			eRare rare = data.Rare;
			return rare;
		}
		//---------------------------------------------------------------------
		public void setMax()
		{
			// Exp is reset before adding exactly the max-level amount, so the capped total lands
			// on the max. If Level already equals LevelMax, addExp returns at once and m_Exp stays
			// 0.
			m_Exp = 0;
			cExpTable table = cGameManager.GetInstance().ParamManager.ExpTable;
			this.addExp(table.getWeaponExpFromLevel(m_Data.LevelMax, Rare));
		}
		//---------------------------------------------------------------------
		public cWeaponAtom	convertToAtom() {
			// Level is stored decoded, so the atom holds plain values; Count and special data are
			// not saved.
			cWeaponAtom ret   = new cWeaponAtom();
			ret.m_Serial      = this.m_Serial;
			ret.m_ID          = this.m_Data.ID;
			ret.m_Level       = this.Level;
			// Saves the weapon's own effect and decoded ratio, without the special override or the
			// broken-means-0 ratio. Restoring from this atom then keeps
			// those values.
			ret.m_Effect      = this.m_Effect;
			ret.m_EffectRatio = Xor(this.m_EffectRatio);
			ret.m_Break       = this.Break;
			ret.m_Team        = this.m_Team;
			ret.m_Equip       = this.m_Equip;
			ret.m_Exp         = this.m_Exp;
			return	ret;
		}
	}


	/// <summary>
	/// Flat serializable record of a weapon's saved state, written by convertToAtom and read by the
	/// cWeapon(cWeaponAtom) constructor; the level and ratio it holds are unmasked.
	/// </summary>
	[Serializable]
	public class cWeaponAtom{
		public uint					m_Serial;
		public eWeapon				m_ID;
		public int					m_Level;
		public eWeaponEffect		m_Effect;
		public int					m_EffectRatio;
		public int					m_Team;
		public bool					m_Break;
		public bool					m_Equip;
		public int					m_Exp;

		public	cWeaponAtom(){
		}
	}


	/// <summary>
	/// Fixed definition of one weapon kind, filled by load from the binary parameter stream. It
	/// holds base stats, flags, progression data and the optional special and personal blocks,
	/// while cWeapon adds per-instance state.
	/// </summary>
	public class cWeaponData : iItemData {
		public			const	int	ProgressItemMax		= 6;
		
		private			eWeapon				m_ID;
		private			eWeapon				m_Actor;
		private			string				m_Name;
		private			eRare				m_Rare;
		private			eElement			m_Element;
		private			eWeaponType			m_Type;
		private			int					m_TypeNo;
		private			eSex				m_Sex;
		private			byte				m_Eval;
		private			eWeaponEffect		m_Effect;
		private			int					m_Ratio;
		private			int					m_MixValue;
		private			cSamuraiParam		m_Param;
		private			int					m_Price;
		private			string				m_Flavor;
		private			eWeapon				m_ProgressWeapon;
		private			eWeaponProgressItem[]	m_ProgressItem;
		private			uint				m_Flags1;
		private			ushort				m_SortNo;
		private			eCharacterType		m_CharacterType;
		private			cWeaponSpecialData	m_SpecialData;
		private			cWeaponPersonalData	m_PersonalData;
		private			string				m_ActorController;
		
		/// <summary>
		/// Bits of m_Flags1, which load reads from a single byte, so only the low eight bits can be
		/// set.
		/// </summary>
		private enum eFlag1 : int {
			Motion		= 0x00000001,
			Special		= 0x00000002,
			Personal	= 0x00000004,
			Material	= 0x00000080,	// 素材画像の仕様で追加
		}
		//---------------------------------------------------------------------
		public	cWeaponData()
			:	base ("Weapon")
		{}


		//---------------------------------------------------------------------
		public static int	Count = 2001;
		//---------------------------------------------------------------------
		private	string	AssetName	{	get	{	return (m_Type.ToString()+string.Format( "{0:000}", m_TypeNo ));	}	}
		//---------------------------------------------------------------------
		protected	override	string	IDtoString			{	get	{	return AssetName;				}	}
		/// <summary>
		/// The asset name is the type name plus a three-digit type number; for example, Bow with
		/// type number 7 gives "Bow007".
		/// </summary>
		protected	override	string	AssetBundleName		{	get	{	return AssetName;				}	}
		
		//---------------------------------------------------------------------
		
		protected	override	string	ThumbAssetBundleName
		{
			get
			{
				// Thumbnails are grouped by weapon type alone.
				return	m_Type.ToString();
			}
		}
		public	override	int		AtlasFrac
		{
			get
			{
				return	0;
			}
		}
		public	override	int		IDtoInt				{	get	{	return (int)ID;					}	}
		public	override	int		IDMax				{	get	{	return	Count;					}	}

		public	override	int		ThumbFrac			{	get	{	return	0;						}	}
		public	override	int		IDtoIntThumb		{	get	{	return	(int)m_Type;			}	}
		public	override	int		category			{	get	{	return	10;						}	}
		public	override	int		IDMaxThumb			{	get	{	return	12;						}	}
		//---------------------------------------------------------------------
		public	eWeapon					ID					{	get	{	return m_ID;					}	}
		public	eWeapon					Actor				{	get	{	return m_Actor;					}	}
		public	string					Name				{	get	{	return m_Name;					}	}
		public	eRare					Rare				{	get	{	return m_Rare;					}	}
		public	eElement				Element				{	get	{	return m_Element;				}	}
		public	eWeaponType				Type				{	get	{	return m_Type;					}	}
		public	eSex					Sex					{	get	{	return m_Sex;					}	}
		public	byte					Eval				{	get	{	return m_Eval;					}	}
		public	eWeaponEffect			Effect				{	get	{	return m_Effect;				}	}
		public	int						EffectRatio			{	get	{	return m_Ratio;					}	}
		public	int						MixValue			{	get	{	return m_MixValue;				}	}
		public	int						HP					{	get	{	return m_Param.HP;				}	}
		public	int						MP					{	get	{	return m_Param.MP;				}	}
		public	int						Atk					{	get	{	return m_Param.Atk;				}	}
		public	int						Def					{	get	{	return m_Param.Def;				}	}
		public	int						MAtk				{	get	{	return m_Param.MAtk;			}	}
		public	int						MDef				{	get	{	return m_Param.MDef;			}	}
		public	int						Agi					{	get	{	return m_Param.Agi;				}	}
		public	int						Luck				{	get	{	return m_Param.Luck;			}	}
		public	int						Faith				{	get	{	return m_Param.Faith;			}	}
		public	int						Care				{	get	{	return m_Param.Care;			}	}
		public	int						Sp_Atk				{	get	{	return m_Param.Sp_Atk;			}	}
		public	int						Sp_Def				{	get	{	return m_Param.Sp_Def;			}	}
		public	int						Sp_MAtk				{	get	{	return m_Param.Sp_MAtk;			}	}
		public	int						Sp_MDef				{	get	{	return m_Param.Sp_MDef;			}	}
		public	int						Price				{	get	{	return m_Price;					}	}
		public	string					Flavor				{	get	{	return m_Flavor;				}	}
		public	eWeapon					ProgressWeapon		{	get	{	return m_ProgressWeapon;		}	}
		/// <summary>
		/// Each flag test masks m_Flags1 with the eFlag1 bit cast to byte.
		/// </summary>
		public	bool					Motion				{	get	{	return ((m_Flags1 & (byte)eFlag1.Motion)		!= 0);	}	}
		public	override ushort			SortNo				{	get	{	return m_SortNo;				}	}
		public	eCharacterType			CharacterType		{	get	{	return m_CharacterType;			}	}
		public	bool					IsMaterial			{	get	{	return ((m_Flags1 & (byte)eFlag1.Material)	!= 0);	}	}	// 素材画像の仕様で追加
		public	bool					IsSpecial			{	get	{	return ((m_Flags1 & (byte)eFlag1.Special)	!= 0);	}	}
		public	bool					IsPersonal			{	get	{	return ((m_Flags1 & (byte)eFlag1.Personal)	!= 0);	}	}
		public	cWeaponSpecialData		SpecialData			{	get	{	return m_SpecialData;			}	}
		public	cWeaponPersonalData		PersonalData		{	get	{	return m_PersonalData;			}	}
		//---------------------------------------------------------------------
		public	void	load(eWeapon id, cBinaryReader reader)
		{
			// Fields are read in the exact order of the binary layout. Changing the order throws
			// off every later read, including the optional blocks and the trailing actor fields.
			m_ID			= id;
			// The text key uses the ID padded to four digits; for example, ID 12 gives
			// CommonWeaponName0012.
			m_Name			= Text.Get(string.Format( "CommonWeaponName{0:0000}", (int)m_ID));
			m_Rare			= (eRare)reader.getByte();
			m_Element		= (eElement)reader.getByte();
			m_Type			= (eWeaponType)reader.getByte();
			m_Sex			= (eSex)reader.getByte();
			m_Eval			= reader.getByte();
			m_Effect		= (eWeaponEffect)reader.getByte();
			m_Ratio			= reader.getByte();
			m_Flags1		= reader.getByte();
			m_TypeNo		= reader.getUShort();
			m_MixValue		= reader.getInt();	// 素材値
			int HPVal				= reader.getInt();
			int MPVal				= reader.getInt();
			int AtkVal				= reader.getInt();
			int DefVal				= reader.getInt();
			int MAtkVal				= reader.getInt();
			int MDefVal				= reader.getInt();
			int AgiVal				= reader.getInt();
			int LuckVal				= reader.getInt();
			int FaithVal			= reader.getInt();
			int CareVal				= reader.getInt();
			int Sp_AtkVal			= reader.getInt();
			int Sp_DefVal			= reader.getInt();
			int Sp_MAtkVal			= reader.getInt();
			int Sp_MDefVal			= reader.getInt();
			// ステータス
			m_Param = new cSamuraiParam(HPVal,MPVal,AtkVal,DefVal,MAtkVal,MDefVal,AgiVal,LuckVal,FaithVal,CareVal,
				Sp_AtkVal,Sp_DefVal,Sp_MAtkVal,Sp_MDefVal);

			m_Price			= reader.getInt();
			m_Flavor  		= Text.Get(string.Format( "CommonWeaponFlavor{0:0000}", (int)m_ID));
			m_ProgressWeapon= (eWeapon)reader.getUShort();
			// There are always six progress item slots, each read as a ushort.
			m_ProgressItem	= new	eWeaponProgressItem[ProgressItemMax];
			for( int i = 0; i < ProgressItemMax; ++i ) {
				m_ProgressItem[i]	= (eWeaponProgressItem)reader.getUShort();
			}
			m_SortNo		= reader.getUShort();
			m_CharacterType	= (eCharacterType)reader.getByte();

			// The special and personal blocks follow only when their flag bit is set, so the flag
			// byte read earlier decides the rest of the layout.
			m_SpecialData	= null;
			if( IsSpecial == true ) {
				m_SpecialData	= new	cWeaponSpecialData();
				m_SpecialData.load( reader );
			}
			if( IsPersonal == true ) {
				m_PersonalData	= new	cWeaponPersonalData();
				m_PersonalData.load( reader );
			}

			// The actor ID and controller name come last, after the optional blocks.
			m_Actor	= (eWeapon)reader.getUShort();
			m_ActorController	= reader.getString();
		}
		//---------------------------------------------------------------------
		public	eWeaponProgressItem getProgressItem( int index )
		{
			// An out-of-range index returns None. load must have run first so that the array
			// exists.
			if( index >= 0 && index < ProgressItemMax ) {
				return	m_ProgressItem[index];
			}
			return	eWeaponProgressItem.None;
		}
		//---------------------------------------------------------------------
		public	string	ActorController
		{
			get	{	
				// Null, empty or "default" falls back to a controller chosen by weapon type: the
				// bow controller, the Kunoichi controller for the four Kunoichi types, or the
				// right-hand controller for every other type.
				if( string.IsNullOrEmpty(m_ActorController) == true || m_ActorController == "default" ) {
					switch( Type ) {
						default:					return "Battle.cMbActorControllerCommonWeaponRight";
						case eWeaponType.Bow:		return "Battle.cMbActorControllerCommonWeaponBow";
						case eWeaponType.Kunoichi1:
						case eWeaponType.Kunoichi2:
						case eWeaponType.Kunoichi3:
						case eWeaponType.Kunoichi4:	return "Battle.cMbActorControllerCommonWeaponKunoichi";
					}
				}

				return	m_ActorController;	
			}
		}
		//---------------------------------------------------------------------
		public	int			LevelMax			{	
			// The max level comes from the exp table by rarity, not from the binary row.
			get	{	return ExpTable.getWeaponLevelLimit(Rare);	}	}
		//---------------------------------------------------------------------
		private static cExpTable ExpTable
		{
			get
			{
				cGameParamManager gpm = cGameManager.GetInstance().ParamManager;
				return gpm.ExpTable;
			}
		}
		//---------------------------------------------------------------------
		public	bool	checkPersonal( eSamurai ID )
		{
			// Returns false when the row has no personal list or ID is None.
			if( m_PersonalData != null && ID != eSamurai.None ) {
				if( m_PersonalData.check( ID ) == true ) {
					return	true;
				}
			}
			return	false;
		}
		//---------------------------------------------------------------------
		public	eSamurai[]	PersonalSamurai
		{ 
			get {
				// Returns null for a weapon that is not personal.
				return m_PersonalData != null ? m_PersonalData.Samurai : null; 
			}
		}
		//---------------------------------------------------------------------
		/**
		 * ステータスの状態を管理するIDを取得するプロパティ.
		 * IDにアクセスすると、IDを管理している変数にアクセスし、そのIDの持っているビット情報を返します。
		 * たとえば、m_Lockの5bit目に反映されていたら、True。
		 */
		public	bool IsNew {
			get
			{
				// A missing key reads as -1, with all bits set, so an ID that was never written
				// counts as new. Example: ID 70 uses key NEW_WPN2 and bit 6, which is flag 64.
				int lockState = PlayerPrefs.GetInt( NewLabel, -1 );
				return (lockState & NewFlag) != 0;
			}
			set
			{
				string newLabel	= NewLabel;
				// Reading, changing and writing back the whole int keeps the other 31 IDs that
				// share this key unchanged.
				int lockState	= PlayerPrefs.GetInt( newLabel, -1 );
				if( value == true ){
					lockState |=  NewFlag;
				}else{
					lockState &= ~NewFlag;
				}
				PlayerPrefs.SetInt( newLabel, lockState );
			}
		}
		//---------------------------------------------------------------------
		/**
		 * NEW管理の文字列を取得するプロパティ.
		 * IDを32で割った商をlabelにして、"NEW_WPN"を付けて返します。
		 * 何故、このような形で返すかというと、playerPrefは（おそらく各IDに対して）少なくとも4byte消費する処理です。
		 * そこで、ビット単位に切り替えることですこしでも使用メモリ減らしているのです。
		 */
		private string NewLabel
		{
			get
			{
				int label	= (int)m_ID >> 5;
				return		"NEW_WPN" + label.ToString();
			}
		}
		//---------------------------------------------------------------------
		/**
		 * NEW管理のビットフラグを取得するプロパティ.
		 * IDを31でビットAND演算をかけた値を、1にシフトした値がNEW管理のビットフラグに割り当てることができます。
		 */
		private int NewFlag
		{
			get
			{
				int bit = (int)m_ID & ((1 << 5) - 1);
				return	1 << bit;	// new bit
			}
		}
		//---------------------------------------------------------------------
		public	static	void	Initialize()
		{
			// Deletes NEW_WPN0 through NEW_WPN62, which covers IDs 0 to 2015. Deleted keys read
			// back as -1, so every weapon reads as new afterwards.
			for( int i = 0, lastKey = 62; i <= lastKey; i++ ) {
				string newLabel = "NEW_WPN" + i.ToString();
				PlayerPrefs.DeleteKey( newLabel );
			}
		}
		//---------------------------------------------------------------------
		public	string	ActorPath
		{
			get {
				// Example: actor 5 gives Actor/Weapon/weapon_0005/weapon_0005.
				return	string.Concat( ActorDirectory, "/", ActorFile );
			}
		}
		//---------------------------------------------------------------------
		public	string	ActorFile
		{
			get {
				return string.Format( "weapon_{0:D4}", (int)m_Actor );
			}
		}
		//---------------------------------------------------------------------
		public	string	ActorDirectory
		{
			get {
				return string.Concat( "Actor/Weapon/", ActorFile );
			}
		}
		//---------------------------------------------------------------------
		private	object	callStaticMethodActorController( string method, object[] parameter )
		{
			if( ActorController == null ) { return	false; }
			// Resolves the controller class by name under Samurai.App and invokes a static method
			// with no target object. An unknown type returns a boxed false.
			System.Type type = System.Type.GetType( "Samurai.App." + ActorController );
			if( type == null ) {
				return	false;
			}
			return	type.InvokeMember( method, System.Reflection.BindingFlags.InvokeMethod, null,null, parameter );
		}
		//-------------------------------------------------------------------------
		public	bool isAttachableLeft()
		{
			// The cast requires the invoked method to return a bool.
			bool	ret	= (bool)callStaticMethodActorController( "isAttachableToLeft", new object[]{} );
			
			return	ret;
		}
		//-------------------------------------------------------------------------
		public	bool isAttachableRight()
		{
			bool	ret	= (bool)callStaticMethodActorController( "isAttachableToRight", new object[]{} );
			
			return	ret;
		}
		//-------------------------------------------------------------------------
		public	bool isShowableLeftInit()
		{
			bool	ret	= (bool)callStaticMethodActorController( "isShowableLeftInit", new object[]{} );
	
			return	ret;
		}
		//-------------------------------------------------------------------------
		public	bool isShowableRightInit()
		{
			bool	ret	= (bool)callStaticMethodActorController( "isShowableRightInit", new object[]{} );
			
			return	ret;
		}
	}
}
