/*
 * Hooks a list panel into an NGUI scroll view. Initialize walks the panel's objects and gives each
 * one that has a BoxCollider a UIDragScrollView bound to the scroll view, reusing one already
 * present. Dragging any such collider then scrolls the view. Finally the panel is parented under
 * the scroll view object, and Initialize returns true.
 */
using UnityEngine;

/// <summary>
/// 分類::UI::UICommon
/// ファイル概要::ListPanelUtility (リストパネル)
/// </summary>
namespace Samurai.App.UICommon
{
	public static class cListPanelUtility
	{
		/// <summary>
		/// リストパネルをスクロールビューに登録する
		/// </summary>
		/// <param name="_gameObject_uiScrollView">アタッチ先</param>
		/// <param name="_gameObject">アタッチするGameObject</param>
		/// <returns>常にtrue</returns>
		public static bool Initialize(GameObject _gameObject_uiScrollView, GameObject _gameObject)
		{
			// The first argument must carry the UIScrollView that every drag component is bound
			// to.
			UIScrollView _scrollView = _gameObject_uiScrollView.GetComponent<UIScrollView>();

			// コライダーを持つオブジェクトでドラッグするとスクロールビューが動くようにする。
			cUtility.GameObjectRecursiveProcessFromParent(_gameObject, delegate(GameObject o)
			{
				if( o.GetComponent<BoxCollider>() != null )
				{
					UIDragScrollView com_drag_scroll_view = o.GetComponent<UIDragScrollView>();
					if(com_drag_scroll_view == null)
					{
						com_drag_scroll_view = o.AddComponent<UIDragScrollView>();
					}
					com_drag_scroll_view.scrollView = _scrollView;
				}
			});
			
			CSTransform.SetParent(_gameObject, _gameObject_uiScrollView, true); // 親を指定してスクロールビューに含める
			
			return true;
		}
	} // public static class cListPanelUtility
} // end namespace Samurai.App.UICommon
