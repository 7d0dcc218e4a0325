/*
 * Drives the PvP top screen, which shows one deck (attack or defence), its leader art, its total
 * power and the user's rank, and gates the VS button on BP and a start time. Load builds the slot
 * thumbnails and the organization dialog, Begin and Reload reset the input flags, and Exec loops
 * once per frame, taking a single branch of a priority chain on each pass. The public On* handlers
 * only set flags or m_state while IsExecute is true, and Exec consumes those requests. LastDeck,
 * selected by m_LastSelectDeck, is the deck read by LoadThumb, UpdateDeckText, CheckVSButton and
 * the server save. Atlases are released and reloaded per slot only when that slot's samurai
 * changes, and all of them are released once the loop ends.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai.App.PVP
{
	/// <summary>
	/// PvPトップ画面.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPTop : cMbPrefabControllerPvPBase
	{
		/// <summary>
		/// None means no pending switch in m_SelectDeck; in m_LastSelectDeck it is treated the same
		/// as Attack, because every check is written as "!= Defence".
		/// </summary>
		private enum DeckType
		{
			None = 0,
			Attack,
			Defence,
		}
		
		// サムネのスケール
		private static readonly float ThumbScale = 0.85f;
		// 記録ダイアログの名前
		public static readonly string RecordDialogPrefabName = "UIPvPRecord";
		// 編成画面の名前
		public static readonly string SelectSamuraiPrefabName = "UIPvPTopSelectSamurai";
		
		/// <summary>
		/// The button drawn with the higher depth (310) appears in front of the one at 300.
		/// </summary>
		private static readonly int DepthDeckButtonTop = 310;
		private static readonly int DepthDeckButtonBottom = 300;
		// デッキ切り替え時の移動速度
		private static readonly float DeckButtomMoveTime = 0.2f;
		// デッキ切り替え時の移動量
		private static readonly int DeckButtomMoveMaxValue = 40;
		// 開始時間のフェードアウト時間
		private static readonly float StartBattleFadeOutTime = 0.3f;
		
		[SerializeField]
		private UILabel m_LabelLeaderSkillDetail; // リーダースキル説明
		[SerializeField]
		private UILabel m_LabelCombatPower; // 戦力
		[SerializeField]
		private UILabel m_LabelUserAllRank; // 自分の順位
		[SerializeField]
		private UISprite m_LeaderImage; // リーダーのフル絵
		[SerializeField]
		private GameObject[] m_Thumbs;
		[SerializeField]
		private cMbUIInOutAnimationGeneralMove m_LeftRoot;
		[SerializeField]
		private cMbUIInOutAnimationGeneralMove m_RightRoot;
		[SerializeField]
		private UIButton m_VSButton;							// PvP開始ボタン
		[SerializeField]
		private UISprite m_VSButtonSprite;						// PvP開始ボタンの色
		[SerializeField]
		private UISprite m_AttackDeckButtonSprite;				// 攻撃デッキボタンのスプライト
		[SerializeField]
		private UISprite m_DefenceDeckButtonSprite;				// 防衛デッキボタンのスプライト
		[SerializeField]
		private BoxCollider m_AttackDeckButtonCollider;			// 攻撃デッキボタンのコライダー
		[SerializeField]
		private BoxCollider m_DefenceDeckButtonCollider;		// 防衛デッキボタンのコライダー
		[SerializeField]
		private UIWidget m_StartBattleTimeBase;					// 開始までの時間の入れ物
		[SerializeField]
		private UILabel m_StartBattleTime;						// 開始までの時間
		[SerializeField]
		private UISprite m_RecodeButtonSprite;					// 記録ボタンのスプライト
		[SerializeField]
		private BoxCollider m_RecodeButtonCollider;				// 記録ボタンのコライダー
		
		/// <summary>
		/// Stays Top until OnVS or OnRanking changes it; any other value makes Exec either hand the
		/// state to NextState and leave, or fall back to Top on a cost overflow.
		/// </summary>
		private cSceneControllerPVPMain.State	m_state; // ステート
		private bool							m_IsBack;
		private bool							m_IsMenu;
		private bool							m_IsRecord;
		private bool							m_IsOrganization;
		private DeckType						m_SelectDeck;			// 押されたデッキボタン
		private DeckType						m_LastSelectDeck;		// 前回選択されたデッキ
		/// <summary>
		/// Set by CheckVSButton when the server day differs from ApiInfo.LastCheckBpDay, and
		/// cleared by Exec after bootPvP has re-fetched the PvP info.
		/// </summary>
		private bool							m_IsDayUpdate;			// BPの日付更新でtrue
		
		private cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;
		private aSceneController	m_Scene;
		private GameObject			m_RecordDialogPrefab;
		
		private cPrefabControllerHomeUIPartyOrganizationDialog m_SelectSamurai; // 武将選択
		private cPrefabControllerPvPSelectSamuraiButton		   m_SelectSamuraiButton;

		/// <summary>
		/// m_SelectSamuraiButton must already be set through SetSelectSamuraiPrefab before this
		/// runs, because setBase and GetButton both use it.
		/// </summary>
		public override IEnumerator Load(cAssetBundle ab, aSceneController sc)
		{
			m_Scene = sc;
			
			// 履歴のプレハブを読み込んでおく
			m_RecordDialogPrefab = ab.GetObjectFromName(RecordDialogPrefabName) as GameObject;
			
			// 武将のサムネ
			m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[cPvpDeck.MAX_SAMURAI_NUM];
			// Creates one thumbnail per deck slot, then parents each one under the matching
			// m_Thumbs anchor, centred and scaled to 0.85 on x and y.
			yield return cPrefabControllerCommonSamuraiThumb.createArray(sc, m_ThumbArray, eLayer.UI, 1f, true);
			for(int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
			{
				var thumb = m_ThumbArray[i];
				CSTransform.SetParent(thumb.Object, m_Thumbs[i], true);
				thumb.Object.transform.localPosition = Vector3.zero;
				thumb.Object.transform.localScale	 = new Vector3(ThumbScale, ThumbScale, 1f);
			}
			
			// 武将選択のプレハブを読み込んでおく
			m_SelectSamurai = new cPrefabControllerHomeUIPartyOrganizationDialog(sc);
			yield return m_SelectSamurai.Create();
			m_SelectSamurai.setBase(m_SelectSamuraiButton);
			// ゲームメニューは特別に設置
			m_SelectSamurai.MenuButton		= GetButton("UITMP_btn_menu");
			m_SelectSamurai.BackButtonControl = GetButton("UITMP_btn_back");
			
			// Starting from None makes LastDeck return the attack deck, so the first LoadThumb
			// shows the attack deck.
			m_LastSelectDeck = DeckType.None;

			// サムネの更新
			yield return LoadThumb();
		}

		/// <summary>
		/// Runs after returning from the organization dialog. It refreshes the thumbnails for any
		/// deck edits, then clears every pending request and hides the countdown label (alpha 0)
		/// until CheckVSButton sets it.
		/// </summary>
		protected override IEnumerator Reload()
		{
			yield return LoadThumb();
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, true);
			
			m_state		= cSceneControllerPVPMain.State.Top;
			m_IsBack	= false;
			m_IsMenu	= false;
			m_IsRecord  = false;
			m_IsOrganization = false;
			m_IsDayUpdate = false;
			m_SelectDeck = DeckType.None;
			m_StartBattleTimeBase.alpha = 0f;
			CheckVSButton();
		}
		
		/// <summary>
		/// サムネを最後に編集したデッキに合わせる.
		/// ロード中に編集は行われないし、デッキが更新される歳に、武将の読込みを行うので同期されている筈
		/// </summary>
		/// <returns></returns>
		private IEnumerator LoadThumb()
		{
			// Runs in two passes, each finishing all of its pooled coroutines before moving on.
			// Releases happen first, so a slot whose samurai changed frees the old atlas before
			// the new one loads.
			var colList = new System.Collections.ArrayList();
			cDeck deck = LastDeck;
			
			// 解放
			for(int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
			{
				var thumb = m_ThumbArray[i];
				var newSamurai = deck.getSamurai(i);
				var oldSamurai = (m_ThumbArray[i]).Samurai;

				// 侍が入れ替わった時にアトラスを開放
				bool is_release = oldSamurai != null && (newSamurai == null || newSamurai.ID != oldSamurai.ID);
				if(is_release)
				{
					// サムネアトラスを開放
					cCoroutine.Pool(thumb.releaseAtlas(), colList, false);
					
					// Slot 0 is the leader slot, so its full-art atlas is also freed and detached
					// from m_LeaderImage.
					if(i == 0 && thumb.Samurai != null)
					{
						m_LeaderImage.atlas = null;
						thumb.Samurai.releaseAtlas();
					}
				}
			}
			
			while(cCoroutine.Run(colList, 50)) yield return null;
			
			colList.Clear();
			cSamurai leaderSamurai = null;
			
			// ロード
			for(int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
			{
				var thumb	 = m_ThumbArray[i];
				var newSamurai = deck.getSamurai(i);
				// Read before setSamurai replaces it, so is_load compares against the samurai that
				// was on screen.
				var oldSamurai = (m_ThumbArray[i]).Samurai;
				
				// Friend samurai and empty slots are both drawn as blanks, with no atlas loaded.
				if(newSamurai != null && newSamurai.Friend == false)
				{
					thumb.setSamurai(newSamurai, eSamuraiThumbType.None);
					
					bool is_load = oldSamurai == null || newSamurai.ID != oldSamurai.ID;
					if(is_load)
					{
						// サムネアトラスを読込み
						cCoroutine.Pool(thumb.loadAtlas(), colList, false);
					}
					
					// For the leader slot, the full-art atlas is loaded only on a change. The
					// leader is marked and remembered on every call so the full art can be
					// reassigned below.
					if(i == 0)
					{
						if(is_load)
						{
							// フル絵アトラスを読込み
							cCoroutine.Pool(newSamurai.loadAtlas(false), colList, false);
						}
						
						leaderSamurai = newSamurai;
						thumb.SetLeader(true);
					}
				}
				else
				{
					thumb.setBlank(false);
				}
			}
			
			while(cCoroutine.Run(colList, 50)) yield return null;
			
			// Assigned only after every load coroutine has finished, so getAtlas returns the
			// loaded atlas.
			if(leaderSamurai != null)
			{
				m_LeaderImage.atlas		   = leaderSamurai.getAtlas();
				m_LeaderImage.spriteName = "all";
			}
		}
		
		/// <summary>
		/// Called once Exec's loop ends. It frees the thumbnail atlas of every slot that has a
		/// samurai, plus the leader's full art for slot 0, then blanks every thumbnail.
		/// </summary>
		private IEnumerator ReleaseAtlas()
		{
			var coroutineList = new System.Collections.ArrayList();

			// 侍一人立ち絵のアトラスを解放
			for(int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
			{
				cPrefabControllerCommonSamuraiThumb thumb = m_ThumbArray[i];
				
				if(thumb.Samurai == null)
				{// 立ち絵は読み込んでいないので開放しない
					continue;
				}
				else if(i == 0)
				{
					m_LeaderImage.atlas = null;
					thumb.Samurai.releaseAtlas();						
				}
				
				cCoroutine.Pool(thumb.releaseAtlas(), coroutineList, false);
			}
			
			while(cCoroutine.Run(coroutineList, 50)) yield return null;
			
			for(int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++)
			{
				cPrefabControllerCommonSamuraiThumb thumb = m_ThumbArray[i];
				thumb.setBlank(false);
			}
		}

		/// <summary>
		/// Restores the common header and footer that SamuraiSelect hid, and shows the rank, using
		/// a placeholder text when the rank is 0. It then resets the request flags and re-enables
		/// the deck button of the shown deck.
		/// </summary>
		protected override void Begin()
		{
			// 共通フッターを有効にする
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, true);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, true);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Title, true);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.NormalBackGround, true);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.SelectSamuraiBackGround, false);
			
			ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Top);
			
			SetBackGroundColor(Color.white);
			
			UpdateDeckText();
			
			if(ApiInfo.Rank == 0)	m_LabelUserAllRank.text = Text.Get("PvPRankingNone");
			else					m_LabelUserAllRank.text = ApiInfo.Rank.ToString();

			m_state		= cSceneControllerPVPMain.State.Top;
			m_IsBack	= false;
			m_IsMenu	= false;
			m_IsRecord  = false;
			m_IsOrganization = false;
			m_SelectDeck = DeckType.None;
			m_IsDayUpdate = false;
			DeckButtonEnable(true);
			
			// 全員を表示して、画面をキレイにする
			foreach(var thunb in m_ThumbArray)
			{
				thunb.Show(0f);
			}
		}
		
		private void Update()
		{
		}

		/// <summary>
		/// Each pass refreshes the VS button, then handles the first matching request in this
		/// order: back, menu, record, organization, deck switch, state change, day update,
		/// thumbnail press or hold. Any request left over waits for a later pass.
		/// </summary>
		protected override IEnumerator Exec()
		{
			yield return ExecTutorial();		// チュートリアル判定

			// メインループ
			while(IsExecute)
			{
				// VSボタンの状態変更
				CheckVSButton();
				
				// BackButton comes from the base class. Either it or OnBack leads to HomeMain.
				if(BackButton || m_IsBack)
				{
					NextScene = "HomeMain";
					IsExecute = false;
				}
				else if(m_IsMenu)
				{
					m_IsMenu = false;
					yield return GenericMenu();
				}
				else if(m_IsRecord)
				{
					// Back is hidden while the record dialog is open and shown again once the
					// dialog has finished.
					SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, false);
					yield return ExecRecordDialog();
					SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, true);
					m_IsRecord = false;
				}
				else if(m_IsOrganization)
				{
					m_IsOrganization = false;
					yield return SamuraiSelect();
				}
				else if(m_SelectDeck != DeckType.None)
				{
					// デッキ切り替え
					DeckButtonEnable(false);
					
					// Pressing the button of the deck already shown changes nothing, because the
					// colliders are re-enabled with the flag cleared. m_LastSelectDeck is updated
					// before MoveDeckButton, so the animation and LoadThumb both see the new deck.
					if(m_SelectDeck != m_LastSelectDeck) // 切り替えるときだけ
					{
						m_LastSelectDeck = m_SelectDeck;
						yield return MoveDeckButton();
						
						// サムネ更新を行い、デッキの情報を更新
						yield return LoadThumb();
						UpdateDeckText();
					}
					
					m_SelectDeck = DeckType.None;
					DeckButtonEnable(true);
				}
				else if(m_state != cSceneControllerPVPMain.State.Top)
				{
					var player = GameManager.ParamManager.Player;
					
					// A VS request is refused when the attack deck's cost is above the player's
					// deck cost limit: the cost-over dialog is shown and the state goes back to
					// Top.
					if(m_state == cSceneControllerPVPMain.State.VS && player.PvPAttackDeck.Cost > player.DeckCost)
					{
						// The call is repeated until ShowCommonDialog returns false, and the loop
						// then waits for the dialog to close.
						while(GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain")
														 , 3, false)){} // ダイアログ表示
						
						while(GenericUI.IsShowDialog) yield return null;
						
						m_state = cSceneControllerPVPMain.State.Top;
					}
					else
					{
						// Ranking and any other non-VS state hide BP before leaving. VS keeps it
						// visible.
						if(m_state != cSceneControllerPVPMain.State.VS) // VSボタンの時はBPを表示したままにする
						{
							SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, false);
						}
						NextState	  = m_state;
						IsExecute   = false;
					}
				}
				else if(m_IsDayUpdate)
				{
					// BPの回復量を反映するために、情報を再取得
					yield return ParamManager.GameServer.bootPvP(ApiInfo);
					m_IsDayUpdate = false;
				}
				else
				{
					// 武将の左右への表示切り替え
					for(int i = 0; i < m_ThumbArray.Length; i++)
					{
						// A press opens organization for that slot, and a hold opens the samurai
						// detail popup. Press is checked first, and a hold on an empty slot does
						// nothing.
						if(m_ThumbArray[i].Press == true)
						{
							// 押した侍の編成
							yield return SamuraiSelectOne(i);
						}
						else if(m_ThumbArray[i].Hold == true && m_ThumbArray[i].Samurai != null)
						{
							// 侍のステータス
							yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(m_ThumbArray[i].Samurai, m_Scene, eLayer.UI_Over, true, false, true, false);
						}
					}
				}

				yield return null;
			}
			
			// Runs only once IsExecute is false, which covers back, a state hand-off and a scene
			// change from organization.
			yield return ReleaseAtlas();
		}
		
		#region ダイアログの表示
		/// <summary>
		/// 対戦開始.
		/// </summary>
		public void OnVS()
		{
			if(IsExecute == false) return;
			
			m_state = cSceneControllerPVPMain.State.VS;
		}
		
		/// <summary>
		/// 編成予約NPC編成
		/// </summary>
		public void OnOrganization()
		{
			if(IsExecute == false) return;

			m_IsOrganization = true;
		}
		
		/// <summary>
		/// 攻撃デッキボタンのデッキ情報切り替え.
		/// </summary>
		public void OnAttackDeck()
		{
			if(IsExecute == false) return;
			
			// この事象が呼ばれた時点では、m_SelectDeckは現在のデッキとは逆の値。ここでひっくり返す
			m_SelectDeck = DeckType.Defence;
		}
		
		/// <summary>
		/// 防衛デッキボタンのデッキ情報切り替え.
		/// </summary>
		public void OnDefenceDeck()
		{
			if(IsExecute == false) return;
			
			// この事象が呼ばれた時点では、m_SelectDeckは現在のデッキとは逆の値。ここでひっくり返す
			m_SelectDeck = DeckType.Attack;
		}
		
		/// <summary>
		/// ランキング.
		/// </summary>
		public void OnRanking()
		{
			if(IsExecute == false) return;
			
			m_state = cSceneControllerPVPMain.State.Ranking;
		}
		
		/// <summary>
		/// 記録.
		/// </summary>
		public void OnRecord()
		{
			if(IsExecute == false) return;
			
			m_IsRecord = true;
		}
		
		/// <summary>
		/// 戻る.
		/// </summary>
		public override void OnBack()
		{
			if(IsExecute == false) return;
			
			m_IsBack = true;
		}
		
		/// <summary>
		/// ゲームメニュー.
		/// </summary>
		public override void OnMenu()
		{
			if(IsExecute == false) return;
			
			m_IsMenu = true;
		}
		#endregion
		
		#region 武将選択
		
		/// <summary>
		/// Flattens the z of the button root and all of its descendants to 0 while keeping x and y.
		/// </summary>
		public void SetSelectSamuraiPrefab(cPrefabControllerPvPSelectSamuraiButton selectSamuraiButton)
		{
			m_SelectSamuraiButton = selectSamuraiButton;
			
			var transform = m_SelectSamuraiButton.Object.GetComponentsInChildren<Transform>();
			foreach(var tra in transform)
			{
				var pos = tra.localPosition;
				tra.localPosition = new Vector3(pos.x, pos.y, 0f);
			}
		}

		// 武将選択ダイアログ
		private IEnumerator SamuraiSelect()
		{
			m_LeftRoot.Hide(0f);
			m_RightRoot.Hide(0f);
			
			// 共通ボタンを隠す
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, false);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, false);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, false);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Title, false);
			
			
			m_SelectSamuraiButton.Show(0f);
			
			var deck = LastDeck;
			
			// ダイアログを所持武将まで拡張して表示
			yield return m_SelectSamurai.CreateDialogSamuraiAll(1, cPrefabControllerHomeUIPartyOrganizationDialog.Type.PvP, deck, null);
			yield return m_SelectSamurai.execute();
			
			/// ダイアログ消える
			m_SelectSamuraiButton.Hide(0f);
			
			//編成予約NPCの解除タイミング
			bool isUpdate = Enumerable.Range(0,cPvpDeck.MAX_SAMURAI_NUM).Any(v => (deck.getSamurai(v) != null && !deck.getSamurai(v).Friend && deck.getSamurai(v).Serial != 0));
			if(isUpdate) yield return GameManager.ParamManager.GameServer.setPvPDeck(m_LastSelectDeck != DeckType.Defence);
			
			NextScene = m_SelectSamurai.NextScene;
			
			// BACK関連のスキップ処理
			if(!string.IsNullOrEmpty(NextScene))
			{
				IsExecute = false;
				yield break;
			}
			
			// Rebuilds the top view: Begin restores the common UI and flags, and Reload reloads
			// the thumbnails for the edited deck.
			Begin();
			DeckButtonEnable(true);
			
			yield return Reload();
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, true);
			
			m_LeftRoot.Show(0f);
			m_RightRoot.Show(0f);
		}
		
		/// <summary>
		/// Works the same way as SamuraiSelect, except that the dialog opens on the single pressed
		/// slot.
		/// </summary>
		private IEnumerator SamuraiSelectOne(int slot)
		{
			m_LeftRoot.Hide(0f);
			m_RightRoot.Hide(0f);
			
			// 共通ボタンを隠す
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, false);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, false);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, false);
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Title, false);
			
			
			m_SelectSamuraiButton.Show(0f);
			
			var deck = LastDeck;
			
			// ダイアログを所持武将まで拡張して表示
			yield return m_SelectSamurai.CreateDialogSamurai(1, slot
						, cPrefabControllerHomeUIPartyOrganizationDialog.Type.PvP, deck, null);
			yield return m_SelectSamurai.execute();
			
			/// ダイアログ消える
			m_SelectSamuraiButton.Hide(0f);
			
			//編成予約NPCの解除タイミング
			bool isUpdate = Enumerable.Range(0,cPvpDeck.MAX_SAMURAI_NUM).Any(v => (deck.getSamurai(v) != null && !deck.getSamurai(v).Friend && deck.getSamurai(v).Serial != 0));
			if(isUpdate) yield return GameManager.ParamManager.GameServer.setPvPDeck(m_LastSelectDeck != DeckType.Defence);
			
			NextScene = m_SelectSamurai.NextScene;
			
			// BACK関連のスキップ処理
			if(!string.IsNullOrEmpty(NextScene))
			{
				IsExecute = false;
				yield break;
			}
			
			Begin();
			DeckButtonEnable(true);
			
			yield return Reload();
			SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, true);
			
			m_LeftRoot.Show(0f);
			m_RightRoot.Show(0f);
		}
		#endregion
		
		/// <summary>直近の対戦記録を表示する</summary>
		public IEnumerator ExecRecordDialog()
		{
			// Creates a fresh record dialog under the UI_Over root each time it is opened, and
			// waits through its Create and Execute in turn.
			GameObject dialogObject = GameObject.Instantiate(m_RecordDialogPrefab) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(dialogObject, cUtility.GetRoot(eLayer.UI_Over, true), true);
			var recordDialog = dialogObject.GetComponent<cMbPrefabControllerPVPUIPvPRecord>();
			yield return recordDialog.Create(ApiInfo, m_Scene);
			yield return recordDialog.Execute();
		}
		
		/// <summary> チュートリアル判定</summary>
		private IEnumerator ExecTutorial()
		{
			// チュートリアル判定
			cGameManager.GetInstance().ParamManager.TutorialTable.getPartTutorialFlag(ePartTutorial.No012);
			yield break;
		}
		#region Temp

		// 子に作用するボタンを受け取る。名前で対象が変わるので、頻繁には使われなさそう
		private cMbUIControlButton GetButton(string name)
		{
			// FindChild searches only the direct children of the button root. The first
			// cMbUIControlButton below that child is returned, and inactive ones are included.
			var button = m_SelectSamuraiButton.Object.transform.FindChild(name);
			if(button == null) return null;
			
			return button.GetComponentsInChildren<cMbUIControlButton>(true)[0];
		}

		#endregion

		#region デッキ切り替え演出
		// 最後に編集したデッキを取得
		private cDeck LastDeck
		{
			get
			{
				// Anything other than Defence, None included, selects the attack deck.
				return m_LastSelectDeck != DeckType.Defence ?
					GameManager.ParamManager.Player.PvPAttackDeck : GameManager.ParamManager.Player.PvPDefenceDeck;
			}
		}
		
		/// <summary>
		/// デッキボタンの移動.
		/// </summary>
		/// <returns></returns>
		private IEnumerator MoveDeckButton()
		{
			// m_LastSelectDeck already holds the target deck here, so "attack" means the switch
			// goes to the attack deck.
			bool attack = m_LastSelectDeck != DeckType.Defence;
			
			float time = 0f;
			
			while(time < DeckButtomMoveTime)
			{
				time += Time.deltaTime;
				// rate runs from 0 to 1 over 0.2 s. Lerp clamps it, so the last frame lands on 1.
				float rate = time / DeckButtomMoveTime;
				
				float moveValue = Mathf.Lerp(0f, DeckButtomMoveMaxValue, rate); 
				// The offset rises and falls like a triangle. At rate 0.25 it is 10. At 0.5 it is
				// 40−20=20. At 0.75 it is 40−30=10. At 1 it is 0. The attack sprite moves up while
				// the defence sprite moves down.
				if(rate >= 0.5f)	moveValue = DeckButtomMoveMaxValue - moveValue;				
				m_AttackDeckButtonSprite.transform.localPosition	= new Vector3(0f,  moveValue, 0f);
				m_DefenceDeckButtonSprite.transform.localPosition = new Vector3(0f, -moveValue, 0f);
				
				// The target deck's button brightens from grey 0.5 to 1, while the other dims from
				// 1 to 0.5.
				float cv1 = Mathf.Lerp(0.5f, 1f, rate);
				float cv2 = Mathf.Lerp(1f, 0.5f, rate);
				Color color1 = new Color(cv1, cv1, cv1);
				Color color2 = new Color(cv2, cv2, cv2);
				m_AttackDeckButtonSprite.color  = attack ? color1 : color2;
				m_DefenceDeckButtonSprite.color = attack ? color2 : color1;
				
				// Switching to attack puts the attack button in front from the midpoint on.
				// Switching to defence keeps the defence button in front for the whole animation.
				var isAttackDepthTop = rate >= 0.5f && attack; // 攻撃デッキボタンのdepthが最上位か
				
				m_AttackDeckButtonSprite.depth	= !isAttackDepthTop ? DepthDeckButtonBottom : DepthDeckButtonTop;
				m_DefenceDeckButtonSprite.depth = isAttackDepthTop	? DepthDeckButtonBottom : DepthDeckButtonTop;
				
				yield return null;
			}
			
			// Only the positions are reset here. The final colours and depths come from
			// DeckButtonEnable(true), which Exec calls next.
			m_AttackDeckButtonSprite.transform.localPosition	= Vector3.zero;
			m_DefenceDeckButtonSprite.transform.localPosition = Vector3.zero;
		}
		
		/// <summary>
		/// デッキボタンの有効無効切り替え.
		/// </summary>
		/// <param name="enable"></param>
		private void DeckButtonEnable(bool enable)
		{
			if(enable)
			{
				bool attack = m_LastSelectDeck != DeckType.Defence;
				
				m_AttackDeckButtonCollider.enabled  = attack;
				m_DefenceDeckButtonCollider.enabled = !attack;
				
				m_AttackDeckButtonSprite.color  = attack ? Color.white : Color.gray;
				m_AttackDeckButtonSprite.depth	= attack ? DepthDeckButtonTop : DepthDeckButtonBottom;
				
				m_DefenceDeckButtonSprite.color = !attack ? Color.white : Color.gray;
				m_DefenceDeckButtonSprite.depth = !attack ? DepthDeckButtonTop : DepthDeckButtonBottom;
			}
			else
			{
				m_AttackDeckButtonCollider.enabled  = false;
				m_DefenceDeckButtonCollider.enabled = false;
			}
		}
		#endregion
		
		#region その他

		/// <summary>
		/// パラメータを元にデッキのリーダースキル等を書き換える.
		/// </summary>
		private void UpdateDeckText()
		{
			var deck = LastDeck;
			
			if(deck.getLeaderSamurai() != null)
			{
				var leaderSkill = deck.getLeaderSamurai().getLeaderSkill();
				// Total power sums TotalPower over non-friend samurai in every slot. For example,
				// 1200 and 800 plus a friend with 500 gives 2000.
				var totalPower = Enumerable.Range(0,cPvpDeck.MAX_SAMURAI_NUM).Select(i => deck.getSamurai(i)).Where(v => v != null && !v.Friend).Sum(v => v.TotalPower);
				
				string text = string.Empty;
				// This one leader skill shows no flavor text. Any other skill shows the Flavor
				// from its skill data.
				if(leaderSkill != eLeaderSkill.g_PLAYING_1_MOKUHYOU)
				{
					var param = ParamManager.getLeaderSkillData(leaderSkill);
					text = param.Flavor;
				}
				
				m_LabelLeaderSkillDetail.text = text;
				m_LabelCombatPower.text = totalPower.ToString();
			}
			else
			{
				m_LabelLeaderSkillDetail.text = string.Empty;
				m_LabelCombatPower.text = "0";
			}
		}

		/// <summary>
		/// VSボタンのチェック.
		/// </summary>
		private void CheckVSButton()
		{
			var deck			= LastDeck;
			var time = ParamManager.GameServer.Time;
			
			// 時間計算
			bool startTimeOver = time.compare(ApiInfo.StartBattleAt) < 0;
			bool hasBP		   = ApiInfo.Bp > 0;
			
			// A day change is recorded right away, and Exec then re-fetches BP. The button and
			// label keep their previous look for that frame.
			if(ApiInfo.LastCheckBpDay != time.Day)
			{
				ApiInfo.LastCheckBpDay = time.Day;
				m_IsDayUpdate = true;
			}
			// BPが0のとき、時刻を表示する部分を日付変更待ちの表示にする
			else if(hasBP == false)
			{
				m_VSButton.isEnabled		= false;
				m_VSButtonSprite.color	= Color.gray;
				
				m_StartBattleTimeBase.alpha = 1f;
				m_StartBattleTime.text = Text.Get("PvPTopStayByDayChange");
			}
			else
			{
				if(startTimeOver)
				{
					// Fades the label out at 1/0.3 per second, so an alpha of 1 reaches 0 after
					// about 0.3 s. It is clamped at 0.
					m_StartBattleTimeBase.alpha -= Time.deltaTime / StartBattleFadeOutTime;
					if(m_StartBattleTimeBase.alpha < 0f) m_StartBattleTimeBase.alpha = 0f;
					m_StartBattleTime.text = string.Format(Text.Get("PvPTopStartBattleAt"), 0, 0);
				}
				else
				{
					m_StartBattleTimeBase.alpha = 1f;
					System.TimeSpan span = time.diff(ApiInfo.StartBattleAt);
					// The span is split into minutes and seconds, with whole hours dropped. For
					// example, 3725 s gives 62 % 60 = 2 min and 5 sec.
					int min = ((int)span.TotalSeconds / 60 % 60);
					int sec = ((int)span.TotalSeconds 	   % 60);
					m_StartBattleTime.text = string.Format(Text.Get("PvPTopStartBattleAt"), min, sec);
				}
				
				// VS is enabled only when the deck has a leader, BP is above 0 and startTimeOver
				// is true.
				if(deck.getLeaderSamurai() == null || startTimeOver == false)
				{
					m_VSButton.isEnabled		= false;
					m_VSButtonSprite.color	= Color.gray;
				}
				else
				{
					m_VSButton.isEnabled		= true;
					m_VSButtonSprite.color	= Color.white;
				}
			}
			
		}
		
		#endregion
	}
}
