/*
 * Holds the player's and the rival's samurai for a battle, in arrays of cPvpDeck.MAX_SAMURAI_NUM
 * entries. The setters ignore any index outside that range without reporting it, and slots that
 * are never set stay null.
 */
namespace Samurai.App.Pvp
{
    using Common;

	/// <summary>
	/// ・戦闘の元となる情報を格納するコンテナクラス
	/// </summary>
	public class cPvpSrcInfo
    {
		private cSamurai[]			m_Samurai = new cSamurai[ cPvpDeck.MAX_SAMURAI_NUM ];
		private cSamurai[]			m_Rival = new cSamurai[ cPvpDeck.MAX_SAMURAI_NUM ];

        public cSamurai[] Samurai {
            get { return m_Samurai; }
        }

        public cSamurai[] Rival {
            get { return m_Rival; }
        }

        public void setSamurai(int index, cSamurai samurai)
        {
            // A negative index or one at MAX_SAMURAI_NUM or above leaves the array unchanged.
            if (index < 0 || index >= cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            m_Samurai[index] = samurai;
        }

        public void setRival(int index, cSamurai rival)
        {
            if (index < 0 || index >= cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            m_Rival[index] = rival;
        }

	}
}
