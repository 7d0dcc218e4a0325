/*
 * Shows the rewards of a mission one item at a time in a dialog that can be reused. Create loads
 * the prefab once. Each Execute call builds thumbs for the given items through Create_, steps
 * through them on each close press that Update records, and can play a panel-open effect. It then
 * frees and destroys those thumbs, so the next call starts fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// UIパネル　ミッション報酬
	/// </summary>
	public class cPrefabControllerHomeUIPanelMissionReward : aPrefabController
	{
		/// <summary>
		/// Length of the cross-fade to the panel-open picture, in seconds.
		/// </summary>
		readonly float FADE_TIME = 0.3f;
		/// <summary>
		/// Longest time the panel-open picture stays before closing on its own, in seconds.
		/// </summary>
		readonly float ANIM_TIME = 3f;

		cMbUIInOutAnimationTween m_ItemTweener;
		GameObject m_ItemParent;
		UISprite m_Title;
		UILabel m_Name;
		cMbUIControlButton m_Close;
		UIWidget m_Window;
		UIWidget m_PanelOpen;
		cPrefabControllerCommonItemThumb[] m_Thumb;
		bool m_IsClose = false;
		
		public cPrefabControllerHomeUIPanelMissionReward(aSceneController parentScene) : base(parentScene){}
		
		public IEnumerator Create()
		{
			//メインコントローラー準備
			var rm = this.ParentScene.ResourceManager;
			var ab = rm.Load("UI/Home/UIPanelMissionReward");
			while (ab.IsLoading){ yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic);
            ab.Unload(false);
		}
		
		/// <summary>
		/// 段階実行処理
		/// </summary>
		public IEnumerator Execute(cItem[] items, bool comp = false, bool panelOpen = false)
		{
			// An empty reward list shows nothing, which lets the caller pass any array.
			if (items == null || items.Length <= 0) {
				yield break;
			}

			//必須
			yield return Create_(items, comp);

			// On the first call Start may not have run yet, so input is not read until
			// initialization ends.
			while (!IsInitialize){ yield return null; }
			
			//初期表示
			m_Name.text = string.Format(Text.Get("PanelMissionRewardName"), m_Thumb[0].Item.Name, GetItemCount(m_Thumb[0].Item));
			m_Thumb[0].Show(0);
			m_ItemTweener.Show(0);
			this.Show(0);
			SoundManager.PlaySE("se035");
			while(IsPlaying){ yield return null; }
			float time = 0;
			int count = 0;
			while(true)
			{
				time += Time.deltaTime;
				if (m_IsClose) {
					// Each close press moves to the next item; with 3 items presses one and two
					// show items 2 and 3, and the third press ends the loop.
					if (++count == m_Thumb.Length) {
						break;
					}
					m_ItemTweener.Hide(0);
					while(IsPlaying){ yield return null; }
					m_Thumb[count-1].Hide(0);
					m_Name.text = string.Format(Text.Get("PanelMissionRewardName"), m_Thumb[count].Item.Name, GetItemCount(m_Thumb[count].Item));
					m_Thumb[count].Show(0);
					m_ItemTweener.Show(0);
					while(IsPlaying){ yield return null; }
					time = 0;
				}
				yield return null;
			}
			if (panelOpen) {
				yield return ExecutePanelOpen();
			}
			Hide(0);
			while (IsPlaying){ yield return null; }
			yield return Release();
		}

		/// <summary>
		/// 処理開始前の初期化
		/// </summary>
		public override void Awake()
		{
			var Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			this.m_Close = Indexer.getComponent<cMbUIControlButton>("Close");
			this.m_ItemTweener = Indexer.getComponent<cMbUIInOutAnimationTween>("ItemTweener");
			this.m_ItemParent = Indexer.getGameObject("ItemParent");
			this.m_Title = Indexer.getComponent<UISprite>("Title");
			this.m_Name = Indexer.getComponent<UILabel>("Name");
			this.m_Window= Indexer.getComponent<UIWidget>("Window");
			this.m_PanelOpen = Indexer.getComponent<UIWidget>("PanelOpen");
			ShowInit();
		}
		public override void Start(){ InitializeEnd(); }
		public override void Update()
		{
			if (!IsInitialize){ return; }
			if (this.IsPlaying){ return; }

			m_IsClose = (m_Close.State == eBtnState.Release || BackButton);
		}

		/// <summary>
		/// 必須ロード
		/// </summary>
		IEnumerator Create_(cItem[] items, bool comp)
		{
			//初期化
			m_Window.alpha = 1;
			m_PanelOpen.alpha = 0;
			ShowInit();

			m_Thumb = new cPrefabControllerCommonItemThumb[items.Length];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumb, eLayer.Generic, 1f));
			
			if (comp) {
				m_Title.spriteName = "reward_complete";
			} else {
				m_Title.spriteName = "reward_get";
			}
			m_Title.MakePixelPerfect();

			ArrayList corList = new ArrayList();
			for(int i=0; i<m_Thumb.Length; i++)
			{
				var thumb = m_Thumb[i];
				// All thumbs share one parent at the origin; only the current one is shown.
				thumb.Object.transform.parent = m_ItemParent.transform;
				thumb.Object.transform.localPosition = Vector3.zero;
				thumb.Object.transform.localScale = Vector3.one;
				thumb.setItem(items[i]);
				thumb.setButtonMode(eBtnInputMode.NoInput);
				cCoroutine.Pool(thumb.loadAtlas(), corList, false);
			}
			while(cCoroutine.Run(corList, 50)){ yield return null; }
		}

		/// <summary>
		/// リソース解放
		/// </summary>
		IEnumerator Release()
		{
			ArrayList corList = new ArrayList();
			foreach(var thumb in m_Thumb)
			{
				cCoroutine.Pool(thumb.releaseAtlas(), corList, false);
			}
			while(cCoroutine.Run(corList, 50)){ yield return null; }
			foreach(var thumb in m_Thumb)
			{
				thumb.Destroy(true);
			}
		}

		IEnumerator ExecutePanelOpen()
		{
			float time = 0;
			while (time < FADE_TIME) {
				time += Time.deltaTime;
				// For example, steps of 0.1 s give alpha of about 0.33, 0.67 and 1, fading the
				// window out as the panel-open widget fades in.
				float alpha = Mathf.Lerp(0f, 1f, time / FADE_TIME);
				m_Window.alpha = 1f - alpha;
				m_PanelOpen.alpha = alpha;
				yield return null;
			}
			// Pins the end state of the fade.
			m_Window.alpha = 0;
			m_PanelOpen.alpha = 1;

			time = ANIM_TIME;
			while (time > 0) {
				time -= Time.deltaTime;
				// A close press cuts the panel-open display short.
				if (m_IsClose) {
					break;
				}
				yield return null;
			}
		}

		private int GetItemCount(cItem item)
		{
			// Items that are not countable are shown with a quantity of 1.
			return item.IsCountable ? item.Count : 1;
		}
	}
}
