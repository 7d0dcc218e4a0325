/*
 * A button controller for the samurai select scene that only runs the lifecycle: ShowInit in
 * Awake, InitializeEnd in Start, and an Update that returns early and does nothing else.
 */
namespace Samurai.App.PVP
{
    using Common;
    using Samurai.UI;
    using UnityEngine;


    /// <summary>
    /// SelectSamuiScene用ボタン
    /// </summary>
    public class cPrefabControllerPvPSelectSamuraiButton : aPrefabController
    {

        public cPrefabControllerPvPSelectSamuraiButton(aSceneController parentScene)
            : base(parentScene)
        {
        }


        public override void Awake()
        {
            ShowInit();
        }

        public override void Start()
        {
            //　初期化終了
            InitializeEnd();
        }
        public override void Update()
        {
            
            if (!IsInitialize){ return; }
            
            if (IsPlaying) { return; }

            
        }
    }
}
