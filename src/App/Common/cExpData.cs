/*
 * Holds one level-to-experience pair, read as two ints.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cExpData
    {
        private int m_Level;
        public int Level { get { return m_Level; } }
        private int m_Exp;
        public int Exp { get { return m_Exp; } }

        public void load(cBinaryReader reader)
        {
            m_Level = reader.getInt();
            m_Exp = reader.getInt();
        }
    }
}
