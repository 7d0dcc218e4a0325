/*
 * One row in an item selection list. SetItem fills the count and name labels and keeps the item's
 * data, and Update swaps that data's thumbnail atlas into the image once the atlas becomes
 * available. Each frame Update also turns the row button's state into Press and Hold flags that
 * last one frame. Entry adds the row to a grid and connects its drag to a scroll view, and Switch
 * turns the row's UIButton on or off.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIItemSelectItem : aPrefabController
    {

		UILabel m_CountLabel;
		UILabel m_NameLabel;
		
        cMbUIControlButton m_Button;
        UISprite m_Image;
        
        /// <summary>
        /// Source of the thumbnail atlas. It is null after ResetItem, which also stops Update from
        /// assigning an atlas.
        /// </summary>
        iItemData m_ItemData;

        bool m_Press;
        bool m_Hold;

        /**
		 *  プロパティ
		 */
		public cPrefabControllerHomeUIItemSelectItem(aSceneController parentScene) : base(parentScene)
		{
		}

        public bool Press
        {
            get { return m_Press; }
        }

        public bool Hold
        {
            get { return m_Hold; }
        }

        public iItemData ItemData
        {
            get { return m_ItemData; }
        }

        /*
         *  メソッド
         */

        // 選択するアイテムを設定
        public void SetItem(cItem item)
        {
			// Reads from item directly, so item must not be null; use ResetItem to empty the row.
			m_CountLabel.text = item.Count.ToString();
			m_NameLabel.text = item.Name;

          	m_ItemData = item.ItemData;
        }

        public void ResetItem()
        {
			m_CountLabel.text = string.Empty;
			m_NameLabel.text = string.Empty;
			
          	m_ItemData = null;
            m_Image.atlas = null;
        }

		// 子になる
		public void Entry(UIScrollView view, UIGrid grid)
		{
			grid.AddChild(Object.transform);
			// Needs a UIDragScrollView on the row's object so that dragging the row scrolls the
			// given view.
			Object.GetComponent<UIDragScrollView>().scrollView = view;
		}

		// 入力フラグOn/Off
		public void Switch(bool flag)
		{
			Object.GetComponent<UIButton>().isEnabled = flag ;
		}
        /*
         *  更新関数
         */
		
        // 初期化
        public override void Awake()
        {
            GameObject obj;

            obj = SearchObjectFromName(@"UIItemSelectItem");
            m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>(obj);

            obj = SearchObjectFromName(@"Image");
            m_Image = obj.GetComponent<UISprite>();

			obj = SearchObjectFromName(@"Count");
			m_CountLabel = obj.GetComponent<UILabel>();

			obj = SearchObjectFromName(@"Name");
			m_NameLabel = obj.GetComponent<UILabel>();

            // Puts the row at its parent's origin; a grid that adopts it through Entry can then
            // reposition it.
            Object.transform.localPosition = Vector3.zero;

            ShowInit();
        }

        // 開始
        public override void Start()
        {
			// 初期化待機終了
			InitializeEnd();
        }

        // 更新
        public override void Update()
        {
            // 初期化待機
            if (!IsInitialize)
                return;
            // 演出中は更新しない
            if (IsPlaying)
                return;

            // Both flags are cleared every frame, so each is true only on a frame where the button
            // is in that state.
            m_Press = m_Hold = false;
            
            if (m_Button.State == eBtnState.Hold)
            {
                m_Hold = true;
            }
            else if (m_Button.State == eBtnState.Release)
            {
                m_Press = true;
            }

            // アトラスが取得できた時
            if (m_ItemData != null && m_ItemData.getThumbAtlas() != null && m_Image.atlas != m_ItemData.getThumbAtlas())
            {
                // サムネ画像の差し替え
                m_Image.atlas = m_ItemData.getThumbAtlas();
            }
        }

        /// <summary>
        /// アイテム読み込み待ち
        /// </summary>
		public bool isLoading
		{
			get
			{
				// True while an item is set but its atlas has not arrived; false when no item is
				// set.
				if (m_ItemData != null && m_ItemData.getThumbAtlas() == null)
				{
					return true;
				}
				return false;
			}
		}
    }
}
