/*
 * Popup for a single login bonus reward: a today or next icon sprite plus an item thumbnail.
 * setThumb must run before setItem. It adopts a thumbnail created elsewhere as a child controller,
 * turns its button off and places it under the "Obj" child. setItem then releases the thumbnail's
 * old atlas, assigns the new item and waits for the new atlas to load.
 */
using System.Collections;

using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Title
{
    public class cPrefabControllerTitleUILoginBonusToday : aPrefabController
    {
        private cPrefabControllerCommonItemThumb m_Thumb;
        private GameObject m_Obj;
        private UISprite m_Label;

        public cPrefabControllerTitleUILoginBonusToday( aSceneController parentScene ) : base( parentScene ) { }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Obj = indexer.getGameObject( "Obj" );
            m_Label = indexer.getGameObject( "Label" ).GetComponent<UISprite>();

            ShowInit();
        }

        public override void Start() { InitializeEnd(); }

        public override void Update()
        {
            if( !IsInitialize ) return;

            if( IsPlaying ) return;
        }

        public void setLabel( bool today )
        {
            // The icon sprite is chosen by name: the today icon when the flag is true, the next
            // icon otherwise.
            if( today ) m_Label.spriteName = "ti_loginbonus_icon_today";
            else m_Label.spriteName = "ti_loginbonus_icon_next";
        }

        public void setThumb( cPrefabControllerCommonItemThumb thumb )
        {
            m_Thumb = thumb;
            m_Thumb.enableButton( false, false );
            AddChildPrefabController( m_Thumb );
            Transform t = m_Thumb.Object.transform;
            t.parent = m_Obj.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
            
        /// <summary>
        /// The old atlas is released before the new item is set, and this coroutine finishes only
        /// after the new atlas has loaded.
        /// </summary>
        public IEnumerator setItem( cItem item )
        {
            yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
            m_Thumb.setItem( item, eItemThumbType.None );
            yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
        }
    }
}
