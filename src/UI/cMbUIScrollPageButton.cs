/*
 * Shows and hides back and forward buttons beside an NGUI scroll view and turns their presses into
 * page steps. Start caches the two buttons, the UIScrollView on this object, and the grid's UIGrid
 * and UICenterOnChild. Each Update first decides which buttons should be visible by comparing the
 * content bounds with the panel clip region. It then checks both buttons for a release and centers
 * the neighbouring grid child. Nothing runs until all three serialized objects, the scroll view
 * and the center component have been found.
 */
namespace Samurai.UI
{
	using UnityEngine;
	using System.Collections.Generic;
	using System;


	/// <summary>
	/// ScrollPageで使うボタン制御のクラス.
	/// </summary>
	[AddComponentMenu("Samurai/UI/ScrollPageButton")]	
	public class cMbUIScrollPageButton : aMb
	{
		/// <summary>
		/// Any value other than Always lets setButtonActive hide a button when there is no more
		/// content on its side; Always leaves the buttons' active state untouched.
		/// </summary>
		[SerializeField] private UIScrollView.ShowCondition m_ShowCondition = UIScrollView.ShowCondition.OnlyIfNeeded;			//! 表示していい条件
		[SerializeField] private GameObject                 m_ScrollBackObj;											//! 前に戻るボタン
		[SerializeField] private GameObject                 m_ScrollForwardObj;											//! そろげるボタン
		[SerializeField] private GameObject                 m_GridObj;													//! そろげる部分
		
		private cMbUIControlButton m_ButtonBack;
		private cMbUIControlButton m_ButtonForward;
		private UIScrollView       m_ScrollView;
		private UICenterOnChild    m_CenterOnChild;
		private UIGrid             m_Grid;
		
		//----------------------------------------------------------------------
		// ctor
		//----------------------------------------------------------------------
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Start()
		{
			// 関連オブジェクトのキャッシュ
			if(m_ScrollBackObj != null){
				m_ButtonBack = m_ScrollBackObj.GetComponent<cMbUIControlButton>();
			}
			if(m_ScrollForwardObj != null){
				m_ButtonForward = m_ScrollForwardObj.GetComponent<cMbUIControlButton>();
			}
			if(m_GridObj != null){
				m_CenterOnChild = m_GridObj.GetComponent<UICenterOnChild>();
				m_Grid          = m_GridObj.GetComponent<UIGrid>();
			}
			// The scroll view is looked up on this same GameObject, not on m_GridObj.
			m_ScrollView = this.GetComponent<UIScrollView>();
		}
		
		//----------------------------------------------------------------------
		// 更新処理
		//----------------------------------------------------------------------
		/// <summary>
		/// 更新処理.
		/// </summary>
		public void Update()
		{
			// 正しく設定されているかチェック
			if(m_ScrollForwardObj == null || m_ScrollBackObj == null || m_GridObj == null){
				return;
			}
			if(m_ScrollView == null || m_CenterOnChild == null){
				return;
			}
			
			// アクティブの切り替え
			this.setButtonActive();
			
			// ボタンのスクロール
			this.scroll(m_ButtonBack, false);
			this.scroll(m_ButtonForward, true);
		}
		
		
		/// <summary>
		/// ボタンのスクロール.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="forward">方向.</param>
		private void scroll(cMbUIControlButton button, bool forward)
		{
			if(button == null){
				return;
			}
			
			// Acts only in the frame the button reports Release, so one press moves one page; the
			// centered child's index is found by comparing transforms across the grid's child
			// list.
			if(button.State == eBtnState.Release){
				List<Transform> cList = m_Grid.GetChildList();
				int targetIdx = -1;
				GameObject centerObj = m_CenterOnChild.centeredObject;
				// Before any child has been centered there is no reference point, so the press is
				// ignored.
				if(centerObj == null){
					return;
				}
				for(int i = 0; i < cList.Count; i++){
					if(cList[i] == centerObj.transform){
						targetIdx = i;
					}
				}
				
				// 現在位置がわかれば中央位置揃え
				if(targetIdx != -1){
					if(forward){
						// At the ends nothing happens: with 5 children and index 4 centered,
						// forward checks 5 < 5 and stops; with index 0 centered, back checks 0 > 0
						// and stops.
						if(targetIdx + 1 < cList.Count){
							m_CenterOnChild.CenterOn(cList[targetIdx + 1]);
						}
					}else{
						if(targetIdx > 0){
							m_CenterOnChild.CenterOn(cList[targetIdx - 1]);
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// 戻る進むボタンの表示切替え.
		/// </summary>
		private void setButtonActive()
		{
			// Visibility is recomputed every frame; cp holds the clip center in x and y and the
			// clip width and height in z and w.
			if(m_ShowCondition != UIScrollView.ShowCondition.Always){
				// パネルサイズ計算
				UIPanel panel = m_ScrollView.panel;
				if(panel == null){
					panel = this.GetComponent<UIPanel>();
				}
				Vector4 cp = panel.finalClipRegion;
				Bounds b = m_ScrollView.bounds;
				// Half sizes give the distance from the center to an edge, so a width of 400 gives
				// 200; a zero size means no clipping, and the full screen size is used instead.
				float hz = (cp.z != 0) ? cp.z * 0.5f : Screen.width;
				float vt = (cp.w != 0) ? cp.w * 0.5f : Screen.height;
				
				if (m_ScrollView.canMoveHorizontally){
					Vector3 min = b.min;
					// Back shows while content sticks out past the left edge: with cp.x at 0 and
					// hz at 200, bounds starting at -350 pass because -350 < -200.
					if (min.x < cp.x - hz){
						CSTransform.SetSafeActive(m_ScrollBackObj, true);
					}else{
						// The button state is cleared before hiding, so a press still pending is
						// not turned into a scroll by the scroll call later in the same Update.
						m_ButtonBack.StateClear();
						CSTransform.SetSafeActive(m_ScrollBackObj, false);
					}
					Vector3 max = b.max;
					if (max.x > cp.x + hz){
						CSTransform.SetSafeActive(m_ScrollForwardObj, true);
					}else{
						m_ButtonForward.StateClear();
						CSTransform.SetSafeActive(m_ScrollForwardObj, false);
					}
				}

				// We can move
				if (m_ScrollView.canMoveVertically){
					// For vertical movement, back follows content below the bottom edge and
					// forward follows content above the top; when both directions are allowed,
					// this block runs second and sets the final state.
					Vector3 min = b.min;
					if (min.y < cp.y - vt){
						CSTransform.SetSafeActive(m_ScrollBackObj, true);
					}else{
						m_ButtonBack.StateClear();
						CSTransform.SetSafeActive(m_ScrollBackObj, false);
					}
					Vector3 max = b.max;
					if (max.y > cp.y + vt){
						CSTransform.SetSafeActive(m_ScrollForwardObj, true);
					}else{
                    	m_ButtonForward.StateClear();
						CSTransform.SetSafeActive(m_ScrollForwardObj, false);
					}
				}
			}
		}

	}
}
