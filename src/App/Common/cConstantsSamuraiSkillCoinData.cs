/*
 * Holds skill-coin constants read from binary master data: base values for samurai, skills, the
 * two ougi variants, skill experience and ougi experience, two rarity tables and an expression
 * string. load reads them in a fixed order and replaces the two rarity tables with arrays sized
 * eRare.Max. The getter-named members are read-only properties, not methods; only the two rarity
 * lookups take an argument.
 */
namespace Samurai.App.Common {
    public class cConstantsSamuraiSkillCoinData {
        ///<summary>
        /// 武将ごとののスキルコイン生成
        ///</summary>
        private int m_SkillCoinSamuraiBase;
        
        ///<summary>
        /// 武将毎のスキルコイン(レアリティ補正用オブジェクト)
        ///</summary>
        private int[] m_SkillCoinSamuraiRare  = new int[4];

        ///<summary>
        /// 奥義(ほしくずら)のスキルコイン生成
        ///</summary>
        private int m_SkillCoinOugiTrue;
        
        ///<summary>
        /// 奥義(つくもがみ)のスキルコイン生成
        ///</summary>
        private int m_SkillCoinOugiFalse;
       
        ///<summary>
        /// スキルごとののスキルコイン生成
        ///</summary>
        private int m_SkillCoinSkillBase;
        
        ///<summary>
        /// スキル毎のスキルコイン(レアリティ補正用オブジェクト)
        ///</summary>
        private int[] m_SkillCoinSkillRare  = new int[4];

        ///<summary>
        /// スキル経験値のスキルコイン生成
        ///</summary>
        private int m_SkillCoinSkillExpBase;
        
        ///<summary>
        /// 奥義経験値のスキルコイン生成
        ///</summary>
        private int m_SkillCoinOugiBase;

        ///<summary>
        /// 奥義経験値のスキルコイン生成
        ///</summary>
        private int m_SkillCoinOugiExpBase;
        
        ///<summary>
        /// スキルコイン算出計算
        ///</summary>
        private string m_SkillCoinEval;

        public cConstantsSamuraiSkillCoinData() {
        }
       
        ///<summary>
        /// 武将ごとののスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinSamuraiBase
        {
            get { return m_SkillCoinSamuraiBase; }
        }
        
        ///<summary>
        /// 奥義(ほしくずら)のスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinOugiTrue
        {
            get { return m_SkillCoinOugiTrue; }
        }

        ///<summary>
        /// 奥義(つくもがみ)のスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinOugiFalse
        {
            get { return m_SkillCoinOugiFalse; }
        }
        
        ///<summary>
        /// スキルごとののスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinSkillBase
        {
            get { return m_SkillCoinSkillBase; }
        }
        
        ///<summary>
        /// スキル経験値のスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinSkillExpBase {
            get { return m_SkillCoinSkillExpBase; }
        }
        
        ///<summary>
        /// 奥義経験値のスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinOugiBase
        {
            get { return m_SkillCoinOugiBase; }
        }

        ///<summary>
        /// 奥義経験値のスキルコイン生成を返します
        ///</summary>
        public int getSkillCoinOugiExpBase
        {
            get { return m_SkillCoinOugiExpBase; }
        }
        
        ///<summary>
        /// スキルコイン算出計算を返します
        ///</summary>
        public string SkillCoinEval
        {
            get { return m_SkillCoinEval; }
        }
        
        ///<summary>
        /// getter
        ///</summary>
        public int getSkillCoinSamuraiRare(eRare rare) {
            // The array is resized to eRare.Max in load(), but only indexes 0 through 4 are filled; higher
            // rarities read 0.
            return m_SkillCoinSamuraiRare[(int)rare];
        }
        
        ///<summary>
        /// getter
        ///</summary>
        public int getSkillCoinSkillRare(eRare rare) {
            // Same lookup as getSkillCoinSamuraiRare but for the skill table, which is the second
            // rarity table read in load.
            return m_SkillCoinSkillRare[(int)rare];
        }

        public void load( cBinaryReader reader ) {
            m_SkillCoinSamuraiBase     = reader.getInt();
            
            // Replaces the four-element array from the field initializer; the loop below writes
            // index 4, so eRare.Max must be at least 5.
            m_SkillCoinSamuraiRare     = new int[(int)eRare.Max];
            for(int i = 0; i <= 4; i++) {
                m_SkillCoinSamuraiRare[i] = reader.getInt();
            }
            
            // The true and false ougi values are read as two consecutive ints, in that order.
            m_SkillCoinOugiTrue        = reader.getInt();
            m_SkillCoinOugiFalse       = reader.getInt();
            
            m_SkillCoinSkillBase       = reader.getInt();
            m_SkillCoinSkillRare       = new int[(int)eRare.Max];
            // The same five-int layout as the samurai rarity table, read after the skill base
            // value.
            for(int i = 0; i <= 4; i++) {
                m_SkillCoinSkillRare[i] = reader.getInt();
            }
            m_SkillCoinSkillExpBase    = reader.getInt();
            
            m_SkillCoinOugiBase        = reader.getInt();
            
            m_SkillCoinOugiExpBase     = reader.getInt();
            // The expression string is the last item in the block and is stored as text without
            // parsing.
            m_SkillCoinEval            = reader.getString(1024);
        }
    }//cConstantsSamuraiSkillCoinData
}//namespace Samurai.App.Common
