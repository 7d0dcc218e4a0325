   
/*
 * Holds one row of intimacy-level tuning values, read from a binary stream and then exposed only
 * through read-only properties. A new instance has every field at zero, and load must run before
 * the properties mean anything. Load sets the field behind every property in one pass, in a fixed
 * order. The eIntimate kind comes from the caller rather than from the stream, so one record
 * layout serves every kind. No member writes a field outside load, so an instance does not change
 * once it is loaded.
 */
namespace Samurai.App.Common
{
    public class cIntimateData
    {
        // 種別
        private eIntimate m_ID;

        // LV
        private int m_Level;
        // 親密度最小
        private int m_IntimateValueMin;
        // 親密度最大
        private int m_IntimateValueMax;
        // カバーされた時にキャラクターが入れ替わる確率(%)
        private int m_DownHelpRate;
        private int m_PursuitAdditional;
        private int m_HealingRate;
        // カバーされた時に回避する確率(%)
        private int m_AvoidanceRate;
        // 誰かとの捨てキャラクター行動時に合体できる確率(%)
        private int m_CooperationARate;
        // 誰かとの捨てキャラクター行動の同調アニメ再生率(%)
        private int m_CooperationBRate;
        // 誰かとの通常攻撃時の同調アニメ再生率(%)
        private int m_CooperationCRate;
        /// <summary>
        /// Set by the fourth single-byte rate read, right after the level and the two intimacy
        /// bounds, and exposed only through CooperationDRate.
        /// </summary>
        private int m_CooperationDRate;
        // 誰かとの捨てキャラクター行動で回復する確率(%)
        private int m_CooperationHPRate;
        // 誰かとの捨てキャラクター行動で回復する固定値
        private int m_CooperationHPValue;
        // 誰かとの捨てキャラクター行動でCP回復する確率(%)
        private int m_CooperationCPRate;
        // 誰かとの捨てキャラクター行動で回復する固定値
        private int m_CooperationCPValue;

        
        // 誰かとの捨てキャラクター行動でバフを付与する確率(%)
        private int m_CooperationBuffRate;
        // 誰かとの捨てキャラクター行動で付与されるDEF補正値
        private int m_CooperationBuffValueDef;
        // 誰かとの捨てキャラクター行動で付与されるATK補正値
        private int m_CooperationBuffValueAtk;
        // 誰かとの捨てキャラクター行動で付与されるMDEF補正値
        private int m_CooperationBuffValueMDef;
        // 誰かとの捨てキャラクター行動で付与されるMATK補正値
        private int m_CooperationBuffValueMAtk;
        // 誰かとの捨てキャラクター行動で付与されるSPD補正値
        private int m_CooperationBuffValueAgi;
        // 誰かとの捨てキャラクター行動で付与されるLUC補正値
        private int m_CooperationBuffValueLuck;
        // 誰かとの捨てキャラクター行動で付与されるCARE補正値
        private int m_CooperationBuffValueCare;
        // 誰かとの捨てキャラクター行動で付与される防御補正値
        private int m_CooperationBuffValueSPDef;
        // 誰かとの捨てキャラクター行動で付与される攻撃補正値
        private int m_CooperationBuffValueSPAtk;
        // 誰かとの捨てキャラクター行動で上昇する攻撃補正係数
        private int m_CooperationBuffCoeffAtk;
        // 誰かとの捨てキャラクター行動で上昇する防御補正係数
        private int m_CooperationBuffCoeffDef;
        // 誰かとの捨てキャラクター行動で上昇する魔力補正係数
        private int m_CooperationBuffCoeffMAtk;
        // 誰かとの捨てキャラクター行動で上昇する対魔力補正係数
        private int m_CooperationBuffCoeffMDef;
        // 誰かとの捨てキャラクター行動で上昇する速度補正係数
        private int m_CooperationBuffCoeffAgi;
        // 誰かとの捨てキャラクター行動で上昇する幸運補正係数
        private int m_CooperationBuffCoeffLuck;
        // 誰かとの捨てキャラクター行動で上昇する技量補正係数
        private int m_CooperationBuffCoeffCare;
        // 誰かとの捨てキャラクター行動で上昇する特攻補正係数
        private int m_CooperationBuffCoeffSPAtk;
        // 誰かとの捨てキャラクター行動で上昇する特防補正係数
        private int m_CooperationBuffCoeffSPDef;
        // 誰かとの捨てキャラクター行動でのバフの付与最大回数
        private int m_CooperationBuffNumMax;

        // 誰かとの捨てキャラクター行動でブロックする確率(%)
        private int m_CooperationBlockRate;
        // 誰かとの捨てキャラクター行動でブロックするダメージ量
        private int m_CooperationBlockCount;
        // 誰かとの捨てキャラクター行動でブロックする状態異常率(%)
        private int m_CooperationBlockStatusRate;
        
        // 誰かとの捨てキャラクター行動で反射する確率(%)
        private int m_CooperationReflectRate;
        // 誰かとの捨てキャラクター行動で反射するダメージ量
        private int m_CooperationReflectCount;
        // 誰かとの捨てキャラクター行動で反射する状態異常率(%)
        private int m_CooperationReflectStatusRate;


