using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Samurai
{
    // #################################################################################
    /* 
     *  MonoBehaviour mananger base class.
     * 
     */
    // #################################################################################
    public abstract class aMbManager : aMb
    {
        public eDisplayMode m_DisplayMode = 0;
        public string m_Part;

        eLayer m_minLayer;
        bool m_layerInit = false;

        public string	Part
        {
            get { return m_Part; }
            set{ m_Part = value;}
        }

        public eDisplayMode		DisplayMode
        {
            get { return m_DisplayMode; }
            set{ m_DisplayMode = value;}
        }

        public eLayer minLayer
        {
            get { return m_minLayer; }
            set {
                m_minLayer = value;
                m_layerInit = true;
            }
        }

        public bool initMinLayer
        {
            get { return m_layerInit; }
        }

        //! 
        /*!
         * 
         * \brief		initializing object.
         * 
         * \param	なし
         * \param	なし
         * 
         * \return	無し
         */
        public override void Awake()
        {
            Samurai.App.cResourceManager.AddManagerList( this );
        }

        public override void OnDestroy()
        {
            Samurai.App.cResourceManager.RemoveManagerList( this );
        }
    }
}
