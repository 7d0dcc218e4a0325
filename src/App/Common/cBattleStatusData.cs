/*
 * Holds the static definition of each battle status, read from binary parameter data, together
 * with cBattleStatusTargetData, which carries per-target buff formulas. The load methods read
 * fields in a fixed order, so each must match the binary layout exactly, and nothing else in the
 * file sets these fields. After loading, callers get read-only values plus lookups that pick an
 * effect asset by hit kind or a calc slot by index.
 */
namespace Samurai.App.Common
{
	using Network;



	//=================================================================================================================================
	/// <summary>
	/// バトルステータスのパラメータ
	/// </summary>
	//=================================================================================================================================
	public class cBattleStatusData
	{
		/// <summary>
		/// This sets the number of calc target/formula slots; load reads exactly this many pairs,
		/// and the index getters use it as their upper bound.
		/// </summary>
		public const int FormulaMax = 12;
		private eBattleStatus		m_ID;
		private string				m_Name;
		private eBattleStatusIcon	m_BattleStatusIcon;
		private eStatusTrend		m_StatusTrend;
		private eBattleStatusType	m_StatusType;
		private bool				m_ResistClear;
		private bool				m_FlagSwitch;
		private bool				m_FlagReserve;
		private bool				m_FlagIcon;
		private eBattleStatusCalcType m_CalcType;
		private eBattleStatusTarget[]	m_CalcTarget = new eBattleStatusTarget[FormulaMax];
		private string[]			m_CalcFormula = new string[FormulaMax];
		private string				m_HitFormula;
		private string				m_EffParticleHit;
		private string				m_EffParticleMiss;
		private string				m_EffParticleOutside;
		private string				m_EffUIHit;
		private string				m_EffUIMiss;
		private string				m_EffUIOutside;
		private string				m_EffAnnounceLabel;
		private string				m_EffAnnounceImage;
		private string				m_EffVoiceSamurai;
		private string				m_EffVoiceKunoichi;
		private string				m_EffVoiceEnemy;

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		//---------------------------------------------------------------------------------------
		public cBattleStatusData()
		{
 
		}

		public eBattleStatus ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		public eBattleStatusIcon Icon { get { return m_BattleStatusIcon; } }
		public eStatusTrend StatusTrend { get { return m_StatusTrend; } }
		public eBattleStatusType BattleStatusType { get { return m_StatusType; } }
		public bool ResistClear { get { return m_ResistClear; } }
		public bool FlagSwitch { get { return m_FlagSwitch; } }
		public bool FlagReserve { get { return m_FlagReserve; } }
		public bool FlagIcon { get { return m_FlagIcon; } }
		public eBattleStatusCalcType CalcType { get { return m_CalcType; } }
		public string HitFormula { get { return  m_HitFormula; } }
		public string EffParticleHit { get { return m_EffParticleHit; } }
		public string EffParticleMiss { get { return m_EffParticleMiss; } }
		public string EffParticleOutside { get { return m_EffParticleOutside; } }
		public string EffUIHit { get { return m_EffUIHit; } }
		public string EffUIMiss { get { return m_EffUIMiss; } }
		public string EffUIOutside { get { return m_EffUIOutside; } }
		public string EffAnnounceLabel { get { return m_EffAnnounceLabel;  } }
		/// <summary>
		/// The label is resolved through Text.Get on every read, so the text follows whatever table
		/// Text currently holds.
		/// </summary>
		public string EffAnnounceText { get { return Text.Get( EffAnnounceLabel ); } }
		public string EffAnnounceImage { get { return m_EffAnnounceImage; } }
		public string EffVoiceSamurai { get { return m_EffVoiceSamurai; } }
		public string EffVoiceKunoichi { get { return m_EffVoiceKunoichi; } }
		public string EffVoiceEnemy { get { return m_EffVoiceEnemy; } }

		public string getParticleEffect( Samurai.App.Battle.cBattleEffectBuffer.eKind kind, int level )
		{
			string buff = string.Empty;
			switch( kind ) {
				case Samurai.App.Battle.cBattleEffectBuffer.eKind.Hit: buff = EffParticleHit; break;
				case Samurai.App.Battle.cBattleEffectBuffer.eKind.Miss: buff = EffParticleMiss; break;
				case Samurai.App.Battle.cBattleEffectBuffer.eKind.Outside: buff = EffParticleOutside; break;
				default: return string.Empty;
			}
			// The stored name is a format template with level substituted for {0}; for example, a
			// template ending in {0} with level 3 ends in 3. A template that uses a higher
			// placeholder index would make string.Format throw.
			return string.Format( buff, level );
		}
		public string getUIEffect( Samurai.App.Battle.cBattleEffectBuffer.eKind kind )
		{
			switch( kind ) {
				case Samurai.App.Battle.cBattleEffectBuffer.eKind.Hit: return EffUIHit;
				case Samurai.App.Battle.cBattleEffectBuffer.eKind.Miss: return EffUIMiss;
				case Samurai.App.Battle.cBattleEffectBuffer.eKind.Outside: return EffUIOutside;
				// Unknown kinds yield an empty string instead of null.
				default: return string.Empty;
			}
		}

