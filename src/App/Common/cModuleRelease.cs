/*
 * Holds one module's release window and flags as read from the parameter server and reports
 * whether the module is open now. load fills the fields in stream order, and StartTime and EndTime
 * build cTime values from them. InService and RemainingTime compare those values against the game
 * server time, which is fetched through the game manager on each read.
 */
namespace Samurai.App.Common
{
    /// <summary>
    /// モジュールが公開状態にあるかデータ.
    /// </summary>
	public class cModuleRelease
	{
        /// <summary>
        /// Bits of m_Flag; InService checks only OpenFlag.
        /// </summary>
        public const ushort OpenFlag = (1 << 0);    //!< 公開.
        public const ushort DebugOpenFlag = (1 << 1);    //!< デバッグ公開.

        private eModuleRelease  m_ID;		//!< ID.
		private short			m_StartYear;
		private short			m_StartMonth;
		private short			m_StartDay;
        private short           m_StartHour;
		private short			m_EndYear;
		private short			m_EndMonth;
		private short			m_EndDay;
        private short           m_EndHour;
        private ushort          m_Flag;     //!< 公開或いはデバッグ公開フラグを持つ.

		public cModuleRelease()
		{
			// Year, month and day start at 1 so StartTime and EndTime can build a date before
			// load; hours start at 0.
			m_EndYear		= m_StartYear	= 1;
			m_EndMonth		= m_StartMonth	= 1;
			m_EndDay		= m_StartDay	= 1;
		}

        /// <summary>
        /// ID.
        /// </summary>
        public eModuleRelease ID
        {
            get { return this.m_ID; }
        }

        /// <summary>
        /// 公開開始時間.
        /// </summary>
        public cTime StartTime
        {
            get { return new cTime(this.m_StartYear, this.m_StartMonth, this.m_StartDay, this.m_StartHour, 0, 0); }
        }

        /// <summary>
        /// 公開終了時間.
        /// </summary>
        public cTime EndTime
        {
            get { return new cTime(this.m_EndYear, this.m_EndMonth, this.m_EndDay, this.m_EndHour, 0, 0); }
        }

        /// <summary>
        /// 公開中フラグ.
        /// </summary>
        public bool InService
        {
            get
            {
                if ((m_Flag & OpenFlag) != 0)
                {
                    cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;
                    // True only when OpenFlag is set and both compare results hold against the
                    // current server time.
                    if (time.compare(this.StartTime) <= 0 && time.compare(this.EndTime) > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 公開終了までの時間.
        /// </summary>
        public System.TimeSpan RemainingTime
        {
            get
            {
                cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;
                // Computed by EndTime.diff against the server time on every read, so the value
                // changes between calls.
                System.TimeSpan span = this.EndTime.diff(time);

                return span;
            }
        }

        /// <summary>
        /// データの取得.
        /// パラメーターサーバー接続用.
        /// </summary>
        public void load(eModuleRelease id, cBinaryReader reader) 
		{
			m_ID			= id;

            // Eight shorts in this order, start then end, each as year, month, day and hour,
            // followed by the ushort flag. Minutes and seconds are not stored and are zero in
            // StartTime and EndTime.
            m_StartYear = reader.getShort();
            m_StartMonth = reader.getShort();
            m_StartDay = reader.getShort();
            m_StartHour = reader.getShort();
            m_EndYear = reader.getShort();
            m_EndMonth = reader.getShort();
            m_EndDay = reader.getShort();
            m_EndHour = reader.getShort();

            m_Flag = reader.getUShort();
		}

        /// <summary>
        /// デバッグ公開設定.
        /// </summary>
        public void setDebugOpen(bool flag)
        {
            // Overwrites the whole flag: enabling sets only DebugOpenFlag, and disabling clears
            // everything. Both clear OpenFlag, which makes InService false.
            m_Flag = (flag == false) ? (ushort)0 : DebugOpenFlag;
        }

	}
}
