/*
 * Shows a gacha detail panel built from a list of text and image entries. Create loads and
 * instantiates the UIGachaDetail prefab. Open waits for initialization, clones the ItemText and
 * ItemImage templates for each entry and stacks the clones downward in Container, then plays the
 * show animation. Close plays the hide animation and destroys the clones. BackPress reports either
 * on-screen back control or the base BackButton flag, and OnDestroy clears any clones still left.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIGachaDetail: aPrefabController
	{
		/// <summary>
		/// Vertical gap in units between stacked detail entries.
		/// </summary>
		private const int MERGIN = 10;

		private GameObject m_Container;
		private GameObject m_ItemText;
		private GameObject m_ItemImage;
		private ArrayList m_ItemList;

		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_BackFilter;
		private bool m_BackPress;

		private	cGachaOperationData.cGachaListData	m_Data;

		public cPrefabControllerHomeUIGachaDetail(aSceneController parentScene) : base(parentScene)
		{
			// 継承元は何も無し
		}
		
		/// <summary>キーが押された情報取得。</summary>
		public bool BackPress {
			get { return m_BackPress; }
		}

		/**
		 * 初期化
		 */
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			// assetbundleの作成
			cAssetBundle ab = rm.Load("UI/Home/UIGachaDetail", false);
			while(ab.IsLoading)
			{
				yield return null;
			}

			// UI配置用Prefabの作成
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			// UI配置用Prefabの解放
			ab.Unload(false);
		}

		public IEnumerator Open(cGachaOperationData.cGachaListData data)
		{
			m_Data = data;

			// The wait covers Awake and Start finishing after Create's instantiation.
			while( !IsInitialize )
			{
				yield return null;
			}

			// DetailListの処理
			if (m_Data.HasDetailContents) {
				// Without detail contents, the panel opens with no entries built.
				yield return cGameManager.StartCoroutine ( CreateItem() );
			}

			// 表示用アニメーションの再生
			Show (0);
			SoundManager.PlaySE ("se009");
			while (IsPlaying) {
				yield return null;
			}
		}
		
		public IEnumerator Close()
		{
			// 解放用アニメーションの再生
			Hide (0);
			while (IsPlaying) {
				yield return null;
			}

			// DetailListのクリア
			DestroyItem ();
		}

		/** @brief 詳細アイテムの生成 */
		private IEnumerator CreateItem()
		{
			// DetailListの取得
			m_ItemList = new ArrayList();

			// リストの表示を有効にする
			CSTransform.SetSafeActive(m_ItemImage, true);
			// The templates are activated so their clones are created active; they are hidden
			// again once every entry is placed.
			CSTransform.SetSafeActive(m_ItemText, true);

			// 最初の配置
			float DetailCur = 0.0f;
						
			// Entries are laid out in list order; types other than TEXT and IMAGE are skipped.
			foreach ( cCommonWebDetailParam detail in m_Data.Param.DetailList) {
				// テキストの場合
				if( detail.Type == (int)cCommonWebDetailParam.eType.TEXT ) {
					GameObject detailItem;
					UILabel label;

					// アイテム作成
					detailItem = GameObject.Instantiate(m_ItemText) as GameObject;
					label = detailItem.GetComponent<UILabel>();
					label.text = detail.Value;
					DetailCur = SetItemPosition (detailItem, DetailCur, label.height);
					m_ItemList.Add(detailItem);
				}// 画像の場合
				else if ( detail.Type == (int)cCommonWebDetailParam.eType.IMAGE ) {
					GameObject detailItem;
					UI2DSprite buttonSprite;
					// 表示用オブジェクト作成
					detailItem = GameObject.Instantiate(m_ItemImage) as GameObject;
					

					string filename = detail.Value;
					if( string.IsNullOrEmpty( Path.GetExtension( filename ) ) ){
						filename = filename + ".png";
					}

					buttonSprite = detailItem.GetComponent<UI2DSprite>();
					buttonSprite.sprite2D = null;

					// The next entry waits for this image download, and the sprite's height at
					// that point sets the slot size.
					yield return cGameManager.StartCoroutine( cOfficialInfomation.DownLoadWebImage( buttonSprite , filename , true ));

					DetailCur = SetItemPosition (detailItem, DetailCur, buttonSprite.height);
					buttonSprite.MakePixelPerfect ();


					m_ItemList.Add(detailItem);
				}



			}
			// アイテム一覧を非表示にする
			CSTransform.SetSafeActive(m_ItemImage, false);
			CSTransform.SetSafeActive(m_ItemText, false);
		}

		/** @brief アイテムのポジションを決める */
		private float SetItemPosition(GameObject obj , float y , float height ){
			obj.transform.localScale = Vector3.one;
			// y is the top of the free space. The object's centre goes half its height below it,
			// and the return value is its bottom edge minus MERGIN. With y=0 and height 40, the
			// centre is -20 and -50 is returned; a following 60-high entry is centred at -80 and
			// returns -120.
			height *= 0.5f;

			// アイテムをコンテナの子にする
			obj.transform.parent = m_Container.gameObject.transform;

			// 縦の調整
			y -= height;
			obj.transform.localPosition = new Vector3(0, y, 0);
			obj.transform.localScale = Vector3.one;

			y -= (height + MERGIN);

			return y;
		}

		// --------------------------------------------------
		// MonoBehaviour
		// --------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Container = indexer.getGameObject("Container");

			m_ItemImage = indexer.getGameObject("ItemImage");
			m_ItemText = indexer.getGameObject("ItemText");

			// 戻るボタン
			m_BackButton = indexer.getComponent<cMbUIControlButton>("BackButton");
			
			// 戻るフィルタ
			m_BackFilter = indexer.getComponent<cMbUIControlButton>("BackFilter");

			// 表示前でも常に処理される設定
			ShowInit();
		}

		public override void Start()
		{
			// 初期化終了。
			InitializeEnd();
		}

		public override void Update() {
			// 初期化が終わっていなければ何も処理しない。
			if (!IsInitialize) {
				return;
			}
			// 演出再生中は処理を飛ばす。
			if (IsPlaying) {
				return;
			}
			// 戻るボタンが押下完了状態か取得。
			bool press = (m_BackButton.State == eBtnState.Release) || (m_BackFilter.State == eBtnState.Release);
			// Either back control releasing, or the base class BackButton flag, sets BackPress.
			m_BackPress = press || BackButton;
		}

		/** @brief アイテム開放 */
		private void DestroyItem()
		{
			// アイテムのオブジェクトを破棄する
			if (m_ItemList != null) {
				for (int index = 0; index < m_ItemList.Count; index++) {
					GameObject item = (GameObject)m_ItemList[index];
					if (item != null) {
						GameObject.Destroy(item);
						m_ItemList[index] = null;
					}
				}
				// Setting the list to null makes a second call, such as OnDestroy after Close, do
				// nothing.
				m_ItemList = null;
			}
		}

		public override void OnDestroy()
		{
			// アイテムのオブジェクトを破棄する
			DestroyItem();
		}
	}
}
