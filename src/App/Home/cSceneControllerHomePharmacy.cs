/*
 * Controls the pharmacy scene as a phase machine. Load plays BGM_0009, loads one UI binder,
 * creates five prefab controllers one after another and initializes particle settings from the
 * Home001 asset before releasing the binder. Exec waits for every controller, syncs the facility's
 * make counts and builds the item list. It then loops over m_Phase, running one phase coroutine
 * per pass; each phase coroutine sets m_Phase before it returns, and ReEntry or Return ends the
 * loop. Afterwards particles and UI are torn down and the BGM stopped. The scene goes to quest
 * select when an info view picked a quest, or else to the scene set by the ending phase.
 */
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;
using System.Collections;

// 薬草調合場所
namespace Samurai.App.Home
{
	/// <summary>
	/// 薬草調合場所シーンコントローラ
	/// </summary>
	public class cSceneControllerHomePharmacy : aSceneController
	{
		// 内部定数
		const int				COMPOSE_X	= 235;                                          // 調合成功パーティクルのＸ座標
		const int				COMPOSE_Y	= 40;											// 調合成功パーティクルのＹ座標

		// 内部変数
		private cFacilityPharmacy	m_Pharmacy;												// 調合場
		/// <summary>
		/// Written by the phase coroutines and read by the switch in Exec on each pass; starts at
		/// Top.
		/// </summary>
		private eHomePharmacyPhase	m_Phase = eHomePharmacyPhase.Top;						// フェイズ
		/// <summary>
		/// Selected item index. cMobileItemData.Count - 1 is treated as nothing selected, and
		/// crafting uses m_Slot + 1 as the item, so slot 0 crafts item 1.
		/// </summary>
		private int					m_Slot;													// 項目
		private cSoCommonSettings	m_Particles;											// パーティクル
		/// <summary>
		/// Set by the Back button in the info views so the next ExecCompose keeps the dialog as it
		/// is; ExecCompose clears it on every entry.
		/// </summary>
		private bool				m_NoSet;												// 「もどる」の場合は強制表示しない
		/// <summary>
		/// Set only by the ReEntry and Return phases; used unless a quest ID is pending.
		/// </summary>
		private string				m_NextScene = string.Empty;                             // 次のシーン
		/// <summary>
		/// Nonzero after an info view's jump-to-stage; it makes Exec go to HomeQuestSelect.
		/// </summary>
		private int					m_nextQuestID;											// ステージ選択画面への遷移がある場合のクエストID
		private int					m_nextStageQuestID;										// ステージ選択画面への遷移がある場合のクエストID

		// それぞれのプレハブのコントローラ
		private cPrefabControllerHomeUIFacilityPharmacy			m_UIPharmacy;				// 調合場メインプレハブコントローラ
		private cPrefabControllerHomeUIFacilityPharmacyCommon	m_UICommon;					// 調合場共通プレハブコントローラ
		private cPrefabControllerHomeUIFacilityCompoundingDialog m_UIDialog;				// 調合ダイアログ入力プレハブコントローラ
		private cPrefabControllerHomeUIFacilityPharmacyChara	m_UIChara;					// 調合場キャラクタプレハブコントローラ
		private cPrefabControllerHomeUITownInvestDlg			m_UIInvestDialog;			// 調合場投資ダイアログプレハブコントローラ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cSceneControllerHomePharmacy()
		{
			// Starts in the nothing-selected state used by ExecTop.
			m_Slot = cMobileItemData.Count - 1;
		}

		/// <summary>
		/// 調合場上段
		/// </summary>
		public IEnumerator ExecTop()
		{
			// パネルを出す
			m_UIPharmacy.Show(0f);
			// Restores the list and info that ExecCompose hides, and refreshes cells and counts on
			// every return to Top.
			m_UIPharmacy.SetActiveGoodsList(true);
			m_UICommon.SetActiveInfo(true);
			m_UIPharmacy.UpdateCellItem();
			m_UICommon.UpdateShow();

			// チュートリアル
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No005));

