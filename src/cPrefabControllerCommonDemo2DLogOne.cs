/*
 * A row in a scrolling log list that shows one speaker name and one message. Entry places the row
 * in a grid, links its drag handling to the scroll view and sets the collider used for visibility
 * checks. Awake wires the view-collider enter and exit callbacks so the Display child is active
 * only while the row is inside that collider. Awake must run before Entry or the Name and Message
 * setters, because it fills every field they use.
 */
using System;
using UnityEngine;
using Samurai.UI;

namespace Samurai
{
	namespace App.Common
	{
		public class cPrefabControllerCommonDemo2DLogOne : aPrefabController
		{
			private UILabel m_Name;
			private UILabel m_Message;
			private cMbUIViewColliderEvent m_ViewEvent;

			private UIDragScrollView m_DragScrollView;

			/// <summary>
			/// Child object that is switched on only while the row is inside the view collider; it
			/// starts inactive.
			/// </summary>
			private GameObject	m_Display;

			public cPrefabControllerCommonDemo2DLogOne(aSceneController parentScene):base(parentScene){}

			/// <summary>
			/// Adding the transform to the grid makes the row move with the grid's other rows, and
			/// the scroll view reference makes a drag on the row scroll the list.
			/// </summary>
			public void Entry(UIScrollView view,UIGrid grid,Collider col){

				// 一緒に動くようにパネルに追加する
				grid.AddChild(this.Object.transform);

				// スクロールビューを参照しておく
				m_DragScrollView.scrollView = view;

				// 検知基準となるオブジェクトを設定
				m_ViewEvent.ViewCollider = col;
			}

			//===============================
			// ライフサイクル
			//===============================
			public override void Awake(){

				cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

				this.m_Name = indexer.getGameObject("Name").GetComponent<UILabel>();
				this.m_Message = indexer.getGameObject("Message").GetComponent<UILabel>();
				this.m_Display = indexer.getGameObject("Display");

				this.m_DragScrollView = this.Object.GetComponent<UIDragScrollView>();
				this.m_ViewEvent = this.Object.GetComponent<cMbUIViewColliderEvent>();

				// The event component calls these two handlers, which only toggle m_Display.
				this.m_ViewEvent.onEnter = OnEnter;
				this.m_ViewEvent.onExit = OnExit;
				
				CSTransform.SetSafeActive(this.m_Display,false);

				this.ShowInit();
			}
			
			// 見えた
			private void OnEnter(){
				CSTransform.SetSafeActive(m_Display,true);
			}
			
			// 見えなくなった
			private void OnExit(){
				CSTransform.SetSafeActive(m_Display,false);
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
			}

			/// <summary>
			/// Name and Message are write-only and go straight to the labels, so nothing reads the
			/// text back.
			/// </summary>
			public string Name{
				set{this.m_Name.text = value;}
			}

			public string Message{
				set{this.m_Message.text = value;}
			}
		}
	}
}
