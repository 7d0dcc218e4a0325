/*
 * Holds the two battle statuses a skill effect refers to. load stores the given ID, then reads the
 * positive status and then the negative status as two unsigned shorts from the reader.
 */
namespace Samurai.App.Common
{
    /// <summary>スキル効果パラメータ</summary>
    public class cSkillEffectData
    {
        /// <summary>スキル効果</summary>
        private eSkillEffect m_ID;
        /// <summary>加算・減算値参照戦闘ステータス</summary>
        private eBattleStatus m_BattleStatusPositive;
        /// <summary>減算限界値ステータス</summary>
        private eBattleStatus m_BattleStatusNegative;
        
        /// <summary>ＩＤ</summary>
        public eSkillEffect ID{get{return m_ID;}}
        
        /// <summary>加算・減算値参照戦闘ステータス</summary>
        public eBattleStatus BattleStatusPositive{get{return m_BattleStatusPositive;}}
        /// <summary>減算限界値参照戦闘ステータス</summary>
        public eBattleStatus BattleStatusNegative{get{return m_BattleStatusNegative;}}
        
        
        /// <summary>効果データ読み込み</summary>
        public void load( eSkillEffect id, cBinaryReader reader )
        {
            m_ID = id;
            // The two statuses are read in this order, so swapping these lines would swap the
            // fields.
            m_BattleStatusPositive = (eBattleStatus)reader.getUShort();
            m_BattleStatusNegative = (eBattleStatus)reader.getUShort();
        }
    }
}
