/*
 * Shows a one-shot bonus dialog for a received gacha item. Got builds an item thumbnail and the
 * UIGachaBonus prefab, then parents the thumbnail under the dialog's Attach object. It plays the
 * show animation and sound, waits for the OK button, then hides and destroys the dialog. Press is
 * refreshed in Update only while the dialog is initialized and not animating, and OnDestroy
 * releases the thumbnail's atlas.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/**
	 * UIGachaBonus用Prefabで利用するコントローラ
	 */
	public class cPrefabControllerHomeUIGachaBonus: aPrefabController
	{
		// OKボタン
		cMbUIControlButton m_Button;
		bool m_Press;

		// アイテム
		cPrefabControllerCommonItemThumb m_Thumb = null;
		GameObject m_Attach;		// アイテムの親
		// 説明文言
		UILabel	m_Message;


		public cPrefabControllerHomeUIGachaBonus(aSceneController parentScene) : base(parentScene)
		{
			// 継承元は何も無し
		}

		/** 
		 * @brief	初期化
		 */
		static public IEnumerator Got(aSceneController parentScene, cItem item)
		{
			cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(parentScene);
			yield return cGameManager.StartCoroutine(thumb.create(eLayer.UI_Over, 1));
			// The thumbnail must finish initializing before setItem and loadAtlas are called on
			// it.
			while (!thumb.IsInitialize) {
				yield return null;
			}
			thumb.setItem(item);
			yield return cGameManager.StartCoroutine(thumb.loadAtlas());

			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIGachaBonus");
			while (ab.IsLoading) {
				yield return null;
			}
			cPrefabControllerHomeUIGachaBonus prefab = new cPrefabControllerHomeUIGachaBonus(parentScene);
			rm.InstantiatePrefabUI(ab.Object, prefab, eLayer.UI_Over);
			ab.Unload(false);
			// Set needs references gathered in Awake, such as m_Attach, so it waits for
			// initialization.
			while (!prefab.IsInitialize) {
				yield return null;
			}
			prefab.Set(thumb);

			// 必ず１フレーム待つ
			yield return null;

			// 登場サウンド再生
			parentScene.SoundManager.PlaySE ("se531");
			thumb.Show(0);
			prefab.Show(0);
			while (prefab.IsPlaying) {
				yield return null;
			}

			// OKボタンが押されるまで待つ
			while (!prefab.Press) {
				yield return null;
			}
			// とじるアニメーション
			prefab.Hide(0);
			while (prefab.IsPlaying) {
				yield return null;
			}

			// 生成されたPrefabの廃棄
			prefab.Destroy(true);
		}

		public bool Press {
			get {
				return m_Press;
			}
		}

		/** 
		 * @brief	セットアップ
		 */
		public void Set(cPrefabControllerCommonItemThumb thumb)
		{
			// アイテムの設定
			m_Thumb = thumb;
			// Reparenting under m_Attach with zero position and unit scale places the thumbnail at
			// the dialog's item slot.
			m_Thumb.Object.transform.parent = m_Attach.transform;
			m_Thumb.Object.transform.localPosition = Vector3.zero;
			m_Thumb.Object.transform.localScale = Vector3.one;

			// ラベルの設定
			cItem item = thumb.Item;

			m_Message.text = string.Format(Text.Get("HomeGachaBonus"), item.Name);
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			// ダイアログのテキスト
			m_Message = indexer.getGameObject("Message").GetComponent<UILabel>();
			
			// OKボタン
			m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();

			// アイテムのアタッチ
			m_Attach = indexer.getGameObject("Attach");

			ShowInit();
		}
		
		public override void Start()
		{
			// 初期化終了
			InitializeEnd ();
		}
		
		public override void Update()
		{
			if (!IsInitialize) return;
			// 演出再生中は処理を飛ばす
			if (IsPlaying) return;

			// ボタンの設定
			m_Press = (m_Button.State == eBtnState.Release);
		}

		public override void OnDestroy()
		{
			if (m_Thumb != null) {
				// Set stores the thumbnail, so the atlas loaded in Got is released when the dialog
				// is destroyed.
				cGameManager.StartCoroutine(m_Thumb.releaseAtlas());
			}
		}
	}
}
