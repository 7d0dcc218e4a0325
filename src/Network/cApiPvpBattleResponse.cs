/*
 * Holds the outcome of one ranking battle: result code, remaining BP, the deck index used on each
 * side, current ranking, battle start time and win flag. It also holds friend data, per-samurai
 * experience, rank-up rewards, samurai data and notices, all read by Deserialize from one decoded
 * map. Its first five fields after the code use the same keys and types as
 * cApiPvpGetParameterResponse.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルを行うリクエスト応答
    /// </summary>
    public class cApiPvpBattleResponse : aApiResponse
    {
        #region response code

        /// <summary>
        /// Code 14 is the one non-OK value defined here. Deserialize reads every other field the
        /// same way whichever code arrives.
        /// </summary>
        public enum eCode
        {
            OK = 0, //!< 成功.
            PvPOpponentNoBattle = 14, //!< 対戦相手がいませんでした.
        }

        #endregion

        /// <summary>
        /// 応答コード.
        /// </summary>
        private eCode m_code;


        /// <summary>
        /// 残りBP
        /// </summary>
        private byte m_Bp;

        /// <summary>
        /// 攻撃側がセットしたデッキ番号
        /// </summary>
        private byte m_AttackDeckIndex;

        /// <summary>
        /// 防衛側がセットしたデッキ番号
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
        /// バトルの勝敗
        /// </summary>
        private bool m_IsWin;

        /// <summary>
        /// フレンド情報
        /// </summary>
        private cFriendParam m_FriendParam;

        /// <summary>
        /// サムライの獲得経験値リスト
        /// バトル後3人のサムライの得た経験値
        /// サムライの配置順になっています。
        /// </summary>
        private int[] m_SamuraiExp = new int[0];

        /// <summary>
        /// 報酬
        /// </summary>
        private cPvpRewardParam[] m_RankUpReward = new cPvpRewardParam[0];

        /// <summary>
        /// サムライ
        /// </summary>
        private cSamuraiParam[] m_Samurais = new cSamuraiParam[0];

        public eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        /// <summary>
        /// BP and both deck indexes are bytes, so their values range from 0 to 255.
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

        public string StartBattleAt
        {
            get { return m_StartBattleAt; }
            set { m_StartBattleAt = value; }
        }

        public bool IsWin
        {
            get { return m_IsWin; }
            set { m_IsWin = value; }
        }

        public int[] SamuraiExp
        {
            get { return m_SamuraiExp; }
            set { m_SamuraiExp = value; }
        }

        public cPvpRewardParam[] RankUpReward
        {
            get { return m_RankUpReward; }
            set { m_RankUpReward = value; }
        }

        /// <summary>
        /// Replaced by a new cFriendParam on every Deserialize call, so a reference obtained
        /// earlier keeps the old data.
        /// </summary>
        public cFriendParam FriendParam
        {
            get { return m_FriendParam; }
            set { m_FriendParam = value; }
        }

        public cSamuraiParam[] Samurais
        {
            get { return m_Samurais; }
            set { m_Samurais = value; }
        }

        /// <summary>
        /// デシリアライズする.
        /// </summary>
        /// <param name="familyList">Family list.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));

            // Each scalar comes through aParam.Cast with the type of its field: byte for Bp and
            // the two deck indexes, uint for Ranking, and bool for IsWin.
            m_Bp = aParam.Cast<byte>(familyList, "Bp");
            m_AttackDeckIndex = aParam.Cast<byte>(familyList, "AttackDeckIndex");
            m_DefenceDeckIndex = aParam.Cast<byte>(familyList, "DefenceDeckIndex");
            m_Ranking = aParam.Cast<uint>(familyList, "Ranking");
            // StartBattleAt stays the raw string from the map; nothing here parses it as a time.
            m_StartBattleAt = aParam.GetString(familyList, "StartBattleAt");
            m_IsWin = aParam.Cast<bool>(familyList, "IsWin");
            // SamuraiExp is read with Deserialize_Arr<int>, the one plain-value array here.
            // Rewards, samurai and notices use Deserialize_ObjectArr instead.
            m_SamuraiExp = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "SamuraiExp", false));
            m_RankUpReward = aParam.Deserialize_ObjectArr<cPvpRewardParam>(aParam.GetList(familyList, "RankUpReward", false), false);
            // A fresh cFriendParam is built first, then fills itself from the nested map that
            // GetHash returns for the FriendParam key.
            m_FriendParam = new cFriendParam();
            m_FriendParam.Deserialize(aParam.GetHash(familyList, "FriendParam"));
            m_Samurais = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(familyList, "Samurais", false), false);
            // Notices alone is read with the true flag; the other lists pass false.
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
