/*
 * Draws a page indicator into a UILabel on this object, with one mark per grid child and a filled
 * mark for the child the grid's UICenterOnChild has centered. Start caches the references and
 * remembers the centered object. Update rebuilds the text only when that object changes.
 */
namespace Samurai.UI
{
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	
	
	/// <summary>
	/// ScrollPageで使うマーク制御のクラス.
	/// </summary>
	[AddComponentMenu("Samurai/UI/ScrollPageMark")]	
	public class cMbUIScrollPageMark : aMb
	{
		[SerializeField] private GameObject m_GridObj;														//! そろげる部分
		[SerializeField] private GameObject m_ScrollViewObj;												//! スクロールビュー
		
		private UIScrollView    m_ScrollView;
		private UICenterOnChild m_CenterOnChild;
		private UIGrid          m_Grid;
		private UILabel         m_Label;
		private GameObject      m_CenterObj;
		
		//----------------------------------------------------------------------
		// ctor
		//----------------------------------------------------------------------
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Start()
		{
			// 関連オブジェクトのキャッシュ
            if(m_ScrollViewObj != null){
                m_ScrollView = m_ScrollViewObj.GetComponent<UIScrollView>();
            }
            if(m_GridObj != null){
                m_CenterOnChild = m_GridObj.GetComponent<UICenterOnChild>();
                m_Grid = m_GridObj.GetComponent<UIGrid>();
            }
			m_Label = this.GetComponent<UILabel>();
			// Because the centered object is recorded here, the label stays empty until centering
			// first moves to a different child.
			m_CenterObj = m_CenterOnChild.centeredObject;
			m_Label.text = string.Empty;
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
			if(m_ScrollViewObj == null || m_GridObj == null){
				return;
			}
			if(m_ScrollView == null || m_CenterOnChild == null || m_Grid == null || m_Label == null){
				return;
			}
			
			// パレット表示させるだけ
			this.setLabelActive();
		}
		
		/// <summary>
		/// ラベルのアクティブ表示.
		/// </summary>
		private void setLabelActive()
		{
			// Comparing with the last seen object skips the rebuild on frames where the page did
			// not change.
			if(m_CenterObj == m_CenterOnChild.centeredObject){
				return;
			}
			
			List<Transform> cList = m_Grid.GetChildList();
			int targetIdx = -1;
			// The new object is stored before the null check, so a change to null is also
			// remembered and the label keeps its last text.
			m_CenterObj = m_CenterOnChild.centeredObject;
			if(m_CenterObj == null){
				return;
			}
			for(int i = 0; i < cList.Count; i++){
				if(cList[i] == m_CenterObj.transform){
					targetIdx = i;
					break;
				}
			}
			
			// テキスト設定
			m_Label.text = string.Empty;
			// With zero or one child, no indicator is shown.
			if(cList.Count <= 1){
				return;
			}
			// With three children and index 1 centered, the text becomes a hollow, a filled and a
			// hollow mark, each preceded by a wide space, with one more wide space at the end; a
			// centered object not found among the children leaves every mark hollow.
			for(int i = 0; i < cList.Count; i++){
				if(i == targetIdx){
					m_Label.text += "　●";
				}else{
					m_Label.text += "　○";
				}
			}
			m_Label.text += "　";
		}

	}
}
