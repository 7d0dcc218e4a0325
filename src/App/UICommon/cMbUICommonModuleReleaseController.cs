/*
 * Shows or hides a UI element depending on whether the module chosen in the inspector has been
 * released for the player. The check runs each time the object is enabled. The hide style either
 * sets a UIRect's alpha to zero or deactivates the whole GameObject.
 */
using UnityEngine;
using Samurai.App.Home;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonModuleRelease")]
    public class cMbUICommonModuleReleaseController : aMb
    {
        private enum eHideType
        {
            AlphaZero,
            Deactivate,
        }

        [SerializeField]
        private eModuleRelease m_ModuleID;
        [SerializeField]
        private eHideType m_HideType;

        private UIRect m_UIRect;

        private void OnEnable()
        {
            this.apply();
        }

        private void apply()
        {
            // Starts false, so a None module ID or a missing game manager both hide the element.
            bool released = false;
            if (m_ModuleID != eModuleRelease.None)
            {
                var main = cGameManager.GetInstance();
                if (main != null)
                {
                    released = main.ParamManager.ManagementData.checkModuleRelease(m_ModuleID);
                }
            }

            switch (m_HideType)
            {
                case eHideType.AlphaZero:
                    {
                        this.getUIRect().alpha = (!(released)) ? 0f : 1f;
                    }
                    break;
                case eHideType.Deactivate:
                    {
                        // Once the object is deactivated, OnEnable cannot rerun this check until
                        // something else reactivates it.
                        CSTransform.SetSafeActive(base.gameObject, released);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fetches the UIRect on this object on first use, adds one if none exists, and caches it
        /// for later calls.
        /// </summary>
        private UIRect getUIRect()
        {
            if (m_UIRect == null)
            {
                UIRect rect = base.GetComponent<UIRect>();
                if (rect == null)
                {
                    rect = base.gameObject.AddComponent<UIRect>();
                }
                m_UIRect = rect;
            }
            return m_UIRect;
        }
    }
}
