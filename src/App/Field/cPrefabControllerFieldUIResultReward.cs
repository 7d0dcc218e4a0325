/*
 * Builds and runs the exploration result reward screen. create gathers the luck bonus, battle
 * bonus and normal rewards into m_ItemList in a fixed category order, and collects mission and
 * quest rewards into m_SubItemList. It then builds thumbnails, marks rare entries, loads the link
 * controller and prefab, and clones one grid cell per reward; it relies on m_Grid and m_ItemBase,
 * which Awake assigns, being usable right after the prefab is instantiated. execute reveals the
 * cells one by one and handles friend requests and notices. It then waits for a tap (tutorial) or
 * for the link buttons, which set NextScene or IsSelectedRetry, before fading out and releasing
 * atlases. Update only turns screen taps into the skip flag that execute reads.
 */
namespace Samurai.App.Field
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.App.Common;
	using Samurai.App.Home;
	using Samurai.UI;
	using Network;

	/// <summary>
	/// 探索リザルト - 報酬.
	/// </summary>
	public class cPrefabControllerFieldUIResultReward : aPrefabController
	{
		// 1行の最大アイテム数.
		private const int MaxRewardWidth = 9;
		/// <summary>
		/// One cloned grid cell per entry of m_ItemList, index-aligned with m_Thumbs and m_Rarity;
		/// it starts empty so its Length is 0 until create fills it.
		/// </summary>
		private cMbFieldUIResultRewardItem[] m_Items = new cMbFieldUIResultRewardItem[0];
		// 報酬は40個フルでセットする.
		private const int RewardMax = 40;

		// 自動で進む待機時間.
		private const float WaitTime = 0.3f;

		// はやくタップ.
		private cMbUIControlButton m_TouchScreen;

		// スキップフラグ.
		private bool m_Skip;

		// フィールドデータ.
		private cFieldData m_FieldData;

		// アイテムリスト.
		private List<cItem> m_ItemList;

		// サブアイテムリスト.
		private List<cItem> m_SubItemList;

		// サムネイル.
		private cPrefabControllerCommonItemThumb[] m_Thumbs;

		// レア判定.
		private bool[] m_Rarity;

		/// <summary>
		/// Hidden once the reveal ends and shown again only while waiting for a tap during the
		/// first tutorial.
		/// </summary>
		private GameObject m_TapToNext;

		private UIScrollView m_ScrollView;
		private UIScrollBar m_ScrollBar;
		private UIGrid m_Grid;
		private cMbFieldUIResultRewardItem m_ItemBase;
		/// <summary>
		/// Taken from the same "ScrollView" object as m_ScrollView and used to scroll the grid up
		/// one row at a time during the reveal.
		/// </summary>
		private SpringPanel m_SpringPanel;
		private UIDragScrollView m_DragScrollView;
		private cPlayer m_Player;
		/// <summary>
		/// Samurai rewards still flagged new when create ran, one entry per ID, cleared in execute
		/// by newSamuraiFlagOff; m_NewWeaponList does the same for weapons.
		/// </summary>
		private List<cItem> m_NewList;
		private List<cItem> m_NewWeaponList;

		// レアドロ情報・次のシーンへボタン.
		private cPrefabControllerFieldUIResultLink m_Link;

		// 次のシーン.
		private string m_NextScene;

		// リトライ選択フラグ.
		private bool m_IsSelectedRetry;

		/// <summary>
		/// Only stores the field data and creates empty lists; thumbnails, rarity flags and the
		/// link stay null until create runs.
		/// </summary>
		public cPrefabControllerFieldUIResultReward(aSceneController parentScene, cFieldData data) : base(parentScene)
		{
			this.m_FieldData = data;
			this.m_ItemList = new List<cItem>();
			this.m_SubItemList = new List<cItem>();
			this.m_Player = cGameManager.GetInstance().ParamManager.Player;
		}

		public string NextScene
		{
			get
			{
				return this.m_NextScene;
			}
		}

		public bool IsSelectedRetry
		{
			get
			{
				return this.m_IsSelectedRetry;
			}
		}

		/// <summary>
		/// Moves items of one category from src to dst, setting the src slot to null so later
		/// passes skip them. A samurai moves only if the player owns it and its FeedType equals
		/// feed; an unowned samurai, or one with another feed type, stays in src for the catch-all
		/// pass.
		/// </summary>
		public static void addItemList(List<cItem> dst, List<cItem> src, eItemCategory category, eFeedType feed = eFeedType.None)
		{
			int count = src.Count;
			for (int i = 0; i < count; i++)
			{
				cItem item = src[i];
				if (item != null && item.Category == category)
				{
					if (item.Category == eItemCategory.Samurai)
					{
						cSamurai found = cGameManager.GetInstance().ParamManager.Player.findSamurai(item.ID);

						if (found != null && found.Data.FeedType == feed)
						{
							dst.Add(item);
							src[i] = null;
						}
					}
					else
					{
						dst.Add(item);
						src[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Catch-all pass that moves every remaining non-null item except Money, so Money rewards
		/// are never appended to dst.
		/// </summary>
		public static void addItemList(List<cItem> dst, List<cItem> src)
		{
			int count = src.Count;
			for (int i = 0; i < count; i++)
			{
				cItem item = src[i];
				if (item != null && item.Category != eItemCategory.Money)
				{
					dst.Add(item);
					src[i] = null;
				}
			}
		}

		/// <summary>
		/// Copies rewards into a work list so the caller's list keeps its entries and order, sorts
		/// the copy by ascending ID, then appends to target group by group in the order below.
		/// </summary>
		public static void sortAddItemList(List<cItem> target, List<cItem> rewards)
		{
			List<cItem> work = new List<cItem>();
			foreach (cItem item in rewards)
			{
				work.Add(item);
			}

			work.Sort((a, b) =>
			{
				return (int)(a.ID - b.ID);
			});

			// Parts first, then samurai grouped by feed type, then weapon kinds, mobile, equip and
			// material, and finally whatever is left; ID order is kept inside each group.
			addItemList(target, work, eItemCategory.Parts);

			addItemList(target, work, eItemCategory.Samurai, eFeedType.None);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.Progress);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.LevelupType);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.CommandLevelupType1);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.CommandLevelupType2);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.CommandLevelupType3);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.CommandLevelupType4);
			addItemList(target, work, eItemCategory.Samurai, eFeedType.CommandLevelupType5);

			addItemList(target, work, eItemCategory.Weapon);
			addItemList(target, work, eItemCategory.WeaponProgress);
			addItemList(target, work, eItemCategory.Mobile);

			addItemList(target, work, eItemCategory.Equip);
			addItemList(target, work, eItemCategory.Material);

			addItemList(target, work);
		}

		/// <summary>
		/// アセットの作成.
		/// </summary>
		public IEnumerator create(cAssetBundle ab)
		{
			// 報酬の順番を整えます.
			sortAddItemList(this.m_ItemList, m_FieldData.LuckBonusResult);
			// luckCount and battleCount are running totals used to label the bonus of each cell.
			// With 3 luck, 2 battle and 5 normal rewards they are 3 and 5, so cells 0-2 get Luck,
			// 3-4 get Battle and 5-9 get None.
			int luckCount = this.m_ItemList.Count;
			sortAddItemList(this.m_ItemList, m_FieldData.BattleBonusResult);
			int battleCount = this.m_ItemList.Count;
			sortAddItemList(this.m_ItemList, m_FieldData.RewardResult);

			// Mission and quest rewards get no grid cell; the sub list is only read to find
			// samurai and weapons still flagged new.
			if(m_FieldData.MissionRewardResult != null)
			{
				foreach (var item in m_FieldData.MissionRewardResult)
				{
					this.m_SubItemList.Add(item);
				}
			}

			// 依頼報酬のアイテムを追加.
			if (m_FieldData.QuestRewardResult != null &&
				m_FieldData.QuestRewardResult.Category != eItemCategory.Money && 
				m_FieldData.QuestRewardResult.ID != 0)
			{
				// A quest reward is skipped when it is Money or has ID 0.
				this.m_SubItemList.Add(m_FieldData.QuestRewardResult);
			}

			// レア報酬情報.
			if (this.m_ItemList.Count > 0)
			{
				// Budget of rare flags: each matched item uses one, so no more items are flagged
				// than chests plus trophies. With a budget of 1 and two matching items, only the
				// first one in sorted order is marked.
				int rareItem = m_FieldData.RareItemChestCount + m_FieldData.RareTrophyCount;

				List<cItem> rareList = new List<cItem>();
				yield return cGameManager.StartCoroutine(cFieldUtility.getRareItemList(this.m_FieldData.Difficulty, this.m_FieldData.ID, rareList));

				// m_Rarity and m_Thumbs are allocated only when there are rewards and stay null
				// otherwise; the cell loop below then runs zero times.
				this.m_Rarity = new bool[this.m_ItemList.Count];

				// サムネイル.
				this.m_Thumbs = new cPrefabControllerCommonItemThumb[this.m_ItemList.Count];
				yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, this.m_Thumbs, eLayer.UI, 1.0f, 0, true));

				// アイテムの設定.
				int index = 0;

				// Collected before the loop below clears IsNew, because CorrectSamurai and
				// CorrectWeapon only take entries whose data is still new; running them afterwards
				// would miss the displayed items.
				this.m_NewList = new List<cItem>();
				CorrectSamurai(this.m_NewList, m_ItemList);
				CorrectSamurai(this.m_NewList, m_SubItemList);

				this.m_NewWeaponList = new List<cItem>();
				CorrectWeapon(this.m_NewWeaponList, m_ItemList);
				CorrectWeapon(this.m_NewWeaponList, m_SubItemList);

				foreach (var item in this.m_ItemList)
				{
					this.m_Thumbs[index].setItem(item, eItemThumbType.None);
					this.m_Thumbs[index].setNew(true, false);

					// データ的にNew属性を取り除く.
					if (item.Category == eItemCategory.Samurai)
					{
						// Displayed items lose their new flag here, while sub-list items keep it
						// until execute calls the FlagOff methods.
						cSamuraiData data = GameManager.ParamManager.getSamuraiData((eSamurai)item.ID);
						data.IsNew = false;
					}
					else if (item.Category == eItemCategory.Weapon)
					{
						cWeaponData data = GameManager.ParamManager.getWeaponData((eWeapon)item.ID);
						data.IsNew = false;
					}

					// Thumbs ignore input during the reveal; execute re-enables only those that
					// can open an info popup.
					this.m_Thumbs[index].setButtonMode(eBtnInputMode.NoInput);

					this.m_Rarity[index] = false;
					if (rareItem > 0)
					{
						this.m_Rarity[index] = this.CheckRarity(rareList, item);
						if(this.m_Rarity[index])
						{
							rareItem--;
						}
					}

					index++;
				}
			}

			cResourceManager res = this.ParentScene.ResourceManager;

			// レアドロ情報関連処理.
			this.m_Link = new cPrefabControllerFieldUIResultLink(this.ParentScene);
			// The link hides and restores this screen together with itself through these
			// callbacks.
			this.m_Link.EscapeUIFunc = this.escapeUI;
			this.m_Link.RecoveryUIFunc = this.recoveryUI;
			yield return cGameManager.StartCoroutine(this.m_Link.create(ab));

			// 表示プレハブ読み込み.
			ab.LoadAssetAsync("UIResultReward");
			// Polls each frame until the asynchronous asset load has finished.
			while (ab.IsLoadingAssets)
			{
				yield return null;
			}

			// プレハブ生成します.
			res.InstantiatePrefabUI(ab.GetObjectFromName("UIResultReward"), this, eLayer.UI, string.Empty);

			// 報酬アイテムゲームオブジェクト生成.
			this.m_Items = new cMbFieldUIResultRewardItem[this.m_ItemList.Count];
			for (int i = 0; i < this.m_Items.Length; ++i)
			{
				cMbFieldUIResultRewardItem.eBonus bonus = cMbFieldUIResultRewardItem.eBonus.None;
				if (i < luckCount)
				{
					bonus = cMbFieldUIResultRewardItem.eBonus.Luck;
				}
				else if (i < battleCount)
				{
					bonus = cMbFieldUIResultRewardItem.eBonus.Battle;
				}

				// Clones the template cell for each reward, parents it to the grid, then resets z
				// to 0 and scale to one.
				cMbFieldUIResultRewardItem item = UnityEngine.Object.Instantiate(m_ItemBase);
				m_Grid.AddChild(item.transform);
				item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0.0f);
				item.transform.localScale = Vector3.one;

				item.SetTreasureBox(this.m_Rarity[i]);
				item.SetBonus(bonus);

				this.m_Items[i] = item;
			}

			// 報酬アイテムのプレハブは消しておく.
			CSTransform.SetSafeActive(m_ItemBase.gameObject, false);
		}

		/// <summary>
		/// Hides this screen and the link at once and returns only when neither is still animating;
		/// recoveryUI is the mirror for showing.
		/// </summary>
		IEnumerator escapeUI()
		{
			this.m_Link.SafeHide(0.0f);
			this.SafeHide(0.0f);

			while (this.IsPlaying || this.m_Link.IsPlaying)
			{
				yield return null;
			}
		}

		IEnumerator recoveryUI()
		{
			this.m_Link.SafeShow(0.0f);
			this.SafeShow(0.0f);

			while (this.IsPlaying || this.m_Link.IsPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// A reward counts as rare only if both its category and its ID match an entry of the rare
		/// list.
		/// </summary>
		bool CheckRarity(List<cItem> rares, cItem item)
		{
			foreach (var rare in rares)
			{
				if (rare.Category == item.Category && rare.ID == item.ID)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Counts the rarity flags into normal and rare; both come out zero before create or when
		/// there were no rewards.
		/// </summary>
		public void CalcTreasureCount(out int outNormal, out int outRare)
		{
			int count = 0;
			int rare = 0;

			if (m_Rarity != null)
			{
				foreach (var value in m_Rarity)
				{
					if (value)
						rare++;
					else
						count++;
				}
			}

			outNormal = count;
			outRare = rare;
		}

		/// <summary>
		/// 解放時処理.
		/// </summary>
		public override void OnDestroy()
		{
			// サムネイルの破棄.
			for (int i = 0; i < this.m_ItemList.Count; i++)
			{
				// Loops over the item count rather than the thumb array; both have the same length
				// when create has allocated thumbs.
				this.m_Thumbs[i].Destroy(true);
			}

			this.m_ItemList.Clear();

			this.m_Link.Destroy(true);
			this.m_Link = null;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator execute()
		{
			this.Show(0.0f);
			this.m_ScrollBar.value = 0.0f;

			// フェードチェック.
			if (this.GenericUI.IsFadeShow() == true)
			{
				this.ParentScene.GenericUI.FadeIn(0.0f);
				while (this.ParentScene.GenericUI.IsFadePlaying == true)
				{
					yield return null;
				}
			}

			// 報酬アイテムがある場合.
			if (this.m_ItemList.Count > 0 && this.m_Thumbs != null)
			{
				int index = 0;
				// Number of cells that fit in the visible clip region, as whole visible rows times
				// cells per row. A clip height of 400, a cell height of 100 and 9 per row give 36;
				// integer division drops a partial row.
				int rewardNoScrollValue = ((int)this.m_ScrollView.panel.baseClipRegion.w / (int)this.m_Grid.cellHeight) * this.m_Grid.maxPerLine;

				m_ScrollView.UpdateScrollbars();

				// The inner loop advances index once per item, so this outer loop ends after a
				// single pass.
				while (index < this.m_ItemList.Count)
				{
					// Update sets m_Skip on a tap release; from then on the remaining cells appear
					// without sound, waiting or scrolling.
					this.m_Skip = false;

					for (int i = 0; i < this.m_ItemList.Count; i++)
					{
						// 音声再生
						if (!m_Skip)
						{
							SoundManager.PlaySE("se323", false, string.Empty, string.Empty);
						}

						float time = WaitTime;

						// Waits WaitTime seconds of frame time per cell unless a tap skips the
						// wait.
						while (!this.m_Skip && time > 0.0f)
						{
							time -= Time.deltaTime;
							yield return null;
						}

						if (this.m_Thumbs != null)
						{
							if(index < m_Thumbs.Length)
							{
								m_Items[i].SetThumb(this.m_Thumbs[index]);
								m_Items[i].ShowThumb();
								cGameManager.StartCoroutine(this.m_Thumbs[index].loadAtlas());
							}
						}

						if (!this.m_Skip)
						{
							// At the start of each new row (i = 9, 18, …) past the visible count,
							// the spring panel scrolls up by one cell height. With 36 visible
							// cells, it scrolls at i = 36, 45 and so on.
							if (i >= 9 && i % 9 == 0)
							{
								if (i >= rewardNoScrollValue)
								{
									Vector3 vec = m_ScrollView.transform.localPosition;
									vec.y += m_Grid.cellHeight;
									m_SpringPanel.target = vec;
									m_SpringPanel.enabled = true;
								}
							}
						}

						index++;
					}

					// Manual dragging is enabled only when there are more cells than fit on
					// screen.
					if (m_Items.Length > rewardNoScrollValue)
					{
						CSTransform.SetSafeActive(this.m_DragScrollView.gameObject, true);
					}
				}
			}

			// タップして次へ.
			CSTransform.SetSafeActive(this.m_TapToNext, false);

			// Clears the new flag for items in both lists, including mission and quest rewards
			// that had no grid cell.
			if ((m_NewList != null && m_NewList.Count > 0) || (m_NewWeaponList != null && m_NewWeaponList.Count > 0))
			{
				newSamuraiFlagOff();
				newWeaponFlagOff();
			}

			// フレンド申請の確認.
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			cPrefabControllerHomeUIFriendListConfirmDlg dialog = null;

			// If a friend can be requested, a confirm dialog opens, and the request is sent only
			// when Yes is chosen.
			cFriend friend = this.m_Player.RequestableQuestFriend;
			if (friend != null)
			{
				// 通信.
				dialog = new cPrefabControllerHomeUIFriendListConfirmDlg(this.ParentScene);
				yield return cGameManager.StartCoroutine(dialog.Create());

				yield return cGameManager.StartCoroutine(dialog.Exec(eHomeFriendListConfirmDlgMode.RequestConfirm, friend));

				// 申請する
				if (dialog != null && dialog.isSelectYes == true)
				{
					yield return cGameManager.StartCoroutine(server.requestFriend(friend));
				}
			}

			if (dialog != null)
			{
				dialog.Destroy(true);
			}

			// お知らせがあれば表示する.
			if (this.GameManager.Notice.Check())
			{
				yield return cGameManager.StartCoroutine(this.GameManager.Notice.Execute());
			}

			// タップ検知以外をOFFにする.
			if (this.m_Thumbs != null)
			{
				for (int i = 0; i < this.m_Thumbs.Length; i++)
				{
					cPrefabControllerCommonItemThumb thumb = this.m_Thumbs[i];

					// Only thumbs that can open an info popup accept input from here on.
					bool enable = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup(thumb);

					thumb.setButtonMode(enable ? eBtnInputMode.Input : eBtnInputMode.NoInput);
				}
			}

			// In the first tutorial there are no link buttons: the loop waits for a screen tap and
			// opens the info popup for any thumb that is held or pressed meanwhile.
			if (this.ParamManager.TutorialTable.IsPlayingFirstTutorial)
			{
				CSTransform.SetSafeActive(this.m_TapToNext, true);

				this.m_Skip = false;

				while (!this.m_Skip)
				{
					for (int i = 0; this.m_Thumbs != null && i < this.m_Thumbs.Length; i++)
					{
						cPrefabControllerCommonItemThumb thumb = this.m_Thumbs[i];
						if(thumb.Hold || thumb.Press)
						{
							yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup(thumb, eLayer.UI_Over, false);
						}
					}

					yield return null;
				}
			}
			else
			{
				// 次のシーンへボタンやレアドロボタンワーク初期化待ち.
				while (!this.m_Link.IsInitialize)
				{
					yield return null;
				}

				// 次のシーンへボタンを生成.
				this.m_Link.Show(0.0f);

				// ボタン類の実行.
				yield return cGameManager.StartCoroutine(this.m_Link.execute(this.m_Thumbs));

				// 次のシーンに遷移.
				switch (this.m_Link.Result)
				{
					// Retry sets only the retry flag, and OtherScene takes the link's scene. Next
					// goes to the home scene and also cancels the quest entry; any other result
					// leaves NextScene unset.
					case cPrefabControllerFieldUIResultLink.eResult.Retry:
						this.m_IsSelectedRetry = true;
						break;
					case cPrefabControllerFieldUIResultLink.eResult.OtherScene:
						this.m_NextScene = this.m_Link.NextScene;
						break;
					case cPrefabControllerFieldUIResultLink.eResult.Next:
						this.m_NextScene = this.ParamManager.QuestTable.getHomeScene(false);
						cQuestEntryResultParam resultParam = this.ParamManager.QuestEntryResult;
						resultParam.CancelQuestEntry = true; // 探索終了時にもクエストのエントリー処理をキャンセルする
						break;
				}

				this.m_Link.Hide(0.0f);
			}

			// フェードチェック.
			if (this.GenericUI.IsNotCalledFadeOut == true)
			{
				this.GenericUI.FadeOut(0.0f);
			}
			while (this.GenericUI.IsFadePlaying == true)
			{
				yield return null;
			}

			// 非表示処理.
			this.Hide(0.0f);

			if (this.m_Thumbs != null)
			{
				// Hides each shown thumb and pools its atlas release, then runs the pooled
				// coroutines each frame until cCoroutine.Run reports they are done.
				System.Collections.ArrayList corList = new System.Collections.ArrayList();
				foreach(var value in this.m_Thumbs)
				{
					if (value.IsShow)
					{
						value.Hide(0.0f);
					}
					cCoroutine.Pool(value.releaseAtlas(), corList, false);
				}

				while (cCoroutine.Run(corList, 50))
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Clears the new flag on the samurai data of every collected entry; it does nothing when
		/// the list is null or empty.
		/// </summary>
		public void newSamuraiFlagOff()
		{
			if (m_NewList == null)
				return;

			if (m_NewList.Count == 0)
				return;

			foreach (var value in m_NewList)
			{
				cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData((eSamurai)value.ID);
				data.IsNew = false;
			}
		}

		public void newWeaponFlagOff()
		{
			if (m_NewWeaponList == null)
				return;

			if (m_NewWeaponList.Count == 0)
				return;

			foreach (var value in m_NewWeaponList)
			{
				cWeaponData data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)value.ID);
				data.IsNew = false;
			}
		}

		/// <summary>
		/// Adds each samurai from src whose data is still new, skipping IDs already in dst, so the
		/// same samurai from several reward lists is added once.
		/// </summary>
		public static void CorrectSamurai(List<cItem> dst, List<cItem> src)
		{
			foreach (var item in src)
			{
				if(item.Category == eItemCategory.Samurai)
				{
					cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData((eSamurai)item.ID);

					if(data.IsNew)
					{
						if(dst.Find(x => x.ID == item.ID) == null)
						{
							dst.Add(item);
						}
					}
				}
			}
		}

		public static void CorrectWeapon(List<cItem> dst, List<cItem> src)
		{
			foreach (var item in src)
			{
				if (item.Category == eItemCategory.Weapon)
				{
					cWeaponData data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)item.ID);
					if (data.IsNew)
					{
						if(dst.Find(x => x.ID == item.ID) == null)
						{
							dst.Add(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			// Looks up the named UI parts through the control indexer on the instantiated prefab.
			cMbUIControlIndexer Control = this.Object.GetComponent<cMbUIControlIndexer>();

			// コントローラー取得.
			this.m_TouchScreen = Control.getComponent<cMbUIControlButton>("TapScreenButton");
			this.m_TapToNext = Control.getGameObject("TapToNext");
			m_ScrollView = Control.getComponent<UIScrollView>("ScrollView");
			m_ScrollBar = Control.getComponent<UIScrollBar>("ScrollBar");
			m_Grid = Control.getComponent<UIGrid>("Grid");
			m_ItemBase = Control.getComponent<cMbFieldUIResultRewardItem>("ItemBase");
			m_SpringPanel = Control.getComponent<SpringPanel>("ScrollView");
			m_DragScrollView = Control.getComponent<UIDragScrollView>("DragScrollView");
			// Dragging stays off until execute finds more cells than fit on screen.
			CSTransform.SetSafeActive(m_DragScrollView.gameObject, false);

			this.ShowInit();
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public override void Start()
		{
			// 初期化完了.
			this.InitializeEnd();
		}


		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			// 初期化が終わるまで処理しない.
			if (this.IsInitialize == false)
			{
				return;
			}

			// 再生中の場合.
			if (this.IsPlaying == true)
			{
				return;
			}

			// A tap counts as skip only after initialization and while no show or hide animation
			// is playing.
			if (this.m_TouchScreen.State == eBtnState.Release)
			{
				this.m_Skip = true;
			}
		}

		public void addApPrefab(aPrefabController prefab)
		{
		    // Forwards to the link, which exists only after create and until OnDestroy.
		    this.m_Link.addApPrefab(prefab);
		}
	}
}
