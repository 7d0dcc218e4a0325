/*
 * Loads the multiplayer home background prefab from an asset bundle and instantiates it on the UI
 * layer under this controller. Per frame it does no work beyond the shared initialization and
 * playing checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using System;
namespace Samurai.App.Home
{

    public class cPrefabControllerHomeUIMultiPlayBG : aPrefabController
    {
        public cPrefabControllerHomeUIMultiPlayBG(aSceneController parentScene):base(parentScene){}

        //初期化
        public IEnumerator create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            //アセットバンドル読み込み
            cAssetBundle ab = rm.Load("UI/Home/UIMultiPlayBG",false);

            // Polls once per frame until the bundle finishes loading, because ab.Object is read
            // right after this loop.
            while(ab.IsLoading)
            {
                yield return null;
            }
            //生成
            GameObject instance = rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI);

            // Unload(false) runs only after instantiation, so the live UI instance keeps its
            // loaded assets.
            ab.Unload(false);
        }

        public override void Awake(){
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if( IsInitialize == false ){
                return;
            }
            if(IsPlaying){
                return;
            }
        }

        public override void OnDestroy()
        {
        }
    }
}
