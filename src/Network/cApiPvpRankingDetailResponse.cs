/*
 * Holds a ranking battle detail split into two sides: samurai, weapons and runes for the offence
 * and the same three for the defence, six arrays in total. It also holds a response code and the
 * notices. Deserialize reads each of the six lists from its own key.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトル詳細応答.
    /// </summary>
    public class cApiPvpRankingDetailResponse : aApiResponse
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
        /// 攻撃側が設定したサムライ.
        /// </summary>
        private cSamuraiParam[] m_Offence = new cSamuraiParam[0];

        /// <summary>
        /// 防衛側が設定したサムライ.
        /// </summary>
        private cSamuraiParam[] m_Defence = new cSamuraiParam[0];

        /// <summary>
        /// 攻撃側が装備した武具.
        /// </summary>
        private cWeaponParam[] m_OffenceWeapon = new cWeaponParam[0];

        /// <summary>
        /// 防衛側が装備した武具.
        /// </summary>
        private cWeaponParam[] m_DefenceWeapon = new cWeaponParam[0];

        /// <summary>
        /// 攻撃側が装備したルーン.
        /// </summary>
        private cRuneParam[] m_OffenceRune = new cRuneParam[0];

        /// <summary>
        /// 防衛側が装備したルーン.
        /// </summary>
        private cRuneParam[] m_DefenceRune = new cRuneParam[0];

        /// <summary>
        /// Written with its full class path; it is the nested eCode, whose only value is OK.
        /// </summary>
        public cApiPvpRankingDetailResponse.eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        /// <summary>
        /// All six arrays start empty, so reading them before Deserialize gives zero entries
        /// instead of null.
        /// </summary>
        public cSamuraiParam[] Offence
        {
            get { return m_Offence; }
            set { m_Offence = value; }
        }

        public cSamuraiParam[] Defence
        {
            get { return m_Defence; }
            set { m_Defence = value; }
        }

        /// <summary>
        /// Weapons are kept per side as cWeaponParam arrays; nothing here links a weapon entry to a
        /// particular samurai.
        /// </summary>
        public cWeaponParam[] OffenceWeapon
        {
            get { return m_OffenceWeapon; }
            set { m_OffenceWeapon = value; }
        }

        public cWeaponParam[] DefenceWeapon
        {
            get { return m_DefenceWeapon; }
            set { m_DefenceWeapon = value; }
        }

        /// <summary>
        /// Runes likewise come as a separate cRuneParam array per side.
        /// </summary>
        public cRuneParam[] OffenceRune
        {
            get { return m_OffenceRune; }
            set { m_OffenceRune = value; }
        }

        public cRuneParam[] DefenceRune
        {
            get { return m_DefenceRune; }
            set { m_DefenceRune = value; }
        }

        /// <summary>
        /// デシリアライズする.
        /// </summary>
        /// <param name="familyList">Family list.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // After the code, the lists are read in offence-then-defence pairs: samurai, then
            // weapons, then runes. Each uses GetList with false and Deserialize_ObjectArr with
            // false, and Notices comes last with true.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            m_Offence = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(familyList, "Offence", false), false);
            m_Defence = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(familyList, "Defence", false), false);
            m_OffenceWeapon = aParam.Deserialize_ObjectArr<cWeaponParam>(aParam.GetList(familyList, "OffenceWeapon", false), false);
            m_DefenceWeapon = aParam.Deserialize_ObjectArr<cWeaponParam>(aParam.GetList(familyList, "DefenceWeapon", false), false);
            m_OffenceRune = aParam.Deserialize_ObjectArr<cRuneParam>(aParam.GetList(familyList, "OffenceRune", false), false);
            m_DefenceRune = aParam.Deserialize_ObjectArr<cRuneParam>(aParam.GetList(familyList, "DefenceRune", false), false);
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
