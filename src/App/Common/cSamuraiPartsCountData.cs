/*
 * Holds one row of the parts-count table, filled by load from binary in a fixed order. It covers
 * the level, the limit and the count, the stat, agility and care multipliers, and the bonus level,
 * rune and star values.
 */
namespace Samurai.App.Common
{
    /// <summary>
    /// サムライ武具追加データ
    /// </summary>
    public class cSamuraiPartsCountData
	{
		private int m_Level = 0;
		private int m_Count = 0;
        private eExpLimitLevel m_Limit = eExpLimitLevel.None;
		private float m_Mag = 0;
		private float m_AgilityMag = 0;
        private float m_CareMag = 0;
        private int m_AddLevel = 0;
        /// <summary>
        /// Backs the AddRune property.
        /// </summary>
        private int m_AddRuen = 0;
        private int m_Star = 0;

		public cSamuraiPartsCountData()
		{
		}

        /// <summary>
        /// レベル
        /// </summary>
		public int Level
		{
			get{ return m_Level; }
		}

        /// <summary>
        /// 次のレベルまでのやつ
        /// </summary>
		public int Count
		{
			get{ return m_Count; }
		}

        /// <summary>
        /// レベルマックスから使用できるポーションのレアリティ止める
        /// </summary>
        public eExpLimitLevel Limit
        {
            get{ return m_Limit; }
        }

        /// <summary>
		/// 追加比率
        /// </summary>
		public float Mag
		{
			get{ return m_Mag; }
		}

        /// <summary>
        /// 敏捷パラメータ追加比率
        /// </summary>
		public float AgilityMag
		{
			get{ return m_AgilityMag; }
		}

        /// <summary>
        /// わかるおちゃめ度パラメータ追加比率
        /// </summary>
        public float CareMag
        {
            get { return m_CareMag; }
        }

        /// <summary>
        /// 追加レベル
        /// </summary>
        public int AddLevel
        {
            get { return m_AddLevel; }
        }

        /// <summary>
        /// 追加ルーン
        /// </summary>
        public int AddRune
        {
            get { return m_AddRuen; }
        }

        /// <summary>
        /// 星の数
        /// </summary>
        public int Star
        {
            get { return m_Star; }
        }

        /// <summary>
        /// バイナリ読み込み
        /// </summary>
        /// <param name="reader">バイナリ変換クラス</param>
		public void load(cBinaryReader reader)
		{
			// The field order here is the binary layout: two shorts, an int, then six shorts.
			m_Level = reader.getShort();
            m_Limit = (eExpLimitLevel)reader.getShort();
            m_Count = reader.getInt();
			// The three multipliers are stored in hundredths, so a short of 150 gives 1.5.
			m_Mag = reader.getShort() / 100.0f;
			m_AgilityMag = reader.getShort() / 100.0f;
            m_CareMag = reader.getShort() / 100.0f;
            // The bonus values are raw shorts with no scaling.
            m_AddLevel = reader.getShort();
            m_AddRuen = reader.getShort();
            m_Star = reader.getShort();
        }
    }
}
