/*
 * Drives the skip-ticket flow for one quest. Create stores the quest, difficulty, field data and
 * friend, preloads the five skip-ticket UI bundles and instantiates this prefab. Execute then
 * shows a slider dialog to pick a run count, syncs time and checks the quest's time limit through
 * the injected handlers, and calls the server. On success it deducts AP locally, applies items and
 * loads sounds in the background, and shows the reward list and then the experience result. It
 * hides at the end and waits for the slider, the item request and sound loading to settle;
 * m_SkipCount and m_Error carry the outcome, exposed through SkipCount and Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.Network;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// クエスト結果.
	/// </summary>
	public class cPrefabControllerHomeUIQuestSkipTicketMain : aPrefabController
	{
		#region Sound path data

		// Sound.
		private const string SoundField	  = "Field";
		/// <summary>
		/// The {0:000} format pads the ID to three digits, so ID 7 gives VO_KUNOICHI_007.
		/// </summary>
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";

		#endregion

		#region Custom handlers

		/// <summary>
		/// Execute calls this, SyncTimeFunc and CheckTimeLimitFunc without null checks, so all
		/// three must be set before it runs.
		/// </summary>
		public Func<bool>                                     CheckSyncTimeFunc{get;set;} 
		public Func<IEnumerator>                              SyncTimeFunc{get;set;} 
		public Func<cQuestInfomation, bool>                   CheckTimeLimitFunc{get;set;} 
		/// <summary>
		/// Forwarded by ExecuteUnitDetail after it appends this controller to the caller list.
		/// </summary>
		public Func<List<aPrefabController>, cSamurai, IEnumerator> UnitDetailFunc{get;set;} 
		public Func<List<aPrefabController>, cWeapon, IEnumerator>  WeaponDetailFunc{get;set;} 

		#endregion

		/// <summary>
		/// Filled by the server call in questSkip, then read by the reward list, the experience
		/// result and ApplyParam.
		/// </summary>
		private cSkipTicketResultParam  m_ResultParam = new cSkipTicketResultParam();
		private cPreloader              m_Preloader   = new cPreloader();
		// プリローダ.
		private class cPreloader : aAssetBundlePreloader
		{
			public cPreloader() : base()
			{
			}

			public override void StartLoad(cResourceManager rm)
			{
				StartLoadBinder(rm, "UI/Home", new string[] {
					"UIQuestSkipTicketMain",
					"UIQuestSkipTicketConfirmDlg",
					"UIQuestSkipTicketResultReward",
					"UIResult_SkipTicket",
					"UIResultSamurai_SkipTicket",
				});
			}
		}

		/// <summary>
		/// Reset to false at the start of each Execute and set only by questSkip.
		/// </summary>
		private bool                                m_Error;
		public  bool                                Error{get{return m_Error;}}
		private cQuestInfomation                    m_QuestInfo;
		private eQuestDifficulty                    m_Difficulty;
		private cFieldData                          m_FieldData;
		private cFriend                             m_Friend;
		private cPrefabControllerCommonSliderSelect m_SliderSelect;
		private UIAtlas						        m_BackFilterAtlas;
		private UISprite					        m_BackFilterSprite;
		private string							    m_KunoichiVoice;
		private bool							    m_IsSoundLoading;
		private bool							    m_IsSoundLoaded;
		/// <summary>
		/// Set by the confirm dialog and forced to 0 when the time limit has passed or the server
		/// call fails, so SkipCount reads 0 whenever no skip was applied.
		/// </summary>
		private int                                 m_SkipCount;
		private bool							    m_IsConnecting;
		/// <summary>
		/// Upper bound on runs per skip, however many tickets are held.
		/// </summary>
		private readonly int MaxSkipCount = 10;
		private uint[]								m_ApCampaignID;

		/// <summary>
		/// スキップ実行.
		/// </summary>
		/// <returns>The skip.</returns>
		private IEnumerator questSkip()
		{
			cGameServer server = GameManager.ParamManager.GameServer;
			// m_ResultParam is passed in and filled with the run results.
			yield return server.questSkip(m_QuestInfo.ID, m_Difficulty, m_SkipCount, m_ResultParam, m_ApCampaignID);
			// 成功したらダイアログ表示も含めてすべてスルー.
			eApiResponseCode response = server.ResponseCode;
			// Only Success records the quest ID. Any other code sets m_Error, so the caller
			// does not deduct AP or show results.
			if (response == eApiResponseCode.Success) {
				m_ResultParam.ID = m_QuestInfo.ID;
			} else if (response == eApiResponseCode.CampaignApIsGone) {
				// The dialog is awaited before m_Error is set, so Execute does not start hiding
				// while it is open.
				GenericUI.ShowCommonDialog(Text.Get("QuestCampaignApIsGoneTitle4"), Text.Get("QuestCampaignApIsGoneMain4"), 3, false);
				while (GenericUI.IsShowDialog) {
					yield return null;
				}
				m_Error = true;
			} else {
				m_Error = true;
			}
		}

		/// <summary>
		/// スキップ実行したアイテムを所持アイテムに反映させる.
		/// </summary>
		/// <returns>The skip.</returns>
		private IEnumerator questSkip_AddItem()
		{
			// Execute waits on this flag before it finishes, because this request is started
			// without being awaited.
			m_IsConnecting = true;
			cGameServer server = GameManager.ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.questSkip_AddItem(m_ResultParam));
			m_IsConnecting = false;
		}

		/// <summary>
		/// The skip count.
		/// </summary>
		/// <value>The count.</value>
		public int SkipCount
		{
			get { return m_SkipCount; }
		}

		// コンストラクタ.
		public cPrefabControllerHomeUIQuestSkipTicketMain(aSceneController parentScene) : base(parentScene)
		{
		}

		// 起動.
		public override void Awake()
		{
			// 制御コンポーネント.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			// The atlas of this sprite is what HideBackFilter and ShowBackFilter toggle.
			m_BackFilterSprite = indexer.getComponent<UISprite>("BackFilterSprite");
			ShowInit();
		}
		
		// 初期化.
		public override void Start()
		{
			InitializeEnd();
		}
		
		// 更新.
		public override void Update()
		{
			// 初期化待ち.
			if (!IsInitialize) return;

			if (IsPlaying) return;
		}
		
		// 生成.
		public IEnumerator Create(cQuestInfomation questInfo, eQuestDifficulty difficulty, cFieldData fieldData, cFriend friend)
		{
			// パラメータ設定.
			m_QuestInfo = questInfo;
			m_Difficulty = difficulty;
			m_FieldData = fieldData;
			m_Friend = friend;
			
			// アセット読み込み.
			m_Preloader.StartLoad(ResourceManager);
			// All preloaded bundles finish loading before the main prefab is loaded; the preloader
			// holds them until Execute releases it.
			while (m_Preloader.IsLoading) {
				yield return null;
			}
			
			// アセット読み込み.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIQuestSkipTicketMain", false);
			while (ab.IsLoading) {
				yield return null;
			}
			
			// プレハブ生成.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			
			// アンロード.
			ab.Unload(false);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		public override void OnDestroy()
		{
			// m_SliderSelect exists only once executeConfirmDialog has run.
			base.OnDestroy();
			if (m_SliderSelect != null) {
				m_SliderSelect.Destroy(true);
			}
		}
		
		// 実行.
		public IEnumerator Execute(uint[] apCampaignID)
		{
			// Stored for questSkip, which sends the campaign IDs with the request.
			m_ApCampaignID = apCampaignID;
			m_Error = false;

			// プレハブが初期化されるまで待つ.
			while (!IsInitialize) {
				yield return null;
			}
			
			Show(0);

			// スキップ確認ダイアログ表示.
			yield return cGameManager.StartCoroutine(executeConfirmDialog(m_Friend));

			// 時間同期.
			if (!CheckSyncTimeFunc()) {
				// Time sync runs only when the check reports false, and always before the
				// time-limit check.
				yield return cGameManager.StartCoroutine(SyncTimeFunc());
			}

			// クエストの終了時刻チェック
			if (CheckTimeLimitFunc(m_QuestInfo)) {
				GenericUI.ShowCommonDialog(Text.Get("QuestTimeLimitOverTitle"), Text.Get("QuestTimeLimitOverMain"), 3, false);
				// OKを押すまで待つ.
				while (GenericUI.IsShowDialog) {
					yield return null;
				}
				// Zeroing the count skips the server call and every result screen below.
				m_SkipCount = 0;
			}

			if (m_SkipCount > 0) {
				// スキップのサーバ通信.
				yield return questSkip();
				// On success AP is deducted locally by count × AP per run; 3 runs at 10 AP
				// subtract 30.
				if (!m_Error) {
					// クエストクリア.
					ParamManager.Player.setAp(ParamManager.Player.Ap - m_SkipCount * m_QuestInfo.getAP(m_Difficulty));

					// スキップのアイテム反映.
					cGameManager.StartCoroutine(questSkip_AddItem());

					// 事前サウンドロード.
					cGameManager.StartCoroutine(loadSound());

					// スキップ報酬表示.
					yield return cGameManager.StartCoroutine(executeReward());

					// 経験値獲得表示.
					yield return cGameManager.StartCoroutine(executeExpGain());
					// Player parameters are applied only after both result screens have finished.
					m_ResultParam.ApplyParam(ParamManager.Player);
				}
				else {
					m_SkipCount = 0;
				}
			}

			Hide(0);
			// 非表示完了まで待つ.
			while (IsPlaying) {
				yield return null;
			}
			
			// アンロード.
			m_Preloader.Release();

			// スライダーダイアログの表示待ち
			while (m_SliderSelect.IsPlaying)
			{
				// executeConfirmDialog always creates m_SliderSelect earlier in Execute, so this
				// wait never sees null.
				yield return null;
			}

			// 通信完了待ち.
			while (m_IsConnecting) {
				yield return null;
			}

			// 音のロード完了待ち＆禁止.
			while (m_IsSoundLoading) {
				// Cue sheets are released only after loading ends, so a load still in progress is
				// not released partway.
				yield return null;
			}
			// Releases nothing when loadSound never ran, because m_IsSoundLoaded is then false.
			releaseSound();
		}

		/// <summary>
		/// 背景フィルターを切る.
		/// </summary>
		public void HideBackFilter()
		{
			// The atlas is stashed only when one is set, so a second HideBackFilter keeps the
			// first stored atlas.
			UIAtlas aAtlas = m_BackFilterSprite.atlas;
			if (aAtlas != null) {
				m_BackFilterSprite.atlas = null;
				m_BackFilterAtlas = aAtlas;
			}
		}

		/// <summary>
		/// 背景フィルターを有効にする.
		/// </summary>
		public void ShowBackFilter()
		{
			// Restores the last stashed atlas and keeps the stash, so repeated calls reapply the
			// same atlas.
			UIAtlas aAtlas = m_BackFilterAtlas;
			if (aAtlas != null) {
				m_BackFilterSprite.atlas = aAtlas;
			}
		}

		/// <summary>
		/// スキップ確認ダイアログ.
		/// </summary>
		/// <returns>The skip confirm dialog.</returns>
		private IEnumerator executeConfirmDialog(cFriend friend)
		{
			// 生成はここでやる.
			if (m_SliderSelect == null) {
				// Created once and reused on later Execute calls; OnDestroy destroys it.
				m_SliderSelect = new cPrefabControllerCommonSliderSelect(ParentScene);
				yield return m_SliderSelect.Create(cPrefabControllerCommonSliderSelect.Type.SkipTicket);
			}

			cPlayer player = GameManager.ParamManager.Player;

			// 保持してるスキップ券.
			cItem item = player.ItemList.getCategoryList(eItemCategory.SkipTicket).Find(
				x => x.SkipTicket.ID == m_QuestInfo.SkipTicket
			);

			// 表現用.
			int ticket_count = item != null ? item.Count : 0;
			// Used both by the notice handler and by the AP cap below.
			int use_ap = m_QuestInfo.getAP(m_Difficulty);

			// 通知ハンドラ側で表現する必要があるものは、利用スタイルで変わるのでそのままハンドラを渡す.
			System.Action<cPrefabControllerCommonSliderSelect.NoticeParam> notice = delegate(cPrefabControllerCommonSliderSelect.NoticeParam noticeParam) {
				// メーター生値.
				noticeParam.labelLeftValue.text =  noticeParam.value.ToString();
				noticeParam.labelRightValue.text = noticeParam.max.ToString();
				// スキップ券タワー.
				noticeParam.skipTicket.count.text = ticket_count.ToString();		// 裏部屋同じ.
				// At 20 AP per run with the slider at 3 this shows 60; {0,2} right-aligns the
				// count in two characters, so 3 shows as " 3".
				noticeParam.skipTicket.useAp.text = (use_ap * noticeParam.value).ToString();
				noticeParam.skipTicket.useTicket.text = string.Format("{0,2}", noticeParam.value);
				return;
			};

			// 選べる最大数.
			int max = Math.Min(MaxSkipCount, ticket_count);
			// The maximum is the smallest of 10, the tickets held, the remaining entries when a
			// limit is set, and the whole runs affordable with current AP; 25 tickets, a limit of
			// 5 with 2 used, and 50 AP at 20 each give min(10, 25, 3, 2) = 2.
			int entry_max = m_QuestInfo.getEntryLimit(m_Difficulty);
			// A limit of 0 or less is treated as no entry limit.
			if (entry_max > 0) {
				max = Math.Min(max, entry_max - m_QuestInfo.getEntryCount(m_Difficulty));
			}
			// MEMO:スキップ時とかは残りAPよりスキップ回数優先.
			max = Math.Min(max, player.Ap / use_ap);

			// 選択ダイアログ表示＆結果を待つ.
			// MEMO:初回利用では戦闘直後でサーバから最新データが取れてないので、見れる値で.
			yield return m_SliderSelect.Execute(max, 1, max, notice);

			// 選択結果反映.
			m_SkipCount = !m_SliderSelect.IsOk ? 0: m_SliderSelect.Value;
		}

		/// <summary>
		/// クエスト報酬表示.
		/// </summary>
		/// <returns>The reward.</returns>
		private IEnumerator executeReward()
		{
			// The reward list's detail handlers go through this controller, which adds itself to
			// the caller list before forwarding.
			cPrefabControllerHomeUIQuestSkipResultReward uiReward = new cPrefabControllerHomeUIQuestSkipResultReward(ParentScene);
			uiReward.UnitDetailFunc = ExecuteUnitDetail;
			uiReward.WeaponDetailFunc = ExecuteWeaponDetail;
			// Create, CreateItem and Execute must run in this order, and the view is destroyed
			// once Execute returns.
			yield return cGameManager.StartCoroutine(uiReward.Create());
			yield return cGameManager.StartCoroutine(uiReward.CreateItem(m_ResultParam));
			yield return cGameManager.StartCoroutine(uiReward.Execute());
			uiReward.Destroy(true);
		}

		/// <summary>
		/// リザルト（経験値獲得表示）を開始.
		/// </summary>
		private void startPreloadReward()
		{

		}

		/// <summary>
		/// 経験値獲得表示.
		/// </summary>
		/// <returns>The exp gain.</returns>
		private IEnumerator executeExpGain()
		{
			cPrefabControllerFieldUIResult uiResult
				= new cPrefabControllerFieldUIResult(ParentScene, m_FieldData);
			uiResult.SetSkipTicketResult(m_ResultParam);
			// The whole UI/Home directory is loaded for the result view and released after the
			// view is destroyed.
			cAssetBundle ab	= ResourceManager.LoadDirectory("UI/Home", false, false);
			
			while (ab.IsLoading) {
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine(uiResult.Create(ab));
			while (!uiResult.IsInitialize) {
				yield return null;
			}
			
			// リザルト内で使うサウンドのロード・キューシート準備待ち.
			while (m_IsSoundLoading) {
				yield return null;
			}
			// The wait on m_IsSoundLoading above makes sure the cue sheets started by loadSound
			// are ready before the result runs.
			yield return cGameManager.StartCoroutine(uiResult.execute());
			
			uiResult.Destroy(true);
			ab.Release();
		}

		/// <summary>
		/// ユニット詳細表示処理
		/// </summary>
		/// <param name="samurai">表示するsamurai</param>
		public IEnumerator ExecuteUnitDetail(List<aPrefabController> caller, cSamurai samurai)
		{
			// Appends this controller after the reward list, so the handler receives the caller
			// chain innermost first.
			caller.Add(this);
			if (UnitDetailFunc != null) {
				yield return cGameManager.StartCoroutine(UnitDetailFunc(caller, samurai));
			}
		}

		/// <summary>
		/// 武器詳細表示処理
		/// </summary>
		/// <param name="weapon">表示するweapon</param>
		public IEnumerator ExecuteWeaponDetail(List<aPrefabController> caller, cWeapon weapon)
		{
			caller.Add(this);
			if (WeaponDetailFunc != null) {
				yield return cGameManager.StartCoroutine(WeaponDetailFunc(caller, weapon));
			}
		}

		/// <summary>
		/// Loads the sound.
		/// レアリザルトで起動音を出力する関係で、結果表示に使うサウンド・ムービーをロードする.
		/// </summary>
		private IEnumerator loadSound()
		{
			// Set before the first yield, so the waits in executeExpGain and Execute see it as
			// soon as this coroutine is started.
			m_IsSoundLoading = true;
			
			// サウンドロード＆格納用.
			ArrayList corList = new ArrayList();
			
			// フィールドSE.
			cCoroutine.Pool(SoundManager.LoadCueSheet(SoundField, false), corList, false);
			
			// くのいち音声.
			cKunoichi kunoichi = GameManager.ParamManager.Player.Kunoichi;
			// くのいちIDを3桁にする.
			m_KunoichiVoice = string.Format(SoundKunoichi, (int)kunoichi.ID);
			// Both cue sheet loads are pooled and run together below.
			cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice, false), corList, false);

			
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}
			
			m_IsSoundLoading = false;
			// releaseSound checks m_IsSoundLoaded to decide whether there is anything to release.
			m_IsSoundLoaded = true;
			
		}

		/// <summary>
		/// Releases the sound.
		/// </summary>
		private void releaseSound()
		{
			if (m_IsSoundLoaded) {
				// くのいち音声&フィールドSE.
				SoundManager.ReleaseCueSheet(m_KunoichiVoice);
				SoundManager.ReleaseCueSheet(SoundField);
			}
			
			m_IsSoundLoaded = false;
		}
	}
}