			// 告知
			if(GameManager.Notice.Check())
			{
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			// 選択待ち
			while (!this.IsDestroy)
			{
				// Checked in this order each frame, so a goods press beats Invest and Return in
				// the same frame.
				m_Slot = m_UIPharmacy.PressGoods();
				if (m_Slot != cMobileItemData.Count - 1)
				{
					m_Phase = eHomePharmacyPhase.Compose;
					break;
				}

				if (m_UICommon.PressInvest)
				{
					m_Phase = eHomePharmacyPhase.Invest;
					break;
				}

				if (m_UICommon.PressReturn)
				{
					// The thumbnail atlas is released before leaving the pharmacy.
					m_UIPharmacy.ReleaseThumbAtlas();
					m_Phase = eHomePharmacyPhase.Return;
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// 調合
		/// </summary>
		public IEnumerator ExecCompose()
		{
			// Hides the list and info panel while the compose dialog is open.
			m_UIPharmacy.SetActiveGoodsList(false);
			m_UICommon.SetActiveInfo(false);
			m_UIDialog.Show(0f);
			
			// 「もどる」の場合は再度表示しない
			if (!m_NoSet)
			{
				// SetUp runs only on a fresh entry; returning from an info view keeps the dialog's
				// current content.
				m_UIDialog.SetUp(m_Slot);
				m_UIDialog.Show(0f);
			}
			m_NoSet = false;

			// 素材表示位置
			m_UIDialog.RepositionMaterials();

			while (!this.IsDestroy)
			{
				// 素材スロットが押された
				int materialSlotTap = m_UIDialog.PressMaterials();

				// アイテム左のサムネイルが押された
				bool itemThumbTap = m_UIDialog.PressItem();

				// 調合決定
				if (m_UIDialog.PressExec())
				{
					// 日付変更跨いだかチェック
					cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
					cTime now = gameServer.Time;
					// Compares the server's day with the day the facility data was synced. On a
					// change the player is warned, the dialog is cleared and ReEntry makes Exec
					// reload HomePharmacy instead of crafting.
					if(now.Day != m_Pharmacy.getSyncTime.Day)
					{
						// 警告を出す
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo") , Text.Get("HomePharmacyDayCrossing") , (int)(cCommonDialogDefine.eTYPE.OK) ,false);
						// ダイアログが消えるまで待つ
						while(GenericUI.IsShowDialog == true){yield return null;}

						// 調合画面に戻る
						m_UIPharmacy.ReleaseThumbAtlas();		// 項目選択画面に移動した時にアトラスを破棄する

						m_UIDialog.ClearStagePanel();
						m_UIDialog.releaseIcon();
						m_Phase = eHomePharmacyPhase.ReEntry;
						break;
					}

					// 製作実行
					yield return cGameManager.StartCoroutine(m_Pharmacy.make((eMobileItem)(m_Slot + 1)));
					
					// 表示更新
					m_UICommon.UpdateShow();
					// Counts are refreshed after make finishes, and the dialog stays open for
					// further crafting.
					m_UIDialog.ShowUpdate();
					
					// 調合成功の演出を表示する
					int materialsNum = m_Pharmacy.getMaterialsNum((eMobileItem)(m_Slot + 1));
					CreateUIParticleFromPosition("Compose" + materialsNum, COMPOSE_X , COMPOSE_Y);
				}

				// 素材スロットが押された
				else if (materialSlotTap != -1)
				{
					// Each info tap switches phase and waits for the window animation, so the next
					// phase starts after it ends.
					m_Phase = eHomePharmacyPhase.MaterialInfo;
					m_UIDialog.MaterialInfoMode();
					m_UIDialog.PlayWindowAnim(1);
					
					while (m_UIDialog.IsPlayWindowAnim)
					{
						yield return null;
					}
					break;
				}

				// アイテム左のサムネイルが押された
				else if (itemThumbTap)
				{
					m_Phase = eHomePharmacyPhase.ItemInfo;
					m_UIDialog.ItemInfoMode();
					m_UIDialog.PlayWindowAnim(3);
					
					while (m_UIDialog.IsPlayWindowAnim)
					{
						yield return null;
					}
					break;
				}

				// 調合ダイアログ閉じる
				else if (m_UIDialog.PressClose())
				{
					// Closing returns to Top, which re-enables the list on its next run.
					m_Phase = eHomePharmacyPhase.Top;
					m_UIDialog.releaseIcon();
					m_UIDialog.Hide(0);
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// 調合場投資状態
		/// </summary>
		public IEnumerator ExecInvest()
		{
			// The dialog is filled from the current facility data each time Invest is entered.
			m_UIInvestDialog.Show(0f);
			m_UIInvestDialog.Setup(m_Pharmacy);

			while(!this.IsDestroy)
			{
				// 「はい」
				if(m_UIInvestDialog.PressYes)
				{
					// 日付変更跨いだかチェック
					cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
					cTime now = gameServer.Time;
					// Same day-change check as in ExecCompose, ending in ReEntry instead of
					// investing.
					if(now.Day != m_Pharmacy.getSyncTime.Day)
					{
						// 警告を出す
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo") , Text.Get("HomePharmacyDayCrossing") , (int)(cCommonDialogDefine.eTYPE.OK) ,false);
						// ダイアログが消えるまで待つ
						while(GenericUI.IsShowDialog == true){yield return null;}

						// 調合画面に戻る
						m_UIPharmacy.ReleaseThumbAtlas();		// 項目選択画面に移動した時にアトラスを破棄する

						m_UIDialog.ClearStagePanel();
						m_UIDialog.releaseIcon();
						m_Phase = eHomePharmacyPhase.ReEntry;
						break;
					}

					// 投資
					int cost = m_Pharmacy.getNextLevelAmount();
					
					yield return cGameManager.StartCoroutine(m_Pharmacy.invest(cost));
					
					// 調合可能数を同期
					yield return cGameManager.StartCoroutine(m_Pharmacy.syncMakeCount());
					
					// 調合場に戻る
					m_Phase = eHomePharmacyPhase.Top;
					break;
				}
				// いいえ
				else if(m_UIInvestDialog.PressNo)
				{
					// 調合場に戻る
					m_Phase = eHomePharmacyPhase.Top;
					break;
				}
				
				yield return null;
			}

			// The dialog is hidden on every exit path, including ReEntry and scene destruction.
			m_UIInvestDialog.Hide(0f);
		}

		/// <summary>
		/// マテリアルの説明
		/// </summary>
		public IEnumerator ExecMaterialInfo() {
			
			// The stage panel is built, then one frame passes before the dialog is shown and
			// repositioned.
			yield return m_UIDialog.CreateStagePanel();

			yield return null;
			
			m_UIDialog.Show(0f);
			m_UIDialog.RepositionItem();

			while (!this.IsDestroy)
			{
				// 素材スロットが押された
				int materialSlotTap = m_UIDialog.PressMaterials();

				// もどる
				if (m_UIDialog.PressBack())
				{
					// Back returns to Compose with m_NoSet set, so SetUp is skipped there.
					m_Phase = eHomePharmacyPhase.Compose;
					m_NoSet = true;

					m_UIDialog.ClearStagePanel();
					m_UIDialog.CompositeMode(false);
					m_UIDialog.PlayWindowAnim(0);
					
					while (m_UIDialog.IsPlayWindowAnim)
					{
						yield return null;
					}

					break;
				}
				
				// 別の素材が押されたら説明を切り替える
				if (materialSlotTap != -1)
				{
					// m_Phase stays MaterialInfo here, so Exec reruns this coroutine and builds
					// the stage panel again for the newly tapped material.
					m_UIDialog.ChangeMaterialInfo();
					break;
				}
				
				// 調合ダイアログ閉じる
				if (m_UIDialog.PressClose())
				{
					m_Phase = eHomePharmacyPhase.Top;
					m_UIDialog.releaseIcon();
					m_UIDialog.Hide(0);
					break;
				}
				
				// ステージに飛ぶ
				if (m_UIDialog.isGotoQuest)
				{
					// Resets quest select's static state and stores the target IDs. Return then
					// ends the loop, and Exec goes to HomeQuestSelect when the stored quest ID is
					// nonzero.
					cSceneControllerHomeQuestSelect.InitializeStaticComponent();
					setNextQuestID(m_UIDialog.questID, m_UIDialog.stageQuestID);
					
					m_Phase = eHomePharmacyPhase.Return;
					m_UIDialog.releaseIcon();
					m_UIPharmacy.ReleaseThumbAtlas();
					break;
				}
				
				
				yield return null;
			}
		}
		
		/// <summary>
		/// アイテムの説明
		/// </summary>
		public IEnumerator ExecItemInfo() {

			yield return m_UIDialog.CreateStagePanel();

			yield return null;
			
			m_UIDialog.Show(0f);
			m_UIDialog.RepositionItem();

			while (!this.IsDestroy)
			{
				// もどる
				if (m_UIDialog.PressBack())
				{
					m_Phase = eHomePharmacyPhase.Compose;
					m_NoSet = true;

					m_UIDialog.ClearStagePanel();
					// The back animation finishes before the info view is hidden.
					m_UIDialog.PlayWindowAnim(2);
					m_UIDialog.CompositeMode(true);
					while (m_UIDialog.IsPlayWindowAnim)
					{
						yield return null;
					}
					m_UIDialog.HideInfo();
					break;
				}
				
				// 調合ダイアログ閉じる
				if (m_UIDialog.PressClose())
				{
					m_Phase = eHomePharmacyPhase.Top;
					m_UIDialog.releaseIcon();
					m_UIDialog.Hide(0f);
					break;
				}
				// ステージに飛ぶ
				if (m_UIDialog.isGotoQuest)
				{
					// Same jump-to-stage handling as in ExecMaterialInfo.
					cSceneControllerHomeQuestSelect.InitializeStaticComponent();
					setNextQuestID(m_UIDialog.questID, m_UIDialog.stageQuestID);

					m_Phase = eHomePharmacyPhase.Return;
					m_UIDialog.releaseIcon();
					m_UIPharmacy.ReleaseThumbAtlas();
					break;
				}
				
				yield return null;
			}
		}

		/// <summary>
		/// Uses the UIEffect3D root camera for the reserved particle, then places it at local
		/// position (x, y, 0).
		/// </summary>
		public cMbParticleController CreateUIParticleFromPosition(string name, float x, float y)
		{
			Camera camera = cUtility.GetRootCamera(eLayer.UIEffect3D);

			cMbParticleController particle = m_Particles.InstantiateReservedParticleUI(name, x, y, camera);
			
			Vector3 vec = new Vector3(x, y);
			particle.transform.localPosition = vec;
			
			return particle;
		}

		/// <summary>
		/// Stores both IDs through the public properties that Exec reads when leaving.
		/// </summary>
		private void setNextQuestID(int questID, int stageQuestID){
			var self = this;
			
			self.nextQuestID = questID;
			self.nextStageQuestID = stageQuestID;
		}
		
		public int nextQuestID
		{
			get{return m_nextQuestID;}
			set{m_nextQuestID = value;}
		}
		
		public int nextStageQuestID
		{
			get{return m_nextStageQuestID;}
			set{m_nextStageQuestID = value;}
		}

		/// <summary>
		/// [Awake]
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}
		
		/// <summary>
		/// [Update]
		/// </summary>
		public override void Update()
		{
			// The base update is skipped until Exec may start.
			if(this.ExecWait == false)
			{
				// Execを待つ
				return;
			}

			base.Update();
		}
		
		/// <summary>
		/// [Load]
		/// </summary>
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			// The BGM cue sheet is loaded and started before LoadWait.
			yield return cGameManager.StartCoroutine(PlayBGM());

			while (LoadWait == false)
			{
				yield return null;
			}
			
			// AssetBundle読み込み
			cAssetBundleBinder Binder = ResourceManager.LoadBinder(
				"UI/Home",
				new string[] {
					"UIFacilityPharmacy",                       // 薬草調合場
					"UIFacilityPharmacyCommon",                 // 薬草調合場汎用
					"UIFacilityCompoundingDialog",              // 薬草調合ダイアログ
					"UIFacilityPharmacyItemIcon",               // 調合項目アイコン
					"UIPharmacyChara",                          // 調合キャラ
					"UIFacilityPharmacyChara",                  // 調合キャラ生成単体
					"UITownInvestDlg",                          // 投資ダイアログ
					"Home001",                               	// 汎用パーティクル定義

				}
			);

			// All listed UI prefabs must be loaded before any controller is created.
			while(Binder.IsLoading)
			{
				yield return null;
			}

			// 薬草調合場メイン
			m_UIPharmacy = new cPrefabControllerHomeUIFacilityPharmacy(this);
			// Controllers are created one after another, each waiting for the previous Create to
			// finish.
			yield return cGameManager.StartCoroutine(m_UIPharmacy.Create());

			// 薬草調合場汎用
			m_UICommon = new cPrefabControllerHomeUIFacilityPharmacyCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());

			// 調合ダイアログ
			m_UIDialog = new cPrefabControllerHomeUIFacilityCompoundingDialog(this);
			yield return cGameManager.StartCoroutine(m_UIDialog.Create());

			// 調合キャラクタ
			m_UIChara = new cPrefabControllerHomeUIFacilityPharmacyChara(this);
			yield return cGameManager.StartCoroutine(m_UIChara.Create());

			// 投資ダイアログ
			m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			yield return cGameManager.StartCoroutine(m_UIInvestDialog.Create());

			// パーティクルSO読み込み
			cMbResourceAsyncLoader loader = ResourceManager.LoadSoAsync("UI/Home/Home001", false);
			while(loader.IsLoading)
			{
				yield return null;
			}
			// The settings are initialized before the loader and its resource are released.
			m_Particles = loader.SoResource.So as cSoCommonSettings;
			yield return cGameManager.StartCoroutine(m_Particles.Initialize());
			loader.SoResource.Release();
			loader.Release();

			// バンドル解放(SOも同じなので解除)
			Binder.Release();
			
			GenericUI.ShowLoading(false);
			// ロードが終わったことを通知
			LoadEnd();
		}
		
		/// <summary>
		/// [Exec]
		/// </summary>
		public override IEnumerator Exec()
		{
			// Execを待つ
			while(ExecWait == false)
			{
				yield return null;
			}

			// 各プレハブが初期化完了するまで待つ
			while (m_UIPharmacy.IsInitialize == false)
			{
				yield return null;
			}
			while (m_UICommon.IsInitialize == false)
			{
				yield return null;
			}
			while (m_UIDialog.IsInitialize == false)
			{
				yield return null;
			}
			while (m_UIChara.IsInitialize == false)
			{
				yield return null;
			}
			while (m_UIInvestDialog.IsInitialize == false)
			{
				yield return null;
			}
			
			// 薬草調合場描画
			m_UIPharmacy.Show(0f);
			m_UICommon.Show(0f);
			m_UIChara.Show(0f);

			// The facility is taken only here in Exec, after Load. Every phase coroutine depends
			// on it being set.
			m_Pharmacy = GameManager.ParamManager.Pharmacy;
			
			// 調合可能数を同期
			yield return cGameManager.StartCoroutine(m_Pharmacy.syncMakeCount());

			yield return cGameManager.StartCoroutine(m_UIPharmacy.CreateItem());
			
			yield return null;

			// 表示開始時の待機
			while( this.IsFirstShowWait() == true )
			{
				yield return null;
			}

			// Set by the ReEntry and Return cases to leave the loop after the switch.
			bool end = false;

			GenericUI.FadeIn(0f);

			// シーン終了するまでループ
			while (!this.IsDestroy)
			{
				// Each pass runs exactly one phase. A phase coroutine that stops because IsDestroy
				// became true leaves m_Phase unchanged, and the outer loop also ends.
				switch (m_Phase)
				{
				// 調合場上段
				case eHomePharmacyPhase.Top:
					yield return cGameManager.StartCoroutine(ExecTop());
					break;
				// 調合
				case eHomePharmacyPhase.Compose:
					yield return cGameManager.StartCoroutine(ExecCompose());
					break;
				// 素材
				case eHomePharmacyPhase.MaterialInfo:
					yield return cGameManager.StartCoroutine(ExecMaterialInfo());
					break;
				// アイテム
				case eHomePharmacyPhase.ItemInfo:
					yield return cGameManager.StartCoroutine(ExecItemInfo());
					break;
				// 投資
				case eHomePharmacyPhase.Invest:
					yield return cGameManager.StartCoroutine(ExecInvest());
					break;

				// 調合場に入り直す
				case eHomePharmacyPhase.ReEntry:
					// ReEntry loads this same scene again, which repeats Load and the make-count
					// sync.
					m_NextScene = "HomePharmacy";
					end = true;
					break;

				// 終了
				case eHomePharmacyPhase.Return:
					m_NextScene = "HomeMain";
					end = true;
					break;
				}

				if(end == true)
				{
					break;
				}
				
				yield return null;
			}
			
			// The particle settings are uninitialized once the loop ends, before fading out and
			// hiding the UI.
			m_Particles.Uninitialize();

			GenericUI.FadeOut(0f);

			// フェード完了待ち
			while(GenericUI.IsFadePlaying == true)
			{
				yield return null;
			}

			// クローズ
			m_UIPharmacy.Hide(0);
			m_UICommon.Hide(0);
			m_UIDialog.Hide(0f);
			m_UIChara.Hide(0);
			m_UIInvestDialog.Hide(0f);
			
			// The BGM is stopped and its cue sheet released before the transition.
			yield return cGameManager.StartCoroutine(StopBGM());
			// 終了時の待機
			while(this.IsLastHideWait() == true)
			{
				yield return null;
			}
			

			// A pending quest ID overrides m_NextScene. Quest select receives the IDs, Argument 0
			// and HomePharmacy as the scene to return to.
			if(m_nextQuestID != 0){
				SceneManager.NextScene("HomeQuestSelect",
				                       cSceneParamaterKey.MakeParamater("questID"		, "" + m_nextQuestID),
				                       cSceneParamaterKey.MakeParamater("stageQuestID"	, "" + m_nextStageQuestID),
				                       cSceneParamaterKey.MakeParamater("Argument", 0.ToString()),
				                       cSceneParamaterKey.MakeParamater("ReturnSceneName", "HomePharmacy"));
			}
			else{
			SceneManager.NextScene(m_NextScene);
			}
		}

		/// 表示開始時の待機
		protected override bool IsFirstShowWait()
		{
			// Neither wait adds any delay in this scene.
			return false;
		}
		/// 終了時の待機
		protected override bool IsLastHideWait()
		{
			return false;
		}

		/// <summary>
		/// The cue sheet must finish loading before PlayBGM is called with the same name.
		/// </summary>
		private IEnumerator PlayBGM(){
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0009", false));
			SoundManager.PlayBGM("BGM_0009", true, "", "");
		}

		private IEnumerator StopBGM(){
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0009");
			yield break;
		}
	}
}
