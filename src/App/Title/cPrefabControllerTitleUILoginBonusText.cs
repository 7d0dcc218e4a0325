/*
 * Wraps the login bonus text prefab and exposes its one label through the Text property. The login
 * bonus controller writes today's message and then the next day's message into it.
 */
using UnityEngine;

using Samurai.UI;

namespace Samurai.App.Title
{
    public class cPrefabControllerTitleUILoginBonusText : aPrefabController
    {
        private UILabel m_Text;
        public string Text
        {
            get
            {
                return m_Text.text;
            }
            set
            {
                m_Text.text = value;
            }
        }

        public cPrefabControllerTitleUILoginBonusText( aSceneController parentScene ) : base( parentScene ) { }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            // Text reads and writes this label, so Text depends on Awake having run first.
            m_Text = indexer.getGameObject( "Text" ).GetComponent<UILabel>();

            ShowInit();
        }

        public override void Start() { InitializeEnd(); }

        public override void Update()
        {
            if( !IsInitialize ) return;

            if( IsPlaying ) return;
        }
    }
}