        public cIntimateData(cIntimateData data = null)
        {
            if (data == null) return;
        }


        /// <summary>
        /// 種別
        /// </summary>
        public eIntimate Intimate { get { return m_ID; } }

        /// <summary>
        /// LV
        /// </summary>
        public int Level { get { return m_Level; } }
        /// <summary>
        /// 親密度最小
        /// </summary>
        public int IntimateValueMin { get { return m_IntimateValueMin; } }
        /// <summary>
        /// 親密度最大
        /// </summary>
        public int IntimateValueMax { get { return m_IntimateValueMax; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動時に合体できる確率(%)
        /// </summary>
        public int CooperationARate { get { return m_CooperationARate; } }
        /// <summary>
        /// 誰かとの捨てキャラクター行動の同調アニメ再生率(%)
        /// </summary>
        public int CooperationBRate { get { return m_CooperationBRate; } }
        /// <summary>
        /// 誰かとの通常攻撃時の同調アニメ再生率(%)
        /// </summary>
        public int CooperationCRate { get { return m_CooperationCRate; } }
        /// <summary>
        /// Returns the byte that load reads between CooperationCRate and CooperationHPRate.
        /// </summary>
        public int CooperationDRate { get { return m_CooperationDRate; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動で回復する確率(%)
        /// </summary>
        public int CooperationHPRate { get { return m_CooperationHPRate; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動で回復する固定値
        /// </summary>
        public int CooperationHPValue { get { return m_CooperationHPValue; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動でCP回復する確率(%)
        /// </summary>
        public int CooperationCPRate { get { return m_CooperationCPRate; } }
        /// <summary>
        /// 誰かとの捨てキャラクター行動で回復する固定値
        /// </summary>
        public int CooperationCPValue { get { return m_CooperationCPValue; } }


        /// <summary>
        /// 誰かとの捨てキャラクター行動でバフを付与する確率(%)
        /// </summary>
        public int CooperationBuffRate { get { return m_CooperationBuffRate; } }

        /// <summary>
        /// DEF補正値
        /// </summary>
        public int CooperationBuffValueDef { get { return m_CooperationBuffValueDef; } }
        /// <summary>
        /// ATK補正値
        /// </summary>
        public int CooperationBuffValueAtk { get { return m_CooperationBuffValueAtk; } }
        /// <summary>
        /// MDEF補正値
        /// </summary>
        public int CooperationBuffValueMDef { get { return m_CooperationBuffValueMDef; } }
        /// <summary>
        /// MATK補正値
        /// </summary>
        public int CooperationBuffValueMAtk { get { return m_CooperationBuffValueMAtk; } }
        /// <summary>
        /// SPD補正値
        /// </summary>
        public int CooperationBuffValueAgi { get { return m_CooperationBuffValueAgi; } }
        /// <summary>
        /// LUC補正値
        /// </summary>
        public int CooperationBuffValueLuck { get { return m_CooperationBuffValueLuck; } }
        /// <summary>
        /// CARE補正値
        /// </summary>
        public int CooperationBuffValueCare { get { return m_CooperationBuffValueCare; } }
        /// <summary>
        /// 防御補正値
        /// </summary>
        public int CooperationBuffValueSPDef { get { return m_CooperationBuffValueSPDef; } }
        /// <summary>
        /// 攻撃補正値
        /// </summary>
        public int CooperationBuffValueSPAtk { get { return m_CooperationBuffValueSPAtk; } }
        /// <summary>
        /// 上昇する攻撃補正係数
        /// </summary>
        public int CooperationBuffCoeffAtk { get { return m_CooperationBuffCoeffAtk; } }
        /// <summary>
        /// 上昇する防御補正係数
        /// </summary>
        public int CooperationBuffCoeffDef { get { return m_CooperationBuffCoeffDef; } }
        /// <summary>
        /// 上昇する魔力補正係数
        /// </summary>
        public int CooperationBuffCoeffMAtk { get { return m_CooperationBuffCoeffMAtk; } }
        /// <summary>
        /// 上昇する対魔力補正係数
        /// </summary>
        public int CooperationBuffCoeffMDef { get { return m_CooperationBuffCoeffMDef; } }
        /// <summary>
        /// 上昇する速度補正係数
        /// </summary>
        public int CooperationBuffCoeffAgi { get { return m_CooperationBuffCoeffAgi; } }
        /// <summary>
        /// 上昇する幸運補正係数
        /// </summary>
        public int CooperationBuffCoeffLuck { get { return m_CooperationBuffCoeffLuck; } }
        /// <summary>
        /// 上昇する技量補正係数
        /// </summary>
        public int CooperationBuffCoeffCare { get { return m_CooperationBuffCoeffCare; } }
        /// <summary>
        /// 上昇する特攻補正係数
        /// </summary>
        public int CooperationBuffCoeffSPAtk { get { return m_CooperationBuffCoeffSPAtk; } }
        /// <summary>
        /// 上昇する特防補正係数
        /// </summary>
        public int CooperationBuffCoeffSPDef { get { return m_CooperationBuffCoeffSPDef; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動でのバフの付与最大回数
        /// </summary>
        public int CooperationBuffNumMax { get { return m_CooperationBuffNumMax; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動でブロックする確率(%)
        /// </summary>
        public int CooperationBlockRate { get { return m_CooperationBlockRate; } }
        /// <summary>
        /// 誰かとの捨てキャラクター行動でブロックするダメージ量
        /// </summary>
        public int CooperationBlockCount { get { return m_CooperationBlockCount; } }
        /// <summary>
        /// 誰かとの捨てキャラクター行動でブロックする状態異常率(%)
        /// </summary>
        public int CooperationBlockStatusRate { get { return m_CooperationBlockStatusRate; } }

        /// <summary>
        /// 誰かとの捨てキャラクター行動で反射する確率(%)
        /// </summary>
        public int CooperationReflectRate { get { return m_CooperationReflectRate; } }
        /// <summary>
        /// 誰かとの捨てキャラクター行動で反射するダメージ量
        /// </summary>
        public int CooperationReflectCount { get { return m_CooperationReflectCount; } }
        /// <summary>
        /// 誰かとの捨てキャラクター行動で反射する状態異常率(%)
        /// </summary>
        public int CooperationReflectStatusRate { get { return m_CooperationReflectStatusRate; } }
   


        /// <summary>
        /// Overwrites the fields starting at the reader's current position, using 12 byte reads and
        /// 25 short reads (37 in all) in exactly the order below. Because every read follows the
        /// one before it, the reader ends just past this record, so consecutive records can be read
        /// by calling load on new instances with the same reader.
        /// </summary>
        public void load(eIntimate id, cBinaryReader reader)
        {
            // The kind is not part of the stream data, so nothing checks that it fits the bytes
            // being read; a wrong id silently labels the record.
            m_ID = id;
            // The level is the first read. Changing the width or position of any read from here on
            // shifts every later field onto the wrong bytes, and no error is raised.
            m_Level = reader.getByte();
            // The intimacy bounds are the first two short reads, min before max; swapping these
            // two lines would swap the bounds without any error.
            m_IntimateValueMin = reader.getShort();
            m_IntimateValueMax = reader.getShort();
            // Four byte-sized rates, A through D, follow in a row before the recovery block
            // starts.
            m_CooperationARate = reader.getByte();
            m_CooperationBRate = reader.getByte();
            m_CooperationCRate = reader.getByte();
            m_CooperationDRate = reader.getByte();
            // HP and CP recovery use the same layout: a byte-sized rate followed by a short-sized
            // fixed amount, with HP first.
            m_CooperationHPRate = reader.getByte();
            m_CooperationHPValue = reader.getShort();
            m_CooperationCPRate = reader.getByte();
            m_CooperationCPValue = reader.getShort();
            // The buff rate is a single byte, but the nine buff values and nine coefficients after
            // it are all short reads.
            m_CooperationBuffRate = reader.getByte();
            // Buff values are read in the order Def, Atk, MDef, MAtk, Agi, Luck, Care, SPDef,
            // SPAtk.
            m_CooperationBuffValueDef = reader.getShort();
            m_CooperationBuffValueAtk = reader.getShort();
            m_CooperationBuffValueMDef = reader.getShort();
            m_CooperationBuffValueMAtk = reader.getShort();
            m_CooperationBuffValueAgi = reader.getShort();
            m_CooperationBuffValueLuck = reader.getShort();
            m_CooperationBuffValueCare = reader.getShort();
            m_CooperationBuffValueSPDef = reader.getShort();
            m_CooperationBuffValueSPAtk = reader.getShort();
            // Coefficients use a different order from the values: Atk, Def, MAtk, MDef, Agi, Luck,
            // Care, SPAtk, SPDef. Copying the value order here would load each coefficient into
            // the wrong stat.
            m_CooperationBuffCoeffAtk = reader.getShort();
            m_CooperationBuffCoeffDef = reader.getShort();
            m_CooperationBuffCoeffMAtk = reader.getShort();
            m_CooperationBuffCoeffMDef = reader.getShort();
            m_CooperationBuffCoeffAgi = reader.getShort();
            m_CooperationBuffCoeffLuck = reader.getShort();
            m_CooperationBuffCoeffCare = reader.getShort();
            m_CooperationBuffCoeffSPAtk = reader.getShort();
            m_CooperationBuffCoeffSPDef = reader.getShort();
            // The maximum number of buff applications is read as a short, not as a byte like the
            // rates.
            m_CooperationBuffNumMax = reader.getShort();
            // The block and reflect groups share one layout: a byte rate, a short damage amount,
            // then a byte status-ailment rate.
            m_CooperationBlockRate = reader.getByte();
            m_CooperationBlockCount = reader.getShort();
            // The block group ends here, and the reflect group's rate follows immediately in the
            // stream.
            m_CooperationBlockStatusRate = reader.getByte();
            m_CooperationReflectRate = reader.getByte();
            m_CooperationReflectCount = reader.getShort();
            // This is the last of the 37 reads, so any field added to the end of the stream layout
            // must be read after it.
            m_CooperationReflectStatusRate = reader.getByte();
        }
   
    }
}
