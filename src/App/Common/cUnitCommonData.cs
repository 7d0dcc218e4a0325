using UnityEngine;

using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// ユニットの共通データクラス.
	/// </summary>
	public class cUnitCommonData
    {
		/// <summary>
		/// 武器タイプ.
		/// </summary>
		private eWeaponType			m_WeaponType;

		/// <summary>
		/// 属性耐性.
		/// </summary>
		protected eResistanceDamage	m_ResistanceDamage;

		/// <summary>
		/// 状態異常耐性.
		/// </summary>
		protected eResistanceCondition m_ResistanceCondition;

		/// <summary>
		/// ダウン耐性.
		/// </summary>
		protected eResistanceDown m_ResistanceDown;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cUnitCommonData()
        {
        }

		/// <summary>
		/// 武器タイプ.
		/// </summary>
		public eWeaponType	WeaponType
		{
			get
			{
				return	m_WeaponType;
			}
		}

		/// <summary>
		/// 属性耐性.
		/// </summary>
		public eResistanceDamage ResistanceDamage
		{
			get
			{
				return	m_ResistanceDamage;
			}
		}

		/// <summary>
		/// 状態異常耐性.
		/// </summary>
		public eResistanceCondition ResistanceCondition
		{
			get
			{
				return	m_ResistanceCondition;
			}
		}

		/// <summary>
		/// ダウン耐性.
		/// </summary>
		public eResistanceDown ResistanceDown
		{
			get
			{
				return	m_ResistanceDown;
			}
		}

		/// <summary>
		/// 属性耐性データ.
		/// </summary>
		public cResistanceDamageData ResistanceDamageData
		{
			get
			{
				// Looked up on each read, so the result depends on the game manager's current
				// data.
				return cGameManager.GetInstance().ParamManager.getResistanceDamageData(m_ResistanceDamage);
			}
		}

		/// <summary>
		/// 状態異常耐性データ.
		/// </summary>
		public cResistanceConditionData ResistanceConditionData
		{
			get
			{
				return cGameManager.GetInstance().ParamManager.getResistanceConditionData(m_ResistanceCondition);
			}
		}

		/// <summary>
		/// ダウン耐性データ.
		/// </summary>
		public cResistanceDownData ResistanceDownData
		{
			get
			{
				return cGameManager.GetInstance().ParamManager.getResistanceDownData(m_ResistanceDown);
			}
		}

		/// <summary>
		/// 読み込み.
		/// </summary>
		public virtual void load(cBinaryReader reader)
        {
			// 武器タイプ.
			m_WeaponType			= (eWeaponType)reader.getByte();

			// Record layout: 1 byte for weapon type, then three ushorts; subclasses that override
			// this must read in the same order.
			m_ResistanceDamage		= (eResistanceDamage)reader.getUShort();
			m_ResistanceCondition	= (eResistanceCondition)reader.getUShort();
			m_ResistanceDown		= (eResistanceDown)reader.getUShort();
        }
    }
}
