/*
 * Holds the equipment creation cost formula as text, read by load as one string through
 * cBinaryReader.getString with an argument of 1024.
 */
namespace Samurai.App.Common {
    public class cConstantsEquipItemData{
        // 装備品作成コスト
        private string m_CreateCostExpression;

        public cConstantsEquipItemData() {
        }
        
        ///<summary>
        /// 装備品作成コスト
        ///</summary>
        public string CreateCostExpression {
            get { return m_CreateCostExpression;}
        }
        
        public void load(cBinaryReader reader) {
            m_CreateCostExpression = reader.getString(1024);
        }
    }
}
