using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Samurai
{
    // ################################################################################
    //  aMb class
    // 
    public abstract class aMb : MonoBehaviour
    {
        //! get the Transform with caching.
        private Transform m_transform = null;

        public new Transform transform {
            get { 
                if (m_transform == null) {
                    m_transform = this.gameObject.transform;
                }
                return m_transform;
            }
        }

        //! search the UnityEngine.GameObject.
        public GameObject SearchObjectFromName(string name)
        {
            return cUtility.SearchObjectFromNameFromPath(name, gameObject, true);
        }

        public Dictionary<string, GameObject> SearchObjectFromNames(params string[] names)
        {
            Dictionary<string, GameObject> result = new Dictionary<string, GameObject>();
            cUtility.GameObjectRecursiveProcessFromParentFast(gameObject, o =>
            {
                var i = names.FindIndex(n => o.name == n);
                if (i >= 0)
                {
                    result[names[i]] = o;
                }
                return result.Count == names.Length;
            });
            return result;
        }

        public bool SearchUILabelAndSetText(string name, string text)
        {
            GameObject label = SearchObjectFromName(name);

            if (label != null)
            {
                UILabel uiLabel = label.GetComponent<UILabel>();
                if (uiLabel != null)
                {
                    uiLabel.text = text;
                    return true;
                }
            }

            return false;
        }

        public bool SearchUILabelAndSetTextID(string name, string str_tID)
        {
            string text = Samurai.App.Text.Get(str_tID);
            return SearchUILabelAndSetText(name, text);
        }

        // ------------------------------------------------------------------------
        /*!
         *
         * \brief		initialize.
         * 
         * \param	なし
         * 
         * \return	なし
         *
         * ---------------------------------------
         */
        public virtual void Awake()
        {
            this.useGUILayout = false;
            m_transform = this.gameObject.transform;
        }

        public virtual void OnDestroy()
        {

        }

        public static void printf(object message)
        {
            Debug.Log(message);
        }
    }
}
