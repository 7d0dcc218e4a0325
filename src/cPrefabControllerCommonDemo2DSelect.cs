/*
 * A two-choice prompt. Open sets both labels, resets the result to -1 and shows the prompt. Update
 * waits for either button to report Release, then stores 1 or 2 and hides the prompt. Callers read
 * SelectNo, which stays -1 until a choice is made.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai
{
	namespace App.Common
	{
		/// <summary>
		/// DemoMov2Dで使う選択肢画面のプレハブです.
		/// </summary>
		public class cPrefabControllerCommonDemo2DSelect : aPrefabController
		{
			private UILabel m_SelectItem1;
			private UILabel m_SelectItem2;

			private cMbUIControlButton m_SelectItem1Button;
			private cMbUIControlButton m_SelectItem2Button;

			/// <summary>
			/// Result of the prompt: -1 while it is open, 1 or 2 after a choice.
			/// </summary>
			private int m_SelectNo;

			public cPrefabControllerCommonDemo2DSelect(aSceneController parentScene):base(parentScene){}

			//===============================
			// ライフサイクル
			//===============================
			public override void Awake(){
				
				// テキスト
				this.m_SelectItem1Button = SearchObjectFromName("Item1").GetComponent<cMbUIControlButton>();
				this.m_SelectItem2Button = SearchObjectFromName("Item2").GetComponent<cMbUIControlButton>();

				// Each label is a "Text" child of its button object.
				this.m_SelectItem1 = SearchObjectFromName("Item1/Text").GetComponent<UILabel>();
				this.m_SelectItem2 = SearchObjectFromName("Item2/Text").GetComponent<UILabel>();
				
				// 表示チェック
				this.ShowInit();
			}
			
			public override void Start(){
				
				this.InitializeEnd();
			}
			
			public override void Update(){
				
				if(this.IsInitialize == false){
					return;
				}
				
				if(this.IsPlaying == true){
					return;
				}

				// 選択肢1
				if(m_SelectItem1Button.State == eBtnState.Release){
					m_SelectNo = 1;
					this.Hide(0.0f);
				}
				// 選択肢2
				else if(m_SelectItem2Button.State == eBtnState.Release){
					// This is checked only when item 1 was not released, so item 1 wins if both
					// buttons report Release in the same frame.
					m_SelectNo = 2;
					this.Hide(0.0f);
				}
			}

			public void Open(string text1,string text2){
								
				// The reset to -1 lets a caller tell "still open" apart from an earlier answer.
				m_SelectNo = -1;
				
				m_SelectItem1.text = text1;
				m_SelectItem2.text = text2;
				
				this.Show(0.0f);
			}

			public int SelectNo{
				get{return m_SelectNo;}
			}
		}
	}
}
