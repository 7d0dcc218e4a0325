/*
 * Holds the maintenance state: two flags and a message text. Set fills in all three at once, and
 * Clear returns them to false and empty. The fields are public, so they can also be written
 * directly without going through Set.
 */
using UnityEngine;

namespace Samurai.Network
{

    public class cMaintenanceInfomation
    {
        public bool m_IsMaintenance = false;
        public bool m_IsHardwareMaintenance = false;

        public string m_Text = string.Empty;

        public cMaintenanceInfomation()
        {

        }

        public bool IsMaintenance
        {
            get
            {
                return m_IsMaintenance;
            }
        }

        public bool IsHardwareMaintenance
        {
            get
            {
                return m_IsHardwareMaintenance;
            }
        }

        public string Text
        {
            get
            {
                return m_Text;
            }
        }

        public void Set(bool IsMaintenance,bool IsHardwareMaintenance,string Schedule,string Text)
        {
            m_IsMaintenance = IsMaintenance;
            m_IsHardwareMaintenance = IsHardwareMaintenance;
            // The schedule and text are always joined by a newline, so an empty schedule still
            // leaves a leading line break.
            m_Text = Schedule + "\n" + Text;
        }

        public void Clear()
        {
            m_IsMaintenance = false;
            m_IsHardwareMaintenance = false;
            m_Text = string.Empty;
        }

    }
}
