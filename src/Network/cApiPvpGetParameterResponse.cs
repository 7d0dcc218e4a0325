/*
 * Holds the current ranking battle state: response code, BP, attack and defence deck indexes,
 * current ranking and the battle start time string. Deserialize fills these from the decoded map
 * along with the notices. The field set, key names and types match the first part of
 * cApiPvpBattleResponse.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルの情報を更新するレスポンス情報
    /// </summary>
    public class cApiPvpGetParameterResponse : aApiResponse
    {
        #region response code

        public enum eCode
        {
            OK = 0, //!< 成功.
        }

        #endregion

        /// <summary>
        /// 応答コード.
        /// </summary>
        private eCode m_code;

        /// <summary>
        /// 現在のBP.
        /// </summary>
        private byte m_Bp;

        /// <summary>
        /// 攻撃側がセットしたデッキ番号.
        /// </summary>
        private byte m_AttackDeckIndex;

        /// <summary>
        /// 防衛側がセットしたデッキ番号.
        /// </summary>
        private byte m_DefenceDeckIndex;

        /// <summary>
        /// 現在の順位
        /// </summary>
        private uint m_Ranking;

        /// <summary>
        /// PvPバトルを開始した日時
        /// </summary>
        private string m_StartBattleAt;

        /// <summary>
        /// The type is written with its full class path, but it is the same nested eCode, whose
        /// only value is OK.
        /// </summary>
        public cApiPvpGetParameterResponse.eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        /// <summary>
        /// BP and the deck indexes are bytes, limiting them to 0 through 255; Ranking is a uint.
        /// </summary>
        public byte Bp
        {
            get { return m_Bp; }
            set { m_Bp = value; }
        }

        public byte AttackDeckIndex
        {
            get { return m_AttackDeckIndex; }
            set { m_AttackDeckIndex = value; }
        }

        public byte DefenceDeckIndex
        {
            get { return m_DefenceDeckIndex; }
            set { m_DefenceDeckIndex = value; }
        }

        public uint Ranking
        {
            get { return m_Ranking; }
            set { m_Ranking = value; }
        }

        /// <summary>
        /// Stored exactly as the string under StartBattleAt; no time conversion happens here.
        /// </summary>
        public string StartBattleAt
        {
            get { return m_StartBattleAt; }
            set { m_StartBattleAt = value; }
        }

        /// <summary>
        /// デシリアライズする.
        /// </summary>
        /// <param name="familyList">Family list.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Reads code, then each scalar through aParam.Cast with its field's type, then
            // StartBattleAt through GetString. Notices comes last, with the true flag.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));

            m_Bp = aParam.Cast<byte>(familyList, "Bp");
            m_AttackDeckIndex = aParam.Cast<byte>(familyList, "AttackDeckIndex");
            m_DefenceDeckIndex = aParam.Cast<byte>(familyList, "DefenceDeckIndex");
            m_Ranking = aParam.Cast<uint>(familyList, "Ranking");
            m_StartBattleAt = aParam.GetString(familyList, "StartBattleAt");
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
