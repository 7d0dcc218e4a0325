/*
 * Drives the PvP result screen. Reload sets the win or lose banner and the rank labels, builds a
 * result panel for each non-friend member of the PvP attack deck, and prepares rank-up reward
 * thumbnails and, when allowed, a friend request dialog. Exec runs its steps in a fixed order with
 * 0.2 second waits between them: result dialog, rank-up reward dialogs, rank count, unit exp
 * animation, friend request. It then waits for back or skip to move to the PvP top. The shared
 * m_skip flag, set by the back button in Update or by onClickSkip, cuts short the count and exp
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.Network;

namespace Samurai.App.PVP {
	public class cMbPrefabControllerPVPUIPvPResult : cMbPrefabControllerPvPBase {
		public static readonly string RankUpDialog = "UIPvPRankUpDialog";
		public static readonly string ResultSamuraiDialog = "UIPvPResultSamuraiDialog";

		[SerializeField] private UILabel playerName;
		[SerializeField] private UILabel ranking;
		[SerializeField] private UILabel rankingVariationVal;
		[SerializeField] private GameObject[] samuraiList;
		[SerializeField] private GameObject win;
		[SerializeField] private GameObject lose;

		/// <summary>
		/// Set by Update or onClickSkip. CountPlayerData and UnitExpAnimation reset it on entry,
		/// and Exec resets it after the friend step, so a press ends only the step in progress, or
		/// the screen once every step is done.
		/// </summary>
		private bool m_skip = false;
		private bool m_plusRank = false;
		private bool m_isValueChanged = false;
		/// <summary>
		/// Previous ranking minus new ranking, computed in long. A positive value means the rank
		/// number fell, e.g. 120 to 100 gives 20.
		/// </summary>
		private long m_rankingVariationVal = 0;
		private GameObject m_rankUpDialog;
		private GameObject m_ResultSamuraiDialog;
		private List<List<cPrefabControllerCommonItemThumb>> m_rewardItems;
		private cFriend m_friendData;
		private cPrefabControllerHomeUIFriendListConfirmDlg m_friendDialog;
		readonly float CountAnimDuration = 1.5f;
		private aSceneController m_ParentScene;
		List<cPrefabControllerFieldUIResultSamurai> m_resultSamurai = new List<cPrefabControllerFieldUIResultSamurai>();

		public override IEnumerator Load(cAssetBundle ab, aSceneController sc) {
			m_ParentScene = sc;
			m_rankUpDialog = ab.GetObjectFromName(RankUpDialog) as GameObject;
			m_ResultSamuraiDialog = ab.GetObjectFromName(ResultSamuraiDialog) as GameObject;
			yield break;
		}

		protected override IEnumerator Reload() {
			this.OtherLoad();

			var deck = GameManager.ParamManager.Player.PvPAttackDeck;
			// Keeps deck slots 0 to 3 that hold a samurai that is not a friend, e.g. a friend in
			// slot 3 gives {0, 1, 2}. Slot numbers are kept so that slot 0 can be recognised below
			// as the leader.
			int[] slots = Enumerable.Range(0, 4).Where(i => deck.getSamurai(i) != null && !deck.getSamurai(i).Friend).ToArray();
			int count = slots.Length;

			cPrefabControllerCommonSamuraiThumb[] thumbArray = new cPrefabControllerCommonSamuraiThumb[count];
			yield return StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(m_ParentScene, thumbArray, eLayer.UI, 1.0f, true));

			cAssetBundle abf = ResourceManager.LoadDirectory("UI/Field", false, false);
			// The bundle must finish loading before assets are requested, and that request must
			// finish before rs.create reads UIResultSamurai from it.
			while (abf.IsLoading) { yield return null; }
			abf.LoadAssetAsync(new[] { "UIResultSamurai" });
			while (abf.IsLoadingAssets) { yield return null; }

			eLeaderSkill skill = deck.getLeaderSamurai().getLeaderSkill();
			int bonus = 0;

			if (skill == eLeaderSkill.No048 || skill == eLeaderSkill.No049 || skill == eLeaderSkill.No073) {
				cLeaderSkillData data = GameManager.ParamManager.getLeaderSkillData(skill);
				bonus = data.Param;
			}

			GameManager.ParamManager.Player.updateSamurais(ApiInfo.ResultSamuraiParam);

			for (int i = 0; i < thumbArray.Length; i++) {
				cSamurai org_samurai = deck.getSamurai(slots[i]);
				cSamurai samurai = new cSamurai(org_samurai, false, false);
				samurai.initializeParamRarityUp();
				// Works on a copy of the deck entry. addExp gets the deck's Exp minus
				// ApiInfo.SamuraiExp[i], floored at 0; Exp 1200 and 300 gives 900, and the panel
				// also receives the 300. SamuraiExp is indexed by position among the kept slots,
				// not by slot number.
				int exp = org_samurai.Exp - ApiInfo.SamuraiExp[i];
				exp = exp >= 0 ? exp : 0;
				samurai.addExp(exp);

				m_resultSamurai.Add(new cPrefabControllerFieldUIResultSamurai(m_ParentScene, samurai, bonus, ApiInfo.SamuraiExp[i], thumbArray[i]));
				var rs = m_resultSamurai.Last();
				yield return StartCoroutine(rs.create(abf, false));
				rs.Object.transform.parent = samuraiList[i].transform;
				rs.Object.transform.localPosition = Vector3.zero;
				if (slots[i] == 0) {	// リーダーユニット
					rs.Thumb.SetRole(i);
				}
			}
			abf.Unload(false);

			m_rewardItems = new List<List<cPrefabControllerCommonItemThumb>>();
			foreach(var ruReward in ApiInfo.RankUpReward) {
				// Tiers with an empty reward list get no entry, and ShowDialog skips them the same
				// way, so the two stay in step.
				if (ruReward.Reward.Length <= 0) { continue; }
				m_rewardItems.Add(new List<cPrefabControllerCommonItemThumb>());

				var rewardItems = new cPrefabControllerCommonItemThumb[ruReward.Reward.Length];
				yield return StartCoroutine(cPrefabControllerCommonItemThumb.createArray(m_ParentScene, rewardItems, eLayer.UI_Over, 1.0f, 0, true));
				for (int i = 0; i < rewardItems.Length; ++i) {
					var rewardItemsList = m_rewardItems.Last();
					var item = new cItem(ruReward.Reward[i]);
					rewardItemsList.Add(rewardItems[i]);
					rewardItemsList.Last().setItem(item);
					rewardItemsList.Last().enableButton(false);
				}
			}

			m_friendData = new cFriend(ApiInfo.FriendParam);
			cPlayer player = GameManager.ParamManager.Player;
			// A request is offered only when the opponent ID is non-zero, a friend slot is free,
			// the list reports the ID as requestable and the opponent is marked Guest. The dialog
			// is created here so that Exec can show it without loading.
			bool canRequest = m_friendData != null
				&& ApiInfo.FriendParam.ID != 0
				&& player.FriendList.Count < player.FriendSlotCount
				&& player.FriendList.checkRequestable(m_friendData.ID)
				&& m_friendData.Guest == true;

			this.m_friendDialog = null;
			if (canRequest) {
				this.m_friendDialog = new cPrefabControllerHomeUIFriendListConfirmDlg(this.m_ParentScene);
				yield return cGameManager.StartCoroutine(this.m_friendDialog.Create());
			}
		}

		private void OtherLoad() {
			win.SetSafeActive(ApiInfo.IsWin);
			lose.SetSafeActive(!ApiInfo.IsWin);

			m_rankingVariationVal = (long)ApiInfo.RankingBefore - (long)ApiInfo.Rank;
			m_plusRank = m_rankingVariationVal >= 0;

			// ランキング外だったらランキングは表示しない
			if (ApiInfo.RankingBefore == 0 || ApiInfo.Rank == 0) {
				rankingVariationVal.text = string.Empty;

				// ランキングあるかないか
				if (ApiInfo.Rank == 0) {
					ranking.text = Text.Get("PvPRankingNone");
				}
				else {
					ranking.text = string.Format(Text.Get("PvPRanking"), ApiInfo.Rank);
				}
			}
			else {
				// Both values are ranked, so the absolute change is shown with the up or down
				// text. ranking starts at the previous rank so that CountPlayerData can count it
				// to the new one; e.g. 120 to 100 shows 20 up and starts at 120.
				rankingVariationVal.text = string.Format(Text.Get(m_plusRank ? "PvPRankingUp" : "PvPRankingDown"), Math.Abs(m_rankingVariationVal));
				ranking.text = string.Format(Text.Get("PvPRanking"), ApiInfo.RankingBefore);
			}
			rankingVariationVal.color = m_plusRank ? Color.green : Color.red;
			// Stays invisible unless CountPlayerData plays the label's tweeners, which it does
			// only when a ranked rank changed.
			rankingVariationVal.alpha = 0;
			playerName.text = GameManager.ParamManager.Player.Name;
		}

		protected override void Begin() {
			cPvPResultData.DeleteCache();

			SetGenericActive(GenericItem.Menu, false);
			SetGenericActive(GenericItem.Back, false);
			SetGenericActive(GenericItem.Bp, true);
			ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Result);
			SetBackGroundColor(Color.gray);
		}

		void Update() {
			if (BackButton) {
				m_skip = true;
			}
		}

		protected override IEnumerator Exec() {
			if (GameManager.Notice.Check()) {
				yield return GameManager.Notice.Execute();
			}

			while (m_resultSamurai.Any(x => !x.IsInitialize)) { yield return null; }
			this.FirstShow();

			yield return this.ExecResultSamuraiDialog();
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(this.ShowDialog());
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(this.CountPlayerData());			
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(this.UnitExpAnimation());
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(this.FriendDialog());
			// Cleared so that a skip pressed during the earlier steps does not leave the screen at
			// once; only a fresh back or skip press does.
			m_skip = false;

			while (this.IsExecute) {
				if (BackButton || m_skip) {
					NextState = cSceneControllerPVPMain.State.Top;
					IsExecute = false;
				}
				yield return null;
			}

			// Runs after the loop ends. The panels are destroyed, then atlas release coroutines
			// for every reward thumbnail are pooled and run together until all finish.
			foreach (var result in m_resultSamurai) {
				result.Destroy();
			}
			m_resultSamurai.Clear();

			var colList = new ArrayList();
			foreach(var items in m_rewardItems) {
				foreach (var item in items) {
					cCoroutine.Pool(item.releaseAtlas(), colList);
				}
			}
			while (cCoroutine.Run(colList)) { yield return null; }
			m_rewardItems.Clear();
			ApiInfo.OpponentPlayers = null;
		}

		void FirstShow() {
			foreach (var resultSamurai in m_resultSamurai) {
				resultSamurai.Show(0.0f);
			}
		}

		IEnumerator CountPlayerData() {
			m_skip = false;

			// A zero change means a rank that did not move, or two unranked values, so no count
			// animation or sound plays. Nor does it play when either value is unranked.
			if (m_rankingVariationVal == 0 || ApiInfo.RankingBefore == 0 || ApiInfo.Rank == 0) {
				yield break;
			}

			foreach (var t in rankingVariationVal.transform.GetComponents<UITweener>()) {
				t.PlayForward();
			}

			IEnumerator coroutine = LabelCountRunner(CountAnimDuration, ApiInfo.RankingBefore, ApiInfo.Rank, ranking, "PvPRanking");
			// The counter is stepped by hand rather than started, so that the sound can be checked
			// after each step. se490 plays on each frame where the number changed, and se490_stop
			// follows one frame after the end.
			while (coroutine.MoveNext()) {
				if (m_isValueChanged) {
					SoundManager.PlaySE("se490");
				}
				yield return coroutine.Current;
			}
			if (m_isValueChanged) {
				SoundManager.PlaySE("se490");
			}
			yield return null;
			SoundManager.PlaySE("se490_stop");
		}

		/// <summary>
		/// Counts the label's number from start to end over duration seconds in linear steps
		/// truncated toward zero; e.g. 120 to 100 over 1.5 s shows 110 at 0.75 s. m_skip stops the
		/// stepping, and the label always ends on end. Equal values return at once and leave the
		/// label untouched.
		/// </summary>
		IEnumerator LabelCountRunner(float duration, long start, long end, UILabel label, string ext) {
			long sub = end - start;
			if (sub == 0) {
				yield break;
			}

			float time = 0;
			long beforeValue = start;
			while (time < duration && !m_skip) {
				long value = start + (long)((double)sub * (time / duration));
				label.text = String.Format(Text.Get(ext), value);
				time += Time.deltaTime;
				m_isValueChanged = (beforeValue != value);
				beforeValue = value;
				yield return null;
			}

			label.text = String.Format(Text.Get(ext), end);
			m_isValueChanged = (beforeValue != end);
		}

		IEnumerator ShowDialog() {
			if (ApiInfo.RankUpReward.Length > 0) {
				int itemIndex = 0;
				for (int i = 0; i < ApiInfo.RankUpReward.Length; ++i) {
					if (ApiInfo.RankUpReward[i].Reward.Length <= 0) { continue; }
					var rank = ApiInfo.RankUpReward[i].Rank;
					string title = string.Format(Text.Get("PvPRewardRankValue"), rank);
					// Uses a separate index into m_rewardItems, which skips tiers with no rewards
					// just as Reload does.
					yield return StartCoroutine(this.ShowRankUpDialog(title, m_rewardItems[itemIndex++].ToArray()));
				}
			}
		}

		/// <summary>
		/// Shows one rank-up dialog under the UI_Over root with its title and reward thumbnails,
		/// blocking touches while it runs. TouchBlock is passed to Execute so that the dialog can
		/// switch the block itself.
		/// </summary>
		IEnumerator ShowRankUpDialog(string rank, cPrefabControllerCommonItemThumb[] items) {
			GameObject dialogObject = Instantiate(m_rankUpDialog) as GameObject;
			var ruDialog = dialogObject.GetComponent<cMbPrefabControllerPVPUIPvPRankUpDialog>();

			// タッチ制御用
			Action<bool> TouchBlock = (bool enable) => { this.SetGenericActive(GenericItem.FullTouch, enable); };
			TouchBlock(true);

			SoundManager.PlaySE("se487");
			yield return StartCoroutine(ruDialog.Create(cUtility.GetRoot(eLayer.UI_Over).transform, rank));
			yield return StartCoroutine(ruDialog.SetItem(items));
			yield return StartCoroutine(ruDialog.Execute(TouchBlock));

			GameObject.Destroy(ruDialog);
			TouchBlock(false);
		}

		/// <summary>
		/// Starts every panel's up coroutine at once, then polls each frame until no panel reports
		/// Wait. A skip sets Skip on every panel and returns in that same frame without waiting for
		/// the panels.
		/// </summary>
		IEnumerator UnitExpAnimation() {
			m_skip = false;
			List<cSamurai> resultSamuraiOld = new List<cSamurai>();
			foreach (var resultSamurai in m_resultSamurai) {
				resultSamuraiOld.Add(new cSamurai(resultSamurai.Samurai, false, false));
				StartCoroutine(resultSamurai.up());
			}

			m_skip = false;

			while (true) {
				bool wait = false;
				foreach (var resultSamurai in m_resultSamurai) {
					wait |= resultSamurai.Wait;
					if (m_skip) {
						resultSamurai.Skip = true;
					}
				}
				if ((m_skip) || (!wait)) {
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Does nothing when Reload did not create the dialog. Otherwise it shows the request
		/// confirmation for the opponent and sends the request only if yes was chosen.
		/// </summary>
		IEnumerator FriendDialog()
		{
			if (this.m_friendDialog != null) {
				SoundManager.PlaySE("se009");
                yield return cGameManager.StartCoroutine(this.m_friendDialog.Exec(eHomeFriendListConfirmDlgMode.RequestConfirm, this.m_friendData));

                if (this.m_friendDialog != null && this.m_friendDialog.isSelectYes) {
                    cGameServer server = GameManager.ParamManager.GameServer;
                    yield return cGameManager.StartCoroutine(server.requestFriend(this.m_friendData));
                }
			}
		}

		/// <summary>
		/// スキップボタン onClick.
		/// </summary>
		public void onClickSkip()
		{
			m_skip = true;
		}

		/// <summary>
		/// The first step Exec runs after the panels appear. It waits for the dialog's Create,
		/// which is given ApiInfo, and then for its Execute.
		/// </summary>
		IEnumerator ExecResultSamuraiDialog() {
			GameObject dialogObject = Instantiate(m_ResultSamuraiDialog) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(dialogObject, cUtility.GetRoot(eLayer.UI_Over), true);
			var dialog = dialogObject.GetComponent<cMBPrefabControllerPVPUIPvPResultSamuraiDialog>();
			yield return this.StartCoroutine(dialog.Create(ApiInfo, m_ParentScene));
			yield return this.StartCoroutine(dialog.Execute());
		}
	}
}
