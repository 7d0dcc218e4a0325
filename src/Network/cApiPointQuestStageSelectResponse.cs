/*
 * Holds the server's reply to a point quest stage selection: a response code, the deadline string
 * EndAt, reward entries, InfoID, TotalPoint and a bonus unit list. Deserialize fills every field
 * from the decoded key/value map in one pass. Callers then read the results through the paired
 * properties.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ポイントクエストステージ選択応答.
    /// </summary>
    public class cApiPointQuestStageSelectResponse : aApiResponse
    {
        #region response code

        /// <summary>
        /// Only OK (0) is defined; Deserialize turns the "code" string from the map into this enum
        /// through aParam.Deserialize_Enum.
        /// </summary>
        public enum eCode
        {
            OK = 0, //!< 成功.
        }

        #endregion

        /// <summary>
        /// 応答コード.
        /// </summary>
        private eCode m_code;
        public eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

		/// <summary>
		/// クエストの残り時間を算出するのに必要な期限時刻
		/// </summary>
		private string m_EndAt;
		public string EndAt
		{
			get { return m_EndAt; }
			set { m_EndAt = value; }
		}

        /// <summary>
        /// 報酬情報(取得にずれが発生する可能性あるため報酬IDは送信しない).
        /// </summary>
        private cPointQuestRewardParam[] m_Rewards = new cPointQuestRewardParam[0];
        /// <summary>
        /// Starts as an empty array, so before Deserialize runs the getter yields zero rewards
        /// rather than null.
        /// </summary>
        public cPointQuestRewardParam[] Rewards
        {
            get { return m_Rewards; }
            set { m_Rewards = value; }
        }

        private int m_InfoID;
        public int InfoID
        {
            get { return m_InfoID; }
            set { m_InfoID = value; }
        }

        private int m_TotalPoint;
        public int TotalPoint
        {
            get { return m_TotalPoint; }
            set { m_TotalPoint = value; }
        }

        private cPointQuestBonusUnitParam[] m_BonusUnitList = new cPointQuestBonusUnitParam[0];
        public cPointQuestBonusUnitParam[] BonusUnitList
        {
            get { return m_BonusUnitList; }
            set { m_BonusUnitList = value; }
        }

        /// <summary>
        /// Reads each key from familyList through aParam helpers. InfoID and TotalPoint go through
        /// Cast&lt;int&gt;, and the two arrays go through GetList plus Deserialize_ObjectArr.
        /// Notices fills the notice list that the base response declares. Notices is the only key
        /// fetched with the true flag; Rewards and BonusUnitList pass false.
        /// </summary>
        public override void Deserialize
        (Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_EndAt = aParam.GetString(familyList, "EndAt");
            this.m_Rewards = aParam.Deserialize_ObjectArr<cPointQuestRewardParam>(aParam.GetList(familyList, "Rewards", false), false);
            this.m_InfoID = aParam.Cast<int>(familyList, "InfoID");
            this.m_TotalPoint = aParam.Cast<int>(familyList, "TotalPoint");
            this.m_BonusUnitList = aParam.Deserialize_ObjectArr<cPointQuestBonusUnitParam>(aParam.GetList(familyList, "BonusUnitList", false), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
