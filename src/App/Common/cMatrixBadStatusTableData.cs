/*
 * Holds one flag per bad status, read from binary table data, and tests either a single battle
 * status or everything an actor currently has against those flags. check converts an eBattleStatus
 * to an eIndex slot. checkActor goes the other way through convertToBattleStatus and asks the
 * actor about each flagged slot. Until load runs, every flag is false.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// マトリックス状態異常テーブルデータ
	/// </summary>
	public class cMatrixBadStatusTableData
	{
		/// <summary>
		/// マトリックス状態異常最大数
		/// </summary>
		private static int c_MatrixBadStatusMax = (int)eIndex.Max;
		
		/// <summary>
		/// マトリックス状態異常
		/// </summary>
		private bool[] m_MatrixBadStatus = new bool[c_MatrixBadStatusMax];

		/// <summary>
		/// マトリックス状態異常への参照取得用プロパティ
		/// </summary>
		public bool[] MatrixBadStatus
		{
			get
			{
				// Hands out the live array rather than a copy, so writes through it change this
				// object's flags.
				return m_MatrixBadStatus;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixBadStatusTableData()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixBadStatusTableData(cMatrixBadStatusTableData data)
		{
			// Copies slot by slot, so the new object owns its own array; a null data throws when
			// its property is read.
			for(int i = 0;i < m_MatrixBadStatus.Length;i++)
			{
				m_MatrixBadStatus[i] = data.MatrixBadStatus[i];
			}
		}

		/// <summary>
		/// チェック指定が一つも無いかどうか
		/// </summary>
		public bool isNoCheck()
		{
			foreach(bool sts in m_MatrixBadStatus)
			{
				if(sts)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// 状態異常を満たしているかのチェック
		/// </summary>
		public bool check(eBattleStatus id)
		{
			// An empty row means no condition: any id returns true here, even one the switch below
			// does not map.
			if(isNoCheck())
			{
				return true;
			}
			
			eIndex convert = eIndex.Incapacitate;
			switch(id)
			{
				case eBattleStatus.Incapacitate:
					convert = eIndex.Incapacitate;
					break;
				case eBattleStatus.Confuse:		
					convert = eIndex.Confuse;
					break;
				case eBattleStatus.Ban_Physical:	
					convert = eIndex.Ban_Physical;
					break;
				case eBattleStatus.Ban_Magic:		
					convert = eIndex.Ban_Magic;
					break;
				case eBattleStatus.Poison:		
					convert = eIndex.Poison;
					break;
				case eBattleStatus.HeavyPoison:	
					convert = eIndex.HeavyPoison;
					break;
				case eBattleStatus.Fear:		
					convert = eIndex.Fear;
					break;
				case eBattleStatus.Debility:		
					convert = eIndex.Debility;
					break;
				case eBattleStatus.Age:					
					convert = eIndex.Age;
					break;
				case eBattleStatus.Angry:		
					convert = eIndex.Angry;
					break;
				// Once at least one flag is set, a status outside the ten mapped ones never
				// matches.
				default:
					return false;
			}
			// For example, Poison maps to slot 4, so the result is whatever byte 4 of the loaded
			// row set.
			return m_MatrixBadStatus[(int)convert];
		}
		
		/// <summary>
		/// 属性をインデックスから状態異常に変換
		/// </summary>
		private eBattleStatus convertToBattleStatus(eIndex index)
		{
			switch(index)
			{
				case eIndex.Incapacitate:			return eBattleStatus.Incapacitate;
				case eIndex.Confuse:				return eBattleStatus.Confuse;
				case eIndex.Ban_Physical:			return eBattleStatus.Ban_Physical;
				case eIndex.Ban_Magic:				return eBattleStatus.Ban_Magic;
				case eIndex.Poison:					return eBattleStatus.Poison;
				case eIndex.HeavyPoison:			return eBattleStatus.HeavyPoison;
				case eIndex.Fear:					return eBattleStatus.Fear;
				case eIndex.Debility:				return eBattleStatus.Debility;
				case eIndex.Age:					return eBattleStatus.Age;
				case eIndex.Angry:					return eBattleStatus.Angry;
			}
			// Values with no status, such as Max, give None, which checkActor skips.
			return eBattleStatus.None;
		}


		/// <summary>
		/// 状態異常を満たしているかのチェック
		/// </summary>
		public bool checkActor(cBattleActor actor)
		{
			// Unlike check, an empty row is not treated as a match here: the loop finds nothing
			// and the method returns false.
			if(actor == null)
			{
				return false;
			}

			for(int i = 0;i < m_MatrixBadStatus.Length;i++)
			{
				// 判定して含まれているものを
				if(m_MatrixBadStatus[i])
				{
					// 変換して
					eBattleStatus id = convertToBattleStatus((eIndex)i);
					if(id == eBattleStatus.None)
					{
						continue;
					}

					// 持っていたら無条件でtrue
					if(actor.checkBattleStatus(id))
					{
						// One matching status is enough, so the flags combine as OR.
						return true;
					}
				}
			}
			return false;
		}
		

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader reader)
		{
			for(int i = 0;i < m_MatrixBadStatus.Length;i++)
			{
				// Reads exactly one byte per slot in eIndex order, ten in total; only the value 1
				// sets a flag, and 0 or any other byte leaves it false.
				m_MatrixBadStatus[i] = (reader.getByte() == 1);
			}
		}

		/// <summary>
		/// マトリックス状態データを扱うためのインデックス
		/// </summary>
		private enum eIndex
		{
			/// <summary>状態異常 行動不能</summary>
			Incapacitate,
			/// <summary>状態異常 混乱</summary>
			Confuse,
			/// <summary>状態異常 物理禁止</summary>
			Ban_Physical,
			/// <summary>状態異常 魔法禁止</summary>
			Ban_Magic,
			/// <summary>状態異常 毒（小）</summary>
			Poison,
			/// <summary>状態異常 毒（大）</summary>
			HeavyPoison,
			/// <summary>状態異常 恐怖</summary>
			Fear,
			/// <summary>状態異常 弱体</summary>
			Debility,
			/// <summary>状態異常 老化</summary>
			Age,
			/// <summary>状態異常 激昂</summary>
			Angry,

			/// <summary>
			/// This is a count marker rather than a status, and it sizes the flag array.
			/// </summary>
			Max,
		}
	}

}
