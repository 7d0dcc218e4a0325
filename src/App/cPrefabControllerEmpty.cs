/*
 * A minimal prefab controller for parts with no behaviour of their own. Awake runs the base
 * show-initialisation, Start marks initialisation done, and Update is empty.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App
{
    public class cPrefabControllerEmpty : aPrefabController
    {
        public cPrefabControllerEmpty(aSceneController parentScene)
            : base(parentScene)
        {
        }
        public override void Awake()
        {
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
        }
    }
}
