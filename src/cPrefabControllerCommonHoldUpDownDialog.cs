/*
 * A small dialog with plus, minus and close buttons for stepping an integer. Create loads and
 * instantiates the prefab on the UI_Over layer. Update samples the three buttons into flags each
 * frame, and Execute reads those flags in its own loop. Execute changes the value by one within
 * the given bounds, reports each change through a callback, and ends after close by hiding the
 * dialog and waiting until it is inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai
{
	namespace App.Common
	{
		public class cPrefabControllerCommonHoldUpDownDialog:aPrefabController
		{
			private Samurai.UI.cMbUIControlButton m_Plus;			//インクリメントボタン
			private Samurai.UI.cMbUIControlButton m_Minus;			//デクリメントボタン
			private Samurai.UI.cMbUIControlButton m_Close;			//閉じるボタン

			/// <summary>
			/// These flags are set by Update each frame, and Execute reads them as its input.
			/// </summary>
			private bool		m_IsPlus;
			private bool		m_IsMinus;
			private bool		m_IsClose;
	
			/// コンストラクタ.
			public cPrefabControllerCommonHoldUpDownDialog(aSceneController parentScene,bool isEasy = false):base(parentScene){
			}

			public override void Awake(){

				Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

				//ボタン取得
				m_Plus		= indexer.getComponent<Samurai.UI.cMbUIControlButton>("Plus");
				m_Minus		= indexer.getComponent<Samurai.UI.cMbUIControlButton>("Minus");
				m_Close		= indexer.getComponent<Samurai.UI.cMbUIControlButton>("Close");
				
				this.ShowInit();
			}
			
			public override void Start(){
				
				this.InitializeEnd();
			}
			
			public override void Update(){
				
				if(this.IsInitialize == false){return;}
				if(this.IsPlaying == true){return;}
				
				// Both HoldOn and Release count as a press, so plus or minus repeats on every
				// frame the button reports HoldOn.
				m_IsPlus	= (m_Plus.State  == Samurai.eBtnState.HoldOn || m_Plus.State  == Samurai.eBtnState.Release);
				m_IsMinus	= (m_Minus.State == Samurai.eBtnState.HoldOn || m_Minus.State == Samurai.eBtnState.Release);
				// The BackButton flag also closes the dialog.
				m_IsClose	= (m_Close.State == Samurai.eBtnState.Release || this.BackButton);
			}

			public IEnumerator Create(){
				
				cResourceManager rm = this.ParentScene.ResourceManager;
				
				// アセットバンドルを引っ張ってくる
				cAssetBundle ab = rm.Load("UI/Common/UIHoldUpDownDialog",false);
				
				while(ab.IsLoading){
					yield return null;
				}

				rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI_Over,string.Empty);
				
				ab.Unload();
			}

			/// <summary>
			/// UIDialogの座標を指定位置表示範囲に設定する
			/// </summary>
			public void SetPostion(GameObject target,Vector3 position){

				// ターゲットと同じ座標に設定する
				Transform trans = this.Object.transform;
				Vector3 target_pos = target.transform.position;
				// The dialog first takes the target's world position, then the offset is added in
				// local space.
				trans.position = new Vector3(target_pos.x,target_pos.y,target_pos.z);

				// 指定の位置に調整する
				target_pos = trans.localPosition;
				target_pos += position;
				trans.localPosition = target_pos;
			}

			/// <summary>
			/// 現在の値,最小値,最大値,戻り値コールバック
			/// 引数：(現在値 , 増減値)
			/// </summary>
			public IEnumerator Execute(int value,int min,int max,System.Action<int,int> callback){
				
				// Execute waits for Start to finish initialization, so it can be started at the
				// same time as Create.
				while(IsInitialize == false){yield return null;}
				this.Show(0.0f);
				
				while(true){
					
					int value_back = value;
					
					// Plus is checked before minus and minus before close, so close is ignored on
					// any frame where plus or minus is active.
					if(m_IsPlus){ //値を増やした時の処理
						value = Mathf.Min(max,value + 1);
						// The callback runs only when the value actually changes; for example,
						// with value 5 and max 5, a plus press leaves 5 and nothing is reported.
						if(value != value_back){
							if(callback != null){callback(value , 1);}
						}
					}
					else if(m_IsMinus){ //値を減らした時の処理
						value = Mathf.Max(min,value - 1);
						if(value != value_back){
							if(callback != null){callback(value , -1);}
						}
					}
					else if(m_IsClose){ //閉じた時の処理
						break;
					}
					
					// One step at most happens per frame.
					yield return null;
				}

				this.Hide(0.0f);

				// The coroutine finishes only after Hide has deactivated the object.
				while(this.Object.activeSelf){
					yield return null;
				}
			}
		}
	}
}
