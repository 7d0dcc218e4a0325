/*
 * Builds and runs the challenge mission panel. Create fetches the mission list, loads the prefab,
 * clones the panel and tab templates, and selects the tab of the lowest active mission. Execute
 * then loops on the clicks that Update records in shared fields: a panel click runs
 * ExecutePanelItem (reward claim or detail dialog) and a tab click runs ExecuteTabSelect, which
 * refills panels through ReloadPanels. The item thumbs are created once and their atlases are
 * released and reloaded on every refill. The loop ends on close, when a detail dialog picks a
 * NextScene, or once no active challenge mission is left.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Generic;
using Samurai.Network;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// UIパネル　ミッション
	/// </summary>
	public class cPrefabControllerHomeUIPanelMission : aPrefabController
	{
		/// <summary>
		/// Number of mission panels and item thumbs; a sheet with more active missions than this
		/// would index past both arrays in ReloadPanels.
		/// </summary>
		private readonly int PanelMax = 9;
		private readonly float ItemThumbScale = 0.55f;
		/// <summary>
		/// Extra height added to the tab box beyond the rows of tabs.
		/// </summary>
		private readonly int BoxMargin = 25;

		cMbUIControlIndexer m_Indexer;
		UI2DSprite m_Banner;
		cMbPrefabControllerHomeUIPanelMissionItem[] m_Panels;
		cMbPrefabControllerHomeUIPanelMissionTab[] m_Tabs;
		cPrefabControllerCommonItemThumb[] m_Thumb;
		cMbUIControlButton m_Close;
		GameObject m_NoSelect;
		UILabel m_NoSelectLabel;
		UIWidget m_TabBox;
		bool m_IsClose = false;
		/// <summary>
		/// 1-based number of the shown tab, matched against the parent data No.
		/// </summary>
		int m_NowTabIndex;
		int m_SelectTabMissionCount;
		/// <summary>
		/// Pending clicks set by Update and consumed by Execute; 0 means nothing pending, so tab
		/// indexes are stored 1-based.
		/// </summary>
		uint m_SelectPanelMissionId = 0;
		int m_SelectTabIndex = 0;
		int m_TabBoxHeight;

		public string NextScene { get; private set; }

		public cPrefabControllerHomeUIPanelMission(aSceneController parentScene) : base(parentScene){}

		public IEnumerator Create()
		{
			//通信
			GenericUI.ShowConnecting(true);
			// The mission list must be fetched before any of the mission data below is read.
			yield return ParamManager.GameServer.GetMissionList();
			GenericUI.ShowConnecting(false);

			//データ準備
			cMission mission = ParamManager.Mission;
			ArrayList corList = new ArrayList();

			//必須
			var rm = this.ParentScene.ResourceManager;
			{
				m_Thumb = new cPrefabControllerCommonItemThumb[PanelMax];
				// Thumb creation runs alongside the prefab load and is only awaited after the
				// prefab is instantiated.
				cCoroutine.Pool(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumb, eLayer.Generic, ItemThumbScale), corList, false);
			}
		
			//メインコントローラー準備
			var ab = rm.Load("UI/Home/UIPanelMission");
			while (ab.IsLoading){ yield return null; }
			// Instantiation triggers Awake, which fills m_Indexer before the template lookups
			// below use it.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic);
            ab.Unload(false);

			//必須ロード待ち
			while (cCoroutine.Run(corList, 50)){ yield return null; }
		
			//パネル
			cMbPrefabControllerHomeUIPanelMissionItem panel = this.m_Indexer.getComponent<cMbPrefabControllerHomeUIPanelMissionItem>("Panel");
			UIGrid panelGrid = this.m_Indexer.getComponent<UIGrid>("PanelGrid");
			this.m_Panels = new cMbPrefabControllerHomeUIPanelMissionItem[PanelMax];
			for(int i=0; i<this.m_Panels.Length; i++)
			{
				// The template panel from the prefab is slot 0; the rest are copies placed in its
				// grid.
				if (i == 0) {
					this.m_Panels[i] = panel;
				} else {
					this.m_Panels[i] = UnityEngine.Object.Instantiate<cMbPrefabControllerHomeUIPanelMissionItem>(panel);
					panelGrid.AddChild(this.m_Panels[i].transform);
					this.m_Panels[i].transform.localPosition = UnityEngine.Vector3.zero;
				}
			}
			panelGrid.Reposition();

			// タブ準備
			var missons = mission.GetMissionPaerntData(eMissionCategory.Challenge);
			var activeIndex = 0;

			this.m_Tabs = new cMbPrefabControllerHomeUIPanelMissionTab[missons.Count];
			var tab = this.m_Indexer.getComponent<cMbPrefabControllerHomeUIPanelMissionTab>("Tab");
			var tabGrid = this.m_Indexer.getComponent<UIGrid>("TabGrid");
			for(int i=0; i<this.m_Tabs.Length; i++)
			{
				if (i == 0) {
					this.m_Tabs[i] = tab;
				} else {
					this.m_Tabs[i] = UnityEngine.Object.Instantiate<cMbPrefabControllerHomeUIPanelMissionTab>(tab);
                    tabGrid.AddChild(this.m_Tabs[i].transform);
					this.m_Tabs[i].transform.localPosition = UnityEngine.Vector3.zero;
				}
				// Tab 1 starts active; the second argument is false only for the last tab; the
				// third is the 1-based tab number.
				this.m_Tabs[i].Set(i == activeIndex, ((i+1) != this.m_Tabs.Length), i+1);
			}
			tabGrid.Reposition();
            // For example, a cell height of 80 with 4 tabs gives 80*4+25 = 345; Execute applies it
            // to the tab box.
            this.m_TabBoxHeight = ((int)tabGrid.cellHeight * this.m_Tabs.Length) + BoxMargin;
			var index = (int)mission.GetActiveLowestNo(eMissionCategory.Challenge);
			// A lowest active number of 0 makes ExecuteTabSelect fall back to the last tab.
			yield return ExecuteTabSelect(index);
		}
		
		/// <summary>
		/// 段階実行処理
		/// </summary>
		public IEnumerator Execute()
		{
			SoundManager.PlaySE("se009");
			foreach(var thumb in this.m_Thumb){ thumb.Show(0); }
			this.Show(0);
			while(IsPlaying){ yield return null; }
            this.m_TabBox.SetDimensions(this.m_TabBox.width, this.m_TabBoxHeight);
			// Clears clicks recorded during the show animation so they are not acted on.
			this.m_SelectPanelMissionId = 0;
			this.m_SelectTabIndex = 0;
			this.NextScene = string.Empty;
			while(true)
			{
				if (this.m_IsClose) {
					break;
				}
				if (this.m_SelectPanelMissionId != 0) {
					yield return ExecutePanelItem();

					// Also closes once every challenge mission is done, when the lowest active
					// number drops to 0.
					if (!string.IsNullOrEmpty(NextScene) || ParamManager.Mission.GetActiveLowestNo(eMissionCategory.Challenge) == 0) {
						break;
					}
					this.m_SelectPanelMissionId = 0;
				} else if (this.m_SelectTabIndex != 0) {
					SoundManager.PlaySE("se014");
					yield return ExecuteTabSelect(this.m_SelectTabIndex);
					this.m_SelectTabIndex = 0;
				}
				yield return null;
			}
			Hide(0);
			foreach(var thumb in this.m_Thumb){ thumb.Hide(0); }
			// The closing sound and wait are skipped when moving to another scene.
			if (string.IsNullOrEmpty(NextScene)) {
				SoundManager.PlaySE("se003");
				while(IsPlaying){ yield return null; }
			}
			yield return Release();
		}

		/// <summary>
		/// 処理開始前の初期化
		/// </summary>
		public override void Awake()
		{
			this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			this.m_Banner = this.m_Indexer.getComponent<UI2DSprite>("Banner");
			this.m_Close = this.m_Indexer.getComponent<cMbUIControlButton>("Close");
			this.m_NoSelect = this.m_Indexer.getGameObject("NoSelect");
			this.m_NoSelectLabel = this.m_Indexer.getComponent<UILabel>("NoSelectLabel");
			this.m_TabBox = this.m_Indexer.getComponent<UIWidget>("TabBox");
			ShowInit();
		}
		public override void Start(){ InitializeEnd(); }
		public override void Update()
		{
			if (!this.IsInitialize) { return; }
			if (this.IsPlaying) { return; }

			// Recomputed every frame, so closing only takes effect on a frame where the button
			// reads Release or back is pressed.
			this.m_IsClose = (this.m_Close.State == eBtnState.Release || BackButton);
			if (this.m_Panels != null) {
				foreach(var panel in this.m_Panels) {
					if (panel.IsClick) {
						// Only the first clicked panel counts; all click flags are then cleared so
						// a click is not seen twice.
						this.m_SelectPanelMissionId = panel.ID;
						break;
					}
				}
				foreach (var panel in this.m_Panels) {
					panel.ClearClick();
				}
			}
			if (this.m_Tabs != null) {
				for(var i=0; i<this.m_Tabs.Length; i++) {
					var tab = this.m_Tabs[i];
					// Clicking the already active tab is ignored; the stored value is index+1 so 0
					// keeps meaning no selection.
					if (tab.IsClick && !tab.Active) {
						this.m_SelectTabIndex = i+1;
						break;
					}
				}
				for (int i=0; i<this.m_Tabs.Length; i++) {
					this.m_Tabs[i].ClearClick();
				}
			}
			
		}

		IEnumerator ReloadPanels()
		{
			// Atlases of the previous sheet are freed before the thumbs are given new items.
			yield return Release();
			var mission = ParamManager.Mission;
			var missions = mission.GetMissionPaerntData(eMissionCategory.Challenge);
			// First throws if no parent data has this number.
			var data = missions.First(x => x.No == this.m_NowTabIndex);
			var datas = mission.GetActiveMissionBySheetNo(data.No, eMissionCategory.Challenge);
			this.m_SelectTabMissionCount = datas.Length;

			var nowNo = mission.GetActiveLowestNo(eMissionCategory.Challenge);
			if (nowNo == 0) {
				// With every mission done, the last tab number is used so all tabs count as
				// reachable.
				nowNo = (uint)missions.Count;
			}
			// Tabs past the lowest active sheet are locked: for example with nowNo 3, tab 4 shows
			// the NoSelect cover and the message gets 3.
			var active = this.m_NowTabIndex <= nowNo;
			CSTransform.SetSafeActive(this.m_NoSelect, !active);
			this.m_NoSelectLabel.text = string.Format(Text.Get("MissionNoSelectMessage"), this.m_NowTabIndex-1);
			
			ArrayList corList = new ArrayList();
			/// バナー読み込み開始
			cCoroutine.Pool(DownLoadWebImage(data.Banner), corList, false);
			/// 必須読み込み開始
			for(int i=0; i<datas.Length; i++)
			{
				var thumb = this.m_Thumb[i];
				m_Panels[i].Set(active, datas[i], thumb);
				cCoroutine.Pool(thumb.loadAtlas(), corList, false);
				CSTransform.SetSafeActive(this.m_Panels[i].gameObject, true);
			}
			while(cCoroutine.Run(corList, 50)){ yield return null; }
			// Panels past the mission count are hidden only after loading finishes.
			for(int i=this.m_SelectTabMissionCount; i<this.m_Panels.Length; i++)
			{
				CSTransform.SetSafeActive(this.m_Panels[i].gameObject, false);
			}
			this.m_SelectPanelMissionId = 0;
			this.m_SelectTabIndex = 0;
		}

		/// <summary>
		/// リソース解放
		/// </summary>
		IEnumerator Release()
		{
			ArrayList corList = new ArrayList();
			foreach(var thumb in this.m_Thumb)
			{
				cCoroutine.Pool(thumb.releaseAtlas(), corList, false);
			}
			while(cCoroutine.Run(corList, 50)){ yield return null; }
		}

		/// <summary>
		/// バナー読み込み
		/// </summary>
		IEnumerator DownLoadWebImage(string name)
		{
			var webimg = this.ParentScene.ResourceManager.LoadWebImage(name);
			while (webimg.IsLoading) { yield return null; }
			// The old banner stays when the download fails; the web image is released either way.
			if (webimg.Success) {
				this.m_Banner.sprite2D = webimg.sprite;
				this.m_Banner.MakePixelPerfect();
			}
			webimg.Release();
		}

		IEnumerator ExecutePanelItem()
		{
			SoundManager.PlaySE("se001");
			var mission = ParamManager.Mission;
			// A completed, unclaimed mission takes the reward path; any other mission opens the
			// detail dialog.
			if (mission.GetComplete(this.m_SelectPanelMissionId) && !mission.GetAcquisition(this.m_SelectPanelMissionId))
			{
				bool isOk = false;
				yield return CheckOverItem(this.m_SelectPanelMissionId, (ok) => { isOk = ok; });
				// Declining an over-limit reward, or hitting the gem cap, leaves without
				// contacting the server.
				if (!isOk) {
					yield break;
				}
				var server = ParamManager.GameServer;
				var player = GameManager.ParamManager.Player;
				int beforeLevel = player.Level;

				cItemParam[] rs = null;
				cItemParam[] crs = null;
				cItemParam[] prs = null;
				cItemParam[] prcs = null;
				GenericUI.ShowConnecting(true);
				// The callback order is items, over-limit items, completion items, over-limit
				// completion items, matching rs, prs, crs, prcs.
				yield return server.acceptanceMissionReward(this.m_SelectPanelMissionId, (items, prItems, compItems, prCompItems) => { rs = items; prs = prItems; crs = compItems; prcs = prCompItems; });
				GenericUI.ShowConnecting(false);
				if (server.ResponseCode == eResponseCode.OK)
				{
					var rewards = rs.Select(x => new cItem(x)).ToArray();
					// One reward dialog is reused for up to three passes; Execute returns at once
					// for an empty array.
					cPrefabControllerHomeUIPanelMissionReward dialog = new cPrefabControllerHomeUIPanelMissionReward(this.ParentScene);
					yield return dialog.Create();
					if (rewards.Length > 0) {
						yield return dialog.Execute(rewards);
					}

					int index = 0;
					if (crs.Length > 0) {
						index = (int)mission.GetActiveLowestNo(eMissionCategory.Challenge);
						rewards = crs.Select(x => new cItem(x)).ToArray();
						// The panel-open effect is shown only when an active challenge mission
						// still remains.
						yield return dialog.Execute(rewards,true,(index != 0));
					}

					if (prcs.Length > 0) {
						index = (int)mission.GetActiveLowestNo(eMissionCategory.Challenge);
						rewards = prcs.Select(x => new cItem(x)).ToArray();
						yield return dialog.Execute(rewards,true,(index != 0));
					}
					dialog.Destroy(true);

					if (beforeLevel != player.Level)
					{
						yield return cGameManager.StartCoroutine(this.ExecPlayerLevelUp(player, beforeLevel));
					}

					if(prs.Count() > 0){
						// The call is repeated while it returns true, then the loop waits for the
						// dialog to close.
						while (GenericUI.ShowCommonDialog(Text.Get("HomeMissionRewardGetOverTitle"), Text.Get("HomeMissionRewardGetOverBody"), (int)eCommonSePattern.LV3)) { }
						while(GenericUI.IsShowDialog){ yield return null; }
					}
					if(crs.Count() > 0 || prcs.Count() > 0){
						while (GenericUI.ShowCommonDialog(Text.Get("HomeMissionRewardGetOverTitle"), Text.Get("HomeMissionCompRewardGetDescription"), (int)eCommonSePattern.LV3)) { }
						while(GenericUI.IsShowDialog){ yield return null; }
					}
					// index stays 0 when there were no completion rewards, so the current sheet
					// just resets its panels instead of reloading.
					if (index != 0)
					{
						yield return ExecuteTabSelect(index);
					} else {
						foreach(cMbPrefabControllerHomeUIPanelMissionItem panel in m_Panels) {
							panel.Reset();
						}
					}
				}
			} else {
				cPrefabControllerHomeUIMissionDetail dialog = new cPrefabControllerHomeUIMissionDetail(this.ParentScene);
				yield return dialog.Create(this.m_SelectPanelMissionId, mission.GetAcquisition(m_SelectPanelMissionId));
				yield return dialog.Execute();
				dialog.Destroy(true);
				if (!string.IsNullOrEmpty(dialog.NextScene)) {
					this.NextScene = dialog.NextScene;
				}
			}
		}

		IEnumerator ExecuteTabSelect(int index)
		{
			if (index == 0) {
				// 0 stands for all done and maps to the last tab.
				index = ParamManager.Mission.GetMissionPaerntData(eMissionCategory.Challenge).Count;
			}
			for (var i=0; i<this.m_Tabs.Length; i++)
			{
				this.m_Tabs[i].Active = (i + 1) == index;
			}
			this.m_NowTabIndex = index;
			yield return ReloadPanels();
		}

        /// <summary>
        /// ミッション報酬受け取り時に上限超えしているかどうか
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        IEnumerator CheckOverItem(uint id, Action<bool> callback)
        {
            var Player = ParamManager.Player;
			var rewards = ParamManager.Mission.Rewards(id);
			int limit = 0;
			bool check = false;
			bool ret = true;
			// Each reward is checked in order and the loop stops at the first refusal, so later
			// rewards are not asked about.
			foreach(var reward in rewards)
			{
				check = false;
				// AP, gacha points and money may go over their cap if the player confirms; for
				// example money 990 plus a reward of 20 against a cap of 1000 gives 1010 and asks.
				if (reward.Category == eItemCategory.PlayerLife && (Player.Ap + reward.Count > ParamManager.ApLimit)) {
					limit = ParamManager.ApLimit;
					check = true;
				} else if (reward.Category == eItemCategory.Point && (Player.GachaPoint + reward.Count > cPlayer.GachaPointMax)) {
					limit = cPlayer.GachaPointMax;
					check = true;
				} else if (reward.Category == eItemCategory.Money && (Player.Money + reward.Count > cPlayer.MoneyMax)) {
					limit = cPlayer.MoneyMax;
					check = true;
				}
				if (check)
				{
					// The key takes the category as two digits, so category 3 reads
					// "CommonItmCate03".
					string cate_name = Text.Get("CommonItmCate" + string.Format("{0:00}", (int)reward.Category));
					string mes = string.Format(Text.Get("HomeMissionUpperLimitDlgMes"), cate_name, limit);
					GenericUI.ShowYesNoDialog(Text.Get("CommonDlgTitleConfirm"), mes, (yes) => { ret = yes; }, (int)eCommonSePattern.LV1);
					while (GenericUI.IsShowDialog) { yield return null; }
				}
				// Going over the gem cap cannot be confirmed: it forces false and only offers a
				// close dialog.
				if (reward.Category == eItemCategory.Gem && (Player.Gem + reward.Count > cPlayer.GemMax))
				{
					ret = false;
					string cate_name = Text.Get("CommonItmCate" + string.Format("{0:00}", (int)reward.Category));
					string mes = string.Format(Text.Get("HomeMissionUpperLimitDlgMes2"), cate_name);
					GenericUI.ShowCloseDialog(Text.Get("CommonDlgTitleConfirm"), mes);
					while (GenericUI.IsShowDialog) { yield return null; }
				}
				if (!ret) {
					break;
				}
			}
			callback(ret);
        }
		/// <summary>
		/// プレイヤーのレベルアップに対応する
		/// </summary>
		/// <param name="player"></param>
		/// <param name="beforeLevel"></param>
		/// <returns></returns>
		private IEnumerator ExecPlayerLevelUp(cPlayer player, int beforeLevel)
		{
			cPrefabControllerFieldUIPlayerLevelUp lvup = new cPrefabControllerFieldUIPlayerLevelUp(this.ParentScene);
			yield return cGameManager.StartCoroutine(lvup.create(eLayer.Generic));

			// レベルアップ演出
			yield return cGameManager.StartCoroutine(lvup.execute(player.Name, beforeLevel, player.Level));

			lvup.Destroy(true);

			// Player.Kunoitchい追加時はサーバーに通知して同期をとる
			cGameServer server = GameManager.ParamManager.GameServer;
			// The kunoichi list is synced with the server after the level-up effect, and notices
			// run afterwards only if Check reports any.
			yield return cGameManager.StartCoroutine(server.syncKunoichiList(GameManager.ParamManager.Player.KunoichiList));

			// レベルアップすると、くのいちの加算が生じる
			cGameManager gameMng = cGameManager.GetInstance();
			if (gameMng.Notice.Check()) {
				yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
			}		
		}
	}
}
