/*
 * Loads and shows a UI prefab above lower panels and runs a short countdown so callers can poll
 * Finished. Create sets the timer, and it only runs down in Update once initialization has ended
 * and nothing is playing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIEncount : aPrefabController
	{

	    float m_Count;

		
		public cPrefabControllerFieldUIEncount( aSceneController parentScene ) : base( parentScene )
		{
			
		}

		/// <summary>
		/// 作成完了まで待ち合わせます.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create()
		{
			// リソースマネージャを取得し、
			cResourceManager rm = ParentScene.ResourceManager;

	        // Countdown in seconds; Update subtracts unscaled frame time, so it keeps running even
	        // when the time scale is zero.
	        m_Count = 0.42f;

			// UIEncount ロード
			cAssetBundle ab = rm.Load("UI/Battle/seni", false);

			while(ab.IsLoading == true){
				yield return null;
			}
			
			// リソースマネージャを取得し、UIObjectのプレハブを生成します.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
	
			ab.Unload(false);
		}

		public override void Awake()
		{
			UIPanel octrlPanelParam = Object.GetComponent<UIPanel>();
	        if (octrlPanelParam != null){
	            // Depth 300 draws this panel over panels with a lower depth.
	            octrlPanelParam.depth = 300;
	        }		

			// 初期化完了を通知します.
			ShowInit();
		}
		
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}
		
		public override void Update()
		{	
			// 初期化が終わってなければなにもしません
			if(IsInitialize == false ){ return; }
			// 再生中もなにもしない
			if(IsPlaying == true ){ return; }

	        m_Count -= Time.unscaledDeltaTime;
		}

		/// <summary>
		/// フェードが終了しているかどうか.
		/// </summary>
		public bool Finished
		{
			get{ return (m_Count <= 0.0f); }
		}
	}
}
