/*
 * Holds one cut element of the weapon demo sequence: the gauge flag, branch kind and cut id are
 * fixed at construction, Skip starts at None through the base constructor, and Touch records the
 * input state while the element plays.
 */
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeapon
{
    class cState : cSceneState
    {
        public enum eTouch
        { None, Standby, Done }
        
        public enum eBranch
        { None, Fork, Fix }
        
        public enum eCutID
        { Cut1, Cut2, Cut3 }
        
        public bool m_IsGauge;
        
        public eBranch m_Branch;
        
        public eCutID m_CutID;
        
        public cState(bool isGauge, eBranch branch, eCutID cutID) : base (eSkip.None)
        {
            m_IsGauge   = isGauge;
            
            m_Branch    = branch;
            
            m_CutID     = cutID;
        }
        
        public bool IsGauge
        {
            get
            {
                return m_IsGauge;
            }
        }
        
        public eBranch Branch
        {
            get
            {
                return m_Branch;
            }
        }
        
        public eTouch Touch
        {
            get;
            set;
        }
    } //class cState
} //namespace Galnovo.Demo.SceneWeapon
