/*
 * Holds one limited-time quest record. load reads five unsigned shorts in a fixed order, and the
 * end time is set separately from a string. InService compares that end time with the game
 * server's time and clears it once the comparison is not positive, so later calls return false
 * without consulting the clock.
 */
namespace Samurai.App.Common {
	using System;

	/// <summary>期間限定クエスト</summary>
	public class cKeyQuestData {
		/// <summary>作成</summary>
		public cKeyQuestData() {
		} // public cKeyQuestData() {
		/// <summary>ロード</summary>
		public void load(cBinaryReader reader) {
			// The read order must match the record layout: story, key item, key count, minutes,
			// flags.
			this.m_Story = reader.getUShort();
			this.m_Key = (eKeyItem)reader.getUShort();
			this.m_KeyCount = reader.getUShort();
			this.m_Minute = reader.getUShort();
			this.m_Flag = reader.getUShort();
		} // public void load() {

		/// <summary>期限を設定</summary>
		/// <param name="timestr">日付情報</param>
		public void setEndTime(string timestr) {
			this.m_EndTime = new Common.cTime(timestr);
		}

		/// <summary>開催中かどうかを取得する
		/// 期限が過ぎていたら期限をnullにする</summary>
		public bool InService {
			get {
				if (this.m_EndTime == null) {
					return false;
				}

				var time = cGameManager.GetInstance().ParamManager.GameServer.Time;

				// A zero or negative comparison clears m_EndTime, and InService then stays false
				// until setEndTime or the EndTime setter gives a new time.
				if (time.compare(this.EndTime) > 0) {
					return true;
				} else {
					this.m_EndTime = null;
					return false;
				}
			}
		}

		/// <summary>データＩＤ</summary>
		public Int32 Story {
			get {
				return this.m_Story;
			}
		}

		/// <summary>キーアイテム</summary>
		public eKeyItem Key {
			get {
				return this.m_Key;
			}
		}

		/// <summary>キーアイテム使用数</summary>
		public Int32 KeyCount {
			get {
				return this.m_KeyCount;
			}
		}

		/// <summary>期限</summary>
		public cTime EndTime {
			get {
				return this.m_EndTime;
			}
			set {
				this.m_EndTime = value;
			}
		}

		/// <summary>経過時間</summary>
		public Int32 Minute {
			get {
				return this.m_Minute;
			}
		}

		/// <summary>トップかどうか</summary>
		public bool IsTop {
			get {
				// Only bit 0 of the flag word is read: a flag value of 3 gives true, 2 gives
				// false.
				return ((this.m_Flag & 1) != 0);
			}
		}

		private cTime m_EndTime;
		private eKeyItem m_Key;
		private Int32 m_KeyCount;
		private Int32 m_Story;
		private Int32 m_Minute;
		private Int32 m_Flag;
	} // public class cKeyQuestData {
} // namespace Samurai.App.Common {
