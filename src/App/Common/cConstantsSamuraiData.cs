/*
 * Holds samurai-related constants read from binary master data: the luck maximum, the deck cost
 * maximum, the starting command experience, a parameter maximum and a level-parameter expression.
 * load reads four ints and then one string, in exactly the field order shown, so the reader must
 * be positioned at the start of this block. Before load runs, the properties return 0 and null.
 */
namespace Samurai.App.Common {
    /// <summary>
    /// 定数マスタのサムライに関する情報へのアクセサ
    /// </summary>
    public class cConstantsSamuraiData {

        ///<summary>
        /// 武将が保持できる幸運値の最大値
        ///</summary>
        private int m_SamuraiLuckMax;
        
        ///<summary>
        /// デッキのコスト最大値
        ///</summary>
        private int m_DeckCostMax;
        
        ///<summary>
        /// 技レベル１時の技の技経験値
        ///</summary>
        private int m_SamuraiCommandExpStart;
        
        ///<summary>
        /// パラメータの最大値（未使用の可能性）
        /// </summary>
        private int m_SamuraiParamMax;

        /// <summary>
        /// レベルパラメータ指数計算式
        /// </summary>
        private string m_ParamExpression;
        
        ///<summary>
        /// コンストラクタ
        ///</summary>
        public cConstantsSamuraiData() {
        }
        
        public int SamuraiLuckMax {
            get {
                return m_SamuraiLuckMax;
            }
        }
        
        public int DeckCostMax {
            get {
                return m_DeckCostMax;
            }
        }
        
        public int SamuraiCommandExpStart {
            get {
                return m_SamuraiCommandExpStart;
            }
        }
        
        public int SamuraiParamMax {
            get {
                return m_SamuraiParamMax;
            }
        }

        public string ParamExpression {
            get {
                return m_ParamExpression;
            }
        }
        
        public void load( cBinaryReader reader ) {
            m_SamuraiLuckMax           = reader.getInt();
            m_DeckCostMax              = reader.getInt();
            m_SamuraiCommandExpStart   = reader.getInt();
            m_SamuraiParamMax          = reader.getInt();
            // The expression is stored as raw text; nothing in this class parses or evaluates it.
            m_ParamExpression          = reader.getString( 1024 );
        }
    } // cConstantsSamuraiData
}//namespace Samurai.App.Common