		public eBattleStatusTarget getCalcTarget( int i )
		{
			// Only the upper bound is checked: an index of FormulaMax or more returns a neutral
			// value, while a negative index throws IndexOutOfRangeException.
			if( i >= FormulaMax ) { return eBattleStatusTarget.None; }
			return m_CalcTarget[i];
		}
		public string getCalcFormula( int i )
		{
			if( i >= FormulaMax ) { return string.Empty; }
			return m_CalcFormula[i];
		}

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// 対戦データ読み込み
		/// </summary>
		/// <param name="id"></param>
		/// <param name="reader"></param>
		//---------------------------------------------------------------------------------------
		public void load( eBattleStatus id, cBinaryReader reader )
		{
			m_ID = id;
			// The name uses the length-32 overload of getString, while every later string uses the
			// overload without a length, so the two read differently.
			m_Name = reader.getString( 32 );
			m_BattleStatusIcon = (eBattleStatusIcon)reader.getUShort();
			m_StatusTrend = (eStatusTrend)reader.getByte();
			m_StatusType = (eBattleStatusType )reader.getByte();
			// Only a byte value of exactly 1 reads as true; 0, 2 and any other value read as
			// false.
			m_ResistClear = ( reader.getByte() == 1 )? true : false;
			m_FlagSwitch = ( reader.getByte() == 1 )? true : false;
			m_FlagReserve = ( reader.getByte() == 1 )? true : false;
			m_FlagIcon = ( reader.getByte() == 1 )? true : false;
			m_CalcType = (eBattleStatusCalcType)reader.getByte();
			// Targets and formulas are interleaved in the binary data: each slot reads its target
			// and then its formula before the next slot begins.
			for( int i = 0; i < FormulaMax; i++ ) {
				m_CalcTarget[i] = (eBattleStatusTarget)reader.getUShort();
				m_CalcFormula[i] = reader.getString();
				// Only non-empty formulas are logged, so unused slots stay silent.
				if( m_CalcFormula[i] != string.Empty ) {
					Debug.Log( eTTY.Battle, string.Format( "{0}-{1} : {2}", id, i, m_CalcFormula[i] ) );
				}
			}
			// The remaining strings follow the slots in this fixed order, and inserting or
			// reordering a read shifts every later field.
			m_HitFormula = reader.getString();
			m_EffParticleHit = reader.getString();
			m_EffParticleMiss = reader.getString();
			m_EffParticleOutside = reader.getString();
			m_EffUIHit = reader.getString();
			m_EffUIMiss = reader.getString();
			m_EffUIOutside = reader.getString();
			m_EffAnnounceLabel = reader.getString();
			m_EffAnnounceImage = reader.getString();
			m_EffVoiceSamurai = reader.getString();
			m_EffVoiceKunoichi = reader.getString();
			m_EffVoiceEnemy   = reader.getString();
		}
	}

	//=================================================================================================================================
	/// <summary>
	/// バトルステータスの適用先計算データ
	/// </summary>
	//=================================================================================================================================
	public class cBattleStatusTargetData
	{
		/// <summary>
		/// This is one formula text with integer Min and Max bounds, read in that order by its load
		/// method.
		/// </summary>
		public class cFormula
		{
		    public string	Formula;
		    public int Min;
		    public int Max;
    
			public cFormula() {}
			//---------------------------------------------------------------------------------------
			/// <summary>
			/// 対戦データ読み込み
			/// </summary>
			/// <param name="reader"></param>
			//---------------------------------------------------------------------------------------
			public void load( cBinaryReader reader )
			{
				Formula = reader.getString();
				Min		= reader.getInt();
				Max 	= reader.getInt();
			}
		}

		private eBattleFormulaUnitWork	m_Target;
		private int						m_BuffInit;
		private cFormula				m_BuffFormula = new cFormula();
		private cFormula				m_FinalFormula = new cFormula();


		public cBattleStatusTargetData() {}

		public eBattleFormulaUnitWork	Target { get{ return m_Target; } }
		public int						BuffInit{ get{ return m_BuffInit; } }
		public cFormula					BuffFormula{ get{ return m_BuffFormula; } }
		public cFormula					FinalFormula{ get{ return m_FinalFormula; } }

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="reader"></param>
		//---------------------------------------------------------------------------------------
		public void load( cBinaryReader reader )
		{
			m_Target = (eBattleFormulaUnitWork)reader.getUShort();
			// BuffInit is read as a signed short and widened to int, so negative initial values
			// survive. The buff formula is then read before the final formula.
			m_BuffInit = reader.getShort();
			m_BuffFormula.load( reader );
			m_FinalFormula.load( reader );
		}
	}
}
