/*
 * Runs a fusion-upgrade standby screen: it shows the base unit, a fixed grid of material cells
 * filled from the calc's FeedData, the player's money, the cost and the experience gained.
 * Create() resets the outcome flags, wraps Create(newsam, oldsam) in a loading indicator and then
 * calls Apply. Create(newsam, oldsam) loads the cell atlases, the base item and the UI prefab, and
 * fills the grids. Execute polls the buttons every frame until an outcome flag is set or the user
 * exits. It then runs the server upgrade if fusion was confirmed, and finally fades out and
 * releases everything. Update performs deferred Apply and ShowItems requests, and OnDestroy only
 * raises a flag that an in-flight Create honours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Home
{
/// <summary>
/// 待機画面クラスです
/// </summary>
	public class cPrefabControllerHomeUIFusionUpgradeStandby : aPrefabController
	{
		/// <summary>
		/// Create builds exactly this many cells, fills the first FeedData.Count of them and blanks
		/// the rest.
		/// </summary>
		private const int MaxMaterials = 10;	// 最大素材数
		private const float THUMBSCALE = 0.76f;

		//--------------------
		private static bool m_ConfirmOK = false;		// 決定ダイアログで決定されたか

		private cMbUIControlIndexer m_Indexer;          // UI-Indexerコンポーネント
		private cMbUIControlButton m_BtnFusion;         // 合成ボタン
		private cMbUIControlButton m_BtnSelect;			// 素材選択ボタン
		private cMbUIControlButton m_BtnChangeBase;		// 選択中武将切替
		private UILabel m_Cost;
		private UIGrid m_InfoGrid;						// 武将選択表示
		private UILabel m_GainExp;
		private UIGrid m_MatItemGrid;					// 素材表示用グリッド
		private GameObject m_Warn;

		private cPrefabControllerHomeUIFusionItem m_New;
		private cSamurai m_Samurai;						// 元となる武将情報のアタッチ用メンバ
		private cSamurai m_SamNew;						// 合成後武将
		private cSamurai m_SamOld;						// 合成前武将

		private cPrefabControllerHomeUICellItem[] m_Matrials;	// 合成素材用アイテム格納用配列
		/// <summary>
		/// Set at the end of Create; Update calls Apply while it is set, and Apply clears it first.
		/// </summary>
		private bool m_RqApply = false;           // 合成情報反映開始

		/// <summary>
		/// Set by OnDestroy and checked after Create finishes loading, so a screen destroyed
		/// mid-load releases its objects instead of applying.
		/// </summary>
		private bool m_Destroy = false;                 // 廃棄予約
		/// <summary>
		/// Outcome flags set by the Execute loop and read by callers through DoFusion,
		/// DoMaterialSelect and DoChangeBase.
		/// </summary>
		private bool m_DoFusion = false;
		private bool m_DoSelect = false;
		private bool m_DoChangeBase = false;

		/// <summary>
		/// Set by ShowItems and cleared only once the base thumbnail is ready; Update retries every
		/// frame until then.
		/// </summary>
		private bool m_RqItemsShow = false;             // アイテムの表示予約

		private cGameParamManager m_PM = null;
		/// <summary>
		/// Number of filled cells; ReleaseObj releases atlases only for these.
		/// </summary>
		private int m_MaterialNum = 0;					// 素材武将の数

		private cSceneControllerHomeFusionUpgrade m_ParentScene = null;
		private cFusionUpgradeCalc m_UpgradeCalc = null;

		/// <summary>
		/// Without a calc, a new cFusionUpgradeCalc(null) is used. m_ParentScene is null when the
		/// parent is another scene type, so Execute checks it before polling exit or menu.
		/// </summary>
		public cPrefabControllerHomeUIFusionUpgradeStandby(aSceneController parentScene , cFusionUpgradeCalc calc = null) : base(parentScene)
		{
			m_ParentScene = this.ParentScene as cSceneControllerHomeFusionUpgrade;
			if (calc == null)
			{
				m_UpgradeCalc = new cFusionUpgradeCalc(null);
			}
			else
			{
				m_UpgradeCalc = calc;
			}
			m_PM = cGameManager.GetInstance().ParamManager;
		}

		public override	void Awake()
		{
			this.ShowInit();
		}

		private void initIndexer(GameObject obj)
		{
			m_Indexer = obj.GetComponent<cMbUIControlIndexer>();
			m_BtnFusion = m_Indexer.getComponent<cMbUIControlButton>("BtnFusion");
			m_BtnSelect = m_Indexer.getComponent<cMbUIControlButton>("SelectButton");
			m_BtnChangeBase = m_Indexer.getComponent<cMbUIControlButton>("ChangeBaseButton");
			m_Cost = m_Indexer.getComponent<UILabel>("Cost");
			m_GainExp = m_Indexer.getComponent<UILabel>("GainExp");
			m_InfoGrid = m_Indexer.getComponent<UIGrid>("InfoGrid");
			m_MatItemGrid = m_Indexer.getComponent<UIGrid>("ItemGrid");
			m_Warn = m_Indexer.getGameObject("Warn");
		}

		//開始
		public override	void Start()
		{
			InitializeEnd();
		}

		//更新
		public override	void Update()
		{
			//Awake,Startの実行待ち
			if(IsInitialize == false)
			{
				return;
			}
			// No deferred work runs while IsPlaying is true.
			if (IsPlaying) { return; }
			if (m_RqApply) { this.Apply(); }
			if (m_RqItemsShow) { this.ShowItems(); }
		}

		public IEnumerator Create(cSamurai newsam , cSamurai oldsam) 
		{
			m_Destroy = false;
			m_Samurai = newsam;
			m_SamOld = oldsam;
			// The displayed new unit comes from the calc's BaseSamurai, while newsam is only
			// stored in m_Samurai.
			m_SamNew = m_UpgradeCalc.BaseSamurai;
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;
			cPrefabControllerHomeUIFusionItem New = new cPrefabControllerHomeUIFusionItem(this.ParentScene);
			m_Matrials = new cPrefabControllerHomeUICellItem[MaxMaterials];
			// All cell items exist before any is filled, so the loops below can index every slot.
			yield return cGameManager.StartCoroutine(cPrefabControllerHomeUICellItem.createCellItemArray(ParentScene,m_Matrials,eLayer.UI,THUMBSCALE));
			

			//素材情報をセット
			m_MaterialNum = m_UpgradeCalc.FeedData.Count;
			if (m_MaterialNum > 0)
			{
				ArrayList coroutineList = new ArrayList();

				for (int i = 0; i < m_MaterialNum; i++)
				{
					cPrefabControllerHomeUICellItem matobj = m_Matrials[i];
					cSamurai sam = m_UpgradeCalc.FeedData[i];
					matobj.setSamurai(sam, eSamuraiThumbType.Full);
					matobj.setButtonMode(eBtnInputMode.ButtonScaleOff);
					// Atlas loads are pooled so they run together, and the loop below waits until
					// every one finishes.
					cCoroutine.Pool(matobj.loadAtlas(), coroutineList);
				}

				//素材アイテムアトラスのロードが終わるまで待つ
				while (cCoroutine.Run(coroutineList))
				{
					yield return null;
				}
			}
			

			if (MaxMaterials > m_MaterialNum)
			{
				for (int i = m_MaterialNum; i < MaxMaterials ; i++)
				{
					cPrefabControllerHomeUICellItem item = m_Matrials[i];
					item.setEmpty();
				}
			}

			// The base item is created before the prefab so its Object is ready to add to
			// InfoGrid.
			yield return cGameManager.StartCoroutine(New.Create(m_SamNew, m_SamOld, false));
			//ここからUIプレハブロード
			ab = rm.Load("UI/Home/UIFusionUpgradeStandby", false);
			while (ab.IsLoading) { yield return null; }
			GameObject instance = rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			initIndexer(instance);						// UI-Indexerコンポーネント

			
			// Money is read once here; the label is not refreshed later.
			int MyMoney = GameManager.ParamManager.Player.Money;

			//所持金
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", (UILabel label) =>
			{
				label.text = MyMoney.ToString();
			} );

			//-----------------Gridの準備---------------
			m_InfoGrid.AddChild(New.Object.transform);
			foreach(cPrefabControllerHomeUICellItem itm in m_Matrials)
			{
				m_MatItemGrid.AddChild(itm.Object.transform);
			}
			
			m_New = New;

			if (m_Destroy)
			{
				yield return cGameManager.StartCoroutine(ReleaseObj());
			}
			else
			{
				// Waits one frame before requesting Apply through Update.
				yield return null;
				m_RqApply = true;
			}
			yield break;
		}

		public override void OnDestroy()
		{
			m_Destroy = true;
		}


		private	IEnumerator ReleaseObj()
		{
			
			ArrayList corList = new ArrayList();
			// Only filled cells had atlases loaded in Create.
			for (int i = 0; i < m_MaterialNum; i++)
			{
				cPrefabControllerHomeUICellItem matobj = m_Matrials[i];
				if (matobj == null) continue;
				cCoroutine.Pool(matobj.releaseAtlas(), corList);
			}
			//アトラスを解放
			while (cCoroutine.Run(corList))
			{
				yield return null;
			}

			foreach (cPrefabControllerHomeUICellItem itm in m_Matrials)
			{
				m_MatItemGrid.RemoveChild(itm.Object.transform);
				itm.Destroy(true);
			}

			// Removes only the first InfoGrid child, which is the base item added in Create.
			Transform tr = m_InfoGrid.GetChild(0);
			if(tr != null){m_InfoGrid.RemoveChild(tr);}

			// The base item is destroyed only after its resource loading ends.
			while (m_New.IsResourceLoading) { yield return null; }
			m_New.Destroy(true);

		}

		/// <summary>
		/// True only while the button reports Release, and false before the prefab is loaded.
		/// </summary>
		public bool BtnFusion
		{
			get
			{
				if (m_BtnFusion == null) { return false; }
				if (m_BtnFusion.State == eBtnState.Release) { return true; }
				return false;
			}
		}

		/// <summary>
		/// Returns the index of the first pressed cell, filled or empty, or -1 if no cell is
		/// pressed or the cells are not yet created.
		/// </summary>
		public int BtnMaterials
		{
			get
			{
				if (m_Matrials == null) { return -1; }
				int MaxItem = m_MaterialNum;
				for (int i = 0; i < m_Matrials.Length; i++)
				{
					if (m_Matrials[i] == null) { continue; }
					if (i < MaxItem)
					{
						cPrefabControllerHomeUICellItem item = m_Matrials[i];
						if (item.Press) { return i; }
					}
					else
					{
						cPrefabControllerHomeUICellItem item = m_Matrials[i];
						if (item.Press) { return i; }
					}
				}
				return -1;

			}
		}

		/// <summary>
		/// Recomputes growth and then cost. Fusion is disabled if the cost exceeds money or
		/// FeedData is empty. For example, money 5000 and cost 12000 displays "[ff00ff]12,000" (a
		/// colour-tagged, thousands-grouped value) and sets the button to TapBuzzer; with no feed,
		/// the warning shows and the gain reads 0.
		/// </summary>
		private void Apply()
		{
			m_RqApply = false;
			//ここで合成情報計算
			m_UpgradeCalc.CalcGrowth();
			//コスト計算
			int cost = m_UpgradeCalc.CalcCost();
			//合成できるかの判定
			bool FusionOk = true;

			if (cost <= m_PM.Player.Money)
			{
				m_Cost.text = string.Format("{0:#,0}", cost);
			}
			else
			{
				m_Cost.text = string.Format("[ff00ff]{0:#,0}", cost);
				FusionOk = false;
			}

			if (m_UpgradeCalc.FeedData.Count == 0)
			{
				CSTransform.SetSafeActive(m_Warn, true);
				FusionOk = false;
				m_GainExp.text = string.Format(Text.Get("HomeSynthUpGainExp"),0);
			}
			else
			{
				CSTransform.SetSafeActive(m_Warn,false);
				m_GainExp.text = string.Format(Text.Get("HomeSynthUpGainExp"),m_UpgradeCalc.GetExpGain());
			}

			//合成コマンドコストOKならボタン有効に
			if (FusionOk)
			{
				m_BtnFusion.Mode = eBtnInputMode.Enable;
			}
			else
			{
				m_BtnFusion.Mode = eBtnInputMode.TapBuzzer;
			}
		}
        /// <summary>
        /// Apply runs directly here after initialization, and again from Update because the inner
        /// Create also sets m_RqApply.
        /// </summary>
        public IEnumerator Create()
        {
            m_ConfirmOK = false;
            m_DoFusion = false;
            m_DoSelect = false;
            m_DoChangeBase = false;
            m_SamOld = m_UpgradeCalc.SamuraiOld;
			m_Samurai = m_UpgradeCalc.SamuraiNew;

            // 素体武将のみの作成
            //最初はローディング表示
            GenericUI.ShowLoading(true);
			yield return cGameManager.StartCoroutine(Create(m_Samurai, m_SamOld));
            GenericUI.ShowLoading(false);


            while (!this.IsInitialize) { yield return null; }
            this.Apply();

            yield break;
		}

		/// <summary>
		/// Shows the screen immediately, then runs the tutorial, a pending quest opening and
		/// notices before accepting input.
		/// </summary>
		public IEnumerator Execute()
		{
			Show(0.0f);
			ShowItems();
			ParentScene.GenericUI.FadeIn(0.0f);
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this.ParentScene, ePartTutorial.No010));

			//------起動時クエスト処理
			if(GameManager.ParamManager.CheckNeedQuestOpenExec)
			{
				yield return cGameManager.StartCoroutine(GameManager.ParamManager.QuestOpenExec(this.ParentScene));
			}
			//------ お知らせ
			if (GameManager.Notice.Check())
			{
				yield return GameManager.Notice.Execute();
			}

			// 合成のタップを待つ
			while (true)
			{
				// If any dialog is declined, m_DoFusion stays false and polling continues.
				if (BtnFusion)
				{
					yield return cGameManager.StartCoroutine(executeConfirmDialog());
					if (m_DoFusion)
					{
						break;
					}
				}
				if (m_BtnSelect.State == eBtnState.Release)
				{
					m_DoSelect = true;
					break;
				}
				if(m_BtnChangeBase.State == eBtnState.Release)
				{
					m_DoChangeBase = true;
					break;
				}
				// Tapping any cell, including an empty one, counts as a material-select request.
				if (BtnMaterials >= 0)
				{
					m_DoSelect = true;
					break;
				}
				// Exit is ignored while the generic menu is open.
				if(m_ParentScene != null && m_ParentScene.BtnExit && !GenericUI.IsGenericMenuShow) break;
				if(m_ParentScene != null && m_ParentScene.CheckMenu()) break;

				yield return null;
			}

			if(DoFusion)
			{
				cSceneControllerHomeFusionUpgrade scene = this.ParentScene as cSceneControllerHomeFusionUpgrade;
				yield return cGameManager.StartCoroutine(scene.Calc.ExecUpgrade());

				// Only the two campaign-ended codes show an OK dialog, each followed by a wait;
				// other failure codes show nothing.
				if (ParamManager.GameServer.ResponseCode != eApiResponseCode.Success)
				{
					string Title = Text.Get("HomeCampaignFailureTitle");
					string Message = Text.Get("HomeCampaignFailureMain");
					if(ParamManager.GameServer.ResponseCode == eApiResponseCode.CampaignSuccessIsGone)
					{
						//成功時キャンペーンが終わっていたとき
						GenericUI.ShowOkDialog(Title, string.Format(Message, Text.Get("HomeCampaignName017")));
					}
					while (GenericUI.IsShowDialog) { yield return null; }
					if(ParamManager.GameServer.ResponseCode == eApiResponseCode.CampaignDiscountIsGone)
					{
						//割引時時キャンペーンが終わっていたとき
						GenericUI.ShowOkDialog(Title, string.Format(Message, Text.Get("HomeCampaignName019")));
					}
					while (GenericUI.IsShowDialog) { yield return null; }
				}
			}
			// Items are hidden only after the fade completes, and released after hiding.
			ParentScene.GenericUI.FadeOut(0.0f);
			while (GenericUI.IsFadePlaying) { yield return null; }
			HideItems();
			Hide(0.0f);
			yield return cGameManager.StartCoroutine(ReleaseObj());
			yield break;
		}

        /// <summary>
        /// Shows up to three dialogs. A rare warning appears if any feed unit's Rare value is 2 or
        /// higher; a same-character warning appears if CheckNoGetFragment is true and the rare
        /// warning was accepted or absent; the final confirm appears if the last answer was yes or
        /// neither warning applied. For example, with no rare unit and a same-character "No", isYes
        /// is false and the confirm is skipped.
        /// </summary>
        public IEnumerator executeConfirmDialog()
        {
            //内容確認ダイアログ表示
            //--確認ダイアログ
            //--レアリティ３以上の武将を含めて
            bool is_contain_rare = false;
            bool isYes = false;
            var fed = m_UpgradeCalc.FeedData;

            for (int i = 0; i < fed.Count; i++)
            {
                if ((int)fed[i].Rare >= 2)
                {
                    is_contain_rare = true;
                    break;
                }
            }

            if (is_contain_rare)
            {
                SoundManager.PlaySE("se009");
                GenericUI.ShowYesNoDialog(Text.Get("HomeSynthCautionDlgTitle_Rare"), Text.Get("HomeSynthCautionDlgText_Rare"), (bool yes) => { isYes = yes; });

                while (GenericUI.IsShowDialog) { yield return null; }
            }

            bool no_get_fragment = m_UpgradeCalc.CheckNoGetFragment();
            //レアリティ３以上の武将を素材にしていなかったら
            if (isYes || !is_contain_rare)
            {
                if (no_get_fragment)
                {
                    SoundManager.PlaySE("se009");
                    GenericUI.ShowYesNoDialog(Text.Get("HomeSynthCautionDlgTitle_SameChara"), Text.Get("HomeSynthCautionDlgText_SameChara"), (bool yes) => { isYes = yes; });
                    while (GenericUI.IsShowDialog) { yield return null; }
				}
			}

			if (isYes || (!is_contain_rare && !no_get_fragment))
			{
				//確認ダイヤログ表示
				cPrefabControllerHomeUIFusionUpgradeConfirmDlg Confirm = new cPrefabControllerHomeUIFusionUpgradeConfirmDlg(this.ParentScene ,m_UpgradeCalc);
				SoundManager.PlaySE("se009");
				yield return cGameManager.StartCoroutine(Confirm.Execute());
				// The confirm dialog's result alone decides m_DoFusion once that dialog is shown.
				isYes = Confirm.Result;
				Confirm.Destroy(true);
			}
			m_DoFusion = isYes;
			yield break;
        }

		public bool DoFusion
		{
			get { return m_DoFusion; }
		}


		//-- 合成と素材選択
		public bool DoMaterialSelect
		{
			get
			{
				return m_DoSelect;
			}
		}

		public bool DoChangeBase
		{
			get
			{
				return m_DoChangeBase;
			}
		}

		/// <summary>
		/// The request is set before the checks so that a missing base item or an unloaded
		/// thumbnail is retried from Update.
		/// </summary>
		public void ShowItems()
		{
			m_RqItemsShow = true;
			if (m_New == null)
			{
				return;
			}
			if (m_New.IsThumbOk == false)
			{
				return;
			}

			//サムネイルロードの状態確認で表示へ
			m_RqItemsShow = false;
			m_New.Show(0.0f);
			foreach (cPrefabControllerHomeUICellItem item in m_Matrials)
			{
				((aPrefabController)item).Show(0.0f);
			}
		}

		/// <summary>
		/// Leaves m_RqItemsShow untouched, so a pending show request can still fire later.
		/// </summary>
		public void HideItems()
		{
			if (m_New != null)
			{
				m_New.Hide(0.0f);
			}

			foreach (cPrefabControllerHomeUICellItem item in m_Matrials)
			{
				((aPrefabController)item).Hide(0.0f);
			}
		}
		public static bool ConfirmOK
		{
			get{ return m_ConfirmOK; }
		}
	}
}
