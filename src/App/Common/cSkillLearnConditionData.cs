/*
 * Holds one skill learn condition. load keeps the given ID and reads the battle skill type and
 * then the slot number as two unsigned shorts.
 */
namespace Samurai.App.Common
{
    /// <summary>スキル習得条件パラメータ</summary>
    public class cSkillLearnConditionData
    {
        public int ID { get; private set; }
        public eBattleSkillType BattleSkillType { get; private set; }
        public int Slot { get; private set; }
        
        /// <summary>効果データ読み込み</summary>
        public void load( int id, cBinaryReader reader )
        {
            ID = id;
            BattleSkillType = (eBattleSkillType)reader.getUShort();
            Slot = reader.getUShort();
        }
    }
}
