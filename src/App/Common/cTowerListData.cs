/*
 * Reads ranking battle schedule records from a binary stream and finds the one currently open.
 * load builds records until the stream is used up, and each record reads a fixed sequence of
 * fields. Lookups go by time or by number and skip disabled records. getCureGemCount finds the
 * record for the game manager's current tower ID and scales its gem cost by a number of seconds.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {
	public class cTowerListData {
		// リスト
		private ArrayList m_Data = new ArrayList();

		// コンストラクタ
		public cTowerListData() {
		}

		// 数取得
		public int Count {
			get {
				return m_Data.Count;
			}
		}

		// ロード
		public void load(cBinaryReader reader) {

            // No record count is stored, so the stream must end exactly at a record boundary.
            // Calling load again appends to the list.
            while ( reader.Reader.BaseStream.Position < reader.Reader.BaseStream.Length )
            {
                m_Data.Add( new cData( reader ) );
            }
		}

		// 現在のランキング戦データ取得(1つのみ)
		// ※重なっている場合は古いのを返す
		public cData getOpenedTower(cTime datetime) {
			cData result = null;
			foreach(cData data in m_Data) {
				if(!data.Enable) {
					continue;
				}
				// Start is inclusive and End exclusive. Among overlapping open records the
				// earliest start wins, and a tie keeps the one earlier in the list.
				if(datetime.Ticks < data.Start.Ticks || datetime.Ticks >= data.End.Ticks) {
					continue;
				}
				if(result == null || result.Start.Ticks > data.Start.Ticks) {
					result = data;
				}
			}
			return result;
		}

		// ランキング戦IDから検索
		public cData getOpenedTower(int No) {
			cData result = null;
			foreach(cData data in m_Data) {
				// Returns the first enabled record with this number; a disabled record with the
				// same number is passed over.
				if(data.No == No && data.Enable) {
					result = data;
					break;
				}
			}
			return result;
		}

		// リスト取得
		public cData[] data {
			get {
				// Returns a new array, so changing it leaves the list untouched.
				return (cData[])m_Data.ToArray(typeof(cData));
			}
		}

		// 回復に必要な白玉数
		public int getCureGemCount(int sec) {
			cGameManager gm = cGameManager.GetInstance();
			if(gm != null) {
				cData data = getOpenedTower(gm.ParamManager.Tower.ID);
				if(data != null) {
					return data.getCureGemCount(sec);
				}
			}
			return 0;
		}

		// ランキング戦データ
		public class cData {
			private ushort m_No;
			private bool m_Enable;
			private ushort m_StartYear;
			private byte m_StartMonth;
			private byte m_StartDay;
			private byte m_StartHour;
			private byte m_StartMinute;
			private ushort m_EndYear;
			private byte m_EndMonth;
			private byte m_EndDay;
			private byte m_EndHour;
			private byte m_EndMinute;
			private ushort m_Reference;
			private int m_Interval;
			private int m_Gems;

			// コンストラクタ
			public cData(cBinaryReader reader) {
				// The read order differs from the declaration order: four ushorts, then eight date
				// bytes, then a flag byte of which only the lowest bit counts, then two ints.
				m_No = reader.getUShort();
				m_StartYear = reader.getUShort();
				m_EndYear = reader.getUShort();
				m_Reference = reader.getUShort();
				m_StartMonth = reader.getByte();
				m_StartDay = reader.getByte();
				m_StartHour = reader.getByte();
				m_StartMinute = reader.getByte();
				m_EndMonth = reader.getByte();
				m_EndDay = reader.getByte();
				m_EndHour = reader.getByte();
				m_EndMinute = reader.getByte();
				m_Enable = (reader.getByte() & 1) != 0;
				m_Interval = reader.getInt();
				m_Gems = reader.getInt();
			}

			// 番号
			public ushort No {
				get {
					return m_No;
				}
			}

			// 有効か?
			public bool Enable {
				get {
					return m_Enable;
				}
			}

			// 開始日時
			public cTime Start {
				get {
					return new cTime(m_StartYear, m_StartMonth, m_StartDay, m_StartHour, m_StartMinute, 0);
				}
			}

			// 終了日時
			public cTime End {
				get {
					return new cTime(m_EndYear, m_EndMonth, m_EndDay, m_EndHour, m_EndMinute, 0);
				}
			}

			// 参照
			public ushort Reference {
				get {
					return m_Reference;
				}
			}

			// 回復間隔(時間)
			public int Interval {
				get {
					return m_Interval;
				}
			}

			// 回復に必要な白玉数
			public int getCureGemCount(int sec) {
				// The cost grows with the seconds given as a share of the whole interval and is
				// rounded up. For example, Interval 2 (7200 s) with Gems 10 and 1800 s gives 2.5,
				// which returns 3.
				float total = m_Interval * 3600;
				float gems = (float)m_Gems * (float)sec / total;
				return (int)Mathf.Ceil(gems);
			}
		}
	}
}
