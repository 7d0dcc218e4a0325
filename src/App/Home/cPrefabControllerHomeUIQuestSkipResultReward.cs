/*
 * Shows the rewards from a multi-run quest skip as one row per run, and each row holds item
 * thumbnails. Create loads and instantiates the prefab. CreateItem then builds the rows and
 * thumbnails from the result param and sets m_Created. Execute plays the rows one after another
 * and moves the spring panel once more than three rows are involved. A tap seen by Update sets
 * m_Skip, and Execute then starts every remaining row at once and jumps to the final scroll
 * position. Execute ends on a tap on the OK button, a row or the drag collider, then hides and
 * waits for the thumbnail manager to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// クエスト報酬一覧.
	/// </summary>
	public class cPrefabControllerHomeUIQuestSkipResultReward : aPrefabController
	{
		/// <summary>
		/// 1件あたりの最大行数
		/// </summary>
		private const int MaxRow = 3;
		
		/// <summary>
		/// アイテムアイコンの間隔時間
		/// </summary>
		private const float IntervalTime = 0.2f;

		/// <summary>
		/// 4回目以降、位置調整する時の第1スクロール距離
		/// </summary>
		private const float FirstScrollDistance = 20.0f;

		#region Custom handlers

		/// <summary>
		/// Called by ExecuteUnitDetail with a caller list that starts with this controller; if it
		/// is left null, the detail request does nothing.
		/// </summary>
		public Func<List<aPrefabController>, cSamurai, IEnumerator> UnitDetailFunc{get;set;} 
		/// <summary>
		/// Same contract as UnitDetailFunc, used by ExecuteWeaponDetail.
		/// </summary>
		public Func<List<aPrefabController>, cWeapon, IEnumerator>  WeaponDetailFunc{get;set;} 

		#endregion
		
		/// <summary>
		/// Captured in Start and used as the base that every scroll target offsets by a computed Y
		/// amount.
		/// </summary>
		private Vector3 m_ScrollViewDefaultPosition;

		/// <summary>
		/// サムネイルアトラス管理
		/// </summary>
		private cThumbAtlasManager m_ThumbManager = new cThumbAtlasManager();
		
		/// <summary>
		/// アイテムサムネイルリスト
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_ItemThumb;
		
		// データ.
		private cFieldData m_FieldData;
		
		/// <summary>
		/// クエストの報酬エリアのベースプレハブ
		/// </summary>
		private cMbHomeUIQuestSkipTicketResultRewardItem m_mbRewardItemBase;

		/// <summary>
		/// クエストの報酬エリア
		/// </summary>
		private cMbHomeUIQuestSkipTicketResultRewardItem[] m_mbRewardItem;

		/// <summary>
		/// 結果受取のResultParam
		/// </summary>
		private cSkipTicketResultParam m_ResultParam;

		// タップチェック.
		private cTapChecker m_TapChecker = new cTapChecker();
		
		// OKボタン.
		private cMbUIControlButton m_BtnOK;

		/// <summary>
		/// OKボタンオブジェクト
		/// </summary>
		private GameObject m_BtnOKObj;
		
		/// <summary>
		/// グリッドオブジェクト置き場
		/// </summary>
		private UIGrid m_Grid;
		
		/// <summary>
		/// クエストリスト用スクロールビューオブジェクト
		/// </summary>
		private UIScrollView m_ScrollView;

		/// <summary>
		/// スプリングパネル(スムーズな縦スクロールに使用)
		/// </summary>
		private SpringPanel m_SpringPanel;

		/// <summary>
		/// スキップコライダー
		/// </summary>
		private BoxCollider m_Collider;

		/// <summary>
		/// 初期化時のタップガード
		/// </summary>
		private GameObject m_TapGuard;

		/// <summary>
		/// スキップ監視用
		/// </summary>
		private cMbUIControlButton m_DragScrollViewButton;
		
		/// <summary>
		/// スキップしたか
		/// </summary>
		private	bool m_Skip;

		/// <summary>
		/// 生成済みか.
		/// </summary>
		private bool m_Created;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">Parent scene.</param>
		public cPrefabControllerHomeUIQuestSkipResultReward(aSceneController parentScene) : base(parentScene)
		{

		}

		/// <summary>
		/// 起動.
		/// </summary>
		public override void Awake()
		{
			// Update ignores taps until CreateItem sets this back to true.
			m_Created = false;
			
			// 非表示時にOFFにしない.
			m_childHideOff = true;
			
			// 制御コンポーネント.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			// Template row that CreateItem clones once per quest record; the template itself is
			// never added to the grid.
			m_mbRewardItemBase = indexer.getComponent<cMbHomeUIQuestSkipTicketResultRewardItem>("mbRewardItem");
			m_BtnOK = indexer.getComponent<cMbUIControlButton>("OkBtn");
			m_BtnOKObj = indexer.getGameObject("OkBtnObj");
			m_Grid = indexer.getComponent<UIGrid>("QuestGrid");
			m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
			m_SpringPanel = indexer.getComponent<SpringPanel>("SpringPanel");
			m_Collider = indexer.getGameObject("Collider").GetComponent<BoxCollider>();
			m_TapGuard = indexer.getGameObject("TapGuard");
			// This button on the drag collider also acts as a close trigger in Execute's final
			// wait loop.
			m_DragScrollViewButton = m_Collider.gameObject.GetComponent<cMbUIControlButton>();
			
			ShowInit();
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Start()
		{
			// Read before Execute enables the spring panel, so every scroll target is measured
			// from the unscrolled layout.
			m_ScrollViewDefaultPosition = m_ScrollView.transform.localPosition;
			InitializeEnd();
		}
		
		/// <summary>
		/// 解放.
		/// </summary>
		public override void OnDestroy()
		{
			
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			// 初期化待ち.
			if (!IsInitialize) return;
			
			// 再生中.
			if (IsPlaying) return;

			// スキップリクエストの作成が終わったら監視開始.
			if (!m_Created) {
				// Returning here also skips m_TapChecker.Update, so taps are not polled until the
				// rows exist.
				return;
			}
			
			// スキップ確認.
			if (m_mbRewardItem != null && m_TapChecker.Tap && !m_Skip) {
				// m_Skip latches true and is never cleared, so each row's Skip runs at most once
				// per instance.
				foreach (cMbHomeUIQuestSkipTicketResultRewardItem rewardItem in m_mbRewardItem) {
					// 演出スキップ処理.
					rewardItem.Skip();
				}
				
				m_Skip = true;
			}
			// 回数制限が設けてあるなら、回数制限数まで戻す.
			m_TapChecker.Update();
		}

		/// <summary>
		/// クエスト報酬情報を生成.
		/// </summary>
		/// <returns>The create.</returns>
		public IEnumerator Create()
		{
			// アセット読み込み.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIQuestSkipTicketResultReward", false);
			while (ab.IsLoading) {
				yield return null;
			}

			// プレハブ生成.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);

			// アンロード.
			ab.Unload(false);
		}
		
		/// <summary>
		/// 報酬アイテム情報を生成.
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="param">Parameter.</param>
		public IEnumerator CreateItem(cSkipTicketResultParam param)
		{
			// NOTE:アイテムの変換は親クラスで行っている.
			m_ResultParam = param;

			// One row is built per quest record, while the thumbnail array is sized from the
			// combined reward list.
			int questCount = param.QuestRecord.Length;
			int itemCount = param.RewardAll.Count;

			m_mbRewardItem = new cMbHomeUIQuestSkipTicketResultRewardItem[questCount];

			// Thumbnails are taken in sequence across all rows through nextThumb, so
			// RewardAll.Count must be at least the sum of every record's Item length; records
			// holding 2 and 3 items need at least 5 thumbnails.
			m_ItemThumb = new cPrefabControllerCommonItemThumb[itemCount];
			
			// 生成に時間がかかるので暗転の中で処理する.
			yield return cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ItemThumb, eLayer.UI_Over, 0.6f, 20, true);
			
			UIPanel panel = m_ScrollView.GetComponent<UIPanel>();

			// サムネイル処理位置.
			int nextThumb = 0;
			
			for (int questIndex = 0; questIndex < questCount; questIndex++) {
				// クエスト後報酬を1件分生成
				cMbHomeUIQuestSkipTicketResultRewardItem rewardItem = UnityEngine.Object.Instantiate(m_mbRewardItemBase) as cMbHomeUIQuestSkipTicketResultRewardItem;
				m_mbRewardItem[questIndex] = rewardItem;
				//MEMO：再生成する必要があれば、event += や引数にthisをしているメソッドはremove必要
				panel.onClipMove += rewardItem.OnClipMove;

				cSkipTicketResultParamRecord record = param.QuestRecord[questIndex];
				for (int itemIndex = 0; itemIndex < record.Item.Length; itemIndex++) {
					// アイテムサムネイルコントローラ.
					cPrefabControllerCommonItemThumb thumb = m_ItemThumb[nextThumb++];
					cItem item = record.Item[itemIndex];
					
					AddChildPrefabController(thumb);

					thumb.setItem(item, eItemThumbType.Normal);
					thumb.setNew(true);	// ここでやらないとサムネイル更新が走るタイミングで消されてしまう.

					// For unit and weapon rewards, the global data's IsNew flag is cleared here,
					// while the thumbnail keeps its own new mark set on the line above.
					if (item.Category == eItemCategory.Samurai) {
						cSamuraiData samuraiData = GameManager.ParamManager.getSamuraiData((eSamurai)item.ID);
						samuraiData.IsNew = false;
					}
					else if (item.Category == eItemCategory.Weapon) {
						cWeaponData weaponData = GameManager.ParamManager.getWeaponData((eWeapon)item.ID);
						weaponData.IsNew = false;
					}

					// 操作系コンポーネント.
					cMbUIListItemRoot mbListItemRoot 
						= thumb.Object.GetComponent<cMbUIListItemRoot>();
					mbListItemRoot.CheckHorizontal = true;
					mbListItemRoot.ParentPanel = panel;
					thumb.setButtonMode(eBtnInputMode.NoInput2);
					thumb.Show(0);
					
					// 親に入れ込む.
					rewardItem.AddChild(thumb.Object);
					
					// Transform制御.
					Transform thumbTrans = thumb.Object.transform;
					// Reset after reparenting so each thumbnail starts at the row's origin with
					// unit scale and no rotation.
					thumbTrans.localPosition = Vector3.zero;
					thumbTrans.localRotation = Quaternion.identity;
					thumbTrans.localScale = Vector3.one;
					
					// 非アクティブに.
					CSTransform.SetSafeActive(thumb.Object, false);
				}
				
				// Rows are added in record order, so the grid order matches the questIndex that
				// executeOpenQuestOne receives.
				m_Grid.AddChild(rewardItem.transform);
				
				// Transform制御.
				Transform trans = rewardItem.transform;
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;

				// 報酬数をセット
				rewardItem.Setup(questIndex);
			}
			
			// Deferred when the grid is inactive; see reposition.
			reposition();
			
			// イベントコライダー貼り付け
			m_ThumbManager.add(m_ItemThumb, m_Collider);
			
			// Only from here on does Update start watching taps.
			m_Created = true;
		}
		
		/// <summary>
		/// Execute this instance.
		/// </summary>
		public IEnumerator Execute()
		{
			// Started without waiting; Execute awaits m_ThumbManager.finish at the very end.
			cGameManager.StartCoroutine(m_ThumbManager.execute());
			
			CSTransform.SetSafeActive(m_BtnOKObj, false);
			// The tap guard stays on and the OK button stays hidden until every row has played.
			CSTransform.SetSafeActive(m_TapGuard, true);
			
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);

			Show(0);
			
			m_Grid.Reposition();

			// 下だったが先に初期化しておく
			foreach (cMbHomeUIQuestSkipTicketResultRewardItem result in m_mbRewardItem)
			{
				// Rows are deactivated before the show animation is awaited, so none is visible
				// while the dialog opens.
				CSTransform.SetSafeActive(result.gameObject, false);
			}

			while (IsPlaying) {
				yield return null;
			}

			bool waitSkip = false;

			int questCount = m_ResultParam.QuestRecord.Length;

			ArrayList coroutineList = new ArrayList();

			// Without a skip, each row's play is awaited before the next starts, with IntervalTime
			// (0.2 s) between rows but none after the last.
			for (int i = 0; i < questCount; i++)
			{
				// Checked on each iteration, so a tap mid-sequence pools only the rows not yet
				// started; with 6 rows, a tap while index 1 plays pools indices 2 to 5 without
				// scroll animation.
				if(m_Skip)
				{
					cCoroutine.Pool(executeOpenQuestOne(i, false), coroutineList, false);
					waitSkip = true;
				}
				else
				{
					yield return cGameManager.StartCoroutine(executeOpenQuestOne(i, true));
					// クエストの間隔
					if(i + 1 < questCount){
						yield return new WaitForSeconds(IntervalTime);
					}
				}
			}

			// Pooled rows run together here; when none were pooled, waitSkip stays false and the
			// scroll branch is never taken.
			while (cCoroutine.Run(coroutineList, 50)) {

				// Makes a single jump to the last row's scroll position instead of scrolling row
				// by row; for 6 rows that is (6 - 3 - 1) × cellHeight + 20 above the default
				// position, the same target executeOpenQuestOne sets for index 5.
				if(waitSkip && questCount > MaxRow)
				{
					// 下に行くほど初期位置をプラスしていく
					float moveY = (questCount - MaxRow - 1 ) * m_Grid.cellHeight + FirstScrollDistance;

					Vector3 vec = m_ScrollViewDefaultPosition;
					vec.y += moveY;

					m_SpringPanel.target = vec;
					m_SpringPanel.enabled = true;

					yield return new WaitForSeconds(IntervalTime);
					// Cleared after one pass so the jump target is set only once.
					waitSkip = false;
				}
				yield return null;
			}

			CSTransform.SetSafeActive(m_BtnOKObj, true);
			CSTransform.SetSafeActive(m_TapGuard, false);
			
			// tap collects the three sources below, and any one of them ends the wait.
			bool tap = false;
			while (true) {
				if (m_BtnOK.SafeCheckTap()) tap = true;
				foreach (cMbHomeUIQuestSkipTicketResultRewardItem rewardItem in m_mbRewardItem)
				{
					// Any row reporting a tap ends the wait; the break only leaves this row scan.
					if(rewardItem.CheckTap())
					{
						tap = true;
						break;
					}
				}
				// スキップ監視用ここのBtnが押されて無ければ何回押しても無視.
				if (m_DragScrollViewButton.SafeCheckTap()) tap = true;

				if (tap) break;
				
				yield return null;
			}
	
			// The hide animation finishes before the thumbnail manager is told to finish.
			Hide(0);
			while (IsPlaying) {
				yield return null;
			}

			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}
		
		/// <summary>
		/// クエスト結果.1件分の開放処理
		/// </summary>
		/// <returns>The open quest.</returns>
		/// <param name="index">Index.</param>
		public IEnumerator executeOpenQuestOne(int index, bool scrollAnim)
		{
			//先にスクロールさせる
			cMbHomeUIQuestSkipTicketResultRewardItem rewardItem = m_mbRewardItem[index];

			// 報酬リストをスクロールさせる
			int next = index + 1;		// 1要素、上のリストが見えなくなるくらいでスクロールを一度止める
			// Rows at index 0 to 2 never scroll; index 3 (next 4) moves by (4 - 3 - 1) ×
			// cellHeight + 20 = 20, and each later row adds one cellHeight.
			if(next > MaxRow){

				// In skip mode this is false, so the row plays without touching the scroll target
				// and Execute sets one combined target instead.
				if(scrollAnim)
				{
					// 下に行くほど初期位置をプラスしていく
					float moveY = (next - MaxRow - 1 ) * m_Grid.cellHeight + FirstScrollDistance;
					
					Vector3 vec = m_ScrollViewDefaultPosition;
					vec.y += moveY;
					
					m_SpringPanel.target = vec;
					m_SpringPanel.enabled = true;
				}
			}

			rewardItem.Play();
			while (rewardItem.IsPlaying) {
				yield return null;
			}
		}

		
		/// <summary>
		/// グリッドを並び直す
		/// </summary>
		private void reposition()
		{
			// UIGrid.Reposition is called directly only while the grid is active; otherwise
			// repositionNow asks NGUI to lay the grid out on its next update.
			if (m_Grid.gameObject.activeInHierarchy) {
				m_Grid.Reposition();
			} else {
				m_Grid.repositionNow = true;
			}
		}

		/// <summary>
		/// ユニット詳細表示処理
		/// </summary>
		/// <param name="samurai">表示するsamurai</param>
		public IEnumerator ExecuteUnitDetail(cSamurai samurai)
		{
			// The list starts with this controller, and the parent's ExecuteUnitDetail appends
			// itself before forwarding, so the handler receives the callers innermost first.
			List<aPrefabController> caller = new List<aPrefabController>();
			caller.Add(this);
			if (UnitDetailFunc != null) {
				yield return cGameManager.StartCoroutine(UnitDetailFunc(caller, samurai));
			}
		}

		/// <summary>
		/// 武器詳細表示処理
		/// </summary>
		/// <param name="weapon">表示するweapon</param>
		public IEnumerator ExecuteWeaponDetail(cWeapon weapon)
		{
			// Builds the same caller chain as ExecuteUnitDetail, for weapons.
			List<aPrefabController> caller = new List<aPrefabController>();
			caller.Add(this);
			if (WeaponDetailFunc != null) {
				yield return cGameManager.StartCoroutine(WeaponDetailFunc(caller, weapon));
			}
		}
	}
}
