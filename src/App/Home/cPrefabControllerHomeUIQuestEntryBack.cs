/*
 * Shows a number sprite on the quest entry back panel; setNumber builds the sprite name from the
 * value and resizes it.
 */
namespace Samurai.App.Home
{
    using Samurai.UI;
    using System;
    using UnityEngine;

    public class cPrefabControllerHomeUIQuestEntryBack : aPrefabController
    {
        private UISprite m_Number;

        public cPrefabControllerHomeUIQuestEntryBack(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            // Looks up the "Number" child, which setNumber writes to, so setNumber must come after
            // Awake.
            this.m_Number = indexer.getGameObject("Number").GetComponent<UISprite>();
            base.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !base.IsPlaying)
            {
            }
        }

        public void setNumber(int no)
        {
            // The number is appended to the prefix, so 3 becomes "no_t_p3"; the size is then taken
            // from the new sprite.
            this.m_Number.spriteName = string.Format("no_t_p{0}", no);
            this.m_Number.MakePixelPerfect();
        }
    }
}
